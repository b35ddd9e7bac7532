namespace RalteRen
{
    /// <summary>
    /// Enumeration of the transaction code type.
    /// </summary>
    public enum TransactionCodeType
    {
        /// <summary>
        /// Unknown transaction code.
        /// </summary>
        Unknown,
        /// <summary>
        /// Purchase code.
        /// </summary>
        Purchase,
        /// <summary>
        /// Refund code.
        /// </summary>
        Refund,
        /// <summary>
        /// Void code.
        /// </summary>
        Void,
        /// <summary>
        /// Void return code.
        /// </summary>
        VoidReturn
    }

    /// <summary>
    /// Enumeration of the completion status of a Chip and Pin transaction.
    /// </summary>
    public enum EmvCompletionType
    {
        /// <summary>The transaction is currently active.</summary>
        Incomplete = 0x2D,
        /// <summary>The transaction completed.</summary>
        Completed = 0x43,
        /// <summary>The transaction completed with approval from host.</summary>
        CompletedWithApproval = 0x41,
        /// <summary>The transaction completed with decline from host.</summary>
        CompletedWithDecline = 0x44,
        /// <summary>The transaction completed with an error or no data returned from the card.</summary>
        ErrorOrIncompleteData = 0x45,
        /// <summary>The transaction was switched to magnetic stripe read.</summary>
        FallbackToMsr = 0x46
    }

    /// <summary>
    /// The selection status of a language menu.
    /// </summary>
    public enum SelectionType
    {
        /// <summary>The selection option is not available to the user.</summary>
        Unselected = 0x2D,
        /// <summary>The user manually selected from a menu.</summary>
        ManuallySelected = 0x4D,
        /// <summary>The user selected from a timeout.</summary>
        AutoSelected = 0x41
    }

    /// <summary>
    /// The confirmation status of a confirmation dialog.
    /// </summary>
    public enum ConfirmationType
    {
        /// <summary>The confirmation is still pending.</summary>
        Unconfirmed = 0x2D,
        /// <summary>The user has accepted the confirmation.</summary>
        Accepted = 0x41,
        /// <summary>The user has rejected the confirmation.</summary>
        Rejected = 0x52
    }

    /// <summary>
    /// A status enumeration for popups.
    /// </summary>
    public enum MessageStatusType
    {
        /// <summary>No message has been displayed.</summary>
        RequestNotReceived = 0x2D,
        /// <summary>A message has been displayed to the user.</summary>
        RequestReceived = 0x52,
        /// <summary>The message to be displayed has been sent to the PIN device.</summary>
        ResponseSent = 0x53
    }

    /// <summary>
    /// Enumeration of the pin entry status.
    /// </summary>
    public enum PinEntryStatusType
    {
        /// <summary>No PIN entry was requested by the terminal.</summary>
        NotEntered = 0x2D,
        /// <summary>The user has has entered valid and correct PIN.</summary>
        Entered = 0x50,
        /// <summary>User bypassed the PIN entry and failed verification of uncharted PIN Debit.</summary>
        Bypassed = 0x42
    }

    /// <summary>
    /// Enumeration of the account type.
    /// </summary>    
    public enum AccountType
    {
        /// <summary>The account has not yet been selected by the user.</summary>
        NotSelected = 0x2D,
        /// <summary>The user has selected Checking account</summary>
        Checking = 0x43,
        /// <summary>The user has selected Savings account.</summary>
        Savings = 0x53
    }

    /// <summary>
    /// Enumeration of the status of a merchant request.
    /// </summary>    
    public enum SendStatusType
    {
        /// <summary>The merchant request has not been sent.</summary>
        NotSent = 0x2D,
        /// <summary>The merchant request has been sent.</summary>
        Sent = 0x53,
        /// <summary>The terminal has failed to prepare the data for transmission.</summary>
        FailedToSend = 0x46
    }

    /// <summary>
    /// Enumeration of the status of the signature request.
    /// </summary>    
    public enum SignatureRequestStatus
    {
        /// <summary>There has been no request.</summary>
        NoRequest = 0x2D,
        /// <summary>The terminal has requested the merchant data.</summary>
        Started = 0x53,
        /// <summary>The merchant data has been sent.</summary>
        Complete = 0x45,
        /// <summary>A paper signature has been requested.</summary>
        PaperSignatureRequested = 0x52
    }

    /// <summary>
    /// Enumeration of the authorization response code.
    /// </summary>    
    public enum AuthResponseType
    {
        /// <summary>No response has been received for the online authorization request.</summary>
        NotReceived = 0x2D,
        /// <summary>A response has been received for the online authorization request.</summary>
        Received = 0x52,
        /// <summary>The timeout of sending an online authorization request or message is set to zero.</summary>
        InternalTerminalTimeout = 0x54,
        /// <summary>No host is available to authorize the transaction.</summary>
        NoHostAvailable = 0x48
    }

    /// <summary>
    /// Enumeration of the type of card data validity.
    /// </summary>
    public enum CardDataType
    {
        /// <summary>Card data is valid or did not require validation.</summary>
        IsValidOrUndetected = 0x2D,
        /// <summary>Card data is invalid but fallback to manual entry or magnetic stripe has been allowed.</summary>
        InvalidFallbackAllowed = 0x49,
        /// <summary>Card data is invalid and fallback to manual entry or magnetic stripe has not been allowed.</summary>
        InvalidFallbackNotAllowed = 0x4E
    }

    /// <summary>
    /// Enumeration of card block types which indicate locked cards.
    /// </summary>
    public enum CardBlockType
    {
        /// <summary>Card has not been blocked.</summary>
        NotBlocked = 0x2D,
        /// <summary>Selected application has been blocked.</summary>
        ApplicationBlocked = 0x41,
        /// <summary>The card has been blocked.</summary>
        CardBlocked = 0x42
    }

    /// <summary>
    /// Enumeration of the type of errors that may occur in an EMV transaction.
    /// </summary>
    public enum DetectedErrorType
    {
        /// <summary>No error occurred.</summary>
        NoError = 0x2D,
        /// <summary>An unexpected error occurred and the API is unable to recover from.</summary>
        FatalError = 0x46,
        /// <summary>Track 2 consistency check occurred since the terminal was unable to proceed with the request due to invalid track2 format.</summary>
        Track2ConsistencyFailed = 0x4B,
        /// <summary>Timeout occurred as the card was left unattended.</summary>
        UserInterfaceTimeout = 0x4F,
        /// <summary>Expired application error occurred.</summary>
        CardApplicationExpired = 0x58,
        /// <summary>Cashback error occurred.</summary>
        CaashbackError = 0x43,
        /// <summary>Cashback before PIN and PIN bypass error occurred.</summary>
        CashbackBeforePinAndPinBypassed = 0x42
    }

    /// <summary>
    /// Enumeration of the status of MAC verification.
    /// </summary>
    public enum MacVerificationType
    {
        /// <summary>MAC verification has not occurred.</summary>
        NotPerformed = 0x2D,
        /// <summary>MAC verification has passed.</summary>
        Passed = 0x50,
        /// <summary>MAC verification has failed.</summary>
        Failed = 0x46
    }

    /// <summary>
    /// Enumeration of the status of a suspend operation.
    /// </summary>
    public enum SuspendType
    {
        /// <summary>The terminal has not been suspended.</summary>
        NotSuspended = 0x2D,
        /// <summary>The terminal has been suspended.</summary>
        Suspended = 0x31,
        /// <summary>The terminal is resumed from the last known state.</summary>
        Resumed = 0x30
    }

    /// <summary>
    /// Enumeration of the status of an online pin operation.
    /// </summary>
    public enum OnlinePinStatus
    {
        /// <summary>There has been no online PIN request.</summary>
        None = 0x2D,
        /// <summary>The terminal has requested an online PIN.</summary>
        Requested = 0x52,
        /// <summary>The user has cancelled the PIN entry.</summary>
        Cancelled = 0x43,
        /// <summary>The user has entered a valid and correct PIN.</summary>
        AcceptedAndValid = 0x41,
        /// <summary>The user has bypassed the PIN entry.</summary>
        Bypassed = 0x42,
        /// <summary>The user entered an incorrect PIN.</summary>
        Failed = 0x45,
        /// <summary>The user has entered a valid PIN.</summary>
        EnteredAndValid = 0x49,
        /// <summary>An unknown error occurred.</summary>
        NotVerified = 0x44
    }

    /// <summary>
    /// Enumeration of the status of the cash back option.
    /// </summary>
    public enum CashbackStatus
    {
        /// <summary>There has been no cash back request.</summary>
        None = 0x2D,
        /// <summary>The terminal requested the cash back amount.</summary>
        Requested = 0x52,
        /// <summary>The user accepted the cash back option.</summary>
        Accepted = 0x43
    }

    /// <summary>
    /// Enumeration of the status of the Contactless option.
    /// </summary>
    public enum ContactlessStatus
    {
        /// <summary>The contactless payment has not been started.</summary>
        NotStarted = 0x2D,
        /// <summary>The contactless payment has been started.</summary>
        Started = 0x31,
        /// <summary>The contactless payment has been stopped.</summary>
        Stopped = 0x30
    }

    /// <summary>
    /// Enumeration of the type of errors detected by the terminal during a Contactless payment.
    /// </summary>
    public enum ContactlessErrorType
    {
        /// <summary>No error occurred.</summary>
        NoError = 0x2D,
        /// <summary>Multiple contactless cards are detected and the user has inserted more than one card at the same time.</summary>
        CollisionDetected = 0x43,
        /// <summary>The user has removed the card in an unreliable manner and a card retap is required.</summary>
        RetapRequired = 0x52
    }

    /// <summary>
    /// Enumeration of the status of a card process.
    /// </summary>
    public enum CardStatusType
    {
        /// <summary>The terminal is waiting for the user to insert a card or has timed out for inserting the card.</summary>
        NotInserted = 0x2D,
        /// <summary>The user has inserted the card.</summary>
        Inserted = 0x49,
        /// <summary>The user has removed the card.</summary>
        Removed = 0x52,
        /// <summary>There was an error reading the card.</summary>
        Problem = 0x50
    }
}
