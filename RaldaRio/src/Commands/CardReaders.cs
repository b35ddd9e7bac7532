/*
 * Configures the M41 card readers. Each reader's switch is a nullable bool encoded as one
 * character, and a separate flag asks for parsed data fields. The parameterless constructor lists
 * twelve response fields covering read result, magnetic stripe tracks, ICC data and contactless
 * card data.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class CardReaders: Command
	{
		public CardReaders(bool? msr, bool? contactless, bool? smc, bool returnParsedDataFields = true) : base(MESSAGE_ID.M41_CARD_READER, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			// returnParsedDataFields defaults to true, which sends "1"; false sends "0".
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P221_PARSED_DATA, Value = returnParsedDataFields ? "1" : "0" });
			// Tri-state encoding: true gives "1", false gives "0" and null gives "2". For example,
			// CardReaders(true, null, false) sends MSR "1", contactless "2" and SMC "0"; the next
			// two lines follow the same rule.
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P222_MSR_ENABLE, Value = msr.HasValue ? (msr.Value ? "1" : "0") : "2" });
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P223_CONTACTLESS_ENABLE, Value = contactless.HasValue ? (contactless.Value ? "1" : "0") : "2" });
			RequestParameterList.Add (new CommandParameter { ParameterId = PARAMETER_ID.P224_SMC_ENABLE, Value = smc.HasValue ? (smc.Value ? "1" : "0") : "2" });
		}

		/// <summary>
		/// Used for the message read from the device, so it sets no request list.
		/// </summary>
		public CardReaders() : base(MESSAGE_ID.M41_CARD_READER, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P225_READ_RESULT });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P226_MAG_STRIPE_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P227_MAG_1 });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P228_MAG_2 });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P229_MAG_3 });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P230_ICC_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P231_CONTACT });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P232_IC_INFO });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P233_ICC_INFO1 });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P234_ICC_INFO2 });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P235_PAN_DATA });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P236_CONTACTLESS_CARD_DATA });
		}
	}
}
