/*
 * Reply to a VPN ID listing, holding the status fields and the VPN boxes parsed from the raw data
 * block.
 */
using System.Diagnostics;

namespace ObviRio
{
    [DebuggerDisplay("response: {response}; responsecode: {responsecode}; description: {description}")]
    public class GetClientVpnIdsReply
    {
        public string response { get; set; }
        public string responsecode { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Reading always returns an empty string, so the raw text is not kept; assigning it
        /// replaces VpnIds with what ResponseParser.ParseVpnIds builds from the text.
        /// </summary>
        public string DataBlock
        {
            get { return string.Empty; }
            set { VpnIds = ResponseParser.ParseVpnIds(value); }
        }

        public VpnBox[] VpnIds { get; set; }
    }
}
