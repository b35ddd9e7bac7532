/*
 * Supplies an ILogger that discards everything: it reports the Void target, supports no level, and
 * ignores writes, identity changes and config updates.
 */
namespace DeviceFramework.Logging
{
    internal class VoidLogger : ILogger
    {
        public int InstanceId
        {
            get { return 0; }
        }

        public OutputTarget OutputTarget
        {
            get { return OutputTarget.Void; }
        }

        public void SetIdentity(string identity)
        {
        }

        public bool Supports(LogLevel level)
        {
            return false;
        }

        public void Write(string message, LogLevel level)
        {
        }

        public void Update(LoggerConfig newConfig)
        {
        }
    }

    public static class Loggers
    {
        /// <summary>
        /// One shared instance; pass it wherever an ILogger is required but no output is wanted.
        /// </summary>
        public static readonly ILogger Void = new VoidLogger();
    }
}
