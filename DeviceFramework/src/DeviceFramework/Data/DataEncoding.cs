/*
 * Converts between raw byte arrays and typed values according to a DataEncodingType, in both
 * directions. GetDecodedValue turns bytes into a string, a number or a byte array. GetEncodedValue
 * turns a string, int, decimal or byte array into bytes by dispatching to one private helper per
 * encoding. Every outcome, including bad input, comes back as a ParsingResults rather than an
 * exception, and the dispatchers attach an encoding-specific context message via PrependMessage to
 * most results that aren't complete. The class is static and holds no state; the only piece both
 * directions share is GetEncoding, which maps a code table index to an ISO 8859 text encoding for
 * the Ascii case.
 */
using System.Globalization;
using System.Linq;
using DeviceFramework.BinaryParser;

// ReSharper disable CheckNamespace
// ReSharper disable UseStringInterpolation

namespace DeviceFramework.Data
{
    /// <summary>Provides tools for text data representation.</summary>
    public static class DataEncoding
    {
        #region Decode

        /// <summary>Dects the value from the bytes accordingly to the sprecified encoding.</summary>
        /// <param name="data">The data to extract the value.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <param name="codeTableIndex">Extract ASCII with the specified code table index.</param>
        public static ParsingResults GetDecodedValue(byte[] data, DataEncodingType dataEncoding, CodeTableIndex codeTableIndex = CodeTableIndex.Cti01Latin1WesternEuropean)
        {
            // A null array is reported as Invalid before the switch, so none of the cases below
            // need their own null check; bad content further down is reported as Failed instead.
            if (data == null)
                return ParsingResults.Invalid("The provided data to decode is null.");

            switch (dataEncoding)
            {
                case DataEncodingType.Ascii:
                    // Text is read through the code-table encoding, so bytes above 0x7F map to
                    // that ISO 8859 page's characters, or to '?' when GetEncoding fell back to
                    // plain ASCII.
                    return ParsingResults.Complete(GetEncoding(codeTableIndex).GetString(data));

                case DataEncodingType.Hex:
                    // Hex returns the bytes as a hex text string rather than as bytes.
                    return ParsingResults.Complete(data.ToHex());

                case DataEncodingType.Integer:
                {
                    // Both integer cases end in DecodeInteger, which treats the last byte of its
                    // array as the most significant; passing the bytes in their given order
                    // therefore gives a little-endian reading.
                    var resultInt = DecodeInteger(data.ToArray());
                    return resultInt.IsComplete ? resultInt : resultInt.PrependMessage("Decoding Integer.");
                }

                case DataEncodingType.IntegerBigEnd:
                {
                    // Reversing here and again inside DecodeInteger restores the original order,
                    // so the first byte becomes the most significant: {0x01, 0x02} yields 258 here
                    // but 513 under plain Integer.
                    var resultInt = DecodeInteger(data.Reverse().ToArray());
                    return resultInt.IsComplete ? resultInt : resultInt.PrependMessage("Decoding Big Endian Integer.");
                }

                case DataEncodingType.CompressedNumber:
                {
                    // Compressed number and packed BCD parsing both happen in DataConverters;
                    // these two branches differ only in the converter called and the context
                    // message added on failure.
                    var resultNumber = DataConverters.CompressedNumberToString(data);
                    return resultNumber.IsComplete ? resultNumber : resultNumber.PrependMessage("Decoding Compressed Number.");
                }

                case DataEncodingType.PackedBcd:
                {
                    var resultNumber = DataConverters.PbcdToString(data);
                    return resultNumber.IsComplete ? resultNumber : resultNumber.PrependMessage("Decoding Packed BCD Number.");
                }

                case DataEncodingType.Binary:
                    // Binary hands the array back with no conversion.
                    return ParsingResults.Complete(data);

                case DataEncodingType.Base64:
                    // The bytes are read as ASCII Base64 text, and the decoded raw bytes are
                    // returned. Malformed text produces a failed result.
                    try
                    {
                        return ParsingResults.Complete(System.Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(data)));
                    }
                    catch (System.FormatException e)
                    {
                        return ParsingResults.Failed("Decoding Base64. " + e.Message);
                    }

                default:
                    // Any DataEncodingType value not listed above, including an integer cast to
                    // the enum that matches no member, lands here as Invalid.
                    return ParsingResults.Invalid(
                        "The data encoding '" + dataEncoding + "' is not implemented. Unable to extract the data from bytes.");
            }
        }

