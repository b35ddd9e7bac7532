/*
 * Builds the to-device M12 account message for card details entered by hand. The same object also
 * declares the single field expected back. Parameters are appended in wire order: account number,
 * separator, expiration date, optional discretionary data, then CVV.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class Account: Command
	{
		public Account(string account, string expirationDate, string cvv, string discretionaryData) : base(MESSAGE_ID.M12_ACCOUNT, true, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P80_ACCOUNT_NUMBER, Value = account });
			// The separator value is a one-character string of code 0x1C, placed between the
			// account number and the expiration date.
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P83_SEPERATOR, Value = new string((char)0x1C,1) });
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P81_EXPIRATION_DATE, Value = expirationDate });
			// Discretionary data is left out entirely when it is null or empty, so the CVV then
			// follows the expiration date directly.
			if (discretionaryData != null && discretionaryData.Length > 0)
			{
				RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P82_DISCRETIONARY_DATA, Value = discretionaryData });
			}
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P84_CVV, Value = cvv });

			ResponseParameterList = new List<CommandParameter> ();
			ResponseParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P85_ENTERED_DATA });
		}
	}
}
