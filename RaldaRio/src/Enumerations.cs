/*
 * Holds the enums shared across the library: communication settings, command directions, device
 * prompts and resets, payment and card codes, transaction outcomes and EMV command letters.
 * Several enums give one value more than one name. Some are backed by char codes or real
 * quantities, so a cast yields the letter or number directly.
 */
namespace RaldaRio
{
    public enum CommInterface
    {
        Ethernet,
        Serial,
        UsbHid
    }

    /// <summary>
    /// Aliases share the underlying value, so HostToDevice == ToDevice == ABtoCP. Calling ToString
    /// on such a value may return any of the names that share it, not necessarily the one written
    /// in the code.
    /// </summary>
    public enum CommandDirection
    {
        Message,
        ToDevice,
        FromDevice, 
        ToService,
        FromService,
        // Other names the callers use for the same directions.
        LogOnly = Message,
        HostToDevice = ToDevice,
        ABtoCP = ToDevice,
        Asynchronous = ToDevice,
        TRMtoHost = FromDevice
    }

    public enum BaudRate
    {
        /// <summary>
        /// Each member's value equals its bit rate, so (int)BaudRate.Bps57600 is 57600.
        /// </summary>
        Bps19200 = 19200,
        Bps38400 = 38400,
        Bps57600 = 57600,
        Bps115200 = 115200
    };

    public enum DataBits
    {
        Seven = 7,
        Eight = 8
    };

    public enum Parity
    {
        None,
        Odd,
        Even,
        NoParity = None,
    };

    public enum StopBits
    {
        One = 1,
        Two = 2
    };

    public enum FlowControl
    {
        None,
        XonXoff,
        Hardware,
        NoFlow = None
    };

    public enum Timeout
    {
        /// <summary>
        /// The values work out to 6000 for Connect and 8000 for both Receive and Send.
        /// </summary>
        Connect = 6 * 1000,
        Receive = 1000 * 8,
        Send = 1000 * 8
    };

    public enum AutoDetect
    {
        Off,
        On,
        No = Off,
        Yes = On
    };

    public enum BeepTone
    {
        Low,
        Middle,
        High,
        Error
    };

    public enum BeepDuration
    {
        Click,
        Short,
        Long,
        Error
    };

    public enum FormElementType
    {
        /// <summary>
        /// Char-backed, so (char)FormElementType.Button is 'B'. PaymentType and CardSource work the
        /// same way.
        /// </summary>
        TextField = 'T',
        Button = 'B'
    };

    public enum ResetType
    {
        Hard,
        CancelSignature,
        CancelPIN,
        ResetAmount,
        ResetSignature,
        ContinueAction,
        StopAction,
        ResetPIN,
        ClearLineItemDisplay,
        ClearDataNoStateChange,
    };

    public enum StateManagement
    {
        Save,
        Restore,
        Clear,
        Idle
    };

    public enum PaymentType
    {
        Debit = 'A',
        Credit = 'B',
        EBTCash = 'C',
        EBTFoodstamps = 'D',
        StoreCharge = 'E',
        Loyalty = 'F',
        PayPal = 'G',
        Gift = 'H'
    };

    public enum TransactionType
    {
        Sale = 1,
        Void = 2,
        Return = 3,
        VoidReturn = 4
    };

    public enum ForcePaymentType
    {
        Unconditional,
        Conditional
    }

    public enum CardSource
    {
        UNKNOWN = '?',
        CLESS = 'C',
        EMV_CLESS = 'E',
        MANUAL_ENTRY = 'H',
        MSR = 'M',
        EMV = 'S',
        COMBO_ERROR = 'Z'
    };

    /// <summary>
    /// Specifies the current status of the transaction. A disposition value of "Completed" essentially means that the transaction is not under way, and has completed, possibly through cancellation.
    /// </summary>
    public enum Disposition
    {
        /// <summary>
        /// UNKNOWN takes the implicit value 0, which is also what default(Disposition) gives.
        /// </summary>
        UNKNOWN,
        Approved = 1,
        ApprovedPartial = 2,
        Completed = 3,
        Declined = 4,
        BadPIN = 5,
        PINTryExceeded = 6,
        VoiceReferral = 7,
        UnableToConnect = 8,
        Error = 99,
        OfflineDecline = 100,
        IgnoredByPolicy = 101
    };

    public enum EMVCommandType
    {
        /// <summary>
        /// EMVGetTagData and EMVSetTagData send these member names as text through ToString, so
        /// renaming a member changes the command that is sent.
        /// </summary>
        T,
        J,
        R,
        G,
        C,
        A,
        FS,
        FC,
        FM
    };

    public enum HealthStatRequestType
    {
        Retrieve,
        ResetAndRetrieve,
        BatteryLife
    };
}
