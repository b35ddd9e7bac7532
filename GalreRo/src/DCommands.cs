/*
 * Builds and sends a family of "D"-numbered terminal commands. Each command is a three-letter
 * ASCII tag such as "D14" followed by a fixed-size or length-prefixed body. The scratch helpers
 * turn strings, hex text, shorts and ints into byte runs and read them back. Each Append/Merge
 * helper writes at a position and returns the next free index, so a Format method sizes its array
 * once and chains the helpers through one ptr variable. Each Send_ method passes its Format result
 * to Send_Data_Then_Handle_Error, which maps the reply to an error code. setupParms must run
 * before any Send_ call, because the DLL helper properties all read through x.
 */
using System;
using System.Linq;

namespace GalreRo
{
    public class DCommands
    {

        /// <summary>
        /// ASCII control characters 0x1C, 0x1D and 0x1E (file, group and record separator). FS and
        /// GS delimit fields in the D26, D30 and D32 bodies.
        /// </summary>
        public const byte FS = 0x1C;
        public const byte GS = 0x1D;
        public const byte RS = 0x1E;

        /// <summary>
        /// Holds the object passed to setupParms. The sph, mbase, mglobals and dll properties read
        /// from it on every access, so it must be set before any Send_ method runs.
        /// </summary>
        HALInterface.SU x;

        #region scratch
        /// <summary>
        /// Returns the first three characters of command as bytes, one byte per char, with the cast
        /// dropping each char's high bits. command must have at least three characters. The
        /// commands built on this carry no big-endian length field.
        /// </summary>
        private byte[] CreateHeader(string command)
        {
            byte[] header = new byte[3];

            char[] ca = command.ToCharArray();
            header[0] = (byte)ca[0];
            header[1] = (byte)ca[1];
            header[2] = (byte)ca[2];
            return header;
        }

        /// <summary>
        /// Builds the three-byte tag followed by the body length as a big-endian 16-bit value, five
        /// bytes in all. For a 402-byte body (0x0192) the bytes are the tag, then 0x01, 0x92.
        /// </summary>
        private byte[] CreateHeaderWithLength(string command, int datalength)
        {
            byte[] header = new byte[5];

            char[] ca = command.ToCharArray();
            header[0] = (byte)ca[0];
            header[1] = (byte)ca[1];
            header[2] = (byte)ca[2];

            // Masking with 0xFF00 and 0x00FF keeps only the low 16 bits. A length of 70000
            // (0x11170) would be written as 0x11, 0x70.
            byte hiByte = (byte)((datalength & 0xFF00) >> 8);
            byte loByte = (byte)(datalength & 0x00FF);

            header[3] = hiByte;
            header[4] = loByte;

            return header;
        }


        /// <summary>
        /// Rewrites bytes 3 and 4 of a message built by CreateHeaderWithLength with a new
        /// big-endian length. This is for bodies that grow after the header was made. The array
        /// must be at least five bytes long.
        /// </summary>
        private void UpdateHeaderLength(byte[] DataToSend, int datalength)
        {
            byte hiByte = (byte)((datalength & 0xFF00) >> 8);
            byte loByte = (byte)(datalength & 0x00FF);

            DataToSend[3] = hiByte;
            DataToSend[4] = loByte;
        }

        /// <summary>
        /// Writes the string length as three ASCII digits, then each character as one byte, and
        /// returns the index after the last byte. For "ABC" at start 5 it writes
        /// '0','0','3','A','B','C' into indexes 5 to 10 and returns 11. The caller must have sized
        /// DataToSend for 3 + str.Length bytes from start.
        /// </summary>
        public int AppendAsciiString_PrefixWithAsciiLength(string str, byte[] DataToSend, int start)
        {
            char[] ca = str.Length.ToString("000").ToCharArray();
            DataToSend[start++] = (byte)ca[0];
            DataToSend[start++] = (byte)ca[1];
            DataToSend[start++] = (byte)ca[2];

            ca = str.ToCharArray();
            for (int x = 0; x < str.Length; x++)
                DataToSend[start++] = (byte)ca[x];

            return start;
        }

        /// <summary>
        /// Uses the same three-digit prefix, but it counts bytes rather than characters, because
        /// str is hex text with two characters per byte. "0A1B" writes '0','0','2', 0x0A, 0x1B and
        /// returns start + 5. An odd trailing character makes Substring throw, and a non-hex pair
        /// makes Int32.Parse throw.
        /// </summary>
        public int AppendHexString_PrefixWithAsciiLength(string str, byte[] DataToSend, int start)
        {
            int len = (str.Length / 2);
            char[] ca = len.ToString("000").ToCharArray();
            DataToSend[start++] = (byte)ca[0];
            DataToSend[start++] = (byte)ca[1];
            DataToSend[start++] = (byte)ca[2];

            for (int x = 0; x < str.Length; x += 2)
            {
                string byteValue = str.Substring(x, 2);
                // Each pair parses to a value from 0 to 255, and the trip through Convert.ToChar
                // and Convert.ToByte keeps that value as the byte.
                DataToSend[start++] = Convert.ToByte(Convert.ToChar(Int32.Parse(byteValue, System.Globalization.NumberStyles.AllowHexSpecifier)));
            }

            return start;
        }

        /// <summary>
        /// Turns hex pairs into raw bytes with no length prefix. FormatD11 uses it for the 20-byte
        /// checksum, whose size is fixed.
        /// </summary>
        public int AppendHexString_PrefixWithNoAsciiLength(string str, byte[] DataToSend, int start)
        {
            for (int x = 0; x < str.Length; x += 2)
            {
                string byteValue = str.Substring(x, 2);
                DataToSend[start++] = Convert.ToByte(Convert.ToChar(Int32.Parse(byteValue, System.Globalization.NumberStyles.AllowHexSpecifier)));
            }

            return start;
        }

        
        /// <summary>
        /// Copies all of giver into receiver starting at startat and returns the index just past
        /// it, which lets the Format methods chain calls through ptr. receiver must have room for
        /// giver.Length bytes from startat, or the indexer throws.
        /// </summary>
        public int MergeByteArrays(byte[] receiver, int startat, byte[] giver)
        {
            for (int x = 0; x < giver.Length; x++)
                receiver[startat + x] = giver[x];

            return startat + giver.Length;
        }

        /// <summary>
        /// Single-byte form of MergeByteArrays, used for the FS and GS separators.
        /// </summary>
        public int MergeByte(byte[] receiver, int startat, byte giver)
        {
            receiver[startat] = giver;
            return startat + 1;
        }



        /// <summary>
        /// Stores the value little-endian, low byte first, so 0x1234 becomes 0x34, 0x12. The shorts
        /// and ints inside the D13, D14, D15, D22 and D23 bodies go through this or int2ByteArray.
        /// The length written by CreateHeaderWithLength is big-endian instead.
        /// </summary>
        public byte[] short2ByteArray(short x)
        {
            byte[] answer = new byte[2];
            byte hiByte = (byte)((x & 0xFF00) >> 8);
            byte loByte = (byte)(x & 0x00FF);

            answer[0] = loByte;
            answer[1] = hiByte;
            return answer;
        }

