namespace RalteRen
{
    /// <summary>
    /// Enumeration of the possible of card physical types.
    /// </summary>
    internal enum CardPhysicalType
    {
        /// <summary>A non-specific smart card.</summary>
        GenericSmartCard = 0x00,
        /// <summary>A WIC card.</summary>
        WicSmartCard = 0x01,
        /// <summary>An EMV card.</summary>
        EmvSmartCard = 0x02,
        /// <summary>A magnetic stripe card.</summary>
        NonEmvCard = 0x03,
        /// <summary>The card is either invalid or damaged to a point where it cannot be read.</summary>
        DamagedAndInvalidCard = 0x04
    }

    /// <summary>
    /// Enumeration of the possible of device system types.
    /// </summary>
    internal enum DeviceSystemType
    {
        /// <summary>The device system type cannot be determined.</summary>
        Unknown = 0,
        /// <summary>The UPP system.</summary>
        Upp = 1,
        /// <summary>The RBA system.</summary>
        Rba = 2
    }
}
