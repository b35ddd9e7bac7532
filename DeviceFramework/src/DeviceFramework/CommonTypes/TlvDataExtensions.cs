/*
 * Parses and builds TLV byte streams: ParseTlv walks a buffer by calling GetTlv at each offset,
 * which reads the tag, the length-field size, the length and the value in that order. The search,
 * replace and remove helpers match elements by tag byte for byte, and the ToBytes overloads
 * flatten tags or elements back into bytes. The length and value readers throw
 * ApplicationException on malformed input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.Data;

namespace DeviceFramework.CommonTypes
{
    public static partial class TlvDataExtensions
    {
        /// <summary>
        /// This method reads all tags present in the provided TLV data
        /// </summary>
        /// <param name="tlvBytes">the provided TLV data</param>
        /// <param name="nonStandardTagIds">the list of additional tag IDs that may be represented as 2 bytes but are not conforming to EMV standard</param>
        /// <returns></returns>
        public static TlvData[] ParseTlv(this IReadOnlyList<byte> tlvBytes, IReadOnlyList<IReadOnlyList<byte>> nonStandardTagIds = null)
        {
            var allData = new List<TlvData>();
            var offset = 0;
            // Each pass consumes one whole element by its BytesCount, so the buffer must hold
            // back-to-back TLVs; empty input yields an empty array.
            while (offset < tlvBytes.Count)
            {
                var currentTlv = tlvBytes.GetTlv(offset, nonStandardTagIds);
                allData.Add(currentTlv);
                offset += currentTlv?.BytesCount ?? 0;
            }
            return allData.ToArray();
        }

        /// <summary>
        /// Reads a buffer made only of tag IDs, with no lengths or values, such as the output of
        /// ToBytes over int tags, advancing by each tag's size.
        /// </summary>
        public static byte[][] ParseTagIds(this IReadOnlyList<byte> tlvBytes, IReadOnlyList<IReadOnlyList<byte>> nonStandardTagIds = null)
        {
            var allTagIds = new List<byte[]>();
            var offset = 0;
            while (offset < tlvBytes.Count)
            {
                var currentTag = tlvBytes.GetTagIdBytes(offset, nonStandardTagIds);
                allTagIds.Add(currentTag);
                offset += currentTag?.Length ?? 0;
            }
            return allTagIds.ToArray();
        }

        public static TlvData GetTlv(this IReadOnlyList<byte> tlvBytes, int offset, IReadOnlyList<IReadOnlyList<byte>> nonStandardTagIds)
        {
            // 1. Read tag bytes
            var tagBytes = tlvBytes.GetTagIdBytes(offset, nonStandardTagIds);
            offset += tagBytes.Length;

            // 2. Read tag value length bytes
            var tlvLengthLong = tlvBytes.GetLengthBytesCount(offset);
            // The length is decoded from the same offset as its byte count, before the offset
            // moves past the length bytes.
            var tlvLength = tlvBytes.GetTlvLength(offset, tlvLengthLong);

            // 3. Read the original length bytes
            var lengthBytes = tlvBytes.SubArray(offset, tlvLengthLong);
            offset += tlvLengthLong;

            // 4. Read tag value bytes
            var tagValueBytes = tlvBytes.GetTlvValueBytes(offset, tlvLength);

            // The raw length bytes are passed in unchanged, so a non-minimal length encoding is
            // reproduced by TlvData.ToBytes.
            return new TlvData(tagBytes, lengthBytes, tagValueBytes);
        }

        /// <summary>
        /// Returns how many bytes the length field spans, including the first byte: 0x05 gives 1,
        /// 0x81 gives 2 and 0x84 gives 5, while 0x80 and 0x85 to 0xFF throw.
        /// </summary>
        public static int GetLengthBytesCount(this IReadOnlyList<byte> tlvBytes, int offset)
        {
            var lengthBits = tlvBytes[offset];

            // Byte 1 of Length doesn't start with 1
            if ((lengthBits & 0x80) == 0)
            {
                return 1;
            }
            // It's a long form of length. The resulting length is a value of lower 7 bits of byte 1
            int resultLength = lengthBits & 0x7f;
            // Length value 0x00 is a special indefinite length mode // Not supported
            if ((lengthBits & 0x7f) == 0)
            {
                throw new ApplicationException("Tag length is in the indefinite form that is not supported");
            }
            if (resultLength > 4)
            {
                throw new ApplicationException("Tag length bytes count exceeds permitted maximum of 4 bytes");
            }

            return resultLength + 1;
        }

        /// <summary>
        /// lengthBytesCount must come from GetLengthBytesCount for the same offset; in long form
        /// the bytes after the first are read big-endian, so 82 01 2C gives 0x012C = 300.
        /// </summary>
        public static int GetTlvLength(this IReadOnlyList<byte> tlvBytes, int offset, int lengthBytesCount)
        {
            var lengthBits = tlvBytes[offset];

            // Short-form value of Length
            if (lengthBytesCount == 1)
            {
                return lengthBits;
            }
            var tagLength = 0;
            // Remove Long-form mask
            lengthBytesCount--;
            // Parse Long-Form of the length
            for (int i = 1; lengthBytesCount != 0 && offset + i < tlvBytes.Count; i++, lengthBytesCount--)
            {
                tagLength = (tagLength << 8) + tlvBytes[offset + i];
            }
            // A nonzero remainder means the data ended before all announced length bytes were
            // read.
            if (lengthBytesCount != 0)
            {
                throw new ApplicationException("Data ended unexpectedly while reading TLV length");
            }

            return tagLength;
        }

        public static byte[] GetTlvValueBytes(this IReadOnlyList<byte> tlvBytes, int offset, int valueLength)
        {
            if (offset + valueLength > tlvBytes.Count)
            {
                throw new ApplicationException("Data ended unexpectedly while reading TLV value");
            }
            return tlvBytes.SubArray(offset, valueLength);
        }

        /// <summary>
        /// Merges by tag: each non-empty source element replaces every target element with the same
        /// tag and is appended, so replaced entries move to the end of the list.
        /// </summary>
        public static void AddOverwrite<T>(this IList<T> target, IEnumerable<T> source)
            where T : TlvData
        {
            foreach (var tlv in source)
            {
                if (tlv.Value.Length == 0)
                    continue; // Just ignore empty tags - can't add them to device data anyway
                target.RemoveTlv(tlv.Tag);
                target.Add(tlv);
            }
        }

        public static void RemoveTlv<T>(this IList<T> target, IReadOnlyCollection<byte> tag)
            where T : TlvData
        {
            // Walking backward keeps the indices of unvisited items valid after RemoveAt, so every
            // duplicate of the tag is removed.
            for (int i = target.Count - 1; i >= 0; i--)
            {
                if (target[i].TagEquals(tag))
                    target.RemoveAt(i);
            }
        }

        public static T GetTlv<T>(this IEnumerable<T> source, IReadOnlyCollection<byte> tag)
            where T : TlvData
        {
            foreach (var item in source)
            {
                if (item.TagEquals(tag))
                    return item;
            }
            return null;
        }

        public static byte[] GetTagValue<T>(this IEnumerable<T> tags, IReadOnlyCollection<byte> tag)
            where T : TlvData
        {
            var tlv = tags.GetTlv(tag);
            // Null means the tag is absent, while an element that is present with no value gives
            // an empty array.
            return tlv == null ? null : tlv.Value;
        }

        /// <summary>
        /// Returns the tags from sourceTags that match no element's tag, in source order and
        /// keeping duplicates; each tag scans the whole search collection.
        /// </summary>
        public static byte[][] GetNotPresentIn<T>(this IReadOnlyCollection<byte[]> sourceTags, IReadOnlyCollection<T> searchTlvs)
            where T : TlvData
        {
            var tagsNotInData = new List<byte[]>(sourceTags.Count);
            foreach (var tag in sourceTags)
            {
                var notPresent = true;
                foreach (var tlvData in searchTlvs)
                {
                    if (tag.SequenceEqual(tlvData.Tag))
                    {
                        notPresent = false;
                        break;
                    }
                }
                if (notPresent)
                    tagsNotInData.Add(tag);
            }
            return tagsNotInData.ToArray();
        }

        /// <summary>
        /// Concatenates each int as a tag with its leading zero bytes dropped: 0x9F02 and 0x5A give
        /// 9F 02 5A, and 0 adds nothing; a null sequence gives an empty array.
        /// </summary>
        public static byte[] ToBytes(this IEnumerable<int> intTags)
        {
            if (intTags == null)
                return new byte[0];
            var result = new List<byte>();
            foreach (var intTag in intTags)
            {
                result.AddRange(new SplitInt { Value = intTag }.ToTlvTagBytes());
            }
            return result.ToArray();
        }

        /// <summary>
        /// Concatenates the full encoding of each element in collection order; null gives an empty
        /// array.
        /// </summary>
        public static byte[] ToBytes<T>(this IReadOnlyCollection<T> tlvs)
            where T : TlvData
        {
            if (tlvs == null)
                return new byte[0];
            var result = new List<byte>();
            foreach (var tlv in tlvs)
                result.AddRange(tlv.ToBytes());
            return result.ToArray();
        }

        public static TlvData ToTlv(this Parameter tlvParameter)
        {
            // Returns null when Id does not parse as hex or parses to no bytes; a Value that is
            // not a byte array becomes an empty value with length 00.
            if (!tlvParameter.Id.TryParseHex(out var tag) || tag.Length == 0)
                return null;
            return new TlvData(tag, tlvParameter.Value as byte[]);
        }
    }
}
