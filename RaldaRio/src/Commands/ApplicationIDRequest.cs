/*
 * Requests the device's application ID and version number. The request list is empty, and both
 * expected reply fields are declared on the same object.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class ApplicationIDRequest: Command
	{
		public ApplicationIDRequest() : base(MESSAGE_ID.M22_APPLICATION_ID_REQUEST, true, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();

			ResponseParameterList = new List<CommandParameter> {
				new CommandParameter { ParameterId = PARAMETER_ID.P142_APPLICATION_ID },
				new CommandParameter { ParameterId = PARAMETER_ID.P143_APPLICATION_VERSION_NUMBER },
			};
		}
	}
}
