/*
 * Client for a remote device web service. Each public operation builds an XML body with
 * RequestBuilder, posts it to ServiceUrl plus a fixed wsdevice.asmx endpoint through Http.Post,
 * and turns the reply into a typed object with ResponseParser. ServiceUrl is chosen once in the
 * constructor from the device DLL class name and the testing flag, and it does not change
 * afterwards. Exceptions thrown while building, sending or parsing are caught and become a reply
 * with response "Error" and responsecode "2"; the description tells cancellation apart from other
 * failures. Each call logs Starting and Finished lines through WriteLog, which does nothing while
 * LogEnabled is false.
 */
using System;
using System.Threading;
using System.Xml.Linq;
using NorlaZa;
using ObviRio;

namespace ObviRio
{
    /// <summary>
    /// Holds no per-call state besides ServiceUrl and the logging settings. Every operation is a
    /// single synchronous HTTP POST and blocks until Http.Post returns or the token cancels it.
    /// </summary>
    public class PosVpnApi : IPosVpnApi
    {
        #region ServerSettings
        /// <summary>
        /// Set only in the constructor. It ends with a slash, so endpoint paths such as
        /// "wsdevice.asmx/Reset" are appended directly.
        /// </summary>
        private string ServiceUrl { get; set; }

        /// <summary>
        /// Used for devicemake and devicemodel in connect replies built locally after a failure,
        /// because no device answered.
        /// </summary>
        private const string UNKNOWN = "unknown";
        /// <summary>
        /// Base URLs end with '/', and every path constant below is appended straight to one of
        /// them.
        /// </summary>
        private const string PRODUCTION_URL = "https://payments.example/";
        private const string TEST_URL = "http://test2.payments.example/";

        // Note: For most devices there is no "testing" path (at least nothing is specified). Defaults to compatible device.
        private const string URL_PATH_DEFAULT = "device_driver/";
        /// <summary>
        /// With TEST_URL this places the endpoints directly under the test server root, without a
        /// device-specific folder.
        /// </summary>
        private const string URL_PATH_DEFAULT_TESTING = "/";
        private const string URL_PATH_RBA16 = "device_driver/"; // same as default
        private const string URL_PATH_RBA16_TESTING = "/";
        /// <summary>
        /// No testing variant exists for this path, so GetServiceUrl uses it for both servers.
        /// </summary>
        private const string URL_PATH_RBA22 = "device_driver_rba22/";
        private const string URL_PATH_VERIFONE5200 = "device_driver/"; // same as default
        private const string URL_PATH_VERIFONE5200_TESTING = "/";
        /// <summary>
        /// As with the RBA22 path, GetServiceUrl uses this for both production and testing.
        /// </summary>
        private const string URL_PATH_VERIFONE5400 = "device_driver_verifone5300/";
        private const string URL_PATH_UPP = "device_driver_ralteren/";
        /// <summary>
        /// Same value as URL_PATH_UPP, so the testing flag changes only the base URL for this
        /// device class.
        /// </summary>
        private const string URL_PATH_UPP_TESTING = "device_driver_ralteren/";

        // Supported Device DLL Class Name Constants. The device DLL object name.
        public const string DLL_CLASS_RALTEREN = "RalteRen";
        public const string DLL_CLASS_INGENICO_RBA22 = "Ingenico RBA-22";
        public const string DLL_CLASS_INGENICO_RBA16 = "Ingenico RBA-16";
        public const string DLL_CLASS_VERIFONE_XPI5400 = "Verifone XPI-5400";
        public const string DLL_CLASS_VERIFONE_XPI5200 = "Verifone XPI-5200";
        #endregion

        #region Logging Infrastructure
        /// <summary>
        /// Never null after construction, because the constructor substitutes a no-op when no
        /// callback is given.
        /// </summary>
        private readonly Action<string> _writeLog;

        /// <summary>
        /// Checked each time WriteLog is read, so changing it affects the next log line without
        /// rebuilding the instance.
        /// </summary>
        public bool LogEnabled { get; set; }

