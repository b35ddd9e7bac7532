/*
 * Carries the outcome of a device disconnect, with the response, code and description each
 * starting as an empty string.
 */
namespace NorlaZa
{
    public class DeviceDisconnectReply
    {
        public string response { get; set; }

        public string responsecode { get; set; }

        public string description { get; set; }

        public DeviceDisconnectReply()
        {
            this.response = "";
            this.responsecode = "";
            this.description = "";
        }
    }
}