        /// <summary>Decodes the data bytes to Integer value.</summary>
        /// <param name="data">The data to extract the value.</param>
        private static ParsingResults DecodeInteger(byte[] data)
        {
            // An empty array is a Failed result, not the value zero.
            if (data.Length is 0)
                return ParsingResults.Failed("Unable to decode integer, the provided array length is zero.");

            // One to four bytes take the uint path, five to twelve bytes take the decimal path
            // below, and anything longer is refused.
            if (data.Length <= 4)
            {
                // Reversing first makes the array's last byte the most significant. Example {0x10,
                // 0x27}: reversed to {0x27, 0x10}, the total becomes 39, then (39 << 8) + 16 =
                // 10000. With at most four bytes the shifted uint never loses bits.
                var intValue = data.Reverse().Aggregate((uint) 0, (current, next) => (current << 8) + next);
                // The conditional has a uint branch and a decimal branch; uint converts implicitly
                // to decimal, so the value passed to Complete is a decimal in both cases, e.g.
                // 0xFFFFFFFF arrives as 4294967295m.
                return ParsingResults.Complete(intValue > int.MaxValue ? intValue : (decimal) intValue);
            }

            // Twelve bytes is 96 bits, the width of decimal's integer part, so the largest
            // twelve-byte value, 2^96 - 1, equals decimal.MaxValue.
            if (data.Length <= 12)
            {
                decimal numberValue;
                try
                {
                    // Same byte order as the uint path, but multiplying by 256 in decimal
                    // arithmetic instead of shifting, since five or more bytes can exceed a uint.
                    // Decimal arithmetic throws OverflowException rather than wrapping, which the
                    // catch below turns into a Failed result.
                    numberValue = data.Reverse().Aggregate(decimal.Zero, (current, next) => current * 256 + next);
                }
                catch (System.OverflowException)
                {
                    return ParsingResults.Failed("The provided data number does not fit to decimal");
                }

                return ParsingResults.Complete(numberValue);
            }

            // Arrays longer than twelve bytes are refused; the message includes the bytes as
            // space-separated hex to identify the data.
            return ParsingResults.Failed("Unable to decode an integer value, the data size is " + data.Length +
                                         " bytes, but the maximum for an integer is 16 bytes. Data: " + data.ToHex(' '));
        }

        #endregion

        #region Encode