        /// <summary>
        /// Every operation reads this once per log call and also passes the delegate it gets to
        /// Http.Post. Http.Post therefore keeps the delegate chosen when the request started, even
        /// if LogEnabled changes during the request.
        /// </summary>
        private Action<string> WriteLog
        {
            get
            {
                if (!LogEnabled)
                {
                    // A no-op lambda instead of null, so callers can invoke the result without a
                    // null check.
                    return param0 => { return; };
                }
                return _writeLog;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// deviceDllClass selects the URL path; a null or empty value selects the default path.
        /// Which server is used is decided here and cannot be changed later on this instance.
        /// </summary>
        public PosVpnApi(string deviceDllClass, bool isTestingServer = false, Action<string> writeLog = null)
        {
            // Logging is on by default, but with no writeLog callback it still produces nothing,
            // because the fallback below is a no-op.
            LogEnabled = true; // Default to true to have log enabled unless otherwise specified.
            _writeLog = writeLog ?? (param0 => { return; });

            // Runs after the logging fields are set, although GetServiceUrl itself does not log.
            ServiceUrl = GetServiceUrl(deviceDllClass, isTestingServer);
        }

        /// <summary>
        /// Concatenates a base URL with a device path. Example: ("Verifone", true) matches the
        /// second check of the "Verifone" branch and returns TEST_URL + URL_PATH_DEFAULT_TESTING.
        /// ("Ingenico RBA-22", false) matches the first check and returns PRODUCTION_URL +
        /// URL_PATH_RBA22.
        /// </summary>
        private string GetServiceUrl(string deviceDllClass, bool isTestingServer)
        {
            // This variable holds the test base URL whenever isTestingServer is true, despite its
            // name.
            var productionSubUrl = isTestingServer ? TEST_URL : PRODUCTION_URL;

            // Null and empty are handled first, because the Equals calls below would throw on
            // null.
            if (string.IsNullOrEmpty(deviceDllClass))
            {
                // Unconfigured -> Compatible Device (default)
                return productionSubUrl + (isTestingServer ? URL_PATH_DEFAULT_TESTING : URL_PATH_DEFAULT);
            }

            // Exact, case-insensitive match, so "ingenico rba-22" also selects this path, while
            // other strings that only start with the same text do not.
            if (deviceDllClass.Equals(DLL_CLASS_INGENICO_RBA22, StringComparison.OrdinalIgnoreCase))
            {
                return productionSubUrl + URL_PATH_RBA22;
            }

            // The slightly different versions of Ingenico + the compatible Ingenico devices (default)
            if (deviceDllClass.Equals("Ingenico", StringComparison.OrdinalIgnoreCase) ||
                deviceDllClass.Equals(DLL_CLASS_INGENICO_RBA16, StringComparison.OrdinalIgnoreCase))
            {
                // The generic name and the RBA16 constant share the default path and its testing
                // variant.
                return productionSubUrl + (isTestingServer ? URL_PATH_DEFAULT_TESTING : URL_PATH_DEFAULT);
            }

            // Verifone XPI-5200
            if (deviceDllClass.Equals("Verifone", StringComparison.OrdinalIgnoreCase) ||
                deviceDllClass.Equals(DLL_CLASS_VERIFONE_XPI5200, StringComparison.OrdinalIgnoreCase))
            {
                // Ends in the same URL as the branch above; it is kept separate only by which
                // names it accepts.
                return productionSubUrl + (isTestingServer ? URL_PATH_DEFAULT_TESTING : URL_PATH_DEFAULT);
            }

            // Verifone XPI-5400
            if (deviceDllClass.Equals(DLL_CLASS_VERIFONE_XPI5400, StringComparison.OrdinalIgnoreCase))
            {
                // Uses one path regardless of the testing flag; only the base URL changes.
                return productionSubUrl + URL_PATH_VERIFONE5400;
            }

            // RalteRen
            if (deviceDllClass.Equals(DLL_CLASS_RALTEREN, StringComparison.OrdinalIgnoreCase) ||
                 deviceDllClass.Equals("RalteRen", StringComparison.OrdinalIgnoreCase))
            {
                // Both comparisons test the same text, since the constant's value is "RalteRen".
                return productionSubUrl + (isTestingServer ? URL_PATH_UPP_TESTING : URL_PATH_UPP);
            }

            // Default
            return productionSubUrl + URL_PATH_DEFAULT;
        }
        #endregion

        #region ConnectTest
        /// <summary>
        /// Its result is the connect reply as parsed; Reset and Reboot send through the same helper
        /// and then convert that reply.
        /// </summary>
        public DeviceConnectTestReply ConnectTest(DeviceConnectRequest request,
                                                  CancellationToken cancellationToken)
        {
            return SendDeviceConnectRequest("ConnectTest", "wsdevice.asmx/ConnectTest", request, cancellationToken);
        }
        #endregion

        #region Reset
        /// <summary>
        /// Returns a DeviceConnectReply even when the request failed, since the helper turns errors
        /// into a reply object rather than throwing.
        /// </summary>
        public DeviceConnectReply Reset(DeviceConnectRequest request, CancellationToken cancellationToken)
        {
            // Parsed as DeviceConnectTestReply because the helper is typed that way. The
            // conversion below maps it to the narrower reply type.
            var response = SendDeviceConnectRequest("Reset", "wsdevice.asmx/Reset", request, cancellationToken);
            // Nothing is returned from the Reset response so just use the reply from the ConnectTestReply
            return response.ConvertPropertiesTo<DeviceConnectReply, DeviceConnectTestReply>();
        }
        #endregion

        #region Reboot
        /// <summary>
        /// Same flow as Reset, but with the Reboot endpoint and log prefix.
        /// </summary>
        public DeviceConnectReply Reboot(DeviceConnectRequest request, CancellationToken cancellationToken)
        {
            var response = SendDeviceConnectRequest("Reboot", "wsdevice.asmx/Reboot", request, cancellationToken);
            // Nothing is returned from the Reboot response so just use the reply from the ConnectTestReply
            return response.ConvertPropertiesTo<DeviceConnectReply, DeviceConnectTestReply>();
        }
        #endregion

        #region SendDeviceConnectRequest
        /// <summary>
        /// Shared by ConnectTest, Reset and Reboot. callerName only prefixes log lines, and urlPath
        /// is appended to ServiceUrl. Every exit path returns a reply, and the finally block logs
        /// Finished after the returned reply is built.
        /// </summary>
        private DeviceConnectTestReply SendDeviceConnectRequest(string callerName, string urlPath, DeviceConnectRequest request,
                                                                CancellationToken cancellationToken)
        {
            // Built outside the try, so the error replies below can report the exact URL that was
            // attempted.
            var requestUrl = ServiceUrl + urlPath;

            try
            {
                WriteLog(callerName + ": Starting.");

                // DisableFormatting sends the XML as one unindented line.
                var postedXml = RequestBuilder.BuildConnectTestRequest(request).ToString(SaveOptions.DisableFormatting);
                // Both content-type arguments are XML, and the current logging delegate is passed
                // so Http.Post can log through the same sink.
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

                // Reached only if Http.Post returns normally; if parsing throws, the exception
                // falls through to the general catch below.
                return ResponseParser.Parse<DeviceConnectTestReply>(response);
            }
            catch (OperationCanceledException)
            {
                // This catch must come before catch (Exception), because
                // OperationCanceledException derives from Exception and C# rejects a specific
                // catch placed after a general one.
                WriteLog(callerName + ": Cancelled, exiting.");

                // Built locally because no reply arrived. Cancellation and other failures share
                // responsecode "2" and differ only in description.
                return new DeviceConnectTestReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                    ,
                    responseurl = requestUrl,
                    devicemake = UNKNOWN,
                    devicemodel = UNKNOWN
                };
            }
            catch (Exception e)
            {
                // The full exception text, including its stack trace, goes to the log, while the
                // reply carries only e.Message.
                WriteLog(callerName + ": Exception: " + Environment.NewLine + e);

                // devicemake and devicemodel are filled with UNKNOWN instead of null, so callers
                // reading them get a string.
                return new DeviceConnectTestReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message,
                    responseurl = requestUrl,
                    devicemake = UNKNOWN,
                    devicemodel = UNKNOWN
                };
            }
            finally
            {
                // Runs on success and on both catch paths, so each Starting line gets a matching
                // Finished line.
                WriteLog(callerName + ": Finished.");
            }
        }
        #endregion

