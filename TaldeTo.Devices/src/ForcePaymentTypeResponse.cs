/*
 * Results of forcing a payment type; Successful is zero, the default value.
 */
namespace TaldeTo.Devices
{
    public enum ForcePaymentTypeResponse
    {
        Successful = 0x00,
        Failed = 0x01,
        ChangedCustomerSelection = 0x02
    }
}
