/*
 * Represents one tag-length-value item and converts it between a colon-separated text form, raw
 * bytes and a canonical hex string. The text constructor splits "prefix+id:length:format+value"
 * and validates each part. The byte constructor takes the prefix from IsEMVTag and the value
 * format from a static list of tag ids whose data is text. ValueAsHex and ValueAsByteArray turn
 * either stored format into hex or bytes, and ToString writes either the canonical or the text
 * form.
 */
using System;
using System.Collections.Generic;

namespace TaldeTo.Devices
{
    public class Tag
    {
        /// <summary>
        /// Tag ids, as uppercase hex with no leading zeros, whose byte data the byte constructor
        /// stores as text. List.Contains compares ordinally, so the letter case here must match
        /// int.ToString("X").
        /// </summary>
        private static List<string> _asciiFormatedTags;

        static Tag()
        {
            _asciiFormatedTags = new List<string>();

            // EMV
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

            // Ingenico
            _asciiFormatedTags.Add("1000");
            _asciiFormatedTags.Add("1001");
            _asciiFormatedTags.Add("1002");
            _asciiFormatedTags.Add("1003");
            _asciiFormatedTags.Add("1005");
            _asciiFormatedTags.Add("1006");
            _asciiFormatedTags.Add("1007");
            _asciiFormatedTags.Add("1008");
            _asciiFormatedTags.Add("100E");
            _asciiFormatedTags.Add("100F");
            _asciiFormatedTags.Add("1010");
            _asciiFormatedTags.Add("9000");
            _asciiFormatedTags.Add("9001");
            _asciiFormatedTags.Add("FF1D");

            _asciiFormatedTags.Add("FF1E");
            _asciiFormatedTags.Add("FF1F");
            _asciiFormatedTags.Add("FF20");
            _asciiFormatedTags.Add("FF21");
        }

        private char _tagPrefix; // T=>EMV, D=>public
        private string _tagId;
        private int _valueLength;
        private char _valueFormat; // a=>ASCII, h=>Hex
        private string _value;