        #region TransactionRequest
        /// <summary>
        /// Non-keyed variant: the transaction config is passed as an object to the shared helper,
        /// which posts to the ProcessTransaction endpoint.
        /// </summary>
        public DeviceTransactionReply ProcessTransaction(DeviceConnectRequest connectRequest,
	    												DeviceTransactionConfig transactionConfig,
														DeviceTransactionRequest transactionRequest,
										  				CancellationToken cancellationToken)
        {
            return SendProcessTransactionRequest("ProcessTransaction", "wsdevice.asmx/ProcessTransaction", connectRequest, transactionConfig, transactionRequest, cancellationToken);
        }

	    /// <summary>
	    /// Differs from ProcessTransaction only in the config type, the endpoint and the log
	    /// prefix; both requests are built by the same RequestBuilder method.
	    /// </summary>
	    public DeviceTransactionReply ProcessKeyedTransaction(DeviceConnectRequest connectRequest,
														DeviceKeyedTransactionConfig transactionKeyedConfig,
														DeviceTransactionRequest transactionRequest,
										  				CancellationToken cancellationToken)
	    {
	        return SendProcessTransactionRequest("ProcessKeyedTransaction", "wsdevice.asmx/ProcessKeyedTransaction", connectRequest, transactionKeyedConfig, transactionRequest, cancellationToken);
	    }

