/*
 * Builds the host's authorization response to the device. The caller's EMV tag list goes to the
 * CommandEMV constructor along with message ID PC33_08 and ToDevice, and three request parameters
 * are added with fixed values.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVAuthorizationResponse : CommandEMV
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EMVAuthorizationResponse( List<EMVTag> emvTags )
            : base( MESSAGE_ID.PC33_08_AUTHORIZATION_REQUEST_RESPONSE, emvTags, false, CommandDirection.ToDevice )
        {
            RequestParameterList = new List<CommandParameter>();

            // None of these values depends on the tags or on any argument, so every instance sends
            // "00", "0" and "0".
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.authorizationResponse, Value = "00" } );            
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvHostCommandData, Value = "0" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.authorizationResponseTrainingMode, Value = "0" } );            
        }
    }

  
}
