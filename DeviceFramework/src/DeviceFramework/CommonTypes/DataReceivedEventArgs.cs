/*
 * Event payload pairing received data of any type with the local time, DateTime.Now, at which the
 * args were constructed.
 */
using System;

namespace DeviceFramework.CommonTypes
{
    public class DataReceivedEventArgs : EventArgs
    {
        public object ReceivedData { get; private set; }
        public DateTime TimeStamp { get; private set; }      

        public DataReceivedEventArgs(object receivedData)
        {
            TimeStamp = DateTime.Now;
            ReceivedData = receivedData;                
        }
    }
}
