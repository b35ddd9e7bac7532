/*
 * Turns raw frames from card readers into IDTTransactionData records and reports each result
 * through IDT_Device.sendCallback. processReceivedData is the single public entry point. It reads
 * the sender type, protocol, frame length and marker bytes, together with the static IDT_Device
 * flags emvEvent, cardSwiped, pinpadEvent, creditdebitEvent and _bypassCompletion, to choose one
 * branch. Most branches fill a new record, send one callback, blank the track strings, zero arrays
 * when clearArrays is set, cancel paired kiosk readers and reset SDK status. The private parsers
 * decode the swipe layouts, and checkTTK reshapes EMV tags into a fixed tag set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading.Tasks;
using IDTechSDK;

#pragma warning disable 1591

namespace Augusta_KB_parse
{
    /// <summary>
    /// Static-only parser. Its one static field carries an attribute byte from one frame to the
    /// next and into checkTTK, so overlapping calls share that value.
    /// </summary>
    class IDTech_parse
    {
        /// <summary>
        /// Holds the last attribute byte taken from a frame or from tag DFEE26, and
        /// setTransactionAttributes is fed from it. It is not reset on entry except in the
        /// reader-family EMV branch, so checkTTK and the shared tail of processReceivedData apply
        /// an earlier frame's value when no DFEE26 tag is present.
        /// </summary>
        private static byte attributeByte = 0;

        public static String DLL_Version()
        {
            String s;
            // Each lookup reopens the version resource of the same file, so both values come from
            // one FileVersionInfo source even though it is fetched twice.
            String productName = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductName;
            String buildVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            // String.Format writes an empty slot for a null field, so a missing product name or
            // version still yields the comma, the word Version and the line break.
            s = String.Format("{0}, Version {1}\r\n", productName, buildVersion);
            return s;
        }

        /// <summary>
        /// Parses the plaintext swipe layout into a record fixed as plaintext MSR with isCTLS 2.
        /// Three length bytes at offsets 3-5 are followed by the track texts from offset 9. Each
        /// track may be followed by a single 13 byte, which is skipped. Only track 2 is inspected
        /// further, for the chip flag.
        /// </summary>
        private static void parserPlaintextNGAMSRFormat(IDTTransactionData cData, byte[] resData)
        {
            cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_NITECREST;
            cData.captureCardType = CAPTURE_CARD_TYPE.CAPTURE_CARD_TYPE_MSR_PLAINTEXT;
            cData.isCTLS = 2;
            // Bytes 3, 4 and 5 carry the three track lengths. A zero length skips that track
            // entirely and leaves its string null.
            cData.msr_track1Length = resData[3];
            cData.msr_track2Length = resData[4];
            cData.msr_track3Length = resData[5];
            // Track text starts at offset 9 and the tracks follow one another. For lengths 10, 20
            // and 0 with no separators, track 1 is bytes 9-18 and track 2 is bytes 19-38.
            int i = 9;
            if (cData.msr_track1Length > 0)
            {
                cData.msr_track1 = Common.byteToString(resData, i, cData.msr_track1Length);
                i += cData.msr_track1Length;
                // The separator test reads the byte just past the track. The frame must therefore
                // hold at least one byte after each present track, or this read goes out of range.
                if (resData[i] == 13)
                    i++;
            }
            if (cData.msr_track2Length > 0)
            {
                cData.msr_track2 = Common.byteToString(resData, i, cData.msr_track2Length);
                // Chip detection reads the text after the first '='. Index 4 of that text is the
                // first service-code digit after the four-digit expiry in the standard track 2
                // layout.
                String[] buff = cData.msr_track2.Split(new Char[] { '=' });
                if (buff != null)
                    if (buff.Length > 1)
                    {
                        String str = buff[1];
                        if (str.Length >= 5)
                        {
                            // A '2' or '6' marks the card as chip-capable, giving iccPresent 1,
                            // and any other digit sets 2 if iccPresent was still 0. For text after
                            // '=' of "2512201", index 4 is '2', giving 1. A field shorter than
                            // five characters leaves iccPresent untouched.
                            Char ch = (Char)str[4];
                            if (ch == '2' || ch == '6')
                                cData.iccPresent = 1;
                            if (cData.iccPresent == 0)
                                cData.iccPresent = 2;
                        } //	end if (buff.Length >= 5)
                    } //	end if (buff.Length > 1)
                // The index moves past track 2 only after the chip check, so track 3 still starts
                // right after track 2 and its optional separator.
                i += cData.msr_track2Length;
                if (resData[i] == 13)
                    i++;
            } //	end if (cData.msr_track2Length > 0)
            if (cData.msr_track3Length > 0)
            {
                // Track 3 is read last with the same length-then-separator rule. A frame that ends
                // exactly at the last track byte fails the separator read.
                cData.msr_track3 = Common.byteToString(resData, i, cData.msr_track3Length);
                i += cData.msr_track3Length;
                if (resData[i] == 13)
                    i++;
            }
            // The event is set only after all tracks are read. The capture type, encryption type
            // and isCTLS were fixed at entry whatever the frame contains.
            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
        }

        /// <summary>
        /// Decodes an encrypted swipe frame with this header: byte 0 holds the capture attributes,
        /// bytes 6-8 the three clear-track lengths, byte 9 the track-present flags and byte 10 the
        /// encrypted-field flags. Fields follow from offset 11 in a fixed order, each present only
        /// when its flag bit is set: masked tracks 1-3, encrypted tracks 1-3, an 8-byte session ID,
        /// three 20-byte hashes, a 10-character serial number and a 10-byte KSN. The running index
        /// i is the only state, so one wrong flag shifts every later field.
        /// </summary>
        private static void parserUniPayEncryptionMSRFormat(IDTTransactionData cData, byte[] resData)
        {
            cData.msr_rawData = resData;
            // Bit 1 of byte 0 picks the cipher: set means AES-128 and clear means TDES. The same
            // choice sets the block size used to size the encrypted tracks below.
            if( (resData[0] & 2) == 2 )
                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;
            if( (resData[0] & 2) == 0 )
                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES;
            // The whole attribute byte also goes to setTransactionAttributes, with a zero
            // secondary value. Byte 5 is kept as the capture encode status.
            IDTTransactionData.setTransactionAttributes(resData[0], ref cData, (byte)0);
            cData.msr_captureEncodeStatus = resData[5];
            int track1Length   = resData[6];
            int track2Length   = resData[7];
            int track3Length   = resData[8];
            // In byte 9, bits 0-2 mark masked tracks 1-3 and bit 5 marks a chip card. In byte 10,
            // bits 0-2 mark encrypted tracks, bits 3-5 the hashes, bit 6 the session ID and bit 7
            // the KSN.
            char trackdatapresent = (char)resData[9];
            char trackencrypted   = (char)resData[10];
            int multiple;
            int	i;

            // Encrypted tracks are padded to whole cipher blocks: 8 bytes for TDES and 16 for
            // AES-128.
            multiple = 8;
            if (cData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128)
            {
                multiple = 16;
            }

            // iccPresent becomes 1 when bit 5 of the track-present byte is set and 2 otherwise,
            // unless an earlier step already set a value.
            if( (trackdatapresent & 0x20) == 0x20 )
                cData.iccPresent = 1;
            if (cData.iccPresent == 0)
                cData.iccPresent = 2;

            // Masked track data begins right after the two flag bytes at offsets 9 and 10.
            i = 11;
            if( (trackdatapresent & 0x01) == 0x01 )
            {
                // Each masked track is copied as one char per byte using its length from bytes
                // 6-8. An absent track keeps its string null and does not advance the index.
                Char[] buff = new Char[track1Length];
                for (int j = 0; j < buff.Length; j++)
                    buff[j] = (Char)resData[i + j];
                i += track1Length;
                cData.msr_track1 =  new String(buff);
                cData.msr_track1Length = track1Length;
            }

            if( (trackdatapresent & 0x02) == 0x02 )
            {
                Char[] buff = new Char[track2Length];
                for (int j = 0; j < buff.Length; j++)
                    buff[j] = (Char)resData[i + j];
                // The index advances by the clear track 2 length, so track 3 or the first
                // encrypted block starts right after it.
                i += track2Length;
                cData.msr_track2 = new String(buff);
                cData.msr_track2Length = track2Length;
            }
            
            if( (trackdatapresent & 0x04) == 0x04 )
            {
                Char[] buff = new Char[track3Length];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[j] = (Char)resData[ i + j ];
                // After the last masked track the index points at the first encrypted block, if
                // bit 0, 1 or 2 of byte 10 is set.
                i += track3Length;
                cData.msr_track3 = new String(buff);
                cData.msr_track3Length = track3Length;
            }

            // Encrypted track lengths are not sent. They are derived from the clear length rounded
            // up to the block size.
            if( (trackencrypted & 0x01) == 0x01 )
            {
                // Padding is the block size minus the remainder, and a full block of padding is
                // turned into zero. With TDES, a track 1 length of 37 gives 8 - 5 = 3, so 40 bytes
                // are read. A length of 40 gives 8, reset to 0, so 40 bytes are read. With AES,
                // length 37 gives 16 - 5 = 11, so 48 bytes are read.
                int	nRoundBytes1 = multiple - track1Length % multiple;
                if(nRoundBytes1 == multiple )
                    nRoundBytes1 = 0;
                nRoundBytes1 += track1Length ;
                byte[] buff = new byte[nRoundBytes1];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[ j ] = resData[ i + j ];
                i += nRoundBytes1;
                cData.msr_encTrack1 = buff;
            }

            if( (trackencrypted & 0x02) == 0x02 )
            {
                // Track 2 uses the same rounding. For a 19-byte track under AES, 16 - 3 = 13 bytes
                // of padding gives 32 bytes.
                int	nRoundBytes2 = multiple - track2Length % multiple;
                if (nRoundBytes2 == multiple)
                    nRoundBytes2 = 0;
                nRoundBytes2 += track2Length;
                byte[] buff = new byte[nRoundBytes2];
                for (int j = 0; j < buff.Length; j++)
                    buff[j] = resData[i + j];
                i += nRoundBytes2;
                cData.msr_encTrack2 = buff;
            }
            
            if( ( trackencrypted & 0x04 ) == 0x04 )
            {
                // Track 3 uses the same rounding, written as length plus padding. A length of 0
                // with the flag set reads nothing, because 0 % 8 gives a full block, which becomes
                // 0.
                int	nRoundBytes3 = multiple  - track3Length % multiple;            
                if(nRoundBytes3 == multiple )
                    nRoundBytes3 = 0;
                nRoundBytes3 = track3Length + nRoundBytes3;
                byte[] buff = new byte[nRoundBytes3];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[ j ] = resData[ i + j ];
                i += nRoundBytes3;
                cData.msr_encTrack3 = buff;
            }

            // Bit 6 of the encrypted-field byte adds an 8-byte session ID directly after the
            // encrypted tracks.
            if( (trackencrypted & 0x40) == 0x40 )
            {
                byte[] buff = new byte[8];
                for (int j = 0; j < buff.Length; j++)
                    buff[j] = resData[i + j];
                i += 8;
                cData.msr_sessionID = buff;
            }
    
            // Bits 3, 4 and 5 each add a 20-byte hash, in track order, after the session ID.
            if( (trackencrypted & 0x08) == 0x08 )
            {
                byte[] buff = new byte[20];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[j] = resData[ i+j];
                i += buff.Length;
                cData.msr_hashTrack1 = buff;
            }
            if( (trackencrypted & 0x10) == 0x10 )
            {
                byte[] buff = new byte[20];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[j] = resData[ i+j];
                i += buff.Length;
                cData.msr_hashTrack2 = buff;
            
            }
            if( (trackencrypted & 0x20 ) == 0x20 )
            {
                byte[] buff = new byte[20];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[j] = resData[ i+j];
                i += buff.Length;
                cData.msr_hashTrack3 = buff;
            }
            // The serial number is read only when more than 10 bytes remain, so a frame with
            // exactly 10 bytes left leaves device_RSN unset. It is read as 10 chars, one per byte.
            if( (resData.Length - i) > 10)
            {
                Char[]  buff = new Char[10];
                for( int j = 0 ; j < buff.Length ; j++ )
                    buff[j] = (Char)resData[ i+j];
                i += 10;
                cData.device_RSN = new String(buff);
            }

            // The 10-byte KSN needs bit 7 of the encrypted-field byte and also more than 10 bytes
            // remaining after the serial number. With exactly 10 bytes left the KSN is skipped.
            if ((trackencrypted & 0x80) == 0x80 && (resData.Length - i) > 10)
            {
                byte[] buff = new byte[10];
                for (int j = 0; j < buff.Length; j++)
                    buff[j] = resData[i + j];
                i += buff.Length;
                cData.msr_KSN = buff;
            }
            return;
        }

        /// <summary>
        /// Parses a plaintext swipe frame whose byte 0 is an attribute byte and whose remaining
        /// bytes are track text. Tracks are parsed only when the text starts with '%'. Otherwise
        /// only the encryption type and attributes are set.
        /// </summary>
        private static void parserUniPayPlaintextMSRFormat(IDTTransactionData cData, byte[] resData)
        {
            // The text is bytes 1 to the end, one char per byte, so a one-byte frame yields empty
            // text.
            Char[]	buff = new Char[resData.Length - 1];
            for (int i = 0; i < buff.Length; i++)
                buff[i] = (Char)resData[i + 1];
            // Bit 1 of byte 0, shifted down and increased by one, gives enum value 1 when clear
            // and 2 when set.
            cData.captureEncryptType = (CAPTURE_ENCRYPT_TYPE)(((resData[0] & 0x02) >> 1) + 1);
            IDTTransactionData.setTransactionAttributes(resData[0], ref cData, (byte)0);
            if (resData[1] == '%')
            { //	contain track 1 data
                String strBuff = new String(buff);
                // Splitting on '?' leaves each piece holding whatever came after the previous '?',
                // so the second and third pieces begin with their own start sentinel. The text
                // "%A1?;22?" splits into "%A1", ";22" and "", giving track 1 "%A1?", track 2
                // ";22?" and no track 3.
                String [] tracks = strBuff.Split(new Char[]{'?'});
                // The card type defaults to AAMVA. It changes to TLV only when the third piece
                // itself starts with '%'.
                cData.msr_cardType = CAPTURE_ENCODE_TYPE.CAPTURE_ENCODE_TYPE_AAMVA_CARD;
                if( tracks.Count() > 0 )
                {
                    String	track1 = tracks[0];
                    // A piece of one character or less is treated as absent, which also drops the
                    // empty piece left after the final '?'. The '?' removed by the split is
                    // appended back, so each stored length includes it.
                    if(track1.Length > 1 )
                    {
                        cData.msr_track1 = track1 + "?";
                        cData.msr_track1Length = cData.msr_track1.Length;
                    }
                }
				if (tracks.Count() > 1)
				{
					String track2 = tracks[1];
					if (track2.Length > 1)
					{
						cData.msr_track2 = track2 + "?";
						cData.msr_track2Length = cData.msr_track2.Length;
					}
				}
				if (tracks.Count() > 2)
				{
					String track3 = tracks[2];
					if (track3.Length > 1)
					{
						cData.msr_track3 = track3 + "?";
						cData.msr_track3Length = cData.msr_track3.Length;

						// A third piece opening with '%' changes only the card type, and the track
						// text is kept exactly as split.
						if (cData.msr_track3.StartsWith("%"))
						{ //	contain track 3 data
							cData.msr_cardType = CAPTURE_ENCODE_TYPE.CAPTURE_ENCODE_TYPE_TLV_CARD;
						}
					}
				}
            }
        }

        /// <summary>
        /// Asks Common.checkNotification whether the frame is a notification. If it is, the frame
        /// is consumed and true is returned; otherwise the method returns false and changes
        /// nothing. Only the three key-injection types produce a callback, OTHERNOTIFICATION,
        /// carrying a fresh record that holds just the notification type. Any other recognised type
        /// is swallowed with no callback.
        /// </summary>
        private static bool	processNotification(byte[]	respI)
        {
            EVENT_NOTIFICATION_Types	 notification_Type = EVENT_NOTIFICATION_Types.EVENT_NOTIFICATION_Types_NONE;
            if(Common.checkNotification(respI, ref notification_Type))
            {
	            RETURN_CODE	 returnCode = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                IDTTransactionData	cData = new IDTTransactionData();
                cData.Notification = notification_Type;
	            switch(notification_Type)
	            {
                    case EVENT_NOTIFICATION_Types.EVENT_NOTIFICATION_Types_KEY_INJECTION_ERROR:
                    case EVENT_NOTIFICATION_Types.EVENT_NOTIFICATION_Types_KEY_INJECTION_INPROGRESS:
                    case EVENT_NOTIFICATION_Types.EVENT_NOTIFICATION_Types_KEY_INJECTION_SUCCESS:
                        // SDK status is reset before the callback, so a handler that issues a new
                        // command from inside the callback starts from an idle state.
                        IDT_Device.resetSDKStatus();
                        IDT_Device.sendCallback(DeviceState.DeviceState_OTHERNOTIFICATION, null, cData, null, returnCode, "");
                        break;
                    case EVENT_NOTIFICATION_Types.EVENT_NOTIFICATION_Types_NONE:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on a Task started after a start-transaction success when
        /// IDT_Device._autoAuthenticate is set. It resets SDK status first and then issues the
        /// authenticate call on the shared controller with a null argument.
        /// </summary>
        private static void threadAuthenticate()
        {
            IDT_Device.resetSDKStatus();
            IDT_Device.sharedController.emv_authenticateTransaction(null);
        }

        /// <summary>
        /// Routes one received frame from the given sender, and the order of checks matters. The
        /// sequence is: VP5300 status frames and Augusta S swipes; the cancel window; TLV EMV
        /// callbacks and TLV swipe replies; notifications; IDTech-protocol swipes; PIN-pad replies;
        /// TDYNAMO fallback frames; NAKs and cancels; EMV results or swipe data; and finally a
        /// shared tail that sends whatever was parsed. Most branches end with the same
        /// wipe-cancel-reset sequence and return. A few do not return and carry on into later
        /// checks.
        /// </summary>
        public static void processReceivedData(IDT_DEVICE_Types sender, byte[] resData )
        {
            Debug.WriteLine("Process Received Data>>>>>>>>>>>>>>>>>>>>>>>>");
            // Sets the offset for a framed variant. When the frame begins with a fixed four-byte
            // prefix and byte 8 is 0x33, every field read at 11+l or later shifts one byte right,
            // while byte 10 stays where it is.
            int l = 0;
            if (resData.Length > 9 && resData[0] == 0x56 && resData[1] == 0x69 && resData[2] == 0x56 && resData[3] == 0x4f && resData[8] == 0x33)
                l = 1;


            // The EMV fallback flag is cleared for every frame before any branch runs.
            IDT_Device.__fallbackEMV = false;
            // A VP5300 frame with byte 10 equal to 0x02 is a status frame. Status 0x08 at 11+l is
            // reported as UNINITIALIZED and the frame is dropped. Any other status marks an EMV
            // event so that the EMV branches below pick the frame up.
            if (sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300 && resData != null && resData.Length > 11 && resData[10] == 0x02)
            { 
                if (resData[11 + l] == 0x08)
                {
                    IDT_Device.sendCallback(DeviceState.DeviceState_UNINITIALIZED, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                    // The buffer belongs to the caller, and the code zeroes it in place before
                    // each return when clearArrays is set.
                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);

                    return;
                }
                IDT_Device.emvEvent = true;
            }

            // Augusta S frames are handled here, before the cancel window and before any protocol
            // test.
            if (sender == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S)
            {
                if (resData != null && resData.Length != 0)
                {
                    IDTTransactionData cData = new IDTTransactionData();

                    // The payload length is little-endian in bytes 1-2: bytes 0x2C and 0x01 give
                    // 0x012C = 300. A frame of two bytes or fewer gives 0.
                    int data_length = resData.Length > 2 ? resData[2] * 256 + resData[1] : 0;
                    // Only frames longer than 150 bytes that also hold the 3-byte header plus the
                    // whole payload are parsed here. Shorter ones go to the raw callback below.
                    if (resData.Length > 150 && data_length > 0 && resData.Length > data_length + 2)
                    {
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        cData.msr_rawData = new byte[data_length];
                        // The payload is copied out from offset 3, so the parsers see its
                        // attribute byte at index 0.
                        Array.Copy(resData, 3, cData.msr_rawData, 0, data_length);

                        byte[] rawRespData = new byte[cData.msr_rawData.Length];
                        Array.Copy(cData.msr_rawData, rawRespData, rawRespData.Length);
                        // With allowEncrypt set the copy is XORed with 0x55. The encrypted arm
                        // applies the same XOR again, which restores the original bytes before
                        // parsing.
                        if (IDT_Device.allowEncrypt)
                        {
                            for (int i = 0; i < rawRespData.Length; i++)
                                rawRespData[i] = (byte)(rawRespData[i] ^ 0x55);
                        }
                        // The bit 7 test sends the working copy to the enhanced encrypted parser.
                        // Otherwise the plaintext layout is read straight from msr_rawData.
                        if ((cData.msr_rawData[0] & 0x80) == 0x80) // encrypted MSR reader, always check this flag on bit 7
                        {
                            if (IDT_Device.allowEncrypt)
                            {
                                for (int i = 0; i < rawRespData.Length; i++)
                                    rawRespData[i] = (byte)(rawRespData[i] ^ 0x55);
                            }
                            Common.parserEnhancedEncryptionMSRFormat(cData, rawRespData, true);
                        }
                        else
                        { // less secure plaintext MSR reader back compatible with NGA device1
                            parserPlaintextNGAMSRFormat(cData, cData.msr_rawData);
                        }

                        // There is no return after this callback, so a parsed Augusta S frame also
                        // passes through the general checks below.
                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                    }
                    else
                    {
                        // A short Augusta S frame is handed over unparsed as the raw-bytes
                        // argument, the swipe and EMV flags are cleared and handling of the frame
                        // ends here.
                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, resData, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                        IDT_Device.cardSwiped = false;
                        IDT_Device.emvEvent = false;
                        IDT_Device.resetSDKStatus();
                        Debug.WriteLine("Received MSR data");
                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);

                        return;
                    }
                }
            }

            Debug.WriteLine(String.Format("Received {0} bytes", resData != null ? resData.Length : 0));

            RETURN_CODE isoRet = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            DateTime now = DateTime.Now;
            // Frames that arrive while the clock is still before IDT_Device.lastCancel are
            // discarded, and the buffer is zeroed when clearArrays is set.
            if (now < IDT_Device.lastCancel)
            {
                Debug.WriteLine("Ignoring because of Last Cancel>>>>>>>>>>>>>>>>>>>>>>>>");
                if (resData != null && IDT_Device.clearArrays)
                    Array.Clear(resData, 0, resData.Length);
                return;
            }

            // sigEvent is cleared for every frame that passes the cancel window. cancelSig is not
            // changed anywhere in this method, so the TDYNAMO swipe branch further down takes its
            // cancelSig == false arm.
            IDT_Device.sigEvent = false;
            bool cancelSig = false;
            // A 99-byte frame with 0xCC at offsets 0 and 62 is dropped without a callback.
            if (resData.Length == 99)
            {
                if (resData[0] == 0xCC && resData[62] == 0xCC)
                {
                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
            }

            // Under the TLV protocol, or for any VP5300 frame, command byte 0x61 at offset 10
            // marks an EMV callback frame. It is handed to the comm object for the current device
            // and connection type, and nothing else here runs.
            if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV || sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
            {
                if (resData.Length > 12)
                {
                    if (resData[10] == 0x61)
                    {
                        // The comm lookup passes an empty string as its third argument, the same
                        // as the other getComm calls in this method.
                        IDTechComm	comm = Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, ""); 
                        comm.parserEMVCallback(resData);
                    
                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                }
            }

            // From here on a single record, cData, collects whatever the later branches parse.
            // returnCode stays success throughout this method.
            RETURN_CODE returnCode	 = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            IDTTransactionData cData = new IDTTransactionData();
            if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV || sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
            {
                // The TLV swipe and card-data forms need more than 20 bytes, or 21 when the prefix
                // offset applies.
                if (resData.Length > (20 + l))
                {
                    // This is the VP8800 manual-entry reply: command 0x83, status 0x00 at 11+l and
                    // tag DF EF 23 at 14+l..16+l. Its value is a run of fields, each a one-byte
                    // length followed by that many bytes, in the fixed order IV, KSN, PAN, first
                    // digits, last digits, expiry and CSC. An interpretation byte and an optional
                    // MAC follow.
                    if (sender == IDT_DEVICE_Types.IDT_DEVICE_VP8800 && resData[10] == 0x83 && resData[11+l] == 0x00 && resData[14+l] == 0xDF && resData[15+l] == 0xEF && resData[16+l] == 0x23)
                    {
                        // The index starts at the tag's length byte. If that byte is 0x81 the real
                        // length is in the next byte, which is skipped too. Three more bytes are
                        // then skipped before the first field length.
                        int index = 17+l;
                        if (resData[index++] == 0x81) index++;
                        index += 3;
                        // A zero length leaves the field null and moves straight to the next
                        // length byte. With an IV length of 16, the IV is read from index+1 and
                        // the KSN length byte sits 17 bytes after the IV length byte.
                        int len = resData[index++];
                        if (len > 0)
                        {
                            cData.captured_InitialVector = new byte[len];
                            Array.Copy(resData, index, cData.captured_InitialVector, 0, len);
                            index += len;
                        }
                        
                        len = resData[index++];
                        if (len > 0)
                        {
                            // The KSN is kept as raw bytes. A zero length leaves captured_KSN null
                            // rather than empty.
                            cData.captured_KSN = new byte[len];
                            Array.Copy(resData, index, cData.captured_KSN, 0, len);
                            index += len;
                        }
                        
                        len = resData[index++];
                        if (len > 0)
                        {
                            // The PAN field is stored as raw bytes, unlike the digit fields after
                            // it, which become text.
                            cData.captured_PAN = new byte[len];
                            Array.Copy(resData, index, cData.captured_PAN, 0, len);
                            index += len;
                        }
                        
                        // The first and last PAN digits are decoded as UTF-8 text instead of being
                        // kept as bytes.
                        len = resData[index++];
                        if (len > 0)
                        {
                        	byte[] buff = new byte[len];
                            Array.Copy(resData, index, buff, 0, len);
                            cData.captured_firstPANDigits = Encoding.UTF8.GetString(buff);
                            index += len;
                        }

                        len = resData[index++];
                        if (len > 0)
                        {
                        	byte[] buff = new byte[len];
                            Array.Copy(resData, index, buff, 0, len);
                            cData.captured_lastPANDigits = Encoding.UTF8.GetString(buff);
                            index += len;
                        }
                        
                        len = resData[index++];
                        if (len > 0)
                        {
                            // Expiry and CSC are again raw byte fields with their own one-byte
                            // lengths.
                            cData.captured_Expiry = new byte[len];
                            Array.Copy(resData, index, cData.captured_Expiry, 0, len);
                            index += len;
                        }
                        
                        len = resData[index++];
                        if (len > 0)
                        {
                            cData.captured_CSC = new byte[len];
                            Array.Copy(resData, index, cData.captured_CSC, 0, len);
                            index += len;
                        }
                        
                        // In the interpretation byte, bit 0 sets the SHA-256 flag and bit 5 says a
                        // MAC follows. When a MAC follows, bit 1 chooses TDES over AES-128 for
                        // captureEncryptType.
                        byte interpretationByte = resData[index++];
                        cData.captured_SHA256 = (interpretationByte & 0x01) == 0x01;
                        if ((interpretationByte & 0x20) == 0x20)
                        {
                            cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;
                            if ((interpretationByte & 0x02) == 0x02)
                                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES;

                            // The MAC length is two bytes with the low byte first, because C#
                            // evaluates the left operand first: bytes 0x10 and 0x00 give 16. A
                            // zero length skips both the MAC and the MAC KSN.
                            len = resData[index++] + (resData[index++] * 256);
                            if (len > 0)
                            {
                                cData.captured_MACValue = new byte[len];
                                Array.Copy(resData, index, cData.captured_MACValue, 0, len);
                                index += len;
                                
                                // The MAC KSN is a fixed 10 bytes directly after the MAC value.
                                cData.captured_MACKSN = new byte[10];
                                Array.Copy(resData, index, cData.captured_MACKSN, 0, 10);
                            }
                        }

                        // Manual entry is reported as MSR data.
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                        // This post-callback cleanup is shared by most branches. The encrypted
                        // track and EMV tag arrays are zeroed only when clearArrays is set, while
                        // any track string that was set becomes "" unconditionally. This runs
                        // after the callback has returned, so a consumer that keeps these arrays
                        // or strings must copy them inside the callback.
                        if (cData != null)
                        {
                            if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                            if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                            if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                            if (cData.msr_track1 != null)
                                cData.msr_track1 = "";
                            if (cData.msr_track2 != null)
                                cData.msr_track2 = "";
                            if (cData.msr_track3 != null)
                                cData.msr_track3 = "";
                        } //	end if (cData != null)
                        
                        // When the configured device is KIOSK_IV, a frame sent by the VP5300
                        // triggers cancelSP. A frame sent by KIOSK_IV itself triggers cancelKIII,
                        // but only when Profile.KioskIIIComm exists.
                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                        {
                            IDT_Device.cancelSP();
                        }
                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                        {
                            IDT_Device.cancelKIII();
                        }

                        // Status is reset after the cancels and before the caller's buffer is
                        // zeroed, the order most completed branches follow.
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (resData[0] == 0x01)
                    {
                        // This is a status 0x01 frame carrying track text. Byte 2 is the
                        // contactless application ID: values 1-11 set isCTLS 1, 12 sets 2 and
                        // anything else leaves it 0.
                        if (resData[2] > 0 && resData[2] < 12)
                            cData.isCTLS = 1;
                        if (resData[2] == 12)
                            cData.isCTLS = 2;
                        // The raw copy is taken before the header is overwritten, so msr_rawData
                        // keeps the original first three bytes.
                        cData.msr_rawData = new byte[resData.Length];
                        Array.Copy(resData, cData.msr_rawData, resData.Length);
                        cData.ctlsApplication = (CTLS_APPLICATION)resData[2];
                        // The first three bytes are overwritten with two spaces and '?', so the
                        // header becomes a separate piece when the text is split on '?'. This
                        // writes into the caller's buffer.
                        resData[0] = 0x20;
                        resData[1] = 0x20;
                        resData[2] = 0x3f;
                        // The whole modified frame, header included, is decoded as UTF-8 text.
                        String str = Encoding.UTF8.GetString(resData);
                        // Splitting on '?' removes the end sentinels. A piece starting with '%'
                        // becomes track 1 and one starting with ';' becomes track 2, and the last
                        // matching piece wins if several match. Track lengths count the stored
                        // text without the '?'.
                        String[] buff = str.Split(new char[] { '?' });
                        foreach (String temp in buff)
                        {
                            if (temp.StartsWith("%"))
                            {
                                cData.msr_track1 = temp;
                                cData.msr_track1Length = temp.Length;
                            }
                            if (temp.StartsWith(";"))
                            {
                                cData.msr_track2 = temp;
                                cData.msr_track2Length = temp.Length;
                            }
                        }

                        // Like the manual-entry form, this is reported as MSR data and then
                        // cleaned, cancelled and reset the same way.
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                        if (cData != null)
                        {
                            if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                            if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                            if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                            if (cData.msr_track1 != null)
                                cData.msr_track1 = "";
                            if (cData.msr_track2 != null)
                                cData.msr_track2 = "";
                            if (cData.msr_track3 != null)
                                cData.msr_track3 = "";
                        } //	end if (cData != null)

                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                        {
                            IDT_Device.cancelSP();
                        }
                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                        {
                            IDT_Device.cancelKIII();
                        }

                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (resData[0] == 0x03)
                    {
                        // This is a status 0x03 frame with an EMV result. Byte 1 is the result
                        // code and byte 2 the application ID, mapped 1-11 or 12 as above. Bytes
                        // 3-4 give a big-endian data length, with data from offset 5: bytes 0x01
                        // and 0x20 give 288 bytes.
                        cData.emv_resultCode = (EMV_RESULT_CODE)resData[1];
                        if (resData[2] > 0 && resData[2] < 12)
                            cData.isCTLS = 1;
                        if (resData[2] == 12)
                            cData.isCTLS = 2;
                        cData.ctlsApplication = (CTLS_APPLICATION)resData[2];
                        cData.msr_rawData = new byte[resData[3] * 256 + resData[4]];
                        Array.Copy(resData, 5, cData.msr_rawData, 0, cData.msr_rawData.Length);
                        // The event starts as an online EMV request and switches to MSR data as
                        // soon as either track is present.
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                        int index = 0;
                        char[] buff = null;
                        // The data begins with a one-byte track 1 length and its text, then the
                        // same for track 2. A zero length skips that track, and whatever follows
                        // is TLV.
                        int dataLen = cData.msr_rawData[index++];
                        if (dataLen > 0)
                        {
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                            buff = new char[dataLen];
                            Array.Copy(cData.msr_rawData, index, buff, 0, dataLen);
                            index += dataLen;
                            cData.msr_track1Length = dataLen;
                            cData.msr_track1 = new string(buff);
                        }
                        
                        dataLen = cData.msr_rawData[index++];
                        if (dataLen > 0)
                        {
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                            buff = new char[dataLen];
                            Array.Copy(cData.msr_rawData, index, buff, 0, dataLen);
                            index += dataLen;
                            cData.msr_track2Length = dataLen;
                            cData.msr_track2 = new string(buff);
                        }
                        
                        // TLV is parsed only when bytes remain after the two tracks.
                        if (index < cData.msr_rawData.Length)
                        {
                            byte[] buff1 = new byte[cData.msr_rawData.Length - index];
                            Array.Copy(cData.msr_rawData, index, buff1, 0, buff1.Length);
                            // The loop searches the TLV bytes for DF 30 01 xx, and the bound of
                            // length minus 4 keeps xx in range. The first hit ends the loop by
                            // pushing i to the end.
                            for (int i = 0; i < buff1.Length - 4; i++)
                            {
                                if (buff1[i] == (byte)0xdf && buff1[i + 1] == (byte)0x30 && buff1[i + 2] == (byte)0x01)
                                {
                                    // Value 0x0C sets isCTLS 2 and, when byte 11 is '#', requests
                                    // online authorisation. Any other value sets isCTLS 1 and,
                                    // with '#', requests fallback. Byte 11 is read here without
                                    // the prefix offset.
                                    if (buff1[i + 3] == (byte)0x0C)
                                    {
                                        if (resData[11] == '#')
                                            cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_ARQC_REQUEST_ONLINE;
                                        cData.isCTLS = 2;
                                    }
                                    else
                                    {
                                        if (resData[11] == '#')
                                            cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK;
                                        cData.isCTLS = 1;
                                    }
                                    i = buff1.Length;
                                }
                            }

                            // The TLV block is XORed with 0x55 when allowEncrypt is set and then
                            // stored into cData by processTLVStream.
                            if (IDT_Device.allowEncrypt)
                            {
                                for (int j = 0; j < buff1.Length; j++)
                                    buff1[j] = (byte)(buff1[j] ^ 0x55);
                            }
                            Common.processTLVStream(buff1, ref cData, true);
                        }

                        // With _bypassCompletion set, the callback receives a fresh record holding
                        // only the event and result code. The parsed record is still wiped
                        // afterwards.
                        if (IDT_Device._bypassCompletion == false)
                        {
                            IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");
                        }
                        else
                        {
                            IDTTransactionData dummyData = new IDTTransactionData();
                            dummyData.Event = cData.Event;
                            dummyData.emv_resultCode = cData.emv_resultCode;
                            IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, dummyData, null, returnCode, "");
                        }

                        if (cData != null)
                        {
                            if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                            if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                            if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                            if (cData.msr_track1 != null)
                                cData.msr_track1 = "";
                            if (cData.msr_track2 != null)
                                cData.msr_track2 = "";
                            if (cData.msr_track3 != null)
                                cData.msr_track3 = "";
                        } //	end if (cData != null)
                        // The bypass flag is one-shot. It is cleared after this frame whichever
                        // record was sent.
                        IDT_Device._bypassCompletion = false;

                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender ==IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                        {
                            IDT_Device.cancelSP();
                        }
                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                        {
                            IDT_Device.cancelKIII();
                        }

                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                }
            }//  TLV
            
            // Notifications are tested only after the TLV branches, so a notification frame that
            // matches an earlier TLV shape is handled there instead.
            if (processNotification(resData))
            {
                if (resData != null && IDT_Device.clearArrays)
                    Array.Clear(resData, 0, resData.Length);
                return;
            }

            // general exit-code
       	    bool	b_msr_data_Request = false;

            // Null and empty frames stop here without a callback.
            if (resData == null)
            {
                if (resData != null && IDT_Device.clearArrays)
                    Array.Clear(resData, 0, resData.Length);
                return;
            }
            else if (resData.Length == 0)
            {
                if (resData != null && IDT_Device.clearArrays)
                    Array.Clear(resData, 0, resData.Length);
                return;
            }

            Debug.WriteLine("processReceivedData step1");

            // One fixed 7-byte frame is dropped, matched against the uppercase hex form of the
            // whole frame.
            if (resData.Length == 7)
            { 
                //Check for special purpose IPAD.
                if (Common.getHexStringFromBytes(resData).ToUpper().Equals("02010006060603"))
                {
                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
            }

            // These are the IDTech-protocol and Augusta S swipe forms.
            if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_IDTECH || sender == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S )
            {
                if (resData != null)
                {
                    // A lone 0x18 byte is treated as an error: the swipe and EMV flags are cleared
                    // and status is reset, with no callback.
                    if (resData.Length == 1 && resData[0] == 0x18)
                    {
                        IDT_Device.cardSwiped = false;
                        IDT_Device.emvEvent = false;
                        IDT_Device.resetSDKStatus();
                        Debug.WriteLine("Received error data");
                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (resData.Length > 3 && resData[0] == 0x06 && resData[1] == 0x02)
                    {
                        // A 0x06 0x02 header means bytes 2-3 give a big-endian payload length and
                        // the payload starts at offset 4. Bytes 0x00 and 0x64 give 100, which is
                        // accepted only when the frame is longer than 105 bytes.
                        int data_length = resData[2] * 256 + resData[3];
                        if (resData.Length > data_length + 5)
                        {
                            // The payload is sent as msr_rawData without further parsing, so no
                            // track fields are filled for this form.
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                            cData.msr_rawData = new byte[data_length];
                            Array.Copy(resData, 4, cData.msr_rawData, 0, data_length);
                            IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                            if (cData != null)
                            {
                                if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                if (cData.msr_track1 != null)
                                    cData.msr_track1 = "";
                                if (cData.msr_track2 != null)
                                    cData.msr_track2 = "";
                                if (cData.msr_track3 != null)
                                    cData.msr_track3 = "";
                            } //	end if (cData != null)

                            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                            {
                                IDT_Device.cancelSP();
                            }
                            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                            {
                                IDT_Device.cancelKIII();
                            }
                            // After an IDTech-protocol swipe both flags are cleared, so the next
                            // frame is not routed as a swipe or an EMV result.
                            IDT_Device.cardSwiped = false;
                            IDT_Device.emvEvent = false;
                            IDT_Device.resetSDKStatus();
                            Debug.WriteLine("Received MSR data");

                            if (resData != null && IDT_Device.clearArrays)
                                Array.Clear(resData, 0, resData.Length);
                            return;
                        }
                    }
                    else if (resData.Length > 3 && sender == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S )
                    { 
                        // This is the Augusta S layout seen earlier, here reached by frames of 150
                        // bytes or fewer: a little-endian length in bytes 1-2 and the payload from
                        // offset 3.
                        int data_length = resData[2]*256 + resData[1];
                        // A frame that fails this length test is not reported here and falls
                        // through to the later checks.
                        if(resData.Length > data_length + 2)
                        {
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                            cData.msr_rawData = new byte[data_length];
                            Array.Copy(resData, 3, cData.msr_rawData, 0, data_length);

                            byte[] rawRespData = new byte[cData.msr_rawData.Length];
                            Array.Copy(cData.msr_rawData, rawRespData, rawRespData.Length);
                            if (IDT_Device.allowEncrypt)
                            {
                                for (int i = 0; i < rawRespData.Length; i++)
                                    rawRespData[i] = (byte)(rawRespData[i] ^ 0x55);
                            }
                            // This is the same bit 7 test as earlier. The two XOR passes cancel,
                            // so the encrypted parser sees the payload bytes unchanged.
                            if ((cData.msr_rawData[0] & 0x80) == 0x80) // encrypted MSR reader, always check this flag on bit 7
                            {
                                if (IDT_Device.allowEncrypt)
                                {
                                    for (int i = 0; i < rawRespData.Length; i++)
                                        rawRespData[i] = (byte)(rawRespData[i] ^ 0x55);
                                }
                                Common.parserEnhancedEncryptionMSRFormat(cData, rawRespData, true);
                            }
                            else
                            { // less secure plaintext MSR reader back compatible with NGA device1
                                // The plaintext parser reads msr_rawData directly, so a plaintext
                                // payload is never XORed.
                                parserPlaintextNGAMSRFormat(cData, cData.msr_rawData);
                            }

                            IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                            if (cData != null)
                            {
                                if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                if (cData.msr_track1 != null)
                                    cData.msr_track1 = "";
                                if (cData.msr_track2 != null)
                                    cData.msr_track2 = "";
                                if (cData.msr_track3 != null)
                                    cData.msr_track3 = "";
                            } //	end if (cData != null)

                            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                            {
                                IDT_Device.cancelSP();
                            }
                            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                            {
                                IDT_Device.cancelKIII();
                            }
                            IDT_Device.cardSwiped = false;
                            IDT_Device.emvEvent = false;
                            IDT_Device.resetSDKStatus();
                            Debug.WriteLine("Received MSR data");

                            if (resData != null && IDT_Device.clearArrays)
                                Array.Clear(resData, 0, resData.Length);
                            return;
                        }
                    }
                }

            }

            // While an EMV transaction is active on a TLV device or a VP5300, any frame whose
            // command byte at offset 10 is neither 0x60 nor 0x61 is taken as a swipe. The EMV flag
            // is cleared, the swipe flag is set, and b_msr_data_Request later turns the MSR event
            // into an online EMV request.
            if (IDT_Device.emvEvent && (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV  || sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300))
            {
                if (resData.Length > 10 && resData[10] != 0x60 && resData[10] != 0x61)
                {
                    IDT_Device.emvEvent = false;
                    IDT_Device.cardSwiped = true;
                    b_msr_data_Request = true;
                }
            }

            // For these senders the flags are forced back to EMV mode, overriding the step above.
            // b_msr_data_Request is still set.
            if (sender == IDT_DEVICE_Types.IDT_DEVICE_VP3300 || sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMON || Profile.isNEO2(sender) || sender == IDT_DEVICE_Types.IDT_DEVICE_VP8800)
            {
                IDT_Device.emvEvent = true;
                IDT_Device.cardSwiped = false;
                b_msr_data_Request = true;
            }
        
            // A pending credit/debit selection is answered by a TLV 0x83 reply with status 0x00 at
            // 11+l. The single byte at 14+l is passed as the callback data.
            if (IDT_Device.creditdebitEvent)
            {
                if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > 14 + l && resData[10] == 0x83 && resData[11+l] == 0x00)
                {
                    IDT_Device.sendCallback(DeviceState.DeviceState_CREDIT_DEBIT, new byte[] { resData[14+l] }, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                    // The credit/debit flag is one-shot and is cleared once the selection is
                    // reported.
                    IDT_Device.creditdebitEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
            }

            // PIN-pad replies are tried in order while a PIN request is pending. TDES is the
            // default encryption type, and only the TLV forms switch it to AES-128. A frame
            // matching none of these forms continues into the swipe and EMV handling below.
            if (IDT_Device.pinpadEvent)
            {
                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES;
                // A KIOSK_IV 35-byte reply carries a 10-byte KSN at offset 12 and an 8-byte PIN
                // block at offset 24. Both are turned into hex strings.
                if (sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && resData.Length == 35)
                {
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                    byte[] buf = new byte[8];
                    Array.Copy(resData, 24, buf, 0, 8);
                    cData.pin_pinblock = Common.getHexStringFromBytes(buf);
                    buf = new byte[10];
                    Array.Copy(resData, 12, buf, 0, 10);
                    cData.pin_KSN = Common.getHexStringFromBytes(buf);
                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }
                    // pinpadEvent is cleared only on the paths that end the PIN request, so an
                    // unmatched frame leaves the request pending.
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && resData.Length == 12)
                {
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                    // In a KIOSK_IV 12-byte reply, bytes 4-5 equal to 0x67 0x46 report no PIN and
                    // any other pair reports a PIN-pad error. The record carries only the event.
                    if (resData[4] == 0x67 && resData[5] == 0x46)
                    {
                        IDT_Device.sendCallback(DeviceState.DeviceState_NO_PIN, null, cData, null, returnCode, "");
                    }
                    else
                    {
                        IDT_Device.sendCallback(DeviceState.DeviceState_PINPAD_ERROR, null, cData, null, returnCode, "");
                    }
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (Common.getHexStringFromBytes(resData).Equals("0204000657465047f303"))
                { 
                    //Return upon receiving certain Pin responses.
                    if(resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > 14 && (resData[10] == 0x81 || resData[10] == 0x83) && resData[11 + l] == 0x00)
                { 
                    //GetPin encrypted pin response.
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                    // This is a TLV PIN reply with command 0x81 or 0x83 and status 0x00. Byte 13+l
                    // equal to 0x30 marks AES-128, which adds 16 to the PIN block length.
                    int pintype = 0;
                    if (resData[13 + l] == 0x30)
                    {
                        cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;
                        pintype = 16; //byte 14 is “0”
                    }
                    // The layout runs from 14+l: a PIN block of 16 bytes for TDES or 32 for AES,
                    // then 16 bytes of KSN. With l = 0 and AES the block spans 14-45 and the KSN
                    // 46-61. With TDES the block spans 14-29 and the KSN 30-45.
                    cData.pin_pinblock = Common.byteToString(resData, 14+l, 16+pintype);
                    cData.pin_KSN = Common.byteToString(resData, 14 + l + 16 + pintype, 16);
                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > 14 && resData[10] == 0x62 && resData[11+l] == 0x00)
                { 
                    // In a TLV 0x62 reply with status 0x00, byte 13 selects the form: pass-through
                    // (0x02, with byte 15 returned as data), key entry (0x10 or 0x11) or an
                    // encrypted PIN block (anything else). Byte 13 is read here without the prefix
                    // offset.
                    if (resData[13] == 0x02)
                    {
                        // Pass-through replies carry no record. The one data byte is the whole
                        // result.
                        IDT_Device.sendCallback(DeviceState.DeviceState_PIN_PASSTHROUGH, new byte[] { resData[15] }, null, null, returnCode, "");
                        IDT_Device.pinpadEvent = false;
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (resData[13] == 0x11 || resData[13] == 0x10)
                    { 
                        // 3C30 API Key Offline Pin Response
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                        // For key entry, the first 'F' among the 16 bytes from offset 15 marks the
                        // end, and with no 'F' all 16 bytes are kept. The bytes "1234F..." give an
                        // index of 4, so four characters are returned.
                        int last_f_index = 16;
                        for (int i = 0; i < 16; i++)
                        {
                            if (resData[15 + i] == 'F')
                            {
                                last_f_index = i;
                                // Setting i to 16 ends the loop at the first 'F'.
                                i = 16;
                            }
                        }
                        cData.pin_KeyEntry = Common.byteToString(resData, 15+l, last_f_index);

                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");
                        if (cData != null)
                        {
                            if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                            if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                            if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                            if (cData.msr_track1 != null)
                                cData.msr_track1 = "";
                            if (cData.msr_track2 != null)
                                cData.msr_track2 = "";
                            if (cData.msr_track3 != null)
                                cData.msr_track3 = "";
                        } //	end if (cData != null)

                        IDT_Device.pinpadEvent = false;
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else
                    {
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                        // For an encrypted PIN block, byte 13+l equal to 0x39 switches to AES-128,
                        // which lengthens the KSN by 4 bytes and the block by 16.
                        int ksnDelta = 0, intDelta = 0;
                        cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES;
                        if (resData[13 + l] == 0x39)
                        {
                            cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;
                            ksnDelta = 4;
                            intDelta = 16;
                        }
                        // The KSN comes first from 15+l and the PIN block follows it. With l = 0,
                        // TDES gives the KSN at 15-34 and the block at 35-50, while AES gives the
                        // KSN at 15-38 and the block at 39-70.
                        cData.pin_pinblock = Common.byteToString(resData, 15 + l + 20 + ksnDelta, 16 + intDelta);
                        cData.pin_KSN = Common.byteToString(resData, 15 + l, 20 + ksnDelta);
                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                        if (cData != null)
                        {
                            if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                            if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                            if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                            if (cData.msr_track1 != null)
                                cData.msr_track1 = "";
                            if (cData.msr_track2 != null)
                                cData.msr_track2 = "";
                            if (cData.msr_track3 != null)
                                cData.msr_track3 = "";
                        } //	end if (cData != null)

                        // The PIN request ends here without the kiosk cancels that the other
                        // PIN-block forms apply.
                        IDT_Device.pinpadEvent = false;
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                }
                else if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > 14 && resData[10] == 0x62 && resData[11+l] == 0x0A)
                {
                    // Status 0x0A with byte 13 equal to 0x01 is a cancel, and byte 14 is passed as
                    // callback data. Any other byte 13 falls through to the frame-marker and
                    // length checks below.
                    if (resData[13] == 0x01)
                    {
                        IDT_Device.sendCallback(DeviceState.DeviceState_CANCEL, new byte[] { resData[14] }, null, null, RETURN_CODE.RETURN_CODE_NO_EMV_APP_ON_CARD, "");
                        IDT_Device.pinpadEvent = false;
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                }
                else if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > 14 && resData[10] == 0x62 && resData[11+l] == 0x08)
                { 
                    // CLEAR Button
                    IDT_Device.sendCallback(DeviceState.DeviceState_PINPAD_ERROR, null, null, null, RETURN_CODE.RETURN_CODE_NO_EMV_APP_ON_CARD, "");
                    // A status 0x08 reply ends the PIN request with a PIN-pad error and no record.
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > 14 && resData[10] == 0x62 && resData[11 + l] == 0x0C)
                {
                    // CANCEL Button
                    IDT_Device.sendCallback(DeviceState.DeviceState_CANCEL, new byte[] { 0x0C }, null, null, RETURN_CODE.RETURN_CODE_NO_EMV_APP_ON_CARD, "");
                    // Status 0x0C is reported as a cancel, with the same 0x0C value as its data.
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && resData.Length > (11 + l) && (resData[10] == 0x81 || resData[10] == 0x83) && resData[11+l] == 0x0A)
                { 
                    /*	GetPin failed due to timeout or device failure...
                    Response format: 02 00 0E 03 83 0E 16 0A 00 0B DF EE 01 08 01 0A 09 A1 */
                    IDT_Device.sendCallback(DeviceState.DeviceState_NO_PIN, null, cData, null, returnCode, "");
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                // A frame is dropped only when it neither starts with 0x02 nor ends with 0x03. A
                // frame carrying just one of the two markers continues.
                if (resData[0] != 0x02 && resData[resData.Length - 1] != 0x03)
                {
                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                // A 43-byte reply holds a 20-byte KSN from offset 4 and a 16-byte PIN block from
                // offset 24.
                if (resData.Length == 43)
                {
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                    cData.pin_KSN = Common.byteToString(resData, 4, 20);
                    cData.pin_pinblock = Common.byteToString(resData, 24, 16);
                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }
                    // Like the other completed PIN forms, the pending flag and SDK status are
                    // cleared after the kiosk cancels.
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (resData.Length == 24)
                {
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                    string strK = Common.getHexStringFromBytes(resData);
                    // In a 24-byte key entry, byte 4 is a count of hex characters taken from the
                    // frame's hex string starting at character 10, which is byte 5. A byte 4 of 6
                    // returns the hex of bytes 5-7.
                    cData.pin_KeyEntry = strK.Substring(10, (int)resData[4]);
                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)
                    
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }
                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
                else if (resData.Length == 9 || resData.Length == 8)
                {
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_PINPAD_DATA;
                    // Short key entry takes the bytes from offset 4 up to the last three, so a
                    // 9-byte frame yields two bytes and an 8-byte frame yields one.
                    cData.pin_KeyEntry = Common.byteToString(resData, 4, resData.Length - 7);
                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, returnCode, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }

                    IDT_Device.pinpadEvent = false;
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                    return;
                }
            }

            Debug.WriteLine("processReceivedData step2");

            // A KIOSK_IV frame longer than 10 bytes with bit 7 of byte 0 set is treated as swipe
            // data.
            if (sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && resData.Length > 10 && ((resData[0] & 0x80) == 0x80))
            {
                IDT_Device.cardSwiped = true;
            }

            // A TDYNAMO frame with byte 4 equal to 0x00 and byte 5 equal to 0x11 or 0x07 is a
            // swipe during an EMV flow. Both arms below end the method without reaching the shared
            // tail.
            if (sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO && resData.Length > 10 && resData[4] == 0x00 && (resData[5] == 0x11 || resData[5] == 0x07))
            {
                IDT_Device.resetSDKStatus();
                // The ICC LED is switched off first if it is on, with bypassCheck set just before
                // the LED command.
                if (IDT_Device._ledStatus > 0)
                {
                    IDT_Device.bypassCheck = true;
                    IDT_Device.sharedController.device_controlLED_ICC(0, 0);
                    IDT_Device._ledStatus = 0;
                }
                
                // b_msr_data_Request takes the EMV flag's value before that flag is cleared, and
                // from here the frame counts as a swipe.
                b_msr_data_Request = IDT_Device.emvEvent;
                IDT_Device.emvEvent = false;
                IDT_Device.cardSwiped = true;
                // A byte 6 other than 0x06 means the frame carries EMV tags rather than track
                // data.
                if ((resData[5] == 0x11 || resData[5] == 0x07) && resData[6] != 0x06)
                {	//	fallback, return MSR data
                    // Byte 5 equal to 0x11 reports SWIPECARD, and 0x07 reports FALLBACK_SWIPE.
                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE;
                    if (resData[5] == 0x11)
                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_SWIPECARD;
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                    IDTTransactionData cardData = null;
                    // One of two hex tag lists is requested from the reader. The alternate list is
                    // used when the TDYNAMO comm for the phone interface has isAlternate set to 1.
                    String buff = "9F399F029F039F359F1E9A9C9F339F15";

                    if (Profile.getComm(IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO, DEVICE_INTERFACE_Types.DEVICE_INTERFACE_IPHONE, "").isAlternate == 1)
                        buff = "DF4ADF4BDF4CDF34";
                    // The reader call fills a separate record, cardData, so the frame's own fields
                    // are not overwritten.
                    IDT_Device.sharedController.emv_retrieveTransactionResult(Common.getByteArray(buff), ref cardData);
                    if (cardData != null && cardData.emv_unencryptedTags != null)
                    {
                        // The frame's tags come first, taken from bytes 6 to the fourth-last
                        // (Length - 9 bytes), and the retrieved tags are appended. A 50-byte frame
                        // gives 41 frame bytes from offset 6.
                        cData.emv_unencryptedTags = new byte[resData.Length - 9 + cardData.emv_unencryptedTags.Length];
                        Array.Copy(resData, 6, cData.emv_unencryptedTags, 0, resData.Length - 9);
                        Array.Copy(cardData.emv_unencryptedTags, 0, cData.emv_unencryptedTags, resData.Length - 9, cardData.emv_unencryptedTags.Length);
                        // The retrieved tag array is zeroed once it has been copied, whatever
                        // clearArrays says.
                        Array.Clear(cardData.emv_unencryptedTags, 0, cardData.emv_unencryptedTags.Length);
                    }
                    else
                    {
                        // Without retrieved tags, only the frame's own tag bytes are kept.
                        cData.emv_unencryptedTags = new byte[resData.Length - 9];
                        Array.Copy(resData, 6, cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                    }
                    
                    // SDK status is reset before the callback and again after the kiosk cancels.
                    IDT_Device.resetSDKStatus();
                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                }
                else
                {
                    // In the track-data form with byte 5 equal to 0x11, the payload starts one
                    // byte later, at offset 8 instead of 7. It always ends before the last three
                    // bytes. A 60-byte frame gives 50 bytes from offset 7, or 49 from offset 8.
                    int increment = 0;
                    if (resData[5] == 0x11)
                        increment = 1;

                    byte[] buff = new byte[resData.Length - 10 - increment];
                    Array.Copy(resData, 7 + increment, buff, 0, buff.Length);
                    // resData is rebound to a copy of the payload, so the zeroing at the end of
                    // this arm clears that copy and not the caller's frame.
                    resData = new byte[buff.Length];
                    cData.msr_rawData = new byte[buff.Length];
                    Array.Copy(buff, resData, resData.Length);
                    Array.Copy(buff, cData.msr_rawData, cData.msr_rawData.Length);

                    // Bit 7 of the payload's first byte chooses the enhanced encrypted parser over
                    // the plaintext one.
                    if ((resData[0] & 0x80) == 0x80) // encrypted MSR reader, always check this flag on bit 7
                    {
                        byte[] rawRespData = new byte[resData.Length];
                        Array.Copy(resData, rawRespData, rawRespData.Length);
                        if (IDT_Device.allowEncrypt)
                        {
                            for (int i = 0; i < rawRespData.Length; i++)
                                rawRespData[i] = (byte)(rawRespData[i] ^ 0x55);
                        }
                        Common.parserEnhancedEncryptionMSRFormat(cData, resData, true);
                    }
                    else
                    {
                        parserPlaintextNGAMSRFormat(cData, resData);
                    }
                    // The result codes mirror the tag form: SWIPECARD when the payload was shifted
                    // for 0x11, FALLBACK_SWIPE otherwise.
                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE;
                    if (increment == 1)
                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_SWIPECARD;
                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                    Debug.WriteLine("Fallback Data");

                    IDT_Device.resetSDKStatus();

                    IDTTransactionData cardData = null;
                    
                    // The alternate tag list for this form also asks for DF4F.
                    string tags = "9F399F029F039F359F1E9A9C9F339F15";

                    if (Profile.getComm(IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO, DEVICE_INTERFACE_Types.DEVICE_INTERFACE_IPHONE, "").isAlternate == 1)
                        tags = "DF4ADF4BDF4CDF34DF4F";

                    IDT_Device.sharedController.emv_retrieveTransactionResult(Common.getByteArray(tags), ref cardData);
                    if (cardData != null && cardData.emv_unencryptedTags != null)
                    {
                        // The retrieved tags replace the record's unencrypted tags outright, and
                        // the source array is zeroed.
                        cData.emv_unencryptedTags = new byte[cardData.emv_unencryptedTags.Length];
                        Array.Copy(cardData.emv_unencryptedTags, cData.emv_unencryptedTags, cData.emv_unencryptedTags.Length);
                        Array.Clear(cardData.emv_unencryptedTags, 0, cardData.emv_unencryptedTags.Length);
                    }
                    IDT_Device.resetSDKStatus();

                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                    if (cData != null)
                    {
                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                        if (cData.msr_track1 != null)
                            cData.msr_track1 = "";
                        if (cData.msr_track2 != null)
                            cData.msr_track2 = "";
                        if (cData.msr_track3 != null)
                            cData.msr_track3 = "";
                    } //	end if (cData != null)

                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    {
                        IDT_Device.cancelSP();
                    }
                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                    {
                        IDT_Device.cancelKIII();
                    }
                    IDT_Device.resetSDKStatus();

                    if (resData != null && IDT_Device.clearArrays)
                        Array.Clear(resData, 0, resData.Length);
                }
            }

            else
            {
                // For these senders, a frame longer than 10 bytes that starts 0x01 or 0x03
                // followed by 0x00 is contactless swipe data. The swipe flag is set before the NAK
                // and cancel checks.
                if ((sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMON || Profile.isNEO2(sender) || sender == IDT_DEVICE_Types.IDT_DEVICE_VP8800 || sender == IDT_DEVICE_Types.IDT_DEVICE_VP3300 ||
                    sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300 || sender == IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_I || sender == IDT_DEVICE_Types.IDT_DEVICE_TUNE) &&
                    resData.Length > 10 && ((resData[0] == 0x01 || resData[0] == 0x03) && resData[1] == 0x00))
                    { 
                    //	CTLS MSR data
                    //	resData[0] == 0x01	kTransactionStatus_Complete
                    //	resData[0] == 0x03	kTransactionStatus_Declined
                    IDT_Device.cardSwiped = true;
                }

                //	NAK received from the device
                if ((resData.Length == 1 && resData[0] == 0x15) || (resData.Length == 9 && resData[3] == 0x15 && resData[5] == 0x03))
                {
                    // A NAK is a lone 0x15 byte, or a 9-byte frame with 0x15 at offset 3 and 0x03
                    // at offset 5. On a TDYNAMO with its LED on, the LED is set to mode 2 with
                    // 500, card-removal listening starts on a Task, UNINITIALIZED is reported and
                    // the EMV transaction is cancelled.
                    if (IDT_Device._deviceType == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO && IDT_Device._ledStatus > 0)
                    { 
                        IDT_Device.resetSDKStatus();

                        IDT_Device.bypassCheck = true;
                        IDT_Device.sharedController.device_controlLED_ICC(0x02, 500);
                        IDT_Device._ledStatus = 2;
                        // The removal listener runs on its own Task, so this method does not wait
                        // for the card to leave.
                        Task taskA = new Task(() => IDT_Device.sharedController.device_listenForCardRemoval());
                        taskA.Start();
                        IDT_Device.sendCallback(DeviceState.DeviceState_UNINITIALIZED, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                        // This TDYNAMO step does not return, so the swipe and EMV checks below
                        // still run for the same NAK.
                        IDT_Device.sharedController.emv_cancelTransaction();
                    }

                    // A NAK during a swipe reports MSR_CANCEL and then cancels the swipe on the
                    // controller.
                    if (IDT_Device.cardSwiped)
                    {
                        IDT_Device.resetSDKStatus();
                        IDT_Device.sendCallback(DeviceState.DeviceState_MSR_CANCEL, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                        IDT_Device.sharedController.msr_cancelMSRSwipe();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (IDT_Device.emvEvent)
                    {
                        // A NAK during an EMV transaction reports UNINITIALIZED and cancels the
                        // transaction. A NAK with neither flag set continues.
                        Debug.WriteLine("processReceivedData step3");
                        IDT_Device.resetSDKStatus();
                        
                        IDT_Device.sendCallback(DeviceState.DeviceState_UNINITIALIZED, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                        IDT_Device.sharedController.emv_cancelTransaction();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);

                        return;
                    }
                }
                // A lone 0x83 during a swipe is a client cancel. Without the swipe flag the byte
                // continues below.
                if (resData.Length == 1 && resData[0] == (byte)0x83)
                {
                    if (IDT_Device.cardSwiped)
                    {
                        IDT_Device.resetSDKStatus();
                        if (IDT_Device._deviceType == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO && IDT_Device._ledStatus > 0)
                        { 
	                        IDT_Device.bypassCheck = true;
	                        // On a TDYNAMO with its LED on, the LED is set to mode 2 and
	                        // card-removal listening starts before the swipe is cancelled.
	                        IDT_Device.sharedController.device_controlLED_ICC(0x02, 500);
	                        IDT_Device._ledStatus = 0x02;
	                        Task taskA = new Task(() => IDT_Device.sharedController.device_listenForCardRemoval());
	                        taskA.Start();
                        }
                        IDT_Device.sharedController.msr_cancelMSRSwipe();
                        IDT_Device.sendCallback(DeviceState.DeviceState_CLIENT_CANCEL, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                } 
                Debug.WriteLine("processReceivedData step4");

                // EMV results are handled by sender: UMOBILE frames, ineligible frames, VP8800
                // status frames, or the reader families in the step6 arm. A sender matching none
                // of these falls through to the shared tail.
                if (IDT_Device.emvEvent)
                {
                    Debug.WriteLine("processReceivedData step5");

                    if (sender == IDT_DEVICE_Types.IDT_DEVICE_UMOBILE)
                    { 
                        // CTLS EMV, special iOS bug
                        cData.isCTLS = 1;
                        // In the UMOBILE layout, byte 1 is the application ID and bytes 2-3 are a
                        // little-endian length that counts three bytes not present in the TLV,
                        // which starts at offset 4. Bytes 0x40 and 0x00 give 64 - 3 = 61 bytes.
                        cData.ctlsApplication = (CTLS_APPLICATION)resData[1];
                        byte[] buff = new byte[resData[2] + resData[3] * 256 - 3];
                        for (int i = 0; i < buff.Length; i++)
                            buff[i] = resData[4 + i];
                        if (IDT_Device.allowEncrypt)
                        {
                            for (int i = 0; i < buff.Length; i++)
                                buff[i] = (byte)(buff[i] ^ 0x55);
                        }
                        // The same buffer is read twice: once into a tag dictionary for the track
                        // tags, and once by processTLVStream into cData. An XOR pass with 0x55
                        // runs before each read when allowEncrypt is set.
                        Dictionary<String, String> dict = Common.processTLVUnencrypted(buff, true);
                        if (IDT_Device.allowEncrypt)
                        {
                            for (int i = 0; i < buff.Length; i++)
                                buff[i] = (byte)(buff[i] ^ 0x55);
                        }
                        // The buffer is zeroed after both reads when clearArrays is set. The
                        // dictionary still holds the track tags as hex text.
                        Common.processTLVStream(buff, ref cData, true);
                        if (buff != null && IDT_Device.clearArrays)
                            Array.Clear(buff, 0, buff.Length);
                        String buff2 = "";
                        // Tags 1F11 and 1F12 hold tracks 1 and 2 as hex. They are turned back into
                        // text, and track 2 gets the same service-code chip check as the swipe
                        // parsers.
                        if (dict.TryGetValue("1F11", out buff2))
                        {
                            byte[] bytes = Common.getByteArray(buff2);
                            cData.msr_track1 = Encoding.UTF8.GetString(bytes);
                            cData.msr_track1Length = cData.msr_track1.Length;
                        }
                        if (dict.TryGetValue("1F12", out buff2))
                        {
                            byte[] bytes = Common.getByteArray(buff2);
                            cData.msr_track2 = Encoding.UTF8.GetString(bytes);
                            cData.msr_track2Length = cData.msr_track2.Length;
                            String[] buffe = cData.msr_track2.Split(new Char[] { '=' });
                            if (buffe.Length > 1)
                            {
                                String str = buffe[1];
                                Char ch = (Char)str[4];
                                if (ch == '2' || ch == '6')
                                    cData.iccPresent = 1;
                                if (cData.iccPresent == 0)
                                    cData.iccPresent = 2;
                            }
                        }

                        // The EMV flag is cleared before the follow-up device command, so a reply
                        // to that command is not routed back into this branch.
                        IDT_Device.emvEvent = false;
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                        byte[] respBuff = null;

                        // The result code is fetched with a separate device command. For a
                        // two-byte reply the second byte is remapped, 0x81 to 0x03, 0x82 to 0x00
                        // and 0x84 to 0x04, before being cast. Longer replies use their second
                        // byte as is, and a failed command leaves the result code unset.
                        RETURN_CODE	retCode = IDT_Device.sharedController.device_sendDataCommand("7E26", true, ref respBuff);
                        if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        {
                            if (respBuff != null)
                            {
                                if (respBuff.Length == 2)
                                {
                                    if (respBuff[1] == 0x81)
                                        respBuff[1] = 0x03;
                                    if (respBuff[1] == 0x82)
                                        respBuff[1] = 0x00;
                                    if (respBuff[1] == 0x84)
                                        respBuff[1] = 0x04;
                                }
                                cData.emv_resultCode = (EMV_RESULT_CODE)respBuff[1];
                            }
                        }

                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                        if (cData != null)
                        {
                            if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                            if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                            if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                            if (cData.msr_track1 != null)
                                cData.msr_track1 = "";
                            if (cData.msr_track2 != null)
                                cData.msr_track2 = "";
                            if (cData.msr_track3 != null)
                                cData.msr_track3 = "";
                        } //	end if (cData != null)

                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                        {
                            IDT_Device.cancelSP();
                        }
                        if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                        {
                            IDT_Device.cancelKIII();
                        }
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (IDT_Device.IsEligible(resData) == false && IDT_Device._protocolType != DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV && sender != IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                    { 
                    	//	activate communication before "emv_sendCommand" is called
                        IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, null, null, RETURN_CODE.RETURN_CODE_ERROR_INVALID_COMMAND_PARAMETER, "");
                        // The EMV flag and status are cleared after an ineligible frame is
                        // reported, so the next frame is not treated as part of that transaction.
                        IDT_Device.emvEvent = false;
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else
                    {
                        // In VP8800 status frames the status character is at 11+l and a big-endian
                        // data length at 12+l..13+l, with data from 14+l.
                        if (sender == IDT_DEVICE_Types.IDT_DEVICE_VP8800)
                        { 
                            Debug.WriteLine("processReceivedData VP8800");
                            // isoRet is 0xD00 plus the status byte, so status 0x30 gives 0xD30. It
                            // stays success when the frame is 13+l bytes or shorter.
                            if (resData.Length > 13 + l)
                                isoRet = (RETURN_CODE)(0xD00 + resData[11 + l]);

                            // A zero data length with any status other than '1' or '2' is an EMV
                            // error, reported as SEND_DATA_ERROR unless completion is bypassed.
                            if (resData[12 + l] == 0x00 && resData[13 + l] == 0x00 && resData[11 + l] != '1' && resData[11 + l] != '2')
                            {	//	EMV error
                                if (IDT_Device._bypassCompletion == false)
                                {
                                    IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, null, null, isoRet, "");
                                }
                                IDT_Device.resetSDKStatus();
                                // The bypass flag is cleared on the error path as well, so it
                                // never outlives one result frame.
                                IDT_Device._bypassCompletion = false;

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            else if (resData[11 + l] == '0' || resData[11 + l] == 'Y')
                            {	//	do not add pin request here
                                // 'Y' is a start-transaction success and '0' a request for online
                                // authorisation.
                                if (resData[11 + l] == 'Y')
                                {
                                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_START_TRANS_SUCCESS;
                                    //Perform auth for VeriFone Statement
                                    if (IDT_Device._autoAuthenticate)
                                    {
                                        // With auto-authenticate on, the frame and tag arrays are
                                        // zeroed, authentication starts on a Task and nothing is
                                        // reported for this frame. The kiosk cancels and the
                                        // bypass reset are not applied on this path.
                                        if (resData != null && IDT_Device.clearArrays)
                                            Array.Clear(resData, 0, resData.Length);
                                        if (cData != null)
                                        {
                                            if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                            if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                                Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                            if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                                Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                        }

                                        Task taskA = new Task(() => threadAuthenticate());
                                        taskA.Start();

                                        return;
                                    }
                                }
                                else
                                {
                                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_ARQC_REQUEST_ONLINE;
                                }
                                // The data layout skips byte 0. If that byte is 0x08, the next 8
                                // bytes are the enciphered online PIN and the TLV starts at offset
                                // 9; otherwise it starts at offset 1. A 50-byte data block with a
                                // PIN leaves 41 TLV bytes.
                                int i = 1;
                                cData.msr_rawData = new byte[resData[12 + l] * 256 + resData[13 + l]];
                                Array.Copy(resData, 14 + l, cData.msr_rawData, 0, cData.msr_rawData.Length);
                                cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;
                                if (resData[14 + l] == 0x08)
                                {
                                    cData.emv_encipheredOnlinePIN = new byte[8];
                                    Array.Copy(resData, 15 + l, cData.emv_encipheredOnlinePIN, 0, 8);
                                    i += 8;
                                }

                                if (i < cData.msr_rawData.Length)
                                {
                                    byte[] buff = new byte[cData.msr_rawData.Length - i];
                                    Array.Copy(cData.msr_rawData, i, buff, 0, buff.Length);
                                    if (IDT_Device.allowEncrypt)
                                    {
                                        for (int j = 0; j < buff.Length; j++)
                                            buff[j] = (byte)(buff[j] ^ 0x55);
                                    }
                                    Common.processTLVStream(buff, ref cData, true);
                                }

                                // The completion bypass works as in the TLV branch: only the event
                                // and result code reach the handler.
                                if (IDT_Device._bypassCompletion == false)
                                {
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, isoRet, "");
                                }
                                else
                                {
                                    IDTTransactionData dummyData = new IDTTransactionData();
                                    dummyData.Event = cData.Event;
                                    dummyData.emv_resultCode = cData.emv_resultCode;
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, dummyData, null, isoRet, "");
                                }

                                if (cData != null)
                                {
                                    if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                    if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                    if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                    if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                    if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                    if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                    if (cData.msr_track1 != null)
                                        cData.msr_track1 = "";
                                    if (cData.msr_track2 != null)
                                        cData.msr_track2 = "";
                                    if (cData.msr_track3 != null)
                                        cData.msr_track3 = "";
                                } //	end if (cData != null)

                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                {
                                    IDT_Device.cancelSP();
                                }
                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                                {
                                    IDT_Device.cancelKIII();
                                }
                                IDT_Device._bypassCompletion = false;

                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            else if (resData[11 + l] == '1' || resData[11 + l] == '2' || resData[11 + l] == '4' || resData[11 + l] == '5' || resData[11 + l] == '6')
                            { //	VeriFone Statement
                                // The final statuses map to result codes: '1' host decline, '2'
                                // approve, '4' decline with reversal, '5' terminate with advise
                                // and reversal, and '6' fallback on EMV error.
                                switch (resData[11 + l])
                                {
                                    case (byte)'1':
                                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_HOST_DECLINE;
                                        break;
                                    case (byte)'2':
                                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_APPROVE;
                                        break;
                                    case (byte)'3':
                                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_TERMINATE_ADVISE;
                                        cData.emv_hasAdvise = true;
                                        break;
                                    case (byte)'4':
                                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_DECLINE_UPDATED;
                                        cData.emv_hasReversal = true;
                                        break;
                                    case (byte)'5':
                                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_TERMINATE_UPDATED;
                                        cData.emv_hasAdvise = true;
                                        cData.emv_hasReversal = true;
                                        break;
                                    case (byte)'6':
                                        cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_BASED_ON_EMV_ERROR;
                                        break;
                                }
                                // Here the whole data block, from its first byte, is parsed as
                                // TLV, with no PIN or track prefix.
                                cData.msr_rawData = new byte[resData[12 + l] * 256 + resData[13 + l]];
                                Array.Copy(resData, 14 + l, cData.msr_rawData, 0, cData.msr_rawData.Length);
                                cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                                byte[] buff1 = new byte[cData.msr_rawData.Length];
                                Array.Copy(cData.msr_rawData, buff1, buff1.Length);
                                if (IDT_Device.allowEncrypt)
                                {
                                    for (int j = 0; j < buff1.Length; j++)
                                        buff1[j] = (byte)(buff1[j] ^ 0x55);
                                }
                                Common.processTLVStream(buff1, ref cData, true);

                                if (IDT_Device._bypassCompletion == false)
                                {
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, isoRet, "");
                                }
                                else
                                {
                                    IDTTransactionData dummyData = new IDTTransactionData();
                                    dummyData.Event = cData.Event;
                                    dummyData.emv_resultCode = cData.emv_resultCode;
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, dummyData, null, isoRet, "");
                                }

                                if (cData != null)
                                {
                                    if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                    if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                    if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                    if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                    if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                    if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                    if (cData.msr_track1 != null)
                                        cData.msr_track1 = "";
                                    if (cData.msr_track2 != null)
                                        cData.msr_track2 = "";
                                    if (cData.msr_track3 != null)
                                        cData.msr_track3 = "";
                                } //	end if (cData != null)

                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                {
                                    IDT_Device.cancelSP();
                                }
                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                                {
                                    IDT_Device.cancelKIII();
                                }
                                IDT_Device._bypassCompletion = false;

                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            else if ((resData[11 + l] == 0 || resData[11 + l] == '#') && resData[14 + l] < 0xC0 && Common.isSecureCommand == false)
                            { //	iCV100+, iSC080+
                                // Status 0 or '#' with a first data byte below 0xC0 and no secure
                                // command sets the result to success, then reads three
                                // length-prefixed tracks followed by TLV. Any track present
                                // switches the event to MSR data.
                                cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_SUCCESS;
                                cData.msr_rawData = new byte[resData[12 + l] * 256 + resData[13 + l]];
                                Array.Copy(resData, 14 + l, cData.msr_rawData, 0, cData.msr_rawData.Length);
                                cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;
                                int index = 0;
                                char[] buff = null;
                                int dataLen = cData.msr_rawData[index++];
                                if (dataLen > 0)
                                {
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                                    buff = new char[dataLen];
                                    Array.Copy(cData.msr_rawData, index, buff, 0, dataLen);
                                    index += dataLen;
                                    cData.msr_track1Length = dataLen;
                                    cData.msr_track1 = new string(buff);
                                }

                                dataLen = cData.msr_rawData[index++];
                                if (dataLen > 0)
                                {
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                                    buff = new char[dataLen];
                                    Array.Copy(cData.msr_rawData, index, buff, 0, dataLen);
                                    index += dataLen;
                                    cData.msr_track2Length = dataLen;
                                    cData.msr_track2 = new string(buff);
                                }

                                // Unlike the TLV 0x03 form, this layout also carries a track 3
                                // length and text before the TLV.
                                dataLen = cData.msr_rawData[index++];
                                if (dataLen > 0)
                                {
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                                    buff = new char[dataLen];
                                    Array.Copy(cData.msr_rawData, index, buff, 0, dataLen);
                                    index += dataLen;
                                    cData.msr_track3Length = dataLen;
                                    cData.msr_track3 = new string(buff);
                                }
                                
                                if (index < cData.msr_rawData.Length)
                                {
                                    byte[] buff1 = new byte[cData.msr_rawData.Length - index];
                                    Array.Copy(cData.msr_rawData, index, buff1, 0, buff1.Length);
                                    // This is the same DF 30 01 search as in the TLV 0x03 branch,
                                    // but the '#' test here reads offset 11+l.
                                    for (int i = 0; i < buff1.Length - 4; i++)
                                    {
                                        if (buff1[i] == (byte)0xdf && buff1[i + 1] == (byte)0x30 && buff1[i + 2] == (byte)0x01)
                                        {
                                            if (buff1[i + 3] == (byte)0x0C)
                                            {
                                                if (resData[11 + l] == '#')
                                                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_ARQC_REQUEST_ONLINE;
                                                cData.isCTLS = 2;
                                            }
                                            else
                                            {
                                                if (resData[11 + l] == '#')
                                                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK;
                                                cData.isCTLS = 1;
                                            }
                                            i = buff1.Length;
                                        }
                                    }

                                    if (IDT_Device.allowEncrypt)
                                    {
                                        for (int j = 0; j < buff1.Length; j++)
                                            buff1[j] = (byte)(buff1[j] ^ 0x55);
                                    }
                                    Common.processTLVStream(buff1, ref cData, true);
                                } //	end if (index < cData.msr_rawData.Length)

                                if (IDT_Device._bypassCompletion == false)
                                {
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, isoRet, "");
                                }
                                else
                                {
                                    IDTTransactionData dummyData = new IDTTransactionData();
                                    dummyData.Event = cData.Event;
                                    dummyData.emv_resultCode = cData.emv_resultCode;
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, dummyData, null, isoRet, "");
                                }

                                if (cData != null)
                                {
                                    if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                    if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                    if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                    if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                    if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                    if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                    if (cData.msr_track1 != null)
                                        cData.msr_track1 = "";
                                    if (cData.msr_track2 != null)
                                        cData.msr_track2 = "";
                                    if (cData.msr_track3 != null)
                                        cData.msr_track3 = "";
                                }//	end if (cData != null)

                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                {
                                    IDT_Device.cancelSP();
                                }
                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                                {
                                    IDT_Device.cancelKIII();
                                }
                                IDT_Device._bypassCompletion = false;
                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            else
                            {
                                // The secure form applies when the first data byte is 0xC0 or
                                // more, or when the status is 0 or '#' while
                                // Common.isSecureCommand is set. That first byte is the attribute
                                // byte, so the TLV is the data length minus one, starting at 15+l.
                                if (resData[14 + l] > 0xBF || ((resData[11 + l] == 0 || resData[11 + l] == '#') && Common.isSecureCommand == true))
                                {	//	secure command from iPP SC
                                    cData.msr_rawData = new byte[resData[12 + l] * 256 + resData[13 + l] - 1];
                                    Array.Copy(resData, 15 + l, cData.msr_rawData, 0, cData.msr_rawData.Length);
                                    byte[] buff = new byte[cData.msr_rawData.Length];
                                    Array.Copy(cData.msr_rawData, buff, buff.Length);
                                    if (IDT_Device.allowEncrypt)
                                    {
                                        for (int i = 0; i < buff.Length; i++)
                                            buff[i] = (byte)(buff[i] ^ 0x55);
                                    }
                                    Common.processTLVStream(buff, ref cData, true);
                                    // Encrypted swipe data may be nested in tag DFEE23 of the
                                    // unencrypted tags, read here from an XORed copy.
                                    if (cData != null && cData.emv_unencryptedTags != null && cData.emv_unencryptedTags.Length != 0)
                                    {
                                        byte[] bytes1 = new byte[cData.emv_unencryptedTags.Length];
                                        Array.Copy(cData.emv_unencryptedTags, bytes1, bytes1.Length);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < bytes1.Length; i++)
                                                bytes1[i] = (byte)(bytes1[i] ^ 0x55);
                                        }
                                        Dictionary<String, String> dict = Common.processTLVUnencrypted(bytes1, true);
                                        if (dict != null)
                                        {
                                            String tagVal = "";
                                            dict.TryGetValue("DFEE23", out tagVal);
                                            if (tagVal != null && tagVal.Length > 6)
                                            {
                                                byte[] bytes = Common.getByteArray(tagVal);
                                                // The DFEE23 value loses three bytes at each end
                                                // before the enhanced parser sees it, so a 40-byte
                                                // value gives 34 bytes from index 3. The full value
                                                // array is zeroed right after the copy.
                                                byte[] buff1 = new byte[bytes.Length - 6];
                                                Array.Copy(bytes, 3, buff1, 0, buff1.Length);
                                                Array.Clear(bytes, 0, bytes.Length);
                                                if (IDT_Device.allowEncrypt)
                                                {
                                                    for (int i = 0; i < buff1.Length; i++)
                                                        buff1[i] = (byte)(buff1[i] ^ 0x55);
                                                }
                                                Common.parserEnhancedEncryptionMSRFormat(cData, buff1, true);
                                            }

                                            // DFEE26 supplies the attribute byte and, when two
                                            // bytes long, the secondary value. Without it, the
                                            // attribute byte falls back to the first data byte at
                                            // 14+l.
                                            String tagVA = "";
                                            Debug.WriteLine("DFEE26 2");
                                            dict.TryGetValue("DFEE26", out tagVA);
                                            byte tmpVAValue = 0;
                                            if (tagVA != null && tagVA.Length > 0)
                                            {
                                                byte[] b = Common.getByteArray(tagVA);
                                                attributeByte = b[0];
                                                if (b.Length > 1)
                                                    tmpVAValue = b[1];
                                            }
                                            else
                                            {
                                                attributeByte = resData[14 + l];
                                            }
                                            IDTTransactionData.setTransactionAttributes(attributeByte, ref cData, tmpVAValue);
                                        }
                                    } 
                                    // This form always reports MSR data with isoRet as the return
                                    // code. It does not apply _bypassCompletion or reset SDK
                                    // status, and it leaves the bypass flag as it was.
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, isoRet, "");

                                    if (cData != null)
                                    {
                                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                        if (cData.msr_track1 != null)
                                            cData.msr_track1 = "";
                                        if (cData.msr_track2 != null)
                                            cData.msr_track2 = "";
                                        if (cData.msr_track3 != null)
                                            cData.msr_track3 = "";
                                    } //	end if (cData != null)

                                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                    {
                                        IDT_Device.cancelSP();
                                    }
                                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                                    {
                                        IDT_Device.cancelKIII();
                                    }
                                    IDT_Device.cardSwiped = false;
                                    IDT_Device.emvEvent = false;
                                    // The frame is zeroed only when the configured device is
                                    // TDYNAMO or VP3300, and both paths return.
                                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO || IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_VP3300 )
                                    {
                                        if (resData != null && IDT_Device.clearArrays)
                                            Array.Clear(resData, 0, resData.Length);
                                        return;
                                    }
                                    return;
                                }
                                else
                                {
                                    // Any other status is a decline, and the data starts with a
                                    // transaction error code byte.
                                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_DECLINE;
                                    cData.msr_rawData = new byte[resData[12 + l] * 256 + resData[13 + l]];
                                    Array.Copy(resData, 14 + l, cData.msr_rawData, 0, cData.msr_rawData.Length);
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                                    int index = 0;
                                    cData.emv_transaction_Error_Code = (TRANS_ERROR_CODE)cData.msr_rawData[index++];

                                    if (cData.emv_transaction_Error_Code == TRANS_ERROR_CODE.TRANS_ERROR_EMV_ESC_CODE_RETURN)
                                    {
                                        // An ESC return adds a 4-byte big-endian extended status
                                        // code, where bytes 00 00 01 02 give 0x102, then one byte
                                        // each for the application error function and state. It
                                        // also marks a chip card with isCTLS 2 and iccPresent 1.
                                        cData.emv_ESC = (EXTENDED_STATUS_CODES)((cData.msr_rawData[index++] << 24) + (cData.msr_rawData[index++] << 16) + (cData.msr_rawData[index++] << 8) + cData.msr_rawData[index++]);
                                        cData.emv_appErrorFn = (CEMV_APP_ERROR_FN)cData.msr_rawData[index++];
                                        cData.emv_appErrorState = (CEMV_APP_ERROR_STATE)cData.msr_rawData[index++];
                                        cData.isCTLS = 2;
                                        cData.iccPresent = 1;
                                    }
                                    else
                                    {
                                        // Otherwise SW1, SW2 and an RF state byte follow, then
                                        // optional TLV with the DF 30 01 scan. The '#' test in
                                        // that scan reads byte 11 without the prefix offset.
                                        cData.SW1 = cData.msr_rawData[index++];
                                        cData.SW2 = cData.msr_rawData[index++];
                                        cData.emv_RF_State = (RF_STATE)cData.msr_rawData[index++];

                                        if (index < cData.msr_rawData.Length)
                                        {
                                            byte[] buff = new byte[cData.msr_rawData.Length - index];
                                            Array.Copy(cData.msr_rawData, index, buff, 0, buff.Length);
                                            for (int i = 0; i < buff.Length - 4; i++)
                                            {
                                                if (buff[i] == (byte)0xdf && buff[i + 1] == (byte)0x30 && buff[i + 2] == (byte)0x01)
                                                {
                                                    if (buff[i + 3] == (byte)0x0C)
                                                    {
                                                        if (resData[11] == '#')
                                                            cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_ARQC_REQUEST_ONLINE;
                                                        cData.isCTLS = 2;
                                                    }
                                                    else
                                                    {
                                                        if (resData[11] == '#')
                                                            cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK;
                                                        cData.isCTLS = 1;
                                                    }
                                                    i = buff.Length;
                                                }
                                            }
                                            if (IDT_Device.allowEncrypt)
                                            {
                                                for (int i = 0; i < buff.Length; i++)
                                                    buff[i] = (byte)(buff[i] ^ 0x55);
                                            }
                                            Common.processTLVStream(buff, ref cData, true);
                                            // The XORed TLV copy is zeroed after parsing
                                            // regardless of clearArrays.
                                            Array.Clear(buff, 0, buff.Length);
                                        }
                                    }

                                    if (IDT_Device._bypassCompletion == false)
                                    {
                                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, isoRet, "");
                                    }
                                    else
                                    {
                                        IDTTransactionData dummyData = new IDTTransactionData();
                                        dummyData.Event = cData.Event;
                                        dummyData.emv_resultCode = cData.emv_resultCode;
                                        IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, dummyData, null, isoRet, "");
                                    }

                                    if (cData != null)
                                    {
                                        if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                        if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                        if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                        if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                        if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                        if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                            Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                        if (cData.msr_track1 != null)
                                            cData.msr_track1 = "";
                                        if (cData.msr_track2 != null)
                                            cData.msr_track2 = "";
                                        if (cData.msr_track3 != null)
                                            cData.msr_track3 = "";
                                    } //	end if (cData != null)

                                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                    {
                                        IDT_Device.cancelSP();
                                    }
                                    if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                                    {
                                        IDT_Device.cancelKIII();
                                    }
                                    IDT_Device._bypassCompletion = false;
                                    IDT_Device.resetSDKStatus();

                                    if (resData != null && IDT_Device.clearArrays)
                                        Array.Clear(resData, 0, resData.Length);
                                    return;
                                }
                            }
                        }
                        else if (sender == IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_III || sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV || sender == IDT_DEVICE_Types.IDT_DEVICE_VP3300 || 
                            Profile.isNEO2(sender) || sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO || sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMON )
                        {
                            Debug.WriteLine("processReceivedData step6");

                            // This arm covers reader families that report EMV results in a shared
                            // framed form. attributeByte is reset for each frame. For frames over
                            // six bytes, bytes 4-5 give a big-endian return code (0x10 and 0x23
                            // give 0x1023) and byte 6 gives the attribute byte.
                            attributeByte = 0;
                            if (resData.Length > 6)
                            {
                                isoRet = (RETURN_CODE)(resData[4] * 256 + resData[5]);
                                attributeByte = resData[6];
                            }
                            // 0x15 at offset 3 is a device error: the EMV flow ends with
                            // SEND_DATA_ERROR and the transaction is cancelled on the controller.
                            if (resData[3] == 0x15)
                            { 
                            	//	error received from device
                                IDT_Device.emvEvent = false;
                                IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, null, null, isoRet, "");
                                IDT_Device.resetSDKStatus();
                                IDT_Device.sharedController.emv_cancelTransaction();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            int dataOffset = 0;
                            // TLV frames have their own offsets. dataOffset of 8+l moves every
                            // framed field, the return code comes from bytes 10 and 11+l, and the
                            // attribute byte from 14+l.
                            if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV)
                            {
                                // A 22-byte frame carrying only tag DFEE25 is a final result. Its
                                // two value bytes at 18+l and 19+l form a big-endian code.
                                if (resData.Length == 22 && resData[14 + l] == 0xDF && resData[15 + l] == 0xEE && resData[16 + l] == 0x25)
                                {
                                    int finalResults = resData[18 + l] * 256 + resData[19 + l];
                                    // Codes 0x3012 and 0x3007 are reported as a client cancel with
                                    // no record.
                                    if (finalResults == 0x3012 || finalResults == 0x3007)
                                    {
                                        IDT_Device.sendCallback(DeviceState.DeviceState_CLIENT_CANCEL, null, null, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                                        IDT_Device._bypassCompletion = false;
                                        IDT_Device.resetSDKStatus();

                                        if (resData != null && IDT_Device.clearArrays)
                                            Array.Clear(resData, 0, resData.Length);
                                        return;
                                    }
                                    // Bit 0x200 flags a reversal and bit 0x100 an advise. Masking
                                    // with 0xFCFF clears both to give the result code, so 0x0210
                                    // gives reversal true, advise false and result 0x0010.
                                    cData.emv_hasReversal = (finalResults & 0x200) == 0x200;
                                    cData.emv_hasAdvise = (finalResults & 0x100) == 0x100;
                                    cData.emv_resultCode = (EMV_RESULT_CODE)(finalResults & 0xFCFF);
                                    IDT_Device.emvEvent = false;
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;
                                    IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                                    IDT_Device._bypassCompletion = false;
                                    IDT_Device.resetSDKStatus();

                                    if (resData != null && IDT_Device.clearArrays)
                                        Array.Clear(resData, 0, resData.Length);
                                    return;
                                }
                                dataOffset = 8 + l;
                                isoRet = (RETURN_CODE)(resData[10] * 256 + resData[11 + l]);
                                attributeByte = resData[14 + l];
                            }
                            // A clear bit 0 in the attribute byte marks a chip card with
                            // iccPresent 1; otherwise the value is 2.
                            if ((attributeByte & 0x01) == 0)
                                cData.iccPresent = 1;
                            if (cData.iccPresent == 0)
                                cData.iccPresent = 2;
                            // Encryption defaults to AES-128, and a clear bit 1 in the byte at 6 +
                            // dataOffset switches it to TDES. For TLV frames that byte is the
                            // attribute byte again, at 14+l.
                            cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;
                            if ((resData[6 + dataOffset] & 0x02) == 0)
                                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES;
                            IDTTransactionData.setTransactionAttributes(attributeByte, ref cData, (byte)0);
                            IDT_Device.emvEvent = false;
                            // By default the data is everything after a 7-byte header and before a
                            // 3-byte trailer. TLV frames instead take a big-endian length at
                            // 12+l..13+l minus one for the attribute byte, so a zero length gives
                            // -1 and ends the frame.
                            int data_length = resData.Length - 10;
                            if (IDT_Device._protocolType == DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV)
                            {
                                data_length = resData[12 + l] * 256 + resData[13 + l] - 1;
                                if (data_length < 0)
                                {
                                    IDT_Device.resetSDKStatus();
                                    if (resData != null && IDT_Device.clearArrays)
                                        Array.Clear(resData, 0, resData.Length);
                                    return;
                                }
                            }
                            bool bMAC = false;
                            // KIOSK_IV frames use little-endian lengths, with the data length at
                            // bytes 10-11 and the total length at bytes 8-9. A difference of
                            // exactly 32 means a MAC block follows the data.
                            if (sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV)
                            {
                                Debug.WriteLine("processReceivedData step7");
                                dataOffset = 5;
                                data_length = resData[11] * 256 + resData[10];
                                int total_length = resData[9] * 256 + resData[8];
                                bMAC = total_length - data_length == 32;
                            }
                            // Data longer than 2000 bytes ends the frame with no callback.
                            if (data_length > 2000)
                            {
                                IDT_Device.resetSDKStatus();
                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            // Data starts at 7 + dataOffset: offset 7 by default, 12 for KIOSK_IV
                            // and 15+l for TLV.
                            byte[] buff = new byte[data_length];
                            Array.Copy(resData, 7 + dataOffset, buff, 0, buff.Length);
                            // The MAC block has a 16-byte MAC starting 2 bytes after the data and
                            // a 10-byte KSN starting 20 bytes after it. For KIOSK_IV with 100
                            // bytes of data at 12-111, the MAC is at 114-129 and the KSN at
                            // 132-141.
                            if (bMAC == true)
                            {
                                cData.mac = new byte[16];
                                Array.Copy(resData, 7 + dataOffset + buff.Length + 2, cData.mac, 0, 16);
                                cData.macKSN = new byte[10];
                                Array.Copy(resData, 7 + dataOffset + buff.Length + 20, cData.macKSN, 0, 10);
                            }
                            if (IDT_Device.allowEncrypt)
                            {
                                for (int i = 0; i < buff.Length; i++)
                                    buff[i] = (byte)(buff[i] ^ 0x55);
                            }
                            // The XORed data is stored into cData by processTLVStream and then
                            // zeroed when clearArrays is set.
                            Common.processTLVStream(buff, ref cData, true);
                            if (buff != null && IDT_Device.clearArrays)
                                Array.Clear(buff, 0, buff.Length);
                            // finalstatus defaults to decline. It is replaced by the DFEE25 value
                            // when present, otherwise by the frame bytes below.
                            EMV_RESULT_CODE finalstatus = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_DECLINE;
                            Boolean status = false;
                            if (cData.emv_unencryptedTags != null && cData.emv_unencryptedTags.Length > 4)
                            {
                                byte[] bytes = new byte[cData.emv_unencryptedTags.Length];
                                Array.Copy(cData.emv_unencryptedTags, bytes, bytes.Length);
                                if (IDT_Device.allowEncrypt)
                                {
                                    for (int i = 0; i < bytes.Length; i++)
                                        bytes[i] = (byte)(bytes[i] ^ 0x55);
                                }
                                Dictionary<String, String> dict = Common.processTLVUnencrypted(bytes, true);
                                if (bytes != null && IDT_Device.clearArrays)
                                    Array.Clear(bytes, 0, bytes.Length);
                                if (dict != null)
                                {
                                    String tagVal = "";
                                    dict.TryGetValue("DFEE25", out tagVal);

                                    // DFEE25 must be exactly four hex characters. It is parsed as
                                    // hex and split into reversal, advise and result bits, as in
                                    // the 22-byte form.
                                    if (tagVal != null && tagVal.Length == 4)
                                    {
                                        int finalResults = int.Parse(tagVal, System.Globalization.NumberStyles.HexNumber);
                                        cData.emv_hasReversal = (finalResults & 0x200) == 0x200;
                                        cData.emv_hasAdvise = (finalResults & 0x100) == 0x100;
                                        finalstatus = (EMV_RESULT_CODE)(finalResults & 0xFCFF);
                                        status = true;
                                    }

                                    tagVal = "";
                                    dict.TryGetValue("DFEE23", out tagVal);
                                    // DFEE23 holds nested swipe data and is trimmed by three bytes
                                    // at each end, as in the secure VP8800 form.
                                    if (tagVal != null && tagVal.Length > 6)
                                    {
                                        byte[] bytes1 = Common.getByteArray(tagVal);
                                        byte[] buff1 = new byte[bytes1.Length - 6];
                                        Array.Copy(bytes1, 3, buff1, 0, buff1.Length);
                                        Array.Clear(bytes1, 0, bytes1.Length);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < buff1.Length; i++)
                                                buff1[i] = (byte)(buff1[i] ^ 0x55);
                                        }
                                        Common.parserEnhancedEncryptionMSRFormat(cData, buff1, true);
                                    } //	end if (tagVal != null && tagVal.Length > 6)

                                    // DFEE26 overwrites the shared attributeByte after
                                    // setTransactionAttributes has already run here, so the new
                                    // value is what checkTTK sees.
                                    String tagVA = "";
                                    Debug.WriteLine("DFEE26 1");
                                    dict.TryGetValue("DFEE26", out tagVA);
                                    byte tmpVAValue = 0;
                                    if (tagVA != null && tagVA.Length > 0)
                                    {
                                        byte[] b = Common.getByteArray(tagVA);
                                        attributeByte = b[0];
                                        if (b.Length > 1)
                                            tmpVAValue = b[1];
                                    }
                                }
                                dict.Clear();
                            } 
                            // Without DFEE25, non-TLV frames build the result from the high nibble
                            // of byte 4 and all of byte 5. Bytes 0x21 and 0x10 give 0x2010, with
                            // advise true from bit 0 and reversal false from bit 1 of byte 4.
                            if (status == false)
                            {
                                if (IDT_Device._protocolType != DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_TLV)
                                {
                                    finalstatus = (EMV_RESULT_CODE)((resData[4] & 0xF0) * 256 + resData[5]);
                                    if (resData[4] > 0)
                                    {
                                        cData.emv_hasAdvise = (resData[4] & 0x01) == 0x01;
                                        cData.emv_hasReversal = (resData[4] & 0x02) == 0x02;
                                    }
                                }
                                else
                                {	
                                	//	determine state from EMV_Callback
                                    if ((resData[14 + l] & 0x01) == 0x01 || (resData[14 + l] & 0x08) == 0x08)
                                    {
                                        // For TLV frames, attribute bit 0 or bit 3 selects
                                        // USE_CHIP when the status at 11+l is 0x0A and FALLBACK
                                        // otherwise. With neither bit set the result stays
                                        // decline.
                                        if (resData[11 + l] == (byte)0x0A)
                                            finalstatus = EMV_RESULT_CODE.EMV_RESULT_CODE_USE_CHIP;
                                        else
                                            finalstatus = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK;
                                    }
                                }
                            }
                            cData.emv_resultCode = finalstatus;
                            IDT_Device.emvEvent = false;
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;
                            // For a fallback swipe with the alternate VP3300 phone comm, the
                            // clearing-record tags are fetched into cData itself and checkTTK
                            // rebuilds the tag set. The record is then sent without
                            // _bypassCompletion handling.
                            if (finalstatus == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE)
                            {	
                            	//	use clearing record if EMV_Callback not available
                                IDTechComm comm = Profile.getComm(IDT_DEVICE_Types.IDT_DEVICE_VP3300, DEVICE_INTERFACE_Types.DEVICE_INTERFACE_IPHONE, "");
                                if (comm != null && comm.isAlternate == 1)
                                {
                                    String buffer = "DF4ADF4BDF4CDF34";
                                    IDT_Device.sharedController.emv_retrieveTransactionResult(Common.getByteArray(buffer), ref cData);
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;
                                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE;
                                    // checkTTK runs after the event and result are set, because it
                                    // chooses its tag set from both.
                                    checkTTK(ref cData);
                                }
                                IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");

                                if (cData != null)
                                {
                                    if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                    if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                    if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                    if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                    if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                    if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                    if (cData.msr_track1 != null)
                                        cData.msr_track1 = "";
                                    if (cData.msr_track2 != null)
                                        cData.msr_track2 = "";
                                    if (cData.msr_track3 != null)
                                        cData.msr_track3 = "";
                                } //	end if (cData != null)

                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                {
                                    IDT_Device.cancelSP();
                                }
                                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                                {
                                    IDT_Device.cancelKIII();
                                }

                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                            else if (finalstatus == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_START_TRANS_SUCCESS  && IDT_Device._autoAuthenticate)
                            {
                                // A start-transaction success with auto-authenticate zeroes the
                                // frame and tag arrays and starts authentication on a Task,
                                // sending no callback for this frame.
                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                if (cData != null)
                                {
                                    if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                    if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                    if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                        Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                }

                                Task taskA = new Task(() => threadAuthenticate());
                                taskA.Start();

                                return;
                            }
                            // On a TDYNAMO with its LED on, any result other than an online
                            // request or a start success sets the LED to mode 2 and starts
                            // card-removal listening.
                            if (IDT_Device._deviceType == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO && IDT_Device._ledStatus > 0)
                            {
                                if (finalstatus != EMV_RESULT_CODE.EMV_RESULT_CODE_DO_ARQC_REQUEST_ONLINE && finalstatus != EMV_RESULT_CODE.EMV_RESULT_CODE_DO_START_TRANS_SUCCESS)
                                {
                                    IDT_Device.bypassCheck = true;
                                    IDT_Device.sharedController.device_controlLED_ICC(0x02, 500);
                                    IDT_Device._ledStatus = 0x02;
                                    Task taskA = new Task(() => IDT_Device.sharedController.device_listenForCardRemoval());
                                    taskA.Start();
                                }
                            }

                            // The completion bypass applies here as elsewhere, so only the event
                            // and result code are sent.
                            if (IDT_Device._bypassCompletion == false)
                            {
                                IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                            }
                            else
                            {
                                IDTTransactionData dummyData = new IDTTransactionData();
                                dummyData.Event = cData.Event;
                                dummyData.emv_resultCode = cData.emv_resultCode;
                                IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, dummyData, null, RETURN_CODE.RETURN_CODE_DO_SUCCESS, "");
                            }

                            if (cData != null)
                            {
                                if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                                if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                                if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                                if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                                if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                                if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                                    Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                                if (cData.msr_track1 != null)
                                    cData.msr_track1 = "";
                                if (cData.msr_track2 != null)
                                    cData.msr_track2 = "";
                                if (cData.msr_track3 != null)
                                    cData.msr_track3 = "";
                            } //	end if (cData != null)

                            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                            {
                                IDT_Device.cancelSP();
                            }
                            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                            {
                                IDT_Device.cancelKIII();
                            }
                            // The bypass flag is cleared for the next result once this frame's
                            // callback has gone out.
                            IDT_Device._bypassCompletion = false;

                            IDT_Device.resetSDKStatus();

                            if (resData != null && IDT_Device.clearArrays)
                                Array.Clear(resData, 0, resData.Length);
                            return;
                        }
                    }
                }//  end if (IDT_Device.emvEvent)
                else if (IDT_Device.cardSwiped)
                { 
                	//	only use MSR_Data_Callback and SWIPECARD_DATA_RESULT in autoStartSwipeCard, not startSwipeCard
                    if (0x15 == resData[0] && resData.Length > 2)
                    { 
                        IDT_Device.cardSwiped = false;
                        // During a swipe, a first byte of 0x15 in a frame of at least three bytes
                        // is an error whose return code is bytes 1-2 big-endian: 0x15 0x00 0x1A
                        // gives 0x001A. This check runs before any sender-specific parsing.
                        IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, cData, null, (RETURN_CODE)(resData[1] * 256 + resData[2]), "");
                        IDT_Device.resetSDKStatus();

                        if (resData != null && IDT_Device.clearArrays)
                            Array.Clear(resData, 0, resData.Length);
                        return;
                    }
                    else if (sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV)
                    {
                        // For a KIOSK_IV swipe the whole frame becomes the raw data and is parsed
                        // by the enhanced encrypted parser as received.
                        cData.msr_rawData = resData;
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;

                        byte[] buffer = new byte[resData.Length];
                        Array.Copy(resData, buffer, buffer.Length);
                        if (IDT_Device.allowEncrypt)
                        {
                            for (int i = 0; i < buffer.Length; i++)
                                buffer[i] = (byte)(buffer[i] ^ 0x55);
                        }
                        Common.parserEnhancedEncryptionMSRFormat(cData, resData, true);
                    }
                    else if (sender == IDT_DEVICE_Types.IDT_DEVICE_UNPIV || sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO)
                    { 
                    	//	%, VeriFone statement
                        cData.msr_rawData = resData;
                        // These are UNPIV and TDYNAMO swipes. When the frame was switched from EMV
                        // to swipe earlier, b_msr_data_Request makes it an online EMV request
                        // instead of MSR data.
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        if (b_msr_data_Request)
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;

                        IDT_Device.resetSDKStatus();

                        // The TDYNAMO LED is switched off before parsing, whatever the frame turns
                        // out to hold.
                        if (IDT_Device._deviceType == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO  && IDT_Device._ledStatus > 0)
                        { 
                            IDT_Device.bypassCheck = true;
                            IDT_Device.sharedController.device_controlLED_ICC(0x00, 0);
                            IDT_Device._ledStatus = 0;
                        }

                        // Three short error forms are each reported with a big-endian code: 9
                        // bytes with 0x15 at offset 3 (code at 4-5), 3 bytes with 0x15 at 0 (code
                        // at 1-2), and 10 bytes with 0x15 at 4 (code at 5-6, swipe flag kept).
                        // Frames of these lengths without 0x15 are not parsed and go on to the
                        // tail.
                        if (resData.Length == 9)
                        { 
                        	//	fallback service code units 30
                            if (0x15 == resData[3])
                            {
                                IDT_Device.cardSwiped = false;
                                IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, cData, null, (RETURN_CODE)(resData[4] * 256 + resData[5]), "");
                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                        }
                        else if (resData.Length == 3)
                        {
                            if (0x15 == resData[0])
                            {
                                IDT_Device.cardSwiped = false;
                                IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, cData, null, (RETURN_CODE)(resData[1] * 256 + resData[2]), "");
                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                        }
                        else if (resData.Length == 10)
                        {
                            if (0x15 == resData[4])
                            {
                                IDT_Device.sendCallback(DeviceState.DeviceState_SEND_DATA_ERROR, null, null, null, (RETURN_CODE)(resData[5] * 256 + resData[6]), "");
                                IDT_Device.resetSDKStatus();

                                if (resData != null && IDT_Device.clearArrays)
                                    Array.Clear(resData, 0, resData.Length);
                                return;
                            }
                        } 
                        else
                        {
                            if (sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMO )
                            {
                                if (cancelSig == false)
                                {
                                    // On a TDYNAMO, a frame longer than 10 bytes whose byte 3 is
                                    // not 0x06 is parsed by the enhanced parser from offset 3 to
                                    // the fourth-last byte, Length - 6 bytes.
                                    if (resData.Length > 10 && resData[3] != 0x06)
                                    {
                                        byte[] buff = new byte[resData.Length - 6];
                                        Array.Copy(resData, 3, buff, 0, buff.Length);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < buff.Length; i++)
                                                buff[i] = (byte)(buff[i] ^ 0x55);
                                        }
                                        Common.parserEnhancedEncryptionMSRFormat(cData, buff, true);
                                    }
                                    else
                                    {
                                        // Otherwise msr_rawData is bytes 13 to the fourth-last
                                        // (Length - 16 bytes), and the parser input is bytes 4 to
                                        // the fourth-last (Length - 7 bytes). A 40-byte frame
                                        // gives 24 and 33 bytes.
                                        byte[] buff = new byte[resData.Length - 16];
                                        Array.Copy(resData, 13, buff, 0, buff.Length);
                                        cData.msr_rawData = buff;

                                        byte[] buff1 = new byte[resData.Length - 7];
                                        Array.Copy(resData, 4, buff1, 0, buff1.Length);
                                        // Bit 7 of the parser input's first byte chooses encrypted
                                        // over plaintext. Only the encrypted input is XORed.
                                        if ((buff1[0] & 0x80) == 0x80)
                                        {
                                            if (IDT_Device.allowEncrypt)
                                            {
                                                for (int i = 0; i < buff1.Length; i++)
                                                    buff1[i] = (byte)(buff1[i] ^ 0x55);
                                            }
                                            Common.parserEnhancedEncryptionMSRFormat(cData, buff1, true);
                                        }
                                        else
                                        {
                                            parserPlaintextNGAMSRFormat(cData, buff1);
                                        }
                                    }
                                }
                                else
                                {
                                    // This arm handles the cancelSig case. With MSR encryption on
                                    // and a data key present, the whole frame goes to the enhanced
                                    // parser. Otherwise bytes 9 onward become msr_rawData and the
                                    // whole frame is parsed by the bit 7 choice.
                                    if (resData.Length > 10 && (IDT_Device.isMSREncryptionEnabled && IDT_Device.isCheckDataKeyExist))
                                    { 
                                        byte[] buff1 = new byte[resData.Length];
                                        Array.Copy(resData, 0, buff1, 0, buff1.Length);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < buff1.Length; i++)
                                                buff1[i] = (byte)(buff1[i] ^ 0x55);
                                        }
                                        Common.parserEnhancedEncryptionMSRFormat(cData, buff1, true);
                                    }
                                    else
                                    {
                                        byte[] buff = new byte[resData.Length - 9];
                                        Array.Copy(resData, 9, buff, 0, buff.Length);
                                        cData.msr_rawData = buff;
                                        byte[] buff1 = new byte[resData.Length];
                                        Array.Copy(resData, 0, buff1, 0, buff1.Length);
                                        if ((buff1[0] & 0x80) == 0x80)
                                        {
                                            if (IDT_Device.allowEncrypt)
                                            {
                                                for (int i = 0; i < buff1.Length; i++)
                                                    buff1[i] = (byte)(buff1[i] ^ 0x55);
                                            }
                                            Common.parserEnhancedEncryptionMSRFormat(cData, buff1, true);
                                        }
                                        else
                                        {
                                            parserPlaintextNGAMSRFormat(cData, buff1);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A frame ending in a carriage return with a non-zero first byte
                                // gets a 0x00 byte put in front, so the plaintext parser reads its
                                // text from offset 1.
                                if (resData[resData.Length - 1] == (byte)'\r' && resData[0] != 0)
                                { 
                                    byte[] cloned = (byte[])resData.Clone();
                                    resData = null;
                                    resData = new byte[cloned.Length + 1];
                                    Buffer.BlockCopy(cloned, 0, resData, 1, cloned.Length);
                                    // resData now refers to the new, longer array, and the
                                    // caller's buffer is no longer touched on this path.
                                    resData[0] = 0x00;
                                }//	end if (resData[resData.Length-1] == '\r')
                                // A 0x00 header means plaintext and a set bit 2 means encrypted. A
                                // header with neither is not parsed.
                                if (resData[0] == 0x00)
                                { 
                                	//	plaintext
                                    parserUniPayPlaintextMSRFormat(cData, resData);
                                }//	end if (resData[0] == 0x00)
                                else if ((resData[0] & 0x04) == 0x04)
                                {	
                                    // encrypted MSR reader, always check this flag on bit 2
                                    byte[] buff = new byte[resData.Length - 1];
                                    // The bytes after the header are copied out so that IsEligible
                                    // judges the block without its attribute byte.
                                    for (int i = 0; i < buff.Length; i++)
                                        buff[i] = resData[i + 1];
                                    if (IDT_Device.IsEligible(buff) == false)
                                    {
                                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_INCOMPLETE_ENCRYPTEDTRACKSTREAM;
                                    }
                                    else
                                    {
                                        // The encrypted parser gets the full frame, header
                                        // included, because it reads its attribute byte from
                                        // offset 0.
                                        parserUniPayEncryptionMSRFormat(cData, resData);
                                    }
                                }//	end if ((resData[0] & 0x04) == 0x04)
                            }
                        }
                    }

                    // Contactless swipe frames from these senders start 0x01 or 0x03 followed by
                    // 0x00. Three layouts are told apart by the bytes after the application ID at
                    // offset 2.
                    if ((sender == IDT_DEVICE_Types.IDT_DEVICE_VP3300 || sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMON || Profile.isNEO2(sender) || sender == IDT_DEVICE_Types.IDT_DEVICE_VP8800 ||
                          sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300 || sender == IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_I || sender == IDT_DEVICE_Types.IDT_DEVICE_TUNE) && resData.Length > 10 && (resData[0] == 0x01 || resData[0] == 0x03) && resData[1] == 0x00)
                    { 
                    	//	CTLS MSR data
                    	//	resData[0] == 0x01	kTransactionStatus_Complete. Finish with MPOS.
	                    //	resData[0] == 0x03	kTransactionStatus_Declined.   Fallback to MSR.
                        if (resData[0] == 0x01 && resData[1] == 0x00 && resData[4] == 0xFF && resData[5] == 0xEE && resData[6] == 0x12)
                        {
                            // In the layout with FF EE 12 at bytes 4-6, byte 3 holds the
                            // attributes: bit 0 gives isCTLS 1 (else 2) and bit 1 gives AES-128
                            // (else TDES).
                            cData.ctlsApplication = (CTLS_APPLICATION)resData[2];
                            if ((resData[3] & 0x01) == 0x01)
                                cData.isCTLS = 1;
                            if (cData.isCTLS == 0)
                                cData.isCTLS = 2;
                            cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES;
                            if ((resData[3] & 0x02) == 0x02)
                                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;

                            // The TLV spans Length - 6 bytes from offset 4, which excludes the
                            // last two bytes.
                            byte[] buff = Common.subBytes(resData, 4, resData.Length - 6);
                            if (IDT_Device.allowEncrypt)
                            {
                                for (int i = 0; i < buff.Length; i++)
                                    buff[i] = (byte)(buff[i] ^ 0x55);
                            }
                            Common.processTLVStream(buff, ref cData, true);
                            if (buff != null && IDT_Device.clearArrays)
                                Array.Clear(buff, 0, buff.Length);
                            // The full attribute byte goes to setTransactionAttributes after the
                            // TLV is stored.
                            IDTTransactionData.setTransactionAttributes(resData[3], ref cData, (byte)0);
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        }
                        else if (resData[0] == 0x01 && resData[1] == 0x00 && resData[3] > 0x1F)
                        {
                            // In the layout with a printable byte 3 (above 0x1F), MagManager
                            // applications get isCTLS 2 and the others 1.
                            cData.ctlsApplication = (CTLS_APPLICATION)resData[2];
                            if (cData.ctlsApplication != CTLS_APPLICATION.CTLS_APPLICATION_MAGMANAGER) 
                                cData.isCTLS = 1;
                            if (cData.isCTLS == 0)
                                cData.isCTLS = 2;
                                // The text from offset 3, Length - 5 bytes, is split on ';'. Piece
                                // 0 becomes track 1 and piece 1, with ';' put back, becomes track
                                // 2; later pieces are ignored.
                                String str = Common.byteToString(resData, 3, resData.Length - 5);
                                String[] buff = str.Split(new char[] { ';' });
                                if (buff.Count() > 0)
                                {
                                    cData.msr_track1 = buff[0];
                                    cData.msr_track1Length = cData.msr_track1.Length;
                                }
                                if (buff.Count() > 1)
                                {
                                    cData.msr_track2 = ";" + buff[1];
                                    cData.msr_track2Length = cData.msr_track2.Length;
                                    if (cData.msr_track2Length > 0)
                                    {
                                        String[] buff1 = cData.msr_track2.Split(new Char[] { '=' });
                                        if (buff1.Length > 1)
                                        {
                                            String str1 = buff1[1];
                                            Char ch = (Char)str1[4];
                                            if (ch == '2' || ch == '6')
                                                cData.iccPresent = 1;
                                            if (cData.iccPresent == 0)
                                                cData.iccPresent = 2;
                                        }
                                    }
                                }
                                cData.msr_rawData = new byte[resData.Length];
                                Array.Copy(resData, cData.msr_rawData, resData.Length);
                                cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        }
                        else
                        {
                            // The length-prefixed layout has a big-endian data length in bytes 3-4
                            // and data from offset 5. VP5300 frames are always marked isCTLS 1.
                            cData.ctlsApplication = (CTLS_APPLICATION)resData[2];
                            if (cData.ctlsApplication != CTLS_APPLICATION.CTLS_APPLICATION_MAGMANAGER)
                                cData.isCTLS = 1;
                            if (cData.isCTLS == 0)
                                cData.isCTLS = 2;
                            int data_length = resData[3] * 256 + resData[4];
                            int index = 5;
                            if (sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                                cData.isCTLS = 1;
                            cData.msr_rawData = Common.subBytes(resData, index, data_length);
                            if (data_length > 0)
                            {
                                // Inside the data come the track 1 length and text, the track 2
                                // length and text, then an optional clearing record and TLV. index
                                // is compared with data_length + 5 because it counts from the
                                // start of the frame.
                                int tlen = resData[index++];
                                cData.msr_track1Length = tlen;
                                if (tlen > 0)
                                {
                                    cData.msr_track1 = Common.byteToString(resData, index, tlen);
                                    index += tlen;
                                }
                                if (index < data_length + 5)
                                {
                                    tlen = resData[index++];
                                    cData.msr_track2Length = tlen;
                                    if (tlen > 0)
                                    {
                                        cData.msr_track2 = Common.byteToString(resData, index, tlen);
                                        // Track 2 gets the service-code chip check, reading index
                                        // 4 of the text after '='.
                                        String[] buff = cData.msr_track2.Split(new Char[] { '=' });
                                        if (buff.Length > 1)
                                        {
                                            String str = buff[1];
                                            Char ch = (Char)str[4];
                                            if (ch == '2' || ch == '6')
                                                cData.iccPresent = 1;
                                            if (cData.iccPresent == 0)
                                                cData.iccPresent = 2;
                                        }
                                        index += tlen;
                                    }
                                } //	end if (index < data_length+5)
                                if (index < data_length + 5)
                                {
                                    tlen = resData[index++];
                                    // A 0x01 byte introduces the clearing record: the byte after
                                    // it is skipped, then the length follows as a single byte, as
                                    // 0x81 then one byte, or as 0x82 then two bytes big-endian
                                    // (0x82 0x01 0x04 gives 260).
                                    if (tlen == 0x01)
                                    {
                                        index += 1;
                                        tlen = resData[index++];
                                        if (tlen == 0x81)
                                            tlen = resData[index++];
                                        if (tlen == 0x82)
                                        {
                                            tlen = resData[index++] * 256 + resData[index++];
                                        }
                                        byte[] buff = Common.subBytes(resData, index, tlen);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < buff.Length; i++)
                                                buff[i] = (byte)(buff[i] ^ 0x55);
                                        }
                                        // Only the unencrypted map from Common.processTLV is kept,
                                        // and it is re-encoded as emv_clearingRecord.
                                        Dictionary<String, Dictionary<String, String>> tbuff = Common.processTLV(buff, true);
                                        if (buff != null && IDT_Device.clearArrays)
                                            Array.Clear(buff, 0, buff.Length);
                                        Dictionary<String, String> t = new Dictionary<String, String>();
                                        tbuff.TryGetValue("unencrypted", out t);
                                        cData.emv_clearingRecord = Common.encodeTags(t);
                                        index += tlen;
                                    }
                                } //	end if (index < data_length+5)
                                if (index < data_length + 5)
                                {
                                    // The remaining bytes, up to but not including the last two,
                                    // form a TLV stream stored into cData.
                                    byte[] buff = Common.subBytes(resData, index, resData.Length - 2 - index);

                                    if (IDT_Device.allowEncrypt)
                                    {
                                        for (int i = 0; i < buff.Length; i++)
                                            buff[i] = (byte)(buff[i] ^ 0x55);
                                    }
                                    Common.processTLVStream(buff, ref cData, true);

                                    if (buff != null && IDT_Device.clearArrays)
                                        Array.Clear(buff, 0, buff.Length);

                                    Dictionary<String, String> tbuff1 = null;

                                    // The FFEE01 template inside the unencrypted tags is parsed
                                    // again, and a DF30 value other than "00" marks isCTLS 2.
                                    if (cData != null && cData.emv_unencryptedTags != null)
                                    {
                                        byte[] bytes1 = new byte[cData.emv_unencryptedTags.Length];
                                        Array.Copy(cData.emv_unencryptedTags, bytes1, bytes1.Length);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < bytes1.Length; i++)
                                                bytes1[i] = (byte)(bytes1[i] ^ 0x55);
                                        }
                                        tbuff1 = Common.processTLVUnencrypted(bytes1, true);
                                    }
                                    if (tbuff1 != null)
                                    {
                                        String tagEE01 = "";
                                        tbuff1.TryGetValue("FFEE01", out tagEE01);
                                        if (tagEE01 != null)
                                        {
                                            byte[] bytes = Common.getByteArray(tagEE01);
                                            if (IDT_Device.allowEncrypt)
                                            {
                                                for (int i = 0; i < bytes.Length; i++)
                                                    bytes[i] = (byte)(bytes[i] ^ 0x55);
                                            }
                                            Dictionary<String, String> buf = Common.processTLVUnencrypted(bytes, true);
                                            if (buf != null)
                                            {
                                                buf.TryGetValue("DF30", out tagEE01);
                                                if (tagEE01 != null)
                                                {
                                                    if (!tagEE01.Equals("00"))
                                                    {
                                                        cData.isCTLS = 2; 
                                                    }
                                                } 
                                            } 
                                        } 
                                    }
                                    cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                                } //	end if (index < data_length+5)
                            } //	end if (data_length > 0)
                        } 
                    }

                    // This is a framed contactless result from these senders: the fixed four-byte
                    // prefix plus byte 10 equal to 0x02. Status byte 11 gives isoRet 0xC00 +
                    // status (0x23 gives 0xC23), or success for 0.
                    if ((sender == IDT_DEVICE_Types.IDT_DEVICE_VP3300 || sender == IDT_DEVICE_Types.IDT_DEVICE_TDYNAMON || Profile.isNEO2(sender) ||
                          sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300 || sender == IDT_DEVICE_Types.IDT_DEVICE_VP8800 ||
                          sender == IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_I || sender == IDT_DEVICE_Types.IDT_DEVICE_TUNE) && resData.Length > 10 && resData[0] == (byte)0x56 &&
                        resData[1] == (byte)0x69 && resData[2] == (byte)0x56 && resData[3] == (byte)0x4F && resData[10] == 0x02)
                    {
                        byte stat = resData[11];
                        isoRet = (RETURN_CODE)(0xC00 + stat);
                        if (stat == 0)
                            isoRet = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

	                    // The status maps to a result code: 0x01 client cancel (UNIPAY_I only),
	                    // 0x00 success, 0x30 online request, 0x23 or 0x57 fallback, and 0x0A
	                    // terminate. Other statuses leave the result unset.
	                    if (sender == IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_I)
	                    {
		                    if (stat == 0x01)
			                    cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_CLIENT_CANCEL	;
	                    }                       
	                    if (stat == 0x00) cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_SUCCESS;
	                    if (stat == 0x30) cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_ARQC_REQUEST_ONLINE;
	                    if (stat == 0x23 || stat == 0x57) cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK;
                        if (stat == 0x0A) cData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_DO_TERMINATE;
                        // The data length is big-endian at bytes 12-13. msr_rawData holds
                        // everything from offset 14 up to the last two bytes, whatever the length
                        // says.
                        int len =  resData[12] * 256 + resData[13];
                        int offset = 14;
                        // The event is MSR data unless an earlier step turned this frame into a
                        // swipe during EMV, in which case it is an online EMV request.
                        cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA;
                        if (b_msr_data_Request)
                            cData.Event = EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE;
                        if (sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300) cData.isCTLS = 1; 

                        cData.msr_rawData = Common.subBytes( resData, 14, resData.Length-16); 

                        // Data is parsed only for a non-zero length with status 0x00, 0x23, 0x57
                        // or 0x0A. Otherwise the error form further down is read.
                        if (len > 0 && ( stat == 0x00 ||  stat == 0x23 ||  stat == 0x57 ||  stat == 0x0A)) 
                        { 

                            // The TLV form is chosen by FF EE 12 or FF EE 1F at bytes 15-17, by DF
                            // EE at 15-16, or by a previous status of 0x40 in Common.lastStatus.
                            // Byte 14 is then the attribute byte, with bit 0 marking isCTLS 1 and
                            // anything else 2.
                            if (((resData[15] == (byte)0xFF && resData[16] == (byte)0xEE && (resData[17] == (byte)0x12 || resData[17] == (byte)0x1F)) 
	                            || (resData[15] == (byte)0xDF && resData[16] == (byte)0xEE)) 
	                            || (resData[10] == 0x02 && Common.lastStatus == 0x40 )) 
                            {
		                        // Move from the ui board
                                if ((resData[14] & 0x01) == 0x01)
                                    cData.isCTLS = 1;
                                if (cData.isCTLS == 0)
                                    cData.isCTLS = 2;

                                IDTTransactionData.setTransactionAttributes(resData[14], ref cData, (byte)0);
                                int offsetCount = 15;
                                int subLen = 0;
                                Dictionary<String, String> clearingRecords = null;
                                int count = 0;
                                byte[] buff1 = null;
                                // The walk runs from offset 15 until three bytes from the end. A
                                // 0x01 byte starts a clearing record, which Common.getNextTag
                                // reads and whose size advances the walk. Anything else, after one
                                // 0x00 is skipped, is the TLV stream up to the last two bytes, and
                                // it ends the walk.
                                while( offsetCount  < resData.Length - 3)
                                {
                                    if( resData[offsetCount] == 0x01 )
                                    {
		                                count = Common.getNextTag( resData, offsetCount, ref clearingRecords, ref subLen );
                                        cData.emv_clearingRecord = Common.encodeTags( clearingRecords );
                                        offsetCount += subLen;
	                                }
	                                else
	                                {
	                                    if(resData[offsetCount] == 0x00)
		                                    offsetCount++;
		                                buff1 = Common.subBytes( resData, offsetCount, resData.Length-2-offsetCount); 
		
		                                if (IDT_Device.allowEncrypt)
		                                {
		                                    for (int i = 0; i < buff1.Length; i++)
		                                        buff1[i] = (byte)(buff1[i] ^ 0x55);
		                                }
		                                // Here the decode flag passed to processTLVStream is
		                                // allowEncrypt itself instead of true.
		                                Common.processTLVStream( buff1, ref cData, IDT_Device.allowEncrypt );
		                                if (buff1 != null && IDT_Device.clearArrays)
		                                    Array.Clear(buff1, 0, buff1.Length);
		                                offsetCount = resData.Length ;
                                    }
                                }
                            }
                            else
                            {
                                // In the track form the application ID is taken from byte 10,
                                // followed by length-prefixed tracks from offset 14, a clearing
                                // record and TLV, bounded by len + 14 as in the 0x01 layout.
                                cData.ctlsApplication = (CTLS_APPLICATION)resData[10];

                                int tlen = resData[offset++];
                                cData.msr_track1Length = tlen;
                                if (tlen > 0)
                                {
                                    cData.msr_track1 = Common.byteToString(resData, offset, tlen);
                                     offset += tlen;
                                 } //	end if (tlen > 0)

                               if (offset < len + 14)
                               {
                                    tlen = resData[offset++];
                                    cData.msr_track2Length = tlen;
                                    if (tlen > 0)
                                    {
                                        cData.msr_track2 = Common.byteToString(resData, offset, tlen);
                                        String[] buff = cData.msr_track2.Split(new Char[] { '=' });
                                        if (buff.Length > 1)
                                        {
                                            String str = buff[1];
                                            Char ch = (Char)str[4];
                                            if (ch == '2' || ch == '6')
                                                cData.iccPresent = 1;
                                            if (cData.iccPresent == 0)
                                                cData.iccPresent = 2;
                                        }
                                        offset += tlen;
                                    }
                                }

                                 //Clearing Record
                                 if (offset < len + 14)
                                 {
                                     // The clearing record uses the same 0x01 marker and 0x81/0x82
                                     // length forms as the contactless layout above.
                                     tlen = resData[offset++];
                                     if (tlen == 0x01)
                                     {
                                         offset += 1;
                                         tlen = resData[offset++];
                                         if (tlen == 0x81)
                                             tlen = resData[offset++];
                                         if (tlen == 0x82)
                                         {                             
                                             tlen = resData[offset++] * 256 + resData[offset++];
                                         }
                                         byte[] buff = Common.subBytes(resData, offset, tlen);
                                         if (IDT_Device.allowEncrypt)
                                         {
                                             for (int i = 0; i < buff.Length; i++)
                                                 buff[i] = (byte)(buff[i] ^ 0x55);
                                         }
                                         Dictionary<String, Dictionary<String, String>> tbuff = Common.processTLV(buff,  true);
                                         if (buff != null && IDT_Device.clearArrays)
                                             Array.Clear(buff, 0, buff.Length);
                                         Dictionary<String, String> t = new Dictionary<String, String>();
                                         tbuff.TryGetValue("unencrypted", out t);
                                         cData.emv_clearingRecord = Common.encodeTags(t);
                                         offset += tlen;
                                    }
                                }

                                //Unencrypted
                                if (offset < len + 14)
                                {
                                    // The unencrypted TLV runs to the last two bytes, then
                                    // FFEE01/DF30 decides isCTLS as before.
                                    byte[] buff = Common.subBytes(resData, offset, resData.Length - 2 - offset);
                                    if (IDT_Device.allowEncrypt)
                                    {
                                        for (int i = 0; i < buff.Length; i++)
                                            buff[i] = (byte)(buff[i] ^ 0x55);
                                    }
                                    Common.processTLVStream(buff, ref cData, true);

                                    if (buff != null && IDT_Device.clearArrays)
                                        Array.Clear(buff, 0, buff.Length);

                                    Dictionary<String, String> tbuff1 = null;

                                    if (cData != null && cData.emv_unencryptedTags != null)
                                    {
                                        byte[] bytes1 = new byte[cData.emv_unencryptedTags.Length];
                                        Array.Copy(cData.emv_unencryptedTags, bytes1, bytes1.Length);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < bytes1.Length; i++)
                                                bytes1[i] = (byte)(bytes1[i] ^ 0x55);
                                        }
                                        tbuff1 = Common.processTLVUnencrypted(bytes1, true);
                                    }
                                    if (tbuff1 != null)
                                    {
                                        String tagEE01 = "";
                                        tbuff1.TryGetValue("FFEE01", out tagEE01);
                                        if (tagEE01 != null)
                                        {
                                            byte[] bytes = Common.getByteArray(tagEE01);
                                            if (IDT_Device.allowEncrypt)
                                            {
                                                for (int i = 0; i < bytes.Length; i++)
                                                    bytes[i] = (byte)(bytes[i] ^ 0x55);
                                            }
                                            Dictionary<String, String> buf = Common.processTLVUnencrypted(bytes, true);
                                            if (buf != null)
                                            {
                                                buf.TryGetValue("DF30", out tagEE01);
                                                if (tagEE01 != null)
                                                {
                                                    if (!tagEE01.Equals("00"))
                                                    {
                                                        cData.isCTLS = 2; 
                                                    }
                                                } // end if (tagEE01 != null)
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the error form the status, length and data are re-read with the
                            // prefix offset, and isoRet becomes 0xD00 + status. With a length of
                            // 20, the first four bytes are the error code, SW1, SW2 and RF state,
                            // and the remaining 16 are TLV.
                            stat = resData[11+l];
                            len = resData[12+l] * 256 + resData[13+l];
                            offset = 14+l;
                            isoRet = (RETURN_CODE)(0xd00 + stat);
                            if (stat == 0)
                                isoRet = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                            if (len > 3)
                            { 
                                // Need to parse 9F36, 9F13, 9F26 & 9F27.
                                cData.msr_errorCode = resData[offset++];
                                cData.SW1 = resData[offset++];
                                cData.SW2 = resData[offset++];
                                cData.emv_rfStateCode = resData[offset++];

                            } //	end if (len > 3)
                            // TLV is read only when the data is longer than its four fixed bytes.
                            if (len > 4)
                            { 
                                byte[] buff = Common.subBytes(resData, offset, len - 4); 

                                if (IDT_Device.allowEncrypt)
                                {
                                    for (int i = 0; i < buff.Length; i++)
                                        buff[i] = (byte)(buff[i] ^ 0x55);
                                }
                                Common.processTLVStream(buff, ref cData, true);
                                if (buff != null && IDT_Device.clearArrays)
                                    Array.Clear(buff, 0, buff.Length);

                                Dictionary<String, String> tbuff1 = null;

                                if (cData != null && cData.emv_unencryptedTags != null)
                                {
                                    byte[] bytes1 = new byte[cData.emv_unencryptedTags.Length];
                                    Array.Copy(cData.emv_unencryptedTags, bytes1, bytes1.Length);
                                    if (IDT_Device.allowEncrypt)
                                    {
                                        for (int i = 0; i < bytes1.Length; i++)
                                            bytes1[i] = (byte)(bytes1[i] ^ 0x55);
                                    }
                                    tbuff1 = Common.processTLVUnencrypted(bytes1, true);
                                }
                                if (tbuff1 != null)
                                {
                                    String tagEE01 = "";
                                    tbuff1.TryGetValue("FFEE01", out tagEE01);
                                    if (tagEE01 != null)
                                    {
                                        byte[] bytes = Common.getByteArray(tagEE01);
                                        if (IDT_Device.allowEncrypt)
                                        {
                                            for (int i = 0; i < bytes.Length; i++)
                                                bytes[i] = (byte)(bytes[i] ^ 0x55);
                                        }
                                        Dictionary<String, String> buf = Common.processTLVUnencrypted(bytes, true);
                                        if (buf != null)
                                        {
                                            buf.TryGetValue("DF30", out tagEE01);
                                            if (tagEE01 != null)
                                            {
                                                if (!tagEE01.Equals("00"))
                                                {
                                                    cData.isCTLS = 2; 
                                                }
                                            } // end if (tagEE01 != null)
                                        }
                                    }
                                }
                            } //	end if (len > 4)
                        }
                    }
                } 

                // This shared tail serves swipe results, EMV frames that no branch consumed, and
                // frames with neither flag set. An OK callback is sent even when nothing was
                // parsed into cData.
                IDT_Device.resetSDKStatus();

                // Swipe data nested in DFEE23 and attributes in DFEE26 are applied here for any
                // record that gained unencrypted tags, with the same three-byte trims as above.
                if (cData != null && cData.emv_unencryptedTags != null && cData.emv_unencryptedTags.Length != 0)
                {
                    byte[] bytes1 = new byte[cData.emv_unencryptedTags.Length];
                    Array.Copy(cData.emv_unencryptedTags, bytes1, bytes1.Length);
                    if (IDT_Device.allowEncrypt)
                    {
                        for (int i = 0; i < bytes1.Length; i++)
                            bytes1[i] = (byte)(bytes1[i] ^ 0x55);
                    }
                    Dictionary<String, String> dict = Common.processTLVUnencrypted(bytes1, true);
                    if (dict != null)
                    {
                        String tagVal = "";
                        dict.TryGetValue("DFEE23", out tagVal);

                        if (tagVal != null && tagVal.Length > 6)
                        {
                            byte[] bytes = Common.getByteArray(tagVal);
                            byte[] buff = new byte[bytes.Length - 6];
                            Array.Copy(bytes, 3, buff, 0, buff.Length);
                            Array.Clear(bytes, 0, bytes.Length);
                            if (IDT_Device.allowEncrypt)
                            {
                                for (int i = 0; i < buff.Length; i++)
                                    buff[i] = (byte)(buff[i] ^ 0x55);
                            }
                            Common.parserEnhancedEncryptionMSRFormat(cData, buff, true);
                        } 

                        String tagVA = "";
                        Debug.WriteLine("DFEE26 2");
                        // If DFEE26 is absent, attributeByte keeps whatever value this frame or an
                        // earlier one left in it.
                        dict.TryGetValue("DFEE26", out tagVA);
                        byte tmpVAValue = 0;
                        if (tagVA != null && tagVA.Length > 0)
                        {
                            byte[] b = Common.getByteArray(tagVA);
                            attributeByte = b[0];
                            if (b.Length > 1)
                                tmpVAValue = b[1];
                        }
                        IDTTransactionData.setTransactionAttributes(attributeByte, ref cData, tmpVAValue);
                    } 
                } 

                // The return code is isoRet, which stays success unless a contactless status or
                // error form set it.
                IDT_Device.sendCallback(DeviceState.DeviceState_OK, null, cData, null, isoRet, "");

                if (cData != null)
                {
                    if (cData.msr_encTrack1 != null && IDT_Device.clearArrays)
                        Array.Clear(cData.msr_encTrack1, 0, cData.msr_encTrack1.Length);
                    if (cData.msr_encTrack2 != null && IDT_Device.clearArrays)
                        Array.Clear(cData.msr_encTrack2, 0, cData.msr_encTrack2.Length);
                    if (cData.msr_encTrack3 != null && IDT_Device.clearArrays)
                        Array.Clear(cData.msr_encTrack3, 0, cData.msr_encTrack3.Length);
                    if (cData.emv_encryptedTags != null && IDT_Device.clearArrays)
                        Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                    if (cData.emv_maskedTags != null && IDT_Device.clearArrays)
                        Array.Clear(cData.emv_maskedTags, 0, cData.emv_maskedTags.Length);
                    if (cData.emv_unencryptedTags != null && IDT_Device.clearArrays)
                        Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                    if (cData.msr_track1 != null)
                        cData.msr_track1 = "";
                    if (cData.msr_track2 != null)
                        cData.msr_track2 = "";
                    if (cData.msr_track3 != null)
                        cData.msr_track3 = "";
                } //	end if (cData != null)

                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_VP5300)
                {
                    IDT_Device.cancelSP();
                }
                if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && sender == IDT_DEVICE_Types.IDT_DEVICE_KIOSK_IV && Profile.KioskIIIComm != null)
                {
                    IDT_Device.cancelKIII();
                }

                // Status is reset again after the cancels, and both swipe and EMV flags are
                // cleared so the next frame starts idle. The frame buffer is not zeroed on this
                // path.
                IDT_Device.resetSDKStatus();
                IDT_Device.cardSwiped = false;
                IDT_Device.emvEvent = false;
            }
        }

        /// <summary>
        /// Rebuilds an online EMV record into a fixed tag set; it is called after a fallback swipe
        /// has fetched clearing-record tags into the record. MSR records only lose their masked
        /// tags. When IDTechComm.emvTerminate is set, the flag is consumed and all three tag arrays
        /// are dropped.
        /// </summary>
        private static void checkTTK(ref IDTTransactionData cData)
        {
            if (cData == null)
                return;

            // The terminate flag is cleared here, so one terminate empties only one record.
            if (IDTechComm.emvTerminate == true)
            {
                IDTechComm.emvTerminate = false;
                cData.emv_unencryptedTags = null;
                cData.emv_encryptedTags = null;
                cData.emv_maskedTags = null;
                return;
            } //	end if (IDTechComm.emvTerminate == true)

            // Masked tags are dropped for every record that was not terminated, whether MSR or
            // EMV.
            cData.emv_maskedTags = null;

            // Records with any event other than MSR data or online EMV request pass through with
            // only their masked tags removed.
            if (cData.Event == EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_MSR_DATA)
            {
                return;
            }
            else if (cData.Event == EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_Types_EMV_DATA_REQ_ONLINE)
            {
                Dictionary<String, String> dict = new Dictionary<String, String>();
                Dictionary<String, String> enc_dict = new Dictionary<String, String>();

                Dictionary<String, String> tmpDict = new Dictionary<String, String>(); 

                String buff;
                // The unencrypted and encrypted tag arrays are read from copies that are XORed
                // when allowEncrypt is set, and each copy is zeroed after parsing.
                if (cData.emv_unencryptedTags != null)
                {
                    byte[] bytes = new byte[cData.emv_unencryptedTags.Length];
                    Array.Copy(cData.emv_unencryptedTags, bytes, bytes.Length);
                    if (IDT_Device.allowEncrypt)
                    {
                        for (int i = 0; i < bytes.Length; i++)
                            bytes[i] = (byte)(bytes[i] ^ 0x55);
                    }
                    dict = Common.processTLVUnencrypted(bytes, true);
                    Array.Clear(bytes, 0, bytes.Length);
                } 

                if (cData.emv_encryptedTags != null)
                {
                    byte[] bytes = new byte[cData.emv_encryptedTags.Length];
                    Array.Copy(cData.emv_encryptedTags, bytes, bytes.Length);
                    if (IDT_Device.allowEncrypt)
                    {
                        for (int i = 0; i < bytes.Length; i++)
                            bytes[i] = (byte)(bytes[i] ^ 0x55);
                    }
                    enc_dict = Common.processTLVUnencrypted(bytes, true);
                    Array.Clear(bytes, 0, bytes.Length);
                    // The encrypted array itself is zeroed and removed, because only its tag 57 is
                    // carried into the new set.
                    Array.Clear(cData.emv_encryptedTags, 0, cData.emv_encryptedTags.Length);
                    cData.emv_encryptedTags = null;
                } 
                buff = "";
                Debug.WriteLine("DFEE26 3");
                // DFEE26 refreshes the shared attributeByte and the secondary value. Without it,
                // the attribute byte left by an earlier frame is applied.
                dict.TryGetValue("DFEE26", out buff);

                byte tmpAttributeVAValue = 0;
                if (buff != null && buff.Length > 0)
                {
                    byte[] bytes = Common.getByteArray(buff);
                    attributeByte = bytes[0];
                    if (bytes.Length > 1)
                        tmpAttributeVAValue = bytes[1];
                }
                IDTTransactionData.setTransactionAttributes(attributeByte, ref cData, tmpAttributeVAValue);

                // A SWIPECARD result keeps only DF4A, DF4C (when non-empty), DF4B and DF34.
                if (cData.emv_resultCode == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_SWIPECARD)
                {
                    // Sending only to web service uni payment
                    cData.iccPresent = 2;
                    if (dict.TryGetValue("DF4A", out buff))
                    {
                        if (buff != null && buff.Length > 0)
                            tmpDict.Add("DF4A", buff);
                    }

                    if (dict.TryGetValue("DF4C", out buff))
                    {
                        if (buff != null && buff.Length > 0)
                            tmpDict.Add("DF4C", buff);
                    }

                    if (dict.TryGetValue("DF4B", out buff))
                        tmpDict.Add("DF4B", buff);

                    if (dict.TryGetValue("DF34", out buff))
                    {
                        // A DF34 value shorter than five hex characters, or a missing one, is
                        // replaced by the firmware version text from the controller, converted to
                        // a hex string. If no version text comes back, DF34 is left out.
                        if (buff.Length < 5)
                        { 
                            // DF34 is "01 15.09" from Vx, and need to be converted to Hex string.
                            string lcdTxt = "";
                            IDT_Device.sharedController.device_getFirmwareVersion(ref lcdTxt);
                            if (lcdTxt != null && lcdTxt.Length > 0)
                            {
                                tmpDict.Add("DF34", Common.stringToHexString(lcdTxt));
                            }
                        }
                        else
                        {
                            tmpDict.Add("DF34", buff);
                        }
                    }
                    else
                    {
                        string lcdTxt = "";
                        IDT_Device.sharedController.device_getFirmwareVersion(ref lcdTxt);
                        if (lcdTxt != null && lcdTxt.Length > 0)
                        {
                            tmpDict.Add("DF34", Common.stringToHexString(lcdTxt));
                        }
                    }
                } 
                else
                {
                    // For the full set, each tag is copied from the unencrypted tags, except 57,
                    // which comes from the encrypted ones. A missing tag is added with an empty
                    // value so every listed tag appears in the output. Each key is added once,
                    // since a second Add of the same key would throw.
                    if (enc_dict.TryGetValue("57", out buff))
                        tmpDict.Add("57", buff);
                    else
                        tmpDict.Add("57", "");
                    
                    if (dict.TryGetValue("DF4A", out buff))
                        tmpDict.Add("DF4A", buff);
                    else
                        tmpDict.Add("DF4A", "");
                    
                    if (dict.TryGetValue("DF4C", out buff))
                    {
                        // A DF4C value containing "cccc" is rewritten character by character: 'c'
                        // becomes "2a" and any other character c becomes "3" followed by c. For
                        // example, "12cccc" becomes "31322a2a2a2a".
                        if (buff.Contains("cccc"))
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (char data1 in buff)
                            {
                                if (data1.Equals('c'))
                                {
                                    sb.Append("2a");
                                }
                                else
                                {
                                    sb.Append("3");
                                    sb.Append(data1);
                                }
                            }
                            tmpDict.Add("DF4C", sb.ToString());
                        } 
                        else
                        {
                            tmpDict.Add("DF4C", buff);
                        }
                    }
                    else
                        tmpDict.Add("DF4C", "");
                    
                    if (dict.TryGetValue("84", out buff))
                        tmpDict.Add("84", buff);
                    else
                        tmpDict.Add("84", "");

                    // bSupportTracks becomes true when 9F39 does not start with "0", and that
                    // later adds DF4B.
                    Boolean bSupportTracks = false;                   

                    if (dict.TryGetValue("9F39", out buff))
                    {
                        // 9F39 is replaced, not copied: "0510" for a value starting with "0" and
                        // "9010" otherwise. When 9F39 is missing it is added as "9010" only for
                        // FALLBACK_SWIPE.
                        if (buff.StartsWith("0"))
                        {
                            tmpDict.Add("9F39", "0510");
                        }
                        else
                        {
                            //0x00 - The reader does not support 'magnetic stripe' mode. 
                            //0x10 - EMV Mag-stripe mode support is declared in Application Interchange Profile bits.
                            //0x20 - Contactless implementation option. Magnetic stripe reader
                            //0x30 - Contactless implementation option. EMV reader
                            tmpDict.Add("9F39", "9010");

                            //would overwrite 9F5B with an empty value in the web service.
                            bSupportTracks = true;
                        }
                    }
                    else
                    { 
                        // EMC's emulator does not have this tag so add it anyway.
                        if (cData.emv_resultCode == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE)
                            tmpDict.Add("9F39", "9010");
                    }
                    
                    if (dict.TryGetValue("5F34", out buff))
                        tmpDict.Add("5F34", buff);
                    else
                        tmpDict.Add("5F34", "");
                    
                    if (dict.TryGetValue("9F27", out buff))
                        tmpDict.Add("9F27", buff);
                    else
                        tmpDict.Add("9F27", "");
                    
                    if (dict.TryGetValue("9F02", out buff))
                        tmpDict.Add("9F02", buff);
                    else
                        tmpDict.Add("9F02", "");
                     
                    if (dict.TryGetValue("9F03", out buff))
                        tmpDict.Add("9F03", buff);
                    else
                        tmpDict.Add("9F03", "");
                 
                    if (dict.TryGetValue("9F34", out buff))
                        tmpDict.Add("9F34", buff);
                    else
                        tmpDict.Add("9F34", "");
                    
                    if (dict.TryGetValue("9F35", out buff))
                        tmpDict.Add("9F35", buff);
                    else
                        tmpDict.Add("9F35", "");
                    
                    if (dict.TryGetValue("9F1E", out buff))
                        tmpDict.Add("9F1E", buff);
                    else
                        tmpDict.Add("9F1E", "");
                    
                    // 9F53, DF4D and 9F15 are fixed values, not taken from the card data.
                    tmpDict.Add("9F53", "52");
                    
                    if (dict.TryGetValue("9F09", out buff))
                        tmpDict.Add("9F09", buff);
                    else
                        tmpDict.Add("9F09", "");
                    
                    if (dict.TryGetValue("9F41", out buff))
                        tmpDict.Add("9F41", buff);
                    else
                        tmpDict.Add("9F41", "");
                    
                    tmpDict.Add("DF4D", "0500005000");
                    
                    if (dict.TryGetValue("9F26", out buff))
                        tmpDict.Add("9F26", buff);
                    else
                        tmpDict.Add("9F26", "");
                    
                    if (dict.TryGetValue("9F10", out buff))
                        tmpDict.Add("9F10", buff);
                    else
                        tmpDict.Add("9F10", "");
                    
                    if (dict.TryGetValue("82", out buff))
                        tmpDict.Add("82", buff);
                    else
                        tmpDict.Add("82", "");
                    
                    if (dict.TryGetValue("9F36", out buff))
                        tmpDict.Add("9F36", buff);
                    else
                        tmpDict.Add("9F36", "");
                    
                    if (dict.TryGetValue("9F37", out buff))
                        tmpDict.Add("9F37", buff);
                    else
                        tmpDict.Add("9F37", "");
                    
                    if (dict.TryGetValue("95", out buff))
                        tmpDict.Add("95", buff);
                    else
                        tmpDict.Add("95", "");
                    
                    if (dict.TryGetValue("9A", out buff))
                        tmpDict.Add("9A", buff);
                    else
                        tmpDict.Add("9A", "");

                    if (dict.TryGetValue("9C", out buff))
                        tmpDict.Add("9C", buff);
                    else
                        tmpDict.Add("9C", "");

                    if (dict.TryGetValue("9F33", out buff))
                        tmpDict.Add("9F33", buff);
                    else
                        tmpDict.Add("9F33", "");

                    tmpDict.Add("9F15", "0000");
                    
                    if (dict.TryGetValue("DF21", out buff))
                        tmpDict.Add("DF21", buff);
                    else
                        tmpDict.Add("DF21", "");
                   
                    // DF4F is forced to "03" for FALLBACK_SWIPE. Otherwise an empty or missing
                    // value becomes "00".
                    if (cData.emv_resultCode == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE)
                        tmpDict.Add("DF4F", "03");//force default to 03
                    else if (dict.TryGetValue("DF4F", out buff))
                    {
                        if (buff.Length == 0)
                            buff = "00";
                        tmpDict.Add("DF4F", buff);
                    }
                    else
                    {
                        buff = "00";
                        tmpDict.Add("DF4F", buff);
                    }

                    if (dict.TryGetValue("9F07", out buff))
                        tmpDict.Add("9F07", buff);
                    else
                        tmpDict.Add("9F07", "");

                    if (dict.TryGetValue("5F25", out buff))
                        tmpDict.Add("5F25", buff);
                    else
                        tmpDict.Add("5F25", "");
                    
                    if (dict.TryGetValue("5F24", out buff))
                        tmpDict.Add("5F24", buff);
                    else
                        tmpDict.Add("5F24", "");

                    if (dict.TryGetValue("5F28", out buff))
                        tmpDict.Add("5F28", buff);
                    else
                        tmpDict.Add("5F28", "");

                    // DF4B is included only when tracks are supported or the result is a fallback
                    // or swipe card.
                    if (bSupportTracks || cData.emv_resultCode == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_FALLBACK_SWIPE || cData.emv_resultCode == EMV_RESULT_CODE.EMV_RESULT_CODE_DO_SWIPECARD)
                    {
                        if (dict.TryGetValue("DF4B", out buff))
                            tmpDict.Add("DF4B", buff);
                        else
                            tmpDict.Add("DF4B", "");
                    }
                                       
                    // DF34 follows the same firmware-version substitution as in the SWIPECARD set.
                    if (dict.TryGetValue("DF34", out buff))
                    {
                        if (buff.Length < 5)
                        { 
                            // DF34 is "01 15.09" from Vx, and need to be converted to Hex string.
                            string lcdTxt = "";
                            IDT_Device.sharedController.device_getFirmwareVersion(ref lcdTxt);
                            if (lcdTxt != null && lcdTxt.Length > 0)
                            {
                                tmpDict.Add("DF34", Common.stringToHexString(lcdTxt));
                            }
                        }
                        else
                        {
                            tmpDict.Add("DF34", buff);
                        }
                    }
                    else
                    {
                        string lcdTxt = "";
                        IDT_Device.sharedController.device_getFirmwareVersion(ref lcdTxt);
                        if (lcdTxt != null && lcdTxt.Length > 0)
                        {
                            tmpDict.Add("DF34", Common.stringToHexString(lcdTxt));
                        }
                    }
                } 
                // The rebuilt record is marked isCTLS 2, iccPresent 1 and AES-128. The old
                // unencrypted array is zeroed and replaced by the new tag set, encoded by
                // Common.encodeTagsNoSort.
                cData.isCTLS = 2;
                cData.iccPresent = 1;
                cData.captureEncryptType = CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES128;
                cData.emv_encryptedTags = null;
                Array.Clear(cData.emv_unencryptedTags, 0, cData.emv_unencryptedTags.Length);
                cData.emv_unencryptedTags = Common.encodeTagsNoSort(tmpDict);

                // The working dictionaries are emptied once the new tag array has been built.
                tmpDict.Clear();
                dict.Clear();
                enc_dict.Clear();

            }
        }
    }
}
