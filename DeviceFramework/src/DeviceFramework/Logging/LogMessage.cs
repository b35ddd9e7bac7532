/*
 * Holds one log entry as an immutable snapshot taken when the message is written: the UTC time,
 * the process, logger instance and thread ids, and the text. ToString renders the entry as a
 * single line for output.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using DeviceFramework.Data;

namespace DeviceFramework.Logging
{
    [DebuggerDisplay("Instance: {InstanceId,nq}: {Text}")]
    internal class LogMessage
    {
        public LogMessage(DateTime timeStampUtc, int processId, int threadId, int instanceId, string text)
        {
            TimeStampUtc = timeStampUtc;
            ProcessId = processId;
            ThreadId = threadId;
            InstanceId = instanceId;
            Text = text;
        }

        public DateTime TimeStampUtc { get; private set; }

        public int ProcessId { get; private set; }

        public int ThreadId { get; private set; }

        public int InstanceId { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            // Converts to local time only when formatting. D4 pads each id to at least four
            // digits, so process 42 prints as 0042 while 123456 stays whole.
            return TimeStampUtc.ToLocalTime().ToString("HH:mm:ss.fff") + " " +
                   ProcessId.ToString("D4", CultureInfo.InvariantCulture) + ":" +
                   InstanceId.ToString("D4", CultureInfo.InvariantCulture) + ":" +
                   ThreadId.ToString("D4", CultureInfo.InvariantCulture) + ": " + Text.ToLinear();
        }
    }
}