        /// <summary>Get encoded data from the value object according to the specified encoding.</summary>
        /// <param name="value">The value to be encoded.</param>
        /// <param name="dataEncoding">The encoding type.</param>
        /// <param name="codeTableIndex">The Latin code table index. Only the latin ISO-8859-X available with the default framework.</param>
        /// <returns>The encoded data to be stored in the block.</returns>
        public static ParsingResults GetEncodedValue(object value, DataEncodingType dataEncoding, CodeTableIndex codeTableIndex = CodeTableIndex.Cti01Latin1WesternEuropean)
        {
            // Null is refused up front as Invalid, and the helpers below are called only from this
            // switch, so they always receive a non-null value.
            if (value == null)
                return ParsingResults.Invalid("The provided value to encode is null.");

            switch (dataEncoding)
            {
                // Ascii and Hex return their helper's result as is, without the extra context
                // message the other cases add on failure.
                case DataEncodingType.Ascii:
                    return GetEncodedAscii(value, codeTableIndex);

                case DataEncodingType.Hex:
                    return GetEncodedHex(value);

                case DataEncodingType.IntegerBigEnd:
                {
                    // The flag is passed through to DataConverters; the Integer case below uses
                    // the same helper with false.
                    var resultBytes = GetEncodedInteger(value, true);
                    return resultBytes.IsComplete ? resultBytes : resultBytes.PrependMessage("Encoding Big-Endian Integer.");
                }

                case DataEncodingType.Integer:
                {
                    var resultBytes = GetEncodedInteger(value, false);
                    return resultBytes.IsComplete ? resultBytes : resultBytes.PrependMessage("Encoding Integer.");
                }

                case DataEncodingType.CompressedNumber:
                {
                    var resultBytes = GetEncodedCompressedNumber(value);
                    return resultBytes.IsComplete ? resultBytes : resultBytes.PrependMessage("Encoding Compressed Number.");
                }

                case DataEncodingType.PackedBcd:
                {
                    var resultBytes = GetEncodedPackedBcd(value);
                    return resultBytes.IsComplete ? resultBytes : resultBytes.PrependMessage("Encoding Packed BCD.");
                }

                case DataEncodingType.Binary:
                {
                    var resultBytes = GetEncodedBinary(value);
                    return resultBytes.IsComplete ? resultBytes : resultBytes.PrependMessage("Encoding Binary.");
                }

                case DataEncodingType.Base64:
                {
                    var resultBytes = GetEncodedBase64(value);
                    return resultBytes.IsComplete ? resultBytes : resultBytes.PrependMessage("Encoding Base64.");
                }

                default:
                    return ParsingResults.Invalid(
                        "The data encoding '" + dataEncoding + "' is not implemented. Unable to extract the data from bytes.");
            }
        }

        /// <summary>Encodes the value to an ASCII data accordingly to the specified code table.</summary>
        /// <param name="value">The value to be encoded.</param>
        /// <param name="codeTableIndex">The code table index from ISO 8859-X.</param>
        private static ParsingResults GetEncodedAscii(object value, CodeTableIndex codeTableIndex)
        {
            try
            {
                if (value is string @string)
                    return ParsingResults.Complete(GetEncoding(codeTableIndex).GetBytes(@string));

                // Only int, decimal and byte are turned into their text form first; ToString() is
                // called without a culture, so a decimal such as 1.5 is written with the current
                // culture's decimal separator. Other numeric types such as long or double fall
                // through to the failure below.
                if (value is int || value is decimal || value is byte)
                    return ParsingResults.Complete(GetEncoding(codeTableIndex).GetBytes(value.ToString()));

                // Unsupported types give Failed here, whereas the Binary, Packed BCD and
                // Compressed Number helpers report them as Invalid.
                return ParsingResults.Failed("ASCII encoding, can't convert the value of the type '" + (value != null ? value.GetType().Name : "null") +
                                             "' to byte[], the type is not supported.");
            }
            catch (System.Exception e)
            {
                return ParsingResults.Failed("ASCII encoding, conversion to byte[] failed. Error: " + e.Message);
            }
        }

