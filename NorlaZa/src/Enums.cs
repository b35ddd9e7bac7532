/*
 * Declares shared status and setting enumerations. SignatureStatus and ReceiptStatus pin their
 * numbers explicitly, matching the 0, 1 and 2 digit strings carried by
 * DeviceTransactionStatusReply.
 */
using System.ComponentModel;

namespace NorlaZa
{
    public enum ConfirmStatus
    {
        Accepted,
        Declined,
        Cancelled,
        CancelledByAttendant,
        CardRemoved,
        Timeout,
        Unsupported,
        Error
    }

    public enum ConnectionType
    {
        Unknown,
        Serial,
        TcpIp,
        Usb,
        Bluetooth,
        AudioJack
    }

    public enum SignatureStatus
    {
        [Description("NotNeeded")]
        NotNeeded = 0,
        [Description("Needed")]
        Needed = 1,
        [Description("Captured")]
        Captured = 2,
    }

    public enum ReceiptStatus
    {
        [Description("NotNeeded")]
        NotNeeded = 0,
        [Description("Needed")]
        Needed = 1,
        [Description("Printed")]
        Printed = 2,
    }

    public enum ProcessingConnectivityStatus
    { 
        /// <summary>
        /// Zero is OnlineProcessingDown, so an unset value of this type reads as down.
        /// </summary>
        OnlineProcessingDown = 0,
        OnlineProcessingAvailable = 1
    }

    public enum OptionState
    {
        /// <summary>
        /// Because NotSupported is -1, the rest count on from 0: Disabled is 0, Enabled 1, AlwaysOn
        /// 2, so a default OptionState means Disabled.
        /// </summary>
        NotSupported = -1,
        Disabled,
        Enabled,
        AlwaysOn,
    }
}
