using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// M08: get device's health status
    /// </summary>
    public class HealthStat : Command
    {
        public HealthStat(HealthStatRequestType requestType) : base(MESSAGE_ID.M08_HEALTH_STAT, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            // The request type is sent as its integer value in invariant-culture digits.
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P38, Value = ((int)requestType).ToString(CultureInfo.InvariantCulture) });

            // P39 to P61 are in numeric order. After that, the list runs P65, P67, P66, P63, P68,
            // P62, P64, which is not numeric. Sorting the list would change this sequence.
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P39 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P40 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P41 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P42 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P43 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P44 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P45 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P46 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P47 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P48 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P49 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P50 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P51 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P52 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P53 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P54 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P55 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P56 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P57 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P58 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P59 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P60 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P61 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P65 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P67 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P66 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P63 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P68 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P62 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P64 });
        }
    }
}
