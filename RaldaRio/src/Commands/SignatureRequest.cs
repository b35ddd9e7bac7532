/*
 * Models M20 signature capture. The request sends the prompt index and form name as given. The
 * parameterless constructor declares the supplementary data and signature image fields read from
 * the device.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class SignatureRequest: Command
	{
		public SignatureRequest(string promptIndex, string formName) : base(MESSAGE_ID.M20_SIGNATURE_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P129_SIGNATURE_PROMPT, Value = promptIndex });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P130_FORM_NAME, Value = formName });
		}

		public SignatureRequest() : base(MESSAGE_ID.M20_SIGNATURE_REQUEST, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P131_SUPPLEMENTARY_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P132_SIGNATURE_IMAGE });
		}
	}
}
