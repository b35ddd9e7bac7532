/*
 * Builds the synchronous online message toward the device. It sends P02 and P03, both fixed at
 * "0000", and pre-creates empty P04 and P05 slots for the reply.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class Online : Command
    {
        public Online() : base(MESSAGE_ID.M01_ONLINE, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P02, Value = "0000" });
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P03, Value = "0000" });

            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P04 });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P05 });
        }
    }
}
