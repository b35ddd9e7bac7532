namespace TaldeTo.Devices {
    /// <summary>
    /// Ingenico payment types.
    /// </summary>
    public enum PaymentType {
        /// <summary>
        /// Each value is the character code of the payment type, so (PaymentType)'B' is Credit.
        /// These letters match the ones listed for VariableId.Payment_Type.
        /// </summary>
        Debit = 'A',
        Credit = 'B',
        EBTCash = 'C',
        /// <summary>
        /// This may be know as EBT Foodstamp
        /// </summary>
        EBTFodstamps = 'D',
        StoreCharge = 'E',
        Loyalty = 'F',
        PayPal = 'G',
        /// <summary>
        /// This value is no longer used. Instead use values 'A', 'B', 'C', 'D' and 'E'
        /// with tag 'D'. See EMV<seealso cref="EMVTag.TransactionType"/> 
        /// for more information.
        /// </summary>
        EMV = 'H'
    }
}
