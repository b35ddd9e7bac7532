/*
 * Serial line speeds, each valued at its own bits-per-second rate.
 */
namespace TaldeTo.Devices
{
    public enum BaudRate
    {
        Bps19200 = 19200,
        Bps38400 = 38400,
        Bps57600 = 57600,
        Bps115200 = 115200,
    }
}
