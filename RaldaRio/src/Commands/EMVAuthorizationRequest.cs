/*
 * Describes the authorization request message that comes from the device. The constructor passes
 * M33_07 and FromDevice to CommandEMV and lists three response parameter IDs, none of which is
 * given a value here.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVAuthorizationRequest : CommandEMV
    {
        public EMVAuthorizationRequest()
            : base( MESSAGE_ID.M33_07_AUTHORIZATION_REQUEST_RESPONSE, false, CommandDirection.FromDevice )
        {
            ResponseParameterList = new List<CommandParameter>();

            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.authorizationRequest } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.kernelConfirmDataTag } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.authorizationRequestTrainingMode } );
        }
    }
}