        /// <summary>Get the HEX encoded parameter value.</summary>
        private static ParsingResults GetEncodedHex(object value)
        {
            try
            {
                byte[] outValue;
                if (value is int intValue)
                {
                    // "X2" writes uppercase hex with at least two digits, so 10 becomes "0A", 255
                    // "FF" and 4096 "1000"; a negative int is written in two's complement, -1
                    // giving "FFFFFFFF". The result is the ASCII bytes of that text, not the raw
                    // number.
                    outValue = System.Text.Encoding.ASCII.GetBytes(intValue.ToString("X2"));
                }
                else if (value is decimal decValue)
                {
                    // Decimals go through DataConverters and only an IsError result stops here;
                    // the string in Data is then cast and stored as ASCII hex text.
                    var resultConversion = DataConverters.DecimalToHexString(decValue);

                    if (resultConversion.IsError)
                        return resultConversion.PrependMessage("Encoding HEX from Decimal.");

                    outValue = System.Text.Encoding.ASCII.GetBytes((string)resultConversion.Data);
                }
                else if (value is string stringValue)
                {
                    // A string is taken as hex text already and copied to ASCII bytes as it
                    // stands; this method does not check that its characters are hex digits.
                    outValue = System.Text.Encoding.ASCII.GetBytes(stringValue);
                }
                else if (value is byte[] bytes)
                {
                    // A byte array is first rendered as hex text by ToHex, the same call the Hex
                    // decoding path uses, then stored as the ASCII bytes of that text, so two
                    // bytes become four.
                    outValue = System.Text.Encoding.ASCII.GetBytes(bytes.ToHex());
                }
                else
                {
                    return ParsingResults.Failed("HEX encoding, can't convert the value of the type '" + (value != null ? value.GetType().Name : "null") + "' to byte[], the type is not supported.");
                }

                return ParsingResults.Complete(outValue);
            }
            catch (System.Exception e)
            {
                return ParsingResults.Failed("HEX encoding, conversion to byte[] failed. Error: " + e.Message);
            }
        }

        /// <summary>Get the Binary encoded parameter value.</summary>
        private static ParsingResults GetEncodedBinary(object value)
        {
            switch (value)
            {
                case int intValue:
                    // Binary accepts only non-negative numbers; negative int and decimal values
                    // are refused before any conversion.
                    if(intValue < 0)
                        return ParsingResults.Failed("from int, negative numbers is not supported.");

                    // Passing false gives the same bytes as the little-endian Integer encoding of
                    // the same non-negative int.
                    var resultFromInt = DataConverters.IntToBytes(intValue, false);
                    return resultFromInt.IsComplete ? resultFromInt : resultFromInt.PrependMessage("from int.");
                
                case decimal decValue:
                    if (decValue < decimal.Zero)
                        return ParsingResults.Failed("from decimal, negative numbers is not supported.");

                    var resultFromDec = DataConverters.DecimalToBytes(decValue, false);
                    return resultFromDec.IsComplete ? resultFromDec : resultFromDec.PrependMessage("from decimal.");
                
                case string stringValue:
                    // Strings are stored as plain ASCII bytes; unlike the Ascii encoding, no code
                    // table applies, so characters outside ASCII become '?'.
                    return ParsingResults.Complete(System.Text.Encoding.ASCII.GetBytes(stringValue));
                
                // A byte array is already binary and is passed to Complete as the same object.
                case byte[] _:
                    return ParsingResults.Complete(value);
                
                default:
                    return ParsingResults.Invalid("the value type '" + (value != null ? value.GetType().Name : "null") + "' is not supported.");
            }
        }

        /// <summary>Get the Packed BCD encoded parameter value.</summary>
        private static ParsingResults GetEncodedPackedBcd(object value)
        {
            switch (value)
            {
                case string stringValue:
                {
                    // The parse only validates the text and its sign; NumberStyles.Number with the
                    // invariant culture accepts forms such as " 1,234.5 ". The original string,
                    // not the parsed decimal, is what reaches StringToPackedBcd, so that converter
                    // sees the text exactly as given.
                    if (!decimal.TryParse(stringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var numberDecimal))
                        return ParsingResults.Failed("from string, the value "  + stringValue.ToQuoted() + " cannot be parsed to decimal.");

                    if (numberDecimal < decimal.Zero)
                        return ParsingResults.Failed("from string, negative numbers is not supported.");

                    var resultFromString = DataConverters.StringToPackedBcd(stringValue);

                    return resultFromString.IsComplete ? resultFromString : resultFromString.PrependMessage("from string.");
                }                

                case int intValue:
                {
                    if (intValue < 0)
                        return ParsingResults.Failed("from int, negative numbers is not supported.");

                    // A non-negative int's default ToString gives plain decimal digits, which are
                    // handed to the same converter as strings.
                    var resultFromInt = DataConverters.StringToPackedBcd(value.ToString());

                    return resultFromInt.IsComplete ? resultFromInt : resultFromInt.PrependMessage("from int.");
                }

                case decimal decValue:
                {
                    if (decValue < decimal.Zero)
                        return ParsingResults.Failed("from decimal, negative numbers is not supported.");

                    // The fraction is dropped toward zero before conversion, so 12.9m is sent as
                    // "12"; the invariant culture is used to produce that text.
                    var resultFromDec = DataConverters.StringToPackedBcd(System.Math.Truncate(decValue).ToString(CultureInfo.InvariantCulture));

                    return resultFromDec.IsComplete ? resultFromDec : resultFromDec.PrependMessage("from decimal.");
                }

                default:
                    return ParsingResults.Invalid("the value type '" + (value != null ? value.GetType().Name : "null") + "' is not supported.");
            }
        }

