// Stand-in for the connection settings types of the vendor's RBA_SDK (Ingenico RBA terminal SDK).
namespace RBA_SDK
{
    public class SETTINGS_COMM_TIMEOUTS
    {
        public uint ConnectTimeout;
        public uint ReceiveTimeout;
        public uint SendTimeout;
    }

    public class SETTINGS_ETHERNET
    {
        public string IP;
        public string Port;
    }

    public class SETTINGS_RS232
    {
        public uint AutoDetect;
        public string ComPort;
        public uint BaudRate;
        public uint DataBits;
        public uint StopBits;
        public uint Parity;
        public uint FlowControl;
    }

    public class SETTINGS_USB_HID
    {
        public uint autoDetect;
        public ushort product_id;
        public ushort vendor_id;
    }

    /// <summary>
    /// interface_id: 0 Ethernet, 1 RS232, 2 USB HID; only the matching config is read.
    /// </summary>
    public class SETTINGS_COMMUNICATION
    {
        public uint interface_id;
        public SETTINGS_ETHERNET ip_config;
        public SETTINGS_RS232 rs232_config;
        public SETTINGS_USB_HID usbhid_config;
    }
}
