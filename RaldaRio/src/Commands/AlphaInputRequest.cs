/*
 * Describes the M27 alpha input exchange in both directions, one instance per direction. The
 * parameterised constructor builds the to-device request with display character, entry limits,
 * prompt, optional format specifier and form name. The parameterless constructor only declares the
 * two fields read back from the device.
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class AlphaInputRequest: Command
	{
		public AlphaInputRequest(string dispayCharacter, int minInputLength, int maxInputLength, string prompt, string formatSpecifier, string formName) : base(MESSAGE_ID.M27_ALPHA_INPUT_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P174_KEYPAD_DISPLAY_CHARACTER, Value = dispayCharacter });
			// Lengths are zero-padded to two invariant digits, so 4 becomes "04"; a value above 99
			// yields three characters.
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P175_ENTRY_MIN_LENGTH, Value = minInputLength.ToString("D2", CultureInfo.InvariantCulture) });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P176_ENTRY_MAX_LENGTH, Value = maxInputLength.ToString("D2", CultureInfo.InvariantCulture) });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P177_PROMPT, Value = prompt });

			// A null, empty or whitespace format specifier drops this parameter, while the prompt
			// and form name are added even when null.
			if (!string.IsNullOrWhiteSpace(formatSpecifier)) {
				RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P178_FORMAT_SPECIFIER, Value = formatSpecifier });
			}

			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P179_FORM_NAME, Value = formName });
		}

		/// <summary>
		/// Used for the message coming from the device, so it sets no request list.
		/// </summary>
		public AlphaInputRequest() : base(MESSAGE_ID.M27_ALPHA_INPUT_REQUEST, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P180_SUPPLEMENTARY_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P181_ALPHA_INPUT });
		}
	}
}