        /// <summary>Get the Compressed Number encoded parameter value.</summary>
        private static ParsingResults GetEncodedCompressedNumber(object value)
        {
            switch (value)
            {
                case string stringValue:
                {
                    // Same validation pattern as packed BCD: parsing only checks the text and its
                    // sign, and the original string is handed to StringToCompressedNumber.
                    if (!decimal.TryParse(stringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var numberDecimal))
                        return ParsingResults.Failed("from string, parsing string "  + stringValue.ToQuoted() + " to a decimal failed.");

                    if (numberDecimal < decimal.Zero)
                        return ParsingResults.Failed("from string, negative numbers is not supported.");

                    var resultFromString = DataConverters.StringToCompressedNumber(stringValue);

                    return resultFromString.IsComplete ? resultFromString : resultFromString.PrependMessage("from string.");
                }

                case int intValue:
                {
                    if (intValue < 0)
                        return ParsingResults.Failed("from int, negative numbers is not supported.");

                    var resultFromInt = DataConverters.StringToCompressedNumber(value.ToString());

                    return resultFromInt.IsComplete ? resultFromInt : resultFromInt.PrependMessage("from int.");
                }

                case decimal decValue:
                {
                    if (decValue < decimal.Zero)
                        return ParsingResults.Failed("from decimal, negative numbers is not supported.");

                    // As in the packed BCD helper, the decimal is truncated to its integer part
                    // first, so 7.99m is encoded from "7".
                    var resultFromDec = DataConverters.StringToCompressedNumber(System.Math.Truncate(decValue).ToString(CultureInfo.InvariantCulture));

                    return resultFromDec.IsComplete ? resultFromDec : resultFromDec.PrependMessage("from decimal.");
                }

                default:
                    return ParsingResults.Invalid("the value type '" + (value != null ? value.GetType().Name : "null") + "' is not supported.");
            }
        }

        /// <summary>Get the Integer encoded parameter value.</summary>
        private static ParsingResults GetEncodedInteger(object value, bool isBigEndian)
        {
            switch (value)
            {
                case int intValue:
                {
                    // Unlike the Binary, Packed BCD and Compressed Number helpers, int and decimal
                    // are not checked for sign here; the outcome for a negative value is decided
                    // by DataConverters.
                    var resultFromInt = DataConverters.IntToBytes(intValue, isBigEndian);
                    return resultFromInt.IsComplete ? resultFromInt : resultFromInt.PrependMessage("Encoding Integer from int.");
                    
                }
                case decimal decValue:
                {
                    var resultFromDec = DataConverters.DecimalToBytes(decValue, isBigEndian);
                    return resultFromDec.IsComplete ? resultFromDec : resultFromDec.PrependMessage("Encoding Integer from decimal.");
                }

                case string stringValue:
                {
                    // Strings must parse to a non-negative decimal, and a parse failure and a
                    // negative value share one message. Here the parsed number, not the text, is
                    // converted, so "1,000" and "1000" give the same bytes.
                    if (!decimal.TryParse(stringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var numberDecimal) || numberDecimal < decimal.Zero)
                        return ParsingResults.Failed("The string value " + value.ToQuoted()+ " cannot be parsed to a positive decimal.");    

                    var resultFromString = DataConverters.DecimalToBytes(numberDecimal, isBigEndian);
                    
                    if(resultFromString.IsError)
                        return resultFromString.PrependMessage("Encoding Integer from string.");
                    
                    // A successful conversion is rebuilt with ParsingResults.Complete from the
                    // converter's Data.
                    return ParsingResults.Complete(resultFromString.Data);
                }

                default:
                    // This default also covers null, though GetEncodedValue already refuses null
                    // before calling here.
                    return ParsingResults.Invalid(value != null ? "The type '" + value.GetType().Name + "' is not supported." : "The provided value is null.");
            }
        }

