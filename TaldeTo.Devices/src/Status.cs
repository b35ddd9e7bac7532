namespace TaldeTo.Devices
{
    /// <summary>
    /// Status of a terminal. Note: Not all states are available for all terminals.
    /// Note: EMV (18) applies only to EMV products.Mobile and WIP devices may 
    /// not use each state. Also, the values of the UIMessage may be different from 
    /// those listed as UIMessages. Please check your model specific Unified Interface 
    /// Specifications document to see which UIMessage status values apply to the 
    /// product that you are using.
    /// </summary>
    public enum Status {
        /// <summary>
        /// Device is offline. Transaction is not being processed
        /// </summary>
        Offline = 0x00,
        /// <summary>
        /// Values 0x07 to 0x09 are not used, so any status in that range has no named member.
        /// </summary>
        SlideInsertTapCard = 0x01,
        TransactionType = 0x02,
        EnterPIN = 0x03,
        Amount = 0x04,
        /// <summary>
        /// Transaction is processed.
        /// </summary>
        Processing = 0x05,
        /// <summary>
        /// The values jump from 0x06 to 0x0A here.
        /// </summary>
        ApprovedDeclined = 0x06,
        PleaseSign = 0x0A,
        SignatureAccepted = 0x0B,
        CardInputCapture = 0x0C,
        CardInputDataAvailable = 0x0D,
        SelectLanguage = 0x0E,
        AdvertisingOfflineAdvertising = 0x0F,
        Menu = 0x10,
        Textbox = 0x11,
        EMV = 0x12,
        WIC = 0x13,
        SmartCard = 0x14,
        /// <summary>
        /// 0x63 is 99, well above the contiguous range 0x0A to 0x14.
        /// </summary>
        Idle = 0x63
    }
}
