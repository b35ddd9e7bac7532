/*
 * Carries the outcome of a connection attempt as an error type, a status and an error message
 * together.
 */
namespace DeviceFramework.CommonTypes
{
    public struct ConnectionResult
    {
        public ConnectionErrorType Error
        {
            get; set;
        }

        public ConnectionStatusType Status
        {
            get; set;
        }

        public string ErrorMessage
        {
            get; set;
        }
    }
}
