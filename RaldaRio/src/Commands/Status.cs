/*
 * Builds the M11 status request. It stores the caller's callback on the base and declares the
 * status, keyboard data and event number reply fields.
 */
using System;
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class Status: Command
	{
		public Status(bool includeFormName, Action<Object> callback) : base(MESSAGE_ID.M11_STATUS_REQUEST, true, CommandDirection.ToDevice)
		{
			Callback = callback;

			RequestParameterList = new List<CommandParameter> ();
			// With includeFormName set, the form name parameter is sent with the value "01";
			// otherwise the request list stays empty.
			if (includeFormName)
				RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P76_FORM_NAME, Value = "01" });

			ResponseParameterList = new List<CommandParameter> {
				new CommandParameter { ParameterId = PARAMETER_ID.P77_STATUS },
				new CommandParameter { ParameterId = PARAMETER_ID.P78_KEYBOARD_DATA },
				new CommandParameter { ParameterId = PARAMETER_ID.P79_EVENT_NUMBER }
			};
		}
	}
}
