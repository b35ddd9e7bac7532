using System;
using System.Diagnostics;
using NorlaZa;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Class that describes communication channel (Serial, HID, USB, etc)
    /// </summary>
    [DebuggerDisplay("{Id,nq}")]
    public class UsbCommChannel : ICommChannel
    {
        #region ICommChannel implementation

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        #endregion

        /// <summary>
        /// Device path on OS level - may not exist for SPIRE devices
        /// Ex: \??\USB#VID_0BA4&PID_0009&MI_04&Cssk#8&38a9598d&1&0000#{2a6379a6-dde1-4add-9e4f-a021f5ab966b}
        /// </summary>
        public string DevicePath { get; set; }
        /// <summary>
        /// Manufacturer (VID) name part - may not exist for SPIRE devices
        /// Ex: Verifone
        /// </summary>
        public string Manufacturer { get; set; }
        /// <summary>
        /// USB device vendor ID (VID)
        /// Ex: 2980
        /// </summary>
        public int VendorId { get; set; }
        /// <summary>
        /// USB device product ID (PID)
        /// Ex: 9
        /// </summary>
        public int ProductId { get; set; }
        /// <summary>
        /// USB KB mode
        /// </summary>
        public bool IsKbMode { get; set; }

        /// <summary>
        /// Same rule as CommChannel: Id alone when Name adds nothing, else "Id: Name"; the USB
        /// fields are not shown.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrWhiteSpace(Name) || Id == null || Id.Equals(Name, StringComparison.OrdinalIgnoreCase))
            {
                return Id ?? "";
            }
            return Id + ": " + Name;
        }
    }
}
