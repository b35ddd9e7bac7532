/*
 * Wraps reader configuration commands as static methods that each send one command through
 * IDTechComm.sendCommand, check the returned RETURN_CODE, then decode the reply bytes into ref
 * parameters. Two reply layouts are handled. In framed replies, a 0x33 at byte 8 moves the status
 * byte from index 11 to 12, a non-zero status is turned into an error by Common.getIDGError, and a
 * two-byte big-endian length near byte 12 precedes data from about byte 14. Short replies start
 * with 0x06 on success, or with 0x15 followed by a two-byte error code. Several methods copy what
 * they learn into static flags on IDT_Device, and config_setBaudRate also closes and reopens the
 * serial port. The class holds no state of its own, so the only coupling between methods is
 * through IDT_Device and the device itself.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Linq;
using IDTechSDK;

namespace Augusta_KB_config
{
    /// <summary>
    /// Static helpers only, with no fields, so every result travels back through ref parameters,
    /// the return code, or IDT_Device statics.
    /// </summary>
    class IDTech_config
    {
        //get version from file
        public static string DLL_Version()
        {
            string appName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            return string.Format("{0}, Version {1}\r\n", appName, version);
        }

        /// <summary>
        /// A failing sendCommand code is returned unchanged; on success mNumber is written only
        /// when the reply holds more than one byte.
        /// </summary>
        public static RETURN_CODE config_getModelNumber(ref string mNumber)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            bool isVerbose = true;

            isVerbose = true;
            // The command bytes come from Common.getByteArray on a fixed string, and a result
            // shorter than two bytes is rejected before anything is sent.
            dataOut = Common.getByteArray("52A2");

            if (dataOut.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataOut, ref dataIn, isVerbose);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataIn.Length > 1)
            {
                // The whole reply, every byte including any framing, is decoded as ASCII, and
                // Encoding.ASCII turns bytes above 0x7F into '?'.
                mNumber = Encoding.ASCII.GetString(dataIn);
            }
            else if (dataIn[0] != 0x06 || dataIn.Length < 2)
            {
                // For a one-byte reply, Length < 2 is true whatever the byte holds, so a reply of
                // just 0x06 also ends here with DO_TIMEOUT and leaves mNumber unchanged.
                return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
            }

            return rt;
        }

        /// <summary>
        /// Accepts slots 0 through 9 only; anything else returns INVALID_INPUT before the device is
        /// touched. In this and the other key-slot methods, dataIn is the array sent and dataOut,
        /// passed by ref, receives the reply.
        /// </summary>
        public static RETURN_CODE config_setPINKeySlot(int slot)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut;
            int offset = 0;

            if (slot < 0 || slot > 9)
            {
                return RETURN_CODE.RETURN_CODE_INVALID_INPUT;
            }

            dataOut = new byte[] { (byte)(slot) };

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            // A 0x33 at byte 8 sets offset to 1, which moves the status byte from index 11 to 12;
            // a reply of 8 bytes or fewer keeps offset 0.
            if (dataOut.Length > 8 && dataOut[8] == 0x33)
            {
                offset = 1;
            }

            // A reply of 12 bytes or fewer skips the status check and falls through to success.
            // With 0x33 at byte 8 and 0x05 at byte 12, the result is Common.getIDGError(byte 9,
            // 0x05).
            if (dataOut != null && dataOut.Length > 12 && dataOut[11 + offset] != 0)
            {
                return Common.getIDGError(dataOut[9], dataOut[11 + offset]);
            }

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        /// <summary>
        /// Applies the same framed-reply checks as config_setPINKeySlot, with nothing but the
        /// command sent. On success, slot receives the single byte at index 14, so its value ranges
        /// from 0 to 255.
        /// </summary>
        public static RETURN_CODE config_getPINKeySlot(ref int slot)
        {
            byte[] dataOut = new byte[1];
            byte[] dataIn = new byte[1];
            int offset = 0;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut.Length > 8 && dataOut[8] == 0x33)
            {
                offset = 1;
            }

            if (dataOut != null && dataOut.Length > 12 && dataOut[11 + offset] != 0)
            {
                return Common.getIDGError(dataOut[9], dataOut[11 + offset]);
            }

            slot = dataOut[14];

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        /// <summary>
        /// Follows config_setPINKeySlot for the data key: the slot range is 0 to 9, offset and
        /// status are handled the same way, and no payload is read back.
        /// </summary>
        public static RETURN_CODE config_setDataKeySlot(int slot)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut;
            int offset = 0;

            if (slot < 0 || slot > 9)
            {
                return RETURN_CODE.RETURN_CODE_INVALID_INPUT;
            }

            dataOut = new byte[] { (byte)(slot) };

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut.Length > 8 && dataOut[8] == 0x33)
            {
                offset = 1;
            }

            if (dataOut != null && dataOut.Length > 12 && dataOut[11 + offset] != 0)
            {
                return Common.getIDGError(dataOut[9], dataOut[11 + offset]);
            }

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }
        
        /// <summary>
        /// Follows config_getPINKeySlot; the slot again comes from the single byte at index 14 of
        /// the reply.
        /// </summary>
        public static RETURN_CODE config_getDataKeySlot(ref int slot)
        {
            byte[] dataOut = new byte[1];
            byte[] dataIn = new byte[1];
            int offset = 0;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut.Length > 8 && dataOut[8] == 0x33)
            {
                offset = 1;
            }

            if (dataOut != null && dataOut.Length > 12 && dataOut[11 + offset] != 0)
            {
                return Common.getIDGError(dataOut[9], dataOut[11 + offset]);
            }

            slot = dataOut[14];

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        /// <summary>
        /// Returns a variable-length block. The length is read big-endian from bytes 12 and 13, and
        /// that many bytes are copied starting at 14 + offset.
        /// </summary>
        public static RETURN_CODE config_getStatusKeySlots(ref byte[] keyslots)
        {
            byte[] dataOut = new byte[1];
            byte[] dataIn = new byte[1];
            int offset = 0;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut.Length > 8 && dataOut[8] == 0x33)
            {
                offset = 1;
            }

            if (dataOut != null && dataOut.Length > 12 && dataOut[11 + offset] != 0)
            {
                return Common.getIDGError(dataOut[9], dataOut[11 + offset]);
            }

            // Length example: bytes 12 and 13 of 0x00 and 0x0A give 0 * 256 + 10 = 10, while 0x01
            // and 0x00 give 256. A length of zero yields an empty array, not null.
            keyslots = new byte[dataOut[12] * 256 + dataOut[13]];

            // If the reply ends before 14 + offset + length bytes, Array.Copy throws
            // ArgumentException. By then the caller's keyslots already points at the new zeroed
            // array, because it was assigned on the line above.
            Array.Copy(dataOut, (14 + offset), keyslots, 0, keyslots.Length);

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        public static RETURN_CODE config_getKeySlotInfo(int index, int slot, ref byte[] keyslot)
        {
            // Only index values 1, 2, 5 and 14 are accepted; any other value returns INVALID_INPUT
            // before the slot is looked at.
            if (index != 1 && index != 2 && index != 5 && index != 14)
            {
                return RETURN_CODE.RETURN_CODE_INVALID_INPUT;
            }

            // For indexes 1 and 2 the slot must be 0. Slot 3 passes the 0 to 9 range test and is
            // then rejected by the non-zero test, and both rejections give INVALID_INPUT. For
            // indexes 5 and 14 the slot is not range-checked at all.
            if (index == 1 || index == 2)
            {
                if (slot < 0 || slot > 9)
                {
                    return RETURN_CODE.RETURN_CODE_INVALID_INPUT;
                }

                if (slot != 0)
                {
                    return RETURN_CODE.RETURN_CODE_INVALID_INPUT;
                }
            }

            // The request is three bytes: index, a zero byte, then slot. The casts keep only the
            // low eight bits, so slot 300 with index 5 is sent as 0x2C, and slot -1 as 0xFF.
            byte[] dataOut = new byte[] { (byte)(index), 0x00, (byte)(slot) };
            byte[] dataIn = new byte[1];
            int offset = 0;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut.Length > 8 && dataOut[8] == 0x33)
            {
                offset = 1;
            }

            if (dataOut != null && dataOut.Length > 12 && dataOut[11 + offset] != 0)
            {
                return Common.getIDGError(dataOut[9], dataOut[11 + offset]);
            }

            // Decoded exactly as in config_getStatusKeySlots: a big-endian length from bytes 12
            // and 13, with data copied from 14 + offset.
            keyslot = new byte[dataOut[12] * 256 + dataOut[13]];

            Array.Copy(dataOut, (14 + offset), keyslot, 0, keyslot.Length);

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        public static RETURN_CODE config_setEthernetMACAddress(byte[] address)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            int offset = 0;

            // Only a non-null array of exactly six bytes passes; null, or arrays of 5 or 7 bytes,
            // return INVALID_INPUT. From here on, dataIn is the array that receives the reply.
            if (address == null || address.Length != 6)
            {
                return RETURN_CODE.RETURN_CODE_INVALID_INPUT;
            }

            if (dataOut.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataOut, ref dataIn, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataIn.Length > 8 && dataIn[8] == 0x33)
            {
                offset = 1;
            }

            if (dataIn != null && dataIn.Length > 12 && dataIn[11 + offset] != 0)
            {
                return Common.getIDGError(dataIn[9], dataIn[11 + offset]);
            }

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        /// <summary>
        /// Copies a fixed six bytes from 14 + offset and does not read the length field at bytes 12
        /// and 13. A reply shorter than 20 + offset bytes makes Array.Copy throw.
        /// </summary>
        public static RETURN_CODE config_getEthernetMACAddress(ref byte[] address)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            int offset = 0;

            if (dataOut.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataOut, ref dataIn, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataIn.Length > 8 && dataIn[8] == 0x33)
            {
                offset = 1;
            }

            if (dataIn != null && dataIn.Length > 12 && dataIn[11 + offset] != 0)
            {
                return Common.getIDGError(dataIn[9], dataIn[11 + offset]);
            }

            // address is replaced with a new six-byte array, so the array the caller passed in is
            // never written into.
            address = new byte[6];

            Array.Copy(dataIn, (14 + offset), address, 0, 6);

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        public static RETURN_CODE config_setNetworkConfiguration(bool isStatic, string address, string subnet, string gateway, string dns)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            int offset = 0;
            // The non-static layout is the character '0' followed by five NUL characters.
            string input = "0" + Convert.ToChar(0) + Convert.ToChar(0) + Convert.ToChar(0) + Convert.ToChar(0) + Convert.ToChar(0);

            // Null strings are replaced with empty ones only in the static branch, so all four
            // field separators in input stay in place.
            if (isStatic)
            {
                if (address == null)
                {
                    address = "";
                }

                if (subnet == null)
                {
                    subnet = "";
                }

                if (gateway == null)
                {
                    gateway = "";
                }

                if (dns == null)
                {
                    dns = "";
                }

                // The static layout is '1', then NUL, then address, subnet, gateway and dns, each
                // followed by NUL. With address "A" and the rest null, this gives "1", NUL, "A",
                // and then four NULs.
                input = "1" + Convert.ToChar(0) + address + Convert.ToChar(0) + subnet + Convert.ToChar(0) + gateway + Convert.ToChar(0) + dns + Convert.ToChar(0);
            }

            if (dataOut.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataOut, ref dataIn, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataIn.Length > 8 && dataIn[8] == 0x33)
            {
                offset = 1;
            }

            if (dataIn != null && dataIn.Length > 12 && dataIn[11 + offset] != 0)
            {
                return Common.getIDGError(dataIn[9], dataIn[11 + offset]);
            }

            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            return rt;
        }

        /// <summary>
        /// On success, isStatic and the four strings are decoded from the reply; a string whose
        /// field is absent keeps the caller's value.
        /// </summary>
        public static RETURN_CODE config_getNetworkConfiguration(ref bool isStatic, ref string address, ref string subnet, ref string gateway, ref string dns)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            int offset = 0;

            if (dataOut.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataOut, ref dataIn, true, 2000);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataIn.Length > 8 && dataIn[8] == 0x33)
            {
                offset = 1;
            }

            if (dataIn != null && dataIn.Length > 12 && dataIn[11 + offset] != 0)
            {
                return Common.getIDGError(dataIn[9], dataIn[11 + offset]);
            }

            // rt is set to success before parsing, so from here on the method either returns
            // success or raises an exception from the indexing and copying below.
            rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            // isStatic is true only when byte 14 is 0x31, the ASCII digit '1', which is the same
            // character that starts the static layout built in config_setNetworkConfiguration.
            isStatic = (dataIn[14] == 0x31);
            // Takes the big-endian length from bytes 12 + offset and 13 + offset and subtracts 2,
            // matching the two bytes the copy skips by starting at 16 + offset. For example, 0x00
            // and 0x1A give 26 - 2 = 24 data bytes.
            int dataSize = dataIn[12 + offset] * 256 + dataIn[13 + offset] - 0x02;
            byte[] data = new byte[dataSize];

            Array.Copy(dataIn, (16 + offset), data, 0, data.Length);

            // NUL separators become 0x5E ('^') so that one Split call can break the text into
            // fields; a '^' already inside a field splits it as well.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0)
                {
                    data[i] = 0x5E;
                }
            }

            string str = Encoding.UTF8.GetString(data);

            char[] delimiters = new char[] { '^' };
            // Fields are taken in the order address, subnet, gateway, dns. A trailing separator
            // produces an empty last word: "a^" gives "a" and "", so subnet becomes empty, while
            // "a^b^c^d^" gives five words and dns is "d".
            var words = str.Split(delimiters);

            if (words.Length > 0)
            {
                address = words[0];
            }

            if (words.Length > 1)
            {
                subnet = words[1];
            }

            if (words.Length > 2)
            {
                gateway = words[2];
            }

            if (words.Length > 3)
            {
                dns = words[3];
            }

            return rt;
        }

        /// <summary>
        /// Only a reply beginning with 0x4E fills sNumber; a 0x15 error reply, or anything else,
        /// returns without touching it.
        /// </summary>
        public static RETURN_CODE config_getSerialNumber(ref string sNumber)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            bool isVerbose = true;

            isVerbose = true;
            dataOut = Common.getByteArray("524E");
            
            if (dataOut.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataOut, ref dataIn, isVerbose);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            // A success reply starts with 0x4E. When it holds more than two bytes, byte 1 must
            // equal byte 2 + 1 and the total length must equal byte 2 + 3, or DO_TIMEOUT is
            // returned. A ten-character serial arrives as 0x4E, 0x0B, 0x0A and then ten bytes, 13
            // in all.
            if (dataIn[0] == 0x4E && dataIn.Length > 1)
            {
                if (dataIn.Length > 2)
                {
                    if (dataIn[1] != (dataIn[2] + 1) || dataIn.Length != (dataIn[2] + 3))
                    {
                        return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                    }
                }

                byte[] dataSerial = new byte[dataIn[2]];
                Array.Copy(dataIn, 3, dataSerial, 0, dataIn[2]);
                // SequenceEqual compares both length and content, so only a payload of exactly
                // these three bytes maps to the fixed text; any other payload is decoded as ASCII.
                byte[] bpk = new byte[] { 0x15, 0x62, 0x00 };

                if (dataSerial.SequenceEqual(bpk))
                {
                    sNumber = "No Serial Number";
                }
                else
                {
                    sNumber = Encoding.ASCII.GetString(dataSerial);
                }
            }
            else if ((dataIn.Length == 3 || dataIn.Length == 6) && dataIn[0] == 0x15)
            {
                // An error reply of 3 or 6 bytes starting with 0x15 carries a big-endian code in
                // bytes 1 and 2, which is cast straight to RETURN_CODE; 0x15, 0x01, 0x02 gives
                // 258. The remaining bytes of a six-byte reply are ignored.
                return (RETURN_CODE)((dataIn[1] << 8) + dataIn[2]);
            }
            else
            {
                // A reply that matches neither layout is reported as DO_TIMEOUT.
                return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
            }

            return rt;
        }

        /// <summary>
        /// Uses the short-reply layout: 0x06 as the first byte means success, 0x15 with 3 or 6
        /// bytes returns the embedded code, and anything else returns DO_TIMEOUT.
        /// </summary>
        private static RETURN_CODE config_setSerialNumber(string serial)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }

            return rt;
        }

        /// <summary>
        /// After an 0x06 acknowledgement, the MSR flag is stored inverted in IDT_Device, so
        /// softwareControlMSRLED becomes true when firmware control is turned off. On an error
        /// reply it is left unchanged.
        /// </summary>
        public static RETURN_CODE config_setLEDController(bool firmwareControlMSRLED, bool firmwareControlICCLED = true)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            bool isVerbose = true;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, isVerbose);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                IDT_Device.softwareControlMSRLED = !firmwareControlMSRLED;
            }

            return rt;
        }

        /// <summary>
        /// Reads the LED owners from bytes 5 and 6 of an acknowledged reply: zero means firmware
        /// control and any other value means software control. Both results are also stored
        /// inverted in IDT_Device, so byte 5 = 0 and byte 6 = 1 turn software control off for the
        /// MSR LED and on for the ICC LED.
        /// </summary>
        public static RETURN_CODE config_getLEDController(ref bool firmwareControlMSRLED, ref bool firmwareControlICCLED)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            bool isVerbose = true;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, isVerbose);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                if (dataOut[5] == 0)
                {
                    firmwareControlMSRLED = true;
                }
                else
                {
                    firmwareControlMSRLED = false;
                }

                if (dataOut[6] == 0)
                {
                    firmwareControlICCLED = true;
                }
                else
                {
                    firmwareControlICCLED = false;
                }

                IDT_Device.softwareControlMSRLED = !firmwareControlMSRLED;
                IDT_Device.softwareControlICCLED = !firmwareControlICCLED;
            }

            return rt;
        }

        /// <summary>
        /// After an 0x06 acknowledgement, IDT_Device.softwareControlBeeper is set to the inverse of
        /// the requested firmware control; on any error reply it is left unchanged.
        /// </summary>
        public static RETURN_CODE config_setBeeperController(bool firmwareControlBeeper)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            bool isVerbose = true;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, isVerbose);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                IDT_Device.softwareControlBeeper = !firmwareControlBeeper;
            }

            return rt;
        }

        public static RETURN_CODE config_getBeeperController(ref bool firmwareControlBeeper)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];
            bool isVerbose = true;

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, isVerbose);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                // The length test makes a short acknowledgement count as software control: a
                // five-byte 0x06 reply sets firmwareControlBeeper to false and
                // IDT_Device.softwareControlBeeper to true.
                if (dataOut.Length > 5 && dataOut[5] == 0)
                {
                    firmwareControlBeeper = true;
                }
                else
                {
                    firmwareControlBeeper = false;
                }
                IDT_Device.softwareControlBeeper = !firmwareControlBeeper;
            }

            return rt;
        }

        /// <summary>
        /// Checks only the short-reply acknowledgement; nothing in IDT_Device changes on success.
        /// </summary>
        public static RETURN_CODE config_setEncryptionControl(bool msr, bool icc)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }

            return rt;
        }

        public static RETURN_CODE config_getEncryptionControl(ref bool msr, ref bool icc)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true); 
            
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            // A one-byte reply also takes the error branch, even when that byte is 0x06; a lone
            // 0x15 fails the 3-or-6 length test and returns DO_TIMEOUT.
            if (dataOut[0] != 0x06 || dataOut.Length < 2)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                // Only the low two bits are decoded. A value of 2 means ICC encryption without MSR.
                byte encryptStatus = dataOut[5];

                // Example: byte 5 = 0x07 gives 7 & 3 = 3, so both flags become true. The four
                // branches cover every two-bit value, so msr and icc are always assigned on this
                // path.
                if ((encryptStatus & 3) == 0)
                {
                    msr = false;
                    icc = false;
                }
                else if ((encryptStatus & 3) == 1)
                {
                    msr = true;
                    icc = false;
                }
                else if ((encryptStatus & 3) == 2)
                {
                    msr = false;
                    icc = true;
                }
                else if ((encryptStatus & 3) == 3)
                {
                    msr = true;
                    icc = true;
                }
                // Only the MSR state is mirrored into IDT_Device; icc is reported to the caller
                // alone.
                IDT_Device.isMSREncryptionEnabled = msr;
            }

            return rt;
        }

        /// <summary>
        /// Device type, protocol, connection type and port are captured before the command is sent,
        /// so the port can be reopened with the same settings once the reader acknowledges.
        /// </summary>
        public static RETURN_CODE config_setBaudRate(int baud)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];

            IDT_DEVICE_Types dvcType = IDT_Device.getDeviceType();
            DEVICE_PROTOCOL_Types prtType = IDT_Device.getProtocolType();
            DEVICE_INTERFACE_Types cnnType = IDT_Device.getConnectionType();
            int port = IDT_Device.getSerialPort();

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                // Only a serial COM connection is reopened; for other connection types the
                // acknowledgement is returned with no local change. The device is first closed
                // through Profile.closeDevice, and then IDT_Device.useSerialPort reopens the same
                // port at the mapped rate.
                if (cnnType == DEVICE_INTERFACE_Types.IDT_DEVICE_SERIAL_COM)
                {
                    Profile.closeDevice(dvcType, DEVICE_INTERFACE_Types.IDT_DEVICE_SERIAL_COM, "");
                    int uartBaudRate = 0;
                    // The switch maps the caller's code, not a rate: 9 becomes 115200 and 4
                    // becomes 9600. Codes 1, 5 and 8, and any code outside 1 to 9, leave
                    // uartBaudRate at 0.
                    switch (baud)
                    {
                        case 1: //BAUD_Auto:
                            uartBaudRate = 0;
                            break;
                        case 2: //BAUD_2400:
                            uartBaudRate = 2400;
                            break;
                        case 3: //BAUD_4800:
                            uartBaudRate = 4800;
                            break;
                        case 4: //BAUD_9600:
                            uartBaudRate = 9600;
                            break;
                        case 5: //BAUD_14400:
                            uartBaudRate = 0;
                            break;
                        case 6: //BAUD_19200:
                            uartBaudRate = 19200;
                            break;
                        case 7: //BAUD_38400:
                            uartBaudRate = 38400;
                            break;
                        case 8: //BAUD_56K:
                            uartBaudRate = 0;
                            break;
                        case 9: //BAUD_115200:
                            uartBaudRate = 115200;
                            break;
                        default:
                            break;
                    }

                    IDT_Device.useSerialPort(dvcType, prtType, port, uartBaudRate);
                }
            }

            return rt;
        }

        public static RETURN_CODE config_getBaudRate(ref int baud)
        {
            byte[] dataIn = new byte[1];
            byte[] dataOut = new byte[1];

            if (dataIn.Length < 2)
            {
                return RETURN_CODE.RETURN_CODE_DO_FAIL;
            }

            RETURN_CODE rt = IDTechComm.sendCommand(dataIn, ref dataOut, true);

            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                return rt;
            }

            if (dataOut[0] != 0x06)
            {
                if ((dataOut.Length == 3 || dataOut.Length == 6) && dataOut[0] == 0x15)
                {
                    return (RETURN_CODE)((dataOut[1] << 8) + dataOut[2]);
                }
                else
                {
                    return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
                }
            }
            else
            {
                // Byte 4 is treated as an ASCII digit, so 0x34 ('4') gives 4, which the switch in
                // config_setBaudRate maps to 9600. A byte below 0x30 gives a negative value.
                baud = dataOut[4] - 0x30;
            }

            return rt;
        }
    }
}
