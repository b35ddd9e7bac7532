/*
 * Wraps the card reader's magnetic stripe commands as static methods over the IDTechSDK transport.
 * Each method builds a command as a hex string, turns it into bytes with Common.getByteArray,
 * sends it with IDTechComm.sendCommand and the CRC flag set, and maps the reply left in data to a
 * RETURN_CODE. For most set commands, success needs both a successful transport result and the ACK
 * byte 0x06 in data[0]. A 0x15 reply of three or six bytes carries the device's own two-byte error
 * code. Getters take their value from data[2]. Starting and cancelling a swipe also update the
 * static IDT_Device.cardSwiped flag and raise IDT_Device.sendCallback, so these two methods share
 * state with the rest of the device layer.
 */
namespace Augusta_KB_msr {
    using System;
	using System.Diagnostics;
	using System.Reflection;
    using IDTechSDK;

    /// <summary>
    /// Holds no instance state, only constants and static methods, so every call talks to whichever
    /// device the IDTechSDK transport currently has open.
    /// </summary>
    internal class IDTech_msr
	{
		/// <summary>
		/// First reply byte that the set and cancel methods treat as acceptance; any other first
		/// byte goes down the error path.
		/// </summary>
		private const byte CMD_ACK = 0x06;
		/// <summary>
		/// First reply byte that marks a device error. The next two bytes form a 16-bit code that
		/// is cast straight to RETURN_CODE.
		/// </summary>
		private const byte CMD_FMT_ERROR = 0x15;
		/// <summary>
		/// Passed as the extra timeout argument of sendCommand, and only in msr_cancelMSRSwipe.
		/// </summary>
		private const int CMD_TIMEOUT_SECONDARY = 1000;

		/// <summary>
		/// Reads both fields from the file of the executing assembly, so the text describes this
		/// library and not the SDK. The result looks like "name, Version x.y.z.w" followed by CR
		/// LF.
		/// </summary>
		public static string DLL_Version()
		{
			string nameDLL = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
			string nameVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
			return nameDLL + ", Version " + nameVersion + "\r\n";
		}

		/// <summary>
		/// The timeout is in seconds. The method sends two commands in sequence and returns only
		/// the second command's result; the first command's reply is not checked for an ACK.
		/// </summary>
		public static RETURN_CODE msr_startMSRSwipe(int timeout)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = false;
			bCRC = true;

			// Converts seconds to the listen timeout, so 30 becomes 30000. This is set before
			// anything is sent, so it applies to both commands below.
			IDTechSDK.IDTechComm.setListenTimeout(timeout * 1000);

            // These are the same bytes msr_captureMode(true) sends: setting 0x1A with value 0x32.
            bytes = Common.getByteArray("531A0132");
            RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			// A transport failure here stops the method before the pause, the flag and the
			// callback.
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;
			
			Common.pause(200);
			// The flag is raised before the second command is sent and raised again afterwards, so
			// it stays true even when that command fails.
			IDT_Device.cardSwiped = true;

			bytes = Common.getByteArray("500130");

            // Additional-data waiting is switched on before the second command goes out;
            // msr_cancelMSRSwipe switches it off with cancelWaitForAdditionalData.
            IDTechSDK.IDTechComm.waitForAdditionalData(true);
            if(bytes.Length < 2) return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;
			RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);

            CARD_ACTION cardType = CARD_ACTION.ENTER_MSR;
            // Reports IDLE with the ENTER_MSR action byte whatever the second command returned.
            IDT_Device.sendCallback(DeviceState.IDLE, new byte[] { (byte)cardType });
            IDT_Device.cardSwiped = true;

