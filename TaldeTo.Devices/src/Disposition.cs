namespace TaldeTo.Devices
{
    /// <summary>
    /// Ingenico disposition codes passed with Signature command parameters.
    /// </summary>
    public enum Disposition {
        /// <summary>
        /// Each value is a character code, so a single-letter code converts with a cast. For
        /// example, (Disposition)'A' is Approved and (char)Disposition.Declined is 'D'.
        /// </summary>
        Approved = 'A',
        Declined = 'D',
        Completed = 'C',
        Error = 'E',
        BadPIN = 'P',
        /// <summary>
        /// 1-Fourth bad pin anytime within first seven days of card possession. 
        /// 2-Potentially other products have PINTRYEXCEEDED disposition.
        /// </summary>
        PINTryExceeded = 'Q',
        /// <summary>
        /// Codes are case-sensitive, so a lower-case letter matches no member. Any letter outside
        /// this set casts to an unnamed value rather than failing.
        /// </summary>
        UnableToConnect = 'U',
        /// <summary>
        /// 1-VoiceReferral causes a 30 second pause and the disposition will be displayed.
        /// 2-The display of the device shows "CALL AUTHORIZER" After the form query 
        ///   returns the indicated action is taken. CANCEL causes a timeout or users 
        ///   may cancel the operation. ISSUE DISPOSITION causes the disposition and 
        ///   approval code to be shipped as described in the form query.
        ///   CALL DISPLAY causes the display of the disposition and approval code.
        ///   EMPLOYEE CONTINUE causes DATACAP Online to send COMPLETE to the
        ///   original command.
        /// </summary>
        VoiceReferral = 'V',
        /// <summary>
        /// Outcomes kept by the POS side: approved with a signature to capture, card entry to be
        /// redone, and the EMV approval status sent back to the chip (verified, online, offline).
        /// </summary>
        ApprovedSign = 'S',
        DoCardEntry = 'R',
        Verified = 'Y',
        Online = 'O',
        Offline = 'F',
    }
}
