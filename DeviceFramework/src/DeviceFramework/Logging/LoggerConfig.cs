using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using DeviceFramework.CommonTypes;
using Ini = DeviceFramework.CommonTypes.Ini;

// ReSharper disable ArrangeMethodOrOperatorBody

namespace DeviceFramework.Logging
{
	/// <summary>
	///  Device logging configuration, specifies output targets and their settings.
	/// </summary>
	public class LoggerConfig : IDisposable
	{
		/// <summary>
		/// Created at the root of the drive holding this library, not beside it; see
		/// GetDefaultLogsPath.
		/// </summary>
		private const string LOGS_DIR_NAME = "POSVPN_DATA";
		private const OutputTarget DEFAULT_TARGET = OutputTarget.Callback;
		/// <summary>
		/// Both delays are in milliseconds: wait up to 1000 ms for each further message, but never
		/// keep a batch open past 10000 ms.
		/// </summary>
		private const int DEFAULT_OUTPUT_DELAY = 1000;
		private const int DEFAULT_MAX_OUTPUT_DELAY = 10000;
		/// <summary>
		/// Used when the server address gives no port or a port that does not parse as an integer.
		/// </summary>
		private const int DEFAULT_TCPIP_PORT = 4080;

		/// <summary>Logger identity. Can be changed at run-time.</summary>
		public string Identity { get; set; }

		/// <summary>The output target of the log records.</summary>
		public OutputTarget OutputTarget { get; set; }

		/// <summary>Which types of log records will be outputted.</summary>
		public List<LogLevel> Levels { get; set; }

		/// <summary>Output delay.</summary>
		public int OutputDelay { get; set; }

		/// <summary>Maximum output delay.</summary>
		public int MaxOutputDelay { get; set; }

		/// <summary>Callback function to be invoked when log records are ready for output.</summary>
		public Action<string> Callback { get; set; }

		/// <summary>The path where logs will be saved.</summary>
		public string LogPath { get; set; }

		/// <summary>IP Address where logs will be sent.</summary>
		public IPEndPoint LogServerAddress { get; set; }


		/// <summary>
		///  Copies user-modifiable properties from another config instance.
		/// </summary>
		public void CopyFrom(LoggerConfig newConfig)
		{
			// Identity, LogPath and LogServerAddress are kept, so a running instance keeps its
			// file name, folder and TCP endpoint.
			OutputTarget = newConfig.OutputTarget;
			Callback = newConfig.Callback;
			OutputDelay = newConfig.OutputDelay;
			MaxOutputDelay = newConfig.MaxOutputDelay;

			// Update Levels list (in-place because it's an instance field):
			var list = Levels;
			// The list is reused rather than replaced so that anyone holding the Levels reference
			// sees the new levels.
			if (list == null) {
				list = new List<LogLevel>();
				Levels = list;
			}
			else {
				list.Clear();
			}
			// A null or empty source list leaves this list empty, which keeps no levels at all
			// rather than falling back to the defaults.
			if (newConfig.Levels?.Count > 0) {
				list.AddRange(newConfig.Levels);
			}
		}


		/// <summary>
		///  Constructs config instance with default settings.
		/// </summary>
		public LoggerConfig()
		{
			// No delays are set here, so both stay 0 until a Set or CopyFrom assigns them.
			OutputTarget = OutputTarget.Void;
			Levels = new List<LogLevel>();
		}

		/// <summary>
		///  Constructs config instance with custom settings.
		/// </summary>
		public LoggerConfig(string logSettings, string logPath = "", string ipAddress = "")
		{
			// A null or empty string gives Callback output, default delays and default levels.
			Set(logSettings);

			LogPath = !string.IsNullOrEmpty(logPath) && MakeSurePathExists(logPath)
					? logPath
					: GetDefaultLogsPath();

			// An empty or malformed address gives null, and then no TCP sender is created even
			// when the target is TcpIp.
			LogServerAddress = ParseIpAddress(ipAddress);
		}

		public LoggerConfig(IniConfig ini)
		{
			// A missing "Device"/"Log" key is passed as null and gives the same defaults as an
			// empty settings string.
			Set(ini.GetString("Device", "Log", null));

			string logPath = GetLogPathFromIni(ini);
			LogPath = !string.IsNullOrEmpty(logPath) && MakeSurePathExists(logPath)
					? logPath
					: GetDefaultLogsPath();
			LogServerAddress = GetIpAddressFromIni(ini);
		}
		/// <summary>
		///  Create instance with settings from Ingenico POS device.
		/// </summary>
		public LoggerConfig(IDeviceFactory deviceFactory)
		{
			// Without an ini file, LogPath and LogServerAddress stay null, so File output is never
			// queued (see EnqueueMessage).
			if (deviceFactory == null)
			{
				// no device factory means no access to ini file:
				Set();
				return;
			}

			var ass = deviceFactory.GetAssembly();
			if (ass == null)
			{
				// unknown hosting assembly means no access to ini file:
				Set();
				return;
			}

			// A null result means no ini file was found; the LogPath and address reads below still
			// receive that null name.
			string iniFullName = Ini.Find(null, null, ass.GetName().Name, ass.Location);
			Set(iniFullName != null
					? IniConfig.GetIniValue(iniFullName, "Device", "Log")
					: null);

			string logPath = GetLogPathFromIni(null, iniFullName);
			LogPath = !string.IsNullOrEmpty(logPath) && MakeSurePathExists(logPath)
					? logPath
					: GetDefaultLogsPath();
			LogServerAddress = GetIpAddressFromIni(null, iniFullName);
		}


