/*
 * Declares the FromDevice track 2 equivalent data message. The constructor fixes message ID M33_06
 * and lists three response parameter IDs for track 2 data, cardholder name and training mode,
 * without values.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVTrack2EquivalentData : CommandEMV
    {
        public EMVTrack2EquivalentData()
            : base( MESSAGE_ID.M33_06_TRACK_EQUIVALENT_DATA, false, CommandDirection.FromDevice )
        {
            ResponseParameterList = new List<CommandParameter>();

            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.track2EquivalentData } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cardholderName } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.trainingMode } );            
        }
    }
}
