/*
 * Models the M25 terms and conditions exchange. The request sends the signature flag and text
 * number, then the prompt index only when a signature is requested, then the form name. The
 * parameterless constructor declares the signature block number and signature data block.
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class TermsAndConditionsRequest: Command
	{
		public TermsAndConditionsRequest(bool signatureOnRequest, int textNumber, int signaturePromptIdx, string formName) : base(MESSAGE_ID.M25_TERMS_AND_CONDITIONS_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P165_SIGNATURE_ON_REQUEST, Value = signatureOnRequest ? "1" : "0" });
			// textNumber is written without padding, so 7 gives "7".
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P166_T_AND_C_TEXT_NUMBER, Value = textNumber.ToString(CultureInfo.InvariantCulture) });

			// When signatureOnRequest is false, signaturePromptIdx is ignored and the form name
			// follows the text number directly.
			if (signatureOnRequest) {
				RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P167_SIGNATURE_PROMPT_INDEX, Value = signaturePromptIdx.ToString(CultureInfo.InvariantCulture) });
			}

			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P168_FORM_NAME, Value = formName });
		}

		public TermsAndConditionsRequest() : base(MESSAGE_ID.M25_TERMS_AND_CONDITIONS_REQUEST, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P169_SIGNATURE_BLOCK_NUMBER });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P170_SIGNATURE_DATA_BLOCK });
		}
	}
}
