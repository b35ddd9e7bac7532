/*
 * Carries the outcome of a device connection attempt: response fields start as empty strings,
 * while make and model start as "unknown" until something fills them in.
 */
namespace NorlaZa
{
    public class DeviceConnectReply
    {
        public string response { get; set; }

        public string responsecode { get; set; }

        public string description { get; set; }

        public string deviceMake { get; set; }

        public string deviceModel { get; set; }

        public DeviceConnectReply()
        {
            this.response = "";
            this.responsecode = "";
            this.description = "";
            this.deviceMake = "unknown";
            this.deviceModel = "unknown";
        }
    }
}