        /// <summary>
        /// Reads the two bytes at start with BitConverter, which follows the machine's byte order;
        /// on a little-endian machine this reverses short2ByteArray. When start is not below
        /// ba.Length the result is 0, so ParseD14 gets zero for shorts past the end of a short
        /// message.
        /// </summary>
        public short ByteArray2short(byte[] ba, int start)
        {
            byte[] work = new byte[2];
            short answer = 0;

            if (ba.Length > start)
            {
                work[0] = ba[start + 0];
                work[1] = ba[start + 1];
                answer = BitConverter.ToInt16(work, 0);
            }
            return answer;
        }

        /// <summary>
        /// Splits x into 16-bit halves and then into bytes, and stores them low byte first:
        /// 0x01020304 becomes 0x04, 0x03, 0x02, 0x01.
        /// </summary>
        public byte[] int2ByteArray(int x)
        {
            byte[] answer = new byte[4];

            uint hiInt = (uint)((x & 0xFFFF0000) >> 16);
            uint loInt = (uint)(x & 0x0000FFFF);

            byte hibytehi = (byte)((hiInt & 0xFF00) >> 8);
            byte hibytelo = (byte)(hiInt & 0x00FF);
            byte lobytehi = (byte)((loInt & 0xFF00) >> 8);
            byte lobytelo = (byte)(loInt & 0x00FF);

            answer[0] = lobytelo;
            answer[1] = lobytehi;
            answer[2] = hibytelo;
            answer[3] = hibytehi;
            return answer;
        }

        /// <summary>
        /// Four-byte counterpart of ByteArray2short. It reads with BitConverter in machine byte
        /// order and returns 0 when the guard on start fails.
        /// </summary>
        public int ByteArray2int(byte[] ba, int start)
        {
            byte[] work = new byte[4];
            int answer = 0;

            if (ba.Length > (start + 2))
            {
                work[0] = ba[start + 0];
                work[1] = ba[start + 1];
                work[2] = ba[start + 2];
                work[3] = ba[start + 3];
                answer = BitConverter.ToInt32(work, 0);
            }
            return answer;
        }

        /// <summary>
        /// Scales by 100 and truncates toward zero, turning an amount with two implied decimals
        /// into whole digits: 15.5 gives "1550". The float overload adds no padding.
        /// </summary>
        public string Imply2DecimalPlacess(float f)
        {
            int fInt = (int)(f * 100);

            return fInt.ToString();
        }
        /// <summary>
        /// Truncates the same way, but pads to at least three digits, so 0.05 gives "005" and 12.34
        /// gives "1234".
        /// </summary>
        public string Imply2DecimalPlacess(decimal d)
        {
            int fInt = (int)(d * 100);
            return fInt.ToString("000");
        }

        /// <summary>
        /// Copies one byte per character, with the cast dropping the high bits. The result is
        /// exactly s.Length bytes, and callers reserve that many, for example two for a value
        /// formatted "00".
        /// </summary>
        public byte[] AsciiStr2ByteArray(string s)
        {
            byte[] answer = new byte[s.Length];
            char[] ca = s.ToCharArray();
            for (int x = 0; x < s.Length; x++)
            {
                answer[x] = (byte)ca[x];
            }
            return answer;
        }
        /// <summary>
        /// Builds a fixed-width text field. null becomes empty, trailing whitespace is trimmed,
        /// characters beyond length are dropped, and the rest is filled with 0x00. "AB " with
        /// length 4 gives 0x41, 0x42, 0x00, 0x00. The result is always exactly length bytes, which
        /// keeps the fixed layouts at their declared sizes.
        /// </summary>
        public byte[] AsciiStr2ByteArray_ZeroPadRight(string s, int length)
        {
            if (s == null)
                s = "";
            s = s.TrimEnd();
            byte[] answer = new byte[length];
            for (int x = 0; x < length; x++)
            {
                answer[x] = 0x00;
            }
            char[] ca = s.ToCharArray();
            for (int x = 0; x < length; x++)
            {
                if (x < s.Length)
                    answer[x] = (byte)ca[x];
            }
            return answer;
        }

        /// <summary>
        /// Converts hex text to bytes. With length 0 the array is half the text length; otherwise
        /// it is length bytes, and any bytes not written stay 0x00.
        /// </summary>
        public byte[] HexStr2ByteArray(string hex, int length = 0)
        {
            byte[] answer;
            if (length == 0)
                answer = new byte[hex.Length / 2];
            else
                answer = new byte[length];

            for (int x = 0; x < answer.Length; x++)
            {
                answer[x] = 0x00;
            }
            int answerPointer = 0;
            for (int x = 0; x < hex.Length; x += 2)
            {
                string byteValue = hex.Substring(x, 2);
                // A pair that is all whitespace is read as zero, so "  0A" gives 0x00, 0x0A.
                if (string.IsNullOrWhiteSpace(byteValue))
                    byteValue = "0";
                answer[answerPointer++] = System.Convert.ToByte(Convert.ToChar(Int32.Parse(byteValue, System.Globalization.NumberStyles.AllowHexSpecifier)));
            }
            return answer;
        }

        /// <summary>
        /// Left-pads s with ASCII '0' to length and copies it, so "75" with length 6 gives the
        /// bytes of "000075". s must be no longer than length, because PadLeft never shortens and
        /// the copy would then run past the array.
        /// </summary>
        public byte[] AsciiStr2ByteArray_PadLeftAsciiZero(string s, int length)
        {
            byte[] answer = new byte[length];

            string ns = s.PadLeft(length, '0');
            char[] ca = ns.ToCharArray();
            for (int x = 0; x < ns.Length; x++)
            {
                answer[x] = (byte)ca[x];
            }
            return answer;
        }

        /// <summary>
        /// Recognises a tag of 'D' (0x44) followed by two ASCII digits and returns its number:
        /// "D14" gives 14, "D07" gives 7. Any other start, or fewer than three bytes, gives -1.
        /// </summary>
        public int ByteArray2DCommandNumber(byte[] ba)
        {
            int answer = -1;
            if (ba.Length > 2)
            {
                if (ba[0] == 0x44)
                {
                    if ((ba[1] > 0x2F) && (ba[1] < 0x3A))
                    {
                        if ((ba[2] > 0x2F) && (ba[2] < 0x3A))
                        {
                            answer = ((ba[1] - 0x30) * 10) + (ba[2] - 0x30);
                        }
                    }
                }
            }
            return answer;
        }

        public string Byte2HexString(byte b)
        {
            return b.ToString("X2");
        }

        /// <summary>
        /// Formats each byte as two uppercase hex digits in angle brackets, so { 0x0A, 0xFF } gives
        /// "&lt;0A&gt;&lt;FF&gt;". An empty array gives "".
        /// </summary>
        public string ByteArrayAsString(byte[] ba)
        {
            string answer = "";
            if (ba.Length > 0)
            {
                foreach (byte b in ba)
                    answer += ("<" + Byte2HexString(b) + ">");
            }
            return answer;
        }

