using System;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Holds command response data and time together
    /// </summary>
    public struct ResponseDataType
    {
        /// <summary>
        /// Time is set by the caller.
        /// </summary>
        public DateTime Time { get; set; }
        public object Response { get; set; }
    }
}
