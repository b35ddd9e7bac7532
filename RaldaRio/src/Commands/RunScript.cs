using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	/// <summary>
	/// Building this command always throws.
	/// </summary>
	public class RunScript: Command
	{
		// Run script protocol command is used to load script and variable files on a VeriFone terminal
		public RunScript() : base(MESSAGE_ID.M26_RUN_SCRIPT, false, CommandDirection.ToDevice)
		{
			throw new NotImplementedException("'RunScript' [MESSAGE_ID.M26_RUN_SCRIPT].");
		}
	}
}
