/*
 * Extends the general channel with USB details: device path, manufacturer, numeric vendor and
 * product IDs, and an IsKbMode flag. The inherited Id, Name and Description still apply, and
 * debugger views show just the Name.
 */
using System.Diagnostics;

namespace DeviceFramework.CommonTypes
{
    [DebuggerDisplay("{Name,nq}")]
    public class UsbCommunicationChannel : CommunicationChannel
    {
        public string DevicePath
        {
            get;
            set;
        }

        public string Manufacturer
        {
            get;
            set;
        }

        public int VendorId
        {
            get;
            set;
        }

        public int ProductId
        {
            get;
            set;
        }

        public bool IsKbMode
        {
            get;
            set;
        }
    }
}