	    /// <summary>
	    /// Takes the config as object so both the keyed and non-keyed configs can share one path.
	    /// RequestBuilder.BuildProcessTransactionRequest receives it unchanged.
	    /// </summary>
	    private DeviceTransactionReply SendProcessTransactionRequest(string callerName, string urlPath, DeviceConnectRequest connectRequest,
	        object transactionKeyedConfig, // can be either DeviceKeyedTransactionConfig or DeviceTransactionConfig
	        DeviceTransactionRequest transactionRequest,
	        CancellationToken cancellationToken)
	    {
	        // Kept outside the try so both error replies can include it in responseurl.
	        var requestUrl = ServiceUrl + urlPath;

	        try
	        {
	            WriteLog(callerName + ": Starting.");

	            var postedXml = RequestBuilder.BuildProcessTransactionRequest(connectRequest, transactionKeyedConfig, transactionRequest).ToString(SaveOptions.DisableFormatting);
	            // Blocks until the full transaction reply arrives or the token is cancelled.
	            var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

	            // Any parse failure is reported through the general catch as an "Exception: ..."
	            // reply.
	            return ResponseParser.Parse<DeviceTransactionReply>(response);
	        }
	        catch (OperationCanceledException)
	        {
	            WriteLog(callerName + ": Cancelled, exiting.");

	            // Unlike the connect error replies, transaction error replies set no device make
	            // or model fields.
	            return new DeviceTransactionReply
	            {
	                response = "Error",
	                responsecode = "2",
	                description = "Cancelled",
	                responseurl = requestUrl
	            };
	        }
	        catch (Exception e)
	        {
	            WriteLog(callerName + ": Exception: " + Environment.NewLine + e);

	            // The stack trace is only logged; callers see e.Message in description.
	            return new DeviceTransactionReply
	            {
	                response = "Error",
	                responsecode = "2",
	                description = "Exception: " + e.Message,
	                responseurl = requestUrl
	            };
	        }
	        finally
	        {
	            WriteLog(callerName + ": Finished.");
	        }
    	}
        #endregion

        #region TransactionAsyncRequest
        /// <summary>
        /// Posts the same request body as ProcessTransaction, but to the ProcessTransactionAsync
        /// endpoint, and returns a DeviceTransactionAsyncReply. The call itself still blocks until
        /// the HTTP reply arrives.
        /// </summary>
        public DeviceTransactionAsyncReply ProcessTransactionAsync(DeviceConnectRequest connectRequest,
														DeviceTransactionConfig transactionConfig,
														DeviceTransactionRequest transactionRequest,
										  				CancellationToken cancellationToken)
        {
            return SendProcessTransactionAsyncRequest("ProcessTransactionAsync", "wsdevice.asmx/ProcessTransactionAsync", connectRequest, transactionConfig, transactionRequest, cancellationToken);
        }