			return RC;
		}

		/// <summary>
		/// Only isBufferMode changes the bytes sent, choosing value 0x32 or 0x31 for setting 0x1A;
		/// withNotification does not affect the command.
		/// </summary>
		public static RETURN_CODE msr_captureMode(bool isBufferMode, bool withNotification = false)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			if (isBufferMode)
				bytes = Common.getByteArray("531A0132");
			else
				bytes = Common.getByteArray("531A0131");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			// The ACK check runs only after the transport has reported success.
			if (data[0] != CMD_ACK)
			{
				// Worked example: a reply of 15 01 02 gives (0x01 << 8) + 0x02 = 258, which is
				// returned as the RETURN_CODE. Replies of any other length, or a first byte other
				// than 0x15, become DO_FAIL_FORMAT_ERROR.
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		/// <summary>
		/// Writes 0x30 to setting 0x1A, which msr_getFunctionStatus reads back as disabled.
		/// </summary>
		public static RETURN_CODE msr_disable()
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("531A0130");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		/// <summary>
		/// Reads setting 0x1A and decodes its value into the three ref flags. The caller's values
		/// survive wherever the reply does not set them.
		/// </summary>
		public static RETURN_CODE msr_getFunctionStatus(ref bool enable, ref bool isBufferMode, ref bool withNotification)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;

			bytes = Common.getByteArray("521A");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			// A reply is used when it has at least three bytes and either echoes 0x1A first or is
			// exactly three bytes long. Shorter or non-matching replies still return the
			// transport's success and leave every flag unchanged.
			if (data.Length >= 3)
				if ((data[0] == 0x1A) || (data.Length == 3))
				{
					byte value = data[2];
					// 0x30 clears enable only and leaves the other two flags as passed. 0x32 and
					// 0x33 decode identically. Any other value changes nothing.
					if (value == 0x30) enable = false;
					else if (value == 0x31) { enable = true; isBufferMode = false; withNotification = false; }
					else if (value == 0x32) { enable = true; isBufferMode = true; withNotification = true; }
					else if (value == 0x33) { enable = true; isBufferMode = true; withNotification = true; }
				}

			return RC;
		}


		public static RETURN_CODE msr_flushTrackData()
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, true);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			return RC;
		}



		/// <summary>
		/// Keyboard mode writes 0x38 to setting 0x23, and the other mode writes 0x30. After an ACK
		/// the device is closed and the link is re-checked.
		/// </summary>
		public static RETURN_CODE msr_switchUSBInterfaceMode(bool bIsUSBKeyboardMode)
		{
			byte[] data = new byte[2];
			byte[] bytes = new byte[1];
			bool bCRC = false;
			// The keyboard-mode bytes are built first and replaced only when the other mode is
			// asked for.
			bytes = Common.getByteArray("53230138");
			if (!bIsUSBKeyboardMode)
				bytes = Common.getByteArray("53230130");

			bCRC = true;

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			// If the reply is an ACK, the device is closed and the code then waits
			// for the USB disconnect and reconnect. The 500 ms pauses give the reader time to
			// re-enumerate in its new interface mode.
			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			// Closes the Augusta USB keyboard interface whichever mode was requested, before
			// waiting for the reader to drop off and come back.
			IDTechSDK.Profile.closeDevice(IDT_DEVICE_Types.IDT_Device_Augusta, DEVICE_INTERFACE_Types.devicetype_aug_usbkb, "");

			Common.pause(500);
			IDTechSDK.IDTechComm.checkForDisconect();
			Common.pause(500);
			IDTechSDK.IDTechComm.checkForConnect();
			// Returns the result of the switch command; the outcome of the disconnect and connect
			// checks is not folded into it.
			return RC;
		}

		/// <summary>
		/// Local teardown happens first: the CANCEL callback, the cleared flag, the ended
		/// additional-data wait and the ended listen loop. Only then is command "500132" sent with
		/// the shorter secondary timeout.
		/// </summary>
		public static RETURN_CODE msr_cancelMSRSwipe()
		{
            // Listeners get CANCEL before the device is told anything, so they see it even when
            // the command below fails.
            IDT_Device.sendCallback(DeviceState.CANCEL, null);
			IDT_Device.cardSwiped = false;
			IDTechComm.cancelWaitForAdditionalData();
			// This 200 ms pause lets the cancelled wait settle before the listen loop is stopped
			// and a new command is sent.
			Common.pause(200);

            byte[] data = new byte[1];
            byte[] bytes = new byte[1];
		    bool bCRC = false;

		    IDTechComm.cancelListenForDataLoop();
		    bytes = Common.getByteArray("500132");


		    bCRC = true;
		    if (bytes.Length < 2)
		        return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

		    RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC, CMD_TIMEOUT_SECONDARY);

            if(RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

		    if (data[0] != CMD_ACK)
		    {
		        if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
		            return (RETURN_CODE) ((data[1] << 8) + data[2]);
		        else
		            return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
		    }

		    // The flag was already cleared at the start; this second clear is reached only on the
		    // ACK path.
		    IDT_Device.cardSwiped = false;
		    return RC;
		}




		/// <summary>
		/// Sends "464D01" and copies the reply's payload into value. The length is little-endian in
		/// the first two bytes, and the payload starts at offset 2.
		/// </summary>
		public static RETURN_CODE msr_RetrieveWhiteList(ref byte[] value)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("464D01");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 2)
			{
				// Worked example: data[0] = 0x10 and data[1] = 0x00 give 16, so bytes 2 to 17 are
				// copied. If the stated length runs past the end of data, Buffer.BlockCopy throws
				// ArgumentException.
				int length = data[1] * 256 + data[0];
				// A zero length leaves value as the caller passed it and still returns success.
				if (length > 0)
				{
					value = new byte[length];
					Buffer.BlockCopy(data, 2, value, 0, length);
				}
			}
			else
				return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// A null val is rejected before anything is sent. A null MAC is replaced by an empty
		/// array, and MAC bytes are not put into the command.
		/// </summary>
		public static RETURN_CODE msr_setWhiteList(byte[] val, byte[] MAC)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			if (val == null)
				return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;

			if (MAC == null)
				MAC = new byte[0];

			int lenW = val.Length;
			int lenM = MAC.Length;

			bCRC = true;
			// The comm object's isSRED flag picks the frame: SRED devices get command 464D03, a
			// length and the list, and other devices get the same with "0000" appended.
			if (IDTechSDK.Profile.getComm(IDT_Device._deviceType, IDT_Device._connectionType, "").isSRED)
				bytes = Common.getByteArray("464D03" + Common.getDataLength(lenW) + Common.getHexStringFromBytes(val));
			else
				bytes = Common.getByteArray("464D03" + Common.getDataLength(lenW) + Common.getHexStringFromBytes(val) + "0000");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		/// <summary>
		/// Builds "52" plus the setting as two uppercase hex digits, so setting 0x1A gives "521A".
		/// The single-byte value is read from data[2].
		/// </summary>
		public static RETURN_CODE msr_getSetting(byte setting, ref byte value)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("52" + setting.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			// A reply shorter than three bytes returns the transport's success with value
			// untouched. A longer reply that neither echoes the setting nor is exactly three bytes
			// returns DO_FAIL_FORMAT_ERROR.
			if (data.Length >= 3)
				if ((data[0] == setting) || (data.Length == 3))
				{
					value = data[2];
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// Same request as the single-byte overload. The reply is read as length-prefixed: data[1]
		/// covers the count byte plus the payload, and data[2] is the payload count.
		/// </summary>
		public static RETURN_CODE msr_getSetting(byte setting, ref byte[] value)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("52" + setting.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 3)
				if ((data[0] == setting) || (data.Length >= 3))
				{
					// Worked example: a reply of [setting, 0x04, 0x03, a, b, c] passes the check,
					// because 4 = 3 + 1, and value becomes [a, b, c]. A mismatch leaves value
					// unchanged and still returns success.
					if ((data[1] > 0) && (data[1] == data[2] + 1))
					{
						value = new byte[data[2]];
						Buffer.BlockCopy(data, 3, value, 0, data[2]);
					}
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// Equivalent to msr_getSetting(0x49, ref value), with the same reply rules.
		/// </summary>
		public static RETURN_CODE msr_getClearPANID(ref byte value)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("5249");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 3)
				if ((data[0] == 0x49) || (data.Length == 3))
				{
					value = data[2];
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// Equivalent to msr_getSetting(0x50, ref value). The raw byte is returned, so 0x30 or 0x31
		/// as msr_setExpirationMask writes them.
		/// </summary>
		public static RETURN_CODE msr_getExpirationMask(ref byte value)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("5250");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 3)
				if ((data[0] == 0x50) || (data.Length == 3))
				{
					value = data[2];
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// Equivalent to msr_getSetting(0x4C, ref encryption). The raw byte is returned, so a value
		/// set as 2 reads back as 0x32.
		/// </summary>
		public static RETURN_CODE msr_getSwipeEncryption(ref byte encryption)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("524C");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 3)
				if ((data[0] == 0x4C) || (data.Length == 3))
				{
					encryption = data[2];
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// Equivalent to msr_getSetting(0x84, ref option); the result carries the track bits that
		/// msr_setSwipeForcedEncryptionOption writes.
		/// </summary>
		public static RETURN_CODE msr_getSwipeForcedEncryptionOption(ref byte option)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("5284");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 3)
				if ((data[0] == 0x84) || (data.Length == 3))
				{
					option = data[2];
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// Equivalent to msr_getSetting(0x86, ref option); the result carries the track bits that
		/// msr_setSwipeMaskOption writes.
		/// </summary>
		public static RETURN_CODE msr_getSwipeMaskOption(ref byte option)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("5286");

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;

			if (data.Length >= 3)
				if ((data[0] == 0x86) || (data.Length == 3))
				{
					option = data[2];
				}
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;

			return RC;
		}

		/// <summary>
		/// The frame is 53, the setting, a length of 01, then the value. For example, setting 0x4C
		/// with value 0x31 gives "534C0131".
		/// </summary>
		public static RETURN_CODE msr_setSetting(byte setting, byte val)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("53" + setting.ToString("X2") + "01" + val.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		/// <summary>
		/// The frame is 53, the setting, length + 1, length, then the payload. For example, {0xAA,
		/// 0xBB} gives "53" + setting + "0302AABB". Payloads up to 254 bytes keep both length
		/// fields at two hex digits.
		/// </summary>
		public static RETURN_CODE msr_setSetting(byte setting, byte[] val)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			if (val == null)
				return RETURN_CODE.RETURN_CODE_ERR_INVALID_PARAMETER;

			int lenval = val.Length;

			bCRC = true;
			// X2 on an int past 255 produces three digits, so a longer payload would shift every
			// following byte of the frame.
			bytes = Common.getByteArray("53" + setting.ToString("X2") + (lenval + 1).ToString("X2") + (lenval).ToString("X2") + Common.getHexStringFromBytes(val));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		/// <summary>
		/// The byte is written to setting 0x49 unchanged, with no range check.
		/// </summary>
		public static RETURN_CODE msr_setClearPANID(byte val)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			bytes = Common.getByteArray("534901" + val.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		public static RETURN_CODE msr_setExpirationMask(bool mask)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			// Note the inversion: true writes 0x30 and false writes 0x31.
			byte val = mask ? (byte)0x30 : (byte)0x31;
			bytes = Common.getByteArray("535001" + val.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		public static RETURN_CODE msr_setSwipeEncryption(byte encryption)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			// Offsets into ASCII digits, so encryption 2 is sent as 0x32. The byte cast wraps, so
			// values above 0xCF roll past 0xFF; for example, 0xD0 becomes 0x00.
			byte val = (byte)(0x30 + encryption);
			bytes = Common.getByteArray("534C01" + val.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		public static RETURN_CODE msr_setSwipeForcedEncryptionOption(bool track1, bool track2, bool track3, bool track3card0)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			// Bit map: track1 is 0x01, track2 is 0x02, track3 is 0x04 and track3card0 is 0x08. For
			// example, track1 with track3 gives 0x05, sent as "53840105".
			byte val = 0x00;
			val += (byte)((track1) ? 0x01 : 0x00);
			val += (byte)((track2) ? 0x02 : 0x00);
			val += (byte)((track3) ? 0x04 : 0x00);
			val += (byte)((track3card0) ? 0x08 : 0x00);
			bytes = Common.getByteArray("538401" + val.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		public static RETURN_CODE msr_setSwipeMaskOption(bool track1, bool track2, bool track3)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			bCRC = true;
			// Same bit layout without the 0x08 bit. For example, all three tracks give 0x07, sent
			// as "53860107".
			byte val = 0x00;
			val += (byte)((track1) ? 0x01 : 0x00);
			val += (byte)((track2) ? 0x02 : 0x00);
			val += (byte)((track3) ? 0x04 : 0x00);
			bytes = Common.getByteArray("538601" + val.ToString("X2"));

			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}

		public static RETURN_CODE msr_getMSRData(ref IDTTransactionData card)
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (data == null)
				RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);

			if (data == null) return RETURN_CODE.RETURN_CODE_DO_FAIL;

            if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;
			
			if (data[0] == CMD_FMT_ERROR)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}

			card = new IDTTransactionData();
			if (IDT_Device.allowEncrypt)
			{
				int index;
				for (index = 0; index < data.Length; index++)
					data[index] ^= 0x55;
			}
			Common.parserEnhancedEncryptionMSRFormat(card, data, true);

			return RC;
		}

		public static RETURN_CODE msr_clearMSRData()
		{
			byte[] data = new byte[1];
			byte[] bytes = new byte[1];
			bool bCRC = true;
			if (bytes.Length < 2)
				return RETURN_CODE.RETURN_CODE_DO_FAIL_PARAM;

			RETURN_CODE RC = IDTechSDK.IDTechComm.sendCommand(bytes, ref data, bCRC);
			if (RC != RETURN_CODE.RETURN_CODE__DO_SUCCESS) return RC;


			if (data[0] != CMD_ACK)
			{
				if ((data.Length == 3 || data.Length == 6) && data[0] == CMD_FMT_ERROR)
					return (RETURN_CODE)((data[1] << 8) + data[2]);
				else
					return RETURN_CODE.RETURN_CODE_DO_FAIL_FORMAT_ERROR;
			}
			return RC;
		}
	}
}
