/*
 * Overlays an int with its four bytes and writes it out as big-endian bytes, as a tag with leading
 * zero bytes dropped, or as a TLV length prefix.
 */
using System.Runtime.InteropServices;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Represents the value split into 4 bytes and provide conversions for EMV TLV values
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SplitInt
    {
        /// <summary>
        /// All five fields share the same memory, so on a little-endian machine Value 0x9F02 gives
        /// Byte1 0x02 and Byte2 0x9F.
        /// </summary>
        [FieldOffset(0)] public int Value;
        [FieldOffset(0)] public byte Byte1;
        [FieldOffset(1)] public byte Byte2;
        [FieldOffset(2)] public byte Byte3;
        [FieldOffset(3)] public byte Byte4;

        public byte[] ToBytes()
        {
            return new[] { Byte4, Byte3, Byte2, Byte1 };
        }

        public byte[] ToTlvTagBytes()
        {
            if (Byte4 != 0) return new[] { Byte4, Byte3, Byte2, Byte1 };
            if (Byte3 != 0) return new[] { Byte3, Byte2, Byte1 };
            if (Byte2 != 0) return new[] { Byte2, Byte1 };
            if (Byte1 != 0) return new[] { Byte1 };
            return new byte[0];
        }

        public byte[] ToTlvLengthBytes()
        {
            // Values of 0x7F or less become one bare byte, and larger values get a prefix of 0x80
            // plus the byte count; e.g. 200 gives 81 C8 and 300 gives 82 01 2C.
            if (Byte4 != 0) return new[] { (byte)0x84, Byte4, Byte3, Byte2, Byte1 };
            if (Byte3 != 0) return new[] { (byte)0x83, Byte3, Byte2, Byte1 };
            if (Byte2 != 0) return new[] { (byte)0x82, Byte2, Byte1 };
            if (Byte1 > 0x7F) return new[] { (byte)0x81, Byte1 };
            return new[] { Byte1 };
        }
    }
}