	    /// <summary>
	    /// Keyed counterpart of ProcessTransactionAsync, sent through the same helper.
	    /// </summary>
	    public DeviceTransactionAsyncReply ProcessKeyedTransactionAsync(DeviceConnectRequest connectRequest,
														DeviceKeyedTransactionConfig transactionKeyedConfig,
														DeviceTransactionRequest transactionRequest,
										  				CancellationToken cancellationToken)
	    {
	        return SendProcessTransactionAsyncRequest("ProcessKeyedTransactionAsync", "wsdevice.asmx/ProcessKeyedTransactionAsync", connectRequest, transactionKeyedConfig, transactionRequest, cancellationToken);
	    }

	    /// <summary>
	    /// Same shape as SendProcessTransactionRequest except for the reply type it parses.
	    /// </summary>
	    private DeviceTransactionAsyncReply SendProcessTransactionAsyncRequest(string callerName, string urlPath, DeviceConnectRequest connectRequest,
	        object transactionKeyedConfig, // can be either DeviceKeyedTransactionConfig or DeviceTransactionConfig
	        DeviceTransactionRequest transactionRequest,
	        CancellationToken cancellationToken)
	    {
	        var requestUrl = ServiceUrl + urlPath;

	        try
	        {
	            WriteLog(callerName + ": Starting.");

	            // Built by the same method as the synchronous transaction, so both request kinds
	            // send identical XML bodies.
	            var postedXml = RequestBuilder.BuildProcessTransactionRequest(connectRequest, transactionKeyedConfig, transactionRequest).ToString(SaveOptions.DisableFormatting);
	            var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

	            // Parsed into the async reply type; which fields it carries is decided by
	            // ResponseParser and the reply class.
	            return ResponseParser.Parse<DeviceTransactionAsyncReply>(response);
	        }
	        catch (OperationCanceledException)
	        {
	            WriteLog(callerName + ": Cancelled, exiting.");

	            // The locally built async error replies leave responseurl unset, unlike those in
	            // SendProcessTransactionRequest.
	            return new DeviceTransactionAsyncReply
	            {
	                response = "Error",
	                responsecode = "2",
	                description = "Cancelled"
	            };
	        }
	        catch (Exception e)
	        {
	            WriteLog(callerName + ": Exception: " + Environment.NewLine + e);

	            // Failures give response "Error" and responsecode "2", the same codes the other
	            // operations use.
	            return new DeviceTransactionAsyncReply
	            {
	                response = "Error",
	                responsecode = "2",
	                description = "Exception: " + e.Message
	            };
	        }
	        finally
	        {
	            WriteLog(callerName + ": Finished.");
	        }
    	}
        #endregion

