/*
 * Models M31 PIN entry. The request wraps the caller's account number with fixed format,
 * validation, prefix and form name values. The parameterless constructor declares the encrypted
 * PIN block length and the block returned by the device.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class PINEntry: Command
	{
		// Request command parameters
		// AccountNumber : 2x19 ASCII char or numeric digits as per ANSI specification X9.8-1995
		public PINEntry(string accountNumber) : base(MESSAGE_ID.M31_PIN_ENTRY, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			// Only the account number varies per call; every other request value is a literal, so
			// changing the PIN form or prefix means editing these lines.
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P192_PIN_BLOCK_FORMAT, Value = "*" });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P193_ENTRY_VALIDATION, Value = "*" });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P194_PREFIX, Value = "14" }); // Synchronize
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P195_ACCOUNT_NUMBER, Value = accountNumber });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P196_FORM_NAME, Value = "pin.K3Z" });
		}

		/// <summary>
		/// Used for the message from the device, so it sets no request list.
		/// </summary>
		public PINEntry() : base(MESSAGE_ID.M31_PIN_ENTRY, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P197_ENCRYPTED_PIN_BLOCK_LENGTH });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P198_ENCRYPTED_PIN_BLOCK });
		}
	}
}
