namespace TaldeTo.Devices {
    /// <summary>
    /// Communication interface type.
    /// </summary>
    public enum CommInterface {
        /// <summary>
        /// Ethernet interface.
        /// </summary>
        Ethernet = 0x00,

        /// <summary>
        /// Serial interface (rs232).
        /// </summary>
        Serial = 0x01,

        /// <summary>
        /// Human Interface Device (HID).
        /// </summary>
        UsbHid = 0x02
    }
}
