/*
 * Splits a hex verification result into twenty-six named boolean flags grouped by five bytes. The
 * constructor parses each two-character slice at offsets 0, 2, 4, 6 and 8 as a hex byte. It tests
 * the defined bits of each slice against the matching BYTE1 to BYTE5 mask enum. The RFU bits are
 * never read, so setting them changes no flag, and since only the constructor sets the flags, an
 * instance is a fixed snapshot of its input.
 */
using System;
using System.Globalization;

namespace RaldaRio
{
    /// <summary>
    /// The input string itself is not kept; only the derived flags remain after construction.
    /// </summary>
    public class TVR
    {
        /// <summary>
        /// Properties follow byte order: six come from byte one, then five from byte two, six from
        /// byte three, five from byte four and four from byte five.
        /// </summary>
        public bool OfflineDataAuthenticationNotPerformed { get; private set; }
        public bool SDAFailed { get; private set; }
        public bool ICCDataMissing { get; private set; }
        public bool CardInTerminalExceptionFile { get; private set; }
        public bool DDAFailed { get; private set; }
        public bool CDAFailed { get; private set; }
        public bool DifferentAppVersions { get; private set; }
        public bool ExpiredApplication { get; private set; }
        public bool ApplicationNotYetEffective { get; private set; }
        public bool RequestedServiceNotAllowed { get; private set; }
        public bool NewCard { get; private set; }
        public bool CardholderVerificationNotSuccessful { get; private set; }
        public bool UnrecognizedCVM { get; private set; }
        public bool PINTryLimitExceeded { get; private set; }
        public bool PINRequiredPinPadNotPresentOrNotWorking { get; private set; }
        public bool PINRequiredPinPadPresentPINNotEntered { get; private set; }
        public bool OnlinePINEntered { get; private set; }
        public bool TransactionExceedsFloorLimit { get; private set; }
        public bool LowerConsecutiveOfflineLimitExceeded { get; private set; }
        public bool UpperConsecutiveOfflineLimitExceeded { get; private set; }
        public bool TransactionSelectedRandomlyForOnlineProcessing { get; private set; }
        public bool MerchantForcedTransactionOnline { get; private set; }
        public bool DefaultTDOLUsed { get; private set; }
        public bool IssuerAuthenticationFailed { get; private set; }
        public bool ScriptProcessingFailedBeforeFinalGENAC { get; private set; }
        public bool ScriptProcessingFailedAfterFinalGENAC { get; private set; }

