/*
 * Collects log text from Logger instances into one shared queue and, on a background task started
 * by the static constructor, groups the queued messages by instance, encrypts each group with a
 * public key read from a file beside the assembly, and appends it to a file named per day and per
 * identity. Logging is enabled only while that key file can be read; otherwise Write drops
 * messages and the background task keeps waiting. Each instance registers an IdentityData entry
 * under an incrementing id, and setting Identity or calling Dispose changes that entry, which
 * decides when buffered messages are saved and under what file name. Extension helpers render an
 * object's public properties, or a DeviceDataLists, as one line of text. On app domain unload the
 * task is cancelled, flushes what remains and the static state is cleared.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LorviRo
{
    static class LoggerExtensions
    {
        /// <summary>
        /// Builds "Name: 'value', Name: 'value'" from the public instance properties in the order
        /// GetProperties returns them. A null object gives "[null]", and any exception, such as one
        /// thrown by a property getter, returns a one-line description of it instead of partial
        /// output.
        /// </summary>
        public static string ParsePropsToString(this object obj)
        {
            try
            {
                if (obj == null)
                    return "[null]";
                var sb = new StringBuilder();
                var propInfoArray = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (var propertyInfo in propInfoArray)
                {
                    // The separator goes only between entries, so there is no leading or trailing
                    // comma.
                    if (sb.Length != 0)
                        sb.Append(", ");
                    sb.AppendProperty(obj, propertyInfo);
                }
                return sb.ToString();
            }
            // no "finally" block as this output is non-critical
            catch (Exception ex)
            {
                return $"Exception: {ex.GetType().Name}: {ex.Message}";
            }
        }

        /// <summary>
        /// Appends one "Name: value" pair. Null values print "[null]", Dictionary&lt;string,
        /// string&gt; and List&lt;string&gt; values are expanded without quotes, and any other
        /// value is quoted, using Convert.ChangeType to string and falling back to ToString when
        /// that conversion throws.
        /// </summary>
        private static void AppendProperty(this StringBuilder sb, object obj, PropertyInfo propertyInfo)
        {
            sb.Append(propertyInfo.Name);
            sb.Append(": ");
            var propValue = propertyInfo.GetValue(obj);
            if (propValue == null)
            {
                sb.Append("[null]");
                return;
            }

            // The as-casts match these generic types and types derived from them; any other
            // collection falls through to the quoted single-value path.
            var dictStrStr = propValue as Dictionary<string, string>;
            if (dictStrStr != null)
            {
                sb.AppendDict(dictStrStr, propertyInfo.Name);
                return;
            }

            var listStr = propValue as List<string>;
            if (listStr != null)
            {
                sb.AppendList(listStr, propertyInfo.Name);
                return;
            }

            sb.Append('\'');
            string convertedProp;
            sb.Append(propValue.TryConvertTypeTo<string>(out convertedProp) ? convertedProp : propValue.ToString());
            sb.Append('\'');
        }

        /// <summary>
        /// Example: DebitAID ["A","B"], DualAID ["C"], RIDsBrand {X:Y} gives "DebitAID: A, B;
        /// DualAID: C; RIDsBrand: X=Y". AppendList always writes the name, so the "; " separators
        /// are always added.
        /// </summary>
        public static string ParseToString(this NorlaZa.DeviceDataLists dataLists)
        {
            if (dataLists == null)
                return "[null]";
            var sb = new StringBuilder();
            sb.AppendList(dataLists.DebitAID, "DebitAID");
            if (sb.Length != 0)
                sb.Append("; ");
            sb.AppendList(dataLists.DualAID, "DualAID");
            if (sb.Length != 0)
                sb.Append("; ");
            sb.AppendDict(dataLists.RIDsBrand, "RIDsBrand");
            return sb.ToString();
        }

        /// <summary>
        /// A null list prints "[null]"; an empty list prints only "Name: ".
        /// </summary>
        private static void AppendList(this StringBuilder sb, IEnumerable<string> list, string listName)
        {
            sb.Append(listName);
            sb.Append(": ");
            sb.Append(list != null ? string.Join(", ", list) : "[null]");
        }

        /// <summary>
        /// Each pair becomes "key=value" and is then joined like a list, so {a:1, b:2} prints
        /// "Name: a=1, b=2".
        /// </summary>
        private static void AppendDict(this StringBuilder sb, IEnumerable<KeyValuePair<string, string>> dict, string dictName)
        {
            sb.AppendList(dict.Select(kvp => kvp.Key + "=" + kvp.Value), dictName);
        }

        /// <summary>
        /// Any exception from ChangeType, for example for a value that cannot be converted, is
        /// caught and reported as false with default(T) in the out value.
        /// </summary>
        private static bool TryConvertTypeTo<T>(this object convertValue, out T convertedValue)
        {
            try
            {
                convertedValue = (T) Convert.ChangeType(convertValue, typeof(T));
                return true;
            }
            catch
            {
                convertedValue = default(T);
                return false;
            }
        }
    }

    class Logger : IDisposable
    {
        /// <summary>
        /// Milliseconds an instance must go without new messages before its batch is saved; also
        /// the polling step while waiting for the key file.
        /// </summary>
        private const int    BUFFER_SAVE_THRESHOLD          = 1000;
        /// <summary>
        /// Milliseconds after the last save (or after creation) at which an instance with buffered
        /// messages is saved even if it keeps writing.
        /// </summary>
        private const int    BUFFER_SAVE_REQUIRED_THRESHOLD = 10_000;
        private const string PUBLIC_KEY_FILE_NAME           = "public.key";
        /// <summary>
        /// Created at the root of the drive that holds the assembly.
        /// </summary>
        private const string LOGS_DIR_NAME                  = "POSVPN_DATA";
        /// <summary>
        /// Used for disposed instances that never received an Identity; instance 7 writes to
        /// "UnknownDevice0007".
        /// </summary>
        private const string UNKNOWN_IDENTITY_FORMAT        = "UnknownDevice{0:0000}";

        /// <summary>
        /// A null result is not cached, so the key file is looked for again on every access until
        /// it is found.
        /// </summary>
        private static string        _publicKey;
        private static string        _logsPath;
        private static int           _instanceCounter;
        private        string        _identity;
        /// <summary>
        /// Shared scratch space used only while building one instance's log text; it is cleared
        /// after each use.
        /// </summary>
        private static StringBuilder _buffer = new StringBuilder(65535);
        /// <summary>
        /// Compared in WriteEvent so the same event text is not written twice in a row.
        /// </summary>
        private static string        _previousEventMessage;

        private static string PublicKey
        {
            get { return _publicKey ?? (_publicKey = GetPublicKey()); }
        }

        private static string LogsPath
        {
            get { return _logsPath ?? (_logsPath = GetLogsPath()); }
        }

        /// <summary>
        /// Keyed by InstanceId. Entries are removed only once an instance is disposed and none of
        /// its messages remain buffered.
        /// </summary>
        private static ConcurrentDictionary<int, IdentityData> InstanceIdentityData { get; set; }

        /// <summary>
        /// Written from any thread by Write; drained only by the background processor.
        /// </summary>
        private static ConcurrentQueue<Message> Messages { get; set; }

        private static Task MessageProcessorTask { get; set; }

        private static CancellationTokenSource MessageProcessorCancellation { get; set; }

        /// <summary>
        /// Guards IdentityData.Identity between the Identity setter and the processor's reads.
        /// </summary>
        private static ReaderWriterLock InstanceIdentityAccessLock { get; set; }

        /// <summary>
        /// Guards IdentityData.Disposed, separately from the identity lock.
        /// </summary>
        private static ReaderWriterLock InstanceDisposalAccessLock { get; set; }

        /// <summary>
        /// Re-checks for the key file on each call while it is missing, so logging starts as soon
        /// as the file appears.
        /// </summary>
        public static bool IsEnabled
        {
            get { return PublicKey != null; }
        }

        private int InstanceId { get; set; }

        /// <summary>
        /// The getter reads the instance field, while the processor reads the shared IdentityData
        /// copy; once that copy is non-null, this instance's messages are saved under a file named
        /// after it. Any exception while updating the shared entry is swallowed.
        /// </summary>
        public string Identity
        {
            get { return _identity; }
            set
            {
                _identity = value;
                try
                {
                    InstanceIdentityAccessLock.AcquireWriterLock(Timeout.Infinite);
                    InstanceIdentityData[InstanceId].Identity = value;
                }
                catch
                {
                    // ignore
                }
                finally
                {
                    InstanceIdentityAccessLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Runs once, on first use of the type, so one processor task serves every instance; the
        /// unload handler stops it.
        /// </summary>
        static Logger()
        {
            Messages                      = new ConcurrentQueue<Message>();
            InstanceIdentityData          = new ConcurrentDictionary<int, IdentityData>();
            InstanceIdentityAccessLock    = new ReaderWriterLock();
            InstanceDisposalAccessLock = new ReaderWriterLock();
            MessageProcessorCancellation  = new CancellationTokenSource();
            CancellationToken cancellationToken = MessageProcessorCancellation.Token;
            MessageProcessorTask          = Task.Run(() => MessageProcessor(cancellationToken), cancellationToken);
            AppDomain.CurrentDomain.DomainUnload += OnAppDomainUnload;
        }
        
        /// <summary>
        /// Unsubscribes first so the handler runs at most once, then cancels the processor, waits
        /// up to 3000 ms for its final flush and releases the shared state.
        /// </summary>
        private static void OnAppDomainUnload(object sender, EventArgs eventArgs)
        {
            AppDomain.CurrentDomain.DomainUnload -= OnAppDomainUnload;

            try
            {
                MessageProcessorCancellation.Cancel();
            }
            catch
            {
                // ignore
            }

            try
            {
                // The task ends by rethrowing its cancellation, so this wait can throw; that is
                // ignored like the other shutdown steps.
                MessageProcessorTask.Wait(3000);
            }
            catch
            {
                // ignore
            }

            try
            {
                MessageProcessorTask.Dispose();
            }
            catch
            {
                // ignore
            }

            try
            {
                MessageProcessorCancellation.Dispose();
            }
            catch
            {
                // ignore
            }

            MessageProcessorCancellation = null;
            MessageProcessorTask         = null;
            Messages                     = null;
            InstanceIdentityData         = null;
            InstanceIdentityAccessLock   = null;
            InstanceDisposalAccessLock   = null;
            _buffer                      = null;
            _logsPath                    = null;
            _previousEventMessage        = null;
            _publicKey                   = null;
        }

#region Instance and Identity Methods

        /// <summary>
        /// Ids start at 1. LastWriteTime starts at the creation time, so the 10000 ms rule counts
        /// from creation until the first save.
        /// </summary>
        public Logger()
        {
            InstanceId = Interlocked.Increment(ref _instanceCounter);
            InstanceIdentityData[InstanceId] = new IdentityData { LastWriteTime = DateTime.Now };
            Write($"Logger instance #{InstanceId} created.");
        }

        /// <summary>
        /// The disposed flag makes the next processor pass save this instance's messages without
        /// waiting for the time rules; the registry entry stays until those messages are saved.
        /// </summary>
        public void Dispose()
        {
            Write($"Logger.Dispose: Instance #{InstanceId}.");
            SetInstanceDisposed(InstanceIdentityData[InstanceId]);
            _identity = null;
        }

        /// <summary>
        /// Never blocks on file work: the message is timestamped here and only queued. While
        /// logging is disabled the message is dropped, not kept for later.
        /// </summary>
        public void Write(string message)
        {
            if (!IsEnabled)
                return;
            var logEntry = new Message(InstanceId, Thread.CurrentThread.ManagedThreadId, message);
            Messages.Enqueue(logEntry);
            return;
        }

        /// <summary>
        /// An immutable snapshot of one Write call; ToString escapes CR and LF so each message
        /// stays on one line.
        /// </summary>
        [DebuggerDisplay("Instance: {InstanceId,nq}: {Text}")]
        class Message
        {
            public DateTime TimeStamp { get; private set; }

            public int InstanceId { get; private set; }

            public int ThreadId { get; private set; }

            public string Text { get; private set; }

            public Message(int instanceId, int threadId, string text)
            {
                TimeStamp = DateTime.Now;
                InstanceId = instanceId;
                ThreadId = threadId;
                Text = text;
            }

            public override string ToString()
            {
                return $"{TimeStamp:HH:mm:ss.fff} {InstanceId:D4}-{ThreadId:D4}: {Text.Replace("\r", "\\r").Replace("\n", "\\n")}";
            }
        }

        [DebuggerDisplay("{Identity}: Disposed: {Disposed,nq}; LastWriteTime: {LastWriteTime}")]
        private class IdentityData
        {
            public string Identity { get; set; }

            public DateTime LastWriteTime { get; set; }

            public bool Disposed { get; set; }
        }
#endregion

#region Logs Message Processor Methods

        /// <summary>
        /// Polls in 1000 ms steps until the key file is found, then saves every 2000 ms.
        /// Cancellation arrives as OperationCanceledException from Delay or from the check below,
        /// and both reach the final flush in the catch.
        /// </summary>
        private static void MessageProcessor(CancellationToken ctx)
        {
            while (!IsEnabled)
            {
                Delay(BUFFER_SAVE_THRESHOLD, ctx);
            }

            // Lives across passes, so messages not yet saved by one pass are considered again by
            // the next.
            var messageBuffer = new List<Message>(65535);
            try
            {
                while (!ctx.IsCancellationRequested)
                {
                    SaveLogs(messageBuffer);
                    Delay(2000, ctx);
                }

                // Covers the loop ending because cancellation was seen between Delay and the loop
                // test, so the flush in the catch still runs.
                ctx.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // This is called in the event of application domain unloading.
                foreach (var data in InstanceIdentityData)
                {
                    SetInstanceDisposed(data.Value);
                }

                SaveLogs(messageBuffer);
                // Rethrowing leaves the task in the canceled state once the flush is done.
                throw;
            }
        }

        /// <summary>
        /// Order matters: named instances are saved first, then disposed unnamed ones, and only
        /// afterwards are registry entries dropped, so an entry with unsaved messages survives to
        /// the next pass.
        /// </summary>
        private static void SaveLogs(List<Message> messages)
        {
            ReadMessagesTo(messages);
            if (messages.Count != 0)
            {
                SaveLogsWithIdentity(messages);
                SaveLogsWithoutIdentity(messages);
            }

            RemoveDisposedInstanceIdentities(messages);
        }

        /// <summary>
        /// Moves every currently queued message into the list, keeping arrival order.
        /// </summary>
        private static void ReadMessagesTo(ICollection<Message> messages)
        {
            while (Messages.Count != 0 && Messages.TryDequeue(out var message))
                messages.Add(message);
        }

        private static void SaveLogsWithIdentity(List<Message> messages)
        {
            var instanceIds = InstanceIdentityData.Keys;
            var savedInstances = new List<int>(instanceIds.Count);
            foreach (var instanceId in instanceIds)
            {
                var data = InstanceIdentityData[instanceId];
                string identity;
                try
                {
                    InstanceIdentityAccessLock.AcquireReaderLock(Timeout.Infinite);
                    identity = data.Identity;
                } finally
                {
                    InstanceIdentityAccessLock.ReleaseReaderLock();
                }
                if (identity == null)
                    continue;

                var lastMessageTime = data.LastWriteTime;
                var lastInstanceMessageTime = GetLastMessageTime(messages, instanceId);
                var now = DateTime.Now;
                // An instance is written when it is disposed, or its newest buffered message is
                // older than 1000 ms, or its last save was more than 10000 ms ago. Before the
                // first save, LastWriteTime holds the instance's creation time, so all three tests
                // apply. For example, messages arriving every 500 ms never go quiet for 1000 ms,
                // so they are flushed by the 10 s rule.
                if (IsInstanceDisposed(data)
                    || lastInstanceMessageTime != default(DateTime)
                    && now.Subtract(lastInstanceMessageTime) > TimeSpan.FromMilliseconds(BUFFER_SAVE_THRESHOLD)
                    || lastMessageTime != default(DateTime)
                    && now.Subtract(lastMessageTime) > TimeSpan.FromMilliseconds(BUFFER_SAVE_REQUIRED_THRESHOLD))
                {
                    // Only a successful save advances LastWriteTime and removes that instance's
                    // messages; a failed save leaves them buffered for the next pass.
                    if (SaveInstanceLog(messages, instanceId, identity))
                    {
                        data.LastWriteTime = DateTime.Now;
                        savedInstances.Add(instanceId);
                    }
                }
            }

            // Saved instances' messages leave the buffer here, so SaveLogsWithoutIdentity and the
            // next pass do not write them again.
            messages.RemoveAll(message => savedInstances.Contains(message.InstanceId));
        }

        /// <summary>
        /// Unnamed instances keep their messages buffered while alive, in case an Identity is set
        /// later; only after Dispose are they written under the unknown-device name.
        /// </summary>
        private static void SaveLogsWithoutIdentity(List<Message> messages)
        {
            var instanceIds = InstanceIdentityData.Keys;
            var savedInstances = new List<int>(instanceIds.Count);
            foreach (var instanceId in instanceIds)
            {
                var data = InstanceIdentityData[instanceId];
                string identity;
                try
                {
                    InstanceIdentityAccessLock.AcquireReaderLock(Timeout.Infinite);
                    identity = data.Identity;
                }
                finally
                {
                    InstanceIdentityAccessLock.ReleaseReaderLock();
                }
                if (identity == null && IsInstanceDisposed(data)
                    && SaveInstanceLog(messages, instanceId, string.Format(UNKNOWN_IDENTITY_FORMAT, instanceId)))
                {
                    savedInstances.Add(instanceId);
                }
            }

            messages.RemoveAll(message => savedInstances.Contains(message.InstanceId));
        }

        /// <summary>
        /// An entry is dropped only if it is disposed and has nothing left in the buffer, so an
        /// instance whose save failed keeps its entry for a retry.
        /// </summary>
        private static void RemoveDisposedInstanceIdentities(List<Message> messages)
        {
            var instanceIds = InstanceIdentityData.Keys;
            var removeIds = new List<int>(instanceIds.Count);
            foreach (var instanceId in instanceIds)
            {
                if (IsInstanceDisposed(InstanceIdentityData[instanceId])
                    && messages.All(message => message.InstanceId != instanceId))
                    removeIds.Add(instanceId);
            }

            foreach (var instanceId in removeIds)
            {
                IdentityData data;
                InstanceIdentityData.TryRemove(instanceId, out data);
            }
        }

        /// <summary>
        /// Returns the timestamp of the last matching message in list order, or default(DateTime)
        /// when there is none, which the time tests in SaveLogsWithIdentity treat as "no recent
        /// message".
        /// </summary>
        private static DateTime GetLastMessageTime(List<Message> messages, int instanceId)
        {
            var lastMessage = messages.FindLast(message => message.InstanceId == instanceId);
            return lastMessage?.TimeStamp ?? default(DateTime);
        }

        /// <summary>
        /// An instance with no buffered messages yields empty text, so nothing is written and it is
        /// not counted as saved.
        /// </summary>
        private static bool SaveInstanceLog(List<Message> messages, int instanceId, string identity)
        {
            var log = GetInstanceLog(messages, instanceId);
            if (string.IsNullOrEmpty(log))
                return false;
            return SaveToFile(log, identity);
        }

        /// <summary>
        /// Collects the instance's lines in arrival order in the shared buffer; the finally block
        /// empties the buffer even if an exception escapes, so the next instance starts clean.
        /// </summary>
        private static string GetInstanceLog(List<Message> messages, int instanceId)
        {
            try
            {
                var processId = Process.GetCurrentProcess().Id;
                // To avoid unneeded LINQ object allocation and multiple passes
                foreach (var message in messages)
                {
                    if (message.InstanceId != instanceId)
                        continue;

                    // Generate log output for the current instanceId
                    WriteMessageToBuffer(message, instanceId, processId);
                }

                return _buffer.ToString();
            }
            finally
            {
                _buffer.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void WriteMessageToBuffer(Message message, int instanceId, int processId)
        {
            try
            {
                // Example line: "14:03:05.120 0007-1234-0012: text", i.e. time, instance id,
                // process id and thread id. Unlike Message.ToString, this form also includes the
                // process id.
                _buffer.AppendLine($"{message.TimeStamp:HH:mm:ss.fff} {instanceId:D4}-{processId:D4}-{message.ThreadId:D4}: {message.Text.Replace("\r", "\\r").Replace("\n", "\\n")}");
            }
            catch (Exception ex)
            {
                // A line that fails to format becomes an exception line instead of aborting the
                // whole batch.
                _buffer.Append("Log line exception: ");
                _buffer.AppendLine(ex.ToString());
            }
        }

        /// <summary>
        /// Appends one separately encrypted block per call to "{yyyy-MM-dd}-{identity}.enc", dated
        /// by the save time rather than the message time. Any failure is written to the event log
        /// and returns false, so the caller keeps the messages.
        /// </summary>
        private static bool SaveToFile(string text, string identity)
        {
            try
            {
                var fileName = string.Format("{0:yyyy-MM-dd}-{1}.enc", DateTime.Now, identity);
                var filePath = Path.Combine(LogsPath, fileName);
                var encryptedLog = Encryption.EncryptData(Encoding.UTF8.GetBytes(text), PublicKey);
                AppendEncryptedBytes(filePath, encryptedLog);
                return true;
            }
            catch (Exception ex)
            {
                WriteEvent($"Save Exception: {ex}");
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void AppendEncryptedBytes(string path, byte[] bytes)
        {
            // FileMode.Append creates the file when it does not exist yet.
            using (var fs = new FileStream(path, FileMode.Append))
                fs.Write(bytes, 0, bytes.Length);
        }

        private static bool IsInstanceDisposed(IdentityData instanceData)
        {
            try
            {
                InstanceDisposalAccessLock.AcquireReaderLock(Timeout.Infinite);
                return instanceData.Disposed;
            }
            finally
            {
                InstanceDisposalAccessLock.ReleaseReaderLock();
            }
        }

        private static void SetInstanceDisposed(IdentityData instanceData)
        {
            try
            {
                InstanceDisposalAccessLock.AcquireWriterLock(Timeout.Infinite);
                instanceData.Disposed = true;
            }
            finally
            {
                InstanceDisposalAccessLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Throws OperationCanceledException when the token is cancelled, which is how the
        /// processor loops are ended.
        /// </summary>
        private static void Delay(int delay, CancellationToken ctx)
        {
            using (var task = Task.Delay(delay, ctx))
            {
                task.Wait(ctx);
            }

            // Covers a delay that completed just as cancellation was requested.
            ctx.ThrowIfCancellationRequested();
        }
#endregion

#region Utility Output Methods

        /// <summary>
        /// Returns the key file's text, or null when the assembly directory is unknown, the file is
        /// absent or reading fails; read failures are reported to the event log.
        /// </summary>
        private static string GetPublicKey()
        {
            try
            {
                var dllPath = GetDllPath();
                if (dllPath == null)
                    return null;
                var path = Path.Combine(dllPath, PUBLIC_KEY_FILE_NAME);
                if (File.Exists(path))
                    return File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                WriteEvent($"GetPublicKey Exception: {ex}");
            }

            return null;
        }

        /// <summary>
        /// Falls back to the temporary directory when the logs directory cannot be created.
        /// </summary>
        private static string GetLogsPath()
        {
            string dllDrive = Path.GetPathRoot(GetDllPath());
            var path = Path.Combine(dllDrive, LOGS_DIR_NAME);
            if (Directory.Exists(path))
                return path;
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                WriteEvent($"GetLogsPath: Directory.CreateDirectory Exception: {ex}");
                path = Path.GetTempPath();
            }

            return path;
        }

        private static string GetDllPath()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var codebase = assembly.CodeBase;
            if (codebase.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                codebase = codebase.Substring("file:///".Length).Replace("/", "\\");
            return Path.GetDirectoryName(codebase);
        }

        /// <summary>
        /// Writes to the Application event log with a fixed event id of 101 and category 1,
        /// skipping text equal to _previousEventMessage.
        /// </summary>
        private static void WriteEvent(string message, EventLogEntryType logType = EventLogEntryType.Information)
        {
            if (message == _previousEventMessage)
                return;

            using (var ev = new EventLog("Application"))
            {
                ev.Source = "Application";
                // Documentation: "application-dependent event identifier".
                const int EventId       = 101;
                const int CategoryValue = 1;
                ev.WriteEntry(message, logType, EventId, (short) CategoryValue);
            }
        }

        /// <summary>
        /// Calls to this method are kept only in builds that define TRACE_LOGGER.
        /// </summary>
        [Conditional("TRACE_LOGGER")]
        private static void WriteDebug(string message)
        {
        }
#endregion

    }
}
