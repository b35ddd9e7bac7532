/*
 * Stateless extension methods shared by the framework. They cover text formatting for logs and
 * configuration flags, and hex conversion plus slicing, comparing, padding and XOR checksums of
 * byte arrays. They also look up and merge parameter lists and classify card entry modes and
 * transaction results. Several of them treat null input as empty, or return null or false, rather
 * than throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.Data
{
    /// <summary>
    /// Helpers for text, byte arrays, parameter lists and logging used across the framework.
    /// </summary>
    public static class Extensions
    {
        #region Text

        public static string ToQuoted(this object value)
        {
            // Null shows as "[null]" so it cannot be mistaken for an empty value, which shows as
            // ''.
            return value == null ? "[null]" : "'" + value + "'";
        }

        /// <summary>
        /// A configuration flag that is switched on ("1", "true", "yes", "y", "on").
        /// </summary>
        public static bool IsSet(this string flag)
        {
            if (String.IsNullOrWhiteSpace(flag))
                return false;
            // Accepts the same words that IniConfig.GetBoolean reads as true. Everything else,
            // including null or blank, is false.
            switch (flag.Trim().ToLowerInvariant())
            {
                case "1": case "true": case "yes": case "y": case "on":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The text on one line: line breaks become spaces.
        /// </summary>
        public static string ToLinear(this string text)
        {
            // "\r\n" is replaced first so a Windows line break becomes one space, not two.
            return text?.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
        }

        public static string ToLinearString(this Exception exception)
        {
            return exception?.ToString().ToLinear();
        }

        public static string IfNullOrEmpty(this string text, string replacement)
        {
            return String.IsNullOrEmpty(text) ? replacement : text;
        }

        /// <summary>
        /// Replaces whichever of the prefixes the text starts with by the replacement.
        /// </summary>
        public static string ReplaceStart(this string text, string replacement, params string[] prefixes)
        {
            if (text == null)
                return null;
            // Prefixes are tried in the given order with ordinal comparison, and the first match
            // wins: ReplaceStart("COM3", "#", "COM") gives "#3".
            var prefix = prefixes.FirstOrDefault(p => text.StartsWith(p, StringComparison.Ordinal));
            return prefix == null ? text : replacement + text.Substring(prefix.Length);
        }

        public static string ToHash(this object value)
        {
            // Gives eight hex digits of the hash code, e.g. a hash of 255 gives "#000000FF".
            return value == null ? "[null]" : "#" + value.GetHashCode().ToString("X8", CultureInfo.InvariantCulture);
        }

        public static string ToElapsedString(this Stopwatch stopwatch)
        {
            return "Elapsed: " + stopwatch.ElapsedMilliseconds + " ms";
        }

        public static string FromEnumToString(this Enum value)
        {
            return NorlaZa.Converters.FromEnumToString(value);
        }

        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text.IndexOf(value, comparison) >= 0;
        }

        public static bool TryGet(this IDictionary<string, string> dictionary, string key, out string value)
        {
            value = null;
            // An empty value counts as missing and returns false, as does a null dictionary.
            return dictionary != null && dictionary.TryGetValue(key, out value) && !String.IsNullOrEmpty(value);
        }

        #endregion

        #region Hex and byte arrays

        public static string ToHex(this IEnumerable<byte> data, char? separator = null)
        {
            if (data == null)
                return null;
            // Writes two upper-case digits per byte, e.g. {0x1B, 0x02} with ' ' gives "1B 02", and
            // without a separator "1B02".
            return String.Join(separator?.ToString() ?? "", data.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }

        public static string ToHex(this byte value)
        {
            return value.ToString("X2", CultureInfo.InvariantCulture);
        }

        public static string ToHex(this char value)
        {
            // Gives the character's code, e.g. 'A' gives "41"; codes above 0xFF give more digits.
            return ((int)value).ToString("X2", CultureInfo.InvariantCulture);
        }

        public static string ToHex(this int value)
        {
            // Gives at least two digits, e.g. 10 gives "0A" and 300 gives "12C".
            return value.ToString("X2", CultureInfo.InvariantCulture);
        }

        public static string ToAsciiString(this byte[] data)
        {
            return data == null ? null : Encoding.ASCII.GetString(data);
        }

        public static bool TryParseHex(this string hex, out byte[] bytes)
        {
            bytes = null;
            if (hex == null)
                return false;
            // Only spaces are removed, so "1B 02" parses to {0x1B, 0x02}. An odd digit count or
            // any non-hex pair returns false and leaves bytes null.
            hex = hex.Replace(" ", "");
            if (hex.Length % 2 != 0)
                return false;
            var result = new byte[hex.Length / 2];
            for (var i = 0; i < result.Length; i++)
            {
                if (!Byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result[i]))
                    return false;
            }
            bytes = result;
            return true;
        }

        /// <summary>
        /// count -1: to the end.
        /// </summary>
        public static byte[] SubArray(this IReadOnlyList<byte> data, int offset, int count = -1)
        {
            // With count -1 the slice runs to the end: 10 bytes from offset 4 give 6 bytes. Offset
            // and count must lie within the data.
            if (count < 0)
                count = data.Count - offset;
            var result = new byte[count];
            for (var i = 0; i < count; i++)
                result[i] = data[offset + i];
            return result;
        }

        public static byte[] SubArray(this byte[] data, int offset, int count = -1)
        {
            return ((IReadOnlyList<byte>)data).SubArray(offset, count);
        }

        public static byte[] ConcatArrays(this byte[] first, byte[] second)
        {
            // A null side counts as empty, and the result is always a new array.
            return (first ?? new byte[0]).Concat(second ?? new byte[0]).ToArray();
        }

        public static byte[][] CloneArray(this byte[][] arrays)
        {
            // Each inner array is copied, so changing a copy's bytes leaves the source unchanged;
            // null entries stay null.
            return arrays?.Select(a => (byte[])a?.Clone()).ToArray();
        }

        public static bool BytesEquals(this byte[] first, byte[] second)
        {
            // Two null arrays count as not equal here.
            return first != null && second != null && first.SequenceEqual(second);
        }

        /// <summary>
        /// Whether the bytes at the offset are the sequence.
        /// </summary>
        public static bool BytesEquals(this byte[] data, int offset, byte[] sequence)
        {
            // Out-of-range positions return false instead of throwing.
            if (data == null || sequence == null || offset < 0 || offset + sequence.Length > data.Length)
                return false;
            for (var i = 0; i < sequence.Length; i++)
            {
                if (data[offset + i] != sequence[i])
                    return false;
            }
            return true;
        }

        public static int IndexOf(this IReadOnlyList<byte> data, byte value, int startIndex = 0)
        {
            for (var i = startIndex; i < data.Count; i++)
            {
                if (data[i] == value)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// XOR of the bytes (count -1: to the end).
        /// </summary>
        public static byte ComputeLrc(this IReadOnlyList<byte> data, int offset = 0, int count = -1)
        {
            if (count < 0)
                count = data.Count - offset;
            byte lrc = 0;
            // XOR over the range, e.g. for {0x02, 0x31, 0x03}: 0x02^0x31 = 0x33, then ^0x03 =
            // 0x30. An empty range gives 0.
            for (var i = offset; i < offset + count; i++)
                lrc ^= data[i];
            return lrc;
        }

        public static byte ComputeLrc(this byte[] data, int offset = 0, int count = -1)
        {
            return ((IReadOnlyList<byte>)data).ComputeLrc(offset, count);
        }

        /// <summary>
        /// Pads the value to the size: on the left when it is aligned right, else on the right.
        /// </summary>
        /// <summary>
        /// The bytes left-padded to the size.
        /// </summary>
        public static byte[] PadLeft(this byte[] data, byte padding, int size)
        {
            // Data already at or above the size is returned as the same array, not truncated.
            // Example: {0x01} padded with 0x00 to size 3 gives {0x00, 0x00, 0x01}.
            return data.Length >= size ? data : Enumerable.Repeat(padding, size - data.Length).ToArray().ConcatArrays(data);
        }

        public static ParsingResults AddPadding(this byte[] data, byte? paddingByte, Align align, int size, DataEncodingType encoding)
        {
            // Null data is treated as empty, so it becomes all padding when a padding byte is set.
            data = data ?? new byte[0];
            if (data.Length == size)
                return ParsingResults.Complete(data);
            if (data.Length > size)
                return ParsingResults.Failed("The value size " + data.Length + " exceeds the variable size " + size + ".");
            if (paddingByte == null)
                return ParsingResults.Failed("The value size " + data.Length + " is less than the variable size " + size + " and no padding is defined.");
            var padding = Enumerable.Repeat(paddingByte.Value, size - data.Length).ToArray();
            // Right alignment pads on the left: the ASCII bytes of "12" padded with '0' to size 4
            // give "0012". Otherwise the padding follows the data.
            return ParsingResults.Complete(align == Align.Right ? padding.ConcatArrays(data) : data.ConcatArrays(padding));
        }

        public static byte[] RemovePadding(this byte[] data, byte? paddingByte, Align align)
        {
            if (data == null || paddingByte == null)
                return data;
            // Undoes AddPadding: right-aligned data loses its leading padding bytes, other data
            // its trailing ones. Data made only of padding becomes empty.
            return align == Align.Right
                ? data.SkipWhile(b => b == paddingByte.Value).ToArray()
                : data.Reverse().SkipWhile(b => b == paddingByte.Value).Reverse().ToArray();
        }

        #endregion

        #region Collections

        public static void Clear<T>(this BlockingCollection<T> collection)
        {
            T item;
            // TryTake does not block, so this drains what is queued and returns once the
            // collection is empty.
            while (collection.TryTake(out item))
            {
            }
        }

        public static IEnumerable<T> ToEnumerable<T>(this BlockingCollection<T> collection)
        {
            // Returns a snapshot array, so later adds or takes do not change it.
            return collection.ToArray();
        }

        /// <summary>
        /// Returns a nullable value so a missing id can be told apart from a parameter whose value
        /// is null. The first match by case-insensitive id wins.
        /// </summary>
        public static Parameter? GetParameter(this IEnumerable<Parameter> parameters, string id)
        {
            if (parameters == null)
                return null;
            foreach (var parameter in parameters)
            {
                if (String.Equals(parameter.Id, id, StringComparison.OrdinalIgnoreCase))
                    return parameter;
            }
            return null;
        }

        public static T GetParameterValue<T>(this IEnumerable<Parameter> parameters, string id) where T : class
        {
            // Null when the id is missing or its value is not a T.
            return parameters.GetParameter(id)?.Value as T;
        }

        /// <summary>
        /// The parameters, with those of the same id in the newer ones replaced.
        /// </summary>
        public static List<Parameter> MergeParameters(this IEnumerable<Parameter> parameters, IEnumerable<Parameter> newer)
        {
            var result = (parameters ?? new Parameter[0]).ToList();
            foreach (var parameter in newer ?? new Parameter[0])
            {
                // Every older entry with the id is removed and the newer one appended, so it moves
                // to the end: [A=1, B=2] merged with [a=3] gives [B=2, a=3]. Within the newer
                // list, the last duplicate wins.
                result.RemoveAll(p => String.Equals(p.Id, parameter.Id, StringComparison.OrdinalIgnoreCase));
                result.Add(parameter);
            }
            return result;
        }

        #endregion

        #region Card and transaction

        public static bool IsContactless(this CardEntryMode cardEntryMode)
        {
            // Both contactless EMV and contactless MSD count.
            return cardEntryMode == CardEntryMode.ContactlessEmv || cardEntryMode == CardEntryMode.ContactlessMsd;
        }

        public static bool IsApproved(this TransactionResult result)
        {
            // Partial approvals and chip approvals also count as approved.
            return result == TransactionResult.Approved || result == TransactionResult.ApprovedPartially || result == TransactionResult.ApprovedByChip;
        }

        #endregion
    }

}
