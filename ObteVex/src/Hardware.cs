/*
 * Wraps a payment-device plug-in object, reached through IxlaLor.DeviceAssembly, behind blocking
 * calls and callback-style calls. Connect picks an INI file from the request or its DLL class and
 * fills the connection fields the caller left unset. It then replaces the plug-in wrapper and
 * connects; the wrapper and INI stay in DeviceInterface and Ini for later calls. Transaction,
 * configure and download calls give the plug-in a ValueAwaiter setter and block up to five seconds
 * for its reply; overloads taking a callback run the same path on Task.Run. Until Connect
 * succeeds, or after Disconnect or Dispose, device calls report a not-connected error or do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TalsaNex;
using NorlaZa;

namespace ObteVex
{
	/// <summary>
	/// Shared state has three parts. DeviceInterface is the single live plug-in wrapper: Connect
	/// replaces it, and Disconnect and Dispose drop it. Ini is the INI file found by the last
	/// Connect and feeds GetDeviceCapabilities. ProcessingTransaction is true only while a
	/// transaction call waits for the plug-in's reply, and it gates cancel and skip-entry requests.
	/// </summary>
	public class Hardware : IHardware, IPlatformSpecific, IDisposable
	{
        #region Constants

        /// <summary>
        /// Default service URLs, used until DeviceInitialize or the TransUrl and StatsUrl setters
        /// replace them; Connect and every transaction hand the current values to the plug-in.
        /// </summary>
        private const string TRANS_URL = "https://trans.taldeto.com";
        private const string STATS_URL = "https://stats.taldeto.com";
        /// <summary>
        /// Error texts that end up in reply descriptions; ERROR_UNKNOWN_CONNECTION_TYPE is a format
        /// string whose {0} receives the connection type and {1} the INI path.
        /// </summary>
        private const string ERROR_NOT_CONNECTED = "The device does not appear to be connected";
        private const string ERROR_REPLY_TIMEOUT = "Timeout waiting for the reply";
        private const string ERROR_DLLCLASS_EMPTY = "DLLclass cannot be empty";
        private const string ERROR_DEVICE_MAKE_NOT_FOUND = "No device make found in INI file";
        private const string ERROR_MISSING_VPN_USERNAME = "VPN UserName must be specified";
        private const string ERROR_UNKNOWN_CONNECTION_TYPE = "Unrecognized value of \"{0}\" for \"connectiontype=\" in [Device] section of {1}";
        private const string ERROR_NOTHING_TO_DISCONNECT = "Nothing to disconnect";
        private const string ERROR_NO_TXN_TO_CANCEL = "There are no active transaction to cancel";
        private const string ERROR_NO_ENTRY_TO_SKIP = "There are no active transaction and no entry to skip";
        private const string ERROR_SKIPPING_NOT_SUPPORTED = "Skipping entry is not supported";
        private const string ERROR_PASSTHROUGH_NULL_REPLY = "Passthrough command returned null response";
        /// <summary>
        /// Upper bounds in milliseconds for the blocking wrappers; if the plug-in has not reported
        /// through the awaiter within 5000 ms, the wrapper returns an Error reply with code 2 and
        /// ERROR_REPLY_TIMEOUT instead.
        /// </summary>
        private const int TRANSACTION_REPLY_TIMEOUT = 5000; // ms
        private const int KEYED_TXN_REPLY_TIMEOUT = 5000; // ms
        private const int CONFIGURE_REPLY_TIMEOUT = 5000; // ms
        private const int DOWNLOAD_REPLY_TIMEOUT = 5000; // ms

        #endregion
        
        /// <summary>
        /// When true, configs, requests, replies, passthrough text and download bytes are written
        /// through LoggingCallback; these public fields back Debug, TransUrl and StatsUrl.
        /// </summary>
        public bool debug = false;
        public string transURL = TRANS_URL;
        public string statsURL = STATS_URL;

        public bool Debug
        {
            get { return this.debug; }
            set { this.debug = value; }
        }
        
        public string TransUrl
        {
            get { return this.transURL; }
            set { this.transURL = value; }
        }

        public string StatsUrl
        {
            get { return this.statsURL; }
            set { this.statsURL = value; }
        }

        /// <summary>
        /// Set by the five-argument DeviceInitialize overload, which rewrites both proxy fields
        /// together.
        /// </summary>
        public IWebProxy Proxy;
        public IWebProxy WebProxy
        {
            get { return this.Proxy; }
            set { this.Proxy = value; }
        }

        public bool UsePreconfigProxy;
        public bool UsePreConfigProxy
        {
            get { return this.UsePreconfigProxy; }
            set { this.UsePreconfigProxy = value; }
        }

        // optional asynchronous program event notifiers
        // (automatically forwarded to actual plug-in object if supported)
        public event BinCountEventHandler BinCountObtained
        {
            // Subscription goes straight to the current plug-in when it implements
            // ITaldeToDeviceAsync. Before Connect, DeviceInterface is null, the type test fails
            // and the handler is dropped silently. A handler stays with the wrapper it was added
            // to when Connect or Disconnect replaces that wrapper.
            add
            {
                if (this.DeviceInterface is ITaldeToDeviceAsync deviceAsync)
                {
                    deviceAsync.BinCountObtained += value;
                }
            }
            remove
            {
                if (this.DeviceInterface is ITaldeToDeviceAsync deviceAsync)
                {
                    deviceAsync.BinCountObtained -= value;
                }
            }
        }

        // optional DLL-specific wrapper events (forwarded to actual plug-in object if supported)
        public Func<Task> DoEvents { get; set; }
        /// <summary>
        /// These helper delegates, except InvokerAsync, are copied onto the plug-in by
        /// InitializeDeviceInterface, so they have to be set before Connect to reach it.
        /// </summary>
        public Func<Action, Task> Invoker { get; set; }
        public Func<Func<Task>, Task> InvokerAsync { get; set; }
        public Func<string, ITaldeToDeviceAsync, Task> Initializer { get; set; }
        public ICommManager CommManager { get; set; }
        /// <summary>
        /// Receives every log line from WriteLog; when null, log output is discarded.
        /// </summary>
        private Action<string> LoggingCallback { get; set; }

        /// <summary>
        /// INI file opened by the last Connect, or null when no file was found. Dispose clears it
        /// but Disconnect does not, so GetDeviceCapabilities still reports from it after a
        /// disconnect.
        /// </summary>
        private IniFile Ini { get; set; }
        private Logger Log { get; set; }
        private ITaldeToDevice DeviceInterface { get; set; }
        /// <summary>
        /// Set only inside the transaction internals while they wait for the plug-in;
        /// TransactionCancel, DeviceSkipEntry and DeviceIsWaitingForEntry refuse to act while it is
        /// false.
        /// </summary>
        private bool ProcessingTransaction { get; set; }


		public Hardware()
		{
		}


        /// <summary>
        /// Disposes the wrapper if it is IDisposable and ignores any exception from that, so the
        /// fields below are still cleared. Afterwards the device calls behave as before the first
        /// Connect.
        /// </summary>
        public void Dispose()
        {
            // free up the device wrapper
            if (this.DeviceInterface is IDisposable)
            {
                try
                { ((IDisposable)this.DeviceInterface).Dispose(); }
                catch { }
            }

            this.DeviceInterface = null;
            this.Ini = null;
            this.Log = null;
        }

        // initialize connection settings based on INI file and optional overrides
        public void DeviceInitialize(string statsUrl, string transUrl, Action<string> loggingCallback)
        {
            // A null URL keeps the current value, so DeviceInitialize(null, null, null) only
            // replaces the logging callback, here with null; this overload leaves both proxy
            // fields untouched.
            if (statsUrl != null)
                this.StatsUrl = statsUrl;
            if (transUrl != null)
                this.TransUrl = transUrl;
            this.LoggingCallback = loggingCallback;
        }

        // initialize connection settings based on INI file and optional overrides
        public void DeviceInitialize(string statsUrl, string transUrl, Action<string> loggingCallback, bool usePreconfigProxy = false, IWebProxy proxy = null)
        {
            // Unlike the three-argument overload, this one always rewrites both proxy fields, so
            // omitting them resets UsePreConfigProxy to false and WebProxy to null. A call with
            // exactly three arguments binds to the other overload, because C# prefers the
            // candidate that needs no default values.
            if (statsUrl != null)
                this.StatsUrl = statsUrl;
            if (transUrl != null)
                this.TransUrl = transUrl;
            
            this.LoggingCallback = loggingCallback;
            this.UsePreConfigProxy = usePreconfigProxy;
            this.WebProxy = proxy;
        }

        // asynchronous wrapper for ITaldeToDevice DeviceConnect()
        public DeviceConnectReply Connect(DeviceConnectRequest req)
        {
		    // The steps run in a fixed order: choose the DLL class, locate and open the INI,
		    // derive the make and fill autodetect. Then check the VPN fields, decide the
		    // connection type, fill its parameters, and only after that replace the plug-in
		    // wrapper. Each failed check returns an error reply before the previous wrapper is
		    // touched, but Ini has already been replaced by then. The request object is modified
		    // in place throughout.
		    try
            {
                string selectedDevice = IxlaLor.DeviceAssembly.SelectedDeviceName;
                // A request without a DLL class reuses the device chosen previously through
                // IxlaLor, and the request is updated with it.
                if (string.IsNullOrWhiteSpace(req.DLLclass) && !string.IsNullOrWhiteSpace(selectedDevice))
			    {
                    req.DLLclass = selectedDevice;
                }
                var dllclass = req.DLLclass;
			    if (string.IsNullOrWhiteSpace(dllclass))
                {
				    return ConnectReply.Error(ERROR_DLLCLASS_EMPTY, null, null);
			    }

                // With no configfile the name comes from the make, e.g. "Verifone Mx915" gives
                // "<base directory>\Verifone.ini"; "RalteRen" is the one class mapped to a
                // fixed name.
                var iniFileName = GetIniFileName(req, dllclass);

                // A missing file is not an error at this point: ini stays null and later lookups
                // fall back to their built-in defaults. The exception is a make that must come
                // from a configfile, which then comes back empty.
                var ini = (!string.IsNullOrWhiteSpace(iniFileName) && File.Exists(iniFileName)) ? new IniFile(iniFileName) : null;
                this.Ini = ini;
                var deviceMake = GetDeviceMake(req, dllclass, ini);

			    // With a configfile set and the file missing, or lacking make= under [Device], the
			    // make is empty and Connect stops with the INI path appended to the message.
			    if (string.IsNullOrWhiteSpace(deviceMake))
                {
				    return ConnectReply.Error(string.Format("{0} {1}", ERROR_DEVICE_MAKE_NOT_FOUND, iniFileName), deviceMake, null);
			    }
                // Only an empty-string connectiontype triggers the [Device] AutoDetect lookup; a
                // null one skips it, and the per-type setters fill autodetect later if it is still
                // blank.
                if (req.connectiontype == "" && string.IsNullOrWhiteSpace(req.autodetect))
                {
                    req.autodetect = ini != null ? ini.GetProfileString("[Device]", "AutoDetect", "") : "";
                }

			    // A VPN id requires a user name; GetConnectionType also forces a TCP-family
			    // connection type whenever a VPN id is present.
			    if (!string.IsNullOrWhiteSpace(req.vpn_id) && string.IsNullOrWhiteSpace(req.vpn_username))
                {
				    return ConnectReply.Error(ERROR_MISSING_VPN_USERNAME, deviceMake, null);
			    }

                // determine connection type
                req.connectiontype = GetConnectionType(req, ini);
                // An unsupported type such as "Bluetooth" makes TrySetConnectionParameters return
                // false, and the error names both that type and the INI path.
                if (!TrySetConnectionParameters(req, ini))
                {
                    return ConnectReply.Error(string.Format(ERROR_UNKNOWN_CONNECTION_TYPE, req.connectiontype, iniFileName), deviceMake, null);
                }

                // (perhaps) instantiate the device interface
                try
                {
                    // Exceptions from creating the wrapper become error replies. For a
                    // TargetInvocationException the inner exception's message is used when there
                    // is one, because the outer message only reports the invocation.
                    InitializeDeviceInterface(dllclass);
                }
                catch (System.Reflection.TargetInvocationException tx)
                {
                    return ConnectReply.Error(tx.InnerException != null ? tx.InnerException.Message : tx.Message, deviceMake, null);
                }
                catch (Exception ex)
                {
                    return ConnectReply.Error(ex.Message, deviceMake, null);
                }

                // set image locations and connect
                this.DeviceInterface.DeviceInitialize(StatsUrl, TransUrl, GetDataLists(ini), WriteLog, false, null);
				// Before connecting, the plug-in receives the current URLs, the AID and brand
				// lists from the INI (empty when there is none) and WriteLog as its logger; the
				// connect reply is returned unchanged.
				return this.DeviceInterface.DeviceConnect(req);
		    }
		    catch (Exception)
            {
			    throw;
		    }
        }
        /// <summary>
        /// Returns a path even when no file exists there. An explicit configfile wins; otherwise
        /// the name is the make plus ".ini", or "RalteRen.ini" when the class is "RalteRen" in any
        /// letter case.
        /// </summary>
        private static string GetIniFileName(DeviceConnectRequest request, string dllClass)
        {
            var iniFileName = request.configfile;

            if (string.IsNullOrWhiteSpace(iniFileName))
            {   // Use default config file name based on DLL class
                var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                iniFileName = Path.Combine(
                    baseDirectory,
                    dllClass.Equals("RalteRen", StringComparison.OrdinalIgnoreCase) 
                        ? "RalteRen.ini" 
                        : GetDeviceMakeFromDllClass(dllClass) + ".ini"
                );
            }

            // Use config filename as is if it contains "/" or "\" or ":" otherwise assume it is in the main executable path
            if (!iniFileName.Contains("/") && !iniFileName.Contains("\\") && !iniFileName.Contains(":"))
            {
                // A bare name such as "dev.ini" is placed under the application base directory. A
                // name containing a slash, backslash or colon, such as "cfg/dev.ini", is kept as
                // given. The default name built above already contains a separator, so it is not
                // combined again.
                iniFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, iniFileName);
            }
            return iniFileName;
        }

        /// <summary>
        /// With a configfile, the make must come from make= under [Device] in that file and is
        /// empty when the file was not found; without one, it is the first word of the DLL class.
        /// </summary>
        private static string GetDeviceMake(DeviceConnectRequest request, string dllClass, IniFile ini)
        {
            return 
                !string.IsNullOrWhiteSpace(request.configfile) 
            ? (ini != null ? ini.GetProfileString("[Device]", "make", "") : "")
            : GetDeviceMakeFromDllClass(dllClass);
        }

        /// <summary>
        /// Example: "ABC X1" gives "ABC", and "ABC X1 Pro" also gives "ABC" because only the first
        /// space counts; a class with no space, such as "ABC", is returned whole.
        /// </summary>
        private static string GetDeviceMakeFromDllClass(string dllClass)
        {
            // strip off model in "<make> <model>" dllclass
            var spaceIndex = dllClass.IndexOf(' ');
            if (spaceIndex != -1)
            {
                return dllClass.Substring(0, spaceIndex);
            }
            return dllClass;
        }

        /// <summary>
        /// A VPN id overrides any non-TCP choice: with vpn_id set and connectiontype "Serial" or
        /// blank, the result is "TCPIP", while "TCP/IP", "TCPIP" and "UDP" in any case pass
        /// through. Without a VPN id, a blank type is read from ConnectionType under [Device],
        /// defaulting to "Serial", and is also written back into the request.
        /// </summary>
        private static string GetConnectionType(DeviceConnectRequest request, IniFile ini)
        {
            string connectionType = request.connectiontype;
            bool usingTcpIp = !string.IsNullOrWhiteSpace(request.vpn_id);
            if (usingTcpIp && (string.IsNullOrWhiteSpace(connectionType) || (
                   !connectionType.Equals("TCPIP", StringComparison.OrdinalIgnoreCase)
                && !connectionType.Equals("TCP/IP", StringComparison.OrdinalIgnoreCase)
                && !connectionType.Equals("UDP", StringComparison.OrdinalIgnoreCase)
                )))
            {
                return "TCPIP";
            }

            return !string.IsNullOrWhiteSpace(connectionType)
                ? connectionType
                /* Get from ini file if not already specified in request */
                : request.connectiontype = ini != null ? ini.GetProfileString("[Device]", "ConnectionType", "Serial") : "Serial";
        }
        
        /// <summary>
        /// Stores the class as the selected device before Instance is read, and Connect picks that
        /// name up again when a later request has an empty DLL class. The previous wrapper is
        /// disposed first with its exceptions ignored. An exception from Instance propagates to
        /// Connect, which turns it into an error reply.
        /// </summary>
        private void InitializeDeviceInterface(string dllClass)
        {
            // use the chosen device type from across all search paths
            IxlaLor.DeviceAssembly.SelectedDeviceName = dllClass;

            // free up the device wrapper
            if (this.DeviceInterface is IDisposable disposable)
            {
                try
                { disposable.Dispose(); }
                catch { }
            }

            // instantiate the wrapper for the device
            DeviceInterface = IxlaLor.DeviceAssembly.Instance;

            // configure optional platform-dependent helper delegates
            if (this.DeviceInterface is IPlatformSpecific platformSpecific)
            {
                // Copied once per new wrapper, so values assigned on this object after Connect do
                // not reach the plug-in until the next Connect.
                platformSpecific.DoEvents = this.DoEvents;
                platformSpecific.Invoker = this.Invoker;
                platformSpecific.Initializer = this.Initializer;
                platformSpecific.CommManager = this.CommManager;
            }
        }

        /// <summary>
        /// With no INI, the plug-in still receives non-null, empty lists and an empty dictionary.
        /// Otherwise the AIDs come from the DebitAID and DualAID sections under key AID, and the
        /// RID-to-brand map from the Brand section.
        /// </summary>
        private static DeviceDataLists GetDataLists(IniFile ini)
        {
            if (ini == null)
            {
                return new DeviceDataLists
                {
                    DebitAID = new List<string>(),
                    DualAID = new List<string>(),
                    RIDsBrand = new Dictionary<string, string>()
                };
            }

            return new DeviceDataLists
            {
                DebitAID = ini.GetEnumeration("DebitAID", "AID").ToList(),
                DualAID = ini.GetEnumeration("DualAID", "AID").ToList(),
                RIDsBrand = ini.GetDictionary("Brand", "RID", "Brand")
            };
        }

        private static bool TrySetConnectionParameters(DeviceConnectRequest request, IniFile ini)
        {
            // Matching ignores case, and "tcpip" and "tcp/ip" share one setter; any other value
            // returns false, which Connect reports as unrecognized.
            switch (request.connectiontype.ToLower())
            {
                case "serial":
                    SetSerialConnectionParams(request, ini);
                    break;
                case "usb":
                    SetUsbConnectionParams(request, ini);
                    break;
                case "udp":
                    SetUdpConnectionParams(request, ini);
                    break;
                case "tcpip":
                case "tcp/ip":
                    SetTcpIpConnectionParams(request, ini);
                    break;
                case "headsetjack":
                    SetHeadsetJackConnectionParams(request, ini);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A field keeps any value the caller set; only a blank string, or a number of zero or
        /// less, is filled. The value comes from [Serial] in the INI when there is one, else from
        /// the built-in default. The defaults are COM9, 115200 baud, 8 data bits, 1 stop bit,
        /// parity None, flow control None and autodetect "no".
        /// </summary>
        private static void SetSerialConnectionParams(DeviceConnectRequest request, IniFile ini)
        {
            if (string.IsNullOrWhiteSpace(request.commport))
            {
                request.commport = ini != null ? ini.GetProfileString("[Serial]", "Port", "COM9") : "COM9";
            }
            if (request.baudrate <= 0)
            {
                request.baudrate = ini?.GetProfileInt("[Serial]", "BaudRate", 115200) ?? 115200;
            }
            if (request.databits <= 0)
            {
                request.databits = ini?.GetProfileInt("[Serial]", "DataBits", 8) ?? 8;
            }
            if (request.stopbits <= 0)
            {
                request.stopbits = ini?.GetProfileInt("[Serial]", "StopBits", 1) ?? 1;
            }
            if (string.IsNullOrWhiteSpace(request.parity))
            {
                request.parity = ini != null ? ini.GetProfileString("[Serial]", "Parity", "None") : "None";
            }
            if (string.IsNullOrWhiteSpace(request.flowcontrol))
            {
                request.flowcontrol = ini != null ? ini.GetProfileString("[Serial]", "FlowControl", "None") : "None";
            }
            if (string.IsNullOrWhiteSpace(request.autodetect))
            {
                request.autodetect = ini != null ? ini.GetProfileString("[Serial]", "AutoDetect", "no") : "no";
            }
        }

        private static void SetUsbConnectionParams(DeviceConnectRequest request, IniFile ini)
        {
            // Blank USB vendor and product ids are read from VendorID and ProductID under [USB],
            // with an empty string as the fallback.
            if (string.IsNullOrWhiteSpace(request.vendorid))
            {
                request.vendorid = ini != null ? ini.GetProfileString("[USB]", "VendorID", "") : "";
            }
            if (string.IsNullOrWhiteSpace(request.productid))
            {
                request.productid = ini != null ? ini.GetProfileString("[USB]", "ProductID", "") : "";
            }
            if (string.IsNullOrWhiteSpace(request.ip))
            {
                request.vendorid = ini != null ? ini.GetProfileString("[USB]", "Identity", "") : "";
            }
        }

        /// <summary>
        /// The port is filled only when it is exactly 0, from PORT under [UDP] with 8400 as the
        /// default. IP and MAC come from a section named after connectiontype as written, so "udp"
        /// reads "[udp]", while port and autodetect always read "[UDP]".
        /// </summary>
        private static void SetUdpConnectionParams(DeviceConnectRequest request, IniFile ini)
        {
            if (request.port == 0)
            {
                request.port = ini?.GetProfileInt("[UDP]", "PORT", 8400) ?? 8400;
            }
            var section = $"[{request.connectiontype}]";
            if (string.IsNullOrWhiteSpace(request.ip))
            {
                request.ip = ini != null ? ini.GetProfileString(section, "IP", "") : "";
            }
            if (string.IsNullOrWhiteSpace(request.mac_address))
            {
                request.mac_address = ini != null ? ini.GetProfileString(section, "MAC", "") : "";
            }
            if (string.IsNullOrWhiteSpace(request.autodetect))
            {
                request.autodetect = ini != null ? ini.GetProfileString("[UDP]", "AutoDetect", "no") : "";
            }
        }

        /// <summary>
        /// Every key comes from a section built from connectiontype as written, so "TCP/IP" reads
        /// "[TCP/IP]" and "TCPIP" reads "[TCPIP]". A port of zero or less is filled from PORT,
        /// defaulting to 0. ssl is set only when null: it becomes true only for SSL=1 and false
        /// when the key or the INI is missing, since a null int compared with 1 is false.
        /// </summary>
        private static void SetTcpIpConnectionParams(DeviceConnectRequest request, IniFile ini)
        {
            var section = "[" + request.connectiontype + "]";
            if (string.IsNullOrWhiteSpace(request.ip))
            {
                request.ip = ini != null ? ini.GetProfileString(section, "IP", "") : "";
            }
            if (request.port <= 0)
            {
                request.port = ini?.GetProfileInt(section, "PORT", 0) ?? 0;
            }
            if (request.ssl == null)
            {
                request.ssl = ini?.GetProfileInt(section, "SSL", 0) == 1;
            }
            if (string.IsNullOrWhiteSpace(request.mac_address))
            {
                request.mac_address = ini != null ? ini.GetProfileString(section, "MAC", "") : "";
            }
            if (string.IsNullOrWhiteSpace(request.autodetect))
            {
                request.autodetect = ini != null ? ini.GetProfileString(section, "AutoDetect", "no") : "no";
            }
        }

        /// <summary>
        /// A blank profile gets the Profile value under [HeadsetJack] or the fixed default string
        /// shown, and a blank autodetect defaults to "no".
        /// </summary>
        private static void SetHeadsetJackConnectionParams(DeviceConnectRequest request, IniFile ini)
        {
            if (string.IsNullOrWhiteSpace(request.profile))
            {
                request.profile = ini != null
                    ? ini.GetProfileString("[HeadsetJack]", "Profile", "<outDir=1,outF=48000,outWT=N,baud=9600,inF=48000,level=L1>")
                    : "<outDir=1,outF=48000,outWT=N,baud=9600,inF=48000,level=L1>";
            }
            if (string.IsNullOrWhiteSpace(request.autodetect))
            {
                request.autodetect = ini != null ? ini.GetProfileString("[HeadsetJack]", "AutoDetect", "no") : "no";
            }
        }

        // instantiate and call DeviceDisconnect()
        public DeviceDisconnectReply Disconnect()
        {
            // The finally disposes and clears the wrapper whatever the outcome, so even after a
            // failed disconnect a new Connect is needed before device calls work again. With no
            // wrapper, the reply is an Error with code 2 and ERROR_NOTHING_TO_DISCONNECT.
            try
            {   // call the disconnect function of the device interface if chosen
                return this.DeviceInterface != null
                    ? this.DeviceInterface.DeviceDisconnect()
                    : new DeviceDisconnectReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = ERROR_NOTHING_TO_DISCONNECT
                    };
            }
            catch (Exception ex)
            {
                return new DeviceDisconnectReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.Message
                };
            }
            finally
            {
                // free up the device wrapper
                if (this.DeviceInterface is IDisposable disposable)
                {
                    try
                    { disposable.Dispose(); }
                    catch { }
                }
                this.DeviceInterface = null;
            }
        }

        // read device capabilities (payment methods/entry methods/features this hardware supports)
        public DeviceCapabilitiesReply GetDeviceCapabilities()
        {
            // Starts as a success reply, and each flag below is the INI value when present and
            // parsable, otherwise the third argument. Ini comes from the last Connect, so before
            // any Connect every flag is its default, for example _credit AlwaysOn and _debit
            // NotSupported.
            DeviceCapabilitiesReply reply = new DeviceCapabilitiesReply
            {
                response = "Success",
                responsecode = "0",
                description = "OK"
            };
            // define capabilities per INI file
            reply.capabilities._credit			= GetIniOptionState("PaymentTypes", "Credit", OptionState.AlwaysOn);
            reply.capabilities._debit 			= GetIniOptionState("PaymentTypes", "Debit", OptionState.NotSupported);
            reply.capabilities._gift	 		= GetIniOptionState("PaymentTypes", "Gift", OptionState.NotSupported);
            reply.capabilities._loyalty 		= GetIniOptionState("PaymentTypes", "Loyalty", OptionState.NotSupported);
            reply.capabilities._checks	 		= GetIniOptionState("PaymentTypes", "Checks", OptionState.Enabled);

            reply.capabilities._keyed			= GetIniOptionState("EntryTypes", "Keyed", OptionState.NotSupported);
            reply.capabilities._swiped			= GetIniOptionState("EntryTypes", "Swiped", OptionState.Enabled);
            reply.capabilities._emv 			= GetIniOptionState("EntryTypes", "EMV", OptionState.NotSupported);
            reply.capabilities._PIN	 			= GetIniOptionState("EntryTypes", "PIN", OptionState.NotSupported);
            reply.capabilities._contactlessmsr 	= GetIniOptionState("EntryTypes", "ContactlessMSR", OptionState.NotSupported);
            reply.capabilities._contactlessemv 	= GetIniOptionState("EntryTypes", "ContactlessEMV", OptionState.NotSupported);

            reply.capabilities._surcharge 		= GetIniOptionState("TransactionFlow", "Surcharge", OptionState.NotSupported);
            reply.capabilities._tip 			= GetIniOptionState("TransactionFlow", "Tip", OptionState.Enabled);
            reply.capabilities._cashback 		= GetIniOptionState("TransactionFlow", "CashBack", OptionState.NotSupported);
            reply.capabilities._tax 			= GetIniOptionState("TransactionFlow", "Tax", OptionState.Enabled);
            reply.capabilities._signature 		= GetIniOptionState("TransactionFlow", "Signature", OptionState.NotSupported);
            reply.capabilities._receipt 		= GetIniOptionState("TransactionFlow", "Receipt", OptionState.Enabled);
            reply.capabilities._customform 		= GetIniOptionState("TransactionFlow", "CustomForm", OptionState.Enabled);
            reply.capabilities._customprompt	= GetIniOptionState("TransactionFlow", "CustomPrompt", OptionState.Enabled);
            reply.capabilities._customsignature	= GetIniOptionState("TransactionFlow", "CustomSignature", OptionState.Enabled);
            
            // Encryption field will always be "None" if it is missing from INI file
            reply.capabilities._carddata		= this.Ini != null ? this.Ini.GetProfileString("Encryption", "CardData", "None") : "None";
            return reply;
        }
        /// <summary>
        /// Accepts either a number or a member name for the key. For example, "Enabled" or
        /// "enabled" parses by name with case ignored. "2" parses as an integer and is used when
        /// TryConvertToEnum reports success for it. Blank text, an unconvertible number, an unknown
        /// name such as "maybe", or no INI at all yields defaultValue.
        /// </summary>
        private OptionState GetIniOptionState(string section, string key, OptionState defaultValue)
        {
            if (Ini == null)
            {
                return defaultValue;
            }
            var rawStr = Ini.GetProfileString(section, key, ""); // read section value
            if (string.IsNullOrWhiteSpace(rawStr))
            {
                return defaultValue;
            }
            if (int.TryParse(rawStr, out var rawInt)) // value is integer
            {
                if (!rawInt.TryConvertToEnum(out OptionState optionState)) // convert to enum
                {
                    return defaultValue;
                }
                return optionState;
            }
            // value is not an integer
            if (!Enum.TryParse(rawStr, true, out OptionState state)) // convert to enum
            {
                return defaultValue;
            }
            return state;
        }

        #region ProcessKeyedTransaction

        /// <summary>
        /// The cast selects the iiasCallback overload; a bare null would be ambiguous between the
        /// two three-argument overloads, whose last parameters are both delegate types.
        /// </summary>
        public DeviceTransactionReply ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req) => ProcessKeyedTransaction(cfg, req, (Func<string, Dictionary<string, string>>)null);
        /// <summary>
        /// Blocking form. It passes a no-op status callback so the plug-in always receives a
        /// non-null one, and it logs the reply when Debug is on.
        /// </summary>
        public DeviceTransactionReply ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req,
            Func<string, Dictionary<string, string>> iiasCallback)
        {
            var reply = ProcessKeyedTransactionInternal(cfg, req, s => { }, iiasCallback, null);
            if (Debug)
                WriteLogXml(reply);
            return reply;
        }
        /// <summary>
        /// Same blocking form, but with only the BIN lookup callback, so the plug-in's BIN-lookup
        /// overload is chosen.
        /// </summary>
        public DeviceTransactionReply ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req,
            Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            var reply = ProcessKeyedTransactionInternal(cfg, req, s => { }, null, iiasBINLookupCallback);
            if (Debug)
                WriteLogXml(reply);
            return reply;
        }

        /// <summary>
        /// Forwards with both IIAS callbacks null, so the plug-in's plain keyed overload is used.
        /// </summary>
        public void ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> callback, Action<string> statusCallback)
            => ProcessKeyedTransaction(cfg, req, callback, statusCallback, null, null);
        public void ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req,
            Action<DeviceTransactionReply> callback, Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback, Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Fire-and-forget: an exception in the keyed path becomes an error reply passed to
            // the callback.
            Task.Run(() =>
            {
                DeviceTransactionReply reply;
                try
                {
                    // Runs on a thread-pool thread, and callback receives the reply or error on
                    // that same thread; a null callback means the reply is discarded.
                    reply = ProcessKeyedTransactionInternal(cfg, req, statusCallback, iiasCallback, iiasBINLookupCallback);
                    if (Debug)
                        WriteLogXml(reply);
                }
                catch (Exception ex)
                {
                    reply = new DeviceTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = ex.Message
                    };
                }

                callback?.Invoke(reply);
            });
        }

        /// <summary>
        /// The plug-in overload is chosen from the IIAS callbacks. With both null, the plain call
        /// is used; with only iiasCallback, the IIAS form. Whenever iiasBINLookupCallback is set,
        /// the BIN-lookup form is used and iiasCallback is ignored. The plug-in reports through
        /// awaiter.Set, and this method blocks until that happens or KEYED_TXN_REPLY_TIMEOUT
        /// passes.
        /// </summary>
        private DeviceTransactionReply ProcessKeyedTransactionInternal(DeviceKeyedTransactionConfig config, DeviceTransactionRequest request,
            Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback, Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            if (this.DeviceInterface == null)
            {
                return new DeviceTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NOT_CONNECTED
                };
            }

            try
            {
                // Cleared in the finally, so an exception from the plug-in still leaves no
                // transaction marked active; that exception propagates to the caller.
                ProcessingTransaction = true;
                // The URLs and debug flag are pushed again before every transaction, so changes
                // made after Connect take effect here; this keyed path passes true as the fourth
                // argument, where the unkeyed path passes false.
                this.DeviceInterface.DeviceUpdateURLs(Debug, StatsUrl, TransUrl, true, null);
                if (Debug)
                {
                    WriteLogXml(config);
                    WriteLogXml(request);
                }

                using (var awaiter = new ValueAwaiter<DeviceTransactionReply>())
                {
                    if (iiasCallback == null && iiasBINLookupCallback == null)
                    {
                        DeviceInterface.DeviceProcessKeyedTransaction(config, request, awaiter.Set, statusCallback);
                    }
                    else if (iiasBINLookupCallback == null)
                    {
                        DeviceInterface.DeviceProcessKeyedTransaction(config, request, awaiter.Set, statusCallback, iiasCallback);
                    }
                    else // iiasBINLookupCallback != null
                    {
                        DeviceInterface.DeviceProcessKeyedTransaction(config, request, awaiter.Set, statusCallback, iiasBINLookupCallback);
                    }

                    return awaiter.WaitForValue(KEYED_TXN_REPLY_TIMEOUT) ? awaiter.Value : new DeviceTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = ERROR_REPLY_TIMEOUT
                    };
                }
            }
            finally
            {
                ProcessingTransaction = false;
            }
        }
        #endregion

        #region ProcessTransaction

        /// <summary>
        /// One-shot sequence of Connect, a blocking transaction, then Disconnect. If the connect
        /// response is not "Success" in any case, it becomes a transaction error carrying the
        /// connect description, and Disconnect is not called. Exceptions from any step come back as
        /// error replies.
        /// </summary>
        public DeviceTransactionReply ProcessTransaction(DeviceConnectRequest connectReq,
                                                        DeviceTransactionConfig transConfig,
                                                        DeviceTransactionRequest transRequest)
        {
            try
            {
                var connect = Connect(connectReq);
                if (!connect.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                {
                    return new DeviceTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = connect.description
                    };
                }
                var toReturn = ProcessTransaction(transConfig, transRequest);
                Disconnect();
                return toReturn;
            }
            catch (Exception ex)
            {
                return new DeviceTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.Message
                };
            }
        }

        /// <summary>
        /// The cast selects one of the two three-argument overloads, as in ProcessKeyedTransaction.
        /// </summary>
        public DeviceTransactionReply ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req) => ProcessTransaction(cfg, req, (Func<string, Dictionary<string, string>>)null);
        public DeviceTransactionReply ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req,
            Func<string, Dictionary<string, string>> iiasCallback)
        {
            var reply = ProcessTransactionInternal(cfg, req, s => { }, iiasCallback, null);
            if (Debug)
                WriteLogXml(reply);
            return reply;
        }
        public DeviceTransactionReply ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req,
            Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            var reply = ProcessTransactionInternal(cfg, req, s => { }, null, iiasBINLookupCallback);
            if (Debug)
                WriteLogXml(reply);
            return reply;
        }

        /// <summary>
        /// Forwards with both IIAS callbacks null, so the plug-in's plain overload is used.
        /// </summary>
        public void ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> callback, Action<string> statusCallback)
            => ProcessTransaction(cfg, req, callback, statusCallback, null, null);
        public void ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req,
            Action<DeviceTransactionReply> callback, Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback, Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Any exception becomes an error reply, and exceptions thrown by the caller's
            // callback are swallowed.
            Task.Run(() =>
            {
                DeviceTransactionReply reply;
                try
                {
                    // Work runs on a thread-pool thread, and the reply, success or error, reaches
                    // callback on that thread; a null callback discards it.
                    reply = ProcessTransactionInternal(cfg, req, statusCallback, iiasCallback, iiasBINLookupCallback);
                    if (Debug)
                        WriteLogXml(reply);
                }
                catch (Exception ex)
                {
                    reply = new DeviceTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = ex.Message
                    };
                }

                try
                {
                    callback?.Invoke(reply);
                }
                catch { }
            });
        }

        /// <summary>
        /// Mirrors the keyed internal path with the same IIAS overload choice, flag handling and
        /// five-second wait, but calls DeviceProcessTransaction and passes false to
        /// DeviceUpdateURLs.
        /// </summary>
        private DeviceTransactionReply ProcessTransactionInternal(DeviceTransactionConfig config, DeviceTransactionRequest request, Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback, Func<Dictionary<string, string>> iiasBinLookupCallback)
        {
            if (this.DeviceInterface == null)
            {
                return new DeviceTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NOT_CONNECTED
                };
            }

            try
            {   // (re)configure device with current/temporary transaction parameters
                // Cleared in the finally, so a plug-in exception still leaves no transaction
                // marked active.
                ProcessingTransaction = true;
                this.DeviceInterface.DeviceUpdateURLs(Debug, StatsUrl, TransUrl, false, null);
                if (Debug)
                {
                    WriteLogXml(config);
                    WriteLogXml(request);
                }
                // perform transaction
                using (var awaiter = new ValueAwaiter<DeviceTransactionReply>())
                {
                    if (iiasCallback == null && iiasBinLookupCallback == null)
                    {
                        DeviceInterface.DeviceProcessTransaction(config, request, awaiter.Set, statusCallback);
                    }
                    else if (iiasBinLookupCallback == null)
                    {
                        DeviceInterface.DeviceProcessTransaction(config, request, awaiter.Set, statusCallback, iiasCallback);
                    }
                    else // iiasBINLookupCallback != null
                    {
                        DeviceInterface.DeviceProcessTransaction(config, request, awaiter.Set, statusCallback, iiasBinLookupCallback);
                    }

                    return awaiter.WaitForValue(TRANSACTION_REPLY_TIMEOUT) ? awaiter.Value : new DeviceTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = ERROR_REPLY_TIMEOUT
                    };
                }
            }
            finally
            {
                ProcessingTransaction = false;
            }
        }

        // alternate call with reply by reference parameter for COM Interop
        public void ProcessTransactionCOM(DeviceConnectRequest connectReq,
                                            DeviceTransactionConfig transConfig,
                                            DeviceTransactionRequest transRequest,
                                            ref DeviceTransactionReply transReply)
        {
            // A null ref argument gets a fresh reply object so the error paths below have fields
            // to fill; on success the variable is replaced by the reply from ProcessTransaction
            // rather than filled in.
            if (transReply == null)
            {
                transReply = new DeviceTransactionReply();
            }

            try
            {
                // Binds to the three-argument overload: the URLs stay as they are, but the logging
                // callback becomes null, so nothing is logged during or after this call until
                // DeviceInitialize sets one again.
                DeviceInitialize(null, null, null);
                var connect = Connect(connectReq);
                if (!connect.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                {
                    transReply.response = "Error";
                    transReply.responsecode = "2";
                    transReply.description = connect.description;
                    return;
                }
                transReply = ProcessTransaction(transConfig, transRequest);
                Disconnect();
            }
            catch (Exception ex)
            {
                transReply.response = "Error";
                transReply.responsecode = "2";
                transReply.description = ex.Message;
            }
        }
        #endregion

        // wrapper for ITaldeToDevice.DeviceSetDeferredAmount()
        public void DeviceSetDeferredAmount(DeviceDeferredAmountRequest deferredAmount)
        {
            // Without a wrapper, the deferred amount is dropped silently and nothing tells the
            // caller.
            if (this.DeviceInterface == null)
                return;
            this.DeviceInterface.DeviceSetDeferredAmount(deferredAmount);
        }

        // wrapper for ITaldeToDevice.DeviceTransactionCancel()
        public DeviceTransactionCancelReply TransactionCancel()
        {
            // A cancel is forwarded only while a transaction call is waiting on the plug-in. A
            // blocking ProcessTransaction holds its own thread, so the cancel has to come from
            // another thread or arrive while a callback overload is running.
            if (!ProcessingTransaction)
            {
                return new DeviceTransactionCancelReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NO_TXN_TO_CANCEL
                };
            }
            return this.DeviceInterface != null
                ? this.DeviceInterface.DeviceTransactionCancel()
                : new DeviceTransactionCancelReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NOT_CONNECTED
                };
        }

        // synchronous wrapper for ITaldeToDeviceAsync.DeviceSkipEntryAsync()
        public IResult DeviceSkipEntry()
        {
            // Works only during a transaction, and plug-ins without ITaldeToDeviceAsync cannot
            // skip. Otherwise the asynchronous call runs to completion through AsyncTask and its
            // result is returned.
            if (!ProcessingTransaction)
            {
                return Result.Failure(ERROR_NO_ENTRY_TO_SKIP);
            }
            return DeviceInterface is ITaldeToDeviceAsync async
                ? AsyncTask.RunSync(async.DeviceSkipEntryAsync)
                : Result.Failure(ERROR_SKIPPING_NOT_SUPPORTED);
        }

        // synchronous wrapper for ITaldeToDeviceAsync.DeviceIsWaitingForEntry()
        public bool DeviceIsWaitingForEntry()
        {
            // Returns false outside a transaction and for plug-ins without ITaldeToDeviceAsync;
            // otherwise it blocks on the plug-in's asynchronous answer.
            if (!ProcessingTransaction)
            {
                return false;
            }
            return DeviceInterface is ITaldeToDeviceAsync async && AsyncTask.RunSync(async.DeviceIsWaitingForEntry);
        }

        // asynchronous configuration
        public delegate void ConfigureCallback(DeviceDataReply callback);
        /// <summary>
        /// Runs ConfigureInternal on a thread-pool thread and passes the reply, logged when Debug
        /// is on, to responseCallback if one was given; exceptions have already become replies
        /// inside ConfigureInternal.
        /// </summary>
        public void Configure(string xml, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            Task.Run(() =>
            {
                DeviceDataReply reply = ConfigureInternal(xml, statusCallback);
                if (Debug)
                    WriteLogXml(reply);

                responseCallback?.Invoke(reply);
            });
        }

        // synchronous configuration
        public DeviceDataReply Configure(string xml)
        {
            // Blocking form with a no-op status callback, so the plug-in always gets a non-null
            // one.
            var reply = ConfigureInternal(xml, s => { });
            if (Debug)
                WriteLogXml(reply);
            return reply;
        }

        // internal wrapper for ITaldeToDevice DeviceConfigure()
        private DeviceDataReply ConfigureInternal(string xml, Action<string> statusCallback)
        {
            if (this.DeviceInterface == null)
            {   // not allowed if interface has not been instantiated
                return new DeviceDataReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NOT_CONNECTED
                };
            }
            try
            {
                // The XML is logged before the plug-in sees it. DeviceConfigure reports through
                // awaiter.Set, and no report within CONFIGURE_REPLY_TIMEOUT yields the timeout
                // reply. Any exception, including one thrown by the plug-in call, becomes an error
                // reply carrying its message.
                using(var awaiter = new ValueAwaiter<DeviceDataReply>())
                {
                    if (this.Debug)
                        WriteLogXml(xml);

                    DeviceInterface.DeviceConfigure(xml, awaiter.Set, statusCallback);

                    return awaiter.WaitForValue(CONFIGURE_REPLY_TIMEOUT) ? awaiter.Value : new DeviceDataReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = ERROR_REPLY_TIMEOUT
                        };
                }
            }
            catch(Exception ex)
            {
                return new DeviceDataReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.Message
                };
            }
        }
        
        public delegate void ProcessTransactionCallback(DeviceTransactionReply callback);
        
        // asynchronous download
        public void Download(byte[] data, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            // Same pattern as asynchronous Configure: DownloadInternal runs on a thread-pool
            // thread, the reply is logged when Debug is on, and then it goes to responseCallback
            // if one was given.
            Task.Run(() =>
            {
                DeviceDataReply reply = DownloadInternal(data, statusCallback);
                if (Debug)
                    WriteLogXml(reply);

                responseCallback?.Invoke(reply);
            });
        }

        // synchronous download
        public DeviceDataReply Download(byte[] data)
        {
            // Blocking form with a no-op status callback.
            var reply = DownloadInternal(data, s => { });
            if (Debug)
                WriteLogXml(reply);
            return reply;
        }

        // internal wrapper for ITaldeToDevice DeviceDownload()
        private DeviceDataReply DownloadInternal(byte[] data, Action<string> statusCallback)
        {
            if (this.DeviceInterface == null)
            {   // not allowed if interface has not been instantiated
                return new DeviceDataReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NOT_CONNECTED
                };
            }
            try
            {
                using (var awaiter = new ValueAwaiter<DeviceDataReply>())
                {
                    // In debug mode the bytes are logged as one hex string, for example {0x1F,
                    // 0xA0} as "1FA0". The plug-in then has DOWNLOAD_REPLY_TIMEOUT to report
                    // through awaiter.Set.
                    if (Debug)
                        WriteLog(data);

                    DeviceInterface.DeviceDownload(data, awaiter.Set, statusCallback);

                    return awaiter.WaitForValue(DOWNLOAD_REPLY_TIMEOUT) 
                        ? awaiter.Value 
                        : new DeviceDataReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = ERROR_REPLY_TIMEOUT
                        };
                }
            }
            catch (Exception ex)
            {
                return new DeviceDataReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.Message
                };
            }
        }

        #region Synchronous PassThroughCommand

        // passthrough a (probably proprietary) command from the host to the device (ultimately through to the card reader/PIN pad/etc.)
        public string SendPassThroughCommand(string s)
        {
            // With no callback, any data the device sends back has nowhere to go, and only the
            // status text is returned.
            return SendPassThroughCommand(s, null);
        }

        // passthrough a (probably proprietary) command from the host to the device (ultimately through to the card reader/PIN pad/etc.)
        public string SendPassThroughCommand(string s, Action<string> callback)
        {
            // Returns status text, not device data. The result is "Success" when the plug-in
            // reply's response equals "Success" in any case. Otherwise it is "Error: " plus the
            // not-connected text, the null-reply text, the reply description or the exception
            // message. Device data reaches the caller only through callback.
            if (this.DeviceInterface == null)
            {
                return "Error: " + ERROR_NOT_CONNECTED;
            }

            try
            {
                if (Debug)
                    WriteLog(s);

                var result = DeviceInterface.DevicePassThrough(s, callback);
                if (result == null)
                {
                    return "Error: " + ERROR_PASSTHROUGH_NULL_REPLY;
                }
                if (result.response == null || !result.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                {
                    return "Error: " + result.description;
                }
                return "Success";
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }
        
        // this function has been deprecated, all replies are now handled via the optional callback function
        [Obsolete("The method GetPassThroughReply has been deprecated.")]
        public string GetPassThroughReply()
        {    
            // Returns the deprecation notice itself as the value, so existing callers still
            // receive a string.
            return "The method GetPassThroughReply has been deprecated.";
        }
        #endregion

        /// <summary>
        /// Strings are logged unchanged, and other objects go through Converters.Serialize; if
        /// serializing throws, the object's ToString text is logged instead, and null logs
        /// "[null]".
        /// </summary>
        private void WriteLogXml(object xmlObject)
        {
            if (xmlObject == null)
                WriteLog("[null]");
            else
            {
                try
                {
                    WriteLog(xmlObject as string ?? Converters.Serialize(xmlObject).ToString());
                }
                catch
                {
                    WriteLog(xmlObject.ToString());
                }
            }
        }
        /// <summary>
        /// Logs bytes as hex with BitConverter's dashes removed, so {0x0A, 0xFF} gives "0A-FF" and
        /// then "0AFF"; null logs "[null]".
        /// </summary>
        private void WriteLog(byte[] data)
        {
            WriteLog(data != null ? BitConverter.ToString(data).Replace("-", "") : "[null]");
        }
        /// <summary>
        /// Every log path ends here, and while DeviceInitialize has left LoggingCallback null,
        /// messages are dropped.
        /// </summary>
        private void WriteLog(string message)
        {
            LoggingCallback?.Invoke(message);
        }
        
        #region New functions to support CD2.1DEV
        /// <summary>
        /// Forwarded to the plug-in when connected, otherwise an Error reply with code 2 and
        /// ERROR_NOT_CONNECTED; Reboot below follows the same rule.
        /// </summary>
        public DeviceResetReply Reset()
        {
            return this.DeviceInterface != null ? this.DeviceInterface.Reset() : new DeviceResetReply
            {
                response = "Error",
                responsecode = "2",
                description = ERROR_NOT_CONNECTED
            };
        }

        public DeviceRebootReply Reboot()
        {
            return this.DeviceInterface != null ? this.DeviceInterface.Reboot() : new DeviceRebootReply
            {
                response = "Error",
                responsecode = "2",
                description = ERROR_NOT_CONNECTED
            };
        }

        /// <summary>
        /// The form calls return at once and do their work on the thread pool through Invoke. Start
        /// hands callback to the plug-in itself. Update, LineItem and End give it only to Invoke,
        /// so there it receives error replies but no success reply from this class.
        /// </summary>
        public void ProcessFormStart(DeviceFormRequest req, Action<DeviceFormReplyBase> callback)
        {
            Task.Run(() => Invoke("Hardware.ProcessFormStart", () =>
            {
                if (Debug)
                {
                    WriteLogXml(req);
                }

                DeviceInterface.DeviceProcessFormStart(req, callback);
            }, callback));
        }
        public void ProcessFormUpdate(DeviceFormRequest req, Action<DeviceFormReplyBase> callback)
        {
            Task.Run(() => Invoke("Hardware.ProcessFormUpdate", () =>
            {
                if (Debug)
                {
                    WriteLogXml(req);
                }
                DeviceInterface.DeviceProcessFormUpdate(req);
            }, callback));
        }
        public void ProcessFormLineItem(DeviceFormLineItemRequest req, Action<DeviceFormReplyBase> callback)
        {
            Task.Run(() => Invoke("Hardware.ProcessFormLineItem", () =>
            {
                if (Debug)
                {
                    WriteLogXml(req);
                }
                DeviceInterface.DeviceProcessFormLineItem(req);
            }, callback));
        }
        public void ProcessFormEnd(Action<DeviceFormReplyBase> callback)
        {
            Task.Run(() => Invoke("Hardware.DeviceProcessFormEnd", () => DeviceInterface.DeviceProcessFormEnd(), callback));
        }

        /// <summary>
        /// Shared guard for the form calls. A missing wrapper, or an exception thrown by action,
        /// produces an Error reply with code 2. That reply is logged when Debug is on and sent to
        /// replyCallback through SafeInvoke.
        /// </summary>
        private void Invoke(string callerName, Action action, Action<DeviceFormReplyBase> replyCallback)
        {
            if (this.DeviceInterface == null)
            {
                var notConnectedReply = new DeviceFormReplyBase
                {
                    response = "Error",
                    responsecode = "2",
                    description = ERROR_NOT_CONNECTED
                };
                if (Debug)
                {
                    WriteLogXml(notConnectedReply);
                }
                replyCallback.SafeInvoke(notConnectedReply);
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // The exception reply is a DeviceFormReply, passed on typed as DeviceFormReplyBase
                // to match replyCallback.
                var exceptionReply = new DeviceFormReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.Message
                };
                if (Debug)
                {
                    WriteLogXml(exceptionReply);
                }
                replyCallback.SafeInvoke<DeviceFormReplyBase>(exceptionReply);
            }
        }
        /// <summary>
        /// Provides a way to run an asynchronous method synchronously without deadlocking.
        /// </summary>
        private static class AsyncTask
        {
            /// <summary>
            /// Tasks started through this factory run on the default scheduler, the thread pool,
            /// not the caller's current scheduler. Awaits inside func therefore do not resume on a
            /// context that the blocked caller is holding.
            /// </summary>
            private static readonly TaskFactory TaskFactoryInstance = new TaskFactory(
                System.Threading.CancellationToken.None,
                TaskCreationOptions.None,
                TaskContinuationOptions.None,
                TaskScheduler.Default
            );

            /// <summary>
            /// StartNew yields Task&lt;Task&lt;TResult&gt;&gt;, and Unwrap gives the inner task.
            /// GetAwaiter().GetResult() blocks until that task ends and rethrows its exception
            /// directly instead of wrapped in an AggregateException.
            /// </summary>
            public static TResult RunSync<TResult>(Func<Task<TResult>> func)
            {
                return TaskFactoryInstance.StartNew(func).Unwrap().GetAwaiter().GetResult();
            }
        }
        #endregion
    }
}
