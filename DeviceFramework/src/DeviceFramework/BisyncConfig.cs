/*
 * Holds the timing, retry and framing settings for a bisync-style serial protocol link. The
 * settings come either from fixed defaults or from an INI section named after the connection type.
 * The INI constructor uses the same fallbacks as the parameterless one, except CommandDelay, which
 * falls back to 100 rather than 0.
 */
using DeviceFramework.CommonTypes;
using NorlaZa;

namespace DeviceFramework
{
    public class BisyncConfig : IBisyncProtocolConfig
    {
        public int AckWaitTimeout { get; set; }
        public int ResponseTimeout { get; set; }
        public int AckSendDelay { get; set; }
        public int NakSendDelay { get; set; }
        public int CommandDelay { get; set; }
        public int NakReceivedCountToError { get; set; }
        public int NakSentCountToError { get; set; }
        public bool LrcBaseIncludeStx { get; set; }
        public bool LrcBaseIncludeEtx { get; set; }
        public int PacketLengthSize { get; set; }
        public bool IsExcludeSendingStxEtx { get; set; }
        public bool IsExcludeSendingLrc { get; set; }

        /// <summary>
        /// Fallback values used when no INI is available; timeouts and delays are plain integers
        /// whose unit is set by whatever consumes IBisyncProtocolConfig.
        /// </summary>
        public BisyncConfig()
        {
            AckWaitTimeout = 3000;
            ResponseTimeout = 750;
            AckSendDelay = 0;
            NakSendDelay = 0;
            CommandDelay = 0;
            NakReceivedCountToError = 3;
            NakSentCountToError = 3;
            LrcBaseIncludeStx = false;
            LrcBaseIncludeEtx = true;
            PacketLengthSize = 0;
            IsExcludeSendingStxEtx = false;
            IsExcludeSendingLrc = false;
        }

        /// <summary>
        /// Every value is read from one section, so each connection type can be tuned separately,
        /// and any key missing from that section takes the literal default passed alongside it.
        /// </summary>
        public BisyncConfig(ConnectionType connectionType, IniConfig ini)
        {
            // The section name is the enum member's name as returned by ToString, so an INI
            // section must match that spelling exactly to be picked up.
            var key = connectionType.ToString();

            AckWaitTimeout = ini.GetInt(key, "AckWaitTimeout", 3000);
            ResponseTimeout = ini.GetInt(key, "ResponseTimeout", 750);
            AckSendDelay = ini.GetInt(key, "AckSendDelay", 0);
            NakSendDelay = ini.GetInt(key, "NakSendDelay", 0);
            CommandDelay = ini.GetInt(key, "CommandDelay", 100);
            NakReceivedCountToError = ini.GetInt(key, "NakReceivedCountToError", 3);
            NakSentCountToError = ini.GetInt(key, "NakSentCountToError", 3);
            LrcBaseIncludeStx = ini.GetBoolean(key, "LrcBaseIncludeStx", false);
            LrcBaseIncludeEtx = ini.GetBoolean(key, "LrcBaseIncludeEtx", true);
            PacketLengthSize = ini.GetInt(key, "PacketLengthSize", 0);
            IsExcludeSendingStxEtx = ini.GetBoolean(key, "IsExcludeSendingStxEtx", false);
            IsExcludeSendingLrc = ini.GetBoolean(key, "IsExcludeSendingLrc", false);
        }
    }
}
