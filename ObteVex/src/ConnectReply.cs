/*
 * Builds a DeviceConnectReply for a failed connection, with response "Error", responsecode "2" and
 * the given message as its description.
 */
using NorlaZa;

namespace ObteVex
{
    internal static class ConnectReply
    {
        public static DeviceConnectReply Error(string message, string deviceMake = null, string deviceModel = null)
        {
            var reply = new DeviceConnectReply
            {
                response = "Error",
                responsecode = "2",
                description = message,
            };

            // Make and model are copied only when non-empty, so null or "" leaves those fields at
            // their defaults.
            if (!string.IsNullOrEmpty(deviceMake))
            {
                reply.deviceMake = deviceMake;
            }

            if (!string.IsNullOrEmpty(deviceModel))
            {
                reply.deviceModel = deviceModel;
            }

            return reply;
        }
    }
}
