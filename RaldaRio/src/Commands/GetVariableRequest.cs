/*
 * Requests one device variable by index and declares the reply fields: data length, data offset
 * and data block.
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class GetVariableRequest: Command
	{
		public GetVariableRequest(VariableId variableId) : base(MESSAGE_ID.M29_GET_VARIABLE_DATA_REQUEST, true, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			// The enum's integer value is zero-padded to six invariant digits, so 401 becomes
			// "000401".
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P187_VARIABLE_INDEX, Value = ((int)variableId).ToString("D6", CultureInfo.InvariantCulture) });

			ResponseParameterList = new List<CommandParameter>();
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P188_VARIABLE_DATA_LENGTH });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P189_DATA_OFFSET });
			ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P190_DATA_BLOCK });
		}
	}
}
