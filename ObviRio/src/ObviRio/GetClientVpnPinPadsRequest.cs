/*
 * Names the VPN box whose pin pads are to be listed.
 */
using System.Diagnostics;

namespace ObviRio
{
    [DebuggerDisplay("vpn_id: {vpn_id}")]
    public class GetClientVpnPinPadsRequest
    {
        public string vpn_id { get; set; }
    }
}
