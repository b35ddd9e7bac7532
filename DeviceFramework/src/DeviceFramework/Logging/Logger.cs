using System;
using System.Diagnostics;
using System.Threading;

namespace DeviceFramework.Logging
{
    /// <summary>
    ///     Log messages to the log file, console or call back.
    /// </summary>
    public class Logger : ILogger, IDisposable
    {
        /// <summary>
        /// Guards Config and Disposed, since Update can change the configuration while other
        /// threads are writing.
        /// </summary>
        private readonly object _configSync = new object();

        public Logger(LoggerConfig config)
        {
            Config = config;
            ProcessId = Process.GetCurrentProcess().Id;

            // Each Logger gets its own instance id from LoggerService. LoggerService uses that id
            // to route the messages this logger queues.
            InstanceId = LoggerService.RegisterInstance(config);
        }

        private bool Disposed { get; set; }

        private LoggerConfig Config { get; set; }

        private int ProcessId { get; set; }

        /// <summary>
        ///     Uniquely identifies each log instance, which is necessary when apps create
        ///     multiple logger instances. Based on this property messages can be routed
        ///     to corresponding log files or this info can be passed to a callback.
        /// </summary>
        public int InstanceId { get; private set; }

        public OutputTarget OutputTarget
        {
            get
            {
                lock (_configSync)
                {
                    return Config.OutputTarget;
                }
            }
        }

        /// <summary>
        ///     Clean up.
        /// </summary>
        public void Dispose()
        {
            // Unregistering and setting Disposed under the lock stops a concurrent Write from
            // enqueuing for an id that is no longer registered.
            lock (_configSync)
            {
                LoggerService.UnregisterInstance(InstanceId);
                Disposed = true;
            }
        }

        /// <summary>
        ///     True, if the logger supports the specified error level.
        /// </summary>
        public bool Supports(LogLevel level)
        {
            lock (_configSync)
            {
                return Config.Levels.Contains(level);
            }
        }

        public void SetIdentity(string identity)
        {
            LoggerService.SetIdentity(InstanceId, identity);
        }

        /// <summary>
        ///     Log the specified message
        /// </summary>
        public void Write(string message, LogLevel level)
        {
            // Write only queues the message. Output happens in LoggerService, so the lock is held
            // just for the filter checks and the enqueue.
            lock (_configSync)
            {
                if (Disposed || Config.OutputTarget == OutputTarget.Void)
                {
                    return;
                }

                var logLevels = Config.Levels;
                // A message passes when its own level is enabled or when LogLevel.All is enabled.
                // Supports, by contrast, checks only the exact level.
                if (!logLevels.Contains(level) && !logLevels.Contains(LogLevel.All))
                {
                    return;
                }

                LoggerService.EnqueueMessage(new LogMessage(
                    DateTime.UtcNow, ProcessId, Thread.CurrentThread.ManagedThreadId, InstanceId, message
                ));
            }
        }

        /// <summary>
        /// Settings are copied into the existing Config object rather than replacing it, so the
        /// reference this logger holds stays the same.
        /// </summary>
        public void Update(LoggerConfig newConfig)
        {
            lock (_configSync)
            {
                bool outputChanged = Config.OutputTarget != newConfig.OutputTarget ||
                    Config.Callback != newConfig.Callback ||
                    Config.OutputDelay != newConfig.OutputDelay ||
                    Config.MaxOutputDelay != newConfig.MaxOutputDelay;

                Config.CopyFrom(newConfig);

                if (outputChanged)
                {
                    LoggerService.UpdateInstance(InstanceId, newConfig);
                }
            }
        }
    }
}