		public void Dispose()
		{
			// Only references are dropped; the callback owner and any shared Levels list are left
			// as they are.
			Identity = null;
			Levels = null;
			Callback = null;
			LogPath = null;
			LogServerAddress = null;
		}


		/// <summary>
		///  Set default config values.
		/// </summary>
		[Conditional("BUILD_WITH_LOG")]
		private void SetDefaults()
		{
			OutputTarget = DEFAULT_TARGET;
			OutputDelay = DEFAULT_OUTPUT_DELAY;
			MaxOutputDelay = DEFAULT_MAX_OUTPUT_DELAY;
			// A copy, so changing Levels never changes the shared DefaultRecordTypes array.
			Levels = new List<LogLevel>(DefaultRecordTypes);
			LogPath = GetDefaultLogsPath();
		}

		/// <summary>
		///  Set logger settings.
		/// </summary>
		/// <param name="logSettings">Settings string, taken from ini file or set by hand.</param>
		private void Set(string logSettings = null)
		{
			var settings = ParseLogConfigString(logSettings);

			OutputTarget = settings.OutputTarget;
			OutputDelay = settings.OutputDelay;
			MaxOutputDelay = settings.MaxOutputDelay;
			// Copied into a new list so that CopyFrom can later clear it in place without touching
			// DefaultRecordTypes.
			Levels = new List<LogLevel>(settings.Levels);
		}
		/// <summary>
		/// The levels kept when none are configured or when any listed level name fails to parse.
		/// </summary>
		private static readonly LogLevel[] DefaultRecordTypes = { LogLevel.Information, LogLevel.Warning, LogLevel.Error, LogLevel.Hal };

		/// <summary>
		///  Config settings.
		/// </summary>
		private class Settings
		{
			public OutputTarget OutputTarget { get; set; }
			public int OutputDelay { get; set; }
			public int MaxOutputDelay { get; set; }
			public IReadOnlyCollection<LogLevel> Levels { get; set; }
		}

		/// <summary>
		///  Parse config from INI string format: 'TCPIP,100:200,Trace|Information|Warning|Error|Hal'
		/// </summary>
		private static Settings ParseLogConfigString(string logConfig)
		{
			// Format: 'Output,DelayTimeouts,Levels'

			if (string.IsNullOrEmpty(logConfig)) {
				return new Settings {
					OutputTarget = OutputTarget.Callback,
					OutputDelay = DEFAULT_OUTPUT_DELAY,
					MaxOutputDelay = DEFAULT_MAX_OUTPUT_DELAY,
					Levels = DefaultRecordTypes
				};
			}

			// Get all log settings' components:
			var options = logConfig.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

			// RemoveEmptyEntries can leave nothing (for example ",,"), and options[0] then throws
			// IndexOutOfRangeException.
			var target = ParseTarget(options[0]);
			
			if (options.Length <= 1) {
				return new Settings {
					OutputTarget = target,
					OutputDelay = DEFAULT_OUTPUT_DELAY,
					MaxOutputDelay = DEFAULT_MAX_OUTPUT_DELAY,
					Levels = DefaultRecordTypes
				};
			}

			// Example: "File,500" gives 500 ms and a 5000 ms maximum; "File,500:2000" gives 500 ms
			// and 2000 ms.
			var delay = ParseDelay(options[1]);
			if (options.Length <= 2) {
				return new Settings {
					OutputTarget = target,
					OutputDelay = delay.Item1,
					MaxOutputDelay = delay.Item2,
					Levels = DefaultRecordTypes
				};
			}

			// Anything after the third comma is ignored.
			var levels = ParseRecordTypes(options[2]);
			return new Settings {
				OutputTarget = target,
				OutputDelay = delay.Item1,
				MaxOutputDelay = delay.Item2,
				Levels = levels,
			};
		}

		/// <summary>
		///  Parse output target from its name.
		/// </summary>
		private static OutputTarget ParseTarget(string target)
		{
			// Parse target:
			switch (target.Trim().ToLower()) {
				case "file":     return OutputTarget.File;     // Output target is file, activate file log.
				case "debug":    return OutputTarget.Debug;    // Output target is debugger, send log to debugger output window.
				case "tcpip":    return OutputTarget.TcpIp;    // Output target is TCP/IP, need to setup ip address.
				case "void":     return OutputTarget.Void;     // Output target is nothing, do not log.
				case "console":  return OutputTarget.Console;  // Output target is console, activate console log.
				case "callback": return OutputTarget.Callback; // Output target is user-defined callback function.
				// An unknown name also selects Callback, so a mistyped target quietly falls back
				// to the caller's callback.
				default:         return OutputTarget.Callback;
			}
		}

