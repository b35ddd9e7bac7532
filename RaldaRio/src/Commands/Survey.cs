using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	/// <summary>
	/// Building this command always throws.
	/// </summary>
	public class Survey: Command
	{
		// Present a survey to the customer, should only be used in-between transactions
		public Survey() : base(MESSAGE_ID.M40_SURVEY, false, CommandDirection.ToDevice)
		{
			throw new NotImplementedException("'Survey' [MESSAGE_ID.M40_SURVEY].");
		}
	}
}
