/*
 * Builds the request that starts an EMV transaction on the device and declares the three reply
 * parameters: card data input source, swipe status and application PAN. Three request values are
 * fixed, and the caller supplies the update and suspend step strings. It has the same shape as
 * EMVStatus's request constructor but uses message ID M33_04 and different parameter IDs, and it
 * passes true as the CommandEMV flag.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVTransactionInitiation : CommandEMV
    {
        /// <summary>
        /// Constructors.
        /// </summary>
        public EMVTransactionInitiation( string emvUpdateSteps, string emvSuspendSteps )
            : base( MESSAGE_ID.M33_04_EMV_TRANSACTION_INITIATION, true, CommandDirection.ToDevice )
        {
            RequestParameterList = new List<CommandParameter>();
            // Required parameters list.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.acknowledgeMSRData, Value = "00" } );

            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.allowFallback, Value = "0" } );

            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.allowedCardTypes, Value = "0" } );

            // Both step strings are stored unchanged, and nothing here checks their format or
            // null.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvUpdateSteps, Value = emvUpdateSteps } );

            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvSuspendSteps, Value = emvSuspendSteps } );            

            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cardDataInputSource } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.mSRSwipeStatus } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationPAN } );
        }
    }
    
}
