/*
 * The two ways of forcing a payment type; Unconditional is zero, the default value.
 */
namespace TaldeTo.Devices
{
    public enum ForcePaymentType
    {
        Unconditional = 0x00,
        Conditional = 0x01
    }
}
