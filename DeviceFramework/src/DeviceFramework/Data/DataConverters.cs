/*
 * Converts between decimal digits, numbers, loosely typed object values, byte arrays,
 * bracket-escaped text, card entry and connection type codes, and 1-bit bitmaps.
 * StringToCompressedNumber and StringToPackedBcd both delegate to the string CompressNumber
 * overload, differing only in padding side and nibble. ObjectToHexString and DecimalToHexString
 * build on DecimalToBytes, and TryHexToInt feeds TryBytesToInt. The class holds no state besides
 * the two public bracket characters and the CharNames table, which the ToEscapedString overloads
 * and EscapedStringToByteArray share, so the brackets must match between encoding and decoding.
 * Most methods report failure through ParsingResults, Response or a false return; StringToDecimal,
 * CloneValue and ToCardEntryModeCode throw instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using NorlaZa;

namespace DeviceFramework.Data
{
    /// <summary>
    /// Different data conversions and manipulations
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
    public static class DataConverters
    {
        /// <summary>
        /// Opening bracket around escaped names and hex values; it is public and mutable, and a
        /// change affects encoding and decoding alike.
        /// </summary>
        public static char EscapedSymbolBegin = '[';
        public static char EscapedSymbolEnd = ']';

        /// <summary>
        /// Names for control codes 0 to 31, indexed by the code itself; the encoders look names up
        /// by index and EscapedStringToByteArray maps a name back through its position, so order
        /// and count must not change.
        /// </summary>
        private static readonly string[] CharNames =
        {
            "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT", "LF", "VT", "0C", "CR", "SO", "SI",
            "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SB", "ESC", "FS", "GS", "RS", "US"
        };


        /// <summary>
        /// Decodes padded compressed digits, high nibble first, with nibble 15 as padding: 0x12,
        /// 0x34, 0x5F gives "12345". Once padding appears, every later byte must be 0xFF; a padding
        /// high nibble with a digit low nibble, or any nibble from 10 to 14, fails. An empty array
        /// yields an empty string.
        /// </summary>
        public static ParsingResults CompressedNumberToString(byte[] data)
        {
            if (data == null)
                return ParsingResults.Invalid("The provided data is null.");

            // 15 (0x0F or "F") is a padding symbol

            bool lastNible = false;
            var str = new StringBuilder();

            foreach (var b in data)
            {
                var first = (byte)(b & 0xF0);
                first = (byte)(first >> 4);
                var second = (byte)(b & 0x0F);

                // Set after the first padding nibble; from then on any byte other than 0xFF is
                // rejected below.
                if ((first > 9 && first != 15) || (second > 9 && second != 15) || (first == 15 && second != 15) ||
                    (lastNible && (first != 15 || second != 15)))
                {
                    return ParsingResults.Failed("Unable to parse a compressed number, the data contains an invalid " +
                        "character: " + data.ToHex(' '));
                }

                // A padding low nibble after a digit ends the number but still lets the trailing
                // 0xFF bytes pass.
                if (first != 15)
                {
                    str.Append(first);

                    if (second != 15)
                        str.Append(second);
                    else
                        lastNible = true;
                }
                else
                    lastNible = true;
            }

            return ParsingResults.Complete(str.ToString());
        }

        /// <summary>
        /// Converts a string with digits to the compressed number array.
        /// One compressed number stores two digits, one digit per nibble, for example: StringToCompressedNumber(“12345”) -> 0x12, 0x34, 0x5F
        /// The padding nibble (F) will be placed at the end of the array.
        /// </summary>
        /// <returns>Compressed number bytes</returns>
        public static ParsingResults StringToCompressedNumber(string value)
        {
            return CompressNumber(value, Align.Left, (byte)0xF);
        }

        /// <summary>
        /// Converts a string with digits to the packed BCD array.
        /// One packed BCD number stores two digits, one digit per nibble, for example: StringToPackedBcd(“12345”) -> 0x01, 0x23, 0x45
        /// The padding nibble (0x0) will be placed in the beginning of the array.
        /// </summary>
        /// <returns>Packed BCD bytes</returns>
        public static ParsingResults StringToPackedBcd(string value)
        {
            return CompressNumber(value, Align.Right, 0);
        }

        /// <summary>
        /// Packs digits two per byte, first digit in the high nibble; an odd count leaves one free
        /// nibble that receives the padding, at the start for Align.Right and at the end for
        /// Align.Left.
        /// </summary>
        public static ParsingResults CompressNumber(string value, Align align, byte paddingNibble)
        {
            if (string.IsNullOrEmpty(value))
                return ParsingResults.Invalid("The provided value string is null or empty.");

            
            // Remove all leading zeroes
            int firstNonZeroPos = 0;
            // Stops one short of the end so an all-zero string such as "000" keeps a single "0"
            // instead of becoming empty.
            while (firstNonZeroPos < value.Length - 1 && value[firstNonZeroPos] == '0')
            {
                firstNonZeroPos++;
            }

            value = value.Substring(firstNonZeroPos);

            byte[] bytes;
            bool takeHalf;


            if (value.Length % 2 == 0)
            {
                bytes = new byte[value.Length / 2];
                takeHalf = false;
            }
            else
            {
                bytes = new byte[value.Length / 2 + 1];
                // Right alignment puts the padding in the first high nibble, so the first digit
                // must go into the low nibble of byte 0.
                takeHalf = align == Align.Right;

                if (align == Align.Right)
                    bytes[0] = (byte)((bytes[0] & 0x0F) | (paddingNibble << 4));
                else
                    bytes[bytes.Length - 1] = (byte)((bytes[bytes.Length - 1] & 0xF0) | paddingNibble);
            }

            int arrayIndex = 0;

            // Trace of "12345" with Align.Right and padding 0: byte 0 becomes 0x01, then '2' and
            // '3' fill 0x23, '4' and '5' fill 0x45. With Align.Left and padding F, the result is
            // 0x12, 0x34, 0x5F.
            foreach (var c in value)
            {
                byte number;

                // Each character is parsed on its own, so only a single decimal digit passes; the
                // error message quotes the string after leading zeros were removed.
                if (!byte.TryParse(c.ToString(CultureInfo.InvariantCulture), out number))
                    return ParsingResults.Invalid("Invalid character in the string " + value.ToQuoted() + ".");

                if (takeHalf)
                {
                    // Low nibble written while the high nibble is kept, then the next byte is
                    // started.
                    bytes[arrayIndex] = (byte)((bytes[arrayIndex] & 0xF0) | number);
                    takeHalf = false;
                    arrayIndex++;
                }
                else
                {
                    bytes[arrayIndex] = (byte)((bytes[arrayIndex] & 0x0F) | (number << 4));
                    takeHalf = true;
                }
            }

            return ParsingResults.Complete(bytes);
        }

        
        /// <summary>
        /// Writes the decimal digits of value into a fixed-size array from the last byte backwards,
        /// two digits per byte with the lower digit in the low nibble. For 1234 with 3 bytes: 0x00,
        /// 0x12, 0x34. Leading bytes stay zero, and a value of 0 yields an all-zero array.
        /// </summary>
        public static ParsingResults CompressNumber(uint value, uint bytesCount)
        {
            if (bytesCount > int.MaxValue)
                return ParsingResults.Invalid("Requested bytes size exceeds the maximum of int.MaxValue");

            byte[] compBytes;
            try
            {
                compBytes = new byte[bytesCount];
            }
            catch (Exception e)
            {
                return ParsingResults.Invalid("Unable to allocate bytes for the compressed number. " + e.Message);
            }
            
            // The loop step divides once more, so each pass consumes two digits: one in the body
            // and one in the step.
            for (int i = (int)bytesCount - 1; value != 0 && i >= 0; value /= 10, i--)
            {
                uint digit = value % 10;

                value /= 10;

                // An odd digit count ends here with the last digit alone in the low nibble;
                // breaking keeps value at 0, so the overflow check below passes.
                if (value == 0)
                {
                    compBytes[i] = (byte)digit;
                    break;
                }

                compBytes[i] = (byte)(digit | (value % 10 << 4));
            }

            // Digits left over once every byte is filled: 1234 into 1 byte writes 0x34 and leaves
            // 12, so the call fails.
            if (value != 0)
            {
                return ParsingResults.Invalid("Overflow error, compressed number doesn't fit in the target array");
            }
            
            return ParsingResults.Complete(compBytes);
        }

        /// <summary>
        /// Decodes packed BCD and drops leading zeros: 0x01, 0x23, 0x45 gives "12345" and 0x00,
        /// 0x10 gives "10". Any nibble above 9 fails. An empty array yields an empty string.
        /// </summary>
        public static ParsingResults PbcdToString(byte[] data)
        {
            if (data == null)
                return ParsingResults.Invalid("Unable to build a packed BCD, the provided data is null.");
            
            bool padding = false;

            var str = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                var b = data[i];

                var first = (byte)(b & 0xF0);
                first = (byte)(first >> 4);
                var second = (byte)(b & 0x0F);

                if (first > 9 || second > 9)
                {
                    return ParsingResults.Invalid("Unable to parse a packed BCD, the data contains an invalid " +
                        "character: " + data.ToHex(' '));
                }

                // Leading all-zero bytes are skipped, but the last byte is always written so 0x00,
                // 0x00 still yields "0". The flag records that output has started, after which
                // every nibble is kept.
                if (padding || first != 0 || second != 0 || i == data.Length - 1)
                {
                    // Only in the first written byte is a zero high nibble dropped, so 0x05 gives
                    // "5" and not "05".
                    if (padding || first != 0)
                        str.Append(first);
                    
                    str.Append(second);
                    padding = true;
                }
            }

            return ParsingResults.Complete(str.ToString());
        }

        /// <summary>
        /// Safely converts a value of object type to int
        /// </summary>
        public static bool TryObjectToInt(object obj, out int result)
        {
            // Convert.ChangeType rounds a decimal to the nearest integer, with ties going to the
            // even value, so 2.5 gives 2. A decimal outside the int range throws, which the catch
            // turns into false.
            if (obj is int || obj is decimal || obj is byte)
            {
	            try
	            {
		            result = (int) Convert.ChangeType(obj, typeof (int));
		            return true;
	            }
	            catch
	            {
		            result = 0;
		            return false;
	            }
            }

	        var s = obj as string;
	        if (s != null)
	        {
		        // NumberStyles.Integer allows surrounding white space and a leading sign but no
		        // decimal point or group separators. Any other type, null included, falls through
		        // and returns false with 0.
		        return int.TryParse(s, 
					NumberStyles.Integer,
					CultureInfo.InvariantCulture,
		            out result);
	        }
	        
	        result = 0;
            return false;
        }

		/// <summary>
		/// Safely converts a value of object type to decimal
		/// </summary>
		public static bool TryObjectToDecimal(object obj, out decimal result)
		{
			// No guard is needed here because every int, decimal and byte fits in a decimal.
			if (obj is int || obj is decimal || obj is byte)
			{
				result = (decimal)Convert.ChangeType(obj, typeof(decimal));
				return true;
			}

		    var s = obj as string;
		    if (s != null)
		    {
		        // NumberStyles.Number also accepts a decimal point and group separators in
		        // invariant form, such as "1,234.50".
		        return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
		    }

		    result = 0;
			return false;
		}

		/// <summary>
		/// Safely converts a value of object type to string
		/// </summary>
		public static bool TryObjectToString(object obj, out string resultStr)
		{
			// Null counts as a success and yields the literal text "null", which ObjectToString
			// also returns for null.
			if (obj == null)
			{
				resultStr = "null";
				return true;
			}

			var s = obj as string;
			if (s != null)
			{
				resultStr = s;
				return true;
			}

			if (obj is int || obj is decimal || obj is byte)
			{
				resultStr = obj.ToString();
				return true;
			}

			var array = obj as byte[];
			if (array != null)
			{
				// Uses ToHex with no separator, while ObjectToString uses a space separator, so
				// the two can render the same bytes differently.
				resultStr = array.ToHex();
				return true;
			}

			resultStr = null;
			return false;
		}

		/// <summary>
		/// Converts an object to its string representation
		/// </summary>
		/// <param name="obj">Object to convert</param>
		/// <param name="format">Number format. More: http://msdn.microsoft.com/en-us/library/dwhawy9k(v=vs.110).aspx</param>
		public static string ObjectToString(object obj, string format = null)
		{
			if (obj == null)
				return "null";

			var bytes = obj as byte[];
			if (bytes != null)
			{
				return bytes.ToHex(' ');
			}

			// The format applies only to int and decimal values; byte arrays and every other type
			// ignore it.
			if (format == null)
				return obj.ToString();
			if (obj is int)
			{
				return ((int)obj).ToString(format, CultureInfo.InvariantCulture);
			}
			if (obj is decimal)
			{
				return ((decimal)obj).ToString(format, CultureInfo.InvariantCulture);
			}
			return obj.ToString();
		}

		/// <summary>
		/// Converts a given object to the HEX string representation.
		/// </summary>
		public static ParsingResults ObjectToHexString(object obj)
		{
			if (obj == null)
				return ParsingResults.Invalid("Object to HEX string, the parameter is null.");

			var bytes = obj as byte[];
			if (bytes != null)
			{
				return ParsingResults.Complete(bytes.ToHex());
			}

			if (obj is int)
			{
				// "X2" gives at least two uppercase hex digits: 5 gives "05", 255 gives "FF", and
				// a negative int gives its full 32-bit two's complement, such as "FFFFFFFF" for
				// -1.
				return ParsingResults.Complete(((int)obj).ToString("X2"));
			}

			if (obj is decimal)
			{
				// The decimal goes through DecimalToBytes, so its fractional part is dropped and a
				// negative value fails with this method's text prepended.
				var convRes = DecimalToBytes((decimal)obj);
				if (!convRes.IsComplete)
					return convRes.PrependMessage("Object to HEX string.");

				return ParsingResults.Complete( ((byte[])convRes.Data).ToHex() );
			}

			// Any other type returns its ToString text as a complete result, not converted to hex.
			return ParsingResults.Complete(obj.ToString());
		}
        
		public static ParsingResults DecimalToHexString(decimal value)
		{
			var x = DecimalToBytes(value);
			if (!x.IsComplete)
				return x.PrependMessage("Converting Decimal to Hex string.");

			// Joins two uppercase hex digits per big-endian byte: 4660 becomes 0x12, 0x34 and then
			// "1234".
			return ParsingResults.Complete(
				((byte[])x.Data).Aggregate("", (current, next) => current + next.ToString("X2")));
		}

		/// <summary>
		/// Builds minimal-length bytes from the integer part of a non-negative decimal. For 258.9
		/// it truncates to 258, collects 0x02 then 0x01 (least significant first), and reverses
		/// them for big-endian to 0x01, 0x02.
		/// </summary>
		public static ParsingResults DecimalToBytes(decimal value, bool isBigEndian = true)
		{
			if (value < decimal.Zero) return ParsingResults.Failed("Negative numbers is not supported.");

			try
			{
				value = Math.Truncate(value);
				var bytes = new byte[0];
				// A do-while so that zero still produces a single 0x00 byte.
				do
				{
					bytes = bytes.Concat(new[] { Convert.ToByte(value % 256) }).ToArray();
					var nextVal = Math.Truncate(value / 256);
					value = nextVal;
				}
				while (value != decimal.Zero);

				return ParsingResults.Complete( isBigEndian ? bytes.Reverse().ToArray() : bytes.ToArray() );
			}
			catch (Exception e)
			{
				return ParsingResults.Failed("Error: " + e.Message);
			}
		}

		/// <summary>
		/// Gives the fewest bytes that hold a non-negative int. For 258, BitConverter gives 02 01
		/// 00 00, the trailing zeros are trimmed to 02 01, and big-endian output reverses this to
		/// 01 02. Zero gives a single 0x00.
		/// </summary>
		public static ParsingResults IntToBytes(int value, bool isBigEndian = true)
		{
			if (value < 0) return ParsingResults.Failed("Negative numbers is not supported.");

			try
			{
				var bytes = BitConverter.GetBytes(value);
				int index = bytes.Length - 1;
				// Walks back over zero bytes but stops at index 0, so at least one byte is always
				// kept.
				for (; index > 0 && bytes[index] == 0; index--)
				{
				}
				Array.Resize(ref bytes, index + 1);
				if (isBigEndian)
					bytes = bytes.Reverse().ToArray();

				return ParsingResults.Complete(bytes);
			}
			catch (Exception e)
			{
				return ParsingResults.Failed("Error: " + e.Message);
			}
		}

		/// <summary>
		/// Reads up to four bytes as a big-endian signed int, zero-extended on the left: 0x01, 0x02
		/// gives 258, and 0xFF, 0xFF, 0xFF, 0xFF gives -1. Null input and arrays longer than four
		/// bytes return false; an empty array returns true with 0.
		/// </summary>
		public static bool TryBytesToInt(this byte[] data, out int value)
		{
			value = 0;

			if (data == null) return false;

			var len = data.Length;
			if (len > 4) return false;

			if (len == 0) return true;

			try
			{
				var buffer = new byte[4];
				// Right-aligns the data in the 4-byte buffer so that missing high-order bytes are
				// zero.
				Array.Copy(data, 0, buffer, 4 - len, len);

				// BitConverter reads in host byte order, so the big-endian buffer is reversed on
				// little-endian hosts.
				if (BitConverter.IsLittleEndian)
					Array.Reverse(buffer);

				value = BitConverter.ToInt32(buffer, 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Parses hex text into bytes, then into an int through TryBytesToInt, so the text may hold
		/// at most four bytes of data.
		/// </summary>
		public static bool TryHexToInt(this string hex, out int value)
		{
			value = 0;
			
			byte[] bytes;
			if (!hex.TryParseHex(out bytes)) return false;

			int intValue;
			if (!bytes.TryBytesToInt(out intValue))
				return false;

			value = intValue;
			
			return true;
		}

        /// <summary>
        /// Parses invariant-culture decimal text and rounds it to decimalPoints with Math.Round's
        /// default ties-to-even rule, so "2.345" with 2 gives 2.34. Blank input returns null unless
        /// isRequired is set, and text that does not parse always throws.
        /// </summary>
        public static decimal? StringToDecimal(this string value, int decimalPoints, string paramName = "", bool isRequired = false)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                if (isRequired)
                    throw new ArgumentException("The value of the parameter " + (string.IsNullOrEmpty(paramName) ? paramName : paramName + " ") +
                            "is null or white space, unable to convert it to decimal.", "value");
                return null;
            }

            decimal amountValue;
            if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out amountValue))
            {
                throw new ArgumentException("Unable to convert the parameter " + (string.IsNullOrEmpty(paramName) ? paramName : paramName + " ") +
                    "with the value " + value.ToQuoted() + " to decimal.", "value");
            }

            return Math.Round(amountValue, decimalPoints);
        }


        /// <summary>
        /// Creates a copy of a value. Numbers are returned as is, strings and ICloneable objects are cloned.
        /// </summary>
        public static object CloneValue(object value)
        {
            if (value == null)
                return null;

            // Boxed numbers are immutable, so returning the same box is enough.
            if (value is int || value is decimal || value is byte)
                return value;

            // string.Clone returns the same instance; since strings are immutable, it still acts
            // as a copy.
            if (value is string)
                return ((string)value).Clone();

            var valueAsCloneable = value as ICloneable;
            if (valueAsCloneable != null)
                return valueAsCloneable.Clone();

            throw new ArgumentException("DataConverters.CloneValue: The value type '" + value.GetType().Name +
                "' does not have cloning implemented for it. Implement ICloneable to add the support.", "value");
        }
        
		/// <summary>
		/// Concatenates the byte[] values of the named node across all response templates of a
		/// command, in response order. It returns null when there is no command or response data,
		/// when the last response is not a MessageTemplate, or when no template yields a non-null
		/// value for the node.
		/// </summary>
		public static byte[] JoinResponseData(ICommand command, string nodeId)
		{
			if (command == null || command.ResponseData == null || command.ResponseData.Count == 0 ||
				!(command.ResponseData.Last().Response is MessageTemplate))
				return null;

			List<byte> responseData = null;
			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (var rd in command.ResponseData)
			{
				var responseTemplate = rd.Response as MessageTemplate;

				// Responses that are not templates, and templates with no value for the node, are
				// skipped instead of failing the join.
				if (responseTemplate != null)
				{
					var byteArray = responseTemplate.RootNode.GetVariableNodeValueRef<byte[]>(nodeId);
					if (byteArray != null)
					{
						if (responseData == null)
							responseData = new List<byte>();
						responseData.AddRange(byteArray);
					}
				}
			}

			if (responseData == null)
				return null;

			return responseData.ToArray();
		}

	    /// <summary>
	    /// Renders bytes as text with codes below 32 as bracketed names, 127 as [DEL] and bytes
	    /// above 127 as bracketed hex: 0x02, 'A', 0x03 gives "[STX]A[ETX]". Other printable bytes,
	    /// including a literal bracket, are appended as is.
	    /// </summary>
	    public static string ToEscapedString(this IEnumerable<byte> data)
	    {
		    if (data == null) return null;

		    var str = new StringBuilder();

		    foreach (var item in data)
		    {
			    if (item < 32)
			    {
				    str.Append(EscapedSymbolBegin);
				    // Safe indexing because the branch only takes values 0 to 31, matching the 32
				    // entries of CharNames.
				    str.Append(CharNames[item]);
				    str.Append(EscapedSymbolEnd);
			    }
			    else if (item == 127)
			    {
				    str.Append(EscapedSymbolBegin);
				    str.Append("DEL");
				    str.Append(EscapedSymbolEnd);
			    }
			    else if (item > 127)
			    {
				    str.Append(EscapedSymbolBegin);
				    str.Append(item.ToHex());
				    str.Append(EscapedSymbolEnd);
			    }
			    else
				    str.Append(Convert.ToChar(item));
		    }

		    return str.ToString();
	    }

		/// <summary>
		/// Same escaping as the byte overload, applied to each char; a char above 127 is written
		/// through the char ToHex extension inside brackets.
		/// </summary>
		public static string ToEscapedString(this string source)
		{
			if (source == null) return null;

			var str = new StringBuilder();

			foreach (var c in source)
			{
				if (c < 32)
				{
					str.Append(EscapedSymbolBegin);
					str.Append(CharNames[c]);
					str.Append(EscapedSymbolEnd);
				}
				else if (c == 127)
				{
					str.Append(EscapedSymbolBegin);
					str.Append("DEL");
					str.Append(EscapedSymbolEnd);
				}
				else if (c > 127)
				{
					str.Append(EscapedSymbolBegin);
					str.Append(c.ToHex());
					str.Append(EscapedSymbolEnd);
				}
				else
					str.Append(Convert.ToChar(c));
			}

			return str.ToString();
		}

		/// <summary>
		/// Reverses ToEscapedString: "[STX]12[7F]" gives 0x02, '1', '2', 0x7F. A name is matched
		/// against CharNames first, then "DEL", then parsed as a hex byte. An opening bracket with
		/// no closing bracket anywhere after it makes the whole result null.
		/// </summary>
		public static byte[] EscapedStringToByteArray(this string str)
		{
            var list = new List<byte>();

            for (int i = 0; i < str.Length; i++)
            {
                var c = str[i];

                // Plain characters must fit in a byte; Convert.ToByte throws for any char above
                // 255.
                if (c != EscapedSymbolBegin)
                    list.Add(Convert.ToByte(c));
                else
                {
                    var indexOfEnd = str.IndexOf(EscapedSymbolEnd, i);
                    if (indexOfEnd == -1)
                        return null;

                    var sequence = str.Substring(i + 1, indexOfEnd - i - 1);
                    byte b;

                    var index = Array.IndexOf(CharNames, sequence);

                    if (index != -1)
                    {
                        list.Add((byte)index);
                    }
                    else if (sequence == "DEL")
                        list.Add((byte)127);
                    else if (byte.TryParse(sequence, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                    {
                        list.Add(b);
                    }
                    else
                    {
                        // An unrecognised sequence such as "[xyz]" or "[]" keeps the bracket as a
                        // literal byte and continues with the next character, so the text inside
                        // is decoded as plain characters.
                        list.Add(Convert.ToByte(c));
                        continue;
                    }

                    // Skips the escape; the loop increment then moves past the closing bracket.
                    i = indexOfEnd;
                }
            }

			return list.ToArray();
		}


		/// <summary>
		/// Maps a two-character entry mode code to CardEntryMode. Null and any unlisted code give
		/// Unknown instead of an error.
		/// </summary>
		public static CardEntryMode ToCardEntryMode(this string cardEntryModeCode)
		{
			switch (cardEntryModeCode)
			{
			case "05":
				{
					return CardEntryMode.ContactEmv;
				}
			case "07":
				{
					return CardEntryMode.ContactlessEmv;
				}
			case "91":
				{
					return CardEntryMode.ContactlessMsd;
				}
			case "01":
				{
					return CardEntryMode.Keyed;
				}
			case "02":
				{
					return CardEntryMode.Msr;
				}
			default:
				{
					return CardEntryMode.Unknown;
				}
			}
		}

		/// <summary>
		/// The inverse of ToCardEntryMode for the five known modes; Unknown and any other value
		/// throw ArgumentOutOfRangeException.
		/// </summary>
		public static string ToCardEntryModeCode(this CardEntryMode cardEntryMode)
		{
			switch (cardEntryMode)
			{
				case CardEntryMode.ContactEmv:
					{
						return "05";
					}
				case CardEntryMode.ContactlessEmv:
					{
						return "07";
					}
				case CardEntryMode.ContactlessMsd:
					{
						return "91";
					}
				case CardEntryMode.Keyed:
					{
						return "01";
					}
				case CardEntryMode.Msr:
					{
						return "02";
					}
				default:
					{
						throw new ArgumentOutOfRangeException("cardEntryMode", "Unknown card entry mode value");
					}
			}
		}

		/// <summary>
		/// Trims the text, then matches it case-insensitively against fixed aliases, such as
		/// "TCP/IP" or "TCPIP" and "BT", "BLE" or "Bluetooth". Null, blank and unmatched text give
		/// Unknown.
		/// </summary>
		public static ConnectionType ToConnectionType(this string connectionType)
		{
			if(connectionType == null)
				return ConnectionType.Unknown;

			connectionType = connectionType.Trim();

			if(connectionType == "")
				return ConnectionType.Unknown;

			if(connectionType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
				return ConnectionType.Serial;

			if(connectionType.Equals("TCPIP", StringComparison.OrdinalIgnoreCase) ||
				connectionType.Equals("TCP/IP", StringComparison.OrdinalIgnoreCase))
			{
				return ConnectionType.TcpIp;
			}
				
			if(connectionType.Equals("USB", StringComparison.OrdinalIgnoreCase))
				return ConnectionType.Usb;
			
			if(connectionType.Equals("Bluetooth", StringComparison.OrdinalIgnoreCase) ||
				connectionType.Equals("BLE", StringComparison.OrdinalIgnoreCase) || 
				connectionType.Equals("BT", StringComparison.OrdinalIgnoreCase))
			{
				return ConnectionType.Bluetooth;
			}

			if(connectionType.Equals("AudioJack", StringComparison.OrdinalIgnoreCase) || 
				connectionType.Equals("AJ", StringComparison.OrdinalIgnoreCase))
			{
				return ConnectionType.AudioJack;
			}

			return ConnectionType.Unknown;
		}

		/// <summary>
		/// The connection type in the request takes precedence; only when it is blank is
		/// Device/ConnectionType read from the INI. The INI value is not trimmed here, but the
		/// single-argument overload trims it before matching.
		/// </summary>
		public static Response<ConnectionType> ToConnectionType(this string requestConnectionType, IniConfig iniConfig)
		{
			string connectionType = !string.IsNullOrWhiteSpace(requestConnectionType)
				? requestConnectionType.Trim().ToLower() : null;

			if (string.IsNullOrWhiteSpace(connectionType) && iniConfig != null)
			{
				connectionType = iniConfig.GetString("Device", "ConnectionType", "");
			}

			if (string.IsNullOrWhiteSpace(connectionType))
			{
				return Response<ConnectionType>.Failure("The connection type is not set in the request or INI");
			}

		    var ct = connectionType.ToConnectionType();
			
			// The error message quotes the request value in lowercase, or the INI value as stored.
			if (ct == ConnectionType.Unknown)
				return Response<ConnectionType>.Failure("Invalid connection type '" + connectionType + "'");

			return Response<ConnectionType>.Success(ct);
		}

		/// <summary>
		/// Encodes the whole image as a BMP file in memory; ToArray copies the bytes out before the
		/// stream is disposed.
		/// </summary>
		public static byte[] ToBmpBytes(this Image image)
	    {
			using (var ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Bmp);
				return ms.ToArray();
			}
		}

	    public static Image ToImage(this byte[] imageBytes)
	    {
		    // GDI+ needs the source stream for the life of an Image loaded from a stream.
		    // The stream is therefore left open here so later use of the returned image works.
		    var ms = new MemoryStream(imageBytes);
		    return Image.FromStream(ms);
	    }

	    /// <summary>
	    /// Converts each pixel to gray with weights 0.299, 0.587 and 0.114 for R, G and B, ignoring
	    /// alpha. Pixels brighter than 127 set their bit, which selects palette entry 1. Bits are
	    /// packed eight per byte, leftmost pixel in the most significant bit.
	    /// </summary>
	    public static Bitmap ToBinaryBitmap(this Bitmap sourceBitmap)
	    {
		    const int threshold = 127;
		    var width = sourceBitmap.Width;
		    var height = sourceBitmap.Height;

			var newBitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed);

			BitmapData data = null;
		    try
		    {
			    // The new bitmap is zero-filled, so only bytes holding set bits need to differ;
			    // each byte is still written as a whole once complete.
			    data = newBitmap.LockBits(new Rectangle(0, 0, width, height),
				    ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

			    var scan0 = data.Scan0;
			    var stride = data.Stride;

			    for (int y = 0; y < height; y++)
			    {
				    int bufPos;
				    byte b = 0;
				    byte bitCnt = 0x80; // 0x0...0.1 builder, it will shift once during the cycle

				    for (int x = 0; x < width; x++)
				    {
					    var clr = sourceBitmap.GetPixel(x, y);
					    var gray = (byte) (clr.R*0.299 + clr.G*0.587 + clr.B*0.114);
					    if(gray > threshold)
						    b |= bitCnt;

					    bitCnt >>= 1;

					    // when 8 bits have been collected to the byte, flush it in the array
					    if (bitCnt == 0)
					    {
						    // Rows are addressed through the stride, which can exceed the pixel
						    // bytes per row because of row padding. At the flush, x is the last
						    // pixel of its byte, so x/8 is that byte's index: x = 7 gives byte 0.
						    bufPos = y*stride + x/8;
						    Marshal.WriteByte(scan0, bufPos, b);
						    b = 0;
						    bitCnt = 0x80;
					    }
				    }

				    // at the end of the row write the remaining bits
				    if (bitCnt != 0x80)
				    {
					    bufPos = y*stride + (width - 1)/8;
					    Marshal.WriteByte(scan0, bufPos, b);
				    }
			    }
		    }
			finally
		    {
				// Unlocking in finally releases the lock even if pixel reading throws partway
				// through.
				if (data != null)
					newBitmap.UnlockBits(data);
		    }

			return newBitmap;
		}
    }
}
