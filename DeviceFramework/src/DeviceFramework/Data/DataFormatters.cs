using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using System;
using System.Globalization;
using System.Linq;

namespace DeviceFramework.Data
{
    /// <summary>
    /// Data formatters used when parsing and building bit data.
    /// </summary>
    public static class DataFormatters
    {
        /// <summary>
        /// Formatted data info.
        /// </summary>
        public struct FormatData
        {
            /// <summary>
            /// The type of format to apply (DateTime, Float, etc.).
            /// </summary>
            public string Type { get; set; }

            /// <summary>
            /// The format specification for the format.
            /// </summary>
            public string Format { get; set; }
        }

        /// <summary>
        /// Parse the specified formatted value.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <param name="format">The format used to parse.</param>
        /// <returns>If the formatting operation succeeded.</returns>
        public static ParsingResults GetValueFromFormatted(object value, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return ParsingResults.Complete(value);
            }

            var formatData = GetSplitParameter(format);
            switch (formatData.Type)
            {
                case "datetime":
                    {
                        var result = FormatToDateTime(value, formatData.Format);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Formatting Datetime value.");
                        }
                        return result;
                    }

                case "float":
                    {
                        var result = FormatFloat(value, formatData.Format, false);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Formatting Float value.");
                        }
                        return result;
                    }

