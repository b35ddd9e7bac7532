/*
 * Reply to a pin pad listing for one VPN box, holding the status fields and the pin pads parsed
 * from the raw data block.
 */
using System.Diagnostics;

namespace ObviRio
{
    [DebuggerDisplay("response: {response}; responsecode: {responsecode}; description: {description}")]
    public class GetClientVpnPinPadsReply
    {
        public string response { get; set; }
        public string responsecode { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Reading always returns an empty string, so the raw text is not kept; assigning it
        /// replaces VpnPinPads with the result of ResponseParser.ParseVpnPinPads.
        /// </summary>
        public string DataBlock
        {
            get { return string.Empty; }
            set { VpnPinPads = ResponseParser.ParseVpnPinPads(value); }
        }

        public VpnPinPad[] VpnPinPads { get; set; }
    }
}
