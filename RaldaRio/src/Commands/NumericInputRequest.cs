/*
 * Describes the M21 numeric input exchange in both directions, one instance per direction. The
 * parameterised constructor sends display character, entry limits, prompt, optional format
 * specifier and form name. The parameterless constructor declares the supplementary data and
 * numeric input fields read from the device.
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class NumericInputRequest: Command
	{
		public NumericInputRequest(string dispayCharacter, int minInputLength, int maxInputLength, string prompt, string formatSpecifier, string formName) : base(MESSAGE_ID.M21_NUMERIC_INPUT_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P134_KEYPAD_DISPLAY_CHARACTER, Value = dispayCharacter });
			// Lengths are zero-padded to two invariant digits, so 6 becomes "06"; a value above 99
			// yields three characters.
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P135_ENTER_MIN_LENGTH, Value = minInputLength.ToString("D2", CultureInfo.InvariantCulture) });
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P136_ENTRY_MAX_LENGTH, Value = maxInputLength.ToString("D2", CultureInfo.InvariantCulture) });
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P137_PROMPT, Value = prompt });
			// A null, empty or whitespace format specifier drops this parameter, while the prompt
			// and form name are added even when null.
			if (!string.IsNullOrWhiteSpace(formatSpecifier)) {
				RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P138_FORMAT_SPECIFIER, Value = formatSpecifier });
			}
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P139_FORM_NAME, Value = formName });
		}

		/// <summary>
		/// Used for the message from the device, so it sets no request list.
		/// </summary>
		public NumericInputRequest() : base(MESSAGE_ID.M21_NUMERIC_INPUT_REQUEST, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P140_SUPPLEMENTARY_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P141_NUMERIC_INPUT });
		}
	}
}
