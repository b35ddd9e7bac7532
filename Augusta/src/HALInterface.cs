using System;
using IDTechSDK;
using NorlaZa;

namespace Augusta
{
    /// <summary>
    /// The IDTech Augusta reader as the setup screens drive it: connect finds the reader the SDK
    /// sees on USB, and commands go to it as hex strings of the reader's command set ("52" reads a
    /// setting, "53" writes one) through IDTechComm.sendCommand, as the SDK's config module sends them.
    /// </summary>
    public class HALInterface
    {
        private bool connected;

        /// <summary>
        /// The Augusta is found by the SDK on USB, so the request's port settings are not used.
        /// response is "Success" when an Augusta is attached, else "Error".
        /// </summary>
        public DeviceConnectReply DeviceConnect(DeviceConnectRequest req, Action<string> statusCallback)
        {
            var toReturn = new DeviceConnectReply();
            toReturn.deviceMake = "IDTech";
            var type = IDT_Device.getDeviceType();
            connected = type == IDT_DEVICE_Types.IDT_Device_Augusta || type == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S;
            if (connected)
            {
                toReturn.deviceModel = "Augusta";
                toReturn.response = "Success";
                toReturn.responsecode = "0";
                toReturn.description = "OK";
            }
            else
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "No Augusta reader attached";
            }
            if (statusCallback != null) statusCallback(toReturn.description);
            return toReturn;
        }

        /// <summary>
        /// Sends a hex command and returns the reply bytes as hex, e.g. "5212" gives "120133"
        /// (setting 12, length 01, value '3') and a write gives "06" (ACK). Empty when not connected
        /// or the reader did not answer.
        /// </summary>
        public string SendCommandPassthrough(string command)
        {
            byte[] resp = new byte[0];
            if (!connected || IDTechComm.sendCommand(Common.getByteArray(command), ref resp, true) != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                return string.Empty;
            return BitConverter.ToString(resp).Replace("-", "");
        }

        /// <summary>
        /// Sends a hex command that the reader should ACK (0x06). Returns 0 on ACK, else the
        /// nonzero RETURN_CODE: the SDK's own failure, or RETURN_CODE_DO_FAIL for a NAK/other reply.
        /// </summary>
        public int SendCommand2(string command)
        {
            byte[] resp = new byte[0];
            if (!connected)
                return (int)RETURN_CODE.RETURN_CODE_DO_FAIL;
            RETURN_CODE rt = IDTechComm.sendCommand(Common.getByteArray(command), ref resp, true);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS && (resp.Length == 0 || resp[0] != 0x06))
                rt = RETURN_CODE.RETURN_CODE_DO_FAIL;
            return (int)rt;
        }

        public DeviceDisconnectReply DeviceDisconnect()
        {
            connected = false;
            var toReturn = new DeviceDisconnectReply();
            toReturn.response = "Success";
            toReturn.responsecode = "0";
            toReturn.description = "OK";
            return toReturn;
        }
    }
}
