using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using DeviceFramework.BinaryParser;
using DeviceFramework.Data;

namespace DeviceFramework.CommonTypes
{
    public static partial class TlvDataExtensions
    {
        /// <summary>
        /// The tag at the offset: one byte, or more while the first byte's low five bits are all
        /// set and each next byte has its high bit set; a listed non-standard two-byte id counts
        /// as a tag as it is.
        /// </summary>
        public static byte[] GetTagIdBytes(this IReadOnlyList<byte> tlvBytes, int offset, IReadOnlyList<IReadOnlyList<byte>> nonStandardTagIds)
        {
            if (offset >= tlvBytes.Count)
                throw new ApplicationException("The TLV data ended before the tag.");
            if (nonStandardTagIds != null && offset + 1 < tlvBytes.Count)
            {
                foreach (var id in nonStandardTagIds)
                {
                    if (id.Count == 2 && tlvBytes[offset] == id[0] && tlvBytes[offset + 1] == id[1])
                        return new[] { id[0], id[1] };
                }
            }
            var end = offset + 1;
            if ((tlvBytes[offset] & 0x1F) == 0x1F)
            {
                while (end < tlvBytes.Count && (tlvBytes[end] & 0x80) != 0)
                    end++;
                end++;
            }
            if (end > tlvBytes.Count)
                throw new ApplicationException("The TLV data ended inside the tag.");
            return tlvBytes.SubArray(offset, end - offset);
        }
    }

    /// <summary>
    /// TLV lists as hex text and as the terminal's tag strings.
    /// </summary>
    public static class Tlv
    {
        public static string ToTlvString(this IEnumerable<Parameter> parameters)
        {
            if (parameters == null)
                return "";
            return parameters.Select(p => p.ToTlv()).Where(t => t != null).ToArray().ToBytes().ToHex();
        }

        /// <summary>
        /// Hex TLV text into parameters (id: the tag in hex; value: the bytes).
        /// </summary>
        public static List<Parameter> Parse(string hexTlv)
        {
            byte[] bytes;
            if (String.IsNullOrWhiteSpace(hexTlv) || !hexTlv.Trim().TryParseHex(out bytes))
                return new List<Parameter>();
            return bytes.ParseTlv().Select(t => new Parameter(t.Tag.ToHex(), t.Value)).ToList();
        }

        /// <summary>
        /// Tag strings "T&lt;tag&gt;:&lt;length&gt;:&lt;h|a&gt;&lt;value&gt;" (h: hex, a: ASCII) into parameters
        /// whose values are bytes.
        /// </summary>
        public static IEnumerable<Parameter> ParseIngenico(IEnumerable<string> tagStrings)
        {
            foreach (var tagString in tagStrings ?? new string[0])
            {
                if (String.IsNullOrEmpty(tagString) || tagString[0] != 'T')
                    continue;
                var parts = tagString.Substring(1).Split(new[] { ':' }, 3);
                if (parts.Length < 3 || parts[2].Length == 0)
                    continue;
                var text = parts[2].Substring(1);
                byte[] value;
                if (parts[2][0] == 'h' || parts[2][0] == 'H')
                {
                    if (!text.TryParseHex(out value))
                        continue;
                }
                else
                {
                    value = Encoding.ASCII.GetBytes(text);
                }
                yield return new Parameter(parts[0].ToUpperInvariant(), value);
            }
        }
    }

    /// <summary>
    /// EMV helpers.
    /// </summary>
    public static class Emv
    {
        /// <summary>
        /// The terminal's country (ISO 3166 numeric).
        /// </summary>
        public const string TerminalCountryCode = "840";

        public static bool IsApproved(TransactionResult result)
        {
            return result.IsApproved();
        }

        /// <summary>
        /// Tag 5F28 (BCD) as its three digits.
        /// </summary>
        public static string ParseCountryCode(byte[] countryCode)
        {
            var digits = countryCode.ToHex();
            if (digits.Length < 3 || !digits.All(Char.IsDigit))
                throw new FormatException("Invalid country code '" + digits + "'");
            return digits.Substring(digits.Length - 3);
        }

        /// <summary>
        /// Cash back needs a service code without a goods-and-services restriction and, for chip
        /// cards, a usage control allowing domestic or international cash back as the card's
        /// country tells.
        /// </summary>
        public static bool IsCardAllowCashback(ServiceCodeData serviceCode, string countryCode, AucData? auc, bool isMsr)
        {
            if (serviceCode != null && serviceCode.AllowedServices != AllowedServicesType.NoRestrictions)
                return false;
            if (isMsr || auc == null)
                return true;
            var domestic = countryCode == null || countryCode == TerminalCountryCode;
            return domestic ? auc.Value.DomesticCashbackAllowed : auc.Value.InternationalCashbackAllowed;
        }

        /// <summary>
        /// The TLV items inside a value, as text; none when it is not TLV.
        /// </summary>
        public static List<string> ParseByTagOrId(string tag, byte[] source)
        {
            try
            {
                return source == null ? new List<string>() : source.ParseTlv().Select(t => t.ToString()).ToList();
            }
            catch
            {
                return new List<string>();
            }
        }
    }

    /// <summary>
    /// Additional terminal capabilities (tag 9F40).
    /// </summary>
    public class AdditionalTerminalCapabilities
    {
        public bool Cash { get; private set; }
        public bool Cashback { get; private set; }

        public static AdditionalTerminalCapabilities Parse(byte[] value)
        {
            if (value == null || value.Length != 5)
                throw new FormatException("Additional terminal capabilities must be 5 bytes long");
            return new AdditionalTerminalCapabilities { Cash = (value[0] & 0x80) != 0, Cashback = (value[0] & 0x10) != 0 };
        }
    }

    /// <summary>
    /// Transaction type names of the request.
    /// </summary>
    public static class Constants
    {
        public const string TRANSACTIONTYPE_VOID = "void";
        public const string TRANSACTIONTYPE_REVERSAL = "reversal";
        public const string TRANSACTIONTYPE_FORCE = "force";
        public const string TRANSACTIONTYPE_OFFLINEFORCE = "offlineforce";
        public const string TRANSACTIONTYPE_GETTXN = "gettxn";
    }
}
