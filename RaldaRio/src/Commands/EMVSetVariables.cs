/*
 * Wraps the M33_08 set-variables message to the device without adding any parameter lists.
 */
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVSetVariables : CommandEMV
    {
        public EMVSetVariables()
            : base( MESSAGE_ID.M33_08_EMV_SET_VARIABLES, false, CommandDirection.ToDevice )
        {
        }
    }
}
