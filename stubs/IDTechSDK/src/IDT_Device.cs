// Stand-in for the IDTech reader SDK's device types and attached-device state (IDTechSDK.dll):
// IDT_DEVICE_Types, RETURN_CODE and IDT_Device.getDeviceType, with the stand-in reader as the
// device attached.
namespace IDTechSDK
{
    public enum IDT_DEVICE_Types
    {
        IDT_DEVICE_NONE,
        IDT_Device_Augusta,
        IDT_DEVICE_AUGUSTA_S
    }

    public enum RETURN_CODE
    {
        RETURN_CODE_DO_SUCCESS = 0,
        RETURN_CODE_DO_FAIL,
        RETURN_CODE_DO_TIMEOUT
    }

    public static class IDT_Device
    {
        /// <summary>
        /// The reader on the USB port; null when none is plugged in (nothing answers then).
        /// </summary>
        public static StandInReader reader = new StandInReader(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S);

        public static IDT_DEVICE_Types getDeviceType()
        {
            return reader == null ? IDT_DEVICE_Types.IDT_DEVICE_NONE : reader.type;
        }
    }
}
