/*
 * Sends an M34 device state action and declares the device status reply on the same object.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class DeviceState: Command
	{
		public DeviceState(StateManagement action) : base(MESSAGE_ID.M34_MANAGE_DEVICE_STATE, true, CommandDirection.ToDevice)
		{
			// The action is sent as the first character of the enum member's name, so members
			// starting with the same letter send the same code.
			RequestParameterList = new List<CommandParameter> {
				new CommandParameter { ParameterId = PARAMETER_ID.P199_POWER_MANAGEMENT, Value = action.ToString()[0].ToString() }
			};

			ResponseParameterList = new List<CommandParameter> {
				new CommandParameter { ParameterId = PARAMETER_ID.P200_DEVICE_STATUS }
			};
		}
	}
}
