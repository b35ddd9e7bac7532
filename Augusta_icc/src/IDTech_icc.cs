/*
 * Static wrapper for smart-card (ICC) reader operations through IDTechSDK: most methods turn a hex
 * command string into bytes with Common.getByteArray, send it with IDTechComm.sendCommand and read
 * the reply. Every reply goes through the same chain of checks. A transport status other than
 * success is returned as is. A reply starting with 0x06 is accepted. A 3- or 6-byte reply starting
 * with 0x15 becomes a RETURN_CODE built from its second and third bytes, and anything else becomes
 * RETURN_CODE_DO_FAILED. Methods that return data then read bytes after the leading byte, and the
 * two status queries hand the command to the profile's comm object instead when it is listening
 * for EMV.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.IO.Ports;

using IDTechSDK;

namespace Augusta_icc
{
    /// <summary>
    /// Holds no fields, so all state lives in the SDK objects it calls (IDTechComm, Profile,
    /// IDT_Device); methods can be called in any order as far as this class is concerned.
    /// </summary>
    class IDTech_icc
    {
        public static string DLL_Version()
        {
            string product = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductName;
            string ver = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            return string.Format("{0}, Version {1}\r\n", product, ver);
        }

        /// <summary>
        /// On success ATR is replaced by a new array holding the reply minus its leading status
        /// byte. On any failure ATR is left as the caller passed it.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_powerOnICC(ref byte[] ATR)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("72466E");

            // Guards against a command conversion that produced fewer than two bytes, so nothing
            // too short is ever sent; the same guard appears in each method.
            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            // The left operand is tested first, so out_buff[0] is read before the length test; a
            // reply that passes must start with 0x06 and carry at least one data byte.
            if (out_buff[0] != 0x06 || out_buff.Length < 2){
                // Error code is big-endian from bytes 1 and 2: a reply 15 12 34 yields (0x12 << 8)
                // + 0x34 = 0x1234, cast directly to RETURN_CODE with no check that the value is a
                // defined member.
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // The copy skips index 0, the 0x06 byte. A 6-byte reply gives a 5-byte ATR, and the
            // earlier length test keeps this at one byte or more.
            ATR = new byte[out_buff.Length - 1];

            Buffer.BlockCopy(out_buff, 1, ATR, 0, ATR.Length);

            // Hex dump for debug output only, two uppercase digits per byte with no separators,
            // such as "3B6F00".
            System.Diagnostics.Debug.WriteLine("ATR string: " + string.Concat(ATR.ToArray().Select(b => b.ToString("X2")).ToArray()));

            return status;
        }

        /// <summary>
        /// mode is a string and is written only when the reply is exactly six bytes long; otherwise
        /// it keeps its incoming value even on success.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getReadingCharacteristics(ref string mode)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // The mode is the single character whose code is byte 5. A byte of 0x41 would give the
            // string "A".
            if (out_buff.Length == 6)
            {
                char[] tmp = new char[1];
                tmp[0] = (char)out_buff[5];
                mode = new string(tmp);
            }

            return status;
        }

        /// <summary>
        /// Accepted modes are 0, 1 and 2; anything else is rejected before any I/O is attempted.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_setReadingCharacteristics(int mode)
        {
            if(mode < 0 || mode > 2)
                return RETURN_CODE.RETURN_CODE_INVALID_MODE;

            var out_buff = new byte[1];
            var in_buff = new byte[1];

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // Modes 0 and 1 both clear burst and auto-poll; only mode 2 turns both on.
            bool burst = false;
            bool autoinsert = false;

            if (mode == 2)
            {
                burst = true;
                autoinsert = true;
            }

            // The comm object is looked up from the current device and connection type with an
            // empty third argument, and is changed only when the lookup returns non-null.
            IDTechComm iDTechComm = Profile.getComm(IDT_Device.getDeviceType(), IDT_Device.getConnectionType(), "");

            if (iDTechComm != null)
            {
                iDTechComm.burstMode = burst;
                iDTechComm.autoPoll = autoinsert;
            }

            // Listening is paused and then resumed straight away, after the burstMode and autoPoll
            // flags are written.
            Profile.pauseListen();
            Profile.resumeListen();

            return status;
        }

        /// <summary>
        /// Returns only a status; a positive reply carries no data to read, so only its first byte
        /// is checked.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_powerOffICC()
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("72464D");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return status;
        }

        /// <summary>
        /// The routing on the next line matches icc_getICCReaderStatus: the command goes to an EMV
        /// listener through insertCommand if one is active, otherwise directly through sendCommand.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getICCStatus(ref byte[] status, ref byte[] atr)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE outStatus = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // getComm is called once for the test and again for insertCommand, so both calls use
            // the same device and connection type fields of IDT_Device.
            if (Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").isListeningForEMV()) outStatus = Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").insertCommand(in_buff, ref out_buff, true); else outStatus = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (outStatus != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return outStatus;
            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return outStatus;
        }

        /// <summary>
        /// Only the first data byte after the 0x06 byte is returned, in status; any further bytes
        /// in the reply are dropped.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getICCReaderStatus(ref byte status)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("724624");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE outStatus = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // When the comm object reports it is listening for EMV, the command is inserted into
            // that session with insertCommand instead of being sent on its own with the static
            // sendCommand.
            if (Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").isListeningForEMV()) outStatus = Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").insertCommand(in_buff, ref out_buff, true); else outStatus = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (outStatus != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return outStatus;

            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // finalResponse is the reply without its leading byte. The length test above keeps it
            // at one element or more, so index 0 below exists.
            byte[] finalResponse = new byte[out_buff.Length - 1];

            for (int i = 0; i < out_buff.Length - 1; i++)
            {
                finalResponse[i] = out_buff[i + 1];
            }

            status = finalResponse[0];

            return outStatus;
        }

        /// <summary>
        /// c_APDU is a hex string appended to a fixed prefix before conversion, so it must contain
        /// an even number of hex digits to map cleanly to bytes.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_exchangeAPDU(string c_APDU, ref byte[] reData)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            // Null or empty input returns DO_FAILED at once, and the prefix alone is never sent.
            if (c_APDU == null || c_APDU.Length == 0)
                return RETURN_CODE.RETURN_CODE_DO_FAILED;

            in_buff = Common.getByteArray("724641" + c_APDU);

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return status;

            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // reData gets the whole reply array, leading 0x06 byte included, unlike
            // icc_powerOnICC, which strips it. Callers must skip index 0 to reach the card
            // response.
            reData = out_buff;

            return status;
        }

        /// <summary>
        /// Same flow as icc_exchangeAPDU with a different fixed prefix; the reply array is again
        /// returned unchanged.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_exchangeEncryptedAPDU(string c_APDU, ref byte[] reData)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            if (c_APDU == null || c_APDU.Length == 0)
                return RETURN_CODE.RETURN_CODE_DO_FAILED;

            in_buff = Common.getByteArray("724663" + c_APDU);

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            reData = out_buff;

            return status;
        }

        /// <summary>
        /// Expects exactly ten data bytes after the 0x06 byte and copies them into a new 10-byte
        /// array.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getAPDU_KSN(ref byte[] ksn)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("724662");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            byte[] buff = out_buff;
            int receivedLength = out_buff.Length;
            // ksn points at the new array before the size check. On RETURN_CODE_ERR_CMD_RESPONSE
            // the caller therefore gets ten zero bytes, not its old array.
            byte[] retKSN = new byte[10];
            ksn = retKSN;

            int incomingLength = receivedLength - 1;

            // An 11-byte reply passes because 11 - 1 = 10; a 9- or 12-byte reply fails here.
            if (incomingLength != 10)
                return RETURN_CODE.RETURN_CODE_ERR_CMD_RESPONSE;

            // Copies reply bytes 1 to 10 into KSN positions 0 to 9. The check above keeps i - 1
            // within the array.
            for (int i = 1; i < receivedLength; i++)
            {
                retKSN[i - 1] = buff[i];
            }

            return status;
        }

        /// <summary>
        /// Like the APDU exchanges, reData receives the raw reply with its leading 0x06 byte.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getExpiryDateOption(ref byte[] reData)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("72520108");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            reData = out_buff;

            return status;
        }

        /// <summary>
        /// encryption equal to 0x00 picks the first command; every other byte value, not just 0x01,
        /// picks the second, and the two commands differ only in their last byte.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_setKeyTypeForICCDUKPT(byte encryption)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            string command = "";
            if (encryption == 0x00)
                command = "785301020100";
            else
                command = "785301020101";

            in_buff = Common.getByteArray(command);

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return status;
        }

        /// <summary>
        /// The key type is read from index 5 of the reply, the same position the format and
        /// function-status getters read.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getKeyTypeForICCDUKPT(ref byte type)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("78520102");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // Only reply length 2 or more was tested above; the value comes from a fixed offset,
            // not from a parsed field.
            type = out_buff[5];

            return status;
        }

        /// <summary>
        /// Reads the setting that icc_setKeyFormatForICCDUKPT writes, using the same selector byte
        /// as that command.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getKeyFormatForICCDUKPT(ref byte format)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            in_buff = Common.getByteArray("78520103");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // Same fixed offset as the key type getter.
            format = out_buff[5];

            return status;
        }

        /// <summary>
        /// Mirrors icc_setKeyTypeForICCDUKPT with a different selector byte: zero picks the command
        /// ending in 00, any other value the one ending in 01.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_setKeyFormatForICCDUKPT(byte encryption)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            string command = "";
            if (encryption == 0x00)
                command = "785301030100";
            else
                command = "785301030101";

            in_buff = Common.getByteArray(command);

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return status;
        }

        public static IDTechSDK.RETURN_CODE icc_setICCNotification(bool turnOn)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            string command = "";
            // Off sends FF as the last byte and on sends 01.
            if (turnOn == false)
                command = "7253011001FF";
            else
                command = "725301100101";

            in_buff = Common.getByteArray(command);

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return status;
        }

        /// <summary>
        /// The last command byte encodes the state: 32 when notification is wanted, 31 otherwise.
        /// icc_disable sends 30, and icc_getFunctionStatus decodes the same three values.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_enable(bool withNotification)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            // retryEnabled is always true here, the same value other methods pass directly as the
            // third argument of sendCommand.
            bool retryEnabled = true;
            if (withNotification)
                in_buff = Common.getByteArray("725301110132");
            else
                in_buff = Common.getByteArray("725301110131");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, retryEnabled);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return status;
        }

        /// <summary>
        /// Sends the same setting as icc_enable with the value 30, which icc_getFunctionStatus
        /// reports as disabled.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_disable()
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            bool retryEnabled = true;
            in_buff = Common.getByteArray("725301110130");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, retryEnabled);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            return status;
        }

        /// <summary>
        /// Both out values are only assigned for the recognised response bytes. Callers should
        /// initialise them, since any other value leaves both unchanged.
        /// </summary>
        public static IDTechSDK.RETURN_CODE icc_getFunctionStatus(ref bool enabled, ref bool withNotification)
        {
            var out_buff = new byte[1];
            var in_buff = new byte[1];

            byte respValue;
            in_buff = Common.getByteArray("72520111");

            if (in_buff.Length < 2)
                return RETURN_CODE.RETURN_CODE_INVALID_LENGTH_ERR;

            RETURN_CODE status = IDTechComm.sendCommand(in_buff, ref out_buff, true);
            if (status != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return status;
            if (out_buff[0] != 0x06 || out_buff.Length < 2)
            {
                if ((out_buff.Length == 3 || out_buff.Length == 6) && out_buff[0] == 0x15) //NACK
                    return (RETURN_CODE)((out_buff[1] << 8) + out_buff[2]);
                else
                    return RETURN_CODE.RETURN_CODE_DO_FAILED;
            }

            // The state byte is read from index 5, with only a length of at least 2 checked above.
            respValue = out_buff[5];

            // 0x30 clears enabled but leaves withNotification at whatever the caller passed in.
            if (respValue == 0x30)
                enabled = false;
            // 0x31 matches the byte icc_enable sends without notification.
            if (respValue == 0x31)
            {
                enabled = true;
                withNotification = false;
            }
            // 0x32 matches the byte icc_enable sends with notification, so a value read here
            // round-trips through icc_enable.
            if (respValue == 0x32)
            {
                enabled = true;
                withNotification = true;
            }

            return status;
        }
    }
}
