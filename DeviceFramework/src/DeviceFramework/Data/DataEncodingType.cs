/*
 * Declares field encodings, alignment, code table indexes and a count-changed delegate.
 */
using System.Text;

namespace DeviceFramework.Data
{
    public enum DataEncodingType
    {
        Ascii,
        Hex,
        CompressedNumber,
        PackedBcd,
        Integer,
        IntegerBigEnd,
        Binary,
        Base64
    }

    public enum Align
    {
        Left,
        Right
    }

    /// <summary>
    /// Each value equals the number in its name written in hex, so Cti13 is 0x0D and Cti15 is 0x0F;
    /// 0, 10 to 12 and 14 have no member.
    /// </summary>
    public enum CodeTableIndex
    {
        Cti01Latin1WesternEuropean = 0x01,
        Cti02Latin2CentralEuropean = 0x02,
        Cti03Latin3SouthEuropean = 0x03,
        Cti04Latin4NorthEuropean = 0x04,
        Cti05LatinCyrillic = 0x05,
        Cti06LatinArabic = 0x06,
        Cti07LatinGreek = 0x07,
        Cti08LatinHebrew = 0x08,
        Cti09Latin5Turkish = 0x09,
        Cti13Latin7BalticRim = 0x0D,
        Cti15Latin9 = 0x0F,
    }

    public delegate void CountChangedHandler(object sender, CountChangedEventArgs changedEventArgs);
}
