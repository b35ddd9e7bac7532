/*
 * Represents three capability bytes both as boolean properties and as a six-character hex string.
 * One constructor parses an existing hex string and keeps it for ToString. The other builds the
 * flags from arrays of enum members, ORs them into three bytes and formats those as the string.
 * The properties have public setters, but ToString returns only the string fixed at construction,
 * so later property changes do not alter it.
 */
using System;
using System.Globalization;

namespace RaldaRio
{
    public class TerminalCapabilities
    {
        /// <summary>
        /// Set by either constructor and returned unchanged by ToString.
        /// </summary>
        private string _terminalCapabilities;

        /// <summary>
        /// Bit masks for byte one, from 0x80 down; the array constructor rejects the RFU members
        /// and the string constructor ignores them.
        /// </summary>
        [Flags]
        public enum CardDataInput
        {
            ManualKeyEntry = 1 << 7,
            MagneticStripe = 1 << 6,
            ICWithContacts = 1 << 5,
            RFU16 = 1 << 4,
            RFU8 = 1 << 3,
            RFU4 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        [Flags]
        public enum CVMCapability
        {
            OfflinePlaintextPIN = 1 << 7,
            OnlineEncipheredPIN = 1 << 6,
            Signature = 1 << 5,
            OfflineEncipheredPIN = 1 << 4,
            NoCVM = 1 << 3,
            RFU4 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        /// <summary>
        /// CDA is 0x08, not the bit right after CardCapture, so 0x10 is RFU16.
        /// </summary>
        [Flags]
        public enum SecurityCapability
        {
            SDA = 1 << 7,
            DDA = 1 << 6,
            CardCapture = 1 << 5,
            RFU16 = 1 << 4,
            CDA = 1 << 3,
            RFU4 = 1 << 2,
            RFU2 = 1 << 1,
            RFU1 = 1 << 0
        }

        public bool ManualKeyEntry { get; set; }
        public bool MagneticStripe { get; set; }
        public bool ICWithContacts { get; set; }
        public bool OfflinePlaintextPIN { get; set; }
        public bool OnlineEncipheredPIN { get; set; }
        public bool Signature { get; set; }
        public bool OfflineEncipheredPIN { get; set; }
        public bool NoCVM { get; set; }
        public bool SDA { get; set; }
        public bool DDA { get; set; }
        public bool CardCapture { get; set; }
        public bool CDA { get; set; }

        /// <summary>
        /// Needs at least six hex characters. The string is stored as given, so "e0f8c8" parses to
        /// the same flags as "E0F8C8" but ToString still returns the lowercase form. Characters
        /// after the sixth stay in the stored string but are not parsed.
        /// </summary>
        public TerminalCapabilities(string terminalCapabilities)
        {
            this._terminalCapabilities = terminalCapabilities;
            
            int b1 = Int32.Parse(terminalCapabilities.Substring(0, 2), NumberStyles.AllowHexSpecifier);
            this.ManualKeyEntry = ((b1 & (int)CardDataInput.ManualKeyEntry) == (int)CardDataInput.ManualKeyEntry);
            this.MagneticStripe = ((b1 & (int)CardDataInput.MagneticStripe) == (int)CardDataInput.MagneticStripe);
            this.ICWithContacts = ((b1 & (int)CardDataInput.ICWithContacts) == (int)CardDataInput.ICWithContacts);

            int b2 = Int32.Parse(terminalCapabilities.Substring(2, 2), NumberStyles.AllowHexSpecifier);
            this.OfflinePlaintextPIN = ((b2 & (int)CVMCapability.OfflinePlaintextPIN) == (int)CVMCapability.OfflinePlaintextPIN);
            this.OnlineEncipheredPIN = ((b2 & (int)CVMCapability.OnlineEncipheredPIN) == (int)CVMCapability.OnlineEncipheredPIN);
            this.Signature = ((b2 & (int)CVMCapability.Signature) == (int)CVMCapability.Signature);
            this.OfflineEncipheredPIN = ((b2 & (int)CVMCapability.OfflineEncipheredPIN) == (int)CVMCapability.OfflineEncipheredPIN);
            this.NoCVM = ((b2 & (int) CVMCapability.NoCVM) == (int)CVMCapability.NoCVM);

            int b3 = Int32.Parse(terminalCapabilities.Substring(4, 2), NumberStyles.AllowHexSpecifier);
            this.SDA = ((b3 & (int)SecurityCapability.SDA) == (int)SecurityCapability.SDA);
            this.DDA = ((b3 & (int)SecurityCapability.DDA) == (int)SecurityCapability.DDA);
            this.CardCapture = ((b3 & (int)SecurityCapability.CardCapture) == (int)SecurityCapability.CardCapture);
            this.CDA = ((b3 & (int)SecurityCapability.CDA) == (int)SecurityCapability.CDA);
        }

