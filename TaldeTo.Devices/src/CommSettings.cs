/*
 * Groups link settings: a shared base sets three timeouts and exposes the link kind, and each
 * derived class adds its own fields and sets Interface in its constructor.
 */
namespace TaldeTo.Devices
{
    public abstract class CommSettings
    {
        public uint ConnectTimeout;
        public uint ReceiveTimeout;
        public uint SendTimeout;
        public CommInterface Interface { get; internal set; }

        /// <summary>
        /// Derived constructors call base() first, so these defaults apply to every link type.
        /// </summary>
        public CommSettings()
        {
            ConnectTimeout = 3000;
            ReceiveTimeout = 2000;
            SendTimeout = 2000;
        }
    }

    public class SerialInterface : CommSettings
    {
        public string ComPort;
        public AutoDetect AutoDetect;
        public BaudRate BaudRate;
        public DataBits DataBits;
        public StopBits StopBits;
        public Parity Parity;
        public FlowControl FlowControl;

        public SerialInterface()
            : base()
        {
            Interface = CommInterface.Serial;
            // Serial starts with auto-detect on and USB with it off; other fields keep their type
            // defaults.
            AutoDetect = AutoDetect.On;
        }

    }

    public class USBInterface : CommSettings
    {
        public AutoDetect AutoDetect;
        public ushort ProductId;
        public ushort VendorId;

        public USBInterface()
            : base()
        {
            Interface = CommInterface.UsbHid;
            AutoDetect = AutoDetect.Off;
        }
    }

    public class EthernetInterface : CommSettings
    {
        public string IP;
        public string Port;

        public EthernetInterface()
            : base()
        {
            Interface = CommInterface.Ethernet;
        }

    }

}
