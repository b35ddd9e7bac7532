/*
 * Reset kinds numbered 0 through 8; Hard is 0, so an uninitialized ResetType means Hard.
 */
namespace TaldeTo.Devices
{
    public enum ResetType
    {
        Hard = 0x00,
        CancelSignature = 0x01,
        CancelPIN = 0x02,
        ResetAmount = 0x03,
        ResetSignature = 0x04,
        ContinueAction = 0x05,
        StopAction = 0x06,
        ResetPIN = 0x07,
        ClearLineItemDisplay = 0x08
    }
}