        /// <summary>
        /// Appends two uppercase hex digits per byte, so bytes 0x01, 0x92 read at start 3 with len
        /// 2 give "0192" and return 5.
        /// </summary>
        public int ByteArraySegment2Hex(byte[] ba, int start, int len, out string result)
        {
            result = "";
            // A segment that ends exactly at the last byte is still read. One that runs past the
            // end yields an empty string. The returned position advances by len either way.
            if (ba.Length >= (start + len))
            {
                for (int x = start; x < start + len; x++)
                    result += Byte2HexString(ba[x]);
            }
            return start + len;
        }

        /// <summary>
        /// Like the hex version, a segment running past the array end yields an empty string while
        /// the position still advances.
        /// </summary>
        public int ByteArraySegment2Ascii(byte[] ba, int start, int len, out string result)
        {
            result = "";
            if (ba.Length >= (start + len))
            {
                for (int x = start; x < start + len; x++)
                {
                    // Keeps only printable ASCII 0x20 to 0x7E and skips other bytes, so the string
                    // can be shorter than len. The zero padding written by
                    // AsciiStr2ByteArray_ZeroPadRight disappears when read back.
                    if ((ba[x] > 0x1F) && (ba[x] < 0x7F))
                        result += ((char)ba[x]).ToString();
                }
            }
            return start + len;
        }
        #endregion

        #region DLL helpers
        /// <summary>
        /// Each property re-reads x, so it reflects whatever object setupParms last stored. With x
        /// unset, reading one throws NullReferenceException.
        /// </summary>
        serialPortHandler sph { get { return x.sph; } }
        msgBase mbase { get { return x.mbase; } }
        msgGlobals mglobals { get { return x.mglobals; } }
        scd915DLLBase dll { get { return x.dll; } }

        public void setupParms(HALInterface.SU s)
        {
            x = s;
        }
        /// <summary>
        /// Sends DataToSend through mbase, waits for the reply and maps it to a result. A
        /// non-SUCCESS send result is returned unchanged. After a successful send, a null reply
        /// becomes TIMEOUT_OCCURRED, and reply text of five characters or fewer becomes
        /// INVALID_PARAMETER. Otherwise characters 3 and 4 decide. On every path dll.errorVerbage
        /// is set from the final code before returning.
        /// </summary>
        public scd915DLLBase.scd915ErrorType Send_Data_Then_Handle_Error(byte[] DataToSend)
        {
            scd915DLLBase.scd915ErrorType answer;
            byte[] Rxdata;

            answer = mbase.SendByteArrayAndWaitForData(DataToSend, out Rxdata);
            if (answer == scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                string responseData = string.Empty;

                if (Rxdata != null)
                {
                    responseData = sph.BAtoStr(Rxdata);

                    if (responseData.Length > 5)
                    {
                        // For reply text "D11001", Substring(3, 2) is "00" and the result is
                        // SUCCESS; any other pair gives MESSAGE_FAILURE.
                        if (responseData.Substring(3, 2) == "00")
                            answer = scd915DLLBase.scd915ErrorType.SUCCESS;
                        else
                            answer = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    }
                    else
                        answer = scd915DLLBase.scd915ErrorType.INVALID_PARAMETER;
                }
                else
                    answer = scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;

                dll.errorVerbage = mbase.errorAsVerbage(answer);
                return answer;
            }
            else
            {
                dll.errorVerbage = mbase.errorAsVerbage(answer);
                return answer;
            }
        }


#endregion

        //Initializes Default Application Selection flag for Manual PIN entry.
        public bool ParseD01(byte[] ba)
        {
            // True only when the message has a fourth byte and that byte is ASCII '1', matching
            // the "D011" that FormatD01 builds when Bypass_PIN_Entry is true.
            return ba.Length > 3 && ba[0x03] == 0x31;
        }
        public byte[] FormatD01(bool Bypass_PIN_Entry)
        {
            // Four bytes with no length field: "D011" to bypass PIN entry, "D010" otherwise.
            return AsciiStr2ByteArray("D01" + (Bypass_PIN_Entry?"1":"0"));
        }

        //Initializes Default Application Selection flag for Manual PIN entry.
        public scd915DLLBase.scd915ErrorType Send_D01_PIN_Bypass_Support(bool Bypass_PIN_Entry)
        {
            return Send_Data_Then_Handle_Error(FormatD01(Bypass_PIN_Entry));
        }



        /// <summary>
        /// Decodes a D11 message. RID, PkIndex, Modulus and Exponent each come as a three-digit
        /// ASCII length followed by that many bytes; an optional 20-byte checksum and six-byte
        /// expiry may follow. Fields are filled only when all four length prefixes parse as
        /// integers; otherwise the object is returned as constructed. All four body fields are read
        /// as printable ASCII, so non-printable bytes in them are dropped.
        /// </summary>
        public D11Req ParseD11(byte[] ba)
        {
            D11Req answer = new D11Req();
            string cmd = "";
            string slenRID = "";
            string RID = "";
            string slenPkIndex = "";
            string PkIndex = "";
            string slenModulus = "";
            string Modulus = "";
            string slenExponent = "";
            string Exponent = "";
            string Checksum = "";
            string ExpirationDate = "";

            // Parsing starts after the three-character "D11". The next two bytes, the body length,
            // are read as hex, and then come the length-prefixed fields.
            int ptr = 3;   //Message header is D11

            ptr = ByteArraySegment2Hex(ba, ptr, 2, out cmd);
            ptr = ByteArraySegment2Ascii(ba, ptr, 3, out slenRID);
            int lenRID = 0;
            // TryParse fails on an empty string, which is what ByteArraySegment2Ascii returns when
            // a prefix runs past the end. A truncated message therefore stops the parse here or at
            // a later prefix.
            if (int.TryParse(slenRID, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out lenRID))
            {
                ptr = ByteArraySegment2Ascii(ba, ptr, lenRID, out RID);
                ptr = ByteArraySegment2Ascii(ba, ptr, 3, out slenPkIndex);
                int lenPkIndex = 0;
                if (int.TryParse(slenPkIndex, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out lenPkIndex))
                {
                    ptr = ByteArraySegment2Ascii(ba, ptr, lenPkIndex, out PkIndex);
                    ptr = ByteArraySegment2Ascii(ba, ptr, 3, out slenModulus);
                    int lenModulus = 0;
                    if (int.TryParse(slenModulus, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out lenModulus))
                    {
                        ptr = ByteArraySegment2Ascii(ba, ptr, lenModulus, out Modulus);
                        ptr = ByteArraySegment2Ascii(ba, ptr, 3, out slenExponent);
                        int lenExponent = 0;
                        if (int.TryParse(slenExponent, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out lenExponent))
                        {
                            ptr = ByteArraySegment2Ascii(ba, ptr, lenExponent, out Exponent);
                            // The checksum and expiry are optional trailers, each read only if
                            // bytes remain, so a message ending after the exponent leaves both
                            // empty.
                            if (ptr < ba.Length)
                                ptr = ByteArraySegment2Hex(ba, ptr, 20, out Checksum);
                            if (ptr < ba.Length)
                                ptr = ByteArraySegment2Ascii(ba, ptr, 6, out ExpirationDate);
                            answer.RID = RID;
                            answer.PkIndex = PkIndex;
                            answer.Modulus = Modulus;
                            answer.Exponent = Exponent;
                            answer.Checksum = Checksum;
                            answer.ExpirationDate = ExpirationDate;
                        }
                    }
                }
            }
            return answer;
        }