        #region CancelTransaction
        /// <summary>
        /// Not routed through a shared helper, but it keeps the same sequence: log Starting, build,
        /// post, parse, and log Finished in finally.
        /// </summary>
        public DeviceCancelTransactionReply CancelTransaction(DeviceCancelTransactionRequest request,
	    												CancellationToken cancellationToken)
        {
            // The endpoint is fixed here rather than passed in, since only this method uses it.
            var requestUrl = ServiceUrl + "wsdevice.asmx/CancelTransaction";

            try
            {
                WriteLog("CancelTransaction: Starting.");

                // Has its own request builder, separate from the transaction builders.
                var postedXml = RequestBuilder.BuildCancelTransactionRequest(request).ToString(SaveOptions.DisableFormatting);
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

                // A successful HTTP reply is parsed as-is; this method does not interpret
                // responsecode.
                return ResponseParser.Parse<DeviceCancelTransactionReply>(response);
            }
            catch (OperationCanceledException)
            {
                WriteLog("CancelTransaction: Cancelled, exiting.");

                // Cancelling the token for this call abandons the cancel request itself and
                // returns this local reply.
                return new DeviceCancelTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled",
                    responseurl = requestUrl
                };
            }
            catch (Exception e)
            {
                WriteLog("CancelTransaction: Exception: " + Environment.NewLine + e);

                return new DeviceCancelTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message,
                    responseurl = requestUrl
                };
            }
            finally
            {
                WriteLog("CancelTransaction: Finished.");
            }
        }
        #endregion

        #region Transaction Status
        /// <summary>
        /// Has the same error handling as CancelTransaction; its error replies include responseurl.
        /// </summary>
        public DeviceTransactionStatusReply CheckTransactionStatus(DeviceTransactionStatusRequest request,
                                                            CancellationToken cancellationToken)
        {
            // Computed before the try, like in the other operations, so the error replies below
            // can use it.
            var requestUrl = ServiceUrl + "wsdevice.asmx/CheckTransactionStatus";
            try
            {
                WriteLog("CheckTransactionStatus: Starting.");

                // Uses the status-specific request builder.
                var postedXml = RequestBuilder.BuildCheckTransactionStatusRequest(request).ToString(SaveOptions.DisableFormatting);
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

                return ResponseParser.Parse<DeviceTransactionStatusReply>(response);
            }
            catch (OperationCanceledException)
            {
                WriteLog("CheckTransactionStatus: Cancelled, exiting.");

                // The "Error" and "2" values here are produced locally and are not a status from
                // the server.
                return new DeviceTransactionStatusReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled",
                    responseurl = requestUrl
                };
            }
            catch (Exception e)
            {
                WriteLog("CheckTransactionStatus: Exception: " + Environment.NewLine + e);

                return new DeviceTransactionStatusReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message,
                    responseurl = requestUrl
                };
            }
            finally
            {
                WriteLog("CheckTransactionStatus: Finished.");
            }
        }

        #endregion

        #region Deferred Amount (Tip Adjust)
        /// <summary>
        /// Posts a deferred-amount request and parses the answer as a generic DeviceDataReply.
        /// </summary>
        public DeviceDataReply SetDeferredAmount(DeviceDeferredAmountVpnRequest request,
                                                    CancellationToken cancellationToken)
        {
            // The endpoint name here differs from the method's region label.
            var requestUrl = ServiceUrl + "wsdevice.asmx/SetDeferredAmount";
            try
            {
                WriteLog("SetDeferredAmount: Starting.");

                // The request type name differs from the other operations' request types, and it
                // has its own builder.
                var postedXml = RequestBuilder.BuildDeferredAmountRequest(request).ToString(SaveOptions.DisableFormatting);
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

                // Parsed into DeviceDataReply, a reply type not used by any other method in this
                // class.
                return ResponseParser.Parse<DeviceDataReply>(response);
            }
            catch (OperationCanceledException)
            {
                WriteLog("SetDeferredAmount: Cancelled, exiting.");

                // Error replies here leave responseurl unset.
                return new DeviceDataReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("SetDeferredAmount: Exception: " + Environment.NewLine + e);

                return new DeviceDataReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("SetDeferredAmount: Finished.");
            }
        }
        #endregion

        #region GetClientVpnIds
        /// <summary>
        /// Posts client credentials and parses the list of IDs the service returns.
        /// </summary>
        public GetClientVpnIdsReply GetClientVpnIds(ClientCredentialsRequest request,
                                                    CancellationToken cancellationToken)
        {
            // The endpoint uses upper-case "VPNIDs", while the method name does not, so the path
            // is written out here.
            var requestUrl = ServiceUrl + "wsdevice.asmx/GetClientVPNIDs";
            try
            {
                WriteLog("GetClientVpnIds: Starting.");

                // The credentials are serialized into the posted body.
                var postedXml = RequestBuilder.BuildCredentialsRequest(request).ToString(SaveOptions.DisableFormatting);
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

                return ResponseParser.Parse<GetClientVpnIdsReply>(response);
            }
            catch (OperationCanceledException)
            {
                WriteLog("GetClientVpnIds: Cancelled, exiting.");

                return new GetClientVpnIdsReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("GetClientVpnIds: Exception: " + Environment.NewLine + e);

                return new GetClientVpnIdsReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("GetClientVpnIds: Finished.");
            }
        }
        #endregion

        #region GetClientVpnPinpads
        /// <summary>
        /// Same flow as GetClientVpnIds, but with its own request type, builder and reply type.
        /// </summary>
        public GetClientVpnPinPadsReply GetClientVpnPinPads(GetClientVpnPinPadsRequest request,
                                                            CancellationToken cancellationToken)
        {
            var requestUrl = ServiceUrl + "wsdevice.asmx/GetClientVPNPinpads";
            try
            {
                WriteLog("GetClientVpnPinPads: Starting.");

                // Uses a request builder dedicated to this call.
                var postedXml = RequestBuilder.BuildGetClientVpnPinPadsRequest(request).ToString(SaveOptions.DisableFormatting);
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog);

                return ResponseParser.Parse<GetClientVpnPinPadsReply>(response);
            }
            catch (OperationCanceledException)
            {
                WriteLog("GetClientVpnPinPads: Cancelled, exiting.");

                return new GetClientVpnPinPadsReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("GetClientVpnPinPads: Exception: " + Environment.NewLine + e);

                return new GetClientVpnPinPadsReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("GetClientVpnPinPads: Finished.");
            }
        }

        #endregion

        #region Form/DCF Functions

        #region ProcessFormStart
        /// <summary>
        /// First of two ProcessFormStart overloads. This one builds its body from a formRequest,
        /// and both overloads post to the same endpoint.
        /// </summary>
        public ProcessFormStartReply ProcessFormStart(formRequest formRequest, CancellationToken cancellationToken)
        {
            // The URL is the same as in the GUID overload, so the server has to tell the two
            // requests apart by the posted XML.
            var requestUrl = ServiceUrl + "wsdevice.asmx/ProcessFormStart";
            try
            {
                WriteLog("ProcessFormStart: Starting.");

                var postedXml = RequestBuilder.BuildProcessFormStartRequest(formRequest).ToString(SaveOptions.DisableFormatting); //prepare request XML
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog); //send request and open reply

                return ResponseParser.Parse<ProcessFormStartReply>(response); // process result
            }
            catch (OperationCanceledException)
            {
                WriteLog("ProcessFormStart: Cancelled, exiting.");

                return new ProcessFormStartReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("ProcessFormStart: Exception: " + Environment.NewLine + e);

                return new ProcessFormStartReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("ProcessFormStart: Finished.");
            }
        }

        /// <summary>
        /// GUID-based overload; its log prefix "ProcessFormStart(Guid)" keeps its log lines apart
        /// from the other overload's.
        /// </summary>
        public ProcessFormStartReply ProcessFormStart(formRequestGUID formRequestGuid, CancellationToken cancellationToken)
        {
            var requestUrl = ServiceUrl + "wsdevice.asmx/ProcessFormStart";
            try
            {
                WriteLog("ProcessFormStart(Guid): Starting.");

                // The same builder is reused by ProcessFormUpdate, so these two requests have the
                // same body shape.
                var postedXml = RequestBuilder.BuildProcessFormStartGuidRequest(formRequestGuid).ToString(SaveOptions.DisableFormatting); //prepare request XML
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog); //send request and open reply

                return ResponseParser.Parse<ProcessFormStartReply>(response); // process result
            }
            catch (OperationCanceledException)
            {
                WriteLog("ProcessFormStart(Guid): Cancelled, exiting.");

                return new ProcessFormStartReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("ProcessFormStart(Guid): Exception: " + Environment.NewLine + e);

                return new ProcessFormStartReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("ProcessFormStart(Guid): Finished.");
            }
        }
        #endregion

        #region ProcessFormUpdate
        /// <summary>
        /// Reuses the form-start GUID builder for its body and differs from the GUID overload of
        /// ProcessFormStart only in endpoint and reply type.
        /// </summary>
        public ProcessFormUpdateReply ProcessFormUpdate(formRequestGUID formRequestGuid, CancellationToken cancellationToken)
        {
            var requestUrl = ServiceUrl + "wsdevice.asmx/ProcessFormUpdate";
            try
            {
                WriteLog("ProcessFormUpdate: Starting.");

                // Calls BuildProcessFormStartGuidRequest, not an update-specific builder.
                var postedXml = RequestBuilder.BuildProcessFormStartGuidRequest(formRequestGuid).ToString(SaveOptions.DisableFormatting); //prepare request XML
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog); //send request and open reply

                return ResponseParser.Parse<ProcessFormUpdateReply>(response); // process result
            }
            catch (OperationCanceledException)
            {
                WriteLog("ProcessFormUpdate: Cancelled, exiting.");

                return new ProcessFormUpdateReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("ProcessFormUpdate: Exception: " + Environment.NewLine + e);

                return new ProcessFormUpdateReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("ProcessFormUpdate: Finished.");
            }
        }

        #endregion // ProcessFormUpdate

        #region ProcessFormLineItem
        /// <summary>
        /// Posts a single line item per call and returns its reply.
        /// </summary>
        public ProcessFormLineItemReply ProcessFormLineItem(formLineItemRequest formLineItemRequest, CancellationToken cancellationToken)
        {
            var requestUrl = ServiceUrl + "wsdevice.asmx/ProcessFormLineItem";
            try
            {
                WriteLog("ProcessFormLineItem: Starting.");

                // Line items have their own request builder.
                var postedXml = RequestBuilder.BuildProcessFormLineItemRequest(formLineItemRequest).ToString(SaveOptions.DisableFormatting); //prepare request XML
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog); //send request and open reply

                return ResponseParser.Parse<ProcessFormLineItemReply>(response); // process result
            }
            catch (OperationCanceledException)
            {
                WriteLog("ProcessFormLineItem: Cancelled, exiting.");

                return new ProcessFormLineItemReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("ProcessFormLineItem: Exception: " + Environment.NewLine + e);

                return new ProcessFormLineItemReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("ProcessFormLineItem: Finished.");
            }
        }
        #endregion

        #region ProcessFormEnd
        /// <summary>
        /// Closes the form flow using a transaction-request GUID, which is a different request type
        /// from the form GUID used by start and update.
        /// </summary>
        public ProcessFormEndReply ProcessFormEnd(transReqGUID transRequestGuid, CancellationToken cancellationToken)
        {
            var requestUrl = ServiceUrl + "wsdevice.asmx/ProcessFormEnd";
            try
            {
                WriteLog("ProcessFormEnd: Starting.");

                // Shares this builder with GetFormReplies.
                var postedXml = RequestBuilder.BuildTransRequestGuidRequest(transRequestGuid).ToString(SaveOptions.DisableFormatting); //prepare request XML
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog); //send request and open reply

                return ResponseParser.Parse<ProcessFormEndReply>(response); // process result
            }
            catch (OperationCanceledException)
            {
                WriteLog("ProcessFormEnd: Cancelled, exiting.");

                return new ProcessFormEndReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("ProcessFormEnd: Exception: " + Environment.NewLine + e);

                return new ProcessFormEndReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("ProcessFormEnd: Finished.");
            }
        }

        #endregion

        #region GetFormReplies
        /// <summary>
        /// Sends the same kind of body as ProcessFormEnd, but to a different endpoint.
        /// </summary>
        public GetFormRepliesReply GetFormReplies(transReqGUID transRequestGuid, CancellationToken cancellationToken)
        {
            var requestUrl = ServiceUrl + "wsdevice.asmx/GetFormReplies";
            try
            {
                WriteLog("GetFormReplies: Starting.");

                var postedXml = RequestBuilder.BuildTransRequestGuidRequest(transRequestGuid).ToString(SaveOptions.DisableFormatting); //prepare request XML
                var response = Http.Post(requestUrl, postedXml, cancellationToken, "application/xml", "application/xml", WriteLog); //send request and open reply

                // Parsed by ResponseParser.ParseFormReplies instead of the generic Parse<T> used
                // by every other operation in this class.
                return ResponseParser.ParseFormReplies(response);
            }
            catch (OperationCanceledException)
            {
                WriteLog("GetFormReplies: Cancelled, exiting.");

                // Error replies here carry only the three status fields, like the other form
                // operations.
                return new GetFormRepliesReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Cancelled"
                };
            }
            catch (Exception e)
            {
                WriteLog("GetFormReplies: Exception: " + Environment.NewLine + e);

                return new GetFormRepliesReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Exception: " + e.Message
                };
            }
            finally
            {
                WriteLog("GetFormReplies: Finished.");
            }
        }

        #endregion
        #endregion
    }
}
