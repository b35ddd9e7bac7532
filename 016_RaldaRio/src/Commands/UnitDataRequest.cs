using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// M07: get device's unit data
    /// </summary>
    public class UnitDataRequest : Command
    {
        public UnitDataRequest() : base(MESSAGE_ID.M07_UNIT_DATA_REQUEST, true, CommandDirection.ToDevice)
        {
            // The request list is empty but not null, because this message takes no request
            // parameters.
            RequestParameterList = new List<CommandParameter>();

            // Reply fields P14 to P37 are listed in numeric order, one entry each.
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P14 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P15 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P16 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P17 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P18 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P19 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P20 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P21 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P22 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P23 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P24 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P25 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P26 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P27 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P28 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P29 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P30 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P31 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P32 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P33 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P34 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P35 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P36 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P37 });
        }
    }
}