        /// <summary>
        /// Builds a D11 message. RID and PkIndex are copied as text, hex Modulus and Exponent are
        /// packed two characters per byte, and each field gets a three-digit ASCII length prefix.
        /// dataLen counts 3 prefix bytes per field plus its encoded size. For a 10-character RID, a
        /// 2-character PkIndex, 256 hex characters of modulus and "03" as exponent, it is 13 + 5 +
        /// 131 + 4 = 153.
        /// </summary>
        public byte[] FormatD11(D11Req req)
        {
            byte[] answer;

            int dataLen = (3 + req.RID.Length) +
                          (3 + req.PkIndex.Length) +
                          (3 + (req.Modulus.Length / 2)) +
                          (3 + (req.Exponent.Length / 2));

            answer = CreateHeaderWithLength("D11", dataLen);
            int ptr = answer.Length;
            // The header is five bytes, so after the resize ptr points at the first body byte.
            Array.Resize(ref answer, answer.Length + dataLen);

            ptr = AppendAsciiString_PrefixWithAsciiLength(req.RID.Trim(), answer, ptr);
            ptr = AppendAsciiString_PrefixWithAsciiLength(req.PkIndex.Trim(), answer, ptr);
            ptr = AppendHexString_PrefixWithAsciiLength(req.Modulus.Trim(), answer, ptr);
            ptr = AppendHexString_PrefixWithAsciiLength(req.Exponent.Trim(), answer, ptr);

            // A checksum is added only when it is exactly 40 hex characters, that is 20 bytes. The
            // array grows by 20 and the bytes go in with no prefix.
            if ((!string.IsNullOrWhiteSpace(req.Checksum)) && (req.Checksum.Length == (20 * 2)))
            {
                Array.Resize(ref answer, answer.Length + 20);
                ptr = AppendHexString_PrefixWithNoAsciiLength(req.Checksum.Trim(), answer, ptr);
            }

            // Recomputes the header length from the final size so it includes the checksum when
            // one was added: 153 body bytes plus 20 gives 173.
            UpdateHeaderLength(answer, answer.Length - 5);

            DumpHexStr(answer);
            return answer;
        }

        public void DumpHexStr(byte[] messageBytes)
        {
            if (messageBytes != null)
            {
                int messageLength = messageBytes.Length;
                string working = string.Empty;

                for (int x = 0; x <= (messageLength - 1); x++)
                {
                    working += ("<" + messageBytes[x].ToString("X2") + ">");
                }
            }
        }


        public scd915DLLBase.scd915ErrorType Send_D11_Create_CAPK_File(D11Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD11(req));
        }

        /// <summary>
        /// Five fixed bytes, "D12" followed by "00", with no variable fields.
        /// </summary>
        public byte[] FormatD12()
        {
            return AsciiStr2ByteArray("D1200");
        }
        public scd915DLLBase.scd915ErrorType Send_D12_Clear_CAPK_Files()
        {
            return Send_Data_Then_Handle_Error(FormatD12());
        }


