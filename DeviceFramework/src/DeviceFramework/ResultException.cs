/*
 * An exception carrying a ResultType. Code and Message read through to that result, so Message
 * reports Result.Message rather than anything passed to the base Exception, and ToString returns
 * the result's own text.
 */
using System;
using System.Diagnostics;
using DeviceFramework.CommonTypes;

namespace DeviceFramework
{
	[DebuggerDisplay("{Result,nq}; Code: {Code,nq}; Message: '{Message,nq}'")]
	public class ResultException : Exception
	{
		public ResultType Result { get; private set; }
		public CommandStatusType Code
		{
			get { return Result.Code; }
		}

		public override string Message
		{
			get { return Result.Message; }
		}

		public ResultException(CommandStatusType code, string message)
		{
			Result = new ResultType {Code = code, Message = message};
		}

		public ResultException(ResultType result)
		{
			Result = result;
		}

		public override string ToString()
		{
			return Result.ToString();
		}
	}
}
