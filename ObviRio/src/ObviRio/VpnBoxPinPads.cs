/*
 * Plain data holders: a VPN box paired with its pin pads, and a reply carrying response, code,
 * description and a list of those pairings; ToString shows only the box.
 */
using System.Diagnostics;
using System.Collections.Generic;

namespace ObviRio
{
    public struct VpnBoxPinPads
    {
        public VpnBox Box { get; set; }
        public VpnPinPad[] PinPads { get; set; }

        public override string ToString()
        {
            return Box.ToString();
        }
    }

    [DebuggerDisplay("response: {response}; responsecode: {responsecode}; description: {description}")]
    public struct GetClientVpnIdsAndPinPadsReply
    {
        public string response { get; set; }
        public string responsecode { get; set; }
        public string description { get; set; }
        public List<VpnBoxPinPads> VpnBoxPinPads {get; set; }
    }
}
