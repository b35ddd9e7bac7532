namespace LorviRo
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using NorlaZa;

    using GalvaTix;

    using RaldaRio;
    using RaldaRio.Commands;
    using RaldaRio.Configuration;

    using TalroRia;

    /// <summary>
    /// The main <c>HAL</c> interface provided as a <c>COM</c> object to the clients.
    /// </summary>
    /// <remarks>
    ///     <para>Review the 'TaldeTo_Ingenico_Integration_Guide_v0_17_4' and 'TaldeTo-IntegrationGuide-v06-17'
    ///         documents for more information.</para>
    /// </remarks>
    [SuppressMessage("MSDN Best Practices", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "Reviewed.")]
    public class HALInterface : ITaldeToDevice, IDisposable
    {
        #region Fields: Configuration.

        /// <summary>
        /// The <c>Stats</c> server <c>URL</c>.
        /// </summary>
        private static string _statsURL;

        /// <summary>
        /// The <c>Trans</c> server <c>URL</c>.
        /// </summary>
        private static string _transURL;

        /// <summary>
        /// Specify that the configuration has been created for debugging purpose.
        /// </summary>
        private bool _debug;

        /// <summary>
        /// Flag to force the usage of the preconfigured proxy.
        /// </summary>
        /// <remarks>
        ///     <para>See <see cref="ITaldeToDevice.DeviceInitialize"/> and
        ///         <see cref="ITaldeToDevice.DeviceUpdateURLs"/>.</para>
        /// </remarks>
        private bool _usePreconfiguredWebProxy;

        /// <summary>
        /// The proxy to use when communicating with the 'Stats' server.
        /// </summary>
        /// <remarks>
        ///     <para>See <see cref="ITaldeToDevice.DeviceInitialize"/> and
        ///         <see cref="ITaldeToDevice.DeviceUpdateURLs"/>.</para>
        /// </remarks>
        private IWebProxy _webProxy;

        #endregion
        #region Fields: Command manager.

        /// <summary>
        /// The device command manager.
        /// </summary>
        private CommandManager _cmdMgr;

        #endregion
        #region Fields: Transaction manager.

        /// <summary>
        /// The 'Log Callback' from the client.
        /// </summary>
        private Action<string> _clientLogCallback;

        /// <summary>
        /// Specify the current transaction processing.
        /// </summary>
        /// <remarks>
        ///     <para><see langword="null"/> if no transaction is processing.</para>
        /// </remarks>
        private Transaction Transaction { get; set; }

        /// <summary>
        /// The lock to protect against multi-threaded access to <see cref="Transaction"/>.
        /// </summary>
        private readonly object _transactionLock = new object();

        /// <summary>
        /// The lock to protect against multi-threaded access to <see cref="DeviceProcessTransaction"/>.
        /// </summary>
        private readonly object _deviceProcessTransactionLock = new object();

        #endregion
        #region Fields: Form process manager.

        /// <summary>
        /// Specify the current forms processing.
        /// </summary>
        /// <remarks>
        ///     <para><see langword="null"/> if no forms are being processed or no transaction is processing.</para>
        /// </remarks>
        private FormProcess _formProcess;

        #endregion
        #region Fields: Logger.

        /// <summary>
        /// The log.
        /// </summary>
        private Logger Log { get; set; }

        #endregion
        #region Constructors/Destructor: .ctor().

        /// <summary>
        /// Initializes a new instance of the <see cref="HALInterface"/>.
        /// </summary>
        /// <remarks>
        ///     <para>HAL Interface constructor: Instantiate the <c>COM</c> object with server configuration
        ///         settings Or client uses one of the three 'DeviceUpdateURLs', 'DeviceInitialize' or
        ///         'DeviceTransactionStart' functions to set the server configuration.</para>
        /// </remarks>
        public HALInterface()
        {
            this.Log = new Logger();
            this.WriteLog(message: "HALInterface.HALInterface: HALInterface initialized.");
            this.WriteLog(message: "HALInterface.HALInterface: " + GetComAssemblyVersion());
        }

        /// <summary>
        /// Releases all resources used by this <see cref="HALInterface"/>.
        /// </summary>
        public void Dispose()
        {
            CommandManager cmdMgr = this._cmdMgr;
            if (cmdMgr != null)
            {
                try
                {
                    // Make sure the device is closed.
                    cmdMgr.Dispose();
                }
                catch
                {
                    // Ignore any errors.
                }

                this._cmdMgr = null;
            }

            try
            {
                Logger log = this.Log;
                if (log == null)
                    return;

                this.WriteLog(message: "HALInterface.HALInterface: HALInterface disposed.");

                log.Dispose();
                this.Log = null;
            }
            catch
            {
                // Ignore any error.
            }
        }

        /// <summary>
        /// Get the <c>COM</c> assemblies versions, dates and paths.
        /// </summary>
        /// <returns>The <c>COM</c> assemblies versions, dates and paths.</returns>
        private static string GetComAssemblyVersion()
        {
            try
            {
                string[] showAssemblyNames =
                {
                    "LorviRo", "TalroRia", "GalvaTix",
                    "RaldaRio", "ObteVex", "TalsaNex", "TaldeTo",
                    "POSVPN_Device_Driver", "NorlaZa",
                    "RBA_SDK", "RBA_SDK_CS"
                };

                StringBuilder sb = new StringBuilder(2048);
                sb.AppendLine("Assemblies:");

                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var name = assembly.GetName();
                    string assemblyName = name.Name;
                    if (!showAssemblyNames.All(showAssemblyName => showAssemblyName != assemblyName))
                    {
                        string path = new System.Uri(assembly.CodeBase).LocalPath;
                        sb.AppendLine(
                            $"{assemblyName}; Version: {name.Version}; Date: {File.GetLastWriteTime(path):yyyy-MM-dd HH:mm:ss}; Path: '{path}'.");
                    }
                }

                return sb.ToString();
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Specify whether the trace log information is enabled.
        /// </summary>
        /// <remarks>
        ///     <para>True if the trace log is enabled, false otherwise.</para>
        /// </remarks>
        private bool TraceLogEnabled { get; set; }

        /// <summary>
        /// Write a message in the mainHAL log callback and/or in the regular log file.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="prependTime">Should time be prepended to the message or not.</param>
        private void WriteLog(string message, bool prependTime = true)
        {
            try
            {
                if (Ingenico.IsVS)
                    return;

                if (this.Log != null
                    && Logger.IsEnabled)
                {
                    this.Log.Write(message);
                }
                else if (this._clientLogCallback != null)
                {
                    this._clientLogCallback?.Invoke(prependTime
                        ? $"{DateTime.Now:HH:mm:ss.fff}: {message}"
                        : message);
                }
            }
            catch
            {
                // Ignore any error.
            }
        }
        #endregion
        #region Methods: ITaldeToDevice (Device).

        /// <summary>
        /// This function stores server configurations data and set one flag (such as 'enable debug log').
        /// </summary>
        /// <param name="debug">
        ///     <para>Whether to create one log file or not.</para>
        ///     <para>Expected value <see cref="bool"/>:</para>
        ///     <list type="bullet">
        ///         <item>
        ///             <description><see langword="true"/> - To enable the trace log (automatic logs are enabled
        ///             in debug anyway.</description>
        ///         </item>
        ///         <item>
        ///             <description><see langword="false"/> - Only automatic logs are available.</description>
        ///         </item>
        ///     </list>
        /// </param>
        /// <param name="statsURL">
        ///     <para>The <c>statistics</c> server <c>URL</c>.</para>
        /// </param>
        /// <param name="transURL">
        ///     <para>The <c>transaction</c> server <c>URL</c>.</para>
        /// </param>
        /// <param name="usePreconfiguredWebProxy">Force the component to use the 'webProxy', ignoring the 'devConf.ini'
        ///     if true.</param>
        /// <param name="webProxy">The proxy to use when communicating with the 'statsURL'.</param>
        /// <remarks>
        ///     <para><c>DeviceUpdateURLs</c> function definition:</para>
        ///     <para>This function is called once when client starts.</para>
        ///     <para>This function does not include <c>terminalDetails</c>.</para>
        /// </remarks>
        /// <example>
        ///     <para><c>DeviceUpdateURLs(...)</c> Client function call with no async callback:</para>
        ///     <![CDATA[
        ///         DeviceUpdateURLs(1, statsURL, transURL);
        ///     ]]>
        /// </example>
        public void DeviceUpdateURLs(bool debug,
                                     [In] [MarshalAs(UnmanagedType.BStr)]
                                     string statsURL,
                                     [In] [MarshalAs(UnmanagedType.BStr)]
                                     string transURL,
                                     [In] bool usePreconfiguredWebProxy = false,
                                     [In] [MarshalAs(UnmanagedType.Interface)]
                                     IWebProxy webProxy = null)
        {
            try
            {
                this.WriteLog(message: $"HALInterface.DeviceUpdateURLs: Starting."
                                       + $" debug: {debug};"
                                       + $" statsURL: '{statsURL ?? "[null]"}';"
                                       + $" transURL: '{transURL ?? "[null]"}';"
                                       + $" usePreconfiguredWebProxy: {usePreconfiguredWebProxy};"
                                       + $" webProxy: {(webProxy != null ? webProxy.ToString() : "[null]")}");

                this._debug = debug;

                if (!string.IsNullOrWhiteSpace(statsURL))
                    // Keep latest value if non empty
                    _statsURL = statsURL;

                if (!string.IsNullOrWhiteSpace(transURL))
                    // Keep latest value if non empty
                    _transURL = transURL;

                this._usePreconfiguredWebProxy = usePreconfiguredWebProxy;
                this._webProxy = webProxy;
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceUpdateURLs: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceUpdateURLs: Finished.");
            }
        }

        /// <summary>
        /// This function stores servers configurations and set one flag (such as 'enable debug log')
        /// without connecting to the device.
        /// </summary>
        /// <param name="statsURL">The <c>statistics</c> server <c>URL</c>.</param>
        /// <param name="transURL">The <c>transaction</c> server <c>URL</c>.</param>
        /// <param name="dataLists">The 'RID Lists'.</param>
        /// <param name="logCallback">Specifies a function which is meant to receive a target function to receive log calls.</param>
        /// <param name="usePreconfiguredWebProxy">Force the component to use the 'webProxy', ignoring the 'devConf.ini'
        ///     if true.</param>
        /// <param name="webProxy">The proxy to use when communicating with the 'statsURL'.</param>
        /// <remarks>
        ///     <para>This function does not include <c>terminalDetails</c>, <c>debug</c>.</para>
        /// </remarks>
        public void DeviceInitialize([In] [MarshalAs(UnmanagedType.BStr)]
                                     string statsURL,
                                     [In] [MarshalAs(UnmanagedType.BStr)]
                                     string transURL,
                                     [In] [MarshalAs(UnmanagedType.Interface)]
                                     DeviceDataLists dataLists,
                                     [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                     Action<string> logCallback,
                                     [In] bool usePreconfiguredWebProxy = false,
                                     [In] [MarshalAs(UnmanagedType.Interface)]
                                     IWebProxy webProxy = null)
        {
            try
            {
                this._clientLogCallback = logCallback;

                this._usePreconfiguredWebProxy = usePreconfiguredWebProxy;
                this._webProxy = webProxy;

                this.WriteLog(message: $"HALInterface.DeviceInitialize: Starting."
                                       + $" statsURL: '{statsURL ?? "[null]"}';"
                                       + $" transURL: '{transURL ?? "[null]"}';"
                                       + $" logCallback: {(logCallback != null ? "[present]" : "[null]")};"
                                       + $" usePreconfiguredWebProxy: {usePreconfiguredWebProxy};"
                                       + $" webProxy: {(webProxy != null ? webProxy.ToString() : "[null]")}");

                this.WriteLog(
                    message: $"HALInterface.DeviceInitialize: dataLists: {(dataLists != null ? dataLists.ParseToString() : "[null]")}");

                if (!string.IsNullOrWhiteSpace(statsURL))
                    // Keep latest value if non empty
                    _statsURL = statsURL;

                if (!string.IsNullOrWhiteSpace(transURL))
                    // Keep latest value if non empty
                    _transURL = transURL;

                if (dataLists != null)
                {
                    // Keep latest values if provided
                    Transaction.Initialize(dataLists.DebitAID, dataLists.DualAID, dataLists.RIDsBrand);
                }
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceInitialize: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceInitialize: Finished.");
            }
        }

        /// <summary>
        /// This function tests for the connection to device based upon the <see cref="DeviceConnectRequest"/> supplied.
        /// </summary>
        /// <param name="req">Specifies the connection to the <c>UX100</c> information. See
        ///     <see cref="DeviceConnectRequest"/> description for detail.</param>
        /// <returns>Returns a <see cref="DeviceConnectReply"/> of whether the client was able to connect.</returns>
        /// <remarks>
        ///     <para><c>DeviceConnect(...)</c> function definition:</para>
        ///     <para>This function is used when connecting to device for the first time.</para>
        /// </remarks>
        public DeviceConnectReply DeviceConnect([In] [MarshalAs(UnmanagedType.Interface)]
                                                DeviceConnectRequest req)
        {
            try
            {
                this.WriteLog(message: "HALInterface.DeviceConnect: Starting.");

                this.WriteLog(message: "HALInterface.DeviceConnect: DeviceConnectRequest req:"
                                       + $"{Environment.NewLine}{(req != null ? req.ParsePropsToString() : "[null]")}");

                bool identitySet = this.SetLogIdentity(req);

                DeviceConnectReply reply = new DeviceConnectReply();

                CommandManager cmdMgr = this._cmdMgr;
                if (cmdMgr != null && cmdMgr.Connected)
                {
                    reply.response = "Fail";
                    reply.responsecode = "1";
                    reply.description = "ALREADY CONNECTED";
                    this.WriteLog("HALInterface.DeviceConnect: Return:"
                                  + $"{Environment.NewLine}{reply.ParsePropsToString()}");

                    return reply;
                }

                CommSettings commSettings = null;
                if (req.connectiontype.ToLower() == "serial")
                {
                    // Serial
                    SerialInterface si = new SerialInterface {ComPort = req.commport};
                    if (req.autodetect == "1" || req.autodetect.ToLower() == "yes")
                    {
                        si.AutoDetect = AutoDetect.Yes;
                    }
                    else
                    {
                        si.AutoDetect = AutoDetect.No;
                        si.BaudRate = (BaudRate) req.baudrate;
                        si.DataBits = (DataBits) req.databits;
                        si.StopBits = (StopBits) req.stopbits;
                        req.parity = req.parity.ToLower();
                        if (req.parity == "even")
                        {
                            si.Parity = Parity.Even;
                        }
                        else if (req.parity == "odd")
                        {
                            si.Parity = Parity.Odd;
                        }
                        else
                        {
                            si.Parity = Parity.NoParity;
                        }

                        req.flowcontrol = req.flowcontrol.ToLower();
                        if (req.flowcontrol == "hardware")
                        {
                            si.FlowControl = FlowControl.Hardware;
                        }
                        else if (req.flowcontrol == "xonxoff" || req.flowcontrol == "xon/xoff")
                        {
                            si.FlowControl = FlowControl.XonXoff;
                        }
                        else
                        {
                            si.FlowControl = FlowControl.NoFlow;
                        }
                    }

                    commSettings = si;
                }
                else if (req.connectiontype.ToLower() == "usb")
                {
                    // USB
                    USBInterface ui = new USBInterface
                    {
                        AutoDetect = req.autodetect == "1" || req.autodetect.ToLower() == "yes"
                            ? AutoDetect.Yes
                            : AutoDetect.No,
                        ProductId = Convert.ToUInt16(req.productid, 16),
                        VendorId = Convert.ToUInt16(req.vendorid, 16)
                    };

                    commSettings = ui;
                }
                else
                {
                    // Ip
                    commSettings = new EthernetInterface
                    {
                        IP = req.ip,
                        Port = req.port.ToString(CultureInfo.InvariantCulture)
                    };
                }

                try
                {
                    this._cmdMgr = cmdMgr = new CommandManager(this.WriteLog, Logger.IsEnabled || Ingenico.IsVS);
                    cmdMgr.Connect(commSettings: commSettings, checkRBAVersion: true, identity: req.vpn_id);
                    if (!cmdMgr.Connected)
                    {
                        reply.response = "Fail";
                        reply.responsecode = "1";
                        reply.description = cmdMgr.ConnectedMessage;
                    }
                    else
                    {
                        List<DFSParameter> dfsParams = new List<DFSParameter>();

                        DFS_Forms confForms = new DFS_Forms(cmdMgr.RBAVersion.Version);
                        confForms.Read(cmdMgr);
                        dfsParams.Add(new DFSParameter
                        {
                            Group = confForms.DFSGroup,
                            Index = "0001",
                            Value = "offlinescd.K3Z"
                        });
                        confForms.Update(dfsParams);
                        confForms.Write(cmdMgr);

                        reply.response = "Success";
                        reply.responsecode = "0";
                        if (commSettings is SerialInterface)
                        {
                            reply.description = "Connected on " + ((SerialInterface) commSettings).ComPort;
                        }
                        else if (commSettings is USBInterface)
                        {
                            reply.description = "Connected on USB PID "
                                                + ((USBInterface) commSettings).ProductId.ToString("X2",
                                                    CultureInfo.InvariantCulture) + " VID "
                                                + ((USBInterface) commSettings).VendorId.ToString("X2",
                                                    CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            reply.description = "Connected on " + ((EthernetInterface) commSettings).IP +
                                                ":" + ((EthernetInterface) commSettings).Port;
                        }

                        cmdMgr.EnqueueRequest(new Offline(CommandDirection.Asynchronous));

                        reply.deviceMake = cmdMgr.DeviceCaracteristics["MANUFACTURE"];
                        reply.deviceModel = cmdMgr.DeviceCaracteristics["DEVICE"];

                        this._clientLogCallback?.Invoke(
                            $"{reply.description}: {reply.deviceMake}/{reply.deviceModel}"
                            + $" - serial {cmdMgr.DeviceCaracteristics["MANUFACTURING_SERIAL_NUMBER"]}"
                            + $" - RBA {cmdMgr.DeviceCaracteristics["APPLICATION_VERSION"]}");

                        if (!identitySet)
                        {
                            string identity = cmdMgr.DeviceCaracteristics["MANUFACTURING_SERIAL_NUMBER"];
                            if (string.IsNullOrWhiteSpace(identity))
                            {
                                identity = cmdMgr.DeviceCaracteristics["UNIT_SERIAL_NUMBER"];
                            }

                            if (!string.IsNullOrWhiteSpace(identity))
                            {
                                this.Log.Identity = identity;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    this.WriteLog($"HALInterface.DeviceConnect: Exception:{Environment.NewLine}{e}");
                    reply.response = "Error";
                    reply.responsecode = "2";
                    do
                    {
                        reply.description = $"{reply.description}{e.GetType().Name}\r\n";
                        reply.description = $"{reply.description}{e.Message}\r\n";
                        e = e.InnerException;
                    } while (e != null);

                    this._clientLogCallback?.Invoke(reply.description);
                }

                this.WriteLog("HALInterface.DeviceConnect: Return:"
                              + $"{Environment.NewLine}{reply.ParsePropsToString()}");
                return reply;
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceConnect: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceConnect: Finished.");
            }
        }

        /// <summary>
        /// Specify and set the log identity.
        /// </summary>
        /// <param name="req">The device connection request.</param>
        /// <returns><see langword="true"/> to indicate that the log identity was set, <see langword="false"/> otherwise.
        /// </returns>
        private bool SetLogIdentity(DeviceConnectRequest req)
        {
            if (req == null)
                return false;

            string terminalIdentity = req.vpn_id;
            if (string.IsNullOrEmpty(terminalIdentity))
                return false;

            terminalIdentity = terminalIdentity.Trim();
            if (terminalIdentity.Length == 0)
                return false;

            int indexOfDot = terminalIdentity.IndexOf('.');
            this.Log.Identity = indexOfDot != -1 ? terminalIdentity.Substring(0, indexOfDot) : terminalIdentity;
            return true;
        }

        /// <summary>
        /// Call this function to disconnect from device and release the device object.
        /// </summary>
        /// <returns><see cref="DeviceDisconnectReply"/> indicating success or failure.</returns>
        /// <remarks>
        ///     <para><c>DeviceDisconnect(...)</c> function definition:</para>
        ///     <para>This function is used when terminating the client.</para>
        /// </remarks>
        public DeviceDisconnectReply DeviceDisconnect()
        {
            DeviceDisconnectReply response = null;

            try
            {
                this.WriteLog(message: "HALInterface.DeviceDisconnect: Starting.");

                CommandManager cmdMgr = this._cmdMgr;
                if (cmdMgr == null)
                {
                    var reply = new DeviceDisconnectReply
                    {
                        response = "Fail",
                        responsecode = "1",
                        description = "No 'CommandManager' instance."
                    };
                    response = reply;
                    return reply;
                }

                if (!cmdMgr.IsRunning)
                {
                    var reply = new DeviceDisconnectReply
                    {
                        response = "Fail",
                        responsecode = "1",
                        description = "'CommandManager' instance is not functional."
                    };
                    response = reply;
                    return reply;
                }

                try
                {
                    if (!cmdMgr.Connected)
                    {
                        // Success
                        var reply = new DeviceDisconnectReply
                        {
                            response = "Success",
                            responsecode = "0",
                            description = cmdMgr.ConnectedMessage
                        };
                        response = reply;
                        return reply;
                    }

                    if (!cmdMgr.IsConnected)
                    {
                        cmdMgr.Disconnect();

                        // Success
                        var reply = new DeviceDisconnectReply
                        {
                            response = "Success",
                            responsecode = "0",
                            description = cmdMgr.ConnectedMessage
                        };
                        response = reply;
                        return reply;
                    }

                    // Previously, the client had to call to 'DeviceTransactionCancel()' to terminate a transaction.
                    // Now, the cancel is forced: just in case.
                    lock (this._transactionLock)
                    {
                        if (this.Transaction != null)
                        {
                            try
                            {
                                this.Transaction.Dispose();
                            }
                            catch
                            {
                                // Ignore any error.
                            }

                            this.Transaction = null;
                        }
                    }

                    // Put the device in idle state.
                    List<DFSParameter> dfsParams = new List<DFSParameter>();

                    DFS_Forms confForms = new DFS_Forms(cmdMgr.RBAVersion.Version);
                    confForms.Read(cmdMgr);
                    dfsParams.Add(new DFSParameter
                    {
                        Group = confForms.DFSGroup,
                        Index = "0001",
                        Value = "offline.K3Z"
                    });
                    confForms.Update(dfsParams);
                    confForms.Write(cmdMgr);

                    cmdMgr.EnqueueRequest(new Offline(CommandDirection.Asynchronous));

                    Thread.Sleep(500);

                    cmdMgr.Disconnect();

                    var reply1 = new DeviceDisconnectReply
                    {
                        response = "Success",
                        responsecode = "0",
                        description = cmdMgr.ConnectedMessage
                    };
                    response = reply1;
                    return reply1;
                }
                catch (Exception e)
                {
                    string description = "";
                    do
                    {
                        description = $"{description}{e.GetType().Name}\r\n{e.Message}\r\n";
                        e = e.InnerException;
                    } while (e != null);

                    // Failed...
                    var reply = new DeviceDisconnectReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = description
                    };
                    response = reply;
                    return reply;
                }
                finally
                {
                    if (response != null)
                        this._clientLogCallback?.Invoke(response.description);

                    // Clean up.
                    cmdMgr.Dispose();
                    this._cmdMgr = null;
                }
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceDisconnect: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog("HALInterface.DeviceDisconnect: Return:"
                              + $"{Environment.NewLine}{response.ParsePropsToString()}");

                this.WriteLog(message: "HALInterface.DeviceDisconnect: Finished.");
            }
        }

        /// <summary>
        /// <para>Start a manual encryption with the <see cref="DeviceKeyedTransactionConfig"/> and
        /// <see cref="DeviceTransactionRequest"/> parameters.</para>
        /// </summary>
        /// <param name="cfg">The <see cref="DeviceKeyedTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter </param>
        /// <param name="replyCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        public void DeviceProcessKeyedTransaction([In] [MarshalAs(UnmanagedType.Interface)]
                                                  DeviceKeyedTransactionConfig cfg,
                                                  [In] [MarshalAs(UnmanagedType.Interface)]
                                                  DeviceTransactionRequest req,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Action<DeviceTransactionReply> replyCallback,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Action<string> statusCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessKeyedTransaction: (1).");

            this.DeviceProcessKeyedTransaction(cfg, req, replyCallback, statusCallback,
                (Func<string, Dictionary<string, string>>) null);
        }

        /// <summary>
        /// <para>Start a manual encryption with the <see cref="DeviceKeyedTransactionConfig"/> and
        /// <see cref="DeviceTransactionRequest"/> parameters.</para>
        /// </summary>
        /// <param name="cfg">The <see cref="DeviceKeyedTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter.</param>
        /// <param name="replyCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        /// <param name="iiasCallback">The function to call with the BIN query with a null entry.</param>
        public void DeviceProcessKeyedTransaction([In] [MarshalAs(UnmanagedType.Interface)]
                                                  DeviceKeyedTransactionConfig cfg,
                                                  [In] [MarshalAs(UnmanagedType.Interface)]
                                                  DeviceTransactionRequest req,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Action<DeviceTransactionReply> replyCallback,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Action<string> statusCallback,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Func<string, Dictionary<string, string>> iiasCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessKeyedTransaction: (2).");

            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig
            {
                cfg_cashback = "0",
                cfg_contactlessMode = "None",
                cfg_credit = cfg.cfg_credit,
                cfg_emvEnabled = "0",
                cfg_gift = cfg.cfg_gift,
                cfg_loyalty = cfg.cfg_loyalty,
                cfg_PINdebit = "0",
                cfg_receipt = cfg.cfg_receipt,
                cfg_signature = cfg.cfg_signature,
                cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold,
                cfg_surcharge = cfg.cfg_surcharge,
                cfg_swipeEnabled = "0",
                cfg_tip = cfg.cfg_tip,
                cfg_totals = cfg.cfg_totals,
                cfg_requireEncryption = cfg.cfg_requireEncryption,
                cfg_manualEnabled = "1",
                cfg_addressprompt = cfg.cfg_addressprompt,
                cfg_zipprompt = cfg.cfg_zipprompt,
                cfg_cvv2prompt = cfg.cfg_cvv2prompt
            };

            this.DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, iiasCallback, null);
        }

        /// <summary>
        /// <para>Start a manual encryption with the <see cref="DeviceKeyedTransactionConfig"/> and
        /// <see cref="DeviceTransactionRequest"/> parameters.</para>
        /// </summary>
        /// <param name="cfg">The <see cref="DeviceKeyedTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter.</param>
        /// <param name="replyCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        /// <param name="iiasBINLookupCallback">The function to call with the BIN query with a null entry.</param>
        public void DeviceProcessKeyedTransaction([In] [MarshalAs(UnmanagedType.Interface)]
                                                  DeviceKeyedTransactionConfig cfg,
                                                  [In] [MarshalAs(UnmanagedType.Interface)]
                                                  DeviceTransactionRequest req,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Action<DeviceTransactionReply> replyCallback,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Action<string> statusCallback,
                                                  [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                  Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessKeyedTransaction: (3).");

            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig
            {
                cfg_cashback = "0",
                cfg_contactlessMode = "None",
                cfg_credit = cfg.cfg_credit,
                cfg_emvEnabled = "0",
                cfg_gift = cfg.cfg_gift,
                cfg_loyalty = cfg.cfg_loyalty,
                cfg_PINdebit = "0",
                cfg_receipt = cfg.cfg_receipt,
                cfg_signature = cfg.cfg_signature,
                cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold,
                cfg_surcharge = cfg.cfg_surcharge,
                cfg_swipeEnabled = "0",
                cfg_tip = cfg.cfg_tip,
                cfg_totals = cfg.cfg_totals,
                cfg_requireEncryption = cfg.cfg_requireEncryption,
                cfg_manualEnabled = "1",
                cfg_addressprompt = cfg.cfg_addressprompt,
                cfg_zipprompt = cfg.cfg_zipprompt,
                cfg_cvv2prompt = cfg.cfg_cvv2prompt
            };

            this.DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, null,
                iiasBINLookupCallback);
        }

        /// <summary>
        /// <para>Start a transaction encryption with the <see cref="DeviceTransactionConfig"/> and
        /// <see cref="DeviceTransactionRequest"/> parameters.</para>
        /// </summary>
        /// <param name="cfg">The <see cref="DeviceTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter.</param>
        /// <param name="replyCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        public void DeviceProcessTransaction([In] [MarshalAs(UnmanagedType.Interface)]
                                             DeviceTransactionConfig cfg,
                                             [In] [MarshalAs(UnmanagedType.Interface)]
                                             DeviceTransactionRequest req,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Action<DeviceTransactionReply> replyCallback,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Action<string> statusCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: (1).");

            this.DeviceProcessTransaction(cfg, req, replyCallback, statusCallback,
                (Func<string, Dictionary<string, string>>) null);
        }

        /// <summary>
        /// <para>Start a transaction encryption with the <see cref="DeviceTransactionConfig"/> and
        /// <see cref="DeviceTransactionRequest"/> parameters.</para>
        /// </summary>
        /// <param name="cfg">The <see cref="DeviceTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter.</param>
        /// <param name="replyCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        /// <param name="iiasCallback">The function to call with the BIN query with a null entry.</param>
        public void DeviceProcessTransaction([In] [MarshalAs(UnmanagedType.Interface)]
                                             DeviceTransactionConfig cfg,
                                             [In] [MarshalAs(UnmanagedType.Interface)]
                                             DeviceTransactionRequest req,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Action<DeviceTransactionReply> replyCallback,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Action<string> statusCallback,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Func<string, Dictionary<string, string>> iiasCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: (2).");

            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig
            {
                cfg_cashback = cfg.cfg_cashback,
                cfg_contactlessMode = cfg.cfg_contactlessMode,
                cfg_quickchip = cfg.cfg_quickchip,
                cfg_deferredAmount = cfg.cfg_deferredAmount,
                cfg_credit = cfg.cfg_credit,
                cfg_EBT = cfg.cfg_EBT,
                cfg_FoodStamps = cfg.cfg_FoodStamps,
                cfg_WIC = cfg.cfg_WIC,
                cfg_emvEnabled = cfg.cfg_emvEnabled,
                cfg_gift = cfg.cfg_gift,
                cfg_loyalty = cfg.cfg_loyalty,
                cfg_PINdebit = cfg.cfg_PINdebit,
                cfg_receipt = cfg.cfg_receipt,
                cfg_signature = cfg.cfg_signature,
                cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold,
                cfg_surcharge = cfg.cfg_surcharge,
                cfg_swipeEnabled = cfg.cfg_swipeEnabled,
                cfg_tip = cfg.cfg_tip,
                cfg_totals = cfg.cfg_totals,
                cfg_requireEncryption = cfg.cfg_requireEncryption,
                cfg_emvConnectivityStatus = cfg.cfg_emvConnectivityStatus,
                cfg_emvMerchantDecision = cfg.cfg_emvMerchantDecision,
                cfg_manualEnabled = "0",
                cfg_addressprompt = "0",
                cfg_zipprompt = "0",
                cfg_cvv2prompt = "0"
            };

            this.DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, iiasCallback, null);
        }

        /// <summary>
        /// <para>Start a swiped or probe or emv transaction.</para>
        /// </summary>
        /// <param name="cfg">The <see cref="DeviceTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter.</param>
        /// <param name="replyCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        /// <param name="iiasBINLookupCallback">The function to call with the BIN query with a null entry.</param>
        public void DeviceProcessTransaction([In] [MarshalAs(UnmanagedType.Interface)]
                                             DeviceTransactionConfig cfg,
                                             [In] [MarshalAs(UnmanagedType.Interface)]
                                             DeviceTransactionRequest req,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Action<DeviceTransactionReply> replyCallback,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Action<string> statusCallback,
                                             [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                             Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: (3).");

            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig
            {
                cfg_cashback = cfg.cfg_cashback,
                cfg_contactlessMode = cfg.cfg_contactlessMode,
                cfg_quickchip = cfg.cfg_quickchip,
                cfg_deferredAmount = cfg.cfg_deferredAmount,
                cfg_credit = cfg.cfg_credit,
                cfg_EBT = cfg.cfg_EBT,
                cfg_FoodStamps = cfg.cfg_FoodStamps,
                cfg_WIC = cfg.cfg_WIC,
                cfg_emvEnabled = cfg.cfg_emvEnabled,
                cfg_gift = cfg.cfg_gift,
                cfg_loyalty = cfg.cfg_loyalty,
                cfg_PINdebit = cfg.cfg_PINdebit,
                cfg_receipt = cfg.cfg_receipt,
                cfg_signature = cfg.cfg_signature,
                cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold,
                cfg_surcharge = cfg.cfg_surcharge,
                cfg_swipeEnabled = cfg.cfg_swipeEnabled,
                cfg_tip = cfg.cfg_tip,
                cfg_totals = cfg.cfg_totals,
                cfg_requireEncryption = cfg.cfg_requireEncryption,
                cfg_emvConnectivityStatus = cfg.cfg_emvConnectivityStatus,
                cfg_emvMerchantDecision = cfg.cfg_emvMerchantDecision,
                cfg_manualEnabled = "0",
                cfg_addressprompt = "0",
                cfg_zipprompt = "0",
                cfg_cvv2prompt = "0"
            };

            this.DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, null,
                iiasBINLookupCallback);
        }

        /// <summary>Start a swiped or probe or emv transaction.</summary>
        /// <param name="cfg">The <see cref="InternalDeviceTransactionConfig"/> parameter.</param>
        /// <param name="req">The <see cref="DeviceTransactionRequest"/> parameter.</param>
        /// <param name="transactionCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        /// <param name="iiasCallback">The function to call with the BIN query with a null entry.</param>
        /// <param name="iiasBINLookupCallback">The function to call with the BIN query with a null entry.</param>
        private void DeviceProcessTransaction(InternalDeviceTransactionConfig cfg,
                                              DeviceTransactionRequest req,
                                              Action<DeviceTransactionReply> transactionCallback,
                                              Action<string> statusCallback,
                                              Func<string, Dictionary<string, string>> iiasCallback,
                                              Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: Starting.");

            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: InternalDeviceTransactionConfig cfg:"
                                   + $"{Environment.NewLine}{(cfg != null ? cfg.ParsePropsToString() : "[null]")}");

            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: DeviceTransactionRequest req:"
                                   + $"{Environment.NewLine}{(req != null ? req.ParsePropsToString() : "[null]")}");

            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: transactionCallback: "
                                   + $"{(transactionCallback != null ? "[present]" : "[null]")}");

            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: statusCallback: "
                                   + $"{(statusCallback != null ? "[present]" : "[null]")}");

            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: iiasCallback: "
                                   + $"{(iiasCallback != null ? "[present]" : "[null]")}");

            this.WriteLog(message: "HALInterface.DeviceProcessTransaction: iiasBINLookupCallback: "
                                   + $"{(iiasBINLookupCallback != null ? "[present]" : "[null]")}");

            if (transactionCallback == null)
            {
                transactionCallback = ad => { };
            }

            this.WriteLog(message: "HalInterface.DeviceProcessTransaction: _deviceProcessTransactionLock Lock.");
            if (!Monitor.TryEnter(this._deviceProcessTransactionLock, millisecondsTimeout: 5000))
            {
                string description = "Cannot start a new transaction, another transaction is in the process";
                this.WriteLog(message: $"HalInterface.DeviceProcessTransaction: Error: {description}");
                transactionCallback(new DeviceTransactionReply
                {
                    responsecode = "2",
                    response = "Error",
                    description = description,
                    approved = "E",
                    receiptstatus = "NotNeeded"
                });
                return;
            }

            this.WriteLog(message: "HalInterface.DeviceProcessTransaction: _deviceProcessTransactionLock Locked.");

            try
            {
                Action<DeviceTransactionReply> transactionCallbackClosure = transactionCallback;
                transactionCallback = reply =>
                {
                    this.WriteLog(message: "transactionCallback: reply:"
                                           + $"{(reply != null ? Environment.NewLine + reply.ParsePropsToString() : " [null]")}");

                    transactionCallbackClosure(reply);
                };

                Action<string> statusCallbackOriginal = statusCallback;
                statusCallback = status =>
                {
                    if (statusCallbackOriginal == null)
                        return;

                    this.WriteLog(message: $"Status: '{status ?? "[null]"}'");
                    statusCallbackOriginal(status);
                };

                if (this._formProcess != null)
                {
                    transactionCallback(new DeviceTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "Ongoing form process: can not process request."
                    });
                    return;
                }

                if (this._cmdMgr != null && this._cmdMgr.IsIUP)
                {
                    if (cfg.cfg_manualEnabled.Equals("yes", StringComparison.OrdinalIgnoreCase)
                        || cfg.cfg_manualEnabled.Equals("1", StringComparison.OrdinalIgnoreCase))
                    {
                        transactionCallback(new DeviceTransactionReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Keyed entry is not allowed on iUP devices."
                        });
                        return;
                    }
                }

                Context cntx = new Context
                {
                    IsDebug = this._debug,
                    StatsURL = _statsURL,
                    TransURL = _transURL,
                    UsePreconfiguredProxy = this._usePreconfiguredWebProxy,
                    WebProxy = this._webProxy,
                    StatusCallback = statusCallback,
                    ReplyCallback = transactionCallback,
                    TransactionConfiguration = cfg,
                    TransactionRequest = req,
                    IIASCallback = iiasCallback,
                    IIASBINLookupCallback = iiasBINLookupCallback
                };

                Transaction transaction;
                lock (this._transactionLock)
                {
                    transaction = this.Transaction = new Transaction(cntx, this._cmdMgr);
                }

                try
                {
                    this.WriteLog(message: "HALInterface.DeviceProcessTransaction: _transaction.Go().");
                    transaction.Go();
                }
                finally
                {
                    lock (this._transactionLock)
                        this.Transaction = null;
                }
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceProcessTransaction: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                try
                {
                    Monitor.Exit(this._deviceProcessTransactionLock);
                    this.WriteLog(message: "HalInterface.DeviceProcessTransaction: _deviceProcessTransactionLock Unlocked.");
                }
                catch (Exception e)
                {
                    this.WriteLog(
                        $"HalInterface.DeviceProcessTransaction: Monitor.Exit(_deviceProcessTransactionLock) exception:{Environment.NewLine}{e}");
                }

                this.WriteLog(message: "HALInterface.DeviceProcessTransaction: Finished.");
            }
        }

        /// <summary>
        /// Set the deferred dollar amount.
        /// </summary>
        /// <param name="deferredAmount">The deferred dollar amount.</param>
        public void DeviceSetDeferredAmount([In] [MarshalAs(UnmanagedType.Interface)]
                                            DeviceDeferredAmountRequest deferredAmount)
        {
            try
            {
                this.WriteLog(message: "HALInterface.DeviceSetDeferredAmount: Starting.");

                Transaction transaction;
                lock (this._transactionLock)
                {
                    transaction = this.Transaction;
                    if (transaction == null || transaction.State == null)
                    {
                        this.WriteLog(
                            message: "HALInterface.DeviceSetDeferredAmount: Error: Unable to set the deferred amount, no transaction in progress.");

                        return;
                    }
                }

                transaction.SetDeferredAmount(deferredAmount);
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceSetDeferredAmount: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceSetDeferredAmount: Finished.");
            }
        }

        /// <summary>
        /// This function pass will command straight to the device.
        /// </summary>
        /// <param name="command">The command to send to the device.</param>
        /// <param name="responseCallback">
        /// The action to perform upon request result to the client.
        /// </param>
        /// <returns>
        /// The result of the request that was just processed.
        /// <remarks>
        /// <para><c>pass-through</c> function definition:</para>
        /// <para>This function is used to send the EMV data to the UX100.</para>
        /// <para>This function is executed after an approved transaction has been completed.</para>
        /// </remarks>
        /// <example>
        ///     <para>EMV transaction using <c>pass-through</c> (blank fields show up as blank and
        ///         commas are required):</para>
        ///     <para>
        ///         &lt;giftcardnumber&gt;11.15[11.05.0AB][FS][11.0B.400]9999000000000000=1812101010000000000?;&lt;giftcardnumber&gt;
        ///     </para>
        /// </example>
        /// </returns>
        public DevicePassThroughReply DevicePassThrough([In] [MarshalAs(UnmanagedType.BStr)]
                                                        string command,
                                                        [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                                        Action<string> responseCallback)
        {
            try
            {
                this.WriteLog(message: "HALInterface.DevicePassThrough: Starting.");

                if (string.IsNullOrEmpty(command)
                    || !command.StartsWith("11.01"))
                {
                    this.WriteLog(message: "Error. The passthrough command is not supported.");
                    return null;
                }

                CommandManager cmdMgr = this._cmdMgr;
                if (cmdMgr == null)
                {
                    this.WriteLog(message: "Error. Calling passthrough when the command manager object is not instantiated.");
                    return new DevicePassThroughReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "The command manager object is not instantiated."
                    };
                }

                if (!cmdMgr.Connected)
                {
                    this.WriteLog(message: "Error. Calling passthrough when not connected.");
                    return new DevicePassThroughReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "Not connected."
                    };
                }

                if (responseCallback == null)
                {
                    this.WriteLog(message: "Error. The response callback provided to passthrough command is null.");
                    return new DevicePassThroughReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "Response callback is null."
                    };
                }

                try
                {
                    Status status = new Status(includeFormName: false,
                        callback: obj =>
                        {
                            Status s = obj as Status;
                            string arqc = s != null
                                          && s.ResponseParameterList != null
                                          && s.ResponseParameterList.Count == 3
                                ? $"11.{s.ResponseParameterList[0].Value}{s.ResponseParameterList[1].Value}[FS]{s.ResponseParameterList[2].Value}"
                                : $"11.";

                            Task.Run(() =>
                            {
                                try
                                {
                                    responseCallback(arqc);
                                }
                                catch (Exception e)
                                {
                                    this.WriteLog(message: "Error. The response callback provided to passthrough (11.x) command threw an exception: "
                                                           + $"{e.GetType().Name}: {e.ToString().Replace(oldValue: "\r", newValue: "\\r").Replace(oldValue: "\n", newValue: "\\n")}");
                                }
                            });
                        });

                    cmdMgr.EnqueueRequest(status);
                    return new DevicePassThroughReply
                    {
                        response = "Success",
                        responsecode = "0",
                        description = "OK"
                    };
                }
                catch (Exception e)
                {
                    return new DevicePassThroughReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = e.Message
                    };
                }
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DevicePassThrough: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DevicePassThrough: Finished.");
            }
        }

        /// <summary>
        /// Get the device capabilities, shared secret base 64, and certificate base 64.
        /// </summary>
        /// <returns>
        /// The <see cref="DeviceCapabilitiesReply"/>.
        /// </returns>
        public DeviceCapabilitiesReply DeviceGetCapabilities()
        {
            this.WriteLog(message: "HALInterface.DeviceGetCapabilities.");
            return null;
        }

        /// <summary>
        /// Cancel a current transaction in progress.
        /// </summary>
        /// <returns>The <see cref="DeviceTransactionCancelReply"/>.</returns>
        /// <remarks>
        ///     <para>This function is used to cancel a pending transaction.</para>
        /// </remarks>
        public DeviceTransactionCancelReply DeviceTransactionCancel()
        {
            DeviceTransactionCancelReply response = null;

            try
            {
                this.WriteLog(message: "HALInterface.DeviceTransactionCancel: Starting.");

                Transaction transaction;
                lock (this._transactionLock)
                {
                    transaction = this.Transaction;
                    if (transaction == null || transaction.State == null)
                    {
                        var reply = new DeviceTransactionCancelReply
                        {
                            response = "Fail",
                            responsecode = "1",
                            description = "No transaction in progress"
                        };
                        response = reply;
                        return reply;
                    }

                    if (transaction.State.IsPosting || transaction.State.HasPosted)
                    {
                        var reply = new DeviceTransactionCancelReply
                        {
                            response = "Fail",
                            responsecode = "1",
                            description = "Transaction is Posting; can NOT cancel!"
                        };
                        response = reply;
                        return reply;
                    }
                }

                try
                {
                    using (AutoResetEvent synchAttendantCancelled = new AutoResetEvent(initialState: false))
                    {
                        // Even if no other transaction is waiting to start, the primary transaction which may be BCP or EMV
                        // still needs to be cancelled.
                        transaction.Cancel(synchAttendantCancelled, "Cancelled by attendant");

                        this.WriteLog(message: "HALInterface.DeviceTransactionCancel: synchAttendantCancelled.WaitOne(100). Starting.");
                        DateTime stopTime = DateTime.UtcNow.Add(TimeSpan.FromMilliseconds(10000));
                        while (!synchAttendantCancelled.WaitOne(100) && DateTime.UtcNow < stopTime)
                        {
                            if (!this._cmdMgr.IsConnected)
                            {
                                throw new ApplicationException(message: "Connection Failed");
                            }

                            lock (this._transactionLock)
                            {
                                transaction = this.Transaction;
                                if (transaction == null || transaction.State == null)
                                    break;
                            }

                            this.WriteLog(
                                message: "HALInterface.DeviceTransactionCancel: synchAttendantCancelled.WaitOne(100).");
                        }

                        this.WriteLog(
                            message: "HALInterface.DeviceTransactionCancel: synchAttendantCancelled.WaitOne. Finished.");

                        var reply = new DeviceTransactionCancelReply
                        {
                            response = "Success",
                            responsecode = "0",
                            description = "Cancelled by attendant"
                        };
                        response = reply;
                        return reply;
                    }
                }
                catch (Exception e)
                {
                    var reply = new DeviceTransactionCancelReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = e.Message
                    };
                    response = reply;
                    return reply;
                }
                finally
                {
                    lock (this._transactionLock)
                        this.Transaction = null;
                }
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.DeviceTransactionCancel: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog("HALInterface.DeviceTransactionCancel: Returning:"
                              + $"{Environment.NewLine}{response.ParsePropsToString()}");

                this.WriteLog(message: "HALInterface.DeviceTransactionCancel: Finished.");
            }
        }

        /// <summary>
        /// This function will process a configuration file of DFS and applications (EMVCONTACT, EMVCLESS).
        /// </summary>
        /// <param name="xml">The <c>xml</c> file containing DFS and the applications.</param>
        /// <param name="responseCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        /// <example>
        /// <code language="xml" title="Example of 'Stored Config' Message">
        ///     <![CDATA[
        ///         <Ingenico>
        ///             <Contact>PARAM:856910074C4F00010300010400014300010500010A0003E80000010B0003001A030006010000000400004500000000000701000000FA3A04F8000F4240004635350243461000000000000000000002DCE04B60000041000000010Q721825898 0000320000000004170000000000000001000001DE9416131500000000000.....</Contact>
        ///             <Contactless>PARAM:856910074C4F00010300010400014300010500010E0003E80000075DTAG:6F350A0000000003101001019F2A020840DF0103000A59F380720016CF391FC8000000000005E0000C6F350A0000000091010201DF010120FFFFFFFFF69F2A020840DF0163000A59F380720016CF391FC0000000000001E0000C6F350A00000000910104.....3089FC359AF87CCFA9170CD9D172755DE7E740AA36ADE96393057162C211EAFA3A94C023BB7D1F799BCFE33275519B6F59DB80243ED018AFF089D9B7CC353108608433D7F8F9EFA687ED80E00548DBE79EAE174BC2F69BEC040810 </Contactless>
        ///         </Ingenico>
        ///     ]]>
        /// </code>
        /// </example>
        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "LorviRo.HALInterface.WriteLog(System.String,System.Boolean)",
            Justification = "Reviewed.")]
        public void DeviceConfigure([In] [MarshalAs(UnmanagedType.BStr)]
                                    string xml,
                                    [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                    Action<DeviceDataReply> responseCallback,
                                    [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                    Action<string> statusCallback)
        {
            Action<string> statusCallbackOriginal;
            try
            {
                this.WriteLog(message: $"HALInterface.DeviceConfigure: Starting.");
                this.WriteLog(message: $"HALInterface.DeviceConfigure: xml: '{xml ?? "[null]"}'.");
                this.WriteLog(message: $"HALInterface.DeviceConfigure: responseCallback: {(responseCallback != null ? "[present]" : "[null]")}");
                this.WriteLog(message: $"HALInterface.DeviceConfigure: statusCallback: {(statusCallback != null ? "[present]" : "[null]")}");

                statusCallbackOriginal = statusCallback;
                statusCallback = status =>
                {
                    if (statusCallbackOriginal == null)
                        return;

                    this.WriteLog(message: $"Status: '{status ?? "[null]'."}");
                    statusCallbackOriginal(status);
                };

                DeviceDataReply response = new DeviceDataReply();
                try
                {
                    XElement root = XElement.Parse(xml);

                    XElement ingenico = root.Name.LocalName == "Ingenico" ? root : root.Element("Ingenico");
                    XElement config = ingenico.Element("Config");
                    XElement contact = ingenico.Element("Contact");
                    XElement contactless = ingenico.Element("Contactless");

                    bool doConfig = config != null && !string.IsNullOrWhiteSpace(config.Value);
                    bool doContact = contact != null && !string.IsNullOrWhiteSpace(contact.Value);
                    bool doContactless = contactless != null && !string.IsNullOrWhiteSpace(contactless.Value);
                    if (!doConfig
                        && !doContact
                        && !doContactless)
                    {
                        response.response = "Fail";
                        response.responsecode = "1";
                        response.description = "No configuration data found";
                    }
                    else
                    {
                        bool reboot = false;
                        string items = string.Empty;
                        if (doConfig)
                        {
                            if (statusCallback != null)
                                statusCallback(obj: "Configuring DFS parameters");

                            CommandManager cmdMgr = ConnectedCommandManager();
                            DFS_Item dfs = new DFS_Item(cmdMgr.RBAVersion.Version);
                            dfs.Update(XElement.Parse(config.Value).Elements("dfs").SelectMany(g => g.Elements().Select(p => new DFSParameter
                            {
                                Group = int.Parse(g.Attribute("index").Value, CultureInfo.InvariantCulture).ToString("D4", CultureInfo.InvariantCulture),
                                Index = int.Parse(p.Attribute("index").Value, CultureInfo.InvariantCulture).ToString("D4", CultureInfo.InvariantCulture),
                                Value = p.Value
                            })).ToList());
                            dfs.Write(cmdMgr, true);
                            cmdMgr.EnqueueRequest(new Offline(CommandDirection.ToDevice));
                            items = "Config";
                            if (statusCallback != null)
                                statusCallback(obj: "Success");
                        }

                        if (doContact)
                        {
                            if (statusCallback != null)
                                statusCallback(obj: "Uploading EMVCONTACT.XML");

                            ConnectedCommandManager().EnqueueRequest(new FileWrite(@"\HOST\EMVCONTACT.XML", "0", contact.Value));
                            items += string.IsNullOrWhiteSpace(items) ? "Contact" : ", Contact";
                            if (statusCallback != null)
                                statusCallback(obj: "Success");

                            reboot = true;
                        }

                        if (doContactless)
                        {
                            if (statusCallback != null)
                                statusCallback(obj: "Uploading EMVCLESS.XML");

                            ConnectedCommandManager().EnqueueRequest(new FileWrite(Constants.EMVClessFileName, "0", contactless.Value));
                            items += string.IsNullOrWhiteSpace(items) ? "Contactless" : ", Contactless";
                            if (statusCallback != null)
                                statusCallback(obj: "Success");

                            reboot = true;
                        }

                        if (reboot
                            && statusCallback != null)
                        {
                            statusCallback(obj: "Rebooting device");
                        }
                        if (reboot)
                        {
                            ConnectedCommandManager().EnqueueRequest(new RaldaRio.Commands.Reboot());
                        }

                        response.response = "Success";
                        response.responsecode = "0";
                        response.description = "Items configured: " + items + (reboot ? " - Rebooted device" : "");
                    }
                }
                catch (Exception e)
                {
                    response.response = "Error";
                    response.responsecode = "2";
                    response.description = $"DeviceConfigure [{e.GetType().Name}]: {e.Message}";
                }
                finally
                {
                    if (responseCallback != null)
                    {
                        this.WriteLog(message: $"HALInterface.DeviceConfigure: responseCallback:{Environment.NewLine}{response.ParsePropsToString()}");
                        responseCallback(response);
                    }
                }
            }
            catch (Exception e)
            {
                this.WriteLog(message: $"HALInterface.DeviceConfigure: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: $"HALInterface.DeviceConfigure: Finished.");
            }
        }

        private CommandManager ConnectedCommandManager()
        {
            CommandManager cmdMgr = this._cmdMgr;
            if (cmdMgr == null || !cmdMgr.Connected)
            {
                throw new InvalidOperationException("Not connected.");
            }
            return cmdMgr;
        }

        /// <summary>
        /// This function to download a configuration file of DFS and applications.
        /// </summary>
        /// <param name="data">The file data.</param>
        /// <param name="responseCallback">The action to perform upon request result to the client.</param>
        /// <param name="statusCallback">The action to perform upon request status changing to the client.</param>
        public void DeviceDownload([In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 0)]
                                    byte[] data,
                                    [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                    Action<DeviceDataReply> responseCallback,
                                    [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                    Action<string> statusCallback)
        {
            this.WriteLog(message: $"HALInterface.DeviceDownload: DeviceConfigure.");

            string xml = Encoding.UTF8.GetString(data);
            this.DeviceConfigure(xml, responseCallback, statusCallback);
        }

        /// <summary>
        /// Reset.
        /// </summary>
        /// <returns>The <see cref="DeviceResetReply"/>.</returns>
        /// <remarks>
        ///     <para>This command is used to reset the board UX100 without closing the serial port.
        ///         Function closes the serial port and reset UX100 (device restarts).
        ///         This function also destroys the device object.</para>
        /// </remarks>
        public DeviceResetReply Reset()
        {
            DeviceResetReply response = null;

            try
            {
                this.WriteLog(message: "HALInterface.Reset: Starting.");

                CommandManager cmdMgr = this._cmdMgr;
                if (cmdMgr == null)
                {
                    var reply = new DeviceResetReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "No 'command manager' object instantiated."
                    };
                    response = reply;
                    return reply;
                }

                if (!cmdMgr.Connected)
                {
                    var reply = new DeviceResetReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "Not connected."
                    };
                    response = reply;
                    return reply;
                }

                try
                {
                    cmdMgr.EnqueueRequest(new SoftReset(resetType: ResetType.Hard));
                    cmdMgr.EnqueueRequest(new SoftReset(resetType: ResetType.StopAction));

                    // Previously, the client had to call to 'DeviceTransactionCancel()' to terminate a transaction.
                    // Now, the cancel is forced: just in case.
                    lock (this._transactionLock)
                    {
                        if (this.Transaction != null)
                        {
                            try
                            {
                                this.Transaction.Dispose();
                            }
                            catch
                            {
                                // Ignore any error.
                            }

                            this.Transaction = null;
                        }
                    }

                    var reply = new DeviceResetReply
                    {
                        response = "Success",
                        responsecode = "0",
                        description = "Reset"
                    };
                    response = reply;
                    return reply;
                }
                catch (Exception e)
                {
                    var reply = new DeviceResetReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = e.Message
                    };

                    response = reply;
                    return reply;
                }
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.Reset: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog("HALInterface.Reset: Returning:"
                              + $"{Environment.NewLine}{response.ParsePropsToString()}");

                this.WriteLog(message: "HALInterface.Reset: Finished.");
            }
        }

        /// <summary>
        /// Reboot.
        /// </summary>
        /// <returns>The <see cref="DeviceRebootReply"/>.</returns>
        /// <remarks>
        /// <para>This command is used to reset the board UX100 and to close the serial port.</para>
        /// </remarks>
        public DeviceRebootReply Reboot()
        {
            DeviceRebootReply response = null;

            try
            {
                this.WriteLog(message: "HALInterface.Reboot: Starting.");

                CommandManager cmdMgr = this._cmdMgr;
                if (cmdMgr == null)
                {
                    var reply = new DeviceRebootReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "No 'command manager' object instantiated."
                    };
                    response = reply;
                    return reply;
                }

                if (!cmdMgr.Connected)
                {
                    var reply = new DeviceRebootReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "Not connected."
                    };
                    response = reply;
                    return reply;
                }

                // Put the device in idle state.
                List<DFSParameter> dfsParams = new List<DFSParameter>();

                DFS_Forms confForms = new DFS_Forms(cmdMgr.RBAVersion.Version);
                confForms.Read(cmdMgr);
                dfsParams.Add(new DFSParameter
                {
                    Group = confForms.DFSGroup,
                    Index = "0001",
                    Value = "offline.K3Z"
                });
                confForms.Update(dfsParams);
                confForms.Write(cmdMgr);

                cmdMgr.EnqueueRequest(new Offline(CommandDirection.Asynchronous));

                Thread.Sleep(500);
                cmdMgr.EnqueueRequest(new RaldaRio.Commands.Reboot());
                Thread.Sleep(500);

                // Previously, the client had to call to 'DeviceTransactionCancel()' to terminate a transaction.
                // Now, the cancel is forced: just in case.
                lock (this._transactionLock)
                {
                    if (this.Transaction != null)
                    {
                        try
                        {
                            this.Transaction.Dispose();
                        }
                        catch
                        {
                            // Ignore any error.
                        }

                        this.Transaction = null;
                    }
                }

                cmdMgr.Dispose();
                this._cmdMgr = null;

                var rebooting = new DeviceRebootReply
                {
                    response = "Success",
                    responsecode = "0",
                    description = "Rebooting"
                };
                response = rebooting;
                return rebooting;
            }
            catch (Exception e)
            {
                this.WriteLog($"HALInterface.Reboot: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog("HALInterface.Reboot: Returning:"
                              + $"{Environment.NewLine}{response.ParsePropsToString()}");

                this.WriteLog(message: "HALInterface.Reboot: Finished.");
            }
        }
        #endregion
        #region Methods: ITaldeToDevice (Forms).

        /// <summary>
        /// Processes a forms request.
        /// </summary>
        /// <param name="formRequest">The form.</param>
        /// <param name="formCallback">The action to perform upon request result to the client.</param>
        public void DeviceProcessFormStart([In] [MarshalAs(UnmanagedType.Interface)]
                                           DeviceFormRequest formRequest,
                                           [In] [MarshalAs(UnmanagedType.FunctionPtr)]
                                           Action<DeviceFormReplyBase> formCallback)
        {
            try
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormStart: Starting.");

                lock (this._transactionLock)
                {
                    if (this.Transaction != null)
                        throw new InvalidOperationException(message: "Ongoing transaction: can not process request.");
                }

                if (this._formProcess != null)
                    this.DeviceProcessFormEnd();

                this._formProcess = new FormProcess(
                    this._cmdMgr, formCallback, this._clientLogCallback);

                this._formProcess.Start(formRequest);
            }
            catch (Exception e)
            {
                this.WriteLog(
                    $"HALInterface.DeviceProcessFormStart: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormStart: Finished.");
            }
        }

        /// <summary>
        /// Updates a forms request.
        /// </summary>
        /// <param name="formRequest">The form.</param>
        public void DeviceProcessFormUpdate([In] [MarshalAs(UnmanagedType.Interface)]
                                            DeviceFormRequest formRequest)
        {
            try
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormUpdate: Starting.");

                lock (this._transactionLock)
                {
                    if (this.Transaction != null)
                        throw new InvalidOperationException(message: "Ongoing transaction: can not process request.");
                }

                if (this._formProcess == null)
                    throw new InvalidOperationException(message: "No ongoing form process: can not process request.");

                this._formProcess.Update(formRequest);
            }
            catch (Exception e)
            {
                this.WriteLog(
                    $"HALInterface.DeviceProcessFormUpdate: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormUpdate: Finished.");
            }
        }

        /// <summary>
        /// Processes a form line item request.
        /// </summary>
        /// <param name="formLineItemRequest">The form line item.</param>
        public void DeviceProcessFormLineItem([In] [MarshalAs(UnmanagedType.Interface)]
                                              DeviceFormLineItemRequest formLineItemRequest)
        {
            try
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormLineItem: Starting.");

                lock (this._transactionLock)
                {
                    if (this.Transaction != null)
                        throw new InvalidOperationException(message: "Ongoing transaction: can not process request.");
                }

                if (this._formProcess == null)
                    throw new InvalidOperationException(message: "No ongoing form process: can not process request.");

                this._formProcess.LineItem(formLineItemRequest);
            }
            catch (Exception e)
            {
                this.WriteLog(
                    $"HALInterface.DeviceProcessFormLineItem: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormLineItem: Finished.");
            }
        }

        /// <summary>
        /// Stop a current form process.
        /// </summary>
        public void DeviceProcessFormEnd()
        {
            try
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormEnd: Starting.");

                lock (this._transactionLock)
                {
                    if (this.Transaction != null)
                        throw new InvalidOperationException(message: "Ongoing transaction: can not process request.");
                }

                if (this._formProcess == null)
                    throw new InvalidOperationException(message: "No ongoing form process: can not process request.");

                this._formProcess.End();
                this._formProcess = null;
            }
            catch (Exception e)
            {
                this.WriteLog(
                    $"HALInterface.DeviceProcessFormEnd: Unhandled exception:{Environment.NewLine}{e}");
                throw;
            }
            finally
            {
                this.WriteLog(message: "HALInterface.DeviceProcessFormEnd: Finished.");
            }
        }

        #endregion
    }
}
