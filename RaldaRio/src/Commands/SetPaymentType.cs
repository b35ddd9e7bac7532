/*
 * Builds the synchronous payment-type message from a force flag, a payment type and an optional
 * amount, with three empty reply slots, P11 to P13.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// M04: declare the payment type: pay at desk or pay at terminal
    /// </summary>
    public class SetPaymentType : Command
    {
        public SetPaymentType(ForcePaymentType forcePaymentType, PaymentType paymentType, decimal? amount) : base(MESSAGE_ID.M04_SET_PAYMENT_TYPE, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P08, Value = ((int)forcePaymentType).ToString(CultureInfo.InvariantCulture) });
            // The enum is cast to char, so its underlying value is sent as a single character
            // rather than as a number.
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P09, Value = ((char)paymentType).ToString(CultureInfo.InvariantCulture) });
            // A null amount leaves P10 out entirely. Otherwise the amount is rounded to two
            // decimals and the point is removed, giving whole cents: 12.5 becomes "12.50" and then
            // "1250", and 3.456 becomes "346".
            if (amount != null)
            {
                RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P10, Value = amount.Value.ToString("0.00", CultureInfo.InvariantCulture).Replace(".", "") });
            }

            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P11 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P12 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P13 });
        }
    }    
}
