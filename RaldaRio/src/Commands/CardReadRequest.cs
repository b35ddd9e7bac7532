/*
 * Models the M23 card read in both directions. The parameterised constructor sends the prompt
 * index, form name, optional options and enabled devices in that order. The parameterless
 * constructor lists the five response fields, from read result through to signature data block.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class CardReadRequest: Command
	{
		public CardReadRequest(string promptIndex, string formName, string options, string enableDevices) : base(MESSAGE_ID.M23_CARD_READ_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P144_CARD_READ_PROMPT, Value = promptIndex });
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P145_FORM_NAME, Value = formName });

			// Options is skipped when null, empty or whitespace; the other three values are added
			// as given, even when null.
			if (!string.IsNullOrWhiteSpace(options)) {
				RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P146_OPTIONS, Value = options });
			}

			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P147_ENABLE_DEVICES, Value = enableDevices });
		}

		/// <summary>
		/// Used for the message from the device, so it sets no request list.
		/// </summary>
		public CardReadRequest() : base(MESSAGE_ID.M23_CARD_READ_REQUEST, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P148_READ_RESULT });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P149_RETURNED_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P150_KEYPAD_STRING });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P151_SIGNATURE_IMAGE_SEGMENT_NUMBER });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P152_SIGNATURE_DATA_BLOCK });
		}
	}
}
