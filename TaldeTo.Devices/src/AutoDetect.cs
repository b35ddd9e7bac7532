namespace TaldeTo.Devices
{
    /// <summary>
    /// Auto detect enumeration for different interface types.
    /// </summary>
    public enum AutoDetect {
        /// <summary>
        /// The zero value is the default for an uninitialised field, so auto detection is off
        /// unless it is set explicitly.
        /// </summary>
        Off = 0x00,
        On = 0x01
    }
}
