using System;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// An error that ends an operation with a reply for the POS (response code, response,
    /// description), its status code and the text to show on the device.
    /// </summary>
    public class ErrorException : Exception
    {
        public string ResponseCode { get; private set; }
        public string Response { get; private set; }
        public string Description { get; private set; }
        public CommandStatusType ResultCode { get; private set; }
        public string DeviceMessage { get; private set; }
        public string Type { get; private set; }

        public ErrorException(string responseCode, string response, string description, CommandStatusType resultCode, string deviceMessage = null, string type = "E")
            : base(description)
        {
            ResponseCode = responseCode;
            Response = response;
            Description = description;
            ResultCode = resultCode;
            DeviceMessage = deviceMessage;
            Type = type;
        }
    }
}
