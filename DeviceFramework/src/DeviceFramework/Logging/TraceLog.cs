/*
 * Extension helpers that pass a message to an ILogger. A null logger is ignored.
 */
using System.Diagnostics;
using System.Globalization;

namespace DeviceFramework.Logging
{
	public static class TraceLog
	{
		/// <summary>
		/// Calls to this method, with their arguments, are compiled only when TRACE is defined.
		/// </summary>
		[Conditional("TRACE")]
		public static void WriteTrace(this ILogger logger, string message, LogLevel level = LogLevel.Trace)
		{
			logger?.Write(message, level);
		}

		/// <summary>
		/// A record without a level is written as information.
		/// </summary>
		public static void Write(this ILogger logger, string message)
		{
			logger?.Write(message, LogLevel.Information);
		}
	}

  public static class DebugLog
  {
    /// <summary>
    /// Calls compile only when DEBUG_LOGGER is defined.
    /// </summary>
    [Conditional("DEBUG_LOGGER")]
    public static void Write(string message)
    {
    }

    private static readonly string ProcessId = Process.GetCurrentProcess().Id.ToString("D4", CultureInfo.InvariantCulture);
  }
}
