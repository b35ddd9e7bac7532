/*
 * Declares log levels and a logger that takes an identity, reports whether a level is supported,
 * writes messages at a level and can be reconfigured.
 */
namespace DeviceFramework.Logging
{
    public enum LogLevel
    {
        /// <summary>
        /// All is pinned at 0, and the rest follow as 1 to 8.
        /// </summary>
        All = 0,
        Information,
        Trace,
        Communication,
        Warning,
        Error,
        Parsing,
        ExecTime,
        Hal,
    }

    public interface ILogger
    {
        int InstanceId { get; }
        OutputTarget OutputTarget { get; }
        void SetIdentity(string identity);
        bool Supports(LogLevel level);
        void Write(string message, LogLevel level);
        void Update(LoggerConfig newConfig);
    }
}
