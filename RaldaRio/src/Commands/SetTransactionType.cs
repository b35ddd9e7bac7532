/*
 * Sends the M14 transaction type as the enum's integer zero-padded to two digits, so 1 becomes
 * "01" and 12 stays "12".
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class SetTransactionType: Command
	{
		public SetTransactionType(TransactionType transactionType) : base(MESSAGE_ID.M14_SET_TRANSACTION_TYPE, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P88_TRANSACTION_TYPE, Value = ((int)transactionType).ToString("D2", CultureInfo.InvariantCulture) });
		}
	}
}
