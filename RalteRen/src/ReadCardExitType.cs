namespace RalteRen
{
    /// <summary>
    /// Enumeration of reasons for exiting a read card operation.
    /// </summary>
    public enum ReadCardExitType : byte
    {
        NotSet = 0x00,
        InProgress = 0x01,
        /// <summary>Successful</summary>
        GoodRead = 0x30,
        /// <summary>Unsuccessful</summary>
        BadRead = 0x31,
        /// <summary>Read was cancelled</summary>
        Cancelled = 0x32,
        /// <summary>Entry by key was requested from the terminal</summary>
        ButtonPressed = 0x33,
        /// <summary>Contactless limit exceeded the maximum amount allowed by the card brand</summary>
        BrandCtlsLimitExceeded = 0x34,
        /// <summary>Contactless limit exceeded the maximum amount allowed</summary>
        MaxCtlsLimitExceeded = 0x35,
        /// <summary>Invalid prompt ID was given by host to intended to attract user attention.</summary>
        InvalidPrompt = 0x36,
        /// <summary>An error occurred while trying to encrypt the data</summary>
        EncryptionFailed = 0x37,
        /// <summary>The decryption key used by the merchant cannot decrypt the PIN.</summary>
        BadKeyCard = 0x38,
        /// <summary>An invalid request was received.</summary>
        InvalidRequest = 0x39,
        /// <summary>The card application has been blocked.</summary>
        ApplicationBlocked = 0x42,
        /// <summary>An invalid form was requested.</summary>
        InvalidForm = 0x46,
        /// <summary>At least one other interface must be tried through available contactless cards.</summary>
        TryAnotherInterface = 0x49,
        /// <summary>Terminal has zero suitable payment system applications allowed and supported.</summary>
        CandidatesListEmpty = 0x4E,
        /// <summary>The magnetic stripe reader driver cannot be enabled for reading.</summary>
        DisabledReader = 0x52,
        /// <summary>The card has been blocked.</summary>
        CardBlocked = 0x58,
        /// <summary>The terminal was unable to proceed with the request due to invalid track2 format.</summary>
        Track2ConsistencyFailed = 0xF9,
        /// <summary>The cardholder has pressed Enter while PIN is shown when bypass is not allowed.</summary>
        PinNotEntered = 0xFA,
        /// <summary>The user has removed the card.</summary>
        CardRemoved = 0xFB,
        /// <summary>The application has expired.</summary>
        CardExpired = 0xFC,
        /// <summary>The ATR or TVR or IAD failed to meet the validity test.</summary>
        CardDataInvalid = 0xFD,
        /// <summary>Operation timed out.</summary>
        Timeout = 0xFE,
        /// <summary>Operation failed.</summary>
        UnknownFailure = 0xFF
    }
}
