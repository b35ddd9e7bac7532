/*
 * Wraps a two-byte Application Interchange Profile and exposes bit flags from its first byte as
 * booleans. The constructor rejects bad input up front, so the flag properties can index Aip[0]
 * without checks.
 */
using System;

namespace DeviceFramework.CommonTypes
{
    internal struct AipData
    {
        /// <summary>
        /// AIP = Application Interchange Profile
        /// </summary>
        private byte[] Aip { get; set; }

        public bool SupportsSDA                 { get { return (Aip[0] & 0x40) != 0; } }
        public bool SupportsDDA                 { get { return (Aip[0] & 0x20) != 0; } }
        public bool SupportsCDA                 { get { return (Aip[0] & 0x01) != 0; } }
        public bool SupportsCVM                 { get { return (Aip[0] & 0x10) != 0; } }
        public bool PerformTRM                  { get { return (Aip[0] & 0x08) != 0; } }
        public bool IssuerAuthSupported         { get { return (Aip[0] & 0x04) != 0; } }

        public AipData(byte[] aip)
            : this()
        {
            // Exactly two bytes are required: a one- or three-byte array throws ArgumentException
            // rather than being padded or truncated.
            if (aip == null || aip.Length != 2)
                throw new ArgumentException("Invalid AIP data, the provided parameter is null or does not contain 2 bytes.", "aip");

            // The array reference is kept, not copied, so later changes to the caller's array show
            // up in the flags.
            Aip = aip;
        }
    }
}
