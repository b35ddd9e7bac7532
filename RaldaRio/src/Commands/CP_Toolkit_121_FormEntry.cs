/*
 * Builds M24 form entry messages that set on-screen form elements, and reads back the user's
 * action. FormElementData and its FormElementVisibility subtype carry one element's type, id and
 * value, and FormCheckBoxState carries a check box id and its state. The list-based
 * FormEntryRequest constructor turns each element into a type/id/value parameter triple and each
 * check box into an id/state pair, all placed after the form name. The parameterless constructor
 * declares the four response fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	/// <summary>
	/// Holds one element setting; its properties are set only in the constructor.
	/// </summary>
	public class FormElementData
	{

		public FormElementType Type { get; private set; }

		/// <summary>
		/// Casts the enum value to a char, so the numeric values of FormElementType act as
		/// character codes; the resulting one-character string is the element type sent.
		/// </summary>
		public string TypeId
		{
			get { return ((char)Type).ToString(CultureInfo.InvariantCulture); }
		}

		public string Id { get; private set; }

		public string Value { get; private set; }

		public FormElementData(FormElementType type, string id, string value)
		{
			Type = type;
			Id = id;
			Value = value;
		}
	}

	public class FormElementVisibility : FormElementData
	{
		/// <summary>
		/// Replaces the value with "S" when visible and "H" when hidden.
		/// </summary>
		public FormElementVisibility(FormElementType type, string id, bool isVisible) : base(type, id, isVisible ? "S" : "H") { }
	}

	public class FormCheckBoxState
	{
		public string Id { get; private set; }
		public bool IsChecked { get; private set; }
		/// <summary>
		/// Maps the state to "1" when checked and "0" otherwise.
		/// </summary>
		public string CheckedStateId
		{
			get
			{
				return IsChecked ? "1" : "0";
			}
		}

		public FormCheckBoxState(string id, bool isChecked)
		{
			Id = id;
			IsChecked = isChecked;
		}
	}

	// NOTE This will only take the number of character of the 'Value' (Prompt text) length from a textbox
	public class FormEntryRequest: Command
	{
		// Prompt form for button press only
		public FormEntryRequest(string formName, string textElement, string prompt, bool canCancel = false) : base(MESSAGE_ID.M24_CODE_121_FORM_ENTRY, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> {
				new CommandParameter { ParameterId = PARAMETER_ID.P155_FORM_NAME, Value = formName }
			};

			// Populate prompt text/button if required
			if (textElement == null || prompt == null)
				return;

			// Reached only when both textElement and prompt are non-null; the text element is sent
			// as type "T" with the prompt as its value.
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P156_ELEMENT_TYPE, Value = "T" });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P157_ELEMENT_IDENTIFIER, Value = textElement });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P158_ELEMENT_DATA_VALUE, Value = prompt });

			if (!canCancel)
				return;

			// With canCancel set, a button with id "btnc" is appended after the text element.
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P156_ELEMENT_TYPE, Value = "B" });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P157_ELEMENT_IDENTIFIER, Value = "btnc" });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P158_ELEMENT_DATA_VALUE, Value = "S" }); // Show Cancel but no label
		}

		// Prompt form for button press and textbox or checkbox text input
		public FormEntryRequest(string formName, IEnumerable<FormElementData> elementsData, IEnumerable<FormCheckBoxState> checkBoxStates) : base(MESSAGE_ID.M24_CODE_121_FORM_ENTRY, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> {
				new CommandParameter { ParameterId = PARAMETER_ID.P155_FORM_NAME, Value = formName }
			};

			// Each element yields three parameters in type, id, value order, so n elements add 3n
			// entries. A button value starting with "S" or "H" gets a leading space, so visibility
			// "S" becomes " S". The test checks only the first character, so any button text
			// beginning with those letters is also prefixed. A null sequence makes SelectMany
			// throw ArgumentNullException.
			RequestParameterList.AddRange(
				elementsData.SelectMany(
					elementData => new[]
					{
						new CommandParameter { ParameterId = PARAMETER_ID.P156_ELEMENT_TYPE, Value = elementData.TypeId },
						new CommandParameter { ParameterId = PARAMETER_ID.P157_ELEMENT_IDENTIFIER, Value = elementData.Id },
						new CommandParameter
						{
							ParameterId = PARAMETER_ID.P158_ELEMENT_DATA_VALUE,
							Value =
								elementData.Type == FormElementType.Button && elementData.Value != null
								&& (elementData.Value.StartsWith("S") || elementData.Value.StartsWith("H")) ?
								// Button show or hide command, require space before the 'S' or 'H'
								" " + elementData.Value :
								elementData.Value
						},
					}
				)
			);

			// Each check box adds an id then a state parameter, all after the element triples.
			RequestParameterList.AddRange(
				checkBoxStates.SelectMany (
					buttonData => new[]
					{
						new CommandParameter { ParameterId = PARAMETER_ID.P159_CHECK_BUTTON_IDENTIFIER, Value = buttonData.Id },
						new CommandParameter { ParameterId = PARAMETER_ID.P160_CHECK_BUTTON_STATE, Value = buttonData.CheckedStateId }
					}
				)
			);
		}

		// Check for a key press response
		public FormEntryRequest() : base(MESSAGE_ID.M24_CODE_121_FORM_ENTRY, false, CommandDirection.FromDevice)
		{
			// Declares the action, the input identifier, the input value and the form action
			// button identifier.
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P161_ACTION });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P162_USER_INPUT_IDENTIFIER });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P163_USER_INPUT_VALUE });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P164_FORM_ACTION_BUTTON_IDENTIFIER });
		}
	}
}
