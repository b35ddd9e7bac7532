/*
 * Serial parity modes; None is zero, so it is the enum's default.
 */
namespace TaldeTo.Devices
{
    public enum Parity 
    {
        None = 0x00,
        Odd = 0x01,
        Even = 0x02
    }
}
