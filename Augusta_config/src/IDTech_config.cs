/*
 * Static helpers that read or change reader settings: each builds a request, passes it to
 * IDTechComm.sendCommand and decodes the reply. Two reply formats are handled. Some methods expect
 * a leading 0x06 followed by payload, or a 0x15 reply that carries a two-byte error code. Others
 * read a framed reply: byte 8 equal to 51 shifts later fields by one, a nonzero status byte
 * becomes an error through Common.getIDGError, and a big-endian length at bytes 12–13 sizes the
 * payload. The LED, beeper and encryption methods copy the resulting state into static flags on
 * IDT_Device, and the baud-rate setter closes the serial connection and reopens it at the new
 * rate.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using IDTechSDK;
using System.Diagnostics;
using System.Reflection;

namespace Augusta_config
{
    class IDTech_config
    {

        public static string DLL_Version()
        {
            string productName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            return String.Format("{0}, Version {1}\r\n", productName, version);
        }

        public static RETURN_CODE config_getModelNumber(ref string mNumber)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            bool prependSTX = true;
            // The fixed hex text is turned into request bytes by Common.getByteArray; a result
            // shorter than two bytes is treated as a failure before anything is sent.
            command = Common.getByteArray("784620");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, prependSTX);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            // A good reply starts with 0x06 and has at least one byte after it. Any other reply is
            // either a 0x15 error or an invalid response.
            if (data[0] != 6 || data.Length < 2) //eg: zero-length SPp data 06 00 03 15 er cc  or  15 er cc
            {
                // The error code is the next two bytes read as big-endian and cast to RETURN_CODE;
                // for example 15 01 02 gives 0x0102, which is 258.
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            // Everything after the leading 0x06 is the model number, decoded as ASCII, so 06 41 42
            // gives "AB".
            byte[] mn = new byte[data.Length - 1];
            for (int i = 0; i < data.Length - 1; i++) mn[i] = data[i + 1];
            mNumber = Encoding.ASCII.GetString(mn);
            return rt;
        }

        public static RETURN_CODE config_setPINKeySlot(int slot)
        {
            byte[] data = new byte[1];

            // Only slots 0 through 9 are accepted; any other value returns INVALID_PARAMETER
            // before any I/O.
            if (slot < 0 || slot > 9) return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;

            byte[] command = new byte[] { (byte)slot };
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            // The reply is written into command through the ref argument, so all parsing below
            // reads command rather than data.
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            // When byte 8 of the reply is 51, the status byte and the payload start one byte
            // later, so msgOffset becomes 1 and is added to those indexes.
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            // Only a reply longer than 12 bytes with a nonzero status byte is treated as an error.
            // Common.getIDGError receives byte 9 and that status byte. A shorter reply falls
            // through to success.
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            }
            return rt;
        }

        public static RETURN_CODE config_getPINKeySlot(ref int slot)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (data.Length > 8 && data[8] == 51) msgOffset = 1;
            if (data != null && data.Length > 12 && data[11 + msgOffset] != 0) return Common.getIDGError(data[9], data[11 + msgOffset]);
            else
            {
                // The slot number is taken from the first payload byte at index 14.
                slot = data[14];
            }
            return rt;
        }

        public static RETURN_CODE config_setDataKeySlot(int slot)
        {
            byte[] data = new byte[1];
            // Same 0–9 range as the PIN slot setter; out-of-range values never reach the device.
            if (slot < 0 || slot > 9) return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;
            byte[] command = new byte[] { (byte)slot };
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            }
            return rt;
        }

        public static RETURN_CODE config_getDataKeySlot(ref int slot)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (data.Length > 8 && data[8] == 51) msgOffset = 1;
            if (data != null && data.Length > 12 && data[11 + msgOffset] != 0) return Common.getIDGError(data[9], data[11 + msgOffset]);
            else
            {
                slot = data[14];
            }
            return rt;
        }

        public static RETURN_CODE config_getStatusKeySlots(ref byte[] keyslots)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            // Same framed-reply handling as the key slot getters: byte 8 equal to 51 moves the
            // status and payload one byte later.
            if (data.Length > 8 && data[8] == 51) msgOffset = 1;
            if (data != null && data.Length > 12 && data[11 + msgOffset] != 0) return Common.getIDGError(data[9], data[11 + msgOffset]);
            else
            {
                // The payload length is the big-endian pair at bytes 12–13; for example 00 05
                // sizes keyslots to 5 bytes, copied from byte 14 plus msgOffset.
                keyslots = new byte[data[12] * 256 + data[13]];
                Array.Copy(data, 14 + msgOffset, keyslots, 0, keyslots.Length);
            }
            return rt;
        }

        public static RETURN_CODE config_getKeySlotInfo(int index, int slot, ref byte[] keyslot)
        {
            // Only indexes 1, 2, 5 and 0x0E are accepted.
            if (index != 1 && index != 2 && index != 5 && index != 0x0E)
            {
                return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;
            }
            // For indexes 1 and 2 the range check and the non-zero check together leave slot 0 as
            // the only value allowed.
            if (index == 1 || index == 2)
            {
                if (slot < 0 || slot > 9) return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;
                if (slot != 0) return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;
            }
            // The request is index, a zero byte, then slot. Slot is cast to byte without a range
            // check for indexes 5 and 0x0E, so 300 becomes 44.
            byte[] command = new byte[] { (byte)index, 0x00, (byte)slot };
            byte[] data = new byte[1];
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                // Sized from the big-endian length at bytes 12–13, as in config_getStatusKeySlots.
                keyslot = new byte[command[12] * 256 + command[13]];
                Array.Copy(command, 14 + msgOffset, keyslot, 0, keyslot.Length);
            }
            return rt;
        }

        public static RETURN_CODE config_setEthernetMACAddress(byte[] address)
        {
            byte[] command = new byte[1];
            byte[] data = new byte[1];
            // The address must be exactly six bytes; null or any other length is rejected before
            // sending.
            if (address == null || address.Length != 6) return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            }
            return rt;
        }

        public static RETURN_CODE config_getEthernetMACAddress(ref byte[] address)
        {
            byte[] command = new byte[1];
            byte[] data = new byte[1];
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                // Six bytes are copied from byte 14 plus msgOffset, regardless of the reply's
                // length field.
                address = new byte[6];
                Array.Copy(command, 14 + msgOffset, address, 0, 6);
            }
            return rt;
        }

        public static RETURN_CODE config_setNetworkConfiguration(bool isStatic, string address, string subnet, string gateway, string dns)
        {
            byte[] command = new byte[1];
            byte[] data = new byte[1];
            // Dynamic addressing is encoded as "0" followed by five NUL characters.
            string ipaddress = "0\0\0\0\0\0";
            if (isStatic)
            {
                if (address == null) address = "";
                if (subnet == null) subnet = "";
                if (gateway == null) gateway = "";
                if (dns == null) dns = "";
                // Static addressing is encoded as "1" and then the four values, each followed by a
                // NUL. Null arguments become empty strings, so a missing gateway leaves two NULs
                // next to each other.
                ipaddress = "1\0" + address + "\0" + subnet + "\0" + gateway + "\0" + dns + "\0";
            }
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            }
            return rt;
        }

        public static RETURN_CODE config_getNetworkConfiguration(ref bool isStatic, ref string address, ref string subnet, ref string gateway, ref string dns)
        {
            byte[] command = new byte[1];
            byte[] data = new byte[1];
            if (data.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(data, ref command, true, 2000);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            int msgOffset = 0;
            if (command.Length > 8 && command[8] == 51) msgOffset = 1;
            if (command != null && command.Length > 12 && command[11 + msgOffset] != 0) return Common.getIDGError(command[9], command[11 + msgOffset]);
            else
            {
                rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                // Byte 14 holding ASCII '1' (0x31) means static addressing; any other value reads
                // as not static.
                isStatic = command[14] == 0x31;
                // The payload length comes from bytes 12–13 plus msgOffset, minus the 2 bytes that
                // come before the address text. For example 00 1A gives 26 - 2 = 24 bytes, copied
                // from byte 16 plus msgOffset.
                int dataLen = command[12 + msgOffset] * 256 + command[13 + msgOffset] - 2;
                byte[] ipconfig = new byte[dataLen];
                Array.Copy(command, 16 + msgOffset, ipconfig, 0, ipconfig.Length);
                // NUL separators are replaced with '^' so the text can be split on one character.
                // A '^' already in the data would also split a field.
                for (int i = 0; i < ipconfig.Length; i++) if (ipconfig[i] == 0) ipconfig[i] = (byte)'^';
                string ipstring = Encoding.UTF8.GetString(ipconfig);
                char[] delimiterChars = { '^' };
                // A trailing NUL produces an empty last element, so "a\0b\0c\0d\0" yields a, b, c,
                // d and "". Fields beyond the array's length leave the matching ref arguments
                // unchanged.
                string[] fields = ipstring.Split(delimiterChars);
                if (fields.Length > 0) address = fields[0];
                if (fields.Length > 1) subnet = fields[1];
                if (fields.Length > 2) gateway = fields[2];
                if (fields.Length > 3) dns = fields[3];
            }
            return rt;
        }

        public static RETURN_CODE config_getSerialNumber(ref string sNumber)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            bool prependSTX = true;
            // Same ACK/NAK reply handling as config_getModelNumber, with a different fixed
            // request.
            command = Common.getByteArray("784602");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, prependSTX);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6 || data.Length < 2) //eg: zero-length SPp data 06 00 03 15 er cc  or  15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            byte[] mn = new byte[data.Length - 1];
            for (int i = 0; i < data.Length - 1; i++) mn[i] = data[i + 1];

            // If the bytes after the 0x06 are exactly 15 62 00, the text "No Serial Number" is
            // returned instead of decoding those bytes.
            byte[] test = new byte[3] { 0x15, 0x62, 0x00 };
            if (mn.SequenceEqual(test))
                sNumber = "No Serial Number";
            else
                sNumber = Encoding.ASCII.GetString(mn);
            return rt;
        }

        private static RETURN_CODE config_setSerialNumber(string serial)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];

            // A null or empty serial is replaced with the default "156200", which skips the
            // 9-or-10 length rule that applies to every other input.
            if (serial == null || serial.Length == 0) serial = "156200";
            else if (serial.Length != 9 && serial.Length != 10) return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;
            // The serial text is converted to hex by IDT_Device.sharedController.asciiToHex and
            // appended to the fixed request prefix before being turned into bytes.
            string ssn = IDT_Device.sharedController.asciiToHex(serial);
            command = Common.getByteArray("784603" + ssn);

            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            // A setter only needs the leading 0x06; no payload is read.
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            return rt;
        }

        public static RETURN_CODE config_setLEDController(bool firmwareControlMSRLED, bool firmwareControlICCLED = true)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            bool prependSTX = true;
            byte valueMSR = 0x00;
            byte valueICC = 0x00;
            // Each byte is 0x00 when firmware controls that LED and 0x01 when it does not. Both
            // are written as two hex digits into the fixed request after "7853011108".
            if (firmwareControlMSRLED == false) valueMSR = 0x01;
            if (firmwareControlICCLED == false) valueICC = 0x01;

            command = Common.getByteArray("7853011108" + valueMSR.ToString("X2") + valueICC.ToString("X2") + "000000000000");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;

            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, prependSTX);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }

            // The software-control flag is set only after the device acknowledges, and it is
            // always the opposite of the firmware-control argument. Only the MSR flag is updated
            // here, even though the ICC byte is also sent.
            IDT_Device.softwareControlMSRLED = !firmwareControlMSRLED;

            return rt;
        }

        public static RETURN_CODE config_getLEDController(ref bool firmwareControlMSRLED, ref bool firmwareControlICCLED)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            bool prependSTX = true;

            command = Common.getByteArray("78520111");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;

            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, prependSTX);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }

            // Reply bytes 5 and 6 hold the MSR and ICC settings; 0x00 means firmware control,
            // matching the encoding used by config_setLEDController.
            if (data[5] == 0x00) firmwareControlMSRLED = true;
            else firmwareControlMSRLED = false;
            if (data[6] == 0x00) firmwareControlICCLED = true;
            else firmwareControlICCLED = false;

            // Both software-control flags on IDT_Device are refreshed from the values just read.
            IDT_Device.softwareControlMSRLED = !firmwareControlMSRLED;
            IDT_Device.softwareControlICCLED = !firmwareControlICCLED;

            return rt;
        }

        public static RETURN_CODE config_setBeeperController(bool firmwareControlBeeper)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            bool prependSTX = true;
            byte value = 0x00;

            // 0x00 means firmware controls the beeper and 0x01 means it does not, the same
            // encoding as the LED setting.
            if (firmwareControlBeeper == false) value = 0x01;
            command = Common.getByteArray("7853011204 " + value.ToString("X2") + "000000");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;

            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, prependSTX);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }

            // The flag is updated only after a 0x06 acknowledgement.
            IDT_Device.softwareControlBeeper = !firmwareControlBeeper;

            return rt;
        }

        public static RETURN_CODE config_getBeeperController(ref bool firmwareControlBeeper)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            bool prependSTX = true;

            command = Common.getByteArray("78520112");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;

            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, prependSTX);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }

            // Reply byte 5 is read only if the reply is longer than five bytes. A shorter reply,
            // or any nonzero value, reports that firmware does not control the beeper.
            if (data.Length > 5 && data[5] == 0x00) firmwareControlBeeper = true;
            else firmwareControlBeeper = false;

            IDT_Device.softwareControlBeeper = !firmwareControlBeeper;

            return rt;
        }

        public static RETURN_CODE config_setEncryptionControl(bool msr, bool icc)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            byte value = 0x00;

            // MSR sets bit 0 and ICC sets bit 1, so both true gives 0x03, sent as "03" followed by
            // one zero byte.
            if (msr == true) value |= 0x01;
            if (icc == true) value |= 0x02;

            command = Common.getByteArray("7853010702" + value.ToString("X2") + "00");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;

            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            return rt;
        }

        public static RETURN_CODE config_getEncryptionControl(ref bool msr, ref bool icc)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];

            command = Common.getByteArray("78520107");
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;

            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6 || data.Length < 2) //eg: zero-length SPp data 06 00 03 15 er cc  or  15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            // The four branches cover every value of the low two bits, so msr and icc are always
            // assigned on this path.
            byte setting = data[5];
            // Only the low two bits count. A value of 2 means ICC encryption without MSR.
            if ((setting & 0x03) == 0)
            {
                msr = false;
                icc = false;
            }
            else if ((setting & 0x03) == 1)
            {
                msr = true;
                icc = false;
            }
            else if ((setting & 0x03) == 2)
            {
                msr = false;
                icc = true;
            }
            else if ((setting & 0x03) == 3)
            {
                msr = true;
                icc = true;
            }
            // Only the MSR result is copied to IDT_Device; the ICC result reaches the caller only
            // through the ref argument.
            IDT_Device.isMSREncryptionEnabled = msr;
            return rt;
        }

        public static RETURN_CODE config_setBaudRate(int baud)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];
            // Device type, protocol, connection and port are read before sending, because the
            // serial connection is closed below and these values are needed to reopen it.
            IDT_DEVICE_Types dev = IDT_Device.getDeviceType();
            DEVICE_PROTOCOL_Types prot = IDT_Device.getProtocolType();
            DEVICE_INTERFACE_Types con = IDT_Device.getConnectionType();
            int com = IDT_Device.getSerialPort();
            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            // The local connection is changed only for serial connections and only after the
            // device acknowledges.
            if (con == DEVICE_INTERFACE_Types.DEVICE_INTERFACE_SERIAL)
            {
                Profile.closeDevice(dev, DEVICE_INTERFACE_Types.DEVICE_INTERFACE_SERIAL, "");

                int temp = 0;
                // Codes map to rates: for example 4 gives 9600 and 9 gives 115200. Codes 1, 5 and
                // 8, and any value outside 1–9, leave temp at 0.
                switch (baud)
                {
                    case 1: temp = 0; break;//1200
                    case 2: temp = 2400; break;
                    case 3: temp = 4800; break;
                    case 4: temp = 9600; break;
                    case 5: temp = 0; break;//14400
                    case 6: temp = 19200; break;
                    case 7: temp = 38400; break;
                    case 8: temp = 0; break;//57600
                    case 9: temp = 115200; break; //115200
                }

                // The port is reopened with the same device type, protocol and port number and the
                // mapped rate.
                IDT_Device.useSerialPort(dev, prot, com, temp);
            }
            return rt;
        }

        public static RETURN_CODE config_getBaudRate(ref int baud)
        {
            byte[] data = new byte[1];
            byte[] command = new byte[1];

            if (command.Length < 2) return RETURN_CODE.RETURN_CODE_FAILED;
            RETURN_CODE rt = IDTechComm.sendCommand(command, ref data, true);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS) return rt;
            if (data[0] != 6) //eg: 15 er cc
            {
                if ((data.Length == 3 || data.Length == 6) && data[0] == 0x15) return (RETURN_CODE)((data[1] << 8) + data[2]);
                else return RETURN_CODE.RETURN_CODE_ERR_INVALIDRESPONSE;
            }
            // Reply byte 4 is an ASCII digit, so subtracting '0' gives its numeric value; 0x34
            // ('4') gives 4.
            baud = data[4] - '0';
            return rt;
        }
    }
}
