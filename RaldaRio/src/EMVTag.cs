/*
 * Holds one tag-length-value item and converts it between three shapes: colon-separated Ingenico
 * text such as "T5F2D:02:aen", a concatenated canonical hex string, and raw bytes. Parse walks a
 * canonical hex string. It finds each tag id by growing it until IsEMVTag accepts it, then builds
 * each item through the byte constructor. That constructor checks the static _asciiFormatedTags
 * list to decide whether the value is kept as text or as hex. The static constructor fills both
 * lists once, and the shown code only reads them afterwards. NonEMVCompliantTagsAsString packs the
 * listed 'D' tags into one DF7F item whose length comes from ValueLengthBEREncoded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RaldaRio
{
   // EMV Tag Aka TLV - Tag Lenght Value Formated Data
   // or search http://emvlab.org/emvguide/tlv.html
    public class EMVTag
    {
        /// <summary>
        /// Tag ids, written as uppercase hex without leading zeros, whose values the byte
        /// constructor stores as text ('a') instead of hex pairs; matching is by exact string.
        /// </summary>
        private static List<string> _asciiFormatedTags;
        /// <summary>
        /// Ids that NonEMVCompliantTagsAsString packs; every entry here also appears in
        /// _asciiFormatedTags.
        /// </summary>
        private static List<string> _nonEMVCompliantTags;
        /// <summary>
        /// Either 'T' or 'D'. It comes from the text in the string constructor or from IsEMVTag in
        /// the byte constructor.
        /// </summary>
        private char _tagPrefix;
        private string _tagId;
        /// <summary>
        /// Byte count of the value; when read from Ingenico text it is parsed as hex and not
        /// checked against the value actually given.
        /// </summary>
        private int _valueLength;
        /// <summary>
        /// 'a' means _value is text with one char per byte; 'h' means _value is hex pairs.
        /// </summary>
        private char _valueFormat;
        private string _value;

        /// <summary>Valid Canonical Tag Strings:
        /// 8302361C 
        /// 95050000001000 
        /// 9F410400000001 
        /// 5F230130
        /// 82021C08 
        /// 9F02060000000001 
        /// 5F3632415A4731323334353637383930313233343030303030303031303030303030303030303031
        /// 1636f695a732059657320706572666563742070726f6365737320736561752064616e73206c
        /// 1637e205061737361746e 
        /// 910005BE1B81BFD7
        ///
        /// Valid Ingenico Format Tag Strings:
        /// T50:1:a0
        /// T8A:2:aDA
        /// T99:2:a44
        /// T5F20:3:a420
        /// T5F2D:2:aen 
        /// T5F55:2:aCA 
        /// T5F56:3:aCAN 
        /// T9F0B:12:a1234567890123400000
        /// T9F12:15:a0123456789ACABAM-EX
        /// T9F1E:8:a70286308
        /// T9F1F:9:a010136066234663586
        /// T9F20:26:ayo es perfect proowwwwww seaw dans les buurts met een lilacbbbbbbb
        /// T1F00:3:a102
        /// T1001:3:a5E9
        /// T1002:12:a0110070420659
        /// T1003:29:a54274FF2B1AED6247E49598CA69B85898EC12B8BBE177FF0B92DE6039F7155528
        /// T1004:4:a2827
        /// T1005:3:aff
        /// T1006:1:a7
        /// T1007:6:a840000
        /// T1008:6:a1455C7EEDCE258361
        /// T100E:10:afe8b45C7EEDCE258361
        /// T100F:5:aCash
        /// T1010:11:aIR_HOST_EMV_US_AMEX_SALE_AUTH_GMR
        /// T1011:3:aCAD
        /// T1012:2:a00 
        /// T1013:5:a00224
        /// T1014:5:a0179
        /// T1016:1:a0
        /// T1017:1:a0
        /// T1018:5:a0000D
        /// T1019:1:a2
        /// T101A:1:a1 
        /// T101B:1:a5
        /// T101C:1:a2 
        /// T101D:6:a000002
        /// T101E:8:aFFFFED2287
        /// T9000:1:a0
        /// T9001:12:a3AX324451723590
        /// T9001:12:aAMEX324451723590
        /// TFF1D:8:a0000DC78C53
        /// TFF1E:6:a100000
        /// TFF1F:9:a0000000082308
        /// TFF20:24:aab4fdb5d9cb2ac69bcce1c0cb19d9f7a24dfaa3cc847f89
        /// TFF21:20:aeac7f570b2790f140be7f1ffaf18190630140d92c
    /// </summary> 
        public enum Format
        {
            /// <summary>Canonical format is used internally for processing, as well as for sending to Ingenico RBA </summary>
            Canonical,
            /// <summary>Ingenico format is used for receiving from the Ingenico interface. This format may also be used when making calls to the SDK.  The SDK translates to Canonical internally when passing tags to RBA. </summary>
            Ingenico
        }

        static EMVTag()
        {
            // Lookups use List.Contains, so they are case-sensitive. The byte constructor always
            // produces uppercase ids, but an id read from Ingenico text keeps whatever case it
            // had.
            _asciiFormatedTags = new List<string>();
            _asciiFormatedTags.Add("50");
            _asciiFormatedTags.Add("8A");
            _asciiFormatedTags.Add("99");
            _asciiFormatedTags.Add("5F20");
            _asciiFormatedTags.Add("5F2D");
            _asciiFormatedTags.Add("5F55");
            _asciiFormatedTags.Add("5F56");
            _asciiFormatedTags.Add("9F0B");
            _asciiFormatedTags.Add("9F12");
            _asciiFormatedTags.Add("9F1E");
            _asciiFormatedTags.Add("9F1F");
            _asciiFormatedTags.Add("9F20");
            _asciiFormatedTags.Add("1000");
            _asciiFormatedTags.Add("1001");
            _asciiFormatedTags.Add("1002");
            _asciiFormatedTags.Add("1003");
            _asciiFormatedTags.Add("1004");
            _asciiFormatedTags.Add("1005");
            _asciiFormatedTags.Add("1006");
            _asciiFormatedTags.Add("1007");
            _asciiFormatedTags.Add("1008");
            _asciiFormatedTags.Add("100E");
            _asciiFormatedTags.Add("100F");
            _asciiFormatedTags.Add("1010");
            _asciiFormatedTags.Add("1011");
            _asciiFormatedTags.Add("1012");
            _asciiFormatedTags.Add("1013");
            _asciiFormatedTags.Add("1014");
            _asciiFormatedTags.Add("1016");
            _asciiFormatedTags.Add("1017");
            _asciiFormatedTags.Add("1018");
            _asciiFormatedTags.Add("1019");
            _asciiFormatedTags.Add("101A");
            _asciiFormatedTags.Add("101B");
            _asciiFormatedTags.Add("101C");
            _asciiFormatedTags.Add("101D");
            _asciiFormatedTags.Add("101E");
            _asciiFormatedTags.Add("9000");
            _asciiFormatedTags.Add("9001");
            _asciiFormatedTags.Add("FF1D");
            _asciiFormatedTags.Add("FF1E");
            _asciiFormatedTags.Add("FF1F");
            _asciiFormatedTags.Add("FF20");
            _asciiFormatedTags.Add("FF21");

            _nonEMVCompliantTags = new List<string>();
            _nonEMVCompliantTags.Add("1000");
            _nonEMVCompliantTags.Add("1001");
            _nonEMVCompliantTags.Add("1002");
            _nonEMVCompliantTags.Add("1003");
            _nonEMVCompliantTags.Add("1004");
            _nonEMVCompliantTags.Add("1005");
            _nonEMVCompliantTags.Add("1006");
            _nonEMVCompliantTags.Add("1007");
            _nonEMVCompliantTags.Add("1008");
            _nonEMVCompliantTags.Add("100E");
            _nonEMVCompliantTags.Add("100F");
            _nonEMVCompliantTags.Add("1010");
            _nonEMVCompliantTags.Add("1011");
            _nonEMVCompliantTags.Add("1012");
            _nonEMVCompliantTags.Add("1013");
            _nonEMVCompliantTags.Add("1014");
            _nonEMVCompliantTags.Add("1016");
            _nonEMVCompliantTags.Add("1017");
            _nonEMVCompliantTags.Add("1018");
            _nonEMVCompliantTags.Add("1019");
            _nonEMVCompliantTags.Add("101A");
            _nonEMVCompliantTags.Add("101B");
            _nonEMVCompliantTags.Add("101C");
            _nonEMVCompliantTags.Add("101D");
            _nonEMVCompliantTags.Add("101E");
            _nonEMVCompliantTags.Add("9000");
            _nonEMVCompliantTags.Add("9001");
        }

        public bool IsEmv
        {
            get
            {
                // Only 'T' counts as EMV; tags that IsEMVTag rejects, such as 0x1001 or 0x9000,
                // get 'D' and return false here.
                if (_tagPrefix == 'T')
                    return true;

                return false;
            }
        }
        public string TagId { get { return _tagId; } }
        public int ValueLength { get { return _valueLength; } }
        /// <summary>
        /// BER form of the length: one byte below 128, otherwise a 0x8n count byte followed by the
        /// length bytes.
        /// </summary>
        public string ValueLengthEncoded { get { return ValueLengthBEREncoded(_valueLength);}}
        public bool ValueFormatIsASCII
        {
            get
            {
                if (_valueFormat == 'a')
                    return true;
                return false;
            }
        }
        public string Value { get { return _value; } }
        public string ValueAsHex
        {
            get
            {
                // Text values become the hex of each char's low byte, so "en" gives "656E"; an
                // empty text gives null, not an empty string.
                if (ValueFormatIsASCII)
                {
                    string result = null;
                    for (int i = 0; i < _value.Length; i++)
                    {
                        result += ((byte)_value[i]).ToString("X2", CultureInfo.InvariantCulture);
                    }

                    return result;
                }
                // Hex values are returned as stored, so their letter case follows the source text.
                return _value;
            }
        }
        public byte[] ValueAsByteArray
        {
            get
            {
                var hexString = this.ValueAsHex;
                // Two hex chars per byte; the even length comes from the 'h' check in the string
                // constructor or from the text conversion above.
                byte[] data = new byte[hexString.Length / 2];
                int j = 0;
                for (int i = 0; i < data.Length; ++i)
                {
                    data[i] = byte.Parse(hexString.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    j += 2;
                }
                return data;
            }
        }

        public EMVTag(string ingenicoFormatedTag)
        {
            // T9F20:26:ayo es perfect proowwwwww seaw dans les buurts met een lilacbbbbbbb
            // TFF1D:8:a0000DC78C53
            string[] tagSplit = ingenicoFormatedTag.Split(':');
            // Exactly three fields are required, so a value that itself contains ':' is rejected
            // as malformed.
            if (tagSplit.Length != 3)
            {
                throw new ApplicationException("Malformed tag: '" + ingenicoFormatedTag + "'");
            }
            // The first char of the first field must be 'T' or 'D'; it decides IsEmv.
            if (tagSplit[0][0] == 'T' || tagSplit[0][0] == 'D')
            {
                _tagPrefix = ingenicoFormatedTag[0];
            }
            else
            {
                throw new ApplicationException("Unknown tag type: '" + ingenicoFormatedTag + "'");
            }
            // The id is the rest of the first field as written, with no change of case, e.g.
            // "9F20".
            _tagId = tagSplit[0].Substring(1);
            // The length is hex, as ToString(Format.Ingenico) writes it: "26" means 38 bytes and
            // "12" means 18.
            if (!Int32.TryParse(
                                tagSplit[1],
                                NumberStyles.AllowHexSpecifier,
                                System.Globalization.NumberFormatInfo.CurrentInfo,
                                out _valueLength))
            {
                throw new ApplicationException("Invalid length specifier: '" + ingenicoFormatedTag + "'");
            }
            if (tagSplit[2][0] == 'a' || tagSplit[2][0] == 'h')
            {
                _valueFormat = tagSplit[2][0];
            }
            else
            {
                throw new ApplicationException("Unknown tag value format: '" + ingenicoFormatedTag + "'");
            }
            // Everything after the format letter is the value; an 'a' value may contain spaces.
            _value = tagSplit[2].Substring(1, tagSplit[2].Length - 1);
            // Hex values must have even length so they map to whole bytes; "hABC" throws here.
            if (_valueFormat == 'h' && ((Value.Length / 2) * 2) != Value.Length)
            {
                throw new ApplicationException("Invalid value length for specified value format: '" + ingenicoFormatedTag + "'");
            }
            return;
        }

        public EMVTag(int tagId, byte[] tagData)
        {

            // Ids that fail the ISO 7816 tag rules get 'D'. For example, 0x1001 has a second byte,
            // but the low five bits of its first byte are not all set.
            _tagPrefix = IsEMVTag(tagId) ? 'T' : 'D';
            // Uppercase hex with no padding: 0x5F2D gives "5F2D" and 0x50 gives "50". This exact
            // text is what the static lists are matched against.
            _tagId = tagId.ToString("X",CultureInfo.InvariantCulture);
            _valueLength = tagData.Length;

            if (_asciiFormatedTags.Contains(_tagId))
            {
                _valueFormat = 'a';
                foreach (byte b in tagData)
                {
                    // Each byte becomes the char with the same code, so ValueAsHex gives back the
                    // original bytes. An empty array leaves _value null in either branch.
                    _value += ((char)b).ToString();
                }
            }
            else
            {
                // Other tags keep the bytes as uppercase hex pairs, so {0x1C, 0x08} gives "1C08".
                _valueFormat = 'h';
                foreach (byte b in tagData)
                {
                    _value += b.ToString("X2", CultureInfo.InvariantCulture);
                }
            }
        }
        public override string ToString()
        {
            return ToString(Format.Canonical);
        }
        public string ToString(Format format)
        {
            switch (format)
            {
                case Format.Canonical:
                    // Canonical form is the id, then the length as at least two hex digits (not
                    // BER), then the value hex; tag 5F2D with "en" gives "5F2D02656E".
                    return this.TagId + this.ValueLength.ToString("X2", CultureInfo.InvariantCulture) + this.ValueAsHex;

                case Format.Ingenico:
                    // Mirrors the string constructor's input: prefix, id, hex length, format
                    // letter, then the stored value, e.g. "T5F2D:02:aen".
                    return this._tagPrefix + this.TagId + ":" + this.ValueLength.ToString("X2", CultureInfo.InvariantCulture) + ":" + this._valueFormat.ToString(CultureInfo.InvariantCulture) + this._value;

                default:
                    throw new ApplicationException(String.Format("Invalid format specifier '{0}'.", format));
            }
        }

        public static bool IsEMVTag(int tagId)
        {
            // Counts significant bytes by dropping leading zero bytes, so 0x9F02 counts as 2 and
            // 0x50 as 1; zero counts as one byte.
            int tagIdLen = 4;                           // Max bytes needed to represent a tag

            if ((tagId & 0xFF000000) == 0)
            {
                tagIdLen -= 1;                         // 3 bytes
                if ((tagId & 0x00FF0000) == 0)
                {
                    tagIdLen -= 1;                    // 2 bytes
                    if ((tagId & 0x0000FF00) == 0)
                    {
                        tagIdLen -= 1;               // 1 byte
                    }
                }
            }

            switch (tagIdLen)                         // EMV Tag ids are defined in ISO 7816 Annex D1-D4
            {
                // 0x50 has low bits 0x10 and is accepted; in 0x9F the low bits 0x1F announce a
                // following byte, so it is rejected as a whole tag.
                case 1:
                    // lower five bits are not all '1's, there are no more bytes
                    if ((tagId & 0x1f) != 0x1f)
                        return true;
                    return false;

                // 0x9F02 and 0xFF1D pass; 0x1001 fails because 0x10 does not have its low five
                // bits set.
                case 2:
                    // Bits 5-1 of first byte are all 1's, bit 8 of second byte is zero, bits 7-1 are not all zero
                    if ((tagId & 0x1F00) == 0x1F00 && (tagId & 0x0080) == 0 && (tagId & 0x007F) > 0)
                        return true;
                    return false;

                // A middle byte with bit 8 set means another byte follows; the last byte must have
                // bit 8 clear.
                case 3:
                    // bits 5-1 of first byte are 1's, second byte has bit 8 set and bits 7-1 not all zero, bit 8 of byte 3 is zero
                    if (((tagId & 0x1F0000) == 0x1F0000) && (tagId & 0x8000) > 0 && (tagId & 0x7F00) > 0 && (tagId & 0x0080) == 0)
                        return true;
                    return false;

                case 4:
                    // First byte has bits 5-1 all 1's, 2nd byte has bit 8 set and bits 7-1 nonzero, byte 3 has bit 8 set, byte 4 has bit 8 zero
                    if (((tagId & 0x1F000000) == 0x1F000000) && (tagId & 0x00800000) > 0 && (tagId & 0x007F0000) > 0 && (tagId & 0x8000) > 0 && (tagId & 0x0080) == 0)
                        return true;
                    return false;

                default:
                    return false;
            }
        }
        public static byte[] HexStringToByteArray(string hexString)
        {
            // Returns null for odd length and an empty array for empty input; otherwise it reads
            // two chars per byte, and any non-hex char throws from byte.Parse.
            int byteLen = hexString.Length / 2;
            if ((byteLen * 2) != hexString.Length)
                return null;
            byte[] data = new byte[hexString.Length / 2];
            if (data.Length == 0)
                return data;
            int j = 0;
            for (int i = 0; i < byteLen; ++i)
            {
                data[i] = byte.Parse(hexString.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                j += 2;
            }
            return data;
        }
        public static List<EMVTag> Parse(string emvTags)
        {
            List<EMVTag> parsedTags = new List<EMVTag>();
            // Null, empty or all-whitespace input yields an empty list.
            if (String.IsNullOrWhiteSpace(emvTags))
                return parsedTags;


            // 8302361C 
            // 95050000001000 
            // 9F410400000001 
            // 5F230130 
            // 82021C08 
            // 9F02060000000001 
            // 5F3632415A4731323334353637383930313233343030303030303031303030303030303030303031
            // 1636f695a732059657320706572666563742070726f6365737320736561752064616e73206c1637e205061737361746e 
            // 910005BE1B81BFD7
            int tagId = 0;
            int index = 0;
            // Each pass consumes one item: the tag id, one length byte, then the value bytes.
            while (index < emvTags.Length)
            {
                //Parse tag
                bool foundEmvTag = false;
                int tagLength = 2;
                // The id grows two hex chars at a time until IsEMVTag accepts it. For "9F02...",
                // "9F" is rejected and "9F02" is accepted. Input whose prefixes never pass keeps
                // growing until Substring or Int32.Parse throws.
                while (!foundEmvTag)
                {
                    tagId = Int32.Parse(emvTags.Substring(index, tagLength), System.Globalization.NumberStyles.AllowHexSpecifier);
                    if (IsEMVTag(tagId))
                        foundEmvTag = true;
                    else
                        tagLength += 2;
                }
                // Get value length
                index += tagLength;
                // Only one length byte is read; "02" means 4 hex chars of value follow.
                var hexValueLength = emvTags.Substring(index, 2);
                index += 2;
                // For now we do NOT support 3 byte lengths.
                tagLength = 2 * Int32.Parse(hexValueLength, System.Globalization.NumberStyles.AllowHexSpecifier);
                // Get data
                var hexData = emvTags.Substring(index, tagLength);
                byte[] data = new byte[tagLength / 2];
                int j = 0;
                for (int i = 0; i < data.Length; ++i)
                {
                    data[i] = byte.Parse(hexData.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    j += 2;
                }

                // The item is built through the byte constructor, so tags in _asciiFormatedTags
                // come back as text: "5F2D02656E" yields a tag with Value "en".
                parsedTags.Add(new EMVTag(tagId, data));
                index += tagLength;
            }

            return parsedTags;
        }

        public static string NonEMVCompliantTagsAsString(List<EMVTag> tagList)
        {
            // One tags data: "DF7F" + length-BER-Encoded(length of data) + data 
            // Data: TagID-ASCIICharsOfTagID-'='-ASCIICharsOfValue

            string data = "";
            bool firstTag = true;
            foreach (var tag in tagList)
            {
                // Only non-'T' tags listed in _nonEMVCompliantTags are packed; if none match, the
                // result is "DF7F00".
                if (!tag.IsEmv && _nonEMVCompliantTags.Contains(tag.TagId))
                {
                    if (firstTag)
                    {
                        firstTag = false;
                    }
                    else
                    {
                        // The separator goes between entries, never before the first one.
                        data += Constants.PIPE_HEXSTRING;
                    }
                    // The id is written as the hex of its characters, so "1006" becomes
                    // "31303036".
                    var bytes = Encoding.UTF8.GetBytes(tag.TagId);
                    foreach (byte b in bytes)
                    {
                        data += b.ToString("X2", CultureInfo.InvariantCulture);
                    }
                    data += Constants.EQUALS_HEXSTRING;
                    // Text values use the hex of their chars. Hex values are packed as their hex
                    // digits read as text, so "1A" becomes "3141".
                    if (tag.ValueFormatIsASCII)
                    {
                        data += tag.ValueAsHex;
                    }
                    else
                    {
                        foreach (byte b in Encoding.UTF8.GetBytes(tag.Value))
                        {
                            data += b.ToString("X2", CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            // The length is the byte count of the packed hex, which is half its char count, and it
            // is BER encoded.
            data = "DF7F" + ValueLengthBEREncoded(data.Length / 2) + data;
            return data;
        }

        private static string ValueLengthBEREncoded(int length)
        {
            // One byte representation if value is less than 128
            if (length < 128)
            {
                return length.ToString("X2", CultureInfo.InvariantCulture);
            }

            // From ISO 7816-4 Annex E
            string result = "";
            // For 300, the low byte 0x2C goes in first. The remainder 1 is below 256, so the count
            // byte 0x82 and then 01 are prefixed, giving "82012C". For 70000 the loop runs twice
            // and gives "83011170".
            int remainder = length;
            int value = 0;
            int len = 0;
            do
            {
                len += 1;
                value = remainder % 256;
                result = value.ToString("X2", CultureInfo.InvariantCulture) + result ;
                remainder /= 256;
                if (remainder < 256)
                {
                    len += 1;
                    // len now counts the length bytes after the count byte; bit 8 marks the long
                    // form.
                    len |= 0x80;
                    result = len.ToString("X2", CultureInfo.InvariantCulture) + remainder.ToString("X2", CultureInfo.InvariantCulture) + result ;
                }
            } while (remainder > 255);
            return result;
       }
    }
}
