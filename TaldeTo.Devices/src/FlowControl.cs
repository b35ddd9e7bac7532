/*
 * Serial flow control modes; None is zero, so it is the default value.
 */
namespace TaldeTo.Devices
{
    public enum FlowControl
    {
        None = 0x00,
        XonXoff = 0x01,
        Hardware = 0x02
    }
}