        /// <summary>
        /// Each array member must be one of the named capability values; an RFU member or a
        /// combined value such as ManualKeyEntry | MagneticStripe falls to default and throws
        /// ArgumentException. Duplicates are harmless because OR is repeatable, and an empty array
        /// leaves that byte at 00.
        /// </summary>
        public TerminalCapabilities (CardDataInput[] cardDataInput, CVMCapability[] cvmCapability, SecurityCapability[] securityCapability)
        {
            int b1 = 0, b2 = 0, b3 = 0;

            foreach (CardDataInput c in cardDataInput)
            {
                // The bit is ORed in before the switch, but a throw from default abandons the
                // whole object, so no partial result escapes.
                b1 |= (int)c;
                switch (c)
                {
                    case CardDataInput.MagneticStripe:
                        this.MagneticStripe = true;
                        break;

                    case CardDataInput.ICWithContacts:
                        this.ICWithContacts = true;
                        break;

                    case CardDataInput.ManualKeyEntry:
                        this.ManualKeyEntry = true;
                        break;

                    default:
                        throw new ArgumentException("Invalid value", "cardDataInput");
                } 
            }

            foreach (CVMCapability c in cvmCapability)
            {
                b2 |= (int)c;
                switch (c)
                {
                    case CVMCapability.OfflinePlaintextPIN:
                        this.OfflinePlaintextPIN = true;
                        break;
                    case CVMCapability.OnlineEncipheredPIN:
                        this.OnlineEncipheredPIN = true;
                        break;
                    case CVMCapability.Signature:
                        this.Signature = true;
                        break;
                    case CVMCapability.OfflineEncipheredPIN:
                        this.OfflineEncipheredPIN = true;
                        break;
                    case CVMCapability.NoCVM:
                        this.NoCVM = true;
                        break;
                    default:
                        throw new ArgumentException("Invalid value", "cvmCapability");
                }
            }

            foreach (SecurityCapability c in securityCapability)
            {
                b3 |= (int)c;
                switch (c)
                {
                    case SecurityCapability.SDA:
                        this.SDA = true;
                        break;

                    case SecurityCapability.DDA:
                        this.DDA = true;
                        break;

                    case SecurityCapability.CardCapture:
                        this.CardCapture = true;
                        break;

                    case SecurityCapability.CDA:
                        this.CDA = true;
                        break;
                    default:
                        throw new ArgumentException("Invalid value", "securityCapability");
                }
            }

            // X2 pads each byte to two uppercase hex digits, so the attended profile in Constants
            // yields E0, F8 and C8, giving "E0F8C8".
            this._terminalCapabilities =
                b1.ToString("X2", CultureInfo.InvariantCulture) +
                b2.ToString("X2", CultureInfo.InvariantCulture) +
                b3.ToString("X2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the stored string, not a fresh encoding of the current property values.
        /// </summary>
        public override string ToString()
        {
            return this._terminalCapabilities;
        }
    }
}
