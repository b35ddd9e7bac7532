/*
 * Sends the M15 soft reset with the reset type's integer value as unpadded invariant digits, so 2
 * gives "2".
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class SoftReset: Command
	{
		public SoftReset(ResetType resetType) : base(MESSAGE_ID.M15_SET_SOFT_RESET, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P89_RESET_TYPE, Value = ((int)resetType).ToString(CultureInfo.InvariantCulture) });
		}
	}
}
