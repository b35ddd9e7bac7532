using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Globalization;
using RBA_SDK;
using RaldaRio.Commands;

namespace RaldaRio
{
    public static class Ingenico
    {
        public class RuntimeVersion
        {
            public string Name;
            public string Version;
            public string FileVersion;
        }

        private static readonly object CriticalSectionRba;
        private static readonly ConcurrentDictionary<string, CommandManager> CommandManagers;
        private static int _rbaName;
        private static bool? _isVs = null;
        public static RuntimeVersion[] RuntimeEnvironment { get; private set; }
        public static bool IsVS
        {
            get
            {
                if (!_isVs.HasValue)
                {
                    // Computed once and then cached for the life of the process.
                    _isVs = !string.IsNullOrEmpty(Process.GetCurrentProcess().StartInfo.EnvironmentVariables["VisualStudioVersion"]);
                }
                return _isVs.Value;
            }
        }

        /// <summary>
        /// If SDK initialization fails, the exception here makes every later use of this class
        /// throw TypeInitializationException.
        /// </summary>
        static Ingenico()
        {

            CriticalSectionRba = new object();
            CommandManagers = new ConcurrentDictionary<string, CommandManager>();



            var err = RBA_SDK.RBA_API.Initialize();
            if (err != RBA_SDK.ERROR_ID.SUCCESS)
            {
                throw new ApplicationException($"Failed to initialize the SDK (RBA_SDK.DLL) - [{err}]");
            }
            // direct internal SDK logging to our logger
            RBA_SDK.RBA_API.logHandler = Logger;
            EnableTraceLog(IsVS);

            var asm = Assembly.GetAssembly(typeof(RBA_SDK.RBA_API));
            var asmName = new AssemblyName(asm.FullName);
            var thisasm = Assembly.GetExecutingAssembly();
            var thisAsmName = new AssemblyName(thisasm.FullName);

            RuntimeEnvironment = new RuntimeVersion[]
            {
                new RuntimeVersion() {Name = "RBA_SDK", Version = RBA_SDK.RBA_API.GetVersion() },
                new RuntimeVersion() { Name = asmName.Name, Version = asmName.Version.ToString(3), FileVersion = FileVersionInfo.GetVersionInfo(asm.Location).FileVersion },
                new RuntimeVersion() { Name = thisAsmName.Name, Version = thisAsmName.Version.ToString(3), FileVersion = FileVersionInfo.GetVersionInfo(thisasm.Location).FileVersion }
            };


            // Shuts the SDK down when the AppDomain unloads, pairing with Initialize above.
            AppDomain.CurrentDomain.DomainUnload += OnAppDomainUnload;
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainUnhandledException;
        }

        private static void OnAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs eventArgs)
        {

        }
        // Has to have the same signature as the AppDomain event. eventArgs isn't used.
        private static void OnAppDomainUnload(object sender, EventArgs eventArgs)
        {
            RBA_SDK.RBA_API.Shutdown();
        }

        /// <summary>
        /// Exceptions from the supplied logger are swallowed so that they never propagate into the
        /// SDK's logging call.
        /// </summary>
        internal static void SetLogHandler(Action<string> logger)
        {
            RBA_SDK.RBA_API.logHandler = new RBA_SDK.LogHandler(
               delegate (string msg)
               {
                   try
                   {
                       logger(msg.Escape());
                   }
                   catch { }
               });
        }

        public static void EnableTraceLog(bool enabled = true)
        {
            RBA_SDK.RBA_API.SetDefaultLogLevel(enabled ? (LOG_LEVEL)LOG_LEVEL.TRACE : (LOG_LEVEL)LOG_LEVEL.INFO);
        }

        internal static RBA_API.RBASDK GetRBAInstance()
        {
            // The lock keeps the increment and the name unique across threads. After int.MaxValue
            // the counter restarts at 1, so 0 is never used.
            lock (CriticalSectionRba)
            {
                // rbaName is the first parameter in every message, and the second parameter for RBA responses.
                // This should allow us to be able to process concurrent transactions. 
                // We limit int max value because, internally, the Ingenico SDK will always 
                // use the last byte to append its internal counter.
                if (_rbaName < int.MaxValue)
                {
                    _rbaName++;
                }
                else {
                    _rbaName = 1;
                }
                // The name is the counter as a decimal string, e.g. "1", "2". Padded to two
                // digits ("01", "02"), it is also the CommandManagers key.
                return new RBA_API.RBASDK(_rbaName.ToString(CultureInfo.InvariantCulture));
            }
        }

        internal static void SaveCommandManager(string rbaName, CommandManager cm)
        {
            // A later save under the same name replaces the earlier manager.
            CommandManagers[rbaName] = cm;
        }

        internal static void RemoveCommandManager(string rbaName)
        {
            CommandManager cm;
            CommandManagers.TryRemove(rbaName, out cm);
        }

        // signature specified by RBA_SDK.RBA_API.LogHandler
        internal static void Logger(string msg)
        {
            CommandManager rbaInstance;
            // The rbaName is the run of digits starting at position 3 ("1", "12", "100"...). It is
            // looked up as CommandManager keys it, padded to two digits, so "1" is found as "01".
            int id;
            var init = int.TryParse(new string(msg.Skip(3).TakeWhile(char.IsDigit).ToArray()), NumberStyles.None, CultureInfo.InvariantCulture, out id) ? id.ToString("D2", CultureInfo.InvariantCulture) : string.Empty;

            // Log lines with no matching manager are dropped.
            if (CommandManagers.TryGetValue(init, out rbaInstance))
            {
                rbaInstance.EnqueueRequest(new LogMessage(msg.Escape(),true));
            }
        }
        // the SKD seems to do send a character following the ETX token, escape and unescape the message so it can be recognized again
        private static string Escape(this string msg)
        {
            // Drops the final character, then makes the control characters visible as [STX],
            // [ETX], [FS], [GS].
            return msg.Substring(0, msg.Length - 1).Replace(Constants.STX_STRING, "[STX]").Replace(Constants.ETX_STRING, "[ETX]").Replace(Constants.FS_STRING, "[FS]").Replace(Constants.GS_STRING, "[GS]");
        }
    }
}