        /// <summary>
        /// Reads the D13 layout that FormatD13 writes, starting right after the three-byte tag. Of
        /// each six-byte version field, only the first four bytes are read as text, and ptr then
        /// skips the other two. Fields are copied into the result only when both the record and AID
        /// numbers parse as shorts.
        /// </summary>
        public D13Req ParseD13(byte[] ba)
        {
            D13Req answer = new D13Req();

            string RecNum = "";
            string AIDNum = "";
            string SuppAID = "";
            int PartialNam = 0;
            string TermAVN = "";
            string TermAVN2 = "";
            string RecommendNam = "";

            int ptr = 3;   //Message header is D13

            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out RecNum);
            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out AIDNum);
            ptr = ByteArraySegment2Ascii(ba, ptr, 32, out SuppAID);
            // Reads the flag in machine byte order and advances ptr by hand, because ByteArray2int
            // does not return a position.
            PartialNam = ByteArray2int(ba, ptr);
            ptr += 4;
            ptr = ByteArraySegment2Ascii(ba, ptr, 4, out TermAVN);
            ptr += 2;
            ptr = ByteArraySegment2Ascii(ba, ptr, 4, out TermAVN2);
            ptr += 2;
            ptr = ByteArraySegment2Ascii(ba, ptr, 16, out RecommendNam);

            // An empty record and AID number, as when the message is shorter than five bytes,
            // leaves every result field at its default.
            if (!string.IsNullOrWhiteSpace(RecNum + AIDNum))
            {
                short shRecNum;
                short shAIDNum;
                if (short.TryParse(RecNum, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out shRecNum))
                {
                    if (short.TryParse(AIDNum, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out shAIDNum))
                    {
                        answer.RecNumber = shRecNum;
                        answer.AIDNumber = shAIDNum;
                        answer.SupportedAID = SuppAID;
                        answer.PartialNameFlag = PartialNam;
                        answer.TermAVN = TermAVN;
                        answer.TermAVN2nd = TermAVN2;
                        answer.RecommendAIDName = RecommendNam;
                    }
                }
            }
            return answer;
        }

        /// <summary>
        /// Three-byte tag with no length field, then a 68-byte body: 2 + 2 + 32 + 4 + 6 + 6 + 16.
        /// The record and AID numbers must be 0 to 99, because ToString("00") gives more characters
        /// otherwise and the writes would pass the end of the array.
        /// </summary>
        public byte[] FormatD13(D13Req req)
        {
            byte[] answer;

            answer = CreateHeader("D13");   //D13
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 68);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.RecNumber.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.AIDNumber.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.SupportedAID, 32));
            ptr = MergeByteArrays(answer, ptr, int2ByteArray(req.PartialNameFlag));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TermAVN, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TermAVN2nd, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RecommendAIDName, 16));

            return answer;
        }


        public scd915DLLBase.scd915ErrorType Send_D13_Update_EMV_Configuration_Table(D13Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD13(req));
        }

        /// <summary>
        /// Reads the D14 layout written by FormatD14, in the same field order. Shorts and ints use
        /// ByteArray2short and ByteArray2int, and text uses ByteArraySegment2Ascii. ptr moves past
        /// each field, so these offsets must match FormatD14 exactly. Fields past the end of a
        /// short message come out as zero or empty. Values are copied into the result only when the
        /// two-character record number parses as a short.
        /// </summary>
        public D14Req ParseD14(byte[] ba)
        {
            D14Req answer = new D14Req();
            string RecNum = "";

            short SchmRef = 0;
            short IssuerRef = 0;
            short TRMDatPresent = 0;
            short TargetRSPrcnt = 0;
            int FloorLimit = 0;
            int RSThreshold = 0;
            short MaxTargRSPrcnt = 0;
            short MerchForceOnlineFlg = 0;
            short BlacklistCardSuppFlg = 0;
            short FallBackAllowedFlg = 0;
            string TACDefault = "";
            string TACDenial = "";
            string TACOnline = "";
            string DefaultTDOL = "";
            string DefaultDDOL = "";
            short NextRecord = 0;
            short AutoSelectAppl = 0;
            int EMVCounter = 0;
            string CountryCode = "";
            string CurrencyCode = "";
            string TermCapab = "";
            string AdditCapab = "";
            string TermType = "";
            string MerchCatCode = "";
            string TerminCatCode = "";
            string TermID = "";
            string MerchID = "";
            string AcquireID = "";
            string CAPKIndex = "";
            string PINBypassFlg = "";
            string PINTimeOut = "";
            string PINFormat = "";
            string PINScriptNumber = "";
            string PINMacroNumber = "";
            string PINDevriKeyFlg = "";
            string PINDevriMacroNum = "";
            string CardStatDispFlg = "";
            short TermCurrExp = 0;
            short IssAcqFlag = 0;
            short NoDispSuppFlg = 0;
            short ModCandListFlg = 0;
            string RFUString1 = "";
            string RFUString2 = "";
            string RFUString3 = "";
            short RFUShort1 = 0;
            short RFUShort2 = 0;
            short RFUShort3 = 0;

            // Starts at 5 to skip the three-byte tag and the two-byte length written by
            // CreateHeaderWithLength.
            int ptr = 5;   //Message header is D14

            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out RecNum);
            SchmRef = ByteArray2short(ba, ptr);
            ptr += 2;
            IssuerRef = ByteArray2short(ba, ptr);
            ptr += 2;
            TRMDatPresent = ByteArray2short(ba, ptr);
            ptr += 2;
            TargetRSPrcnt = ByteArray2short(ba, ptr);
            ptr += 2;
            FloorLimit = ByteArray2int(ba, ptr);
            ptr += 4;
            RSThreshold = ByteArray2int(ba, ptr);
            ptr += 4;
            MaxTargRSPrcnt = ByteArray2short(ba, ptr);
            ptr += 2;
            MerchForceOnlineFlg = ByteArray2short(ba, ptr);
            ptr += 2;
            BlacklistCardSuppFlg = ByteArray2short(ba, ptr);
            ptr += 2;
            FallBackAllowedFlg = ByteArray2short(ba, ptr);
            ptr += 2;
            ptr = ByteArraySegment2Ascii(ba, ptr, 12, out TACDefault);
            ptr = ByteArraySegment2Ascii(ba, ptr, 12, out TACDenial);
            ptr = ByteArraySegment2Ascii(ba, ptr, 12, out TACOnline);
            ptr = ByteArraySegment2Ascii(ba, ptr, 66, out DefaultTDOL);
            ptr = ByteArraySegment2Ascii(ba, ptr, 66, out DefaultDDOL);
            NextRecord = ByteArray2short(ba, ptr);
            ptr += 2;
            AutoSelectAppl = ByteArray2short(ba, ptr);
            ptr += 2;
            EMVCounter = ByteArray2int(ba, ptr);
            ptr += 4;
            ptr = ByteArraySegment2Ascii(ba, ptr, 6, out CountryCode);
            ptr = ByteArraySegment2Ascii(ba, ptr, 6, out CurrencyCode);
            ptr = ByteArraySegment2Ascii(ba, ptr, 8, out TermCapab);
            ptr = ByteArraySegment2Ascii(ba, ptr, 12, out AdditCapab);
            ptr = ByteArraySegment2Ascii(ba, ptr, 4, out TermType);
            ptr = ByteArraySegment2Ascii(ba, ptr, 6, out MerchCatCode);
            ptr = ByteArraySegment2Ascii(ba, ptr, 4, out TerminCatCode);
            ptr = ByteArraySegment2Ascii(ba, ptr, 9, out TermID);
            ptr = ByteArraySegment2Ascii(ba, ptr, 16, out MerchID);
            ptr = ByteArraySegment2Ascii(ba, ptr, 14, out AcquireID);
            ptr = ByteArraySegment2Ascii(ba, ptr, 3, out CAPKIndex);
            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out PINBypassFlg);
            ptr = ByteArraySegment2Ascii(ba, ptr, 4, out PINTimeOut);
            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out PINFormat);
            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out PINScriptNumber);
            ptr = ByteArraySegment2Ascii(ba, ptr, 3, out PINMacroNumber);
            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out PINDevriKeyFlg);
            ptr = ByteArraySegment2Ascii(ba, ptr, 3, out PINDevriMacroNum);
            ptr = ByteArraySegment2Ascii(ba, ptr, 2, out CardStatDispFlg);
            TermCurrExp = ByteArray2short(ba, ptr);
            ptr += 2;
            IssAcqFlag = ByteArray2short(ba, ptr);
            ptr += 2;
            NoDispSuppFlg = ByteArray2short(ba, ptr);
            ptr += 2;
            ModCandListFlg = ByteArray2short(ba, ptr);
            ptr += 2;
            // The 26-byte RFU widths follow the layout FormatD14 writes with isVX_CXPI false.
            ptr = ByteArraySegment2Ascii(ba, ptr, 26, out RFUString1);
            ptr = ByteArraySegment2Ascii(ba, ptr, 26, out RFUString2);
            ptr = ByteArraySegment2Ascii(ba, ptr, 26, out RFUString3);
            RFUShort1 = ByteArray2short(ba, ptr);
            ptr += 2;
            RFUShort2 = ByteArray2short(ba, ptr);
            ptr += 2;
            RFUShort3 = ByteArray2short(ba, ptr);
            ptr += 2;


            if (!string.IsNullOrWhiteSpace(RecNum))
            {
                short shRecNum;
                if (short.TryParse(RecNum, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out shRecNum))
                {
                    answer.RecNumber            = shRecNum;
                    answer.SchmRef              = SchmRef;
                    answer.IssuerRef            = IssuerRef;
                    answer.TRMDataPresent       = TRMDatPresent;
                    answer.TargetRSPercent      = TargetRSPrcnt;
                    answer.FloorLimit           = FloorLimit;
                    answer.RSThreshold          = RSThreshold;
                    answer.MaxTargetRSPercent   = MaxTargRSPrcnt;
                    answer.MerchForceOnlineFlg  = MerchForceOnlineFlg;
                    answer.BlackListCardSupportFlg  = BlacklistCardSuppFlg;
                    answer.FallBackAllowedFlg       = FallBackAllowedFlg;
                    answer.TACDefault               = TACDefault;
                    answer.TACDenial                = TACDenial;
                    answer.TACOnline                = TACOnline;
                    answer.DefaultTDOL              = DefaultTDOL;
                    answer.DefaultDDOL              = DefaultDDOL;
                    answer.NextRecord               = NextRecord;
                    answer.AutoSelectAppl           = AutoSelectAppl;
                    answer.EMVCounter               = EMVCounter;
                    answer.CountryCode              = CountryCode;
                    answer.CurrencyCode             = CurrencyCode;
                    answer.TermCapability           = TermCapab;
                    answer.AdditionalCapability     = AdditCapab;
                    answer.TermType                 = TermType;
                    answer.MerchCatCode             = MerchCatCode;
                    answer.TerminalCatCode          = TerminCatCode;
                    answer.TermID                   = TermID;
                    answer.MerchID                  = MerchID;
                    answer.AcquireID                = AcquireID;
                    answer.CAPKIndex                = CAPKIndex;
                    answer.PINBypassFlg             = PINBypassFlg;
                    answer.PINTimeout               = PINTimeOut;
                    answer.PINFormat                = PINFormat;
                    answer.PINScriptNumber          = PINScriptNumber;
                    answer.PINMacroNumber           = PINMacroNumber;
                    answer.PINDevriKeyFlg           = PINDevriKeyFlg;
                    answer.PINDevriMacroNum         = PINDevriMacroNum;
                    answer.CardStatDisplayFlg       = CardStatDispFlg;
                    answer.TermCurrExp              = TermCurrExp;
                    answer.IssAcqFlag               = IssAcqFlag;
                    answer.NoDisplaySupportFlag     = NoDispSuppFlg;
                    answer.ModifyCandListFlag       = ModCandListFlg;
                    answer.StringRFU1               = RFUString1;
                    answer.StringRFU2               = RFUString2;
                    answer.StringRFU3               = RFUString3;
                    answer.ShortRFU1                = RFUShort1;
                    answer.ShortRFU2                = RFUShort2;
                    answer.ShortRFU3                = RFUShort3;
                }
            }
            return answer;
        }

        /// <summary>
        /// Builds a D14 message of a five-byte header and a fixed 402-byte body. Shorts and ints go
        /// little-endian, text fields are zero-padded to their widths, and the record number is
        /// written as two ASCII digits.
        /// </summary>
        public byte[] FormatD14(D14Req req, bool isVX_CXPI = false)
        {
            byte[] answer;

            // The big-endian length 402 (0x0192) is written once here and never updated, so the
            // fields below must fill exactly 402 bytes, which they do in both layouts.
            answer = CreateHeaderWithLength("D14", 402);  //D14sx
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 402);

            // ZeroPadRight caps the record number at two bytes, so 123 is written as "12". Values
            // below 10 get a leading zero from ToString("00"), as in "07".
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RecNumber.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.SchmRef));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.IssuerRef));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.TRMDataPresent));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.TargetRSPercent));
            ptr = MergeByteArrays(answer, ptr, int2ByteArray(req.FloorLimit));
            ptr = MergeByteArrays(answer, ptr, int2ByteArray(req.RSThreshold));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.MaxTargetRSPercent));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.MerchForceOnlineFlg));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.BlackListCardSupportFlg));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.FallBackAllowedFlg));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TACDefault, 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TACDenial, 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TACOnline, 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.DefaultTDOL, 66));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.DefaultDDOL, 66));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.NextRecord));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.AutoSelectAppl));
            ptr = MergeByteArrays(answer, ptr, int2ByteArray(req.EMVCounter));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CountryCode, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CurrencyCode, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TermCapability, 8));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.AdditionalCapability, 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TermType, 4));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.MerchCatCode, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TerminalCatCode, 4));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TermID, 9));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.MerchID, 16));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.AcquireID, 14));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CAPKIndex, 3));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINBypassFlg, 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINTimeout, 4));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINFormat, 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINScriptNumber, 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINMacroNumber, 3));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINDevriKeyFlg, 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.PINDevriMacroNum, 3));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CardStatDisplayFlg, 2));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.TermCurrExp));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.IssAcqFlag));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.NoDisplaySupportFlag));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.ModifyCandListFlag));
            // With isVX_CXPI the three RFU strings shrink from 26 to 21 bytes, 15 fewer in all.
            // The 15 zero bytes appended at the end restore the 402-byte total.
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.StringRFU1, isVX_CXPI ? 21 : 26));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.StringRFU2, isVX_CXPI ? 21 : 26));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.StringRFU3, isVX_CXPI ? 21 : 26));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.ShortRFU1));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.ShortRFU2));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.ShortRFU3));
            if (isVX_CXPI)
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight("", 15));
            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D14_Update_EMV_Configuration_Table(D14Req req)
        {
            // Always sends the standard layout, since isVX_CXPI keeps its default of false here.
            return Send_Data_Then_Handle_Error(FormatD14(req));
        }


        /// <summary>
        /// Writes a fixed 120-byte body after a five-byte header: 2 + 4 + 36 + 11 + 32 + 4 + 31.
        /// The two ints go little-endian and the text fields are zero-padded.
        /// </summary>
        public byte[] FormatD15(D15Req req)
        {
            byte[] answer;

            answer = CreateHeaderWithLength("D15", 120);  //D15Ssxx
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 120);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RecNumber.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, int2ByteArray(req.InNbrOfTransactions));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.szSchemeLabel, 36));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.szRID, 11));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.szCSNList, 32));
            ptr = MergeByteArrays(answer, ptr, int2ByteArray(req.inEMVTableRecords));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.szCSNListFile, 31));

            return answer;
        }


        public scd915DLLBase.scd915ErrorType Send_D15_Update_EMV_Configuration_Table(D15Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD15(req));
        }

        /// <summary>
        /// Writes the three-byte tag and a five-byte body of a two-digit table number and a
        /// three-digit record count. Table 3 with 25 records gives "D1603025". Values must fit
        /// those widths, because AsciiStr2ByteArray does not truncate.
        /// </summary>
        public byte[] FormatD16(D16Req req)
        {
            byte[] answer; 

            answer = CreateHeader("D16");   //D16YY
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 5);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sTableNumber.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.iNumberOfRecords.ToString("000")));

            return answer;
        }


        public scd915DLLBase.scd915ErrorType Send_D16_Update_EMV_Configuration_Table(D16Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD16(req));
        }

        /// <summary>
        /// Writes a 47-byte body after a five-byte header. It holds a three-digit record number, a
        /// 32-byte AID, three two-digit values, two one-digit flags, then one digit and three
        /// digits for contactless.
        /// </summary>
        public byte[] FormatD17(D17Req req)
        {
            byte[] answer;

            answer = CreateHeaderWithLength("D17", 47);  //D17sxPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPttmppp
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 47);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.iRecNumber.ToString("000")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.SupportedAID,32));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sEMVTrecNumber.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sMaxAIDLength.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sApplicationFlow.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sPartialName.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sAccySelFlag.ToString("0")));
            // A transaction scheme of zero or less writes "0" and "000" whatever the flag holds,
            // so sCTLSEnableFlag is sent only when a scheme is set. Scheme 2 with flag 1 ends the
            // body with "1002".
            if (req.sTransactionScheme > 0)
            {
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sCTLSEnableFlag.ToString("0")));
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.sTransactionScheme.ToString("000")));
            }
            else
            {
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray("0"));
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray("000"));
            }

            return answer;
        }


        public scd915DLLBase.scd915ErrorType Send_D17_Update_EMV_Configuration_Table(D17Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD17(req));
        }

        /// <summary>
        /// Sends the three-byte tag alone when any of the three values is an empty string.
        /// Otherwise it adds a 24-byte body: the two capability values left-padded with '0' to six
        /// characters and the floor limit to twelve.
        /// </summary>
        public byte[] FormatD18(D18Req req)
        {
            byte[] answer;

            answer = CreateHeader("D18");   //D18
            int ptr = answer.Length;

            if ((req.BelowFloorLimitTermCapabilities != "") && (req.AboveFloorLimitTermCapabilities != "") && (req.FloorLimit != ""))
            {
                Array.Resize(ref answer, answer.Length + 24);

                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_PadLeftAsciiZero(req.BelowFloorLimitTermCapabilities, 6));
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_PadLeftAsciiZero(req.AboveFloorLimitTermCapabilities, 6));
                ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_PadLeftAsciiZero(req.FloorLimit, 12));
            }

            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D18_Update_EMV_Configuration_Table(D18Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD18(req));
        }

        /// <summary>
        /// Writes a 121-byte body after a five-byte header: 3 + 20 + 3 × 12 + 3 × 10 + 8 + 2 + 6 +
        /// 10 + 3 + 3. Each limit goes through Imply2DecimalPlacess and is then zero-padded to
        /// twelve bytes, so 25.00 becomes "2500" followed by eight 0x00 bytes.
        /// </summary>
        public byte[] FormatD19(D19Req req)
        {
            byte[] answer;

            answer = CreateHeaderWithLength("D19", 121);  
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 121);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RecNumber.ToString("000"), 3));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.GroupName, 20));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSFloorLimit), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSCVMLimit), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSTRNLimit), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTACDefault, 10));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTACDenial, 10));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTACOnline, 10));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.VISATTQ, 8));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.MTVIndex.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.TeminalCapabilities, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.AdditionalTerminal, 10));
            // Keeps only the last three characters of a longer code, so "0840" becomes "840".
            // Codes of three characters or fewer pass through and are padded by the next call. The
            // currency code below is handled the same way.
            string cty = req.CTLSCountryCode.Length > 3 ? req.CTLSCountryCode.Substring(req.CTLSCountryCode.Length - 3, 3) : req.CTLSCountryCode;
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(cty, 3));
            string cur = req.CTLSCurrencyCode.Length > 3 ? req.CTLSCurrencyCode.Substring(req.CTLSCurrencyCode.Length - 3, 3) : req.CTLSCurrencyCode;
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(cur, 3));

            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D19_Update_EMV_Configuration_Table(D19Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD19(req));
        }

        /// <summary>
        /// Writes a 41-byte body after a five-byte header: 3 + 2 + 6 + 2 + 12 + 4 + 12. The two
        /// limits are implied-decimal digits zero-padded to twelve bytes.
        /// </summary>
        public byte[] FormatD20(D20Req req)
        {
            byte[] answer;

            answer = CreateHeaderWithLength("D20", 41);
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 41);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RecNumber.ToString("000"), 3));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSMerchantType, 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTermTranInfo, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTermTranType, 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSReqReceiptLimit), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSOptionStatus, 4));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSReaderFloorLimit), 12));

            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D20_Update_EMV_Configuration_Table(D20Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD20(req));
        }

        /// <summary>
        /// Writes a 63-byte body after a five-byte header. It holds a three-digit record number,
        /// seven two-digit values, a 20-byte UDOL, two twelve-byte implied-decimal limits and a
        /// two-digit kernel setting.
        /// </summary>
        public byte[] FormatD21(D21Req req)
        {
            byte[] answer;

            answer = CreateHeaderWithLength("D21", 63);
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 63);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RecNumber.ToString("000"), 3));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.EESTIndex.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CardInputCap.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.SecurityCapability.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.EMVCVMReqCapabilities.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.EMVNoCVMReqCapabilities.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.MagStripeCVMReqCapabilities.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.MagStripeNoCVMReqCapabilities.ToString("00"), 2));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.DefaultUDOL, 20));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.RdrCTLSTransLimitNoOnDeviceCVM), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.RdrCTLSTransLimitOnDeviceCVM), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.KernelConfig.ToString("00"), 2));

            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D21_Update_EMV_Configuration_Table(D21Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD21(req));
        }

        /// <summary>
        /// D22 and D23 write their own body length after the three-byte tag. It is a little-endian
        /// short from short2ByteArray, not the big-endian form CreateHeaderWithLength uses. Here 26
        /// covers 20 + 2 + 2 + 1 + 1, and the resize of 28 also holds the two length bytes.
        /// </summary>
        public byte[] FormatD22(D22Req req)
        {
            byte[] answer;

            answer = CreateHeader("D22");
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 28);

            ptr = MergeByteArrays(answer, ptr, short2ByteArray(26));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.MerchCustomData, 20));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.MaxNumTornTransRec));
            ptr = MergeByteArrays(answer, ptr, short2ByteArray(req.MaxLifeOfTornTransRec));
            // Each of these slots holds one byte, so the two values must format to a single digit.
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.BalReadBeforeGAC.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.BalReadAfterGAC.ToString("0")));

            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D22_Update_EMV_Configuration_Table(D22Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD22(req));
        }
        

        /// <summary>
        /// 96 bytes follow the tag: the little-endian length 94, then 94 bytes of fields, 2 + 12 +
        /// 12 + 6 + 10 + 10 + 10 + 2 + 2 + 2 + 12 + 12 + 2.
        /// </summary>
        public byte[] FormatD23(D23Req req)
        {
            byte[] answer;

            answer = CreateHeader("D23");
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 96);

            ptr = MergeByteArrays(answer, ptr, short2ByteArray(94));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.EESTIndex.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSCVMLimit), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.CTLSTranLimit), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTermCapabilities, 6));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTACDefault, 10));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTACDeniel, 10));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.CTLSTACOnline, 10));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.SecurityCapability.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.EMVCVMReqCapabilities.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.EMVNoCVMReqCapabilities.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.RdrCTLSTransLimitNoOnDeviceCVM), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(Imply2DecimalPlacess(req.RdrCTLSTransLimitOnDeviceCVM), 12));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.KernelConfig.ToString("00")));

            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D23_Update_EMV_Configuration_Table(D23Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD23(req));
        }

        /// <summary>
        /// Writes the three-byte tag, nine one-digit flags and seven zero-padded RFU bytes, 16 body
        /// bytes in all. Each flag must format to one character to keep that size.
        /// </summary>
        public byte[] FormatD25(D25Req req)
        {
            byte[] answer;

            answer = CreateHeader("D25");
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 16);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.VisaDEBIT.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.CTLSmode.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.PDOL.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.ValueLink.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.SoftCardNFC.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.AMEXCTLSmode.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.Mobile.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.DebitEMV_AID.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.PayPass.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.RFU, 7));

            DumpHexStr(answer);
            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D25_Update_EMV_Configuration_Table(D25Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD25(req));
        }

        /// <summary>
        /// The body is 10 bytes plus the AID text: two digits, GS, two digits, the AID, FS and a
        /// four-byte zero-padded version name. A 14-character AID makes the array 3 + 24 = 27
        /// bytes. The AID is copied whole, and the resize already counts its length.
        /// </summary>
        public byte[] FormatD26(D26Req req)
        {
            byte[] answer;

            answer = CreateHeader("D26");
            int ptr = answer.Length;

            Array.Resize(ref answer, answer.Length + 10 + req.AID.Length);

            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.CardSupportedIndex.ToString("00")));
            ptr = MergeByte(answer, ptr, GS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.RecordNumber.ToString("00")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.AID));
            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray_ZeroPadRight(req.ApplicationVersionName, 4));
            
            return answer;
        }
        public scd915DLLBase.scd915ErrorType Send_D26_Update_EMV_Configuration_Table(D26Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD26(req));
        }

        //Clear Certificate Authority Files.
        public byte[] FormatD27()
        {
            // Only the tag, with no body.
            return AsciiStr2ByteArray("D27");
        }

        public scd915DLLBase.scd915ErrorType Send_D27_Clear_CAPK_Files()
        {
            return Send_Data_Then_Handle_Error(FormatD27());
        }

        /// <summary>
        /// Cuts each of the four text lines to 16 characters. The body is FS and the clear/new
        /// flag, then for each line FS, its show-amount flag and its text, closed by a final FS.
        /// dataLen counts 6 separators, 5 one-character flags and the line lengths; lines of 16, 5,
        /// 0 and 0 characters give 11 + 21 = 32. Each flag must format to exactly one character for
        /// that count to hold.
        /// </summary>
        public byte[] FormatD30(D30Req req)
        {
            byte[] answer;

            answer = CreateHeader("D30"); 
            int ptr = answer.Length;
            string tl1 = "";
            string tl2 = "";
            string tl3 = "";
            string tl4 = "";

            int tl1Len = req.TextLine1.Length;
            if (tl1Len > 16)
            {
                tl1Len = 16;
                tl1 = req.TextLine1.Substring(0, 16);
            }
            else
                tl1 = req.TextLine1;

            int tl2Len = req.TextLine2.Length;
            if (tl2Len > 16)
            {
                tl2Len = 16;
                tl2 = req.TextLine2.Substring(0, 16);
            }
            else
                tl2 = req.TextLine2;

            int tl3Len = req.TextLine3.Length;
            if (tl3Len > 16)
            {
                tl3Len = 16;
                tl3 = req.TextLine3.Substring(0, 16);
            }
            else
                tl3 = req.TextLine3;

            int tl4Len = req.TextLine4.Length;
            if (tl4Len > 16)
            {
                tl4Len = 16;
                tl4 = req.TextLine4.Substring(0, 16);
            }
            else
                tl4 = req.TextLine4;

            int dataLen = 1 + 1 + 1 + 1 + tl1Len +
                          1 + 1 + tl2Len +
                          1 + 1 + tl3Len +
                          1 + 1 + tl4Len + 1;

            Array.Resize(ref answer, answer.Length + dataLen);

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.ClearOrDisplayNew.ToString("0")));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine1.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl1));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine2.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl2));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine3.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl3));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine4.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl4));

            ptr = MergeByte(answer, ptr, FS);
            
            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D30_Update_EMV_Configuration_Table(D30Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD30(req));
        }


        /// <summary>
        /// Same layout and length count as FormatD30, with lines cut to 32 characters instead of
        /// 16.
        /// </summary>
        public byte[] FormatD32(D32Req req)
        {
            byte[] answer;

            answer = CreateHeader("D32");
            int ptr = answer.Length;
            string tl1 = "";
            string tl2 = "";
            string tl3 = "";
            string tl4 = "";

            int tl1Len = req.TextLine1.Length;
            if (tl1Len > 32)
            {
                tl1Len = 32;
                tl1 = req.TextLine1.Substring(0, 32);
            }
            else
                tl1 = req.TextLine1;

            int tl2Len = req.TextLine2.Length;
            if (tl2Len > 32)
            {
                tl2Len = 32;
                tl2 = req.TextLine2.Substring(0, 32);
            }
            else
                tl2 = req.TextLine2;

            int tl3Len = req.TextLine3.Length;
            if (tl3Len > 32)
            {
                tl3Len = 32;
                tl3 = req.TextLine3.Substring(0, 32);
            }
            else
                tl3 = req.TextLine3;

            int tl4Len = req.TextLine4.Length;
            if (tl4Len > 32)
            {
                tl4Len = 32;
                tl4 = req.TextLine4.Substring(0, 32);
            }
            else
                tl4 = req.TextLine4;

            int dataLen = 1 + 1 + 1 + 1 + tl1Len +
                          1 + 1 + tl2Len +
                          1 + 1 + tl3Len +
                          1 + 1 + tl4Len + 1;

            Array.Resize(ref answer, answer.Length + dataLen);

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.ClearOrDisplayNew.ToString("0")));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine1.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl1));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine2.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl2));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine3.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl3));

            ptr = MergeByte(answer, ptr, FS);
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(req.bShowAmountLine4.ToString("0")));
            ptr = MergeByteArrays(answer, ptr, AsciiStr2ByteArray(tl4));

            ptr = MergeByte(answer, ptr, FS);
            
            return answer;
        }

        public scd915DLLBase.scd915ErrorType Send_D32_Update_EMV_Configuration_Table(D32Req req)
        {
            return Send_Data_Then_Handle_Error(FormatD32(req));
        }

        /// <summary>
        /// Builds the D10 request as text, not bytes. It holds "D1001", the start record and field
        /// number as three digits each, the condition count as two digits, and the joined
        /// conditions' length as three digits, then the conditions. With no conditions the tail is
        /// the literal text "&lt;FS&gt;". StartRecord 1, FieldToRetrieve 5 and an empty list give
        /// "D100100100500000&lt;FS&gt;".
        /// </summary>
        public string D10(int StartRecord, int FieldToRetrieve, System.Collections.Generic.List<cD10Condition> Conditions)
        {
            string all = "";
            foreach (cD10Condition c in Conditions)
            {
                all += c.AsString();
            }
            return "D1001" + StartRecord.ToString("000") + FieldToRetrieve.ToString("000") + Conditions.Count().ToString("00") + all.Length.ToString("000") + (all.Length > 0 ? all : ("<FS>"));
        }


        /// <summary>
        /// Returns the same string as D10; nothing is sent.
        /// </summary>
        public string Retrieve_Table_Field_Value_D10(int StartRecord, int FieldToRetrieve, System.Collections.Generic.List<cD10Condition> Conditions)
        {
            return D10(StartRecord, FieldToRetrieve, Conditions);
        }

    }
}
