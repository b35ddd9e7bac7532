// Stand-in for the IDTech reader SDK's Common helpers (IDTechSDK.dll, not in the tree or on NuGet):
// only the hex and tag encoders that Augusta calls.
using System;
using System.Collections.Generic;

namespace IDTechSDK
{
    public static class Common
    {
        /// <summary>
        /// Two hex digits per byte, e.g. "5212" gives 52 12. A non-hex digit throws FormatException.
        /// </summary>
        public static byte[] getByteArray(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Encodes tag/value hex pairs as TLV bytes in the dictionary's order: the tag, its BER
        /// length (one byte below 128, else 0x81 or 0x82 and the length), then the value.
        /// </summary>
        public static byte[] encodeTags2Byte(Dictionary<string, string> tags)
        {
            var tlv = new List<byte>();
            foreach (var tag in tags)
            {
                byte[] value = getByteArray(tag.Value);
                tlv.AddRange(getByteArray(tag.Key));
                if (value.Length > 0xFF)
                    tlv.AddRange(new byte[] { 0x82, (byte)(value.Length >> 8), (byte)value.Length });
                else if (value.Length > 0x7F)
                    tlv.AddRange(new byte[] { 0x81, (byte)value.Length });
                else
                    tlv.Add((byte)value.Length);
                tlv.AddRange(value);
            }
            return tlv.ToArray();
        }
    }
}
