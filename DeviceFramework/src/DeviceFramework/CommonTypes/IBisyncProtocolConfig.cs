/*
 * Holds framing settings: timeouts and delays, Nak count limits, whether the Lrc base includes Stx
 * and Etx, the packet length field size, and flags to leave Stx/Etx or the Lrc off sent data.
 */
namespace DeviceFramework.CommonTypes
{
    public interface IBisyncProtocolConfig
    {
        int AckWaitTimeout { get; set; }

        int ResponseTimeout { get; set; }

        int AckSendDelay { get; set; }

        int NakSendDelay { get; set; }

        int CommandDelay { get; set; }

        int NakReceivedCountToError { get; set; }

        int NakSentCountToError { get; set; }

        // indicates lrc includes sentinel chars
        bool LrcBaseIncludeStx { get; set; }
        bool LrcBaseIncludeEtx { get; set; }

        int PacketLengthSize { get; set; }

        bool IsExcludeSendingStxEtx { get; set; }
        bool IsExcludeSendingLrc { get; set; }
    }
}
