/*
 * Builds the M13 amount message, sending each amount as digits without a decimal point.
 */
using System;
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class Amount: Command
	{
		public Amount(decimal amount, decimal cashback) : base(MESSAGE_ID.M13_AMOUNT, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			// The amount is formatted with two decimals in invariant culture and the point is
			// stripped, so 12.5m becomes "12.50" and then "1250".
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P86_PURCHASE_AMOUNT, Value = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", amount).Replace(".", "") });

			// A cashback of zero or less is omitted from the message.
			if (cashback > 0.00m) {
				RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P87_CASHBACK_AMOUNT, Value = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", cashback).Replace(".", "") });
			}
		}
	}
}
