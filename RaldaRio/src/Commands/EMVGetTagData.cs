/*
 * Builds a request that asks the device for EMV tag data and declares the four parameters expected
 * in the reply. The caller picks the EMV command and supplies the tag string, while the other
 * three request values are fixed. Unlike the authorization messages, this one passes true as the
 * CommandEMV flag. The response entries carry IDs only.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVGetTagData : CommandEMV
    {
        public EMVGetTagData( EMVCommandType emvCommandType, string tags )
            : base( MESSAGE_ID.M33_10_EMV_GET_TAG_DATA, true, CommandDirection.ToDevice )
        {
            RequestParameterList = new List<CommandParameter>();

            // Required parameters list.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagResponseAcknowledge, Value = "00" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagForwardHostEMV, Value = "0" } );
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagTrainingMode, Value = "0" } );
            // The enum member's name becomes the text that is sent, so EMVCommandType.FS gives
            // "FS" and renaming a member changes the request.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagEmvCommand, Value = emvCommandType.ToString() } );
            // The tags string is stored unchanged as the last request entry, and nothing here
            // checks it for null.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvTags, Value = tags } );

            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagEmvResultCode } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagEmvHostResponsePacket } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagEmvTags } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.getTagResponseTrainingMode } );
        }
    }
}
