/*
 * Lists connection states; Connected is zero, so it is the default value.
 */
namespace DeviceFramework.CommonTypes
{
    public enum ConnectionStatusType
    {
        Connected = 0,
        Disconnected,
        Invalid
    }
}
