/*
 * Decodes a hex string into ten boolean permission flags. The constructor reads the first two hex
 * digits as one byte and tests its eight bits against the BYTE1 masks. It then parses every
 * remaining character as a second number and tests its two top bits against BYTE2. The flags are
 * fixed once the object is built.
 */
using System;
using System.CodeDom;
using System.Globalization;

namespace RaldaRio
{
    public class AUC
    {
        /// <summary>
        /// Each flag is true only when its matching mask bit is set in the parsed input; the
        /// constructor sets them once and callers can only read them.
        /// </summary>
        public bool IsDomesticCash { get; private set; }
        public bool IsInternationalCash { get; private set; }
        public bool IsDomesticGoods { get; private set; }
        public bool IsInternationalGoods { get; private set; }
        public bool IsDomesticServices { get; private set; }
        public bool IsInternationalServices { get; private set; }
        public bool IsATMTerminals { get; private set; }
        public bool IsNonATMTerminals { get; private set; }
        public bool IsDomesticCashback { get; private set; }
        public bool IsInternationalCashback { get; private set; }

        [Flags]
        public enum BYTE1
        {
            DomesticCash = 1 << 7,
            InternationalCash = 1 << 6,
            DomesticGoods = 1 << 5,
            InternationalGoods = 1 << 4,
            DomesticServices = 1 << 3,
            InternationalServices = 1 << 2,
            ATMTerminals = 1 << 1,
            NonATMTerminals = 1 << 0
        }

        /// <summary>
        /// Only the two top bits are read; the RFU members name the rest of the byte and are never
        /// tested.
        /// </summary>
        [Flags]
        public enum BYTE2
        {
            DomesticCashback = 1 << 7,
            InternationalCashback = 1 << 6,
            RFU32 = 1 << 5,
            RFU16 = 1 << 4,
            RFU4 = 1 << 3,
            RFU3 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        /// <summary>
        /// auc needs at least three hex characters: fewer than two throws from Substring, and an
        /// empty remainder makes Int32.Parse throw. Example: "FFC0" sets all eight byte-one flags
        /// and both cashback flags.
        /// </summary>
        public AUC(string auc)
        {
            int b1 = Int32.Parse(auc.Substring(0, 2), NumberStyles.AllowHexSpecifier);
            this.IsDomesticCash = ((b1 & (int)BYTE1.DomesticCash) == (int)BYTE1.DomesticCash);
            this.IsInternationalCash = ((b1 & (int)BYTE1.InternationalCash) == (int)BYTE1.InternationalCash);
            this.IsDomesticGoods = ((b1 & (int)BYTE1.DomesticGoods) == (int)BYTE1.DomesticGoods);
            this.IsInternationalGoods = ((b1 & (int)BYTE1.InternationalGoods) == (int)BYTE1.InternationalGoods);
            this.IsDomesticServices = ((b1 & (int)BYTE1.DomesticServices) == (int)BYTE1.DomesticServices);
            this.IsInternationalServices = ((b1 & (int)BYTE1.InternationalServices) == (int)BYTE1.InternationalServices);
            this.IsATMTerminals = ((b1 & (int)BYTE1.ATMTerminals) == (int)BYTE1.ATMTerminals);
            this.IsNonATMTerminals = ((b1 & (int)BYTE1.NonATMTerminals) == (int)BYTE1.NonATMTerminals);

            // Substring(2) takes everything after the first byte, so "FF40" gives b2 = 0x40 and
            // only IsInternationalCashback is true of the two.
            int b2 = Int32.Parse(auc.Substring(2), NumberStyles.AllowHexSpecifier);
            this.IsDomesticCashback = ((b2 & (int)BYTE2.DomesticCashback) == (int)BYTE2.DomesticCashback);
            this.IsInternationalCashback = ((b2 & (int)BYTE2.InternationalCashback) == (int)BYTE2.InternationalCashback);
        }
    }
}
