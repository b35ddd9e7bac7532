/*
 * Turns a hex cardholder-verification result into four flags: signature, PIN, CDCVM and no CVM.
 * The constructor picks one of two private parsers by isContactless. The contactless path tests
 * single bits across the first two bytes and derives IsNoCVM from the absence of the other three.
 * The contact path masks the first byte to a six-bit code and matches it against ContactCVMCode.
 * That path never assigns IsCDCVM, so it stays false.
 */
using System;
using System.CodeDom;
using System.Globalization;

namespace RaldaRio
{
    public class CVM
    {
        public bool IsSignature { get; private set; }
        public bool IsPIN { get; private set; }
        public bool IsCDCVM { get; private set; }
        public bool IsNoCVM { get; private set; }

        public enum ContactCVMCode
        {
            PlaintextPINOffline = 1,
            EncipheredPINOnline = 2,
            PlaintextPINOfflineAndSignature = 3,
            EncipheredPINOffline = 4,
            EncipheredPINOfflineAndSignature = 5,
            Signature = 30,
            NoCVM = 31
        }

        /// <summary>
        /// These values are bit masks, not codes; OnlinePIN and CDCVM share 0x80 but are tested
        /// against different bytes.
        /// </summary>
        public enum ContactlessCVMCode
        {
            OnlinePIN = 1 << 7,
            Signature = 1 << 6,
            CDCVM = 1 << 7
        }

        public CVM(string cvm, bool isContactless)
        {
            if (isContactless)
            {
                ContcactlessCVM(cvm);
            }
            else
            {
                ContcactCVM(cvm);
            }
        }
        
        private void ContcactlessCVM(string cvm)
        {
            // See page 74 for Table 10-18 Cardholder Verification Results format of POI Service Reply
            // Byte 1: Contactless CVM performed indicator
            // Byte 2: Contactless CVM actual result            

            int b1 = Int32.Parse(cvm.Substring(0, 2), NumberStyles.AllowHexSpecifier);
            // Example: "4000" has 0x40 in byte one, so IsSignature is true, IsPIN and IsCDCVM are
            // false, and IsNoCVM is false.
            this.IsSignature = ((b1 & (int)ContactlessCVMCode.Signature) == (int) ContactlessCVMCode.Signature);
            this.IsPIN = ((b1 & (int)ContactlessCVMCode.OnlinePIN) == (int) ContactlessCVMCode.OnlinePIN);

            int b2 = Int32.Parse(cvm.Substring(2, 2), NumberStyles.AllowHexSpecifier);
            this.IsCDCVM = ((b2 & (int) ContactlessCVMCode.CDCVM) == (int) ContactlessCVMCode.CDCVM);
            this.IsNoCVM = !this.IsSignature && !this.IsPIN && !this.IsCDCVM;
        }

        private void ContcactCVM(string cvm)
        {
            // See page 74 for Table 10-18 Cardholder Verification Results format of POI Service Reply
            // Byte 1: Contact CVM performed indicator
            // Byte 2: Contact CVM actual result

            int cvmCode = Int32.Parse(cvm.Substring(0, 2), NumberStyles.AllowHexSpecifier) & 63; // 0x3F
            // Codes 3 and 5 set both IsSignature and IsPIN, and a code outside the enum, such as
            // 0, leaves all three flags false. Example: "5E" masks to 30, giving IsSignature only.
            this.IsSignature = ((int)ContactCVMCode.Signature == cvmCode || (int)ContactCVMCode.PlaintextPINOfflineAndSignature == cvmCode || (int)ContactCVMCode.EncipheredPINOfflineAndSignature == cvmCode);
            this.IsPIN = ((int)ContactCVMCode.PlaintextPINOffline == cvmCode || (int)ContactCVMCode.EncipheredPINOnline == cvmCode || (int)ContactCVMCode.EncipheredPINOffline == cvmCode || (int)ContactCVMCode.PlaintextPINOfflineAndSignature == cvmCode || (int)ContactCVMCode.EncipheredPINOfflineAndSignature == cvmCode);
            this.IsNoCVM = ((int)ContactCVMCode.NoCVM == cvmCode);
        }
    }
}