		/// <summary>
		///  Parse record types to log.
		/// </summary>
		private static LogLevel[] ParseRecordTypes(string recordTypesStr)
		{
			// Names match case-insensitively. A single bad name discards the whole list, e.g.
			// "Error|Bogus" gives the defaults.
			var strTypes = recordTypesStr.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			var res = new List<LogLevel>(strTypes.Length);
			foreach (var strType in strTypes) {
				if (!Enum.TryParse<LogLevel>(strType, true, out LogLevel ltype)) {
					return DefaultRecordTypes;
				}
				res.Add(ltype);
			}
			return res.ToArray();
		}

		/// <summary>
		///  Parse output delays.
		/// </summary>
		private static Tuple<int, int> ParseDelay(string delay)
		{
				var options = delay.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

				// A non-numeric first value resets both delays to their defaults. Negative values
				// are not rejected.
				if (!int.TryParse(options[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int msDelay)) {
					return new Tuple<int, int>(DEFAULT_OUTPUT_DELAY, DEFAULT_MAX_OUTPUT_DELAY);
				}
				if (options.Length < 2) {
					// With no maximum given, the maximum is ten times the delay, e.g. 200 becomes
					// 200:2000; a large delay can overflow the int.
					return new Tuple<int, int>(msDelay, msDelay * 10);
				}
				if (!int.TryParse(options[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int msMaxDelay)) {
					return new Tuple<int, int>(msDelay, msDelay * 10);
				}
				return new Tuple<int, int>(msDelay, msMaxDelay);
		}

		/// <summary>Reads the log path from the ini file.</summary>
		private static string GetLogPathFromIni(IniConfig ini, string iniFullName = null)
		{
			var iniValue = ini != null
				? ini.GetString("Device", "LogPath", null)
				: IniConfig.GetIniValue(iniFullName, "Device", "LogPath");

			if (iniValue == null) {
				return null;
			}

			// Surrounding quotes are removed and a trailing backslash is added, so "C:\Logs"
			// becomes C:\Logs\.
			var path = iniValue.Trim().Trim('"');
			if (!path.EndsWith(@"\")) {
				path = path + @"\";
			}
			return path;
		}

		private IPEndPoint GetIpAddressFromIni(IniConfig ini, string iniFullName = null)
		{
			var iniValue = ini != null
				? ini.GetString("Device", "LogServerAddress", null)
				: IniConfig.GetIniValue(iniFullName, "Device", "LogServerAddress");

			return ParseIpAddress(iniValue);
		}

		/// <summary>
		///  Parse IP address with optional port, in format "192.168.1.40:4080".
		/// </summary>
		private static IPEndPoint ParseIpAddress(string address)
		{
			if (string.IsNullOrWhiteSpace(address)) {
				return null;
			}
			address = address.Trim().Trim('"');

			var split = address.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			// More than one colon, as in an IPv6 address, is rejected because the split happens on
			// every colon.
			if (split.Length > 2) {
				return null;
			}

			if (!IPAddress.TryParse(split[0], out var ip)) {
				return null;
			}
			if (split.Length == 1) {
				return new IPEndPoint(ip, DEFAULT_TCPIP_PORT);
			}

			// A non-numeric port falls back to 4080. An out-of-range port makes the IPEndPoint
			// constructor throw.
			int port = int.TryParse(split[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int p) ? p : DEFAULT_TCPIP_PORT;
			return new IPEndPoint(ip, port);
		}

		/// <summary>
		///  Get path to the logs directory, based on the path where our library is located.
		/// </summary>
		private static string GetDefaultLogsPath()
		{
			var ourDllPath = Utility.GetDeviceFrameworkDllPath();
			if (string.IsNullOrEmpty(ourDllPath)) {
				// Our library must be somewhere. For some reason, we cannot find it, use temp directory:
				return Path.GetTempPath();
			}
			try {
				// Example: a library in D:\App\bin gives D:\POSVPN_DATA.
				string root = Path.GetPathRoot(ourDllPath);
				string logsPath = Path.Combine(root, LOGS_DIR_NAME);
				if (Directory.Exists(logsPath)) {
					return logsPath;
				}
				Directory.CreateDirectory(logsPath);
				return logsPath;
			}
			catch {
			}
			// Reached when the root cannot be taken or the directory cannot be created.
			return Path.GetTempPath();
		}

		/// <summary>
		///  Creates log directory [configured in ini file].
		/// </summary>
		private static bool MakeSurePathExists(string logsPath)
		{
			try {
				// Any I/O or permission failure counts as "does not exist", which sends the caller
				// to the default path.
				return !string.IsNullOrEmpty(logsPath) && (Directory.Exists(logsPath) || Directory.CreateDirectory(logsPath).Exists);
			}
			catch {
				return false;
			}
		}

	} // end of class LoggerConfig
} // end of namespace DeviceFramework.Logging
