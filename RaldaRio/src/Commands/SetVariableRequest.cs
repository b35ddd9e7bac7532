/*
 * Writes a device variable through M28. The parameterless constructor declares the data length and
 * data block fields of the device's reply.
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class SetVariableRequest: Command
	{
		public SetVariableRequest(VariableId variableId, string data, bool sendResponseMesaage) : base(MESSAGE_ID.M28_SET_VARIABLE_DATA_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			// sendResponseMesaage set to true sends response type "1"; false sends "9".
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P182_RESPONSE_TYPE, Value = sendResponseMesaage ? "1" : "9" });
			// The index is zero-padded to six digits, the same encoding GetVariableRequest uses,
			// so 401 becomes "000401".
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P183_VARIABLE_INDEX, Value = ((int)variableId).ToString("D6", CultureInfo.InvariantCulture)});
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P184_VARIABLE_DATA, Value = data });
		}

		public SetVariableRequest() : base(MESSAGE_ID.M28_SET_VARIABLE_DATA_REQUEST, false, CommandDirection.FromDevice)
		{
			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P185_VARIABLE_DATA_LENGTH });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P186_VARIABLE_DATA_BLOCK });
		}
	}
}