        /// <summary>Encodes the parameter value as a Base64 encoded string.</summary>
        private static ParsingResults GetEncodedBase64(object valueObj)
        {
            try
            {
                // Each branch produces the ASCII bytes of Base64 text, not raw bytes; for instance
                // the string "AB" becomes bytes 0x41 0x42, then the text "QUI=", stored as four
                // bytes.
                if (valueObj is byte[] valueArray)
                    return ParsingResults.Complete(System.Text.Encoding.ASCII.GetBytes(System.Convert.ToBase64String(valueArray)));

                // The string is converted with plain ASCII, not the code table, so its non-ASCII
                // characters turn into '?' before Base64 encoding.
                if (valueObj is string valueString)
                    return ParsingResults.Complete(System.Text.Encoding.ASCII.GetBytes(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(valueString))));

                if (valueObj is int valueInt)
                {
                    // Numbers are converted big-endian before Base64, unlike Binary, which uses
                    // the little-endian conversion for an int.
                    var resultFromInt = DataConverters.IntToBytes(valueInt, true);
                    return resultFromInt.IsComplete ? ParsingResults.Complete(System.Text.Encoding.ASCII.GetBytes(
                        System.Convert.ToBase64String((byte[]) resultFromInt.Data))) : resultFromInt.PrependMessage("Encoding integer to bytes failed.");
                }

                if (valueObj is decimal valueDec)
                {
                    var resultFromDec = DataConverters.DecimalToBytes(valueDec, true);
                    return resultFromDec.IsComplete ? ParsingResults.Complete(System.Text.Encoding.ASCII.GetBytes(
                        System.Convert.ToBase64String((byte[]) resultFromDec.Data))) : resultFromDec.PrependMessage("Encoding decimal to bytes failed.");
                }

                return ParsingResults.Failed("Base64 encoding, can't convert the value of the type '" + (valueObj != null ? valueObj.GetType().Name : "null") +
                                             "' to byte[], the type is not supported.");
            }
            catch (System.Exception e)
            {
                return ParsingResults.Failed("Base64 encoding, conversion to byte[] failed. Error: " + e.Message);
            }
        }

        #endregion

        #region Utility

        /// <summary>Gets the ASCII Code Table encoding.</summary>
        /// <param name="codeTableIndex">The code table index for gets the encoding.</param>
        /// <remarks>Associates the specified code table index to an ISO 8859-X encoding.</remarks>
        private static System.Text.Encoding GetEncoding(CodeTableIndex codeTableIndex)
        {
            try
            {
                // The enum's numeric value becomes the suffix of the encoding name, so a member
                // whose value is 2 looks up "ISO-8859-2".
                var codeTableIndexString = "ISO-8859-" + (int) codeTableIndex;
                return System.Text.Encoding.GetEncoding(codeTableIndexString);
            }
            catch (System.Exception)
            {
                // Any lookup failure, such as a name the runtime does not provide, falls back to
                // 7-bit ASCII, so Ascii decoding and encoding still proceed, with characters
                // outside ASCII replaced by '?'.
                return System.Text.Encoding.ASCII;
            }
        }

        #endregion
    }
}