                case "floattruncate":
                    {
                        var result = FloatTruncate(value, formatData.Format);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Formatting FloatTruncate value.");
                        }
                        return result;
                    }

                case "parameter":
                    {
                        var result = FormatToParameter(value, formatData.Format);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Formatting Parameter value.");
                        }
                        return result;
                    }

                default:
                    return ParsingResults.Invalid("The data format type " + formatData.Type.ToQuoted() + " is not supported.");
            }
        }

        /// <summary>
        /// Formats the parameter value for the provided parameter name and divisor.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <param name="divisor">The parameter divisor.</param>
        /// <returns>If the formatting operation succeeded.</returns>
        private static ParsingResults FormatToParameter(object value, string divisor)
        {
            var stringValue = value as string;
            if (stringValue == null)
            {
                return ParsingResults.Invalid("The value type is '" + (value != null ? value.GetType().Name : "null") + "', only string type can be formatted as a parameter.");
            }

            if (divisor == string.Empty)
            {
                return ParsingResults.Invalid("The specified parameter divisor is empty.");
            }

            var divisorIndex = stringValue.IndexOf(divisor, StringComparison.InvariantCulture);
            if (divisorIndex == -1)
            {
                var justValue = stringValue.Trim();
                if (justValue.Length == 0)
                {
                    return ParsingResults.Failed("The value is empty.");
                }
                return ParsingResults.Complete(new Parameter(justValue, null));
            }

            var valueStart1 = divisorIndex + divisor.Length;
            var id = stringValue.Substring(0, divisorIndex).Trim();
            var val = valueStart1 < stringValue.Length ? stringValue.Substring(valueStart1, stringValue.Length - valueStart1).Trim() : string.Empty;
            if (id.Length != 0)
            {
                return ParsingResults.Complete(new Parameter(id, val));
            }
            if (val.Length != 0)
            {
                return ParsingResults.Complete(new Parameter(val, null));
            }

            return ParsingResults.Failed("The divisor is present, but the id and value of the parameter is empty.");
        }

        /// <summary>
        /// Truncates the floating point value to the specified number of decimals.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <param name="format">The format specification (decimals to truncate).</param>
        /// <returns>If the formatting operation succeeded.</returns>
        private static ParsingResults FloatTruncate(object value, string format)
        {
            if (value == null)
            {
                return ParsingResults.Invalid("The provided value is null.");
            }

            if (string.IsNullOrEmpty(format))
            {
                return ParsingResults.Invalid("The provided format specification is empty.");
            }

            int decimals;
            try
            {
                // Remove all the empty spaces
                var index = format.Where(ch => ch != ' ');
                decimals = int.Parse(new string(index.ToArray()));
            }
            catch (Exception ex)
            {
                return ParsingResults.Failed("Parsing floating point count " + format.ToQuoted() + " to an integer. Error: " + ex.Message);
            }

            decimal decVal;
            if (!DataConverters.TryObjectToDecimal(value, out decVal))
            {
                return ParsingResults.Failed("Unable to format the floating point number data type '" + value.GetType().Name + "', value " + value.ToQuoted() + " to decimal.");
            }

            var factor = (decimal)Math.Pow(10, decimals);
            var integer = Math.Truncate(decVal);
            var fractional = decVal - integer;
            var result = integer + Math.Truncate(fractional * factor) / factor;
            return ParsingResults.Complete(result);
        }

        /// <summary>
        /// Formats the float point value.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <param name="format">The format specification.</param>
        /// <param name="isBuilding">Indicates if the formatting should be done the parsing or the building direction.</param>
        /// <returns>If the formatting operation succeeded.</returns>
        private static ParsingResults FormatFloat(object value, string format, bool isBuilding)
        {
            if (value == null)
            {
                return ParsingResults.Invalid("The provided value is null.");
            }

            if (string.IsNullOrEmpty(format))
            {
                return ParsingResults.Invalid("The provided format specification is empty.");
            }

            int factor;
            try
            {
                // Remove all the empty spaces
                var index = format.Where(ch => ch != ' ');
                factor = int.Parse(new string(index.ToArray()));
            }
            catch (Exception ex)
            {
                return ParsingResults.Failed("Parsing floating point index " + format.ToQuoted() + " to an integer. Error: " + ex.Message);
            }

            if (isBuilding)
            {
                factor = -factor;
            }

            decimal decVal;
            if (!DataConverters.TryObjectToDecimal(value, out decVal))
            {
                return ParsingResults.Invalid("Parsing number data type '" + value.GetType().Name + "', value " + value.ToQuoted() + " to decimal.");
            }

            try
            {
                if (factor > 0)
                {
                    var divisor = Enumerable.Range(1, factor).Aggregate(1, (current, next) => checked(current * 10));
                    return ParsingResults.Complete(decVal / divisor);
                }
                if (factor < 0)
                {
                    var multiply = Enumerable.Range(1, Math.Abs(factor)).Aggregate(1, (current, next) => checked(current * 10));
                    return ParsingResults.Complete(decVal * multiply);
                }

                return ParsingResults.Complete(decVal);
            }
            catch (OverflowException)
            {
                return ParsingResults.Failed("An overflow occurred.");
            }
            catch (Exception ex)
            {
                return ParsingResults.Failed("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Format the value to a datetime object.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <param name="format">The format specification.</param>
        /// <returns>If the formatting operation succeeded.</returns>
        private static ParsingResults FormatToDateTime(object value, string format)
        {
            if (value == null)
            {
                return ParsingResults.Invalid("The provided value is null.");
            }

            var values = value as byte[];
            if (values != null)
            {
                value = values.Aggregate(string.Empty, (current, next) => current + next.ToString());
            }

            if (value is int || value is decimal)
            {
                value = value.ToString();
            }

            var valueString = string.Empty;
            try
            {
                valueString = value as string;
                if (valueString != null)
                {
                    // See if we need to add padding (needed if the provided string is one character shorter than the format,
                    // e.g. when a leading zero was lost during a numeric conversion).
                    if (valueString.Length + 1 == format.Length)
                    {
                        valueString = "0" + valueString;
                    }

                    var dateTime = DateTime.ParseExact(valueString, format, CultureInfo.InvariantCulture);
                    return ParsingResults.Complete(dateTime);
                }
            }
            catch (Exception ex)
            {
                return ParsingResults.Failed("Parsing " + valueString.ToQuoted() + " using the formatting " + format.ToQuoted() + ". Error: " + ex.Message);
            }

            return ParsingResults.Invalid("The value type '" + value.GetType().Name + "' is not supported.");
        }

        /// <summary>
        /// Gets the value formatted to the specification.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <param name="paramName">
        /// Used for parameter notation, indicates the parameter key to  use:
        /// e.g.: param name: "param1", value: "value1", divisor: "|": param1|value1
        /// </param>
        /// <param name="format">The format specification to use.</param>
        /// <returns>If the formatting operation succeed.</returns>
        public static ParsingResults GetFormattedFromValue(object value, string paramName, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return ParsingResults.Complete(value);
            }

            var splitParameters = GetSplitParameter(format);
            switch (splitParameters.Type)
            {
                case "datetime":
                    {
                        var result = DateTimeToFormat(value, splitParameters.Format);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Datetime from value.");
                        }
                        return result;
                    }

                case "float":
                    {
                        var result = FormatFloat(value, splitParameters.Format, true);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Float from value.");
                        }
                        return result;
                    }

                case "floattruncate":
                    {
                        var result = FloatTruncate(value, splitParameters.Format);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("FloatTruncate from value.");
                        }
                        return result;
                    }

                case "parameter":
                    {
                        var result = ParameterToFormat(value, paramName, splitParameters.Format);
                        if (!result.IsComplete)
                        {
                            return result.PrependMessage("Parameter from value.");
                        }
                        return result;
                    }

                default:
                    return ParsingResults.Invalid("The data format type " + splitParameters.Type.ToQuoted() + " is not supported.");
            }
        }

        /// <summary>
        /// DateTime to the formatted value.
        /// </summary>
        /// <param name="dateTime">The datatime to format.</param>
        /// <param name="format">The format specification.</param>
        /// <returns>If the format operation succeeded.</returns>
        private static ParsingResults DateTimeToFormat(object dateTime, string format)
        {
            if (dateTime == null)
            {
                return ParsingResults.Invalid("The provided value is null.");
            }

            var originalDateTime = dateTime as DateTime?;
            if (originalDateTime == null)
            {
                return ParsingResults.Invalid("The value type is '" + dateTime.GetType().Name + "' instead of DateTime.");
            }

            if (format.Trim() == string.Empty)
            {
                return ParsingResults.Invalid("The provided format is empty.");
            }

            try
            {
                var dt = (DateTime)originalDateTime;
                return ParsingResults.Complete(dt.ToString(format, CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                return ParsingResults.Failed("Formatting of DateTime to the format " + format.ToQuoted() + ". Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Converts the parameter to its formatted representation.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <param name="paramName">The parameter name (e.g.: param1).</param>
        /// <param name="divisor">The divisor (e.g.: |).</param>
        /// <returns>If the formatting operation succeeded.</returns>
        private static ParsingResults ParameterToFormat(object value, string paramName, string divisor)
        {
            if (paramName == null)
            {
                return ParsingResults.Invalid("The provided parameter name is null.");
            }
            
            paramName = paramName.Trim();
            if(paramName == string.Empty)
            {
                return ParsingResults.Invalid("The provided parameter name is empty.");
            }

            string stringValue;
            if (value != null)
            {
                if (!DataConverters.TryObjectToString(value, out stringValue))
                {
                    return ParsingResults.Failed("Parameter value of the type '" + value.GetType().Name + "', the provided value cannot be converted to string.");
                }
                stringValue = stringValue.Trim();
            }
            else
            {
                stringValue = string.Empty;
            }

            var sb = String.Concat(paramName, divisor, stringValue);
            return ParsingResults.Complete(sb);
        }


        /// <summary>
        /// Gets the split parameter (example: "dataformat:dd-MM-yy".)
        /// </summary>
        /// <param name="format">The input format (example: "dataformat:dd-MM-yy").</param>
        /// <returns>The format data (example: "dataformat" and "dd-MM-yy").</returns>
        public static FormatData GetSplitParameter(string format)
        {
            var indexOfColon = format.IndexOf(':');
            if (indexOfColon == -1)
            {
                return new FormatData
                {
                    Type = format.Trim().ToLower(),
                    Format = string.Empty
                };
            }

            var startFormat = indexOfColon + 1;
            var result = new FormatData
            {
                Type = format.Substring(0, indexOfColon).Trim().ToLower(),
                Format = startFormat < format.Length ? format.Substring(startFormat, format.Length - startFormat) : string.Empty
            };

            return result;
        }

        /// <summary>
        /// Removes the padding from the provided byte array.
        /// </summary>
        /// <param name="data">The data for which to remove the padding byte if present.</param>
        /// <param name="paddingByte">The padding byte to remove.</param>
        /// <param name="alignValue">How to align the data.</param>
        /// <returns>The data without the padding and that is now aligned.</returns>
        public static byte[] RemovePadding(byte[] data, byte? paddingByte, Align alignValue)
        {
            if (paddingByte == null)
            {
                return data;
            }

            return (alignValue == Align.Right
                ? data.SkipWhile(bt => bt == paddingByte.Value)
                : data.Reverse().SkipWhile(bt => bt == paddingByte.Value).Reverse()).ToArray();
        }

        /// <summary>
        /// Adds padding to the provided byte array, based on the declared values.
        /// </summary>
        /// <param name="data">The data for which to add the padding.</param>
        /// <param name="paddingByte">The padding byte to use.</param>
        /// <param name="alignValue">How to align the resulting data.</param>
        /// <param name="valueSize">The data value size in bytes.</param>
        /// <param name="encoding">The data encoding.</param>
        /// <returns>The data with applied padding (aligned).</returns>
        public static ParsingResults AddPadding(byte[] data, byte? paddingByte, Align alignValue, int valueSize, DataEncodingType encoding)
        {
            if (data.Length == valueSize)
            {
                return ParsingResults.Complete(data);
            }

            if (data.Length > valueSize)
            {
                return ParsingResults.Failed("The provided data size is '" + data.Length + "' bytes, that is greater than the allowed variable size of '" + valueSize + "' bytes.");
            }

            if (paddingByte == null)
            {
                switch (encoding)
                {
                    case DataEncodingType.Ascii:
                    case DataEncodingType.Hex:
                        paddingByte = (byte)' ';
                        break;

                    case DataEncodingType.CompressedNumber:
                        paddingByte = 0xFF;
                        break;

                    case DataEncodingType.PackedBcd:
                    case DataEncodingType.Integer:
                    case DataEncodingType.IntegerBigEnd:
                    case DataEncodingType.Binary:
                        paddingByte = 0x00;
                        break;

                    default:
                        return ParsingResults.Invalid("The variable encoding '" + encoding + "' is not supported, unable to determine the padding byte.");
                }
            }

            var newData = Enumerable.Repeat(paddingByte.Value, valueSize).ToArray();
            if (alignValue == Align.Left)
            {
                Array.Copy(data, newData, data.Length);
            }
            else
            {
                Array.Copy(data, 0, newData, newData.Length - data.Length, data.Length);
            }

            return ParsingResults.Complete(newData);
        }


        /// <summary>
        /// Extension for string to format into a fixed size string.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <param name="targetSize">The size in bytes to truncate to or add padding to.</param>
        /// <param name="align">How to align the string.</param>
        /// <param name="truncateSign">What string to add if the string needs to be truncated.</param>
        /// <param name="paddingChar">What character to use for padding.</param>
        /// <returns>The truncated/padded string.</returns>
        public static string ToFixedSize(this string source, int targetSize, Align align = Align.Left, string truncateSign = ".", char paddingChar = ' ')
        {
            if (source == null || source.Length == targetSize)
            {
                return source;
            }
            if (source.Length >= targetSize)
            {
                return source.Substring(0, targetSize - truncateSign.Length) + truncateSign;
            }

            return align == Align.Left
                    ? source.PadRight(targetSize, paddingChar)
                    : source.PadLeft(targetSize, paddingChar);
        }
    }
}
