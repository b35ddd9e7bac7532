// Stand-in for the vendor's RBA_SDK (Ingenico RBA terminal SDK): the static API and the instance
// class. The link to the terminal is in process: each instance talks to a StandInTerminal.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace RBA_SDK
{
    public delegate void LogHandler(string message);
    public delegate void NotifyHandler();
    public delegate void PinpadHandler(MESSAGE_ID msgId);

    public static partial class RBA_API
    {
        private static bool _initialized;
        internal static NotifyHandler Connected;
        internal static NotifyHandler Disconnected;
        public static LogHandler logHandler;
        internal static LOG_LEVEL LogLevel = LOG_LEVEL.ERROR;

        public static ERROR_ID Initialize() { _initialized = true; return ERROR_ID.SUCCESS; }
        public static ERROR_ID Shutdown() { _initialized = false; return ERROR_ID.SUCCESS; }
        /// <summary>
        /// Returns this stub's name and its own assembly version, not the version string of the RBA
        /// SDK library.
        /// </summary>
        public static string GetVersion() { return "RBA_SDK stand-in " + typeof(RBA_API).Assembly.GetName().Version; }
        public static void SetDefaultLogLevel(LOG_LEVEL level) { LogLevel = level; }
        public static int SetNotifyRbaConnected(NotifyHandler handler) { Connected = handler; return 0; }
        public static int SetNotifyRbaDisconnected(NotifyHandler handler) { Disconnected = handler; return 0; }

        /// <summary>
        /// Reconnects the link most recently connected and then dropped.
        /// </summary>
        public static ERROR_ID Reconnect()
        {
            RBA_INSTANCE last = RBA_INSTANCE.LastConnected;
            if (!_initialized || last == null || last.LastSettings == null)
                return ERROR_ID.NOT_CONNECTED;
            return last.GetConnectionStatus() == CONNECTION_STATUS.CONNECTED ? ERROR_ID.SUCCESS : last.Connect(last.LastSettings);
        }

        internal static void Log(LOG_LEVEL level, string text)
        {
            if (logHandler != null && level <= LogLevel)
                logHandler(text);
        }

        public class RBA_INSTANCE
        {
            internal static RBA_INSTANCE LastConnected;
            private readonly string _name;
            private SETTINGS_COMM_TIMEOUTS _timeouts = new SETTINGS_COMM_TIMEOUTS();
            private StandInTerminal _terminal;
            private BlockingCollection<Action> _events;
            internal SETTINGS_COMMUNICATION LastSettings;
            /// <summary>
            /// Parameters and tags are kept per thread: messages the POS sends on its thread and
            /// messages the terminal raises on the notification thread do not mix.
            /// </summary>
            private readonly ThreadLocal<Frame> _frame = new ThreadLocal<Frame>(() => new Frame());
            public PinpadHandler pinpadHandler;

            public RBA_INSTANCE(string name) { _name = name; }

            public ERROR_ID SetCommTimeouts(SETTINGS_COMM_TIMEOUTS timeouts)
            {
                if (timeouts == null) return ERROR_ID.INVALID_SETTINGS;
                _timeouts = timeouts;
                return ERROR_ID.SUCCESS;
            }

            /// <summary>
            /// Unlike the RBA SDK, which opens a link to a physical terminal, this stub opens no
            /// port. It only checks that the settings name a port, then builds an in-process
            /// terminal with its own notification thread. The Connected handler runs later on that
            /// thread.
            /// </summary>
            public ERROR_ID Connect(SETTINGS_COMMUNICATION settings)
            {
                if (!_initialized) return ERROR_ID.NOT_INITIALIZED;
                string port = StandInTerminal.PortName(settings);
                if (port == null) return ERROR_ID.INVALID_SETTINGS;
                LastSettings = settings;
                _terminal = new StandInTerminal(this, port);
                _events = new BlockingCollection<Action>();
                var events = _events;
                new Thread(() => { foreach (Action a in events.GetConsumingEnumerable()) Run(a); }) { IsBackground = true, Name = "RBA " + _name }.Start();
                LastConnected = this;
                Log(LOG_LEVEL.INFO, _name + ": connected on " + port);
                Raise(0, () => { if (Connected != null) Connected(); });
                return ERROR_ID.SUCCESS;
            }

            public ERROR_ID Disconnect()
            {
                if (_terminal == null) return ERROR_ID.NOT_CONNECTED;
                _terminal = null;
                _events.CompleteAdding();
                Log(LOG_LEVEL.INFO, _name + ": disconnected");
                return ERROR_ID.SUCCESS;
            }

            public ERROR_ID Shutdown() { return _terminal == null ? ERROR_ID.SUCCESS : Disconnect(); }

            public CONNECTION_STATUS GetConnectionStatus()
            {
                return _terminal != null ? CONNECTION_STATUS.CONNECTED : CONNECTION_STATUS.DISCONNECTED;
            }

            public ERROR_ID SetParam(PARAMETER_ID id, string value)
            {
                _frame.Value.Request[(int)id] = new List<string> { value };
                return ERROR_ID.SUCCESS;
            }

            public ERROR_ID AddParam(PARAMETER_ID id, string value)
            {
                List<string> values;
                if (!_frame.Value.Request.TryGetValue((int)id, out values))
                    _frame.Value.Request[(int)id] = values = new List<string>();
                values.Add(value);
                return ERROR_ID.SUCCESS;
            }

            public ERROR_ID AddTagParam(MESSAGE_ID msgId, int tagId, byte[] data)
            {
                _frame.Value.RequestTags.Add(new KeyValuePair<int, byte[]>(tagId, data));
                return ERROR_ID.SUCCESS;
            }

            /// <summary>
            /// Sends the message built from the parameters set since the last one and keeps the
            /// terminal's reply for GetParam / GetTagParam.
            /// </summary>
            public ERROR_ID ProcessMessage(MESSAGE_ID msgId)
            {
                StandInTerminal terminal = _terminal;
                Frame frame = _frame.Value;
                var request = frame.Request;
                var tags = frame.RequestTags;
                frame.Clear();
                if (terminal == null) return ERROR_ID.NOT_CONNECTED;
                Log(LOG_LEVEL.TRACE, _name + ": ==> " + msgId);
                return terminal.Process(msgId, request, tags, frame);
            }

            /// <summary>
            /// waitForResponse is ignored here: the terminal's reply is always stored under
            /// RAW_PINPAD_RESPONSE_DATA before this returns. The RBA SDK waits for a reply only
            /// when the flag is true.
            /// </summary>
            public ERROR_ID SendCustomMessage(string message, bool waitForResponse)
            {
                StandInTerminal terminal = _terminal;
                if (terminal == null) return ERROR_ID.NOT_CONNECTED;
                _frame.Value.Clear();
                _frame.Value.Put(PARAMETER_ID.RAW_PINPAD_RESPONSE_DATA, terminal.Custom(message));
                return ERROR_ID.SUCCESS;
            }

            /// <summary>
            /// Each call takes the next value of that parameter, so repeated parameters are read
            /// in the order the terminal sent them.
            /// </summary>
            public string GetParam(PARAMETER_ID id, out ERROR_ID eRC)
            {
                Queue<string> values;
                if (_frame.Value.Response.TryGetValue((int)id, out values) && values.Count > 0)
                {
                    eRC = ERROR_ID.SUCCESS;
                    return values.Dequeue();
                }
                eRC = ERROR_ID.MESSAGE_PARAMETER_NOT_FOUND;
                return "";
            }

            public int GetTagParamLen(MESSAGE_ID msgId)
            {
                var tags = _frame.Value.ResponseTags;
                return tags.Count > 0 ? tags.Peek().Value.Length : 0;
            }

            public int GetTagParam(MESSAGE_ID msgId, out byte[] data)
            {
                var tags = _frame.Value.ResponseTags;
                if (tags.Count == 0) { data = new byte[0]; return 0; }
                KeyValuePair<int, byte[]> tag = tags.Dequeue();
                data = tag.Value;
                return tag.Key;
            }

            /// <summary>
            /// Queues a message from the terminal: after delayMs its reply frame is made current on
            /// the notification thread and pinpadHandler is called with its id.
            /// </summary>
            internal void Raise(MESSAGE_ID msgId, Frame reply, int delayMs)
            {
                Raise(delayMs, () =>
                {
                    _frame.Value.Response = reply.Response;
                    _frame.Value.ResponseTags = reply.ResponseTags;
                    Log(LOG_LEVEL.TRACE, _name + ": <== " + msgId);
                    if (pinpadHandler != null) pinpadHandler(msgId);
                });
            }

            internal void Raise(int delayMs, Action action)
            {
                try { _events.Add(() => { if (delayMs > 0) Thread.Sleep(delayMs); action(); }); }
                catch (InvalidOperationException) { }   // link closed
            }

            private static void Run(Action action)
            {
                try { action(); }
                catch (Exception e) { Log(LOG_LEVEL.ERROR, "notification handler failed: " + e); }
            }
        }
    }

    /// <summary>
    /// One message's parameters and tags, as sent (Request) or as received (Response).
    /// </summary>
    internal class Frame
    {
        public Dictionary<int, List<string>> Request = new Dictionary<int, List<string>>();
        public List<KeyValuePair<int, byte[]>> RequestTags = new List<KeyValuePair<int, byte[]>>();
        public Dictionary<int, Queue<string>> Response = new Dictionary<int, Queue<string>>();
        public Queue<KeyValuePair<int, byte[]>> ResponseTags = new Queue<KeyValuePair<int, byte[]>>();

        public void Clear()
        {
            Request = new Dictionary<int, List<string>>();
            RequestTags = new List<KeyValuePair<int, byte[]>>();
            Response = new Dictionary<int, Queue<string>>();
            ResponseTags = new Queue<KeyValuePair<int, byte[]>>();
        }

        public Frame Put(PARAMETER_ID id, string value) { return Put((int)id, value); }

        public Frame Put(int id, string value)
        {
            Queue<string> values;
            if (!Response.TryGetValue(id, out values))
                Response[id] = values = new Queue<string>();
            values.Enqueue(value);
            return this;
        }

        public Frame Tag(int tagId, byte[] data)
        {
            ResponseTags.Enqueue(new KeyValuePair<int, byte[]>(tagId, data));
            return this;
        }
    }
}
