/*
 * The caller's direction decides the shape. Toward the device it is a request with P00 fixed at
 * "0000"; otherwise it is a template with an empty P01 slot. The list not chosen stays null.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class Offline : Command
    {
        public Offline(CommandDirection fromTo) : base(MESSAGE_ID.M02_OFFLINE, false, fromTo)
        {
            if (fromTo == CommandDirection.ToDevice)
            {
                RequestParameterList = new List<CommandParameter>();
                RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P00, Value = "0000" });
            }
            else
            {
                ResponseParameterList = new List<CommandParameter>();
                ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P01 });
            }
        }
    }
}
