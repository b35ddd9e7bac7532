namespace RalteRen
{
    /// <summary>
    /// The event data for the <see cref="TransactionStepHandler"/> event handler.
    /// </summary>
    public class TransactionStepEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionStepEventArgs"/> class.
        /// </summary>
        /// <param name="step">The current step of the transaction.</param>
        public TransactionStepEventArgs(IngenicoTransactionStep step) { Step = step; }

        /// <summary>
        /// Gets the current step of the transaction.
        /// </summary>
        public IngenicoTransactionStep Step { get; private set; }
    }
}
