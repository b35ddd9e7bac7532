/*
 * Two classes share message ID M09. SetAllowedPayments sends a string of flags to the device, and
 * CardStatus is the incoming form with four empty reply slots, P70 to P73. Neither expects a
 * synchronous reply.
 */
using System;
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class SetAllowedPayments : Command
    {
        public SetAllowedPayments(Boolean[] allowedPayments) : base(MESSAGE_ID.M09_CARD_STATUS, false, CommandDirection.ToDevice)
        {
            // Starting from null works because string concatenation treats null as empty, so
            // {true, false, true} gives "101". An empty array leaves the value null, and a null
            // array throws in the foreach.
            String paymentParam = null;

            foreach (Boolean b in allowedPayments)
            {
                paymentParam += b ? "1" : "0";
            }

            RequestParameterList = new List<CommandParameter>();
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P69, Value = paymentParam });
        }
    }

    public class CardStatus : Command
    {
        public CardStatus() : base(MESSAGE_ID.M09_CARD_STATUS, false, CommandDirection.FromDevice)
        {
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P70 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P71 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P72 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P73 });
        }
    }
}
