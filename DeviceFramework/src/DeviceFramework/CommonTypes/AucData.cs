using System;
using DeviceFramework.Data;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Container for the AUC data.
    /// </summary>
    public struct AucData
    {
        /// <summary>
        /// Byte 0 holds the eight transaction-kind flags, most significant bit first; byte 1 holds
        /// the cashback flags in its two top bits.
        /// </summary>
        private byte[] Auc { get; set; }

        /// <summary>
        /// Get if the key is valid for a domestic cash transaction.
        /// </summary>
        public bool ValidForDomesticCashTransactions { get { return (Auc[0] & 0x80) != 0; } }

        /// <summary>
        /// Get if the key is valid for an international cash transaction.
        /// </summary>
        public bool ValidForInternationalCashTransactions { get { return (Auc[0] & 0x40) != 0; } }

        /// <summary>
        /// Get if the key is valid for a domestic goods transaction.
        /// </summary>
        public bool ValidForDomesticGoods { get { return (Auc[0] & 0x20) != 0; } }

        /// <summary>
        /// Get if the key is valid for an international goods transaction.
        /// </summary>
        public bool ValidForInternationalGoods { get { return (Auc[0] & 0x10) != 0; } }

        /// <summary>
        /// Get if the key is valid for a domestic services transaction.
        /// </summary>
        public bool ValidForDomesticServices { get { return (Auc[0] & 0x08) != 0; } }

        /// <summary>
        /// Get if the key is valid for an international services transaction.
        /// </summary>
        public bool ValidForInternationalServices { get { return (Auc[0] & 0x04) != 0; } }

        /// <summary>
        /// Get if the key is valid for transactions on an ATM.
        /// </summary>
        public bool ValidAtATM { get { return (Auc[0] & 0x02) != 0; } }

        /// <summary>
        /// Get if the key is valid for transactions on a terminal other than an ATM.
        /// </summary>
        public bool ValidAtTerminalsOtherThanATM { get { return (Auc[0] & 0x01) != 0; } }

        /// <summary>
        /// Get if domestic cashback is allowed.
        /// </summary>
        public bool DomesticCashbackAllowed { get { return (Auc[1] & 0x80) != 0; } }

        /// <summary>
        /// Get if international cashback is allowed.
        /// </summary>
        public bool InternationalCashbackAllowed { get { return (Auc[1] & 0x40) != 0; } }

        /// <summary>
        /// Chaining to this() lets the auto-property be assigned inside a struct constructor.
        /// </summary>
        public AucData(byte[] auc)
            : this()
        {
            // Exactly two bytes are required because the properties read Auc[0] and Auc[1] without
            // further checks.
            if (auc == null || auc.Length != 2)
            {
                throw new ArgumentException("Invalid AUC data, the provided parameter is null or does not contain 2 bytes.", "auc");
            }
            // The caller's array is kept, not copied, so later changes to it show through every
            // property.
            Auc = auc;
        }

        public override string ToString()
        {
            // A default-constructed struct (default(AucData) or an array element) has a null Auc,
            // so this returns an empty string instead of throwing; the bit properties above have
            // no such guard.
            if (Auc == null)
            {
                return string.Empty;
            }
            return Auc.ToHex(' ');
        }
    }
}