        public bool IsEmv { get { if (_tagPrefix == 'T') return true; return false; } }
        public string TagId { get { return _tagId; } }
        public int ValueLength { get { return _valueLength; } }
        public bool ValueFormatIsASCII { get { if (_valueFormat == 'a') return true; return false; } }
        public string Value { get { return _value; } }
        /// <summary>
        /// For a text value, each character is cast to a byte and written as two uppercase hex
        /// digits, so "VISA" gives "56495341"; a character above 255 keeps only its low byte. A hex
        /// value is returned as stored, in whatever letter case it was given.
        /// </summary>
        public string ValueAsHex
        {
            get
            {
                // An empty ASCII value gives an empty string.
                string hexValue = string.Empty;
                if (ValueFormatIsASCII)
                {
                    for (int i = 0; i < _value.Length; i++)
                    {
                        hexValue += ((byte)_value[i]).ToString("X2");
                    }
                    return hexValue;
                }
                return _value;
            }
        }    
        /// <summary>
        /// Parses the hex two digits at a time, so "56495341" gives the four bytes 0x56 0x49 0x53
        /// 0x41. A non-hex digit makes byte.Parse throw FormatException.
        /// </summary>
        public byte[] ValueAsByteArray
        {
            get
            {
                string hex = ValueAsHex;
                byte[] arr = new byte[hex.Length / 2];
                for (int i = 0, j = 0;
                     i < arr.Length;
                     i++, j += 2)
                {
                    arr[i] = byte.Parse(hex.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                return arr;
            }
        }

        /// <summary>
        /// Parses text such as "T9F12:04:aVISA" into prefix T, id 9F12, hex length 4, format a and
        /// value VISA. A value containing ':' splits into more than three parts and is rejected as
        /// malformed.
        /// </summary>
        public Tag(string ingenicoFormatedTag)
        {
            const int PREFIX = 0;
            const int LEN_VALUE = 1;
            const int LEN_VALUE_FORMAT = 2;
            const int LEN_VALUE_VALUE = 2;

            string[] tParts = ingenicoFormatedTag.Split(':');
            if (tParts.Length != 3)
                throw new ApplicationException("Malformed tag: '"+ingenicoFormatedTag+"'");
            if ((tParts[PREFIX][0] == 'T') || (tParts[PREFIX][0]=='D'))
                _tagPrefix = ingenicoFormatedTag[0];
            else
                throw new ApplicationException("Unknown tag type: '"+ingenicoFormatedTag+"'");
            // The id is everything after the prefix letter and is not itself checked.
            _tagId = tParts[PREFIX].Substring(1);

            // The length is read as hex and kept as given. It is not compared with the value, and
            // both ToString forms print it back unchanged.
            if (false == Int32.TryParse(tParts[LEN_VALUE], System.Globalization.NumberStyles.AllowHexSpecifier, null, out _valueLength))
                throw new ApplicationException("Invalid length specifier: '"+ingenicoFormatedTag+"'");

            if((tParts[LEN_VALUE_FORMAT][0]=='a') || (tParts[LEN_VALUE_FORMAT][0]=='h'))
                _valueFormat = tParts[LEN_VALUE_FORMAT][0];
            else
                throw new ApplicationException("Unknown tag value format: '"+ingenicoFormatedTag+"'");

            // Drops the format letter; a part holding only that letter leaves an empty value.
            _value = tParts[LEN_VALUE_VALUE].Substring(1, tParts[LEN_VALUE_VALUE].Length-1);

            // Integer division makes Length / 2 * 2 equal Length only when Length is even (for
            // example, 5 / 2 * 2 = 4), so an odd count of hex digits is rejected.
            if (_valueFormat == 'h' && (Value.Length / 2 * 2 != Value.Length))
                throw new ApplicationException("Invalid value length for specified value format: '" + ingenicoFormatedTag + "'"); 
        }

        /// <summary>
        /// The id becomes uppercase hex with no padding, so 0x5F20 gives "5F20", and the length is
        /// the byte count.
        /// </summary>
        public Tag(int tagId, byte[] tagData)
        {
            // For example, 0x9F12 gets 'T' and 0x1000 gets 'D'.
            _tagPrefix = IsEMVTag(tagId) ? 'T' : 'D';
            _tagId = tagId.ToString("X");
            _valueLength = tagData.Length;
            _value = string.Empty;
            // Listed ids keep each byte as one character, so 0x56 becomes 'V'. All other ids keep
            // two uppercase hex digits per byte, so 0x56 becomes "56".
            if (_asciiFormatedTags.Contains(_tagId))
            {
                _valueFormat = 'a';
                foreach (byte b in tagData)
                    _value += (char)b;
            }
            else
            {
                _valueFormat = 'h';
                foreach (byte b in tagData)
                    _value += b.ToString("X2");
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
                    // The result is the id, then a hex length, then the hex value, for example
                    // "9F12" + "04" + "56495341". X2 is only a minimum width, so a length of 256
                    // prints as "100".
                    return _tagId + _valueLength.ToString("X2") + ValueAsHex;

                case Format.Ingenico:
                    // Rebuilds the colon-separated text the first constructor reads, with the
                    // value in its stored format.
                    return _tagPrefix + _tagId + ":" + _valueLength.ToString("X2") + ":" + _valueFormat + _value;
            }

            // Reached only for a Format value outside the two named members, such as a cast
            // integer.
            throw new ApplicationException(string.Format("Invalid format specifier '{0}'.", format));
        }

        /// <summary>
        /// Counts the significant bytes of tagId from the top down, then checks the continuation
        /// bits expected of an encoded tag of that size.
        /// </summary>
        public static bool IsEMVTag(int tagId)
        {
            int tagLength = 4;
            // A zero id counts as one byte and, since 0 & 0x1F is below 0x1F, returns true.
            if (0 == (tagId & 0xFF000000))
            {
                --tagLength;
                if (0 == (tagId & 0xFF0000))
                {
                    --tagLength;
                    if (0 == (tagId & 0xFF00))
                    {
                        --tagLength;
                    }
                }
            }

            switch (tagLength)
            {
                case 1: // 1 byte tag length
                    // The low five bits must not all be set: for 0x50, 0x50 & 0x1F = 0x10, so it
                    // passes.
                    if ((tagId & 0x1f) < 0x1f)
                        return true;
                    break;
                case 2: // 2 byte tag length
                    // The first byte must have its low five bits set, and the last byte must have
                    // its top bit clear and a nonzero number. For 0x9F12 all three hold, while
                    // 0x1000 fails because 0x1000 & 0x1F00 is 0x1000.
                    if (((tagId & 0x1f00) == 0x1f00) && ((tagId & 0x80) == 0x00) && ((tagId & 0x7f) > 0))
                        return true;
                    break;
                case 3: // 3 byte tag length
                    // The middle byte must have its top bit set and a nonzero number, and the last
                    // byte must have its top bit clear.
                    if (((tagId & 0x1f0000) == 0x1f0000) && ((tagId & 0x8000) > 0x00) && ((tagId & 0x7f00) > 0) && ((tagId & 0x80) == 0x00))
                        return true;
                    break;
                case 4: // 4 byte tag length
                    // The second byte needs its top bit set and a nonzero number, the third needs
                    // its top bit set, and the last needs its top bit clear.
                    if (((tagId & 0x1f000000) == 0x1f000000) && ((tagId & 0x800000) > 0x00) && ((tagId & 0x7f0000) > 0) && ((tagId & 0x8000) > 0x00) && ((tagId & 0x80) == 0x00))
                        return true;
                    break;
            }
            return false;
        }

        public enum Format
        {
            Canonical,
            Ingenico
        }
    }
}
