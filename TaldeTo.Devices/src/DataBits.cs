/*
 * Data bits per character, each valued at its own bit count.
 */
namespace TaldeTo.Devices
{
    public enum DataBits
    {
        Seven = 7,
        Eight = 8,
    }
}
