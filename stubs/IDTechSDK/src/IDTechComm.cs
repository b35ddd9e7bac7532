// Stand-in for the IDTech reader SDK's command channel (IDTechComm.sendCommand in IDTechSDK.dll):
// hands the command to the attached stand-in reader instead of the USB port.
namespace IDTechSDK
{
    public static class IDTechComm
    {
        /// <summary>
        /// Sends one command and returns the reader's reply bytes in resp. With no reader attached
        /// nothing answers: RETURN_CODE_DO_TIMEOUT and resp is left as it was. crc asks the SDK to
        /// frame the command with its checksum; there is no wire here to frame it for.
        /// </summary>
        public static RETURN_CODE sendCommand(byte[] cmd, ref byte[] resp, bool crc)
        {
            var reader = IDT_Device.reader;
            if (reader == null)
                return RETURN_CODE.RETURN_CODE_DO_TIMEOUT;
            resp = reader.answer(cmd);
            return RETURN_CODE.RETURN_CODE_DO_SUCCESS;
        }
    }
}
