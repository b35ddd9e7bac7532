/*
 * Wraps one RBA SDK instance that talks to a pinpad. The static constructor initializes the SDK
 * once and registers its log and connection hooks. Each object then creates its own RBA_INSTANCE,
 * and that instance's pinpad notifications go to PinPadMsgHandler. Connect applies the timeouts
 * and interface settings, polls until the SDK reports a connection, then checks the device's RBA
 * version through the lazily cached Environment. Incoming messages become name/value lists, built
 * from SDK message parameters and tags, and are passed to the client callback supplied at
 * construction. Configuration, custom commands and unit-data queries all use the same instance, so
 * they need a successful Connect first.
 */
using RBA_SDK;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace TaldeTo.Devices.Ingenico
{
    public partial class Ingenico : IDevice, IDisposable
    {
        private object _syncObject = new object();
        /// <summary>
        /// Lock taken by GetParameterValues. Only one thread at a time can run its loop of GetParam
        /// calls on the shared instance, so reads made from the notification handler do not
        /// interleave with each other.
        /// </summary>
        private object _syncObjectGetParameters = new object();

        /// <summary>
        /// Compared with exact string equality in RBAVersionSupported. Any other reported version,
        /// even one that differs only in format, counts as unsupported.
        /// </summary>
        private const string SUPPORTED_RBA = "16.02";
        /// <summary>
        /// Text shown while the device is not usable. Connect clears it on success, a version
        /// mismatch replaces it with a detailed message, and Disconnect restores the default only
        /// when it is empty, so the mismatch text survives the disconnect that follows it.
        /// </summary>
        private string _notConnectedMessage = "NOT CONNECTED";

        #region Control Characters String
        /// <summary>
        /// Raw separator characters. Execute appends FS and GS in place of the literal placeholders
        /// "&lt;FS&gt;" and "&lt;GS&gt;" found in its parameter list.
        /// </summary>
        public const char STX = '\u0002';
        public const char ETX = '\u0003';
        public const char GS = '\u001d';
        public const char FS = '\u001c';
        /// <summary>
        /// Single-character string forms of the control characters. They are static readonly rather
        /// than const, so the static constructor assigns them.
        /// </summary>
        public static readonly string STX_STRING;
        public static readonly string ETX_STRING;
        public static readonly string GS_STRING;
        public static readonly string FS_STRING;
        #endregion
        #region Dispose members
        private bool _disposed;
        #endregion
        #region Client members
        /// <summary>
        /// Receives every result this class produces: the command id, ordered name/value pairs, the
        /// tag list (null except in the EMV cases that read tags) and a flag that every call in
        /// this class sets to false.
        /// </summary>
        private Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> _clientCallback;
        #endregion
        #region Device members
        /// <summary>
        /// Counter shared by all instances. It gives each RBA_INSTANCE a distinct numeric name, and
        /// it wraps back to 1 after Int32.MaxValue.
        /// </summary>
        private static int _rbaId = 0;
        /// <summary>
        /// The SDK handle this object owns. Every call here except Reconnect and the static setup
        /// goes through it, and Dispose shuts it down.
        /// </summary>
        private RBA_API.RBA_INSTANCE _rba;
        /// <summary>
        /// Changed only by Connect, which sets it after the version check passes, and by
        /// Disconnect, which clears it when the SDK no longer reports CONNECTED.
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// Lazy caches behind the Environment, Caracteristics and Capabilities properties. They are
        /// filled on first read and never cleared in this class.
        /// </summary>
        private Dictionary<string, EnvironmentVersion> _environment = null;
        private Dictionary<string, string> _caracteristics = null;
        private Dictionary<string, string> _capabilities = null;
        public bool Connected { get { return _connected; } }
        public string NotConnectedMessage { get { return _notConnectedMessage; } }

        /// <summary>
        /// The first read queries the device, so it needs an open connection. Connect relies on
        /// this when it reads the "RBA" entry. Later reads return the cached dictionary even after
        /// a reconnect.
        /// </summary>
        public Dictionary<string, EnvironmentVersion> Environment
        {
            get
            {
                if (_environment == null)
                    _environment = GetEnvironment();
                return _environment;
            }
        }
        /// <summary>
        /// The first read sends a UnitData request and possibly a HealthStat request. After that
        /// the keyed results are reused.
        /// </summary>
        public Dictionary<string, string> Caracteristics
        {
            get
            {
                if (_caracteristics == null)
                    _caracteristics = GetCaracteristics();
                return _caracteristics;
            }
        }
        /// <summary>
        /// Built from Caracteristics, so the first read may trigger the UnitData query as well.
        /// </summary>
        public Dictionary<string, string> Capabilities
        {
            get
            {
                if (_capabilities == null)
                    _capabilities = GetCapabilities();
                return _capabilities;
            }
        }

        /// <summary>
        /// Runs once per AppDomain before first use of the class. An exception thrown here surfaces
        /// as TypeInitializationException and leaves the type unusable for the rest of the process.
        /// </summary>
        static Ingenico()
        {
            STX_STRING = new string(STX, 1);
            ETX_STRING = new string(ETX, 1);
            GS_STRING = new string(GS, 1);
            FS_STRING = new string(FS, 1);

            _rbaId = 0;


            #region Initialize RBA Interface
            ERROR_ID eRC;

            // SDK-wide initialization. It happens before any RBA_INSTANCE is created in the
            // instance constructor, which is why it lives in the static constructor.
            eRC = RBA_API.Initialize();
            if ((eRC != ERROR_ID.SUCCESS))
            {
                throw (new ApplicationException(string.Format("Failed to initialize the SDK (RBA_SDK.DLL) - [{0}]",
                    eRC)));
            }

            // Routes SDK log output to logHandler, which has an empty body, so VERBOSE output
            // produced by the next line is discarded.
            RBA_API.logHandler = logHandler;
            RBA_API.SetDefaultLogLevel(LOG_LEVEL.VERBOSE);
            // The connection hooks return an int, not ERROR_ID. A non-zero result is turned into
            // an ERROR_ID only so that the exception message can show a readable name.
            int retVal = RBA_API.SetNotifyRbaDisconnected(DisconnectedMsgHandler);
            if (retVal != 0)
            {
                // Enum.Parse on the decimal string of the code. A code that the enum does not
                // define still parses and prints as its number.
                ERROR_ID retValId = (ERROR_ID)Enum.Parse(typeof(ERROR_ID), retVal.ToString());
                throw (new ApplicationException(string.Format("Failed to set the disconnected callback (RBA_SDK.DLL) - [{0}]",
                    retValId)));
            }
            retVal = RBA_API.SetNotifyRbaConnected(ConnectedMsgHandler);
            if (retVal != 0)
            {
                ERROR_ID retValId = (ERROR_ID)Enum.Parse(typeof(ERROR_ID), retVal.ToString());
                throw (new ApplicationException(string.Format("Failed to set the connected callback (RBA_SDK.DLL) - [{0}]",
                    retValId)));
            }
            #endregion
        }

        /// <summary>
        /// Every instance gets a fresh SDK instance and its own notification handler. The static
        /// SDK setup has already run by the time this body executes.
        /// </summary>
        public Ingenico(Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> clientCallback)
        {
            #region Initialize RBA_INSTANCE
            // Pre-increment with wrap-around. Starting from 0, the first object is named "1", the
            // second "2", and after Int32.MaxValue the next one is named "1" again instead of
            // overflowing.
            if (_rbaId < Int32.MaxValue)
                _rbaId++;
            else
                _rbaId = 1;

            // The decimal id string names this SDK instance.
            _rba = new RBA_API.RBA_INSTANCE(_rbaId.ToString());
            #endregion
            // Stored before the pinpad handler is attached. PinPadMsgHandler invokes it without a
            // null check, so a null callback throws on the first notification.
            _clientCallback = clientCallback;

            // PinPad - Server Notification Handler
            _rba.pinpadHandler = PinPadMsgHandler;
        }
        #endregion

        #region Public static methods
        /// <summary>
        /// Establish communication with a Device using specific communication attributes.
        /// The connect request to the device will timeout after the specified 
        /// CONNECT_TIMEOUT in this method has elapsed.
        /// </summary>
        public void Connect(CommSettings commSettings)
        {
            #region Communication timeouts/settings
            ERROR_ID eRC;
            // Timeouts are applied before Connect. The same ConnectTimeout value also bounds the
            // polling loop further down.
            var commTimeouts = new SETTINGS_COMM_TIMEOUTS
            {
                ConnectTimeout = commSettings.ConnectTimeout,
                ReceiveTimeout = commSettings.ReceiveTimeout,
                SendTimeout = commSettings.SendTimeout
            };

            // Each SDK failure here becomes an ApplicationException that carries the ERROR_ID, so
            // a failed setting stops the connection attempt before any I/O.
            eRC = _rba.SetCommTimeouts(commTimeouts);
            if ((eRC != ERROR_ID.SUCCESS))
            {
                throw (new ApplicationException(string.Format(
                    "Failed to initialize the communication timeout settings (RBA_SDK.DLL) - [{0}]", eRC)));
            }

            string commInterfaceBase = "";
            SETTINGS_COMMUNICATION settings;
            settings = new SETTINGS_COMMUNICATION();
            // The enum value is passed to the SDK as its raw interface id. Only the matching
            // sub-configuration is filled in for each case.
            settings.interface_id = (uint)commSettings.Interface;
            // Each case casts commSettings to the subclass that matches its Interface value. A
            // mismatched pair of Interface value and object type throws InvalidCastException.
            switch (commSettings.Interface)
            {
                case CommInterface.Ethernet:
                    settings.ip_config = new SETTINGS_ETHERNET();
                    settings.ip_config.IP = ((EthernetInterface)commSettings).IP;
                    settings.ip_config.Port = ((EthernetInterface)commSettings).Port;
                    // commInterfaceBase serves only as a label in the failure message: "IP:Port",
                    // the COM port name, or "product - vendor" for USB HID.
                    commInterfaceBase = settings.ip_config.IP + ":" + settings.ip_config.Port;
                    break;
                case CommInterface.Serial:
                    settings.rs232_config = new SETTINGS_RS232();
                    settings.rs232_config.AutoDetect = (uint)((SerialInterface)commSettings).AutoDetect;
                    settings.rs232_config.ComPort = ((SerialInterface)commSettings).ComPort;
                    settings.rs232_config.BaudRate = (uint)((SerialInterface)commSettings).BaudRate;
                    settings.rs232_config.DataBits = (uint)((SerialInterface)commSettings).DataBits;
                    settings.rs232_config.StopBits = (uint)((SerialInterface)commSettings).StopBits;
                    settings.rs232_config.Parity = (uint)((SerialInterface)commSettings).Parity;
                    settings.rs232_config.FlowControl = (uint)((SerialInterface)commSettings).FlowControl;
                    commInterfaceBase = settings.rs232_config.ComPort;
                    break;
                case CommInterface.UsbHid:
                    settings.usbhid_config = new SETTINGS_USB_HID();
                    settings.usbhid_config.autoDetect = (uint)((USBInterface)commSettings).AutoDetect;
                    settings.usbhid_config.product_id = ((USBInterface)commSettings).ProductId;
                    settings.usbhid_config.vendor_id = ((USBInterface)commSettings).VendorId;
                    commInterfaceBase = settings.usbhid_config.product_id.ToString() + " - " + settings.usbhid_config.vendor_id.ToString();
                    break;
                default:
                    throw (new ApplicationException("Unsupported communication interface."));
            }
            #endregion

            #region Connect device
            // Starts the connection. Success here does not mean the device is ready, which is why
            // the loop below waits for CONNECTED status.
            eRC = _rba.Connect(settings);
            if ((eRC != ERROR_ID.SUCCESS))
            {
                throw (new ApplicationException(string.Format("Connect to device on {0} failed (RBA_SDK.DLL) - [{1}]",
                    commInterfaceBase, eRC)));
            }
            #endregion

            #region Wait for connected event
            // Deadline = now + ConnectTimeout in ms. With 5000 ms and 100 ms sleeps the status is
            // checked about 50 times. If the deadline passes, the method returns without an
            // exception and Connected stays false.
            DateTime maxWaitingTime = DateTime.Now.Add(TimeSpan.FromMilliseconds(commSettings.ConnectTimeout));
            do
            {
                // Once connected, the Environment read sends an ApplicationId request to the
                // device. That is the first device traffic in the method.
                if (_rba.GetConnectionStatus() == CONNECTION_STATUS.CONNECTED)
                {
                    #region Check RBA version supported
                    // A mismatch makes RBAVersionSupported store a message naming both versions.
                    // Disconnect then keeps that text because it is non-empty, so callers see why
                    // Connected is false.
                    if (RBAVersionSupported(Environment["RBA"].Version)==false)
                    {
                        Disconnect();
                        return;
                    }
                    #endregion

                    // The empty string is the marker Disconnect checks before restoring the
                    // default "NOT CONNECTED" message.
                    _notConnectedMessage = "";
                    _connected = true;
                    return;
                }

                Thread.Sleep(100);
            } while (DateTime.Now < maxWaitingTime);
            #endregion
        }
        #endregion

        #region Public instance methods
        /// <summary>
        /// Throws if the SDK disconnect call fails. Otherwise it updates local state only when the
        /// SDK confirms the link is down.
        /// </summary>
        public void Disconnect()
        {
            ERROR_ID eRC;

            eRC = _rba.Disconnect();
            if (eRC != ERROR_ID.SUCCESS)
            {
                throw (new ApplicationException(string.Format(
                    "Disconnect to device call failed (RBA_SDK.DLL) - [{0}]",
                    eRC)));
            }
            // Status is re-read rather than assumed. If the SDK still reports CONNECTED,
            // _connected and the message are left unchanged.
            CONNECTION_STATUS connectionStatus = _rba.GetConnectionStatus();
            if (connectionStatus != CONNECTION_STATUS.CONNECTED)
            {
                _connected = false;
                if (_notConnectedMessage == "")
                    _notConnectedMessage = "NOT CONNECTED";
                // Calls the same static hook registered with the SDK in the static constructor.
                // Its body is currently empty.
                DisconnectedMsgHandler();
            }
        }
        /// <summary>
        /// Uses the static RBA_API.Reconnect instead of this object's instance, and it leaves
        /// _connected and the cached dictionaries untouched.
        /// </summary>
        public void Reconnect()
        {
            ERROR_ID eRC;

            eRC = RBA_API.Reconnect();
            if (eRC != ERROR_ID.SUCCESS)
            {
                throw (new ApplicationException(string.Format(
                    "Reconnect to device call failed (RBA_SDK.DLL) - [{0}]",
                    eRC)));
            }
        }
        /// <summary>
        /// Collects only the DFS parameters that carry values and writes them in one
        /// CONFIG_WRITE_REQ message.
        /// </summary>
        public void Configure(DeviceConfiguration config)
        {
            List<DFSParameter> dfsConfigParameters = config.GetDfsParametersWithValues();
            this.Configure(dfsConfigParameters);
        }
        public void Configure(List<DFSParameter> listConfig)
        {
            // The cast selects the private IEnumerable overload. Without it, overload resolution
            // would pick this same List overload and recurse forever.
            this.Configure((IEnumerable<DFSParameter>)listConfig);
        }
        /// <summary>
        /// Reads back the DFS parameters the configuration describes and assigns each returned data
        /// value to the configuration's properties.
        /// </summary>
        public void GetConfiguration(DeviceConfiguration config)
        {
            var dfsParameters = config.GetDfsParameters();
            this.GetConfiguration(config, dfsParameters);
        }
        #endregion

        #region Private instance methods
        /// <summary>
        /// Exact, case-sensitive match against SUPPORTED_RBA. On mismatch it has the side effect of
        /// writing the explanatory _notConnectedMessage.
        /// </summary>
        private bool RBAVersionSupported(String vRBA)
        {
            
            if (!vRBA.Equals(SUPPORTED_RBA))
            {
                _notConnectedMessage = "RBA v" + vRBA + "; supported RBA is v" + SUPPORTED_RBA;
                return false;
            }
            return true;
        }
        #endregion

        #region Custom method
        /// <summary>
        /// Sends a free-form RBA message and returns the raw response text. Example: command "A",
        /// subCommand "B", parameters ["x", "&lt;FS&gt;", "y"] produce "A.B.x", then the FS
        /// character, then "y".
        /// </summary>
        public string Execute(string command, string subCommand, List<string> parameters)
        {
            ERROR_ID eRC;

            // A null subCommand adds nothing after the command. Otherwise the subcommand is
            // wrapped in dots on both sides, before the parameters are appended.
            string customMessage = command + (subCommand == null ? "" : "." + subCommand + ".");
            foreach (string param in parameters)
            {
                // Only parameters that equal the whole placeholder text are replaced. A
                // placeholder embedded inside a longer string is sent literally, and a null list
                // throws before anything is sent.
                if (param.Equals("<FS>"))
                    customMessage += FS;
                else if (param.Equals("<GS>"))
                    customMessage += GS;
                else
                    customMessage += param;
            }
            eRC = _rba.SendCustomMessage(customMessage, true);
            if (eRC != ERROR_ID.SUCCESS)
            {
                throw (new ApplicationException(string.Format(
                    "SendCustomMessage call failed (RBA_SDK.DLL) - [{0}]",
                    eRC)));
            }

            // The reply is read straight after a successful send, as the raw pinpad data string,
            // without parsing it into fields.
            string rawPinPadResponseData = _rba.GetParam(PARAMETER_ID.RAW_PINPAD_RESPONSE_DATA, out eRC);
            if (eRC != ERROR_ID.SUCCESS)
            {
                throw (new ApplicationException(string.Format(
                    "Get parameter RAW_PINPAD_RESPONSE_DATA call failed (RBA_SDK.DLL) - [{0}]",
                    eRC)));
            }
            return rawPinPadResponseData;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Fills each ValueParameter in order. It stops at the first MESSAGE_PARAMETER_NOT_FOUND
        /// and returns that code, leaving that entry and the later ones untouched. Any other error
        /// throws. An empty list returns SUCCESS.
        /// </summary>
        public ERROR_ID GetParameterValues(List<ValueParameter> parameters)
        {
            // Holds the lock for the whole loop, so a multi-value read such as a FormEntry button
            // pair comes from one uninterrupted sequence of GetParam calls.
            lock (_syncObjectGetParameters)
            {
                ERROR_ID eRC = ERROR_ID.SUCCESS;
                string paramValue;
                foreach (ValueParameter parameter in parameters)
                {
                    // ParameterId values are cast directly to the SDK's PARAMETER_ID, so the two
                    // enums must share numeric values.
                    paramValue = _rba.GetParam((PARAMETER_ID)parameter.ParameterId, out eRC);
                    // Not found is reported rather than thrown. FormEntry uses this code to detect
                    // the end of its repeated button entries.
                    if (eRC == ERROR_ID.MESSAGE_PARAMETER_NOT_FOUND)
                        return eRC;
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("GetParam call failed (RBA_SDK.DLL) - [{0}]",
                            eRC)));
                    }
                    parameter.Value = paramValue;
                }

                // Reached only when every read succeeded, so the value is SUCCESS.
                return eRC;
            }
        }
        /// <summary>
        /// Drains the tag parameters of one message into msgTags. A zero or negative length means
        /// no tags remain, so a message without tags adds nothing.
        /// </summary>
        public void GetTagParameterValues(MESSAGE_ID messageId, List<Tag> msgTags)
        {
            int tagParameterLen = _rba.GetTagParamLen(messageId);
            while (tagParameterLen > 0)
            {
                // The buffer is sized from the length just reported. GetTagParam returns the tag
                // number and hands back the data through the out array.
                byte[] tagRawData = new byte[tagParameterLen];
                int tag = _rba.GetTagParam(messageId, out tagRawData);

                Tag emvTag = new Tag(tag, tagRawData);

                msgTags.Add(emvTag);

                // Length is re-queried after each read. The loop ends only when the SDK reports no
                // further tag data for this message.
                tagParameterLen = _rba.GetTagParamLen(messageId);
            }
        }
        #endregion

        #region Notify handlers
        /// <summary>
        /// Registered with the SDK as the connect hook. The body is empty, so connection state is
        /// tracked through GetConnectionStatus polling instead.
        /// </summary>
        internal static void ConnectedMsgHandler()
        {

        }
        /// <summary>
        /// Disconnect hook registered with the SDK and also called directly by Disconnect. It is
        /// currently empty.
        /// </summary>
        internal static void DisconnectedMsgHandler()
        {

        }
        /// <summary>
        /// Turns each pinpad notification into a name/value list for the client. Names are the
        /// ParameterId enum names, in the order the parameters were requested.
        /// </summary>
        internal void PinPadMsgHandler(MESSAGE_ID msgId)
        {
            #region parameter set information
            List<ValueParameter> parameters = null;
            List<KeyValuePair<string, string>> response = null;
            List<Tag> msgTags = null;
            string emvTags = null;
            #endregion
            #region process information
            ERROR_ID eRC;
            #endregion
            // The SDK message id is cast to CommandId, so each case is selected by the numeric
            // value the two enums share.
            switch ((CommandId)msgId)
            {
                // Reports the current _connected flag as "True" or "False" without querying the
                // device.
                case CommandId.Connected:
                    {
                        response = new List<KeyValuePair<string, string>>();
                        response.Add(new KeyValuePair<string, string>("Connected", _connected.ToString()));
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.Offline:
                    {
                        // List capacities are only initial sizes. The Add calls decide what is
                        // read and in what order.
                        parameters = new List<ValueParameter>(1);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.OfflineRESReasonCode });
                        // The return code is ignored here and in the similar cases below.
                        // Parameters left unread after a not-found code are still reported with
                        // their initial Value.
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.Signature:
                    {
                        parameters = new List<ValueParameter>(2);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.SignatureRESStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.SignatureRESKey });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.NumericInput:
                    {
                        parameters = new List<ValueParameter>(2);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.NumericInputRESExitType });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.NumericInputRESInputData });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.AlphaInput:
                    {
                        parameters = new List<ValueParameter>(2);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AlphaInputRESExitType });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AlphaInputRESInputData });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.GetVariable:
                    {
                        parameters = new List<ValueParameter>(3);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.GetVariableRESStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.GetVariableRESVariableId });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.GetVariableRESVariableData });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                // Four fields are read: card status, card type, message version and transaction
                // type, in that order.
                case CommandId.CardStatus:
                    {
                        parameters = new List<ValueParameter>(2);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardStatusRESCardStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardStatusRESCardType });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardStatusRESMsgVersion });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardStatusRESTransactionType });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.HardReset:
                    {
                        parameters = new List<ValueParameter>(1);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.HardResetRESDestination });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.FormEntry:
                    {
                        // Reads the exit type and key id first, then repeats ButtonId/ButtonState
                        // pairs. The response lists fixed fields followed by pair after pair in
                        // device order.
                        parameters = new List<ValueParameter>();
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.FormEntryRESExitType });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.FormEntryRESKeyId });

                        eRC = GetParameterValues(parameters);

                        List<ValueParameter> buttonSet;
                        // Each pass reads one more button pair. A pass whose read returns a
                        // non-SUCCESS code ends the loop and is not appended, even if its first
                        // field was read.
                        while (true)
                        {
                            buttonSet = new List<ValueParameter>(2);
                            buttonSet.Add(new ValueParameter() { ParameterId = ParameterId.FormEntryRESButtonId });
                            buttonSet.Add(new ValueParameter() { ParameterId = ParameterId.FormEntryRESButtonState });
                            // Other SDK errors throw out of GetParameterValues, so only not-found
                            // can end this loop normally.
                            eRC = eRC = GetParameterValues(buttonSet);
                            if (eRC != ERROR_ID.SUCCESS)
                                break;

                            parameters.AddRange(buttonSet);
                        }

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.TermsAndConditions:
                    {
                        parameters = new List<ValueParameter>(2);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.TermsAndConditionsRESSignatureOnAccept });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.TermsAndConditionsRESKeyPressed });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.CardRead:
                    {
                        // Track statuses come before track data, then the PAN, masked PAN, expiry
                        // date and account name. The client sees the pairs in exactly this order.
                        parameters = new List<ValueParameter>(12);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESSource });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESEncryption });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESTrack1Status });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESTrack2Status });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESTrack3Status });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESTrack1 });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESTrack2 });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESTrack3 });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESPAN });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESMaskedPAN });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESExpirationDate });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.CardReadRESAccountName });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.Authorization:
                    {
                        parameters = new List<ValueParameter>(25);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQAcquiringBank });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQMerchantId });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQStoreId });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPinPadId });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQIndustry });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQCountryOrCurrencyType });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQZipCode });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQTimeZoneDifferenceFromGMT });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQTransactionCode });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPinPadSerialNumber });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPOSTransactionNumber });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQAccountDataSource });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQMagSwipeInfo });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPINLength });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPINEncriptedBlock });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPINKeySetIdentifier });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPINDeviceId });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQPINEncriptionCounter });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.AuthorizationREQTransactionAmount });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.EMVStatus:
                    {
                        parameters = new List<ValueParameter>(33);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESCurrentPacketNbr });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESPacketType });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESTransactionCode });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF1ChipCard });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF2EMVStarted });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF3EMVCompleted });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF4LanguageSelected });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF5AppSelected });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF6AppConfirmed });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF7RewardReqReceived });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF8PaymentTypeReceived });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF9AmountConfirmed });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF10LastPinTry });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF11OfflinePinEntered });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF12AccountTypeSelected });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF13AuthReqSent });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF14AuthResReceived });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF15ConfirmationResSent });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF16TransactionCancelled });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF17CardCannotRead });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF18CardOrAppBlocked });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF19ErrorDetected });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF20PrematureCardRemoval });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF21CardNotSupported });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF22MACVerification });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF23PostConfirmStartToWait });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF24SignatureRequest });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF25TransactionPreparationSent });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF26EMVFlowSuspended });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF27OnlinePinRequested });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF28CurrentEMVStep });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF29Reserved });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF30Reserved });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF31EMVCashback });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF32ContactlessStaus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVStatusRESF33ContactlessError });
                        eRC = GetParameterValues(parameters);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.EMVTransactionPreparationResponse:
                    {
                        parameters = new List<ValueParameter>(3);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVTransactionPreparationResponseRESStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVTransactionPreparationResponseRESCurrentPacketNbr });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVTransactionPreparationResponseRESPacketType });
                        eRC = GetParameterValues(parameters);

                        // A fresh tag list per message. The same list is both flattened into the
                        // response and handed to the client as the third argument.
                        msgTags = new List<Tag>();
                        GetTagParameterValues(MESSAGE_ID.EMV_TRANSACTION_PREP_RSP, msgTags);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        // emvTags starts as null. In C#, null + string yields the string, so the
                        // first EMV tag begins the concatenation. With no EMV tags, the "EMVTags"
                        // entry carries null.
                        emvTags = null;
                        // Every tag becomes a TagId/Value pair. Only tags with IsEmv also feed the
                        // canonical concatenated string.
                        foreach (Tag msgTag in msgTags)
                        {
                            response.Add(new KeyValuePair<string, string>(msgTag.TagId, msgTag.Value));
                            if (msgTag.IsEmv)
                                emvTags += msgTag.ToString(Tag.Format.Canonical);
                        }
                        // Appended after all individual tags, so "EMVTags" is always the last pair
                        // of this response.
                        response.Add(new KeyValuePair<string, string>("EMVTags", emvTags));
                        _clientCallback((CommandId)msgId, response, msgTags, false);
                        break;
                    }
                case CommandId.EMVAuthorizationRequest:
                    {
                        parameters = new List<ValueParameter>(3);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationRequestREQStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationRequestREQCurrentPacketNbr });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationRequestREQPacketType });
                        eRC = GetParameterValues(parameters);

                        msgTags = new List<Tag>();
                        GetTagParameterValues(MESSAGE_ID.EMV_AUTHORIZATION_REQUEST, msgTags);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        emvTags = null;
                        foreach (Tag msgTag in msgTags)
                        {
                            response.Add(new KeyValuePair<string, string>(msgTag.TagId, msgTag.Value));
                            if (msgTag.IsEmv)
                                emvTags += msgTag.ToString(Tag.Format.Canonical);
                        }
                        response.Add(new KeyValuePair<string, string>("EMVTags", emvTags));
                        _clientCallback((CommandId)msgId, response, msgTags, false);
                        break;
                    }
                case CommandId.EMVAuthorizationResponse:
                    {
                        // No parameters are read for this message, and the response argument is
                        // still null when it reaches the client.
                        _clientCallback((CommandId)msgId, response, null, false);
                        break;
                    }
                case CommandId.EMVAuthorizationConfirmation:
                    {
                        parameters = new List<ValueParameter>(3);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationConfirmationRESStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationConfirmationRESCurrentPacketNbr });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationConfirmationRESPacketType });
                        eRC = GetParameterValues(parameters);

                        msgTags = new List<Tag>();
                        GetTagParameterValues(MESSAGE_ID.EMV_AUTHORIZATION_CONFIRMATION, msgTags);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        emvTags = null;
                        foreach (Tag msgTag in msgTags)
                        {
                            response.Add(new KeyValuePair<string, string>(msgTag.TagId, msgTag.Value));
                            if (msgTag.IsEmv)
                                emvTags += msgTag.ToString(Tag.Format.Canonical);
                        }
                        response.Add(new KeyValuePair<string, string>("EMVTags", emvTags));
                        _clientCallback((CommandId)msgId, response, msgTags, false);
                        break;
                    }
                case CommandId.EMVTerminalCapabilities:
                    {
                        parameters = new List<ValueParameter>(3);
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVTerminalCapabilitiesREQStatus });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVTerminalCapabilitiesREQCurrentPacketNbr });
                        parameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVTerminalCapabilitiesREQPacketType });
                        eRC = GetParameterValues(parameters);

                        msgTags = new List<Tag>();
                        GetTagParameterValues(MESSAGE_ID.EMV_TERMINAL_CAP, msgTags);

                        response = new List<KeyValuePair<string, string>>();
                        foreach (ValueParameter parameter in parameters)
                        {
                            response.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                        }
                        // Tags are passed only as the list. This case adds neither per-tag pairs
                        // nor an "EMVTags" entry to the response.
                        _clientCallback((CommandId)msgId, response, msgTags, false);
                        break;
                    }
                // No callback at all for this message.
                case CommandId.EMVTerminate:
                    {
                        break;
                    }
                default:
                    {
                        // Unlisted messages still notify the client, with an empty pair list and
                        // no tags.
                        _clientCallback((CommandId)msgId, new List<KeyValuePair<string, string>>(), null, false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Receives SDK log lines. The empty body drops them.
        /// </summary>
        internal static void logHandler(string msg)
        {

        }
        #endregion

        #region IDisposable members
        /// <summary>
        /// Shuts down the SDK instance and suppresses finalization, so the finalizer does not
        /// repeat the work.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The same shutdown runs whether disposing is true or false. The _disposed flag makes a
        /// second call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _rba.Shutdown();
                _disposed = true;
            }
        }
        /// <summary>
        /// Finalizer fallback when Dispose was never called. It shuts the instance down with
        /// disposing set to false.
        /// </summary>
        ~Ingenico()
        {
            Dispose(false);
        }
        #endregion

        #region Environment, Caracteristics, Capabilities
        /// <summary>
        /// Collects version information keyed by component name. It combines local assembly
        /// metadata with one ApplicationId query to the device, so it needs a live connection.
        /// </summary>
        private Dictionary<string, EnvironmentVersion> GetEnvironment()
        {
            Dictionary<string, EnvironmentVersion> environment = new Dictionary<string, EnvironmentVersion>();

            // Keyed with the literal "RBA_SDK.DLL" and holding only the version string the SDK
            // reports.
            string rba_sdk_dll_version = RBA_API.GetVersion();
            environment.Add("RBA_SDK.DLL", new EnvironmentVersion() { Version = rba_sdk_dll_version });

            // The managed SDK assembly is keyed by its manifest module file name. Both its
            // assembly version (four parts) and its file version are recorded.
            Assembly assembly = Assembly.GetAssembly(typeof(RBA_SDK.RBA_API));
            AssemblyName assemblyname = new AssemblyName(assembly.FullName);
            environment.Add(assembly.ManifestModule.Name, new EnvironmentVersion()
            {
                Version = assemblyname.Version.ToString(4),
                FileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion
            });

            // This class's own assembly is added the same way. Dictionary.Add throws if its module
            // name matches a key already present.
            assembly = Assembly.GetExecutingAssembly();
            assemblyname = new AssemblyName(assembly.FullName);
            environment.Add(assembly.ManifestModule.Name, new EnvironmentVersion()
            {
                Version = assemblyname.Version.ToString(4),
                FileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion
            });

            List<CommandId> commands = new List<CommandId>();
            commands.Add(CommandId.ApplicationId);

            // Request group 0 is empty because ApplicationId needs no input fields. The response
            // group lists the fields to read back.
            Dictionary<int, List<ValueParameter>> valuesOfValueParameters_REQ = new Dictionary<int, List<ValueParameter>>()
            {
                { 0, new List<ValueParameter>() }
            };
            Dictionary<int, List<ValueParameter>> valuesOfValueParameters_RES = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> groupValues = new List<ValueParameter>();
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ApplicationIdRESApplicationName });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ApplicationIdRESApplicationVersion });
            valuesOfValueParameters_RES.Add(0, groupValues);

            this.Execute(commands, valuesOfValueParameters_REQ, null, valuesOfValueParameters_RES);
            // Index 1 is ApplicationIdRESApplicationVersion, the second response entry. Its Value
            // becomes the "RBA" version that Connect checks.
            environment.Add("RBA", new EnvironmentVersion() { Version = valuesOfValueParameters_RES[0][1].Value });

            return environment;
        }
        /// <summary>
        /// Sends one UnitData request and stores every response field under a short key. It then
        /// may prefix the manufacturer serial number.
        /// </summary>
        private Dictionary<string, string> GetCaracteristics()
        {
            Dictionary<string, string> caracteristics = new Dictionary<string, string>();

            List<CommandId> commands = new List<CommandId>();
            commands.Add(CommandId.UnitData);

            Dictionary<int, List<ValueParameter>> valuesOfValueParameters_REQ = new Dictionary<int, List<ValueParameter>>()
                {
                    { 0, new List<ValueParameter>() }
                };
            Dictionary<int, List<ValueParameter>> valuesOfValueParameters_RES = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> groupValues = new List<ValueParameter>();
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESManufacturer });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESDevice });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESUnitSerialNumber });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESManufacturerSerialNumber });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESRAMSize });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESFlashSize });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESDigitizerVersion });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESSecurityModuleVersion });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESOSVersion });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESApplicationVersion });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESEFTLVersion });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESEFTPVersion });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESMobDevBatteryLevel });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESMobDevBatteryChargeStatus });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESEMVKernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESEMVEngineKernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessDiscoverKernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessExpressPayV2KernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessExpressPayV3KernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessPaypassV3KernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessPaypassV3AppType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessVisaPaywaveKernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessInteracKernelType });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.UnitDataRESContactlessInterfaceIsSupported });
            valuesOfValueParameters_RES.Add(0, groupValues);

            // Response group 0 is read in the order the parameters were added, which is also the
            // order of the keys in the resulting dictionary.
            Execute(commands, valuesOfValueParameters_REQ, null, valuesOfValueParameters_RES);
            foreach (ValueParameter valueParameter in valuesOfValueParameters_RES[0])
            {
                string valueName = valueParameter.ParameterId.ToString();
                // The key is the enum name after its first "RES". "UnitDataRESDevice" gives
                // IndexOf 8, plus 3 for "RES", so Substring(11) = "Device".
                int recordPrefixLength = valueName.IndexOf("RES") + "RES".Length;
                caracteristics.Add(valueName.Substring(recordPrefixLength), valueParameter.Value);
            }
            // Runs after all keys exist, because it reads "ManufacturerSerialNumber" and "Device"
            // from the dictionary.
            SetSerialNumber(caracteristics);

            return caracteristics;
        }
        /// <summary>
        /// Lengthens a manufacturer serial number shorter than 15 characters with a device-type
        /// code and, when available, a production-date prefix. Longer serials are left as they are.
        /// </summary>
        private void SetSerialNumber(Dictionary<string, string> caracteristics)
        {
            string deviceType = null;
            if (caracteristics["ManufacturerSerialNumber"].Length < 15)
            {
                // Maps the first three characters of the device name to a two-letter code. An
                // unknown prefix returns with the serial unchanged, and a device name shorter than
                // three characters makes Substring throw.
                switch (caracteristics["Device"].Substring(0, 3))
                {
                    case ("iSC"): deviceType = "SC"; break;
                    case ("iPP"): deviceType = "PP"; break;
                    case ("iCM"): deviceType = "PP"; break;
                    case ("iUP"): deviceType = "UN"; break;
                    default: return;
                }

                List<CommandId> commands = new List<CommandId>();
                commands.Add(CommandId.HealthStat);

                Dictionary<int, List<ValueParameter>> valuesOfValueParameters_REQ = new Dictionary<int, List<ValueParameter>>();
                List<ValueParameter> groupValues = new List<ValueParameter>();
                // A HealthStat request with request type "0", from which only the manufacture date
                // is read back.
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.HealthStatREQRequestType, Value = "0" });
                valuesOfValueParameters_REQ.Add(0, groupValues);

                Dictionary<int, List<ValueParameter>> valuesOfValueParameters_RES = new Dictionary<int, List<ValueParameter>>();
                groupValues = new List<ValueParameter>();
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.HealthStatRESManufactureDate });

                valuesOfValueParameters_RES.Add(0, groupValues);

                Execute(commands, valuesOfValueParameters_REQ, null, valuesOfValueParameters_RES);

                DateTime dateOfProduction;
                // DateTime.TryParse uses the current culture. If parsing fails, the prefix is just
                // the two-letter type code.
                if (DateTime.TryParse(valuesOfValueParameters_RES[0][0].Value, out dateOfProduction))
                {
                    int yearOfProduction = dateOfProduction.Year;
                    // Two digits of the year (characters 2 and 3 of a four-digit year), then the
                    // day of year padded to three digits, then the type. Day 45 with type "PP"
                    // gives the year digits + "045PP".
                    deviceType = yearOfProduction.ToString().Substring(2, 2) + dateOfProduction.DayOfYear.ToString("D3") + deviceType;
                }
                // The prefix is prepended to the existing serial, for example "PP" + "12345678" =
                // "PP12345678" when no date was parsed.
                caracteristics["ManufacturerSerialNumber"] = deviceType + caracteristics["ManufacturerSerialNumber"];
            }
        }
        /// <summary>
        /// Derives capability flags from Caracteristics. Every flag is stored as "True" or "False",
        /// except "Signature" for unknown devices, which is "?".
        /// </summary>
        private Dictionary<string, string> GetCapabilities()
        {
            Dictionary<string, string> capabilities = new Dictionary<string, string>();
            // A battery level of exactly "N/A" means not mobile. Any other value, including an
            // empty string, counts as mobile.
            if (Caracteristics["MobDevBatteryLevel"].Equals("N/A"))
                capabilities.Add("IsMobile", false.ToString());
            else
                capabilities.Add("IsMobile", true.ToString());

            // Only the "iSC" prefix reports signature capture as true. The other three listed
            // prefixes report false.
            switch (Caracteristics["Device"].Substring(0, 3))
            {
                case ("iSC"):
                    capabilities.Add("Signature", true.ToString());
                    break;
                case ("iPP"):
                    capabilities.Add("Signature", false.ToString());
                    break;
                case ("iCM"):
                    capabilities.Add("Signature", false.ToString());
                    break;
                case ("iUP"):
                    capabilities.Add("Signature", false.ToString());
                    break;
                default:
                    capabilities.Add("Signature", "?");
                    break;
            }

            // Magnetic stripe reading is reported as true for every device, with no device query
            // behind it.
            capabilities.Add("MSR", true.ToString());

            // An EMV kernel type of exactly "0000" is the only value that disables EMV.
            if (Caracteristics["EMVKernelType"].Equals("0000"))
                capabilities.Add("EMV", false.ToString());
            else
                capabilities.Add("EMV", true.ToString());

            // Contactless needs the exact string "YES". The per-brand contactless keys are added
            // only in this branch, so callers must check "Contactless" before reading them.
            if (Caracteristics["ContactlessInterfaceIsSupported"].Equals("YES"))
            {
                capabilities.Add("Contactless", true.ToString());
                // A brand is true when any of its listed kernel or app type fields is something
                // other than "NONE".
                if ((!Caracteristics["ContactlessExpressPayV3KernelType"].Equals("NONE")) || (!Caracteristics["ContactlessExpressPayV2KernelType"].Equals("NONE")))
                    capabilities.Add("ContactlessAmericanExpress", true.ToString());
                else
                    capabilities.Add("ContactlessAmericanExpress", false.ToString());
                if (!Caracteristics["ContactlessDiscoverKernelType"].Equals("NONE"))
                    capabilities.Add("ContactlessDiscover", true.ToString());
                else
                    capabilities.Add("ContactlessDiscover", false.ToString());
                if (!Caracteristics["ContactlessInteracKernelType"].Equals("NONE"))
                    capabilities.Add("ContactlessInterac", true.ToString());
                else
                    capabilities.Add("ContactlessInterac", false.ToString());
                if ((!Caracteristics["ContactlessPaypassV3KernelType"].Equals("NONE")) || (!Caracteristics["ContactlessPaypassV3AppType"].Equals("NONE")))
                    capabilities.Add("ContactlessMasterCard", true.ToString());
                else
                    capabilities.Add("ContactlessMasterCard", false.ToString());
                if (!Caracteristics["ContactlessVisaPaywaveKernelType"].Equals("NONE"))
                    capabilities.Add("ContactlessVisa", true.ToString());
                else
                    capabilities.Add("ContactlessVisa", false.ToString());
            }
            else
                capabilities.Add("Contactless", false.ToString());

            return capabilities;
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Builds one CONFIG_WRITE_REQ from all parameters and sends it. It then reports the write
        /// status to the client callback as ConfigurationWrite, and does not throw on a device-side
        /// failure status.
        /// </summary>
        private void Configure(IEnumerable<DFSParameter> dfsParameters)
        {
            ERROR_ID eRC;

            // The flag is true only for the first parameter. That parameter's group, index and
            // data go through SetParam, and every later triple goes through AddParam.
            bool newMessage = true;
            foreach (DFSParameter dfsParameter in dfsParameters)
            {
                if (newMessage)
                {
                    newMessage = false;
                    // The write order is group, index, then data. It is the same for SetParam and
                    // for AddParam.
                    eRC = _rba.SetParam(PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_GROUP_NUMBER, dfsParameter.Group);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("SetParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                    }
                    eRC = _rba.SetParam(PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_INDEX_NUMBER, dfsParameter.Index);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("SetParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                    }
                    eRC = _rba.SetParam(PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_DATA, dfsParameter.Value);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("SetParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                    }
                }
                else
                {
                    eRC = _rba.AddParam(PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_GROUP_NUMBER, dfsParameter.Group);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("AddParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                    }
                    eRC = _rba.AddParam(PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_INDEX_NUMBER, dfsParameter.Index);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("AddParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                    }
                    eRC = _rba.AddParam(PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_DATA, dfsParameter.Value);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("AddParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                    }
                }
            }
            // Sent even when the parameter list is empty. In that case no field was set before the
            // message goes out.
            eRC = _rba.ProcessMessage(MESSAGE_ID.CONFIG_WRITE_REQ);
            if (eRC != ERROR_ID.SUCCESS)
            {
                throw (new ApplicationException(string.Format("ProcessMessage call failed (RBA_SDK.DLL) - [{0}]", eRC)));
            }

            // Only a failed read of the status throws. Each status code the device returns becomes
            // a description here.
            string configWriteResStatus = _rba.GetParam(PARAMETER_ID.CONFIG_WRITE_RES_STATUS, out eRC);
            if (eRC != ERROR_ID.SUCCESS)
            {
                throw (new ApplicationException(string.Format("GetParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
            }
            else
            {
                List<KeyValuePair<string, string>> configWriteResponse = new List<KeyValuePair<string, string>>();
                configWriteResponse.Add(new KeyValuePair<string, string>("Response Status", configWriteResStatus.ToString()));
                // Codes without a listed description, such as "6", map to "UNKNOWN". Only "2"
                // means the write succeeded.
                switch (configWriteResStatus)
                {
                    case ("1"): configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "Failed, unknown error")); break;
                    case ("2"): configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "Successful")); break;
                    case ("3"): configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "Error, one or more of parameters has invalid ID")); break;
                    case ("4"): configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "Error, one or more of parameters was not updated")); break;
                    case ("5"): configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "Message rejected, wrong message format")); break;
                    case ("9"): configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "Message rejected, cannot be executed")); break;
                    default: configWriteResponse.Add(new KeyValuePair<string, string>("Response Status Description", "UNKNOWN")); break;
                }
                // The configuration-write result goes through the same callback as device
                // notifications, using the fixed ConfigurationWrite id.
                _clientCallback(CommandId.ConfigurationWrite, configWriteResponse, null, false);
            }
        }
        /// <summary>
        /// Requests a group/index pair for each DFS parameter in one ConfigurationRead. The
        /// response lists one status entry, then a group/index/data triple for each requested
        /// parameter.
        /// </summary>
        private void GetConfiguration(DeviceConfiguration config, List<DFSParameter> dfsParameters)
        {
            List<CommandId> commands = new List<CommandId>();
            commands.Add(CommandId.ConfigurationRead);

            Dictionary<int, List<ValueParameter>> valuesOfValueParameters_REQ = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> groupValues = new List<ValueParameter>();
            // Request fields alternate group, index, group, index, so each pair stays next to its
            // partner.
            foreach (DFSParameter dfsParameter in dfsParameters)
            {
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadREQGroupNumber, Value = dfsParameter.Group });
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadREQIndexNumber, Value = dfsParameter.Index });
            }
            valuesOfValueParameters_REQ.Add(0, groupValues);

            {
                Dictionary<int, List<ValueParameter>> valuesOfValueParameters_RES = new Dictionary<int, List<ValueParameter>>();
                groupValues = new List<ValueParameter>();
                // The status comes first, then the triples in request order. The reading loop
                // relies on the data entries following that order.
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESStatus });
                foreach (DFSParameter dfsParameter in dfsParameters)
                {
                    groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESGroupNumber });
                    groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESIndexNumber });
                    groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESData });
                }
                valuesOfValueParameters_RES.Add(0, groupValues);

                Execute(commands, valuesOfValueParameters_REQ, null, valuesOfValueParameters_RES);

                int index;
                {
                    index = 0;
                    // Only data entries are used. The status and the echoed group and index values
                    // are skipped.
                    foreach (ValueParameter parameter in valuesOfValueParameters_RES[0])
                    {
                        switch (parameter.ParameterId)
                        {
                            case (ParameterId.ConfigurationReadRESData):
                                // The nth data entry goes to config.Properties[n] through its
                                // Setter delegate. This assumes Properties is ordered like
                                // dfsParameters, and it throws if there are fewer properties than
                                // data entries.
                                config.Properties[index++].Setter.DynamicInvoke(config, parameter.Value);
                                break;
                            case (ParameterId.ConfigurationReadRESGroupNumber):
                                break;
                            case (ParameterId.ConfigurationReadRESIndexNumber):
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads one group/index setting and returns the whole response group as it comes back,
        /// without assigning anything to a configuration.
        /// </summary>
        public List<ValueParameter> GetConfiguration(string dfsGroup, string dfsIndex)
        {
            List<CommandId> commands = new List<CommandId>();
            commands.Add(CommandId.ConfigurationRead);

            Dictionary<int, List<ValueParameter>> valuesOfValueParameters_REQ = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> groupValues = new List<ValueParameter>();
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadREQGroupNumber, Value = dfsGroup });
            groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadREQIndexNumber, Value = dfsIndex });
            valuesOfValueParameters_REQ.Add(0, groupValues);

            {
                Dictionary<int, List<ValueParameter>> valuesOfValueParameters_RES = new Dictionary<int, List<ValueParameter>>();
                groupValues = new List<ValueParameter>();
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESStatus });
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESGroupNumber });
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESIndexNumber });
                groupValues.Add(new ValueParameter() { ParameterId = ParameterId.ConfigurationReadRESData });
                valuesOfValueParameters_RES.Add(0, groupValues);

                Execute(commands, valuesOfValueParameters_REQ, null, valuesOfValueParameters_RES);

                // The caller gets four entries in fixed order: status, group number, index number
                // and data.
                return valuesOfValueParameters_RES[0];
            }
        }
        #endregion
    }
}
