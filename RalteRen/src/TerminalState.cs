namespace RalteRen
{
    /// <summary>
    /// A class to keep track of the terminal state during the processing of a transaction.
    /// </summary>
    public class TerminalState
    {
        /// <summary>
        /// Gets or sets the transaction code type.
        /// </summary>
        public TransactionCodeType TransactionCode { get; set; }

        /// <summary>
        /// Gets or sets an indication if the EMV extension has started.
        /// </summary>
        public bool IsEmvStarted { get; set; }

        /// <summary>
        /// Gets or sets the status of the reading Chip and Pin transaction from the terminal.
        /// </summary>
        public EmvCompletionType EmvCompletion { get; set; }

        /// <summary>
        /// Gets or sets the language selection type.
        /// </summary>
        public SelectionType LanguageSelectionType { get; set; }

        /// <summary>
        /// Gets or sets the application selection type.
        /// </summary>
        public SelectionType AppSelectionType { get; set; }

        /// <summary>
        /// Gets or sets the type of the application confirmation.
        /// </summary>
        public ConfirmationType AppConfirmation { get; set; }

        /// <summary>
        /// Gets or sets the rewards message status.
        /// </summary>
        public MessageStatusType RewardsMessage { get; set; }

        /// <summary>
        /// Gets or sets the payment type message status.
        /// </summary>
        public MessageStatusType PaymentTypeMessage { get; set; }

        /// <summary>
        /// Gets or sets the type of the amount confirmation.
        /// </summary>
        public ConfirmationType AmountConfirmation { get; set; }

        /// <summary>
        /// Gets or sets an indication if the pin retry is the last one.
        /// </summary>
        public bool IsLastPinTry { get; set; }

        /// <summary>
        /// Gets or sets the type of the pin entry status.
        /// </summary>
        public PinEntryStatusType OfflinePinEntry { get; set; }

        /// <summary>
        /// Gets or sets the type of the account.
        /// </summary>
        public AccountType AccountType { get; set; }

        /// <summary>
        /// Gets or sets the request status.
        /// </summary>
        public SendStatusType AuthRequest { get; set; }

        /// <summary>
        /// Gets or sets the status of the Authorization response.
        /// </summary>
        public AuthResponseType AuthResponse { get; set; }

        /// <summary>
        /// Gets or sets the confirmation response status.
        /// </summary>
        /// <remarks><para>The Deferred Transaction Authorization Confirmation.</para></remarks>
        public SendStatusType ConfirmationResponse { get; set; }

        /// <summary>
        /// Gets or sets an indication if the transaction has been cancelled.
        /// </summary>
        public bool IsTransactionCancelled { get; set; }

        /// <summary>
        /// Gets or sets the type of the card data.
        /// </summary>
        public CardDataType CardData { get; set; }

        /// <summary>
        /// Gets or sets the type of the card block.
        /// </summary>
        public CardBlockType CardBlock { get; set; }

        /// <summary>
        /// Gets or sets the type of the detected error.
        /// </summary>
        public DetectedErrorType DetectedError { get; set; }

        /// <summary>
        /// Gets or sets an indication if the card was prematurely removed.
        /// </summary>
        public bool IsPrematureCardRemoval { get; set; }

        /// <summary>
        /// Gets or sets an indication if the card is not supported by the device.
        /// </summary>
        public bool IsCardNotSupported { get; set; }

        /// <summary>
        /// Gets or sets the type of the mac verification.
        /// </summary>
        public MacVerificationType MacVerification { get; set; }

        /// <summary>
        /// Gets or sets an indication if the post confirmation waiting has started.
        /// </summary>
        public bool IsPostConfirmationWaitStarted { get; set; }

        /// <summary>
        /// Gets or sets the signature request status.
        /// </summary>
        /// <remarks><para>The Merchant Authentication Data used for Unattended Terminals.</para></remarks>
        public SignatureRequestStatus SignatureRequestStatus { get; set; }

        /// <summary>
        /// Gets or sets the status of the transaction preparation response.
        /// </summary>
        /// <remarks><para>The Payment Service Request.</para></remarks>
        public SendStatusType TransactionPreparationResponse { get; set; }

        /// <summary>
        /// Gets or sets the type of the suspend.
        /// </summary>
        public SuspendType SuspendStatus { get; set; }

        /// <summary>
        /// Gets or sets the online pin status.
        /// </summary>
        public OnlinePinStatus OnlinePinStatus { get; set; }

        /// <summary>
        /// Gets or sets the ingenico transaction step.
        /// </summary>
        public IngenicoTransactionStep IngenicoTransactionStep { get; set; }

        /// <summary>
        /// Gets or sets the status of the cash back option.
        /// </summary>
        public CashbackStatus CashbackStatus { get; set; }

        /// <summary>
        /// Gets or sets the status of the Contactless option.
        /// </summary>
        public ContactlessStatus ContactlessStatus { get; set; }

        /// <summary>
        /// Gets or sets the type of the contactless error.
        /// </summary>
        public ContactlessErrorType ContactlessError { get; set; }

        /// <summary>
        /// Gets or sets the type of the card status.
        /// </summary>
        public CardStatusType CardStatus { get; set; }
    }
}
