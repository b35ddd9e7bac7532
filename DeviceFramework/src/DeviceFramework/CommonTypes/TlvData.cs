/*
 * Holds one tag-length-value element as raw byte arrays and writes it back out as bytes or text;
 * it is built either from parsed parts or from a tag and a value, with the length then encoded
 * here.
 */
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.Data;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Represents a TLV object (container)
    /// </summary>
    public class TlvData
    {
        public byte[] Tag { get; private set; }
        public byte[] Length { get; private set; }
        public byte[] Value { get; private set; }
        public int BytesCount { get; private set; }

        /// <summary>
        /// Keeps the given length bytes as they are, without checking them against the value, so a
        /// parsed element writes back out in its original encoding.
        /// </summary>
        public TlvData(byte[] tag, byte[] length, byte[] value)
        {
            if (tag == null)
                throw new System.ApplicationException($"The provided TLV tag is null");
            if (length == null)
                throw new System.ApplicationException($"The provided TLV length is null");
            Tag = tag;
            Length = length;
            var bytesCount = tag.Length + length.Length;
            var valueCopy = value ?? new byte[0];
            Value = valueCopy;
            BytesCount = bytesCount + valueCopy.Length;
        }

        /// <summary>
        /// Encodes the length minimally: tag 9F 02 with a 6-byte value gets length 06 and
        /// BytesCount 2+1+6 = 9, and a null value becomes empty with length 00.
        /// </summary>
        public TlvData(byte[] tag, byte[] value)
        {
            if (tag == null)
                throw new System.ApplicationException($"The provided TLV tag is null");
            Tag = tag;
            var bytesCount = tag.Length;
            Value = value ?? new byte[0];
            var tlvLength = new SplitInt {Value = Value.Length}.ToTlvLengthBytes();
            Length = tlvLength;
            BytesCount = bytesCount + tlvLength.Length + Value.Length;
        }

        public bool TagEquals(IReadOnlyCollection<byte> otherTag)
        {
            return Tag.SequenceEqual(otherTag);
        }

        public byte[] ToBytes()
        {
            var idx = 0;
            // The buffer is sized by BytesCount, which both constructors set to the sum of the
            // three array lengths, so the loops fill it exactly.
            var result = new byte[BytesCount];
            foreach (var t in Tag)
                result[idx++] = t;
            foreach (var l in Length)
                result[idx++] = l;
            foreach (var t in Value)
                result[idx++] = t;
            return result;
        }

        public string ToHex()
        {
            return Tag.ToHex() + Length.ToHex() + Value.ToHex();
        }

        public override string ToString()
        {
            // An empty value leaves off the trailing separator and the value part.
            if (Value.Length == 0)
                return Tag.ToHex() + " " + Length.ToHex();

            return Tag.ToHex() + " " + Length.ToHex() + " " + Value.ToHex();
        }
    }
}
