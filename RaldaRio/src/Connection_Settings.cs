/*
 * Holds per-interface connection settings and a Connection class that opens, describes and closes
 * a session with a card terminal through the RBA_SDK object reached via CommandManager. Connect
 * can first take a named mutex per identity, which stays held until Dispose. It then pushes the
 * timeouts, builds the SDK settings struct from the chosen CommSettings subclass, calls the SDK
 * connect, and polls the live status until the connect timeout. Once connected, OnConnected sets
 * the device clock and fills encryption, health, unit data, capability and version state in a
 * fixed order, because later steps read what earlier ones filled. Failures are reported by setting
 * ConnectedMessage and enqueuing an ExceptionThrown request rather than by throwing.
 */
using static RaldaRio.Ingenico;
using RBA_SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RaldaRio
{
    /// <summary>
    /// Base for the three interface types. Each subclass constructor fixes Interface, and
    /// TryGetCommSettings switches on it to choose the cast and the SDK sub-structure. The timeouts
    /// are in milliseconds and are passed unchanged to SetCommTimeouts.
    /// </summary>
    public abstract class CommSettings
    {
        /// <summary>
        /// The Connect timeout used by RBA_SDK - default 6 seconds/6,000 milliseconds
        /// </summary>
        public UInt32 ConnectTimeout;

        /// <summary>
        /// The Receive timeout used by RBA_SDK - default 8 seconds/8,000 milliseconds
        /// </summary>
        public UInt32 ReceiveTimeout;

        /// <summary>
        /// The Send timeout used by RBA_SDK - default 8 seconds/8,000 milliseconds
        /// </summary>
        public UInt32 SendTimeout;

        /// <summary>
        /// Set only by the subclass constructors. A value other than Ethernet, Serial or UsbHid
        /// makes TryGetCommSettings fail with "Connection Failed".
        /// </summary>
        public CommInterface Interface { get; internal set; }

        public CommSettings()
        {
            // ConnectTimeout also limits how long Connect polls for CONNECTED after the SDK
            // connect call returns success.
            ConnectTimeout = 6000U;
            ReceiveTimeout = 8000U;
            SendTimeout = 8000U;
        }
    }

    public class SerialInterface : CommSettings
    {
        /// <summary>
        /// Serial line options. Fields other than AutoDetect stay at their enum's zero value unless
        /// the caller sets them, and each is cast to UInt32 for SETTINGS_RS232.
        /// </summary>
        public String ComPort;
        public AutoDetect AutoDetect;
        public BaudRate BaudRate;
        public DataBits DataBits;
        public StopBits StopBits;
        public Parity Parity;
        public FlowControl FlowControl;

        public SerialInterface()
        {
            Interface = CommInterface.Serial;
            // Serial starts with auto-detect on, while USBInterface starts with it off.
            AutoDetect = AutoDetect.On;
        }
    }

    public class USBInterface : CommSettings
    {
        public AutoDetect AutoDetect;
        /// <summary>
        /// Copied as is into SETTINGS_USB_HID and shown as "product - vendor" in connection
        /// messages.
        /// </summary>
        public UInt16 ProductId;
        public UInt16 VendorId;

        public USBInterface()
        {
            Interface = CommInterface.UsbHid;
            AutoDetect = AutoDetect.Off;
        }
    }

    public class EthernetInterface : CommSettings
    {
        /// <summary>
        /// The IP address of the Ingenico device
        /// </summary>
        public String IP;

        /// <summary>
        /// The IP port of the Ingenico device
        /// </summary>
        public String Port;

        public EthernetInterface()
        {
            Interface = CommInterface.Ethernet;
        }
    }

    /// <summary>
    /// Owns one device session: the optional cross-process mutex, the settings last used to
    /// connect, and the device data gathered on connect. SDK calls go through _commandManager._rba.
    /// Device commands go through _commandManager.Execute, and this class reads each command's
    /// ResponseParameterList after Execute returns.
    /// </summary>
    class Connection : IDisposable
    {
        private CommandManager _commandManager;

        internal Connection(CommandManager commandManager, Action<string> writeLog)
        {
            _commandManager = commandManager;
            WriteLog = writeLog;
            Connected = false;
            ConnectedMessage = "Not connected.";
            DeviceHealthStats = new Dictionary<String, String>();
            DeviceCaracteristics = new Dictionary<String, String>();
            DeviceCapabilities = new Dictionary<String, String>();
            // Seven flags. Slots 0-5 match the key slots in DeviceEncryptionKSN and are set from
            // the key data reply. Slot 6 is set from a configuration read in
            // GetDeviceEncryptionState.
            DeviceEncryption = new List<Boolean>() { false, false, false, false, false, false, false };
            // Pre-filled so GetDeviceEncryptionState can assign by index; a slot absent from the
            // reply keeps an empty KSN.
            DeviceEncryptionKSN = new List<KeyValuePair<Int32, String>>() {
                new KeyValuePair<int, string>(0, ""),
                new KeyValuePair<int, string>(1, ""),
                new KeyValuePair<int, string>(2, ""),
                new KeyValuePair<int, string>(3, ""),
                new KeyValuePair<int, string>(4, ""),
                new KeyValuePair<int, string>(5, "")
            };
        }

        /// <summary>
        /// Runs only if Dispose() was never called, since Dispose(true) suppresses finalization;
        /// this path logs a warning.
        /// </summary>
        ~Connection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases and disposes the connection mutex, logging each step; it does not disconnect
        /// the device. Each step has its own catch, so a failed release still lets the handle be
        /// disposed. Clearing ConnectionMutex makes a second call a no-op. The early return inside
        /// try still reaches finally, so finalization is suppressed even when no mutex was held.
        /// </summary>
        public void Dispose(Boolean disposing)
        {
            try
            {
                if (null == ConnectionMutex)
                {
                    return;
                }

                if (!disposing)
                {
                    WriteLog($"Connection.Dispose: Warning. ConnectionMutex is been released using finalizer. Mutex Name: '{ConnectionMutexName}'.");
                }

                try
                {
                    // Mutex ownership belongs to a thread, so releasing from the finalizer thread,
                    // or from any thread other than the one that acquired it, throws. The catch
                    // logs the exception and carries on.
                    ConnectionMutex.ReleaseMutex();
                    WriteLog($"Connection.Dispose: ConnectionMutex Released. Mutex Name: '{ConnectionMutexName}'.");
                }
                catch (Exception e)
                {
                    WriteLog($"Connection.Dispose: ConnectionMutex Release resulted in an exception. Mutex Name: '{ConnectionMutexName}'. Exception: {e}");
                }

                try
                {
                    ConnectionMutex.Dispose();
                    WriteLog($"Connection.Dispose: ConnectionMutex Disposed. Mutex Name: '{ConnectionMutexName}'.");
                }
                catch (Exception e)
                {
                    WriteLog($"Connection.Dispose: ConnectionMutex Disposal resulted in an exception. Mutex Name: '{ConnectionMutexName}'. Exception: {e}");
                }

                ConnectionMutex = null;
                // Cleared together with the mutex; the null check at the top keeps a later call
                // from reaching this null logger.
                WriteLog = null;
            }
            finally
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// Tries to own a named mutex for this identity, so two connections with the same identity
        /// cannot proceed at once. WaitOne(0) is polled instead of a blocking wait. WaitOne is
        /// evaluated before the counter, and attempts starts at 10, so a busy mutex is tried 11
        /// times with ten 100 ms delays (about one second) before giving up.
        /// </summary>
        private bool TryAcquireMutex(String identity)
        {
            // WriteLog is null after Dispose, so a no-op logger stands in.
            Action<string> log = WriteLog ?? (message => { });

            // The Local\ prefix scopes the name to the current session, so callers in that session
            // using the same identity share one mutex.
            ConnectionMutexName = "Local\\RBA22:" + identity;
            // Not initially owned; ownership comes only from a successful WaitOne below.
            ConnectionMutex = new Mutex(false, ConnectionMutexName);

            int attempts = 10;

            bool obtainedMutex = false;
            bool mutexAbandoned = false;

            // give a process of trying to obtain this mutex only 1 second to release it before moving on finger in its eye or not
            try
            {
                while (!(obtainedMutex = ConnectionMutex.WaitOne(0)) && attempts-- > 0)
                {
                    Task.Delay(100).Wait();
                }
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex means its previous owner ended without releasing it. The wait
                // still hands ownership to this thread, so it is treated as obtained and only
                // flagged in the log.
                mutexAbandoned = true;
                obtainedMutex = true;
            }

            if (!obtainedMutex)
            {
                ConnectedMessage = "Connection Failed. Another connection in progress";
                log("Connection.Connect: " + ConnectedMessage);

                // destroy/dispose of mutex as this thread does not own it regardless of the result in order to avoid the problems below
                try { ConnectionMutex.Dispose(); }
                catch (Exception e) { log("Connection.Connect: Mutex disposal exception: " + e); }
                // Nulling the field makes Dispose skip ReleaseMutex for a mutex this thread never
                // owned.
                ConnectionMutex = null;

                // Connect then returns with ConnectedMessage set and Connected still false.
                return false;
            }

            string message = $"Connection.Connect: ConnectionMutex Obtained. Mutex Name: '{ConnectionMutexName}'.";

            if (mutexAbandoned)
            {
                message += " (Warning: The mutex was abandoned)";
            }

            log(message);

            return true;
        }

        /// <summary>
        /// Pushes the three timeouts to the SDK; Connect runs this before the SDK connect call. On
        /// failure the SDK error id is included in the enqueued exception's message.
        /// </summary>
        private bool TrySetCommTimeouts(CommSettings commSettings)
        {
            SETTINGS_COMM_TIMEOUTS timeouts = new SETTINGS_COMM_TIMEOUTS()
            {
                ConnectTimeout = commSettings.ConnectTimeout,
                ReceiveTimeout = commSettings.ReceiveTimeout,
                SendTimeout = commSettings.SendTimeout
            };

            ERROR_ID errorId;

            if ((errorId = _commandManager._rba.SetCommTimeouts(timeouts)) != ERROR_ID.RESULT_SUCCESS)
            {
                ConnectedMessage = "Connection Failed";
                _commandManager.EnqueueRequest(new Commands.ExceptionThrown(
                    new ApplicationException($"Failed to initialize the communication timeout settings (RBA_SDK.DLL) - [{errorId}]"), null));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the settings object to SETTINGS_COMMUNICATION and fills only the sub-structure for
        /// its interface. interface_id is the CommInterface value cast to UInt32, which
        /// GetConnectTo casts back. The casts rely on Interface matching the subclass, which the
        /// subclass constructors set.
        /// </summary>
        private bool TryGetCommSettings(CommSettings commSettings, out SETTINGS_COMMUNICATION settings)
        {
            switch (commSettings.Interface)
            {
                case CommInterface.Ethernet:
                    EthernetInterface ethernetSettings = ((EthernetInterface)commSettings);
                    settings = new SETTINGS_COMMUNICATION()
                    {
                        interface_id = (UInt32)commSettings.Interface,
                        ip_config = new SETTINGS_ETHERNET()
                        {
                            IP = ethernetSettings.IP,
                            Port = ethernetSettings.Port
                        }
                    };
                    return true;
                case CommInterface.Serial:
                    SerialInterface serialSettings = ((SerialInterface)commSettings);
                    settings = new SETTINGS_COMMUNICATION()
                    {
                        interface_id = (UInt32)commSettings.Interface,
                        rs232_config = new SETTINGS_RS232()
                        {
                            AutoDetect = (UInt32)serialSettings.AutoDetect,
                            ComPort = serialSettings.ComPort,
                            BaudRate = (UInt32)serialSettings.BaudRate,
                            DataBits = (UInt32)serialSettings.DataBits,
                            StopBits = (UInt32)serialSettings.StopBits,
                            Parity = (UInt32)serialSettings.Parity,
                            FlowControl = (UInt32)serialSettings.FlowControl,
                        }
                    };
                    return true;
                case CommInterface.UsbHid:
                    USBInterface usbhidSettings = ((USBInterface)commSettings);
                    settings = new SETTINGS_COMMUNICATION()
                    {
                        interface_id = (UInt32)commSettings.Interface,
                        usbhid_config = new SETTINGS_USB_HID()
                        {
                            autoDetect = (UInt32)usbhidSettings.AutoDetect,
                            product_id = usbhidSettings.ProductId,
                            vendor_id = usbhidSettings.VendorId,
                        }
                    };
                    return true;
                default:
                    ConnectedMessage = "Connection Failed";
                    _commandManager.EnqueueRequest(new Commands.ExceptionThrown(new ApplicationException($"Unsupported communication interface."), null));
                    // The out parameter must be assigned before returning, so it gets the default
                    // value.
                    settings = default(SETTINGS_COMMUNICATION);
                    return false;
            }
        }

        /// <summary>
        /// Returns true only when the SDK Connect call succeeds. With ignoreFailure true, a failure
        /// still returns false, but the short-circuit in the condition skips setting the message
        /// and enqueuing the exception.
        /// </summary>
        private bool TryConnect(SETTINGS_COMMUNICATION connectionSettings, bool ignoreFailure = false)
        {
            ERROR_ID errorId;

            if ((errorId = _commandManager._rba.Connect(connectionSettings)) != ERROR_ID.RESULT_SUCCESS && !ignoreFailure)
            {
                ConnectedMessage = "Connection Failed";
                _commandManager.EnqueueRequest(new Commands.ExceptionThrown(
                    new ApplicationException($"Connect to device on {GetConnectTo(connectionSettings)} failed (RBA_SDK.DLL) - [{errorId}]"), null));
                return false;
            }

            return errorId == ERROR_ID.RESULT_SUCCESS;
        }

        /// <summary>
        /// Runs once the status reads CONNECTED, and the order of calls matters.
        /// GetDeviceCaracteristics reads MANUFACTURE_DATE from DeviceHealthStats,
        /// GetDeviceCapabilities reads DeviceCaracteristics, and GetClessCVMLimits needs
        /// RBAVersion. The fills use Dictionary.Add, which throws on a key already present, so
        /// these dictionaries are filled once per Connection instance.
        /// </summary>
        private void OnConnected(SETTINGS_COMMUNICATION connectionSettings, bool checkRbaVersion)
        {
            SetDeviceDateTime();
            GetDeviceEncryptionState();
            GetDeviceHealthStats();
            GetDeviceCaracteristics();
            GetDeviceCapabilities();
            GetRBAVersion();

            // Connected is set before the version check, so a device with an unsupported version
            // counts as connected briefly and is then disconnected below.
            Connected = true;

            ConnectedMessage = "Connected: " + GetConnectTo(connectionSettings);

            // Kept for ReestablishConnection; Disconnect clears it.
            ConnectionSettings = connectionSettings;

            // Without the version check, ClessCVMRequiredLimit is left unset.
            if (!checkRbaVersion)
            {
                return;
            }

            if (Constants.SupportedRBAVersion.Contains(RBAVersion.Version))
            {
                ClessCVMRequiredLimit = GetClessCVMLimits();
            }
            else
            {
                Disconnect();
                // Replaces the "Disconnected" text that Disconnect set with the supported versions
                // and the running one. For example, supported versions A and B give 'A', 'B' in
                // the message.
                ConnectedMessage = $"Disconnected: Required RBA versions is '{string.Join("', '", Constants.SupportedRBAVersion)}'; The device is running '{RBAVersion.Version}'.";
            }
        }

        /// <summary>
        /// Reconnects with the stored settings without reacquiring the mutex, resetting the
        /// timeouts or rerunning OnConnected. Returns false when no settings are stored or the SDK
        /// call fails.
        /// </summary>
        public bool ReestablishConnection()
        {
            if (ConnectionSettings != null)
            {
                return TryConnect(ConnectionSettings, false);
            }

            return false;
        }

        /// <summary>
        /// The steps run in order and stop at the first failure: the mutex (only when an identity
        /// is given), the timeouts, the settings mapping, then the SDK connect. Each failing step
        /// has already set ConnectedMessage, so the caller reads the outcome from Connected and
        /// ConnectedMessage.
        /// </summary>
        internal void Connect(CommSettings commSettings, bool checkRbaVersion, string identity)
        {
            if (!string.IsNullOrEmpty(identity))
            {
                if (!TryAcquireMutex(identity))
                {
                    return;
                }
            }
            
            if (!TrySetCommTimeouts(commSettings) || !TryGetCommSettings(commSettings, out SETTINGS_COMMUNICATION settings) || !TryConnect(settings))
            {
                return;
            }

            // Success from the SDK call is not taken as connected. The live status is polled every
            // 100 ms until ConnectTimeout elapses; with the default 6000 ms that is about 60
            // checks. If the deadline passes first, OnConnected never runs and Connected stays
            // false.
            DateTime timeoutAt = DateTime.UtcNow.Add(TimeSpan.FromMilliseconds(commSettings.ConnectTimeout));

            do
            {
                if (IsConnected)
                {
                    OnConnected(settings, checkRbaVersion);
                    break;
                }

                Thread.Sleep(100);

            } while (DateTime.UtcNow < timeoutAt);
        }

        /// <summary>
        /// Builds the target text used in messages: ip:port for Ethernet, the COM port for serial,
        /// or "product - vendor" for USB. interface_id passes through Int32 to reach the enum.
        /// </summary>
        private static string GetConnectTo(SETTINGS_COMMUNICATION connectionSettings)
        {
            switch ((CommInterface)(Int32)connectionSettings.interface_id)
            {
                case CommInterface.Ethernet:
                    return $"{connectionSettings.ip_config.IP}:{connectionSettings.ip_config.Port}";
                case CommInterface.Serial:
                    return connectionSettings.rs232_config.ComPort;
                case CommInterface.UsbHid:
                    return $"{connectionSettings.usbhid_config.product_id} - {connectionSettings.usbhid_config.vendor_id}";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// If the SDK call fails, only the message changes. On success it waits, with no time
        /// limit, until the status is no longer CONNECTED, and only then clears Connected and
        /// ConnectionSettings.
        /// </summary>
        internal void Disconnect()
        {
            ERROR_ID errorId;

            if ((errorId = _commandManager._rba.Disconnect()) != ERROR_ID.RESULT_SUCCESS)
            {
                ConnectedMessage = "Error Disconnecting";
                _commandManager.EnqueueRequest(new Commands.ExceptionThrown(
                    new ApplicationException($"Disconnect to device call failed (RBA_SDK.DLL) - [{errorId}]"), null));
                return;
            }

            while (_commandManager._rba.GetConnectionStatus() == CONNECTION_STATUS.CONNECTED)
            {
                Thread.Sleep(100);
            }

            Connected = false;
            ConnectedMessage = "Disconnected";
            ConnectionSettings = null;
        }

        // legacy commands C# client may use
        internal void Reboot()
        {
            // Connected is cleared right after Execute without asking the SDK for the status, and
            // ConnectionSettings is kept.
            Commands.Command command = new Commands.Reboot();
            _commandManager.Execute(command);

            Connected = false;
            ConnectedMessage = "Rebooted";
        }

        private void ConnectedHandler()
        {
            // Enqueues a LogMessage request instead of writing through WriteLog.
            _commandManager.EnqueueRequest(new Commands.LogMessage("In ConnectedHandler()", false));
        }

        private void DisconnectedHandler()
        {
            _commandManager.EnqueueRequest(new Commands.LogMessage("In DisconnectedHandler()", false));
        }

        /// <summary>
        /// First throws if the reply lacks P143_APPLICATION_VERSION_NUMBER, which stops OnConnected
        /// before Connected is set.
        /// </summary>
        private void GetRBAVersion()
        {
            Commands.Command versionCommand = new Commands.ApplicationIDRequest();

            _commandManager.Execute(versionCommand);

            string rbaVersion = versionCommand.ResponseParameterList.First(x => x.ParameterId == PARAMETER_ID.P143_APPLICATION_VERSION_NUMBER).Value;

            RBAVersion = new RuntimeVersion()
            {
                Name = "RBA",
                Version = rbaVersion
            };
        }

        private void SetDeviceDateTime()
        {
            // Device date and time must be set for correct validation of the device keys
            DateTime dateTime = DateTime.Now;

            // DATE is sent as MMddyy: a two-digit month and day, then characters 2-3 of the
            // four-digit year. TIME is sent as HHmmss in 24-hour form. The invariant culture keeps
            // the digits the same whatever the locale.
            Commands.Command variable = new Commands.SetVariableRequest(
                VariableId.DATE,
                dateTime.Month.ToString("D2", System.Globalization.CultureInfo.InvariantCulture) +
                    dateTime.Day.ToString("D2", System.Globalization.CultureInfo.InvariantCulture) +
                    dateTime.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(2,2), false);
            _commandManager.Execute(variable);

            variable = new Commands.SetVariableRequest(
                VariableId.TIME,
                dateTime.Hour.ToString("D2", System.Globalization.CultureInfo.InvariantCulture) +
                    dateTime.Minute.ToString("D2", System.Globalization.CultureInfo.InvariantCulture) +
                    dateTime.Second.ToString("D2", System.Globalization.CultureInfo.InvariantCulture), false);
            _commandManager.Execute(variable);
        }

        internal List<Boolean> DeviceEncryption { get; private set; }
        internal List<KeyValuePair<Int32, String>> DeviceEncryptionKSN { get; private set; }

        /// <summary>
        /// Reads which key slots hold keys, and their KSNs. The third response parameter is split
        /// into non-empty lines, and each line is split on '='. The text before '=', minus its
        /// first four characters, is parsed as the slot index, and the text after it is stored as
        /// that slot's KSN. For example, four characters followed by 3 give slot 3. An index above
        /// 5 is outside DeviceEncryptionKSN and throws.
        /// </summary>
        private void GetDeviceEncryptionState()
        {
            Commands.Command deviceKeyDetail = new Commands.DeviceKeyData();
            _commandManager.Execute(deviceKeyDetail);

            string[] deviceKeyData = deviceKeyDetail.ResponseParameterList[2].Value.Split(
                new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            for (Int32 i = 0; i < deviceKeyData.Length; i++)
            {
                string[] info = deviceKeyData[i].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                Int32 index = Int32.Parse(info[0].Substring(4));
                DeviceEncryption[index] = true;
                DeviceEncryptionKSN[index] = new KeyValuePair<int, string>(index, info[1]);
            }

            Configuration.DFSParameter drCenter = new Configuration.DFSParameter()
            {
                Group = "0091",
                Index = "0001"
            };

            Commands.Command config = new Commands.ConfigurationRead(new List<Configuration.DFSParameter>() { drCenter });
            _commandManager.Execute(config);

            // Slot 6 is true only when the fourth parameter of this configuration reply equals the
            // string "11".
            DeviceEncryption[6] = (config.ResponseParameterList[3].Value.Equals("11") ? true : false);
        }

        /// <summary>
        /// Each parameter id name is cut after its first "RES_". For example, ABC_RES_DATE gives
        /// IndexOf 4, keyPos 8 and the key DATE. A name without "RES_" gives IndexOf -1 and keyPos
        /// 3, which drops its first three characters.
        /// </summary>
        private void GetDeviceHealthStats()
        {
            Commands.Command health = new Commands.HealthStat(HealthStatRequestType.Retrieve);
            _commandManager.Execute(health);

            // Stripping off "RES_" for serialization with .Net API projections
            foreach (Commands.CommandParameter stat in health.ResponseParameterList)
            {
                string key = stat.ParameterId.ToString();
                Int32 keyPos = key.IndexOf("RES_") + "RES_".Length;
                DeviceHealthStats.Add(key.Substring(keyPos), stat.Value);
            }
        }

        /// <summary>
        /// Fills the unit data the same way, then sets the model flags from the first three
        /// characters of DEVICE. An unknown prefix returns before the serial number update and
        /// leaves every model flag false.
        /// </summary>
        private void GetDeviceCaracteristics()
        {
            Commands.Command unitData = new Commands.UnitDataRequest();
            _commandManager.Execute(unitData);

            // Stripping off "RES_" for serialization with .Net API projections
            foreach (Commands.CommandParameter characteristic in unitData.ResponseParameterList)
            {
                string key = characteristic.ParameterId.ToString();
                Int32 keyPos = key.IndexOf("RES_") + "RES_".Length;
                DeviceCaracteristics.Add(key.Substring(keyPos), characteristic.Value);
            }

            // Model code added to the serial prefix: SC, PP (for both iPP and iCM) or UN.
            string suffix = null;

            switch (DeviceCaracteristics["DEVICE"].Substring(0, 3))
            {
                case "iSC":
                    IsISC = true;
                    IsCombinedReader = false;
                    suffix = "SC";
                    break;
                case "iPP":
                    IsIPP = true;
                    IsCombinedReader = false;
                    suffix = "PP";
                    break;
                case "iCM":
                    IsICM = true;
                    IsCombinedReader = false;
                    suffix = "PP";
                    break;
                case "iUC":
                case "iUP":
                    IsIUP = true;
                    suffix = "UN";
                    // Counts as a combined reader when UNIT_SERIAL_NUMBER has exactly three
                    // comma-separated parts.
                    IsCombinedReader = DeviceCaracteristics["UNIT_SERIAL_NUMBER"].Split(',').Length == 3;
                    break;
                default:
                    return;
            }

            // Update with 14 digit serial number
            if (DeviceCaracteristics["MANUFACTURING_SERIAL_NUMBER"].Length < 15)
            {
                // Needs DeviceHealthStats filled first. If MANUFACTURE_DATE parses, the prefix
                // becomes the two-digit year, then the day of year padded to three digits (day 45
                // gives 045), then the model code. If it does not parse, only the model code is
                // prepended.
                if (DateTime.TryParse(DeviceHealthStats["MANUFACTURE_DATE"], System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out DateTime manDate))
                {
                    suffix = manDate.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(2, 2) +
                                manDate.DayOfYear.ToString("D3", System.Globalization.CultureInfo.InvariantCulture) + suffix;
                }

                DeviceCaracteristics["MANUFACTURING_SERIAL_NUMBER"] = suffix + DeviceCaracteristics["MANUFACTURING_SERIAL_NUMBER"];
            }
        }

        /// <summary>
        /// Builds string flags ("True"/"False" from invariant ToString) from the unit data. Mobile
        /// is false only when the battery level is "N/A", MSR is always True, and EMV is false only
        /// for kernel type "0000". The contactless brand entries are added only when CLESS is YES,
        /// so they are absent otherwise.
        /// </summary>
        private void GetDeviceCapabilities()
        {
            if (DeviceCaracteristics["MOB_DEV_BATTERY_LEVEL"].Equals("N/A"))
            {
                DeviceCapabilities.Add("Mobile", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                DeviceCapabilities.Add("Mobile", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            // Signature is True only for iSC. Prefixes outside the four cases, iUC among them, get
            // "?".
            switch (DeviceCaracteristics["DEVICE"].Substring(0, 3))
            {
                case "iSC":
                    DeviceCapabilities.Add("Signature", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "iPP":
                    DeviceCapabilities.Add("Signature", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "iCM":
                    DeviceCapabilities.Add("Signature", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "iUP":
                    DeviceCapabilities.Add("Signature", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;
                default:
                    DeviceCapabilities.Add("Signature", "?");
                    break;
            }

            DeviceCapabilities.Add("MSR", true.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (DeviceCaracteristics["EMV_DC_KERNEL_TYPE"].Equals("0000"))
            {
                DeviceCapabilities.Add("EMV", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                DeviceCapabilities.Add("EMV", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (DeviceCaracteristics["CLESS_INTERFACE_IS_SUPPORTED"].Equals("YES"))
            {
                DeviceCapabilities.Add("CLESS", true.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if (!DeviceCaracteristics["CLESS_EXPRESSPAY_V3_KERNEL_TYPE"].Equals("NONE") ||
                    !DeviceCaracteristics["CLESS_EXPRESSPAY_V2_KERNEL_TYPE"].Equals("NONE"))
                {
                    DeviceCapabilities.Add("ContactlessAmericanExpress", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    DeviceCapabilities.Add("ContactlessAmericanExpress", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                if (!DeviceCaracteristics["CLESS_DISCOVER_KERNEL_TYPE"].Equals("NONE"))
                {
                    DeviceCapabilities.Add("ContactlessDiscover", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    DeviceCapabilities.Add("ContactlessDiscover", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                if (!DeviceCaracteristics["CLESS_INTERAC_KERNEL_TYPE"].Equals("NONE"))
                {
                    DeviceCapabilities.Add("ContactlessInterac", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    DeviceCapabilities.Add("ContactlessInterac", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                if (!DeviceCaracteristics["CLESS_PAYPASS_V3_KERNEL_TYPE"].Equals("NONE") ||
                    !DeviceCaracteristics["CLESS_PAYPASS_V3_APP_TYPE"].Equals("NONE"))
                {
                    DeviceCapabilities.Add("ContactlessMasterCard", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    DeviceCapabilities.Add("ContactlessMasterCard", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                if (!DeviceCaracteristics["CLESS_VISA_PAYWAVE_KERNEL_TYPE"].Equals("NONE"))
                {
                    DeviceCapabilities.Add("ContactlessVisa", true.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    DeviceCapabilities.Add("ContactlessVisa", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else
            {
                DeviceCapabilities.Add("CLESS", false.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Reads the user variables for the running RBA version and parses the second entry's value
        /// as name=value pairs separated by '|'. For example, "A=10.00|B=25" gives A = 10.00 and B
        /// = 25. Pieces without '=' are skipped. Decimal.Parse throws on a non-numeric value, and
        /// Add throws on a repeated name.
        /// </summary>
        private Dictionary<String, Decimal> GetClessCVMLimits()
        {
            Dictionary<String, Decimal> limits = new Dictionary<String, Decimal>();

            Configuration.DFS_UserVariables dfs = new Configuration.DFS_UserVariables(RBAVersion.Version);
            dfs.Read(_commandManager);

            string[] variable = dfs.Current[1].Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (Int32 i = 0; i < variable.Length; i++)
            {
                Int32 posEquals = variable[i].IndexOf('=');
                if (posEquals > -1)
                {
                    // The += 1 moves the start just past the '=' before taking the value.
                    limits.Add(variable[i].Substring(0, posEquals), Decimal.Parse(variable[i].Substring(posEquals += 1)));
                }
            }

            return limits;
        }

        /// <summary>
        /// Status text set by the connect, disconnect and reboot paths and by their failure
        /// branches.
        /// </summary>
        internal String ConnectedMessage { get; private set; }
        /// <summary>
        /// Cached flag; IsConnected below asks the SDK each time instead.
        /// </summary>
        internal Boolean Connected { get; private set; }
        internal RuntimeVersion RBAVersion { get; private set; }
        internal Dictionary<String, String> DeviceHealthStats { get; private set; }
        internal Dictionary<String, String> DeviceCaracteristics { get; private set; }
        internal Dictionary<String, String> DeviceCapabilities { get; private set; }
        internal Dictionary<String, Decimal> ClessCVMRequiredLimit { get; private set; }
        internal Boolean IsISC { get; private set; }
        internal Boolean IsIPP { get; private set; }
        internal Boolean IsICM { get; private set; }
        internal Boolean IsIUP { get; private set; }
        internal Boolean IsCombinedReader { get; private set; }
        private SETTINGS_COMMUNICATION ConnectionSettings { get; set; }
        /// <summary>
        /// Queries the SDK on every read; Connect polls it while waiting for the link.
        /// </summary>
        private bool IsConnected => _commandManager._rba.GetConnectionStatus() == CONNECTION_STATUS.CONNECTED;
        private String ConnectionMutexName { get; set; }
        private Mutex ConnectionMutex { get; set; }
        private Action<string> WriteLog { get; set; }
    }
}
