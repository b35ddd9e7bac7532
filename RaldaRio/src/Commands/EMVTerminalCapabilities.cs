/*
 * Covers the terminal capabilities message in both directions under message ID M33_11. The string
 * constructor builds a ToDevice request with three fixed values and uses the caller's tag as the
 * capability entry. The parameterless constructor builds a FromDevice template of three response
 * IDs without values. Each constructor fills only its own list and leaves the other one untouched.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVTerminalCapabilities : CommandEMV
    {
        public EMVTerminalCapabilities( string tag )
            : base( MESSAGE_ID.M33_11_TERMINAL_CAPABILITIES, false, CommandDirection.ToDevice )
        {
            RequestParameterList = new List<CommandParameter>();
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.terminalCapabilityAcknowledge, Value = "00" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.forwardCapabilitiesToHost, Value = "0" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.terminalCapabilityTrainingMode, Value = "0" } );
            // The tag is stored unchanged as the last request entry, and nothing here checks it
            // for null.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.terminalCapability, Value = tag } );
        }

        public EMVTerminalCapabilities()
            : base( MESSAGE_ID.M33_11_TERMINAL_CAPABILITIES, false, CommandDirection.FromDevice )
        {
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.capabilityType } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.capabilityHostCommandData } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.capabilityTrainingMode } );
        }


    }
}
