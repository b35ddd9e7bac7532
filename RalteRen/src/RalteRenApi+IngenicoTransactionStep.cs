namespace RalteRen
{
    /// <summary>
    /// The <see cref="TransactionStepHandler"/> event delegate.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="eventArgs">A <see cref="TransactionStepEventArgs"/> object.</param>
    public delegate void TransactionStepHandler(object sender, TransactionStepEventArgs eventArgs);

    /// <summary>
    /// Enumeration of the state of a Chip and Pin transaction progress.
    /// </summary>
    public enum IngenicoTransactionStep
    {
        /// <summary>The current state of the EMV process cannot be determined.</summary>
        Unknown = 0x2D,
        /// <summary>The card application has been selected and the PIN will follow.</summary>
        PostPinCashBack = 0x30,
        /// <summary>The contact EMV transaction has started.</summary>
        EmvStart = 0x41,
        /// <summary>Selecting the language to be used.</summary>
        SelectingLanguage = 0x42,
        /// <summary>Selecting the card application.</summary>
        SelectingAid = 0x43,
        /// <summary>The card holder is being asked to confirm the selection of the card application.</summary>
        CardholderAidConfirmation = 0x44,
        /// <summary>Making the final selection of the card application.</summary>
        ApplicationFinalSelection = 0x45,
        /// <summary>Getting the amount based on the card application.</summary>
        GetAmountAppSelection = 0x46,
        /// <summary>Setting certain tags based on the selected card application.</summary>
        SetTagsAtAppSelection = 0x47,
        /// <summary>Reading data from the card application.</summary>
        ReadApplicationData = 0x48,
        /// <summary>Setting the payment type (Credit or Debit).</summary>
        SetPaymentType = 0x49,
        /// <summary>Setting the cashback amount.</summary>
        GetCashbackAmount = 0x4A,
        /// <summary>Reading data from the card application to adjust the amount with cashback.</summary>
        ReadApplicationDataChangeAmount = 0x4B,
        /// <summary>The transaction amount is confirmed.</summary>
        AmountConfirmation = 0x4C,
        /// <summary>The account type is selected.</summary>
        AccountSelection = 0x4D,
        /// <summary>Entering the offline PIN.</summary>
        OfflinePinEntry = 0x4E,
        /// <summary>Entering the online PIN.</summary>
        OnlinePinEntry = 0x4F,
        /// <summary>Getting the last transaction data.</summary>
        LastTransactionDataRequest = 0x50,
        /// <summary>Determining how to finalize transaction execution.</summary>
        TerminalActionAnalysis = 0x51,
        /// <summary>Getting the online authorization process results.</summary>
        OnlineAuthResponse = 0x52,
        /// <summary>The EMV process has stopped.</summary>
        EmvStop = 0x53,
        /// <summary>The EMV process has been completed. This is the last step in a Chip and Pin contact transaction.</summary>
        CompletionStatus = 0x55,
        /// <summary>The EMV process has been completed for contactless communication with the card application.</summary>
        CompletionStatusContactless = 0x75,
        /// <summary>The external card application data processing.</summary>
        ExternalApplicationSelection = 0x56,
        /// <summary>The connection to the host has completed and the EMV process is ready to complete.</summary>
        DeferredAuthReplay = 0x57,
        /// <summary>The EMV process for determining the dynamic currency conversion.</summary>
        DynamicCurrencyConversion = 0x58,
        /// <summary>A quick ATP check with the imprinted card application before completing the EMV process.</summary>
        QuickChipAuthorization = 0x59,
        /// <summary>Performing terminal risk management.</summary>
        TerminalRiskManagement = 0x5A,
        /// <summary>The EMV process has been completed for contactless communication with the card application. This is the last step in a Chip and Pin contactless transaction.</summary>
        CompletionStatusCtls = 0x75
    }
}
