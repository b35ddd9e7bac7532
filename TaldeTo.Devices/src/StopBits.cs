/*
 * Stop bit counts valued as themselves; no member has the value zero.
 */
namespace TaldeTo.Devices
{
    public enum StopBits
    {
        One = 1,
        Two = 2,
    }
}
