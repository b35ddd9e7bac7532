/*
 * Exposes a payment terminal through ITaldeToDevice by turning each call into Commands operations
 * or handing it to a Transaction or FormProcess. DeviceInitialize and DeviceUpdateURLs store the
 * status and transaction URLs, proxy choice and log callback, and DeviceConnect then creates the
 * Commands object that later calls use. All transaction entry points fold their settings into one
 * InternalDeviceTransactionConfig and run a Transaction synchronously, while
 * DeviceTransactionCancel reaches that same Transaction through a field. Replies report outcomes
 * as response strings with code 0 for Success, 1 for Fail and 2 for Error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Net;

using IngenicoCommands;

using TaldeTo.Devices;
using NorlaZa;

using Transaction = IngenicoHALInterface.Transactions.Transaction;

using System.Xml.Linq;
using System.Diagnostics;

using IngenicoHALInterface.Transactions;

namespace IngenicoHALInterface
{
    /// <summary>
    /// Adapter that maps ITaldeToDevice calls onto the terminal command layer. At most one
    /// transaction or one form process is active at a time. The transaction methods refuse to start
    /// while a form process exists, and the form methods throw while a transaction exists.
    /// </summary>
    public class HALInterface : NorlaZa.ITaldeToDevice
    {
        #region fields

        /// <summary>
        /// Static store/forward transaction status URL
        /// </summary>
        internal static string _statsURL;

        /// <summary>
        /// Static store/forward transaction URL
        /// </summary>
        internal static string _transURL;

        /// <summary>
        /// Underlying commands class 
        /// </summary>
        internal Commands _commands;

        /// <summary>
        /// Debug flag handed to each transaction
        /// </summary>
        private bool _debug;

        /// <summary>
        /// Pending transaction
        /// </summary>
        private Transaction _transaction;

        /// <summary>
        /// Callback for local log
        /// </summary>
        private Action<string> _clientLogCallback;

        /// <summary>
        /// Cardholder form processing required
        /// </summary>
        private FormProcess _formProcess;

        /// <summary>
        /// Preconfigured web proxy for client-defined proxy
        /// </summary>
        private IWebProxy _webProxy;

        /// <summary>
        /// If using client-defined proxy
        /// </summary>
        private bool _usePreconfiguredWebProxy;

        #endregion //fields

        #region ITaldeToDevice methods

        /// <summary>
        /// Refreshes settings after initialization. Blank or whitespace URLs leave the stored ones
        /// in place; the URL fields are static, so a change reaches every instance and every
        /// Transaction created later. The proxy flag and proxy are overwritten on each call, so
        /// omitting them turns the preconfigured proxy off. This is the only method that sets the
        /// debug flag handed to transactions.
        /// </summary>
        public void DeviceUpdateURLs(bool debug, string statsURL, string transURL, bool usePreconfiguredWebProxy = false, IWebProxy webProxy = null)
        {
            _debug = debug;

            if (!string.IsNullOrWhiteSpace(statsURL))
            {
                _statsURL = statsURL;
            }

            if (!string.IsNullOrWhiteSpace(transURL))
            {
                _transURL = transURL;
            }

            //proxy settings
            _usePreconfiguredWebProxy = usePreconfiguredWebProxy;
            _webProxy = webProxy;
        }

        /// <summary>
        /// Sets the URLs the same way as DeviceUpdateURLs and stores the log callback that
        /// DeviceConnect, each Transaction and each FormProcess receive. DeviceConnect invokes that
        /// callback without a null check, so one should be supplied before connecting. When
        /// dataLists is given, its AID and RID lists go into static Transaction fields and apply to
        /// all later transactions; a null dataLists keeps whatever was set before.
        /// </summary>
        public void DeviceInitialize(string statsURL, string transURL, DeviceDataLists dataLists, Action<string> logCallback, bool usePreconfiguredWebProxy = false, IWebProxy webProxy = null)
        {
            if (!string.IsNullOrWhiteSpace(statsURL))
            {
                _statsURL = statsURL;
            }

            if (!string.IsNullOrWhiteSpace(transURL))
            {
                _transURL = transURL;
            }

            _clientLogCallback = logCallback;

            if (dataLists != null)
            {
                Transaction._debitAID = dataLists.DebitAID;
                Transaction._dualAID = dataLists.DualAID;
                Transaction._RIDsBrand = dataLists.RIDsBrand;
            }

            //proxy settings
            _usePreconfiguredWebProxy = usePreconfiguredWebProxy;
            _webProxy = webProxy;
        }

        /// <summary>
        /// Builds connection settings from the request, opens a new Commands link, shows the
        /// Welcome prompt and reads device characteristics to fill make and model. The connection
        /// type is compared in lower case: serial and usb have their own branches and any other
        /// value falls to the IP settings. Settings are parsed before the try, so a null type or
        /// autodetect field, or a malformed USB id, raises an exception to the caller rather than
        /// an Error reply.
        /// </summary>
        public DeviceConnectReply DeviceConnect(DeviceConnectRequest req)
        {
            var reply = new DeviceConnectReply();

            // Only a live link blocks a new connect; a Commands object left from a failed attempt
            // reports not connected and is replaced below.
            if (_commands != null && _commands.Connected)
            {
                reply.response = "Fail";
                reply.responsecode = "1";
                reply.description = "ALREADY CONNECTED";
                return reply;
            }
       
            TaldeTo.Devices.CommSettings connectionSettings = null;
            if (req.connectiontype.ToLower() == "serial")
            {
                SerialInterface serialSettings = new SerialInterface();
                serialSettings.ComPort = req.commport;
                // Autodetect accepts "1" or "yes" in any case; any other value turns it off and
                // the explicit line settings below are used.
                if (req.autodetect == "1" || req.autodetect.ToLower() == "yes")
                {
                    serialSettings.AutoDetect = TaldeTo.Devices.AutoDetect.On;
                }
                else
                {
                    serialSettings.AutoDetect = TaldeTo.Devices.AutoDetect.Off;
                    // Numeric baud, data and stop values are cast straight to the device enums
                    // without range checks.
                    serialSettings.BaudRate = (TaldeTo.Devices.BaudRate)req.baudrate;
                    serialSettings.DataBits = (TaldeTo.Devices.DataBits)req.databits;
                    serialSettings.StopBits = (TaldeTo.Devices.StopBits)req.stopbits;
                    req.parity = req.parity.ToLower();
                    // Parity is lowercased in the request object itself, so the caller's object
                    // changes; "even" and "odd" map to their modes and any other text means None.
                    serialSettings.Parity = req.parity == "even" ? TaldeTo.Devices.Parity.Even :
                                            req.parity == "odd" ? TaldeTo.Devices.Parity.Odd :
                                            TaldeTo.Devices.Parity.None;
                    // Both "xonxoff" and "xon/xoff" select XonXoff; any unrecognized value means
                    // no flow control.
                    req.flowcontrol = req.flowcontrol.ToLower();
                    serialSettings.FlowControl = req.flowcontrol == "hardware" ? TaldeTo.Devices.FlowControl.Hardware :
                                                 req.flowcontrol == "xonxoff" || req.flowcontrol == "xon/xoff" ? TaldeTo.Devices.FlowControl.XonXoff :
                                                 TaldeTo.Devices.FlowControl.None;
                }
                connectionSettings = serialSettings;
            }
            else if (req.connectiontype.ToLower() == "usb")
            {
                var usbSettings = new USBInterface();
                if (req.autodetect == "1" || req.autodetect.ToLower() == "yes")
                {
                    usbSettings.AutoDetect = TaldeTo.Devices.AutoDetect.On;
                }
                else
                {
                    usbSettings.AutoDetect = TaldeTo.Devices.AutoDetect.Off;
                }
                // Product and vendor ids are parsed as hexadecimal text, so "0060" becomes 96.
                // They are set whether or not autodetect is on.
                usbSettings.ProductId = Convert.ToUInt16(req.productid, 16);
                usbSettings.VendorId = Convert.ToUInt16(req.vendorid, 16);
                connectionSettings = usbSettings;
            }
            else
            {
                // Reached for any connection type other than serial or usb. The port is formatted
                // with the invariant culture.
                connectionSettings = new EthernetInterface()
                {
                    IP = req.ip,
                    Port = req.port.ToString(CultureInfo.InvariantCulture)
                };
            }

            Dictionary<string, string> caracteristics = null;
            try
            {
                // A new Commands is created on every attempt and kept even if Connect fails, which
                // is why later calls check Connected as well as null.
                _commands = new Commands();
                _commands.Connect(connectionSettings);
                // A failed link is reported as Fail with the text Commands supplies, and the
                // Welcome prompt and characteristics read are skipped.
                if (!_commands.Connected)
                {
                    reply.response = "Fail";
                    reply.responsecode = "1";
                    reply.description = _commands.NotConnectedMessage;
                    _clientLogCallback(reply.description);
                    return reply;
                }

                // Success is set before the prompt and characteristics read; if either throws, the
                // catch overwrites it with Error although the link stays open.
                reply.response = "Success";
                reply.responsecode = "0";
                if (connectionSettings is SerialInterface)
                {
                    reply.description = "Connected on " + (connectionSettings as SerialInterface).ComPort;
                }
                else if (connectionSettings is USBInterface)
                {
                    // X2 prints at least two uppercase hex digits, so product id 96 shows as "60"
                    // and 5 as "05".
                    reply.description = "Connected on USB PID " + (connectionSettings as USBInterface).ProductId.ToString("X2", CultureInfo.InvariantCulture) +
                                        " VID " + (connectionSettings as USBInterface).VendorId.ToString("X2", CultureInfo.InvariantCulture);
                }
                else
                {
                    reply.description =
                        "Connected on " + (connectionSettings as EthernetInterface).IP + ":" +
                        (connectionSettings as EthernetInterface).Port;
                }

                // Puts the Welcome text on the terminal's idle form; Reset sends the same request
                // after a hard reset.
                _commands.FormEntryRequest("MSG.K3Z", "PROMPTLINE1", "Welcome");

                caracteristics = _commands.GetCaracteristics();

                // First throws if no Manufacturer or Device key exists, as the indexer does for
                // the serial number and version keys below, sending control to the catch.
                reply.deviceMake = caracteristics.Where(x => x.Key.Equals("Manufacturer")).First().Value;
                reply.deviceModel = caracteristics.Where(x => x.Key.Equals("Device")).First().Value;
                _clientLogCallback(string.Format(@"{0}: {1}/{2} - serial {3} - RBA {4}", reply.description, reply.deviceMake, reply.deviceModel,
                    caracteristics["ManufacturerSerialNumber"], caracteristics["ApplicationVersion"]));
            }
            catch (Exception e)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                // Collects the message of the exception and each inner exception, each followed by
                // CR LF; an outer "A" wrapping "B" gives "A", CR LF, "B", CR LF.
                while (e != null)
                {
                    reply.description += e.Message + "\r\n";
                    e = e.InnerException;
                }
                _clientLogCallback(reply.description);
            }

            return reply;
        }

        /// <summary>
        /// Reports Fail when there is no live link. Otherwise Disconnect is attempted and _commands
        /// is cleared in the finally block even if it throws, so the next DeviceConnect builds a
        /// fresh Commands.
        /// </summary>
        public DeviceDisconnectReply DeviceDisconnect()
        {
            var reply = new DeviceDisconnectReply();

            if (_commands == null || !_commands.Connected)
            {
                reply.response = "Fail";
                reply.responsecode = "1";
                reply.description = "NOT CONNECTED";
                return reply;
            }

            try
            {
                _commands.Disconnect();
                reply.response = "Success";
                reply.responsecode = "0";
                reply.description = "Disconnected";
            }
            catch (Exception e)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = e.Message;
            }
            finally
            {
                _commands = null;
            }

            return reply;
        }

        public void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req,
                                                    Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback)
        {
            // Casting null to the string-taking Func selects the IIAS overload; a bare null would
            // match both that and the BIN-lookup overload and not compile.
            DeviceProcessKeyedTransaction(cfg, req, replyCallback, statusCallback, (Func<string, Dictionary<string, string>>)null);
        }

        public void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req,
                                                    Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, 
                                                    Func<string, Dictionary<string, string>> iiasCallback)
        {
            // Keyed mapping: contactless, EMV, swipe, PIN debit and cashback are forced off and
            // manual entry on, while address, ZIP and CVV2 prompts come from the caller. EMV
            // connectivity status and merchant decision are not copied and keep the config's
            // defaults. The IIAS callback is forwarded and the BIN-lookup slot is null.
            var transactionConfig = new InternalDeviceTransactionConfig();

            //use keyed fields
            transactionConfig.cfg_cashback = "0";
            transactionConfig.cfg_contactlessMode = "None";
            transactionConfig.cfg_credit = cfg.cfg_credit;
            transactionConfig.cfg_EBT = cfg.cfg_EBT;
            transactionConfig.cfg_FoodStamps = cfg.cfg_FoodStamps;
            transactionConfig.cfg_WIC = cfg.cfg_WIC;
            transactionConfig.cfg_emvEnabled = "0";
            transactionConfig.cfg_gift = cfg.cfg_gift;
            transactionConfig.cfg_PINdebit = "0";
            transactionConfig.cfg_receipt = cfg.cfg_receipt;
            transactionConfig.cfg_signature = cfg.cfg_signature;
            transactionConfig.cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold;
            transactionConfig.cfg_NOCVM_SignatureThreshold = cfg.cfg_NOCVM_SignatureThreshold;
            transactionConfig.cfg_surcharge = cfg.cfg_surcharge;
            transactionConfig.cfg_swipeEnabled = "0";
            transactionConfig.cfg_tip = cfg.cfg_tip;
            transactionConfig.cfg_totals = cfg.cfg_totals;
            transactionConfig.cfg_requireEncryption = cfg.cfg_requireEncryption;
            transactionConfig.cfg_manualEnabled = "1";

            transactionConfig.cfg_addressprompt = cfg.cfg_addressprompt;
            transactionConfig.cfg_zipprompt = cfg.cfg_zipprompt;
            transactionConfig.cfg_cvv2prompt = cfg.cfg_cvv2prompt;

            DeviceProcessTransaction(transactionConfig, req, replyCallback, statusCallback, iiasCallback, null);
        }


        public void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req,
                                                    Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, 
                                                    Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Same keyed mapping as the overload above; only the BIN-lookup callback is forwarded
            // and the IIAS slot is null.
            var transactionConfig = new InternalDeviceTransactionConfig();

            //use keyed fields
            transactionConfig.cfg_cashback = "0";
            transactionConfig.cfg_contactlessMode = "None";
            transactionConfig.cfg_credit = cfg.cfg_credit;
            transactionConfig.cfg_EBT = cfg.cfg_EBT;
            transactionConfig.cfg_FoodStamps = cfg.cfg_FoodStamps;
            transactionConfig.cfg_WIC = cfg.cfg_WIC;
            transactionConfig.cfg_emvEnabled = "0";
            transactionConfig.cfg_gift = cfg.cfg_gift;
            transactionConfig.cfg_PINdebit = "0";
            transactionConfig.cfg_receipt = cfg.cfg_receipt;
            transactionConfig.cfg_signature = cfg.cfg_signature;
            transactionConfig.cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold;
            transactionConfig.cfg_NOCVM_SignatureThreshold = cfg.cfg_NOCVM_SignatureThreshold;
            transactionConfig.cfg_surcharge = cfg.cfg_surcharge;
            transactionConfig.cfg_swipeEnabled = "0";
            transactionConfig.cfg_tip = cfg.cfg_tip;
            transactionConfig.cfg_totals = cfg.cfg_totals;
            transactionConfig.cfg_requireEncryption = cfg.cfg_requireEncryption;
            transactionConfig.cfg_manualEnabled = "1";

            transactionConfig.cfg_addressprompt = cfg.cfg_addressprompt;
            transactionConfig.cfg_zipprompt = cfg.cfg_zipprompt;
            transactionConfig.cfg_cvv2prompt = cfg.cfg_cvv2prompt;

            DeviceProcessTransaction(transactionConfig, req, replyCallback, statusCallback, null, iiasBINLookupCallback);
        }

        public void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req,
                                                Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback)
        {
            // Typed null picks the IIAS overload, as in the four-argument keyed overload.
            DeviceProcessTransaction(cfg, req, replyCallback, statusCallback, (Func<string, Dictionary<string, string>>)null);
        }

        public void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req,
                                                Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback,
                                                Func<string, Dictionary<string, string>> iiasCallback)
        {
            // Device-read mapping: every card-reading option comes from the caller's config, while
            // manual entry and its address, ZIP and CVV2 prompts are forced off. Unlike the keyed
            // path, EMV connectivity status and merchant decision are copied.
            var transactionConfig = new InternalDeviceTransactionConfig();

            transactionConfig.cfg_cashback = cfg.cfg_cashback;
            transactionConfig.cfg_contactlessMode = cfg.cfg_contactlessMode;
            transactionConfig.cfg_credit = cfg.cfg_credit;
            transactionConfig.cfg_EBT = cfg.cfg_EBT;
            transactionConfig.cfg_FoodStamps = cfg.cfg_FoodStamps;
            transactionConfig.cfg_WIC = cfg.cfg_WIC;
            transactionConfig.cfg_emvEnabled = cfg.cfg_emvEnabled;
            transactionConfig.cfg_gift = cfg.cfg_gift;
            transactionConfig.cfg_PINdebit = cfg.cfg_PINdebit;
            transactionConfig.cfg_receipt = cfg.cfg_receipt;
            transactionConfig.cfg_signature = cfg.cfg_signature;
            transactionConfig.cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold;
            transactionConfig.cfg_NOCVM_SignatureThreshold = cfg.cfg_NOCVM_SignatureThreshold;
            transactionConfig.cfg_surcharge = cfg.cfg_surcharge;
            transactionConfig.cfg_swipeEnabled = cfg.cfg_swipeEnabled;
            transactionConfig.cfg_tip = cfg.cfg_tip;
            transactionConfig.cfg_totals = cfg.cfg_totals;
            transactionConfig.cfg_requireEncryption = cfg.cfg_requireEncryption;
            transactionConfig.cfg_emvConnectivityStatus = cfg.cfg_emvConnectivityStatus;
            transactionConfig.cfg_emvMerchantDecision = cfg.cfg_emvMerchantDecision;
            transactionConfig.cfg_manualEnabled = "0";

            transactionConfig.cfg_addressprompt = "0";
            transactionConfig.cfg_zipprompt = "0";
            transactionConfig.cfg_cvv2prompt = "0";

            DeviceProcessTransaction(transactionConfig, req, replyCallback, statusCallback, iiasCallback, null);
        }

        public void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req,
                                                Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, 
                                                Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Identical mapping to the overload above; only the BIN-lookup callback is forwarded
            // and the IIAS slot is null.
            var transactionConfig = new InternalDeviceTransactionConfig();

            transactionConfig.cfg_cashback = cfg.cfg_cashback;
            transactionConfig.cfg_contactlessMode = cfg.cfg_contactlessMode;
            transactionConfig.cfg_credit = cfg.cfg_credit;
            transactionConfig.cfg_EBT = cfg.cfg_EBT;
            transactionConfig.cfg_FoodStamps = cfg.cfg_FoodStamps;
            transactionConfig.cfg_WIC = cfg.cfg_WIC;
            transactionConfig.cfg_emvEnabled = cfg.cfg_emvEnabled;
            transactionConfig.cfg_gift = cfg.cfg_gift;
            transactionConfig.cfg_PINdebit = cfg.cfg_PINdebit;
            transactionConfig.cfg_receipt = cfg.cfg_receipt;
            transactionConfig.cfg_signature = cfg.cfg_signature;
            transactionConfig.cfg_swipeReceiptThreshold = cfg.cfg_swipeReceiptThreshold;
            transactionConfig.cfg_NOCVM_SignatureThreshold = cfg.cfg_NOCVM_SignatureThreshold;
            transactionConfig.cfg_surcharge = cfg.cfg_surcharge;
            transactionConfig.cfg_swipeEnabled = cfg.cfg_swipeEnabled;
            transactionConfig.cfg_tip = cfg.cfg_tip;
            transactionConfig.cfg_totals = cfg.cfg_totals;
            transactionConfig.cfg_requireEncryption = cfg.cfg_requireEncryption;
            transactionConfig.cfg_emvConnectivityStatus = cfg.cfg_emvConnectivityStatus;
            transactionConfig.cfg_emvMerchantDecision = cfg.cfg_emvMerchantDecision;
            transactionConfig.cfg_manualEnabled = "0";

            transactionConfig.cfg_addressprompt = "0";
            transactionConfig.cfg_zipprompt = "0";
            transactionConfig.cfg_cvv2prompt = "0";

            DeviceProcessTransaction(transactionConfig, req, replyCallback, statusCallback, null, iiasBINLookupCallback);
        }

        //Engine to process a transaction based on external configurations
        private void DeviceProcessTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, 
                                                Action<DeviceTransactionReply> transactionCallback, Action<string> statusCallback, 
                                                Func<string, Dictionary<string, string>> iiasCallback,
                                                Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // An active form process blocks the transaction; the refusal goes through the reply
            // callback as Error code 2 instead of an exception.
            if (_formProcess != null)
            {
                transactionCallback(new DeviceTransactionReply() { response = "Error", responsecode = "2",
                                        description = "Ongoing form process: can not process request." });
                return;
            }

            //create transaction object and start processing
            _transaction = new Transaction(_commands, _debug, _statsURL, _transURL, _usePreconfiguredWebProxy, _webProxy, _clientLogCallback);
            // Process runs on the calling thread and returns when the transaction is finished.
            // _transaction is assigned before this call so a cancel arriving while it runs, and
            // the form methods, can see it.
            _transaction.Process(cfg, req, transactionCallback, statusCallback, iiasCallback, iiasBINLookupCallback);

            //clean up
            _transaction.End();
            // Clearing the field after End lets form methods run again and makes a later cancel
            // find no transaction.
            _transaction = null;
        }

        public void DeviceSetDeferredAmount(DeviceDeferredAmountRequest deferredAmount)
        {
            throw new NotSupportedException();
        }
        public DevicePassThroughReply DevicePassThrough(string command, Action<string> responseCallback)
        {
            // Callers get null rather than a reply object, so they must check for null.
            return null;
        }
        public DeviceCapabilitiesReply DeviceGetCapabilities()
        {
            // Returns null, as DevicePassThrough does.
            return null;
        }

        public DeviceTransactionCancelReply DeviceTransactionCancel()
        {
            var reply = new DeviceTransactionCancelReply();
            // With no active transaction the property access below throws and the catch returns
            // Error with that exception's message.
            try
            {
                //cases where posting or has posted
                if (_transaction.IsPosting || _transaction.HasPosted)
                {
                    reply.response = "Fail";
                    reply.responsecode = "1";
                    reply.description = "Transaction is Posting; can NOT cancel!";
                }

                else
                {
                    _transaction.Cancel();
                    reply.response = "Success";
                    reply.responsecode = "0";
                    reply.description = "Cancelled";
                }
            }
            catch (Exception e)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = e.Message;
            }
            return reply;
        }

        /// <summary>
        /// Applies configuration XML from up to three sections: Config holds parameters built into
        /// a terminal configuration, Contact and Contactless hold EMV files downloaded under fixed
        /// names. Offline is sent after each present section, in that order. The method returns
        /// nothing; the reply always reaches responseCallback from the finally block, including the
        /// early Fail return.
        /// </summary>
        public void DeviceConfigure(string xml, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            var reply = new DeviceDataReply();
            try
            {
                // The root element is the Ingenico element or must contain one. Without one, the
                // accesses below throw and the reply is Error.
                var root = XElement.Parse(xml);
                // Only a direct child named Ingenico is searched, not deeper descendants.
                var ingenico = root.Name.LocalName == "Ingenico" ? root : root.Element("Ingenico");

                var eConfig = ingenico.Element("Config");
                var eContact = ingenico.Element("Contact");
                var eContactless = ingenico.Element("Contactless");

                // A section counts only if its text is non-blank; Value joins all descendant text,
                // so an element holding only empty child elements counts as absent.
                bool configPresent = eConfig != null && !string.IsNullOrWhiteSpace(eConfig.Value);
                bool contactPresent = eContact != null && !string.IsNullOrWhiteSpace(eContact.Value);
                bool contactlessPresent = eContactless != null && !string.IsNullOrWhiteSpace(eContactless.Value);

                // No usable section gives Fail code 1; the return still passes through finally, so
                // the callback receives this reply.
                if (!configPresent && !contactPresent && !contactlessPresent)
                {
                    reply.response = "Fail";
                    reply.responsecode = "1";
                    reply.description = "No configuration data found";
                    return;
                }

                //set a flag to indicate whether device has been reset
                bool isDeviceReset = false;
                string result = string.Empty;

                if (configPresent)
                {
                    if (statusCallback != null)
                    {
                        statusCallback("Configuring DFS parameters");
                    }

                    // Config text is converted by BuildIngenicoConfig before being sent; this
                    // section alone does not set the reboot flag.
                    _commands.Configure(_commands.BuildIngenicoConfig(eConfig.Value));

                    //send offline response to device
                    _commands.Offline();

                    // Config is handled first, so when present it always heads the result list.
                    result = "Config";

                    if (statusCallback != null)
                    {
                        statusCallback("Success");
                    }
                }

                if (contactPresent)
                {
                    if (statusCallback != null)
                    {
                        statusCallback(@"Uploading EMVCONTACT.XML");
                    }

                    // The contact EMV text is sent as UTF-8 bytes, encoded by EncodeFileContents,
                    // under the fixed name EMVCONTACT.XML; the third argument is true for both EMV
                    // files.
                    _commands.Download("EMVCONTACT.XML", _commands.EncodeFileContents(Encoding.UTF8.GetBytes(eContact.Value)), true);

                    //send offline response to device 
                    _commands.Offline();

                    // Builds a comma-separated list; with Config and Contactless present the final
                    // description reads "Items configured: Config, Contactless - Rebooted device".
                    result += string.IsNullOrWhiteSpace(result) ? "Contact" : ", Contact";

                    if (statusCallback != null)
                    {
                        statusCallback("Success");
                    }

                    isDeviceReset = true;
                }

                if (contactlessPresent)
                {
                    if (statusCallback != null)
                    {
                        statusCallback(@"Uploading EMVCLESS.XML");
                    }

                    // Same download steps as the contact file, under the name EMVCLESS.XML.
                    _commands.Download("EMVCLESS.XML", _commands.EncodeFileContents(Encoding.UTF8.GetBytes(eContactless.Value)), true);

                    //send offline response to device 
                    _commands.Offline();

                    result += string.IsNullOrWhiteSpace(result) ? "Contactless" : ", Contactless";

                    if (statusCallback != null)
                    {
                        statusCallback("Success");
                    }

                    isDeviceReset = true;
                }

                //reset device
                if (isDeviceReset)
                {
                    if (statusCallback != null)
                    {
                        statusCallback("Rebooting device");
                    }

                    // One reboot follows all downloads rather than one per file; unlike the Reboot
                    // method, _commands is kept here.
                    _commands.Reboot();
                }

                reply.response = "Success";
                reply.responsecode = "0";
                reply.description = @"Items configured: " + result + (isDeviceReset ? " - Rebooted device" : "");
                return;
            }
            catch (Exception e)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                // The exception type name is included, e.g. "DeviceConfigure
                // [NullReferenceException]: ..." when no Ingenico element is found or no Commands
                // object exists.
                reply.description = @"DeviceConfigure [" + e.GetType().Name + @"]: " + e.Message;
                return;
            }
            finally
            {
                // The callback is optional; when null the reply is discarded.
                if (responseCallback != null)
                {
                    responseCallback(reply);
                }
            }
        }

        public void DeviceDownload(byte[] data, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            // The bytes are read as UTF-8 text of the same XML that DeviceConfigure accepts.
            DeviceConfigure(Encoding.UTF8.GetString(data), responseCallback, statusCallback);
        }

        /// <summary>
        /// A missing Commands object and a dead link are both Error code 2 here, while Reboot
        /// reports a dead link as Fail code 1.
        /// </summary>
        public DeviceResetReply Reset()
        {
            var reply = new DeviceResetReply();

            if (_commands == null)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = "No 'command' object instantiated.";
                return reply;
            }

            if (!_commands.Connected)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = "Not connected.";
                return reply;
            }

            try
            {
                //send online response to device 
                _commands.Online();

                //hard reset (non-power) the device
                _commands.HardReset();

                //send offline response to device 
                _commands.Offline();

                //setup form message
                _commands.FormEntryRequest(@"MSG.K3Z", @"PROMPTLINE1", "Welcome");

                reply.response = "Success";
                reply.responsecode = "0";
                reply.description = "Hard Reset";
            }
            catch (Exception e)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = e.Message;
            }
            return reply;
        }

        /// <summary>
        /// Reboot
        /// </summary>
        /// <returns></returns>
        public DeviceRebootReply Reboot()
        {
            var reply = new DeviceRebootReply();
            if (_commands == null)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = "No 'command' object instantiated.";
                return reply;
            }

            // Fail code 1 here, unlike the Error code Reset uses for the same case.
            if (!_commands.Connected)
            {
                reply.response = "Fail";
                reply.responsecode = "1";
                reply.description = "Not connected.";
                return reply;
            }

            // After Reboot the Commands object is disposed and cleared, so DeviceConnect must run
            // again before other device calls. There is no catch, so exceptions from these calls
            // reach the caller.
            _commands.Reboot();
            _commands.Dispose();
            _commands = null;
            reply.response = "Success";
            reply.responsecode = "0";
            reply.description = "Rebooting";
            return reply;
        }

        /// <summary>
        /// Start form process.  THIS IS NOT STARTED IN THREAD.  Client must handle this!
        /// </summary>
        /// <param name="formRequest"></param>
        /// <param name="formCallback"></param>
        public void DeviceProcessFormStart(DeviceFormRequest formRequest, Action<DeviceFormReplyBase> formCallback)
        {
            if (_transaction != null)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }

            // The first Start creates the FormProcess with the current Commands and log callback.
            // Later Starts reuse it and replace its callback only when a non-null one is given, so
            // passing null keeps the previous callback.
            if (_formProcess == null)
            {
                _formProcess = new FormProcess(_commands, _clientLogCallback);
                _formProcess.ClientFormCallback = formCallback;
            }
            else if (formCallback != null)
            {
                _formProcess.ClientFormCallback = formCallback;
            }
            // Each Start passes its request to the same FormProcess until DeviceProcessFormEnd
            // clears it.
            _formProcess.Start(formRequest);
        }

        /// <summary>
        /// Update an existing display form
        /// </summary>
        /// <param name="formRequest"></param>
        public void DeviceProcessFormUpdate(DeviceFormRequest formRequest)
        {
            if (_transaction != null)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }

            if (_formProcess == null)
            {
                throw new InvalidOperationException("No ongoing form process: can not process request.");
            }

            // Acts on the form created by DeviceProcessFormStart; without one the check above
            // throws.
            _formProcess.Update(formRequest);
        }

        /// <summary>
        /// Update an existing display form to add line item purchases
        /// </summary>
        /// <param name="formLineItemRequest"></param>
        public void DeviceProcessFormLineItem(DeviceFormLineItemRequest formLineItemRequest)
        {
            if (_transaction != null)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }

            if (_formProcess == null)
            {
                throw new InvalidOperationException("No ongoing form process: can not process request.");
            }

            // Line items go to the same FormProcess as Update, under the same two checks.
            _formProcess.LineItem(formLineItemRequest);
        }

        /// <summary>
        /// End form process: DO NOT START in thread
        /// </summary>
        public void DeviceProcessFormEnd()
        {
            if (_transaction != null)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }

            if (_formProcess == null)
            {
                throw new InvalidOperationException("No ongoing form process: can not process request.");
            }

            // End runs before the field is cleared; clearing it lets DeviceProcessTransaction run
            // again and makes the next Start create a new FormProcess.
            _formProcess.End();
            _formProcess = null;
        }

        #endregion //ITaldeToDevice methods
    }
}
