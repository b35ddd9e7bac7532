using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using IDTechSDK;

namespace Augusta_emv
{
    class IDTech_emv
    {
        /// <summary>
        /// Set to DateTime.Now by the start, authenticate and complete stages as soon as their
        /// command is sent without a transport error, before the reply byte is examined.
        /// </summary>
        private static DateTime emvStart;

        public static string DLL_Version()
        {
            return String.Format("{0}, Version {1}\r\n", 
                FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductName, 
                FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
        }

        public static RETURN_CODE emv_getTerminalID(ref string response)
        {
            byte[] responseEntry = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref responseEntry, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (responseEntry[0] != 0x06 || responseEntry.Length < 2)
            {
                if ((responseEntry.Length == 3 || responseEntry.Length == 6 || responseEntry.Length == 7) && responseEntry[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)responseEntry[1]) << 8) + (int)responseEntry[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            byte[] ID = new byte[responseEntry[7]];

            Array.Copy(responseEntry, 9, ID, 0, ID.Length);

            response = Encoding.UTF8.GetString(ID);
            return rtn;
        }

        /// <summary>
        /// Requests 72 46 09 01 and returns every reply byte after the leading status byte as a hex
        /// string built by Common.getHexStringFromBytes; a reply 06 AB CD yields the two bytes AB
        /// CD.
        /// </summary>
        public static RETURN_CODE emv_getEMVKernelCheckValue(ref string response)
        {
            byte[] responseEntry = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72" + "46" + "0901");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            // A transport failure from sendCommand is returned as is and response is left
            // unchanged.
            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref responseEntry, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            // A reply counts as success only if it starts with 0x06 and has at least one more
            // byte. A 0x15 reply of exactly 3, 6 or 7 bytes becomes a RETURN_CODE with byte 1 as
            // the high byte and byte 2 as the low byte, so 15 F0 05 gives 0xF005; any other shape
            // gives DLL_BAD_RESPONSE.
            if (responseEntry[0] != 0x06 || responseEntry.Length < 2)
            {
                if ((responseEntry.Length == 3 || responseEntry.Length == 6 || responseEntry.Length == 7) && responseEntry[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)responseEntry[1]) << 8) + (int)responseEntry[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            // skip counts extra header bytes dropped after the status byte; at 0 the value is
            // Length - 1 bytes long, so a four-byte reply yields three bytes copied from index 1.
            int skip = 0;
            byte[] KCV = new byte[(responseEntry.Length - 1) - skip];

            for (int i = 0; i < (responseEntry.Length - 1) - skip; i++)
            {
                KCV[i] = responseEntry[i + skip + 1];
            }

            response = Common.getHexStringFromBytes(KCV);
            return rtn;
        }

        /// <summary>
        /// Same request and reply handling as emv_getEMVKernelCheckValue with sub-command 09 02
        /// instead of 09 01; the two methods each hold their own copy of this logic, so a change to
        /// one does not reach the other.
        /// </summary>
        public static RETURN_CODE emv_getEMVConfigurationCheckValue(ref string response)
        {
            byte[] responseEntry = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72" + "46" + "0902");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref responseEntry, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (responseEntry[0] != 0x06 || responseEntry.Length < 2)
            {
                if ((responseEntry.Length == 3 || responseEntry.Length == 6 || responseEntry.Length == 7) && responseEntry[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)responseEntry[1]) << 8) + (int)responseEntry[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            int skip = 0;
            byte[] KCV = new byte[(responseEntry.Length - 1) - skip];

            for (int i = 0; i < (responseEntry.Length - 1) - skip; i++)
            {
                KCV[i] = responseEntry[i + skip + 1];
            }

            response = Common.getHexStringFromBytes(KCV);
            return rtn;
        }

        /// <summary>
        /// Requests 72 46 08 02 and decodes every byte after the status byte with Encoding.ASCII,
        /// which turns any byte above 0x7F into '?'.
        /// </summary>
        public static RETURN_CODE emv_getEMVKernelVersion(ref string response)
        {
            byte[] responseEntry = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72" + "46" + "0802");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref responseEntry, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (responseEntry[0] != 0x06 || responseEntry.Length < 2)
            {
                if ((responseEntry.Length == 3 || responseEntry.Length == 6 || responseEntry.Length == 7) && responseEntry[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)responseEntry[1]) << 8) + (int)responseEntry[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            // Unlike the table reads below, only the single status byte is dropped here, so a
            // reply 06 followed by 5 bytes gives a 5-character version string.
            byte[] kernelVersion = new byte[responseEntry.Length - 1];

            for (int i = 0; i < responseEntry.Length - 1; i++)
            {
                kernelVersion[i] = responseEntry[i + 1];
            }

            response = Encoding.ASCII.GetString(kernelVersion);
            return rtn;
        }

        static RETURN_CODE ctls_removeApplicationData(byte[] AID)
        {
            if (AID == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (AID.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        /// <summary>
        /// Sends 72 46 01 with sub-command 02, then the AID length as a two-byte field whose second
        /// byte is fixed at 00, then the AID; a 7-byte AID is sent as 07 00 followed by its 7
        /// bytes.
        /// </summary>
        public static RETURN_CODE emv_removeApplicationData(byte[] AID)
        {
            // Null and empty AIDs are refused with DLL_PARAMETER_INCORRECT before anything is
            // sent.
            if (AID == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (AID.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724601" + "02" + AID.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(AID));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            // Write commands check only the first reply byte, so any reply starting with 0x06 is
            // success whatever its length; NAK replies are decoded as in the read methods.
            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        public static RETURN_CODE emv_removeCAPKIDG(byte[] capk)
        {
            if (capk == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (capk.Length != 6)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }
            return rtn;
        }

        /// <summary>
        /// Appends capk directly after sub-command 02 with no length field, so the bytes go out
        /// exactly as given; only null and empty input are refused here, while emv_retrieveCAPK
        /// insists on exactly 6 bytes.
        /// </summary>
        public static RETURN_CODE emv_removeCAPK(byte[] capk)
        {
            if (capk == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (capk.Length == 0)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // With a 6-byte capk the command is 72 46 04 02 followed by those 6 bytes, 10 bytes in
            // all.
            command = Common.getByteArray("724604" + "02" + Common.getHexStringFromBytes(capk));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Removes the entries given in crlList with 72 46 85 sub-command 02; the length goes in
        /// one byte followed by a fixed 00, so a 9-byte list is sent as 09 00 and the 9 bytes.
        /// </summary>
        public static RETURN_CODE emv_removeCRL(byte[] crlList)
        {
            if (crlList == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (crlList.Length == 0)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72468502" + crlList.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(crlList));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Sends 72 46 85 04 with no payload, clearing the same 85 group that emv_setCRL writes and
        /// emv_retrieveCRLList reads.
        /// </summary>
        public static RETURN_CODE emv_removeAllCRL()
        {
            byte[] response = new byte[1] { 0 };

            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72468504");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        public static RETURN_CODE emv_removeTransactionAmountLog()
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }
            return rtn;
        }

        /// <summary>
        /// Sub-command 02 of the 72 46 02 group, which emv_retrieveTerminalData reads with 01 and
        /// emv_setTerminalData writes with 03; no payload is sent.
        /// </summary>
        public static RETURN_CODE emv_removeTerminalData()
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724602" + "02");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        static RETURN_CODE emv_removeAllCAPKIDG()
        {

            byte[] response = new byte[1] { 0x02 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        /// <summary>
        /// Sub-command 04 targets the whole 72 46 04 group in one request, whereas emv_removeCAPK
        /// uses 02 with the caller's key bytes.
        /// </summary>
        public static RETURN_CODE emv_removeAllCAPK()
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724604" + "04");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Sub-command 04 of the 72 46 01 group carries no AID, so it addresses every stored
        /// application entry at once rather than one AID as emv_removeApplicationData does.
        /// </summary>
        public static RETURN_CODE emv_removeAllApplicationData()
        {
            byte[] response = new byte[1] { 0 };

            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724601" + "04");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;
            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);
            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;
            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        static RETURN_CODE emv_retrieveAIDListIDG(ref byte[][] response)
        {
            byte[] responseEntry = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref responseEntry, true, 2000);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (responseEntry.Length == 1 && responseEntry[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (responseEntry.Length > 8 && responseEntry[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (responseEntry != null)
            {
                if (responseEntry.Length > 12 && responseEntry[11 + skipBytes] != 0)
                    return Common.getIDGError(responseEntry[9], responseEntry[11 + skipBytes]);
            }

            byte[] tlvdata = new byte[responseEntry.Length - (9 + 3 + 2 + skipBytes)];
            Array.Copy(responseEntry, (9 + 3 + 2 + skipBytes), tlvdata, 0, tlvdata.Length);

            Dictionary<string, Dictionary<string, string>>[] applicationList = Common.processTLVByFFE4(tlvdata);
            if (applicationList.Count() > 0)
            {
                response = new byte[applicationList.Count()][];
                var i = 0;
                foreach (Dictionary<string, Dictionary<string, string>> group in applicationList)
                {
                    Dictionary<string, string> unencryptedTags = null;
                    if (group.TryGetValue("unencrypted", out unencryptedTags))
                    {
                        string tagValue = null;
                        if (unencryptedTags.TryGetValue("FFE7", out tagValue))
                        {
                            if (tagValue == null)
                                tagValue = "00";

                            int intValue = Convert.ToInt32(tagValue, 16);
                            if (intValue == 2)
                            {
                                string tag9F06 = null;
                                if (unencryptedTags.TryGetValue("9F06", out tag9F06))
                                {
                                    unencryptedTags.TryGetValue("FFE4", out tagValue);

                                    string tagCommand = "FFE401" + tagValue + "9F0600" + tag9F06;
                                    byte[] data = Common.getByteArray(tagCommand);
                                    data[6] = (byte)(tag9F06.Length / 2);
                                    response[i++] = data;
                                }
                            }
                        }
                    }
                }

                byte[][] resp2 = new byte[i][];
                for (int j = 0; j < i; j++)
                {
                    resp2[j] = response[j];
                }
                response = new byte[i][];
                for (int j = 0; j < i; j++)
                {
                    response[j] = resp2[j];
                }
            }

            return rtn;
        }

        /// <summary>
        /// Requests 72 46 03 01 and splits the reply into one byte array per application
        /// identifier.
        /// </summary>
        public static RETURN_CODE emv_retrieveAIDList(ref byte[][] response)
        {
            byte[] responseEntry = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72460301");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;
            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref responseEntry, true);
            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;
            if (responseEntry[0] != 0x06 || responseEntry.Length < 2)
            {
                if ((responseEntry.Length == 3 || responseEntry.Length == 6 || responseEntry.Length == 7) && responseEntry[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)responseEntry[1]) << 8) + (int)responseEntry[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            // Byte 1 of the reply gives the number of entries and byte 2 is not read; each entry
            // starts with a length byte followed by one byte that is skipped before the data.
            response = new byte[(int)responseEntry[1]][];
            int j = 3;
            for (int i = 0; i < response.Length; i++)
            {

                // The length byte at j sizes the entry and j then moves past it and the byte after
                // it. Worked: reply 06 02 00 05 00 <5 bytes> 07 00 <7 bytes> gives two entries,
                // the first length read at index 3 and copied from 5 to 9, the second read at 10
                // and copied from 12 to 18.
                response[i] = new byte[(int)responseEntry[j]];
                j = j + 2;

                for (int k = 0; k < response[i].Length; k++)
                {
                    // Running past the end of the reply returns DLL_BAD_RESPONSE, but response has
                    // already been replaced by the new array and keeps whatever entries were
                    // filled before that point.
                    if (j < responseEntry.Length)
                    {
                        response[i][k] = responseEntry[j++];
                    }
                    else
                    {
                        return RETURN_CODE.DLL_BAD_RESPONSE;
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// Sends 72 46 07 sub-command 01 with the tag list (length byte, fixed 00, tags) and parses
        /// the reply into a new IDTTransactionData that replaces the object tlv referred to.
        /// </summary>
        public static RETURN_CODE emv_retrieveTransactionResult(byte[] tags, ref IDTTransactionData tlv)
        {
            if (tags == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (tags.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] Response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // Three requested tags of 2, 2 and 1 bytes give a 5-byte tags array and the length
            // field 05 00.
            command = Common.getByteArray("724607" + "01" + tags.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(tags));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref Response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            byte[] responseData = null;


            if (Response[0] != 0x06 || Response.Length < 2)
            {
                if ((Response.Length == 3 || Response.Length == 6 || Response.Length == 7) && Response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)Response[1]) << 8) + (int)Response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            int skipBytes = 0;

            // With skipBytes at 0 the payload is every byte from index 1 on, the status byte
            // removed.
            responseData = new byte[(Response.Length - 1 - skipBytes)];
            Array.Copy(Response, 1 + skipBytes, responseData, 0, responseData.Length);
            tlv = new IDTTransactionData();

            if (responseData == null)
                return rtn;

            // When IDT_Device.allowEncrypt is set, every payload byte is XORed with 0x55 before
            // parsing, so a received 0xCA becomes 0x9F; the XOR is applied in place on the copied
            // payload.
            if (IDT_Device.allowEncrypt)
            {
                for (int i = 0; i < responseData.Length; i++)
                    responseData[i] = (byte)(responseData[i] ^ 0x55);
            }
            Common.processTLVStream(responseData, ref tlv, true);

            // Both the raw reply and the payload copy are zeroed once parsed, so the data remains
            // only in what Common.processTLVStream stored in tlv.
            Array.Clear(Response, 0, Response.Length);
            Array.Clear(responseData, 0, responseData.Length);

            return rtn;
        }

        /// <summary>
        /// Stores TLV data under an application name using 72 46 01 sub-command 03: name length and
        /// a 00 byte, the name, then the number of tags in tlv and a 00 byte, then the raw TLV.
        /// </summary>
        public static RETURN_CODE emv_setApplicationData(byte[] name, byte[] tlv)
        {
            if (name == null || tlv == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (name.Length == 0 || tlv.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // tlv is parsed only to count its tags; the raw bytes are what gets sent. A null or
            // empty parse result is refused, so input that yields no tags never reaches the
            // reader.
            Dictionary<string, string> dicTLV = Common.processTLVUnencrypted(tlv, false);

            if (dicTLV == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (dicTLV.Count == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            // The count field is the number of parsed tags, not a byte count. Worked: a 5-byte
            // name and a TLV block holding 3 tags give 05 00, the name, 03 00, then the TLV bytes.
            command = Common.getByteArray("724601" + "03" + name.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(name) + dicTLV.Count.ToString("X2") + "00" + Common.getHexStringFromBytes(tlv));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            // Unlike the other table writes in this class, this send passes 2000 as an extra
            // argument to sendCommand.
            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true, 2000);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        public static RETURN_CODE emv_setTerminalID(string terminalID)
        {
            if (terminalID == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (terminalID.Length != 8)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Requests 72 52 01 28 and reads byte 5 of the reply as an ASCII digit; subtracting 0x30
        /// gives the number, so 0x35 becomes 5.
        /// </summary>
        public static RETURN_CODE emv_getTerminalMajorConfiguration(ref int configuration)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72520128");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            // A reply under 6 bytes that passes this check is not guarded before byte 5 is read.
            if (response[0] != 0x06 || response.Length < 2)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            configuration = response[5] - 0x30;
            return rtn;
        }

        /// <summary>
        /// Only 1 to 5 are accepted. The literal "3" in front of the decimal digit forms one byte
        /// 0x31 to 0x35, the ASCII digit that emv_getTerminalMajorConfiguration reads back; 4 gives
        /// 72 53 01 28 01 34.
        /// </summary>
        public static RETURN_CODE emv_setTerminalMajorConfiguration(int configuration)
        {
            if (configuration < 0x01 || configuration > 0x05)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { (byte)configuration };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72530128" + "01" + "3" + configuration.ToString());

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        static RETURN_CODE emv_removeAllCRLIDG()
        {

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        static RETURN_CODE emv_removeCRLIDG(byte[] crl)
        {
            if (crl == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (crl.Length != 9 && crl.Length != 6)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }


        public static RETURN_CODE emv_setException(byte[] exception)
        {
            if (exception == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (exception.Length != 12)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        public static RETURN_CODE emv_removeException(byte[] exception)
        {
            if (exception == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (exception.Length != 12)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        public static RETURN_CODE emv_removeAllExceptions()
        {

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }
            return rtn;
        }
        
        static RETURN_CODE emv_setCRLIDG(byte[] crl)
        {
            if (crl == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (crl.Length != 9)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        public static RETURN_CODE emv_retrieveExceptionList(ref byte[] list)
        {
            byte[] response = new byte[4] { 0x30, 0, 0, 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }
            if (response[11] != 0)
                return Common.getIDGError(response[9], response[11]);

            if (response.Length > 36 + skipBytes)
            {
                list = new byte[response.Length - 26 - skipBytes];
                Array.Copy(response, 26 + skipBytes, list, 0, list.Length);
            }

            return rtn;
        }

        static RETURN_CODE emv_retrieveCRLListIDG(ref byte[] record)
        {
            byte[] response = new byte[4] { 0x30, 0, 0, 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            if (response.Length > 12 + 9 + 9 + skipBytes)
            {
                record = new byte[response.Length - 26 - skipBytes];
                Array.Copy(response, 26 + skipBytes, record, 0, record.Length);
            }

            return rtn;
        }

        public static RETURN_CODE emv_getTransactionLogRecord(ref byte[] record, ref int remaining)
        {
            byte[] response = new byte[2] { 0x01, 0x80 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            remaining = 0;

            if (response.Length > (100+skipBytes))
            {
                record = new byte[response.Length - 26];
                Array.Copy(response, 26 + skipBytes, record, 0, record.Length);

                remaining = response[21 + skipBytes] + (response[20 + skipBytes] << 8) + (response[19 + skipBytes] << 16) + (response[18 + skipBytes] << 24);
            }

            return rtn;
        }

        public static RETURN_CODE emv_getCRLStatus(ref byte[] status)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            status = new byte[response.Length - 14 - skipBytes];
            Array.Copy(response, 14 + skipBytes, status, 0, status.Length);

            return rtn;
        }

        public static RETURN_CODE emv_getTransactionLogStatus(ref byte[] status)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            status = new byte[response.Length - 14 - skipBytes];
            Array.Copy(response, 14 + skipBytes, status, 0, status.Length);

            return rtn;
        }

        public static RETURN_CODE emv_getExemptionLogStatus(ref byte[] status)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            status = new byte[response.Length - 14 - skipBytes];
            Array.Copy(response, 14 + skipBytes, status, 0, status.Length);

            return rtn;
        }

        public static RETURN_CODE emv_clearTransactionLog()
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Same layout as emv_setApplicationData without a name: 72 46 02 sub-command 03, the
        /// parsed tag count and a 00 byte, then the raw TLV; a block holding 4 tags is sent with
        /// the count 04 00.
        /// </summary>
        public static RETURN_CODE emv_setTerminalData(byte[] tlv)
        {
            if (tlv == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (tlv.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // A TLV block that yields no tags, or a null result, is refused with
            // DLL_PARAMETER_INCORRECT before sending.
            Dictionary<string, string> dicTLV = Common.processTLVUnencrypted(tlv, false);

            if (dicTLV == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (dicTLV.Count == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            command = Common.getByteArray("724602" + "03" + dicTLV.Count.ToString("X2") + "00" + Common.getHexStringFromBytes(tlv));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        static RETURN_CODE emv_setCAPKIDG(byte[] key)
        {
            if (key == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (key.Length < 33)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            return rtn;
        }

        /// <summary>
        /// Sends key exactly as given after 72 46 04 sub-command 03, followed by two zero bytes;
        /// there is no length field, so the reader must find the key's extent from its own
        /// contents.
        /// </summary>
        public static RETURN_CODE emv_setCAPK(byte[] key)
        {
            if (key == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (key.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724604" + "03" + Common.getHexStringFromBytes(key) + "0000");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Writes list into the 72 46 85 group with sub-command 03, a two-byte length, the list
        /// bytes and two trailing zero bytes.
        /// </summary>
        public static RETURN_CODE emv_setCRL(byte[] list)
        {
            if (list == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (list.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // The length is split into low and high bytes and sent low byte first, so a 300-byte
            // list (0x012C) is sent as 2C 01; the masks keep only the lower 16 bits of the length.
            int list_Length = list.Length & 0xff;
            int list_Length2 = (list.Length >> 8) & 0xff;

            command = Common.getByteArray("724685" + "03" + list_Length.ToString("X2") + list_Length2.ToString("X2") + Common.getHexStringFromBytes(list) + "0000");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            return rtn;
        }

        static RETURN_CODE emv_retrieveApplicationDataVP8800(byte[] AID, ref byte[] tlv)
        {
            if (AID == null || AID.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] Response = Common.getByteArray("9F0600" + Common.getHexStringFromBytes(AID) + "DFEE4F0102");

            Response[2] = (byte)AID.Length;

            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref Response, true, 2000);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (Response.Length == 1 && Response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (Response.Length > 8 && Response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (Response != null)
            {
                if (Response.Length > 12 && Response[11 + skipBytes] != 0)
                    return Common.getIDGError(Response[9], Response[11 + skipBytes]);
            }

            tlv = new byte[Response.Length - 14 - skipBytes];
            Array.Copy(Response, 14 + skipBytes, tlv, 0, tlv.Length);

            return RETURN_CODE.RETURN_CODE_DO_SUCCESS;
        }

        //
        // Summary:
        //     get application data.
        //
        // Parameters:
        //   AID:
        //     application identifier.
        //
        //   tlv:
        //     tlv.
        //
        // Returns:
        //     Types.RETURN_CODE.
        //
        public static RETURN_CODE emv_retrieveApplicationData(byte[] AID, ref byte[] tlv)
        {
            // Null and empty AIDs are refused before the request is built.
            if (AID == null)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if (AID.Length == 0)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // Sends 72 46 01 sub-command 01, the AID length and a 00 byte, then the AID; a 7-byte
            // AID adds 07 00 and its 7 bytes.
            command = Common.getByteArray("724601" + "01" + AID.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(AID));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06 || response.Length < 2)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            // The first three reply bytes are dropped, the status byte and two bytes after it, so
            // a 10-byte reply yields 7 bytes of TLV.
            tlv = new byte[response.Length - 3];
            for (int i = 0; i < tlv.Length; i++)
                tlv[i] = response[i + 3];

            return rtn;
        }

        static RETURN_CODE emv_retrieveCAPKIDG(byte[] capk, ref byte[] key)
        {
            if (capk == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (capk.Length != 6)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            key = new byte[response.Length - 14 - skipBytes];
            Array.Copy(response, (14 + skipBytes), key, 0, key.Length);

            //swap bytes 26 and 27, because they are returned swaped from the IDT device
            byte temp = key[26];
            key[26] = key[27];
            key[27] = temp;

            return rtn;
        }

        /// <summary>
        /// capk must be exactly 6 bytes; it is appended after 72 46 04 sub-command 01 with no
        /// length field.
        /// </summary>
        public static RETURN_CODE emv_retrieveCAPK(byte[] capk, ref byte[] key)
        {
            if (capk == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (capk.Length != 6)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724604" + "01" + Common.getHexStringFromBytes(capk));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06 || response.Length < 2)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            // Only the status byte is dropped here, one header byte fewer than
            // emv_retrieveCAPKList and the other list reads, so a 20-byte reply gives a 19-byte
            // key.
            key = new byte[response.Length - 1];
            for (int i = 0; i < key.Length; i++)
                key[i] = response[i + 1];

            return rtn;
        }

        static RETURN_CODE ctls_retrieveCAPKRIDIndexes(byte[] RID, ref byte[] indexes)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            if (RID == null)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (RID.Length != 5)
            {
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }
            if (response[11] != 0)
                return Common.getIDGError(response[9], response[11]);
            indexes = new byte[(response[12 + skipBytes]) * 0x100 + response[13 + skipBytes] - 5];
            if (response.Length > 19 + skipBytes)
            {
                for (int i = 0; i < indexes.Length; i++)
                    indexes[i] = response[i + 14 + skipBytes + 5];
            }
            else
            {
                indexes = new byte[0];
            }

            return rtn;
        }

        static RETURN_CODE ctls_retrieveCAPKRIDList(ref byte[] keys)
        {
            byte[] response = new byte[1] { 0x02 };
            byte[] command = new byte[1] { 0 };

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response.Length == 1 && response[0] == 0x00)
                return RETURN_CODE.DLL_UNSUPPORTED_ACTION;

            int skipBytes = 0;
            if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                skipBytes = 1;

            if (response != null)
            {
                if (response.Length > 12 && response[11 + skipBytes] != 0)
                    return Common.getIDGError(response[9], response[11 + skipBytes]);
            }

            keys = new byte[response.Length - 14];
            Array.Copy(response, 14 + skipBytes, keys, 0, keys.Length);

            return rtn;
        }

        static RETURN_CODE emv_retrieveCAPKListIDG(ref byte[] keys)
        {
            return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;
        }

        /// <summary>
        /// Requests 72 46 04 05 and returns the reply from index 3 on, dropping the status byte and
        /// the two bytes after it.
        /// </summary>
        public static RETURN_CODE emv_retrieveCAPKList(ref byte[] keys)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724604" + "05");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06 || response.Length < 2)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            keys = new byte[response.Length - 3];
            for (int i = 0; i < keys.Length; i++)
                keys[i] = response[i + 3];

            return rtn;
        }

        /// <summary>
        /// Reads the 85 group with sub-command 01 and returns the reply bytes from index 3 on, in
        /// the same three-byte-header shape as emv_retrieveCAPKList.
        /// </summary>
        public static RETURN_CODE emv_retrieveCRLList(ref byte[] list)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("72468501");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06 || response.Length < 2)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            list = new byte[response.Length - 3];
            for (int i = 0; i < list.Length; i++)
                list[i] = response[i + 3];

            return rtn;
        }

        /// <summary>
        /// Reads the 72 46 02 group with sub-command 01, the counterpart of emv_setTerminalData,
        /// and returns the reply bytes from index 3 on.
        /// </summary>
        public static RETURN_CODE emv_retrieveTerminalData(ref byte[] tlv)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724602" + "01");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06 || response.Length < 2)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            tlv = new byte[response.Length - 3];
            for (int i = 0; i < tlv.Length; i++)
                tlv[i] = response[i + 3];

            return rtn;
        }

        /// <summary>
        /// Aborts a running transaction: clears local state, pauses listening, sends 72 46 06 and,
        /// on ACK, turns the ICC LED off, reports EVENT_CANCEL and releases the EMV processing and
        /// listening state.
        /// </summary>
        public static RETURN_CODE emv_cancelTransaction()
        {
            // The comm layer's pending wait is cancelled and emvEvent cleared before the reader is
            // contacted, so this local state is reset even if the cancel command later fails.
            IDTechComm.transactionCancel();
            
            Debug.WriteLine("emv_cancelTransaction 1");

            if (IDT_Device.emvEvent)
                IDT_Device.emvEvent = false;

            Debug.WriteLine("emv_cancelTransaction 2");

            // Listening is paused for the exchange; every return after the send below calls
            // Profile.resumeListen to undo it.
            Profile.pauseListen();

            Debug.WriteLine("emv_cancelTransaction 3");

            byte[] response = new byte[1] { 0 };

            byte[] command = new byte[1] { 0 };

            command = Common.getByteArray("724606");

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            Debug.WriteLine("emv_cancelTransaction 4");

			// A 200 pause precedes the send, and a failed first send is retried once after another
			// 200 pause; only the retry's result is used after that.
			Common.pause (200);

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            Debug.WriteLine("emv_cancelTransaction 5");

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                Common.pause(200);
                rtn = IDTechComm.sendCommand(command, ref response, true);
            }

            Debug.WriteLine("emv_cancelTransaction 6");

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                Profile.resumeListen();

                return rtn;
            }


            Debug.WriteLine("emv_cancelTransaction 7");

            // A NAK of 3, 6 or 7 bytes maps bytes 1 and 2 to a RETURN_CODE; a two-byte NAK maps to
            // 0xBB00 plus byte 1, so 15 02 gives 0xBB02.
            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    Profile.resumeListen();
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else if (response.Length == 2 && response[0] == 0x15)
                {
                    Profile.resumeListen();
                    return (RETURN_CODE)(0xBB00 + (int)response[1]);
                }
                else
                {
                    // Any other non-ACK reply still resumes listening, pauses 200 and calls
                    // IDT_Device.cancelKIII before reporting DLL_BAD_RESPONSE.
                    Debug.WriteLine("emv_cancelTransaction 8");

                    Profile.resumeListen();
                    Common.pause(200);
                    IDT_Device.cancelKIII();
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }
            else
            {
                IDT_Device.cancelKIII();

                // The LED is switched off only when _ledStatus is above 0, as emv_startTransaction
                // leaves it; bypassCheck is set just before device_controlLED_ICC is called and
                // _ledStatus is reset to 0 after it.
                if (IDT_Device._ledStatus > 0)
                {
                    Common.pause(200);
                    Debug.WriteLine("emv_cancelTransaction 9");
                    IDT_Device.bypassCheck = true;

                    IDT_Device.sharedController.device_controlLED_ICC(0, 0);
                    IDT_Device._ledStatus = 0;
                }

                Debug.WriteLine("emv_cancelTransaction 10");

                // EVENT_CANCEL is skipped when _cancelEMV is set, and the flag is cleared either
                // way, so the suppression covers one cancel only.
                if (!IDT_Device._cancelEMV)
                    IDT_Device.sendCallback(DeviceState.EVENT_CANCEL, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                IDT_Device._cancelEMV = false;

                Debug.WriteLine("emv_cancelTransaction 11");

                // processingEMV is cleared on the comm object found for the current device and
                // connection type, the same lookup the three transaction stages use to set it.
                IDTechComm comm = Profile.getComm(IDT_Device.getDeviceType(), IDT_Device.getConnectionType(), "");

                if ((comm != null))
                    comm.processingEMV = false;

                Profile.resumeListen();

                Debug.WriteLine("emv_cancelTransaction 12");

				Common.pause (200);
                return rtn;
            }
        }

        //
        // Summary:
        //     continue online transation for CDCVM path.
        //
        // Returns:
        //     Types.RETURN_CODE.
        //
        public static RETURN_CODE emv_continueTransactionForCV(int result, byte[] pinblock)
        {
            if (result < 0 || result > 4)
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            if ((result == 0) && (pinblock != null) && (pinblock.Length != 8))
                return RETURN_CODE.DLL_PARAMETER_INCORRECT;

            byte[] command = new byte[1] { 0 };

            byte[] response = new byte[1] { (byte)result };
            if (pinblock != null && pinblock.Length != 0)
            {
                if (pinblock.Length != 8)
                    return RETURN_CODE.DLL_PARAMETER_INCORRECT;

                response = new byte[9] { (byte)(result), pinblock[0], pinblock[1], pinblock[2], pinblock[3], pinblock[4], pinblock[5], pinblock[6], pinblock[7] };
            }


            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            RETURN_CODE rtn = RETURN_CODE.RETURN_CODE_DO_SUCCESS; ;

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            rtn = IDTechComm.sendCommand(command, ref response, false, 500);

            if (rtn == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {

                if (response != null)
                {
                    for (int i = 0; i < response.Length; i++)
                        response[i] = (byte)(response[i] ^ 0x55);

                    IDT_Device.processReceivedData(IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV, response);

                    Array.Clear(response, 0, response.Length);
                }
                if (response != null)
                {
                    if (IDT_Device.clearArrays)
                        Array.Clear(response, 0, response.Length);
                }

                return RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            }
            else
            {
                if (rtn == RETURN_CODE.STX_TIMEOUT)
                    rtn = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

                int skipBytes = 0;
                if (response.Length > 8 && response[8] == 0x33)// Contactless management is not available
                    skipBytes = 1;

                if (response != null)
                {
                    if (response.Length > 12 && response[11 + skipBytes] != 0)
                        return Common.getIDGError(response[9], response[11 + skipBytes]);
                }

                if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                    return rtn;

                IDT_Device.emvEvent = true;

                return rtn;
            }

        }

        public static RETURN_CODE emv_startTransaction(double amount, double amtOther, int exponent, int type, int timeout, byte[] tags, bool forceOnline)
        {
            // emvEvent is set here, cleared around the USB bus reset and key checks, and set again
            // just before the start command goes out; every failure path after the send clears it
            // again.
            IDT_Device.emvEvent = true;
                
            Debug.WriteLine("emv_startTransaction：wait");

            RETURN_CODE rtn;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // The listen timeout is the transaction timeout plus 5, times 1000, so timeout 30
            // gives 35000.
            IDTechComm.setListenTimeout((timeout + 5) * 1000);

            // _forceOnline and _timeout are stored because emv_authenticateTransaction reads them
            // to build the stage 02 command, so authentication depends on a prior call here.
            IDT_Device._forceOnline = forceOnline;
            IDT_Device._timeout = timeout;

            // _allowFallback becomes the one-byte flag 01 or 00 that follows the stage byte in the
            // command.
            string allowFallback = IDT_Device._allowFallback ? "01" : "00";

            IDTechComm comm = Profile.getComm(IDT_Device.getDeviceType(), IDT_Device.getConnectionType(), "");

            if ((comm != null))
                comm.processingEMV = true;

            // The PIN and online timeouts sent to the reader are both derived from the same
            // timeout value through Common.getTimeout.
            string timeOutPIN = Common.getTimeout(timeout);
            string timeOutOnline = Common.getTimeout(timeout);


            // A null tags array is replaced by an empty one before parsing; tags the caller
            // supplies take precedence, because the defaults below are added only when a tag is
            // absent.
            if (tags == null)
                tags = new byte[0];

            Dictionary<string, string> dicTLV = Common.processTLVUnencrypted(tags, false);

            #region Auto data addition to the EMV container

            string dictionaryData;
            char[] delimiters = new char[] { '.' };

            // 9F02 is built from amount only when the caller did not supply it. The amount's text
            // is split on '.', the fraction is cut or right-padded with '0' to exponent digits,
            // and the whole part is placed right-aligned before it in a 12-digit zero-filled
            // field.
            if (!dicTLV.TryGetValue("9F02", out dictionaryData))
            {
                string[] amountSplit = amount.ToString().Split(delimiters);

                char[] amountl = new char[0];
                if (amountSplit.Length == 2)
                    amountl = amountSplit[1].ToCharArray();

                char[] decimalAmount = new char[exponent];
                char[] difference = amountSplit[0].ToCharArray();

                for (int i = 0; i < exponent; i++)
                    decimalAmount[i] = '0';

                int counter = decimalAmount.Length;

                if (amountl.Length < counter)
                    counter = amountl.Length;

                for (int i = 0; i < counter; i++)
                    decimalAmount[i] = amountl[i];

                char[] finalDecimalArray = new char[12];

                for (int i = 0; i < finalDecimalArray.Length; i++)
                    finalDecimalArray[i] = '0';

                counter = 0;

                // Worked: amount 12.5 with exponent 2 gives whole "12" and fraction "50"; the
                // whole digits land at indexes 8 and 9, the fraction at 10 and 11, giving
                // 000000001250. Amount 1.239 gives 000000000123 because fraction digits beyond
                // exponent are dropped. If whole digits plus exponent exceed 12, the start index
                // is negative and the write throws IndexOutOfRangeException.
                for (int i = (12 - (difference.Length + decimalAmount.Length)); counter < difference.Length; i++)
                    finalDecimalArray[i] = difference[counter++];

                counter = 0;

                for (int i = 12 - decimalAmount.Length; counter < decimalAmount.Length; i++)
                    finalDecimalArray[i] = decimalAmount[counter++];

                dicTLV.Add("9F02", new string(finalDecimalArray));
            }

            if (!dicTLV.TryGetValue("9F03", out dictionaryData))
            {
                // 9F03 is filled the same way from amtOther when absent; amtOther 0 with exponent
                // 2 gives 000000000000.
                string[] amountSplitOther = amtOther.ToString().Split(delimiters);

                char[] otherAmount = new char[0];
                if (amountSplitOther.Length == 2)
                    otherAmount = amountSplitOther[1].ToCharArray();

                char[] decimalAmountOther = new char[exponent];
                char[] differenceOther = amountSplitOther[0].ToCharArray();

                for (int i = 0; i < exponent; i++)
                    decimalAmountOther[i] = '0';

                int counterOther = decimalAmountOther.Length;

                if (otherAmount.Length < counterOther)
                    counterOther = otherAmount.Length;

                for (int i = 0; i < counterOther; i++)
                    decimalAmountOther[i] = otherAmount[i];

                char[] finalDecimalArrayOther = new char[12];

                for (int i = 0; i < finalDecimalArrayOther.Length; i++)
                    finalDecimalArrayOther[i] = '0';

                counterOther = 0;

                for (int i = (12 - (differenceOther.Length + decimalAmountOther.Length)); counterOther < differenceOther.Length; i++)
                    finalDecimalArrayOther[i] = differenceOther[counterOther++];

                counterOther = 0;

                for (int i = 12 - decimalAmountOther.Length; counterOther < decimalAmountOther.Length; i++)
                    finalDecimalArrayOther[i] = decimalAmountOther[counterOther++];

                dicTLV.Add("9F03", new string(finalDecimalArrayOther));
            }

            // 9C comes from type as two uppercase hex digits when absent, so type 9 gives "09" and
            // type 32 gives "20".
            if (!dicTLV.TryGetValue("9C", out dictionaryData))
            {
                dicTLV.Add("9C", type.ToString("X2"));
            }

            #endregion

            // The merged dictionary is re-encoded, so the command carries the caller's tags plus
            // any defaults added above, in the order Common.encodeTags produces.
            tags = Common.encodeTags(dicTLV);

            IDTechComm.forceResetUSBBus();

            IDT_Device.emvEvent = false;

            // When the KIOSK IV HID comm profile reports isAlternate 1, automatic authentication
            // is switched on for emv_authenticateTransaction and a fixed hex string is appended to
            // the tags; the authenticate and complete stages append the same string under the same
            // test.
            if (Profile.getComm(IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV_HID, DEVICE_INTERFACE_Types.HID_INTERFACE, "").isAlternate == 1)
            {
                IDT_Device._autoAuthenticate = true;
                string tempCommand = Common.getHexStringFromBytes(tags) + "DFEE1A485F2857DF4ADF4C849F395F349F279F029F039F349F359F1E9F539F099F41DF4D9F269F10829F369F37959A9C9F339F15DF4FDF4F9F075F255F24DF4BDFEE23DFEE25DFEE265ADF34";

                tags = Common.getByteArray(tempCommand);
            }

            // Key status and encryption control are read only while needCheckDataKeyExist is set,
            // and the flag is cleared afterwards, so later transactions skip these device queries.
            if (IDT_Device.needCheckDataKeyExist)
            {
                byte[] keyStatus = null;
                rtn = IDT_Device.sharedController.device_getKeyStatus(ref keyStatus);
                if (rtn == RETURN_CODE.RETURN_CODE_DO_SUCCESS && keyStatus != null)
                {
                    // Byte 3 of the key status equal to 0x01 marks the data key present; any other
                    // value, 0xFF included, marks it absent. If the status call fails or returns
                    // null, isCheckDataKeyExist keeps its earlier value.
                    if (keyStatus[3] == 0x01)
                        IDT_Device.isCheckDataKeyExist = true;
                    else if (keyStatus[3] == 0xff)
                        IDT_Device.isCheckDataKeyExist = false;
                    else
                        IDT_Device.isCheckDataKeyExist = false;
                }

                bool enableEncrypt = false;
                bool enableMask = false;
                // isMSREncryptionEnabled is updated only when config_getEncryptionControl
                // succeeds, otherwise it keeps its previous value.
                if (IDT_Device.SharedController.config_getEncryptionControl(ref enableEncrypt, ref enableMask) == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    IDT_Device.isMSREncryptionEnabled = enableEncrypt;
                }

                IDT_Device.needCheckDataKeyExist = false;
            }

            // Bit 0x02 of the ICC reader status decides the LED: without a card it is driven with
            // mode 2 and 500, with a card with mode 1 and 0. If the status call leaves cardStatus
            // at 0 the no-card branch is taken. _ledStatus records the mode so the cancel and
            // error paths know to switch it off.
            byte cardStatus = 0;
            IDT_Device.sharedController.icc_getICCReaderStatus(ref cardStatus);
            bool isICCInserted = (cardStatus & 0x02) == 0x02;

            if (!isICCInserted)
            {
                IDT_Device.sharedController.device_controlLED_ICC(2, 500);
                IDT_Device._ledStatus = 2;
            }
            else
            {
                IDT_Device.sharedController.device_controlLED_ICC(1, 0);
                IDT_Device._ledStatus = 1;
            }

            IDT_Device.emvEvent = true;

            // Layout: 72 46 05, stage 01, the fallback flag, the PIN timeout, the online timeout,
            // then the encoded tags.
            command = Common.getByteArray("724605" + "01" + allowFallback + timeOutPIN + timeOutOnline + Common.getHexStringFromBytes(tags));

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            IDTechComm.waitForAdditionalData(false);

            rtn = IDTechComm.sendCommand(command, ref response, true);

            // A transport failure releases processingEMV, resumes listening and clears emvEvent
            // before the error is returned.
            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (comm != null)
                    comm.processingEMV = false;

                Profile.resumeListen();

                IDT_Device.emvEvent = false;

                return rtn;
            }
            else
            {
                // emvStart is stamped as soon as the send succeeds, before the reply is checked,
                // so a NAKed start also updates it.
                emvStart = DateTime.Now;

                // On a non-ACK reply the state is unwound first (processingEMV, listening,
                // emvEvent and the LED when _ledStatus is above 0) and then the NAK shape picks
                // the code as in emv_cancelTransaction: 3, 6 or 7 bytes give bytes 1 and 2, 2
                // bytes give 0xBB00 plus byte 1.
                if (response[0] != 0x06)
                {
                    if (comm != null)
                        comm.processingEMV = false;

                    Profile.resumeListen();

                    IDT_Device.emvEvent = false;

                    if (IDT_Device._ledStatus > 0)
                    {
                        IDT_Device.sharedController.device_controlLED_ICC(0, 0);
                        IDT_Device._ledStatus = 0;
                    }

                    if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                    {
                        return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                    }
                    else if (response.Length == 2 && response[0] == 0x15)
                    {
                        return (RETURN_CODE)(0xBB00 + (int)response[1]);
                    }
                    else
                    {
                        IDT_Device.emvEvent = false;

                        if (comm != null)
                            comm.processingEMV = false;

                        Profile.resumeListen();

                        return RETURN_CODE.DLL_BAD_RESPONSE;
                    }
                }
                else
                {
                    // On ACK the method returns with processingEMV still set and emvEvent true,
                    // leaving the transaction running on the reader for the later stages or a
                    // cancel.
                    IDT_Device.emvEvent = true;

                    return rtn;
                }
            }

        }

        /// <summary>
        /// Answers a display prompt with 72 49 01 06 followed by a payload that depends on the
        /// display mode.
        /// </summary>
        public static RETURN_CODE emv_callbackResponseLCD(EMV_LCD_DISPLAY_MODE type, byte selection)
        {
            byte[] Response = new byte[1] { 0 };

            byte[] command = new byte[1] { 0 };

            StringBuilder sbCmd = new StringBuilder();

            // The selection and the display mode are each sent as one byte written as two hex
            // digits.
            string selection_string = selection.ToString("X2");
            int int_type = (int)type;
            string type_string = int_type.ToString("X2");

            // RESULT sends only the mode, as length 01 00 and the mode byte; other modes send
            // length 04 00, the mode byte, a nested length 01 00 and the selection. Worked:
            // selection 3 in a non-RESULT mode gives 04 00 <mode> 01 00 03.
            if (type == EMV_LCD_DISPLAY_MODE.RESULT)
            {
                sbCmd.Append("0100" + type_string);
            }
            else
            {
                sbCmd.Append("0400" + type_string + "0100" + selection_string);
            }

            // noResponse is called on IDTechComm before the command is built; the PIN and MSR
            // responses do the same.
            IDTechComm.noResponse();

            command = Common.getByteArray("724901" + "06" + sbCmd.ToString());

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;
            // Unlike the PIN and MSR responses, this pauses the EMV listener and leaves it paused
            // on return, then waits 200, calls waitForAdditionalData(false) and sets emvEvent
            // before sending.
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").pauseEMVListen();
            Common.pause(200);
            IDTechComm.waitForAdditionalData(false);
            IDT_Device.emvEvent = true;

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref Response, true);

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (Response[0] != 0x06)
            {
                if ((Response.Length == 3 || Response.Length == 6 || Response.Length == 7) && Response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)Response[1]) << 8) + (int)Response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Answers a PIN prompt with 72 49 02 06 and a payload whose shape depends on type.
        /// </summary>
        public static RETURN_CODE emv_callbackResponsePIN(EMV_PIN_MODE type, byte[] KSN, byte[] PIN)
        {
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            // Only NO_PIN may be sent without PIN bytes; KSN is read only on the path that is
            // neither NO_PIN nor OFFLINE_PIN.
            if (type != EMV_PIN_MODE.NO_PIN)
            {
                if (PIN == null)
                    return RETURN_CODE.DLL_PARAMETER_INCORRECT;
                if (PIN.Length == 0)
                    return RETURN_CODE.DLL_PARAMETER_INCORRECT;
            }

            IDTechComm.noResponse();

            StringBuilder sb = new StringBuilder();

            int value = 0;
            int intAddResponse = (int)type;

            // NO_PIN sends 01 00 00: a length of 1 followed by one zero byte, with no mode byte
            // taken from type.
            if (type == EMV_PIN_MODE.NO_PIN)
            {
                sb.Append("010000");
            }
            else if (type == EMV_PIN_MODE.OFFLINE_PIN)
            {
                // The leading length counts the mode byte, an empty two-byte KSN length 00 00, the
                // two-byte PIN length and the PIN; a 4-byte PIN gives 5 + 4 = 9, sent as 09 00.
                value = 5 + PIN.Length;
                sb.Append(value.ToString("X2") + "00");
                sb.Append(intAddResponse.ToString("X2"));
                sb.Append("0000");
                sb.Append(PIN.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(PIN));
            }
            else
            {
                // The length counts the mode byte, a two-byte KSN length, the KSN, a two-byte PIN
                // length and the PIN; a 10-byte KSN and an 8-byte PIN give 3 + 10 + 2 + 8 = 23,
                // sent as 17 00.
                value = 3 + KSN.Length + 2 + PIN.Length;
                sb.Append(value.ToString("X2") + "00");
                sb.Append(intAddResponse.ToString("X2"));
                sb.Append(KSN.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(KSN));
                sb.Append(PIN.Length.ToString("X2") + "00" + Common.getHexStringFromBytes(PIN));
            }

            byte[] temp = Common.getByteArray("724902" + "06" + sb.ToString());

            command = temp;

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;
            // The EMV listener is paused and any pending wait for additional data cancelled before
            // sending; the listener is resumed right after the send, before its result is checked.
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").pauseEMVListen();
            IDTechComm.cancelWaitForAdditionalData();

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").resumeEMVListen();

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Sends MSR as one length-prefixed field after 72 49 03 06, a 40-byte block giving 28 00
        /// and the data, using the same pause, cancel-wait and resume sequence as
        /// emv_callbackResponsePIN.
        /// </summary>
        public static RETURN_CODE emv_callbackResponseMSR(byte[] MSR)
        {
            
            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            IDTechComm.noResponse();

            StringBuilder sb = new StringBuilder();

            sb.Append(MSR.Length.ToString("X2") + "00");
            sb.Append(Common.getHexStringFromBytes(MSR));

            byte[] temp = Common.getByteArray("724903" + "06" + sb.ToString());

            command = temp;

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").pauseEMVListen();
            IDTechComm.cancelWaitForAdditionalData();

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").resumeEMVListen();

            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return rtn;

            if (response[0] != 0x06)
            {
                if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                {
                    return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                }
                else
                {
                    return RETURN_CODE.DLL_BAD_RESPONSE;
                }
            }

            return rtn;
        }

        public static RETURN_CODE emv_authenticateTransaction(byte[] updatedTLV)
        {

            Debug.WriteLine("emv_authenticateTransaction: wait");

            // When automatic authentication is on and _autoAuthenticateTags has been filled, a
            // copy of those tags replaces whatever the caller passed in updatedTLV.
            if (IDT_Device._autoAuthenticate && IDT_Device._autoAuthenticateTags != null)
            {
                updatedTLV = new byte[IDT_Device._autoAuthenticateTags.Length];
                Array.Copy(IDT_Device._autoAuthenticateTags, updatedTLV, updatedTLV.Length);
            }

            // emvEvent is set before sending and is not cleared on the transport-failure path
            // below.
            IDT_Device.emvEvent = true;

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            IDTechComm comm = Profile.getComm(IDT_Device.getDeviceType(), IDT_Device.getConnectionType(), "");

            if ((comm != null))
                comm.processingEMV = true;

            if (updatedTLV == null)
                updatedTLV = new byte[0];

            IDTechComm.waitForAdditionalData(false);

            // forceOnline and the timeout come from the values emv_startTransaction stored. The
            // command is 72 46 05, stage 02, the force-online flag, the timeout and the TLV.
            string forceOnline = IDT_Device._forceOnline ? "01" : "00";
            string additionalTimeOut = Common.getTimeout(IDT_Device._timeout);

            byte[] temp = Common.getByteArray("724605" + "02" + forceOnline + additionalTimeOut + Common.getHexStringFromBytes(updatedTLV));
            
            command = temp;            
            

            // Under the isAlternate profile the same fixed hex string as in emv_startTransaction
            // is appended and the command is rebuilt from the extended TLV.
            if (Profile.getComm(IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV_HID, DEVICE_INTERFACE_Types.HID_INTERFACE, "").isAlternate == 1)
            {
                string tempCommand = Common.getHexStringFromBytes(updatedTLV) + "DFEE1A485F2857DF4ADF4C849F395F349F279F029F039F349F359F1E9F539F099F41DF4D9F269F10829F369F37959A9C9F339F15DF4FDF4F9F075F255F24DF4BDFEE23DFEE25DFEE265ADF34";

                updatedTLV = Common.getByteArray(tempCommand);

                command = Common.getByteArray("724605" + "02" + forceOnline + additionalTimeOut + Common.getHexStringFromBytes(updatedTLV));
            }



            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            // The EMV listener is paused before sending; it is resumed on the failure paths below
            // but not on ACK.
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").pauseEMVListen();

            IDTechComm.waitForAdditionalData(false);

            
            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);

            // A transport failure clears processingEMV and resumes listening before returning the
            // error.
            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if ((comm != null))
                    comm.processingEMV = false;

                Profile.resumeListen();

                return rtn;
            }
            else
            {
                emvStart = DateTime.Now;

                if (response[0] != 0x06)
                {
                    // A NAK raises EVENT_ERROR with the decoded code and then calls
                    // emv_cancelTransaction, which on an ACK also raises EVENT_CANCEL unless
                    // _cancelEMV is set, before the same decoded code is returned.
                    if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                    {
                        IDT_Device.sendCallback(DeviceState.EVENT_ERROR, null, null, null, (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]), "");

                        emv_cancelTransaction();

                        return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                    }
                    else
                    {
                        // Any other reply also raises EVENT_ERROR and cancels; if _ledStatus is
                        // still above 0 after the cancel, a background task waits for card
                        // removal, then processingEMV and listening are released.
                        IDT_Device.sendCallback(DeviceState.EVENT_ERROR, null, null, null, RETURN_CODE.DLL_BAD_RESPONSE, "");

                        emv_cancelTransaction();

                        if (IDT_Device._ledStatus > 0)
                        {
#pragma warning disable 0219, 4014
                            Task listenForCardRemoval_Task = Task.Factory.StartNew(() => IDT_Device.sharedController.device_listenForCardRemoval());
#pragma warning restore 0219, 4014
                        }

                        if ((comm != null))
                            comm.processingEMV = false;

                        Profile.resumeListen();

                        return RETURN_CODE.DLL_BAD_RESPONSE;
                    }
                }
                else
                {
                    IDT_Device.emvEvent = true;

                    return rtn;
                }
            }
        }

        public static RETURN_CODE emv_completeTransaction(bool commError, byte[] authCode, byte[] iad, byte[] tlvScripts, byte[] tlv)
        {

            Debug.WriteLine("emv_completeTransaction：wait");

            byte[] response = new byte[1] { 0 };
            byte[] command = new byte[1] { 0 };

            IDTechComm comm = Profile.getComm(IDT_Device.getDeviceType(), IDT_Device.getConnectionType(), "");

            if ((comm != null))
                comm.processingEMV = true;

            // cError is 00 when commError is true and 01 when it is false, and authCode, iad and
            // tlvScripts are sent only when commError is false.
            string cError = commError ? "00" : "01";

            string tempTime = "";
            string authC = "";
            string iadString = "";
            string scripts = "";

            if (!commError)
            {
                // authCode and iad are wrapped as TLV with tags 8A and 91 and a one-byte length,
                // so a two-byte authCode 30 30 becomes 8A 02 30 30; tlvScripts is appended without
                // wrapping.
                if (authCode != null)
                    authC = "8A" + authCode.Length.ToString("X2") + Common.getHexStringFromBytes(authCode);
                if (iad != null)
                    iadString = "91" + iad.Length.ToString("X2") + Common.getHexStringFromBytes(iad);
                if (tlvScripts != null)
                    scripts = Common.getHexStringFromBytes(tlvScripts);
            }

            // The extra tlv is uppercased as hex so the DFEF510101 search matches regardless of
            // case; when found, _bypassCompletion is set and every occurrence of that text is
            // removed before sending.
            if (tlv != null)
                tempTime = Common.getHexStringFromBytes(tlv).ToUpper();
            if (tempTime.Contains("DFEF510101"))
            {
                IDT_Device._bypassCompletion = true;
                tempTime = tempTime.Replace("DFEF510101", "");
            }

            // Layout: 72 46 05, stage 03, the cError byte, then the 8A and 91 fields, the scripts
            // and the extra TLV in that order.
            byte[] temp2 = Common.getByteArray("724605" + "03" + cError + authC + iadString + scripts + tempTime);

            command = temp2;

            // Under the isAlternate profile the fixed hex string is appended after the extra TLV
            // and the command is rebuilt.
            if (Profile.getComm(IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV_HID, DEVICE_INTERFACE_Types.HID_INTERFACE, "").isAlternate == 1)
            {
                tempTime += "DFEE1A485F2857DF4ADF4C849F395F349F279F029F039F349F359F1E9F539F099F41DF4D9F269F10829F369F37959A9C9F339F15DF4FDF4F9F075F255F24DF4BDFEE23DFEE25DFEE265ADF34";
                command = Common.getByteArray("724605" + "03" + cError + authC + iadString + scripts + tempTime);
            }

            if (command.Length < 2)
                return RETURN_CODE.DLL_FEATURE_UNAVAILABLE;

            // The EMV listener is paused and waitForAdditionalData(false) called before the final
            // stage command goes out.
            Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").pauseEMVListen();

            IDTechComm.waitForAdditionalData(false);

            RETURN_CODE rtn = IDTechComm.sendCommand(command, ref response, true);


            if (rtn != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if ((comm != null))
                    comm.processingEMV = false;

                Profile.resumeListen();

                return rtn;
            }
            else
            {
                // emvStart is stamped when the send succeeds, whatever the reply byte turns out to
                // be.
                emvStart = DateTime.Now;

                if (response[0] != 0x06)
                {
                    if (IDT_Device._ledStatus > 0)
                    {
#pragma warning disable 0219, 4014
                        Task listenForCardRemoval_Task = Task.Factory.StartNew(() => IDT_Device.sharedController.device_listenForCardRemoval());
#pragma warning restore 0219, 4014
                    }

                    // This NAK return clears processingEMV and resumes listening, like the
                    // bad-response branch below.
                    if ((response.Length == 3 || response.Length == 6 || response.Length == 7) && response[0] == 0x15)
                    {
                        if ((comm != null))
                            comm.processingEMV = false;

                        Profile.resumeListen();

                        return (RETURN_CODE)((((int)response[1]) << 8) + (int)response[2]);
                    }
                    else
                    {
                        if ((comm != null))
                            comm.processingEMV = false;

                        Profile.resumeListen();

                        return RETURN_CODE.DLL_BAD_RESPONSE;
                    }
                }
                else
                {
                    // On ACK processingEMV stays set and the EMV listener stays paused, and
                    // emvEvent is set to true before returning.
                    IDT_Device.emvEvent = true;

                    return rtn;
                }
            }         
        }
    }
}
