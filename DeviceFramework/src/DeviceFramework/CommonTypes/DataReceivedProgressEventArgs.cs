/*
 * Event payload carrying a single integer count of received bytes, for progress reports during a
 * receive.
 */
using System;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Provides progress while receiving data
    /// </summary>
    public class DataReceivedProgressEventArgs : EventArgs
    {
        public int ReceivedBytesCount { get; private set; }

        public DataReceivedProgressEventArgs(int receivedBytesCount)
        {
            ReceivedBytesCount = receivedBytesCount;
        }
    }
}
