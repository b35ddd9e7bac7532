using System.Diagnostics;

namespace ObviRio
{
    [DebuggerDisplay("Alias: {Alias}; Alive: {Alive}; VpnClientCn: {VpnClientCn}")]
    public class VpnBox
    {
        /// <summary>
        /// Vpn ID
        /// </summary>
        public string VpnClientCn { get; set; }

        /// <summary>
        /// Vpn Alias name ("blank" or null if not set)
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Last alive time ("0" or "blank" if the server didn't receive yet)
        /// </summary>
        public string Alive { get; set; }

        /// <summary>
        /// Returns the ID, which is also the value passed as vpn_id when listing that box's
        /// readers.
        /// </summary>
        public override string ToString()
        {
            return this.VpnClientCn;
        }
    }
}
