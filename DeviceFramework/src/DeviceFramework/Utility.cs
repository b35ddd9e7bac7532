/*
 * Gives a shared, already completed task and works out the folder that holds the framework
 * assembly. When the process is hosted by IIS, the AppDomain's relative search path is preferred.
 * Every lookup that throws falls back to the assembly directory or, failing that, to an empty
 * string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace DeviceFramework
{
    public static class Utility
    {
        /// <summary>
        /// One finished Task is created once and handed out each time, so callers with nothing to
        /// await avoid a new allocation.
        /// </summary>
        private static readonly Task _completedTask = Task.FromResult<bool>(false);

        #region // PUBLIC METHODS (UTILITY)

        public static Task CompletedTask
        {
            get { return _completedTask; }
        }

        public static string GetDeviceFrameworkDllPath()
        {
            // Outside IIS, or when the AppDomain cannot be queried, the directory of this assembly
            // is used.
            if (!IsIIS()) return GetAssemblyLocation();

            string relativeSearchPath;

            try
            {
                relativeSearchPath = AppDomain.CurrentDomain.RelativeSearchPath;
            }
            catch
            {
                return GetAssemblyLocation();
            }

            // if there isn't a relative search path then we use the normal assembly location
            if (string.IsNullOrEmpty(relativeSearchPath)) return GetAssemblyLocation();

            // jump out with the original relativeSearchPath
            return relativeSearchPath;
        }

        private static string GetAssemblyLocation()
        {
            try
            {
                return Path.GetDirectoryName(typeof(Utility).Assembly.Location);
            }
            catch
            {
                // An empty string, rather than an exception, tells the caller that no path could
                // be found.
                return "";
            }
        }

        /// <summary>
        /// Counts the process as IIS only when its name starts with "w3wp" or "iisexpress",
        /// ignoring case; if the process or its name cannot be read, it is treated as not IIS.
        /// </summary>
        private static bool IsIIS()
        {
            Process currentProcess;
            try
            {
                currentProcess = Process.GetCurrentProcess();
            }
            catch
            {
                return false;
            }

            string processName;
            try
            {
                processName = currentProcess.ProcessName;
            }
            catch
            {
                return false;
            }

            return !string.IsNullOrEmpty(processName) && (processName.StartsWith("w3wp", StringComparison.OrdinalIgnoreCase) ||
                                                            processName.StartsWith("iisexpress", StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}
