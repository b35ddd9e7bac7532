/*
 * Builds the request that hands a list of EMV tags and a command letter to the device, and
 * declares the three parameters carried by the reply. Unlike EMVGetTagData, the tags travel
 * through the CommandEMV constructor rather than as a request parameter, so the request list holds
 * only the three fixed values and the command.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// Writes tags to the card kernel; the tag list goes to the base constructor with the fixed
    /// request parameters below.
    /// </summary>
    public class EMVSetTagData : CommandEMV
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EMVSetTagData( EMVCommandType emvCommandType, List<EMVTag> emvTags )
            : base( MESSAGE_ID.M33_09_EMV_SET_TAG_DATA, emvTags, true, CommandDirection.ToDevice )
        {
            RequestParameterList = new List<CommandParameter>();

            // Required parameters list.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.responseAcknowledge, Value = "00" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.forwardHostEMV, Value = "0" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.setTagTrainingMode, Value = "0" } );
            // ToString yields the member name, for example "T" or "FM", rather than its numeric
            // value.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvCommand, Value = emvCommandType.ToString() } );

            // Response entries are created with IDs only, and no Value is set here.
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvResultCode } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvHostResponsePacket } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.setTagResponseTrainingMode } );
        }
    }
}
