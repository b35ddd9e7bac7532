using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	/// <summary>
	/// Building this command always throws.
	/// </summary>
	public class BINLookup: Command
	{
		public BINLookup() : base(MESSAGE_ID.M19_BIN_LOOKUP, false, CommandDirection.FromDevice)
		{
			throw new NotImplementedException("'BINLookup' [MESSAGE_ID.M19_BIN_LOOKUP].");
		}
	}
}
