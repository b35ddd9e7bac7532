/*
 * Builds the hard-reset message in two shapes: an outgoing request carrying P74, or the device's
 * incoming form with an empty P75 slot. Neither shape expects a synchronous reply.
 */
using System;
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// M010: hard reset
    /// </summary>
    public class HardReset : Command
    {
        public HardReset(Boolean clearLineDisplay) : base(MESSAGE_ID.M10_HARD_RESET, false, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            RequestParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P74, Value = clearLineDisplay ? "1" : "0" });
        }

        public HardReset() : base(MESSAGE_ID.M10_HARD_RESET, false, CommandDirection.FromDevice)
        {
            // Only the response list is set here, so RequestParameterList stays null for this
            // incoming shape.
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P75 });
        }
    }
}
