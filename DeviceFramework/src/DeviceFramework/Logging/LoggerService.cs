using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceFramework.Logging
{
    /// <summary>
    /// Service object providing the mechanism for writing log messages and controlling the IO thread that implements process-based logging.
    /// </summary>
    internal static class LoggerService
    {
        private const string PUBLIC_KEY_FILE_NAME = "public.key";
        private const int REMOVE_STOPPED_INSTANCES_INTERVAL = 2000;
        private const int STOP_INSTANCES_MAX_WAIT_TIME = 5000;
        private static readonly object InstancesLock = new object();
        private static int _instanceCounter = 0;
        private static string _publicKey;
        private static LogMessage _message;
        private static Task _messageProcessorTask;

        /// <summary>Dictionary containing the logger instances.</summary>
        private static Dictionary<int, LoggerInstance> Instances { get; set; }

        /// <summary>List of instances that are waiting to be stopped and disposed.</summary>
        private static List<InstanceWaitCount> InstancesWaitingToStop { get; set; }

        /// <summary>Collection that stores the logger messages.</summary>
        private static BlockingCollection<LogMessage> Messages { get; set; }

        /// <summary>Token used to cancel the log message processor task.</summary>
        private static CancellationTokenSource MessageProcessorCancellation { get; set; }

        /// <summary>Indicates that the logger service has stopped. Logger instances will not be added when this is true.</summary>
        private static bool Stopped { get; set; }

        /// <summary>Gets the public RSA1024 encryption key.</summary>
        public static string PublicKey => _publicKey ?? (_publicKey = GetPublicKey());

        /// <summary>Checks to see if there is an encryption key present and ready for encrypting logs.</summary>
        public static bool EncryptionKeyPresent
        {
            get { return !String.IsNullOrEmpty(PublicKey); }
        }

        /// <summary>Static constructor that sets the dictionaries and queues and starts the message processor task.</summary>
        static LoggerService()
        {
            Instances = new Dictionary<int, LoggerInstance>();
            InstancesWaitingToStop = new List<InstanceWaitCount>();
            Messages = new BlockingCollection<LogMessage>();
            MessageProcessorCancellation = new CancellationTokenSource();
            var cancellationToken = MessageProcessorCancellation.Token;
            AppDomain.CurrentDomain.DomainUnload += OnAppDomainUnload;
            // The processor runs for the whole AppDomain and is stopped only through
            // MessageProcessorCancellation, so passing CancellationToken.None here means Task.Run
            // itself never cancels the start.
            _messageProcessorTask = Task.Run(async () => { await MessageProcessorAsync(cancellationToken).ConfigureAwait(false); }, CancellationToken.None);
        }

        /// <summary>First attempts to signal cancellation to the message processor task and then disposes of the cancellation token.</summary>
        private static void OnAppDomainUnload(object sender, EventArgs eventArgs)
        {
            // Unsubscribing first keeps the handler from running twice during the unload.
            AppDomain.CurrentDomain.DomainUnload -= OnAppDomainUnload;

            // Each step is wrapped on its own so that a failure in one still lets the rest of the
            // teardown run.
            try { MessageProcessorCancellation.Cancel(); }
            catch { /* ignore */ }

            // Let the processor stop the instances before the collections are cleared.
            try { _messageProcessorTask?.Wait(); }
            catch { /* ignore */ }

            try { MessageProcessorCancellation.Dispose(); }
            catch { /* ignore */ }

            try { Messages.Dispose(); }
            catch { /* ignore */ }

            _publicKey = null;
            Instances = null;
            InstancesWaitingToStop = null;
            Messages = null;
            MessageProcessorCancellation = null;
            _message = null;
        }

        /// <summary>
        /// Task that runs until the cancellation token is signaled. Periodically reads logging messages from the messages queue
        /// and writes them to the log via the correct logger instance.
        /// </summary>
        /// <param name="ctx">Cancellation token used to stop the task.</param>
        private static async Task MessageProcessorAsync(CancellationToken ctx)
        {
            try
            {
                do
                {
                    var processingStart = DateTime.UtcNow;
                    // Each pass takes messages for at most REMOVE_STOPPED_INSTANCES_INTERVAL (2000
                    // ms) before sweeping stopped instances, so a steady stream of messages cannot
                    // hold off removal. TryTake throws OperationCanceledException once the token
                    // is cancelled, which ends the outer loop.
                    while ((DateTime.UtcNow - processingStart).TotalMilliseconds < REMOVE_STOPPED_INSTANCES_INTERVAL &&
                            Messages.TryTake(out _message, REMOVE_STOPPED_INSTANCES_INTERVAL, ctx))
                    {
                        // EnqueueMessage may be called by another thread and try to access the Messages queue before Dispose is called, so lock on InstancesLock
                        lock (InstancesLock)
                        {
                            // The message is held in the static _message field, not a local, so
                            // UnregisterInstance can count a message that has been taken off the
                            // queue but not yet handed to its instance.
                            int instanceId = _message.InstanceId;
                            // Messages for an ID that is not registered, or was already removed,
                            // are dropped without notice.
                            if (Instances.ContainsKey(instanceId)) Instances[instanceId].EnqueueMessage(_message);
                            _message = null;
                            // The decrement runs for every message taken from the queue, whatever
                            // its instance. A wait count therefore reaches zero only after every
                            // message that was queued when the instance was unregistered has been
                            // handed on.
                            DecrementInstancesWait();
                            StopInstancesCompletedWait();
                        }
                    }

                    RemoveStoppedInstances();
                } while (!ctx.IsCancellationRequested);
            }
            catch (OperationCanceledException) { /* Cancellation, ignore */ }
            catch (Exception) { /* Something bad happened - ignore and try to stop all instances and return */ }

            await StopInstancesAsync().ConfigureAwait(false);

            // RemoveStoppedInstances returns at once when Stopped is true, and StopInstancesAsync
            // always sets it, so this call disposes nothing.
            RemoveStoppedInstances();
        }

        /// <summary>Decrement the instance wait count for each logger that is waiting to be stopped.</summary>
        private static void DecrementInstancesWait()
        {
            // The decrement runs under InstancesLock, the same lock UnregisterInstance holds when
            // adding entries, so the count cannot change during the loop.
            int count = InstancesWaitingToStop.Count;
            for (int i = 0; i < count; i++)
            {
                InstanceWaitCount currentWaitingInstance = InstancesWaitingToStop[i];
                if (currentWaitingInstance.WaitCount > 0) currentWaitingInstance.WaitCount--;
            }
        }

        /// <summary>Stops any instances whose instance message queue is empty and removes them from the waiting to stop list.</summary>
        private static void StopInstancesCompletedWait()
        {
            // Iterating backwards lets RemoveAt drop entries without skipping the next one.
            for (int i = InstancesWaitingToStop.Count - 1; i >= 0; i--)
            {
                var logger = InstancesWaitingToStop[i];
                if (logger.WaitCount <= 0)
                {
                    int instanceId = logger.InstanceId;
                    // An ID that is not registered, for example when UnregisterInstance was
                    // given an unknown ID, is skipped.
                    if (Instances.TryGetValue(instanceId, out var instance)) instance.Stop();
                    InstancesWaitingToStop.RemoveAt(i);
                }
            }
        }

        /// <summary>Signals all instances to stop processing their messages with a 'graceful shutdown request' stop token.</summary>
        private static async Task StopInstancesAsync()
        {
            try
            {
                // Setting Stopped first, under the lock, blocks RegisterInstance,
                // UnregisterInstance, SetIdentity and UpdateInstance from touching Instances while
                // it is enumerated below without the lock.
                lock (InstancesLock) Stopped = true;
                var toStopTask = Instances.Where(instanceKvp => !instanceKvp.Value.Stopped).ToArray();
                foreach (var _ in toStopTask) _.Value.Stop();

                var waitStart = DateTime.UtcNow;
                // Waits up to STOP_INSTANCES_MAX_WAIT_TIME (5000 ms) for every instance to report
                // Stopped, yielding between checks. After the timeout, shutdown goes on anyway.
                do
                {
                    if (Instances.All(instanceKvp => instanceKvp.Value.Stopped)) break;

                    await Task.Yield();
                } while ((DateTime.UtcNow - waitStart).TotalMilliseconds < STOP_INSTANCES_MAX_WAIT_TIME);
            }
            finally
            {
            }
        }

        /// <summary>Removes any instances whose Stopped property is true.</summary>
        private static void RemoveStoppedInstances()
        {
            try
            {
                lock (InstancesLock)
                {
                    if (Stopped) return; // If Stopped is true, we will have tried to dispose everything already, so return

                    var disposeSuccessful = new List<int>(Instances.Count);
                    var toRemoveTask = Instances.Where(instanceKvp => instanceKvp.Value.Stopped).ToArray();
                    foreach (var _ in toRemoveTask)
                    {
                        // A failed Dispose still counts as removed, so a faulty instance is not
                        // retried on every pass.
                        try { _.Value.Dispose(); }
                        catch { /* ignore */ }
                        disposeSuccessful.Add(_.Key);
                    }

                    foreach (var id in disposeSuccessful) Instances.Remove(id);
                }
            }
            finally
            {
            }
        }

        /// <summary>Add a message to the queue.</summary>
        /// <param name="logMessage">Details of the message being stored.</param>
        public static void EnqueueMessage(LogMessage logMessage)
        {
            // Reads the field once into a local because OnAppDomainUnload sets Messages to null.
            // After unload, messages are dropped without notice.
            var messages = Messages;
            if (messages != null) messages.Add(logMessage);
        }

        /// <summary>Creates a <see cref="LoggerInstance"/> and adds it to the collection of loggers being monitored.</summary>
        /// <param name="config">Configuration settings to use to write the logs.</param>
        /// <returns>The instance ID assigned for this logger instance.</returns>
        public static int RegisterInstance(LoggerConfig config)
        {
            // The ID is taken before the Stopped check, so callers always get a fresh ID, even one
            // that was never registered.
            int instanceId = Interlocked.Increment(ref _instanceCounter);

            lock (InstancesLock)
            {
                if (Stopped) return instanceId; // Do not register any instances when service has been stopped
                Instances[instanceId] = new LoggerInstance(instanceId, config);
            }

            return instanceId;
        }

        /// <summary>Removes a <see cref="LoggerInstance"/> from the collection of loggers being monitored by it's unique instance ID.</summary>
        /// <param name="instanceId">Unique instance ID.</param>
        public static void UnregisterInstance(int instanceId)
        {
            lock (InstancesLock)
            {
                if (Stopped) return; // Do not unregister any instances when Service has been stopped

                // Every message now queued, plus one held in _message, must pass through the
                // processor before this instance is stopped. This keeps its own pending messages
                // from being lost. With an empty queue and no message in hand the count is 0, and
                // the instance stops on the next message processed.
                int waitCount = Messages.Count;
                if (_message != null) waitCount++;

                InstancesWaitingToStop.Add(new InstanceWaitCount(instanceId, waitCount));
            }
        }

        /// <summary>Sets the identity for a logger instance.</summary>
        /// <param name="instanceId">Unique instance ID.</param>
        /// <param name="identity">Name of the identity.</param>
        public static void SetIdentity(int instanceId, string identity)
        {
            lock (InstancesLock)
            {
                if (Stopped) return; // Do not use any instances when service has been stopped
                // Throws KeyNotFoundException for an unknown ID or an instance that was already
                // removed.
                Instances[instanceId].SetIdentity(identity);
            }
        }

        /// <summary>Updates the configuration for a specific logger instance.</summary>
        /// <param name="instanceId">Unique instance ID.</param>
        /// <param name="newConfig">The new configuration. Any null values will be reset to null in the existing config.</param>
        public static void UpdateInstance(int instanceId, LoggerConfig newConfig)
        {
            lock (InstancesLock)
            {
                if (Stopped) return; // Do not use any instances when service has been stopped
                Instances[instanceId].Config.CopyFrom(newConfig);
            }
        }

        // Gets the *public* RSA1024 encryption key.
        // Logger only requires encryption - no need to provide the private key, which is not necessary for encryption
        private static string GetPublicKey()
        {
            try
            {
                string deviceFrameworkPath = Utility.GetDeviceFrameworkDllPath();
                if (deviceFrameworkPath == null) return null;

                string publicKeyPath = Path.Combine(deviceFrameworkPath, PUBLIC_KEY_FILE_NAME);
                // Returns null when the file is missing or unreadable. PublicKey then retries the
                // read on every access, because only a non-null value is cached.
                if (File.Exists(publicKeyPath)) return File.ReadAllText(publicKeyPath);
            }
            catch { /* ignore exceptions */ }

            return null;
        }

        /// <summary>Represents an instance that is waiting to be stopped.</summary>
        private class InstanceWaitCount
        {
            /// <summary>Gets the unique instance ID.</summary>
            public int InstanceId { get; private set; }

            /// <summary>Gets or sets the number of messages that should be removed from the message queue before the instance can be stopped.</summary>
            public int WaitCount { get; set; }

            public InstanceWaitCount(int instanceId, int waitCount)
            {
                InstanceId = instanceId;
                WaitCount = waitCount;
            }
        }
    }
}