        /// <summary>
        /// Each member is a one-bit mask within a byte, counting from 0x80 down to 0x01; BYTE2 to
        /// BYTE5 use the same layout.
        /// </summary>
        [Flags]
        public enum BYTE1
        {
            OfflineDataAuthenticationNotPerformed = 1 << 7,
            SDAFailed = 1 << 6,
            ICCDataMissing = 1 << 5,
            CardInTerminalExceptionFile = 1 << 4,
            DDAFailed = 1 << 3,
            CDAFailed = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        [Flags]
        public enum BYTE2
        {
            DifferentAppVersions = 1 << 7,
            ExpiredApplication = 1 << 6,
            ApplicationNotYetEffective = 1 << 5,
            RequestedServiceNotAllowed = 1 << 4,
            NewCard = 1 << 3,
            RFU4 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        [Flags]
        public enum BYTE3
        {
            CardholderVerificationNotSuccessful = 1 << 7,
            UnrecognizedCVM = 1 << 6,
            PINTryLimitExceeded = 1 << 5,
            PINRequiredPinPadNotPresentOrNotWorking = 1 << 4,
            PINRequiredPinPadPresentPINNotEntered = 1 << 3,
            OnlinePINEntered = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        [Flags]
        public enum BYTE4
        {
            TransactionExceedsFloorLimit = 1 << 7,
            LowerConsecutiveOfflineLimitExceeded = 1 << 6,
            UpperConsecutiveOfflineLimitExceeded = 1 << 5,
            TransactionSelectedRandomlyForOnlineProcessing = 1 << 4,
            MerchantForcedTransactionOnline = 1 << 3,
            RFU4 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        [Flags]
        public enum BYTE5
        {
            DefaultTDOLUsed = 1 << 7,
            IssuerAuthenticationFailed = 1 << 6,
            ScriptProcessingFailedBeforeFinalGENAC = 1 << 5,
            ScriptProcessingFailedAfterFinalGENAC = 1 << 4,
            RFU8 = 1 << 3,
            RFU4 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        /// <summary>
        /// tvr needs at least ten hex characters; shorter input throws from Substring and non-hex
        /// digits throw from Int32.Parse, and characters past the tenth are ignored. Example:
        /// "8000048000" sets OfflineDataAuthenticationNotPerformed, OnlinePINEntered and
        /// TransactionExceedsFloorLimit, and leaves every other flag false.
        /// </summary>
        public TVR(string tvr)
        {
            // A byte with bit 0x02 or 0x01 set, such as "83", still yields only the named flag
            // from 0x80.
            int b1 = Int32.Parse(tvr.Substring(0, 2), NumberStyles.AllowHexSpecifier);
            // Each test masks the byte and compares the result with the mask, so it is true
            // exactly when that single bit is 1.
            this.OfflineDataAuthenticationNotPerformed = ((b1 & (int)BYTE1.OfflineDataAuthenticationNotPerformed) == (int)BYTE1.OfflineDataAuthenticationNotPerformed);
            this.SDAFailed = ((b1 & (int)BYTE1.SDAFailed) == (int)BYTE1.SDAFailed);
            this.ICCDataMissing = ((b1 & (int)BYTE1.ICCDataMissing) == (int)BYTE1.ICCDataMissing);
            this.CardInTerminalExceptionFile = ((b1 & (int)BYTE1.CardInTerminalExceptionFile) == (int)BYTE1.CardInTerminalExceptionFile);
            this.DDAFailed = ((b1 & (int)BYTE1.DDAFailed) == (int)BYTE1.DDAFailed);
            this.CDAFailed = ((b1 & (int)BYTE1.CDAFailed) == (int)BYTE1.CDAFailed);

            // Byte two tests only its top five bits; "40" gives ExpiredApplication alone.
            int b2 = Int32.Parse(tvr.Substring(2, 2), NumberStyles.AllowHexSpecifier);
            this.DifferentAppVersions = ((b2 & (int)BYTE2.DifferentAppVersions) == (int)BYTE2.DifferentAppVersions);
            this.ExpiredApplication = ((b2 & (int)BYTE2.ExpiredApplication) == (int)BYTE2.ExpiredApplication);
            this.ApplicationNotYetEffective = ((b2 & (int)BYTE2.ApplicationNotYetEffective) == (int)BYTE2.ApplicationNotYetEffective);
            this.RequestedServiceNotAllowed = ((b2 & (int)BYTE2.RequestedServiceNotAllowed) == (int)BYTE2.RequestedServiceNotAllowed);
            this.NewCard = ((b2 & (int)BYTE2.NewCard) == (int)BYTE2.NewCard);

            // Byte three: "A0" is 0x80 plus 0x20, so CardholderVerificationNotSuccessful and
            // PINTryLimitExceeded are true.
            int b3 = Int32.Parse(tvr.Substring(4, 2), NumberStyles.AllowHexSpecifier);
            this.CardholderVerificationNotSuccessful = ((b3 & (int)BYTE3.CardholderVerificationNotSuccessful) == (int)BYTE3.CardholderVerificationNotSuccessful);
            this.UnrecognizedCVM = ((b3 & (int)BYTE3.UnrecognizedCVM) == (int)BYTE3.UnrecognizedCVM);
            this.PINTryLimitExceeded = ((b3 & (int)BYTE3.PINTryLimitExceeded) == (int)BYTE3.PINTryLimitExceeded);
            this.PINRequiredPinPadNotPresentOrNotWorking = ((b3 & (int)BYTE3.PINRequiredPinPadNotPresentOrNotWorking) == (int)BYTE3.PINRequiredPinPadNotPresentOrNotWorking);
            this.PINRequiredPinPadPresentPINNotEntered = ((b3 & (int)BYTE3.PINRequiredPinPadPresentPINNotEntered) == (int)BYTE3.PINRequiredPinPadPresentPINNotEntered);
            this.OnlinePINEntered = ((b3 & (int)BYTE3.OnlinePINEntered) == (int)BYTE3.OnlinePINEntered);

            // Byte four: "08" sets MerchantForcedTransactionOnline only.
            int b4 = Int32.Parse(tvr.Substring(6, 2), NumberStyles.AllowHexSpecifier);
            this.TransactionExceedsFloorLimit = ((b4 & (int)BYTE4.TransactionExceedsFloorLimit) == (int)BYTE4.TransactionExceedsFloorLimit);
            this.LowerConsecutiveOfflineLimitExceeded = ((b4 & (int)BYTE4.LowerConsecutiveOfflineLimitExceeded) == (int)BYTE4.LowerConsecutiveOfflineLimitExceeded);
            this.UpperConsecutiveOfflineLimitExceeded = ((b4 & (int)BYTE4.UpperConsecutiveOfflineLimitExceeded) == (int)BYTE4.UpperConsecutiveOfflineLimitExceeded);
            this.TransactionSelectedRandomlyForOnlineProcessing = ((b4 & (int)BYTE4.TransactionSelectedRandomlyForOnlineProcessing) == (int)BYTE4.TransactionSelectedRandomlyForOnlineProcessing);
            this.MerchantForcedTransactionOnline = ((b4 & (int)BYTE4.MerchantForcedTransactionOnline) == (int)BYTE4.MerchantForcedTransactionOnline);

            // Byte five tests its top four bits, so "F0" sets all four flags and "0F" sets none.
            int b5 = Int32.Parse(tvr.Substring(8, 2), NumberStyles.AllowHexSpecifier);
            this.DefaultTDOLUsed = ((b5 & (int)BYTE5.DefaultTDOLUsed) == (int)BYTE5.DefaultTDOLUsed);
            this.IssuerAuthenticationFailed = ((b5 & (int)BYTE5.IssuerAuthenticationFailed) == (int)BYTE5.IssuerAuthenticationFailed);
            this.ScriptProcessingFailedBeforeFinalGENAC = ((b5 & (int)BYTE5.ScriptProcessingFailedBeforeFinalGENAC) == (int)BYTE5.ScriptProcessingFailedBeforeFinalGENAC);
            this.ScriptProcessingFailedAfterFinalGENAC = ((b5 & (int)BYTE5.ScriptProcessingFailedAfterFinalGENAC) == (int)BYTE5.ScriptProcessingFailedAfterFinalGENAC);
        }
    }
}
