/*
 * Describes the authorization confirmation message that comes from the device. The constructor
 * fixes message ID M33_09 and the FromDevice direction. It lists three response parameter IDs in
 * order and sets no values on them.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVAuthorizationConfirmationResponse : CommandEMV
    {
        public EMVAuthorizationConfirmationResponse()
            : base( MESSAGE_ID.M33_09_AUTHORIZATION_CONFIRMATION_REQUEST_RESPONSE, false, CommandDirection.FromDevice )
        {
            ResponseParameterList = new List<CommandParameter>();

            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.authorizationConfirmRequest } );            
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvDataResponse } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.authorizationConfirmTrainingMode } );
        }
    }
}
