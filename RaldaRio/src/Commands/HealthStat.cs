/*
 * Builds the synchronous health-status request. The request type goes out as P38. The response
 * list pre-creates one placeholder for every identifier from P39 to P68, and each placeholder has
 * only its ParameterId set, with Value left unset.
 */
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
        /// <summary>
        /// Passes true for HasSynchronousResponse, unlike HardReset and Offline. It sets both lists
        /// in this one constructor, so the same instance carries the request and the expected reply
        /// slots.
        /// </summary>
        public HealthStat(HealthStatRequestType requestType) : base(MESSAGE_ID.M08_HEALTH_STAT, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            // The enum is cast to its integer and formatted with the invariant culture, so a
            // request type whose value is 2 is sent as "2" whatever the machine's locale.
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P38, Value = ((int)requestType).ToString(CultureInfo.InvariantCulture) });

            // Thirty placeholders follow, one per identifier from P39 to P68, and no identifier is
            // repeated.
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P39_RES_HEALTH_STAT_39 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P40_RES_HEALTH_STAT_40 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P41_RES_HEALTH_STAT_41 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P42_RES_HEALTH_STAT_42 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P43_RES_HEALTH_STAT_43 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P44_RES_HEALTH_STAT_44 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P45_RES_HEALTH_STAT_45 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P46_RES_HEALTH_STAT_46 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P47_RES_HEALTH_STAT_47 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P48_RES_HEALTH_STAT_48 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P49_RES_HEALTH_STAT_49 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P50_RES_HEALTH_STAT_50 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P51_RES_HEALTH_STAT_51 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P52_RES_HEALTH_STAT_52 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P53_RES_HEALTH_STAT_53 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P54_RES_HEALTH_STAT_54 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P55_RES_MANUFACTURE_DATE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P56_RES_HEALTH_STAT_56 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P57_RES_HEALTH_STAT_57 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P58_RES_HEALTH_STAT_58 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P59_RES_HEALTH_STAT_59 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P60_RES_HEALTH_STAT_60 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P61_RES_HEALTH_STAT_61 });
            // From here identifiers are added out of numeric order (65, 67, 66, 63, 68, 62, 64).
            // Reordering these lines changes the slots' positions in the list but not the
            // identifier each one carries.
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P65_RES_HEALTH_STAT_65 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P67_RES_HEALTH_STAT_67 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P66_RES_HEALTH_STAT_66 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P63_RES_HEALTH_STAT_63 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P68_RES_HEALTH_STAT_68 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P62_RES_HEALTH_STAT_62 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P64_RES_HEALTH_STAT_64 });
        }
    }
}
