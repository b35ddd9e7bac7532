/*
 * Models the M50 authorization message in both directions. The parameterised constructor sends the
 * host's result to the device: serial number, POS transaction number, a response code chosen from
 * the disposition, the auth code, the local date and display text. The parameterless constructor
 * lists the twenty response fields the device may return, from status and PIN block through track
 * data, account and card details to network ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class AuthorizationRequest: Command
	{
		// NOTE only supports EMV ICC (contact and contactless), but may not need anything else
		public AuthorizationRequest(Disposition disposition, String dispositionText, string pinpadSerialNumber, string posTransactionNumber, string authCode) : base(MESSAGE_ID.M50_AUTH, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			// The pinpad serial number is sent in the register number field.
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P237_REGISTER_NUMBER, Value = pinpadSerialNumber });
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P238_TRANSACTION_NUMBER, Value = posTransactionNumber });
			// Only Disposition.Approved yields "A?"; every other disposition value yields "E?".
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P239_AUTH_RESPONSE_CODE, Value = disposition == Disposition.Approved ? "A?" : "E?" });
			// A null, empty or whitespace auth code is replaced by six spaces, so this field is
			// never empty.
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P240_AUTH_CODE, Value = string.IsNullOrWhiteSpace(authCode) ? "      " : authCode });
			// DateTime.Now reads the local machine clock rather than UTC, so the date sent follows
			// the host's time zone.
			DateTime localDate = DateTime.Now;
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P241_DATE, Value = localDate.ToString("yyMMdd", CultureInfo.InvariantCulture) }); // YYMMDD
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P242_DISPOSITION_TEXT, Value = dispositionText });
		}

		/// <summary>
		/// Used for the message arriving from the device, so it sets no request list.
		/// </summary>
		public AuthorizationRequest() : base(MESSAGE_ID.M50_AUTH, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P243_STATUS });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P244_PIN_BLOCK });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P245_MAGNETIC_STRIPE_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P246_TRACK1_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P247_TRACK2_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P248_TRACK3_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P249_KEY_BLOCK });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P250_ENCRYPTED_INPUT_2 });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P251_ACCOUNT_NUMBER });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P252_EXPIRY_DATE });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P253_CARD_TYPE });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P254_APPLICATION_PROMPT_INDEX });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P255_AMOUNT });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P256_PINPAD_SERIAL_NUMBER });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P257_POS_TRANSACTION_NUMBER });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P259_TERMINAL });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P260_INTERNET });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P261_GOVERNMENT });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P262_CARD_PRODUCT_ID });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P263_NETWORK_ID });
		}
	}
}
