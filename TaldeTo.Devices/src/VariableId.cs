namespace TaldeTo.Devices
{
    /// <summary>
    /// The values are variable IDs written in hexadecimal.
    /// </summary>
    public enum VariableId {
        /// <summary>
        /// Line 5 in default graphical in default directory. Remains set after power cycle
        /// </summary>
        USER_VAR_1 = 0x01,
        /// <summary>
        /// USER_VAR_n equals n for n from 1 to 4.
        /// </summary>
        USER_VAR_2 = 0x02,
        USER_VAR_3 = 0x03,
        USER_VAR_4 = 0x04,
        SCROLLING_LINE = 0x68,
        /// <summary>
        /// Corresponds to line 1 in the lx form (5 x 20)
        /// </summary>
        LINE_1 = 0x6F,
        /// <summary>
        /// The lines are consecutive, so LINE_n is 0x6E + n. For example, LINE_3 is 0x71, which is
        /// 113. BOTTOM_LINE follows directly at 0x78.
        /// </summary>
        LINE_2 = 0x70,
        LINE_3 = 0x71,
        LINE_4 = 0x72,
        LINE_5 = 0x73,
        LINE_6 = 0x74,
        LINE_7 = 0x75,
        LINE_8 = 0x76,
        LINE_9 = 0x77,
        BOTTOM_LINE = 0x78,
        /// <summary>
        /// 0x131 is 305.
        /// </summary>
        Cashback_Amount = 0x131,
        PAN = 0x191,
        /// <summary>
        /// 'A' for COD (PaymentType.Debit)
        /// 'B' for COU (PaymentType.Credit)
        /// 'C' for EBT (PaymentType.EBTCash)
        /// 'D' for EBT (PaymentType.EBTFodstamps)
        /// </summary>
        Payment_Type = 0x194,
        Service_Code = 0x19D,
        /// <summary>
        /// The DUKPT keys are consecutive, so DUKPT_Keyn is 0x1D5 + n. For example, DUKPT_Key10 is
        /// 0x1DF, which is 479.
        /// </summary>
        DUKPT_Key1 = 0x1D6,
        DUKPT_Key2 = 0x1D7,
        DUKPT_Key3 = 0x1D8,
        DUKPT_Key4 = 0x1D9,
        DUKPT_Key5 = 0x1DA,
        DUKPT_Key6 = 0x1DB,
        DUKPT_Key7 = 0x1DC,
        DUKPT_Key8 = 0x1DD,
        DUKPT_Key9 = 0x1DE,
        DUKPT_Key10 = 0x1DF,
        /// <summary>
        /// The signature blocks are consecutive, so SIGNATURE_BLOCK_n is 0x2BB + n, and block 10 is
        /// 0x2C5. The value 0x2C6 is not used before MAX_SIGNATURE_BLOCKS at 0x2C7.
        /// </summary>
        SIGNATURE_BLOCK_1 = 0x2BC,
        SIGNATURE_BLOCK_2 = 0x2BD,
        SIGNATURE_BLOCK_3 = 0x2BE,
        SIGNATURE_BLOCK_4 = 0x2BF,
        SIGNATURE_BLOCK_5 = 0x2C0,
        SIGNATURE_BLOCK_6 = 0x2C1,
        SIGNATURE_BLOCK_7 = 0x2C2,
        SIGNATURE_BLOCK_8 = 0x2C3,
        SIGNATURE_BLOCK_9 = 0x2C4,
        SIGNATURE_BLOCK_10 = 0x2C5,
        MAX_SIGNATURE_BLOCKS = 0x2C7,
        SIGNATURE_BLOCKS = 0x2C8,
        SIGNATURE_BYTES = 0x2C9,
        KSN_KCV_Keys = 0x32A
    }
}
