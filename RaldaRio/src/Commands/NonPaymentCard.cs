/*
 * Describes only the from-device M18 message, declaring the card BIN and card tail response
 * fields; it sets no request list.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class NonPaymentCard: Command
	{
		public NonPaymentCard() : base(MESSAGE_ID.M18_NON_PAYMENT_CARD, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P113_CARD_BIN });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P114_CARD_TAIL });
		}
	}
}
