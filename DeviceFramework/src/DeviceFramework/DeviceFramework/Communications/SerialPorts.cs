using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using System.Management;
using NorlaZa;
using DeviceFramework.Logging;
using DeviceFramework.CommonTypes;
namespace DeviceFramework.DeviceFramework.Communications
{
    /// <summary>
    /// Holds the methods for retrieving available COM ports on this computer.
    /// </summary>
    public static class SerialPorts
    {
        /// <summary>
        /// Starts an asynchronous operation for discovering the COM ports currently available on this computer.
        /// </summary>
        /// <param name="log">
        /// Reference to a logger that will be used for logging information and errors.
        /// If <c>null</c> is passed in, nothing is logged.
        /// </param>
        /// <returns>
        /// An asynchronous operation that retrieves info about all the COM ports that are currently present on the computer.
        /// </returns>
        public static async Task<IReadOnlyCollection<ICommChannel>> DiscoverAsync(ILogger log = null)
        {
            // Make sure we log to something.
            if (log == null)
                log = Loggers.Void;
            // Names are sorted by numeric suffix, so channels come out in port-number order; the
            // monitor relies on that order when it inserts by index.
            string[] presentPortsNames = await GetSerialPortsAsync(log).ConfigureAwait(false);
            // The WMI query blocks, so it runs on the thread pool rather than on the caller's
            // context.
            IReadOnlyCollection<string> portDescriptions = await Task.Run(() => GetPortsDescriptions(log)).ConfigureAwait(false);
            var channels = new ICommChannel[presentPortsNames.Length];
            for(int i = 0; i < presentPortsNames.Length; i++)
                channels[i] = GetCommChannel(presentPortsNames[i], portDescriptions);
            return channels;
        }

        #region Member methods

        private static async Task<string[]> GetSerialPortsAsync(ILogger log)
        {
            try
            {
                // Find the COM ports on the computer.
                return (await Task.Run(() =>
                    System.IO.Ports.SerialPort.GetPortNames()).ConfigureAwait(false))
                    .OrderBy(GetPortNumber)
                    .ToArray();
            }
            catch (Exception ex)
            {
                // A failure yields an empty list rather than an exception, so callers simply see
                // no ports.
                log.Write("Error: Failed to obtain the system COM ports. Exception: " + ex.Message, LogLevel.Error);
                return new string[0];
            }
        }

        /// <summary>
        /// Keeps only device captions that carry a "(COM" marker; a device whose caption cannot be
        /// read is skipped, not fatal.
        /// </summary>
        private static IReadOnlyCollection<string> GetPortsDescriptions(ILogger log)
        {
            var result = new List<string>();
            // Query the devices description of any port that is currently availble.
            using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity"))
                foreach (ManagementBaseObject obj in searcher.Get())
                    if (TryGetPortDescription(obj, out string dev, log))
                        result.Add(dev);
            return result;
        }

        private static ICommChannel GetCommChannel(string port, IEnumerable<string> portDescriptions)
        {
            // The pattern includes the parentheses so "COM1" does not match a caption containing
            // "(COM10)".
            string portPattern = "(" + port + ")";
            // We are preparing the device descriptions as we will want to add a user friendly name.
            return new CommChannel
            {
                Id = port,
                Name = (portDescriptions.FirstOrDefault(devDesc => devDesc.Contains(portPattern)) ?? "").Replace(portPattern, "").Trim()
            };
        }

        /// <summary>
        /// Returns false for non-ManagementObject results, missing captions and non-COM devices;
        /// the out value is then empty.
        /// </summary>
        private static bool TryGetPortDescription(ManagementBaseObject queryObj, out string portDescription, ILogger log)
        {
            portDescription = "";
            try
            {
                var managementObj = queryObj as ManagementObject; // Avoid a cast exception.
                if (managementObj == null)
                    return false;
                object description = managementObj["Caption"];
                if (description == null)
                    return false; // No description.
                string strDescr = description.ToString();
                if (!strDescr.Contains("(COM"))
                    return false; // No COM port.
                portDescription = strDescr;
                return true;
            }
            catch (Exception ex)
            {
                log.Write("Warning: Failed to obtain the descriptions for the COM ports. Exception: "
                    + ex.Message, LogLevel.Warning);
                return false;
            }
        }

        /// <summary>
        /// Parses the digits after a three-letter prefix, e.g. "COM12" gives 12; short or
        /// non-numeric names get int.MaxValue and sort last.
        /// </summary>
        private static int GetPortNumber(string port)
        {
            if (port.Length < 4)
                return int.MaxValue;
            if (!int.TryParse(port.Substring(3), NumberStyles.Integer, CultureInfo.InvariantCulture, out int portNumber))
                return int.MaxValue;
            return portNumber;
        }

        #endregion
    } // SerialPorts
} // DeviceFramework.Communications
