/*
 * Adapts a card-terminal driver to the ITaldeToDevice interface. The constructor builds a set of
 * driver modules and wires them together through one shared SU holder. Each public call then
 * delegates to those modules, mostly s.dll, and turns their scd915ErrorType results into reply
 * objects carrying response, responsecode and description. Per the existing method comments,
 * DeviceInitialize comes first and DeviceConnect after it; DeviceConnect reads its settings from
 * an INI file. Transactions and form sessions exclude each other through _transactionInProgress
 * and _formProcess. Transaction replies are captured by TransactionReplyHandler during the driver
 * call and handed to the caller's replyCallback once that call returns.
 */
using System;
using TalsaNex;
using System.Linq;
using NorlaZa;
using System.Threading;
using System.Net;
using System.Collections.Generic;

namespace GalreRo
{
    /// <summary>
    /// Keeps the module holder plus session state: URLs, proxy, debug flag, the last transaction
    /// reply and the active form session. Most public methods copy debug into s.mbase before doing
    /// any work, so a change to debug takes effect on the next call.
    /// </summary>
    public class HALInterface : ITaldeToDevice
    {
        /// <summary>
        /// Plain holder of references to every driver module. The one instance is passed to each
        /// module's setupParms, returned by GetPointers and assigned to FormProcess.S, so all of
        /// them see the same module objects.
        /// </summary>
        public class SU
        {            
            public EMV emv;
            public scd915DLLBase dll;
            public msgGlobals mglobals;
            public transaction transact;
            public serialPortHandler sph;
            public msgBase mbase;
            public signatureHandler sH;
            public commonCode cC;
            public Command command;
            public DCommands dcommands;

        }

        /// <summary>
        /// Created together with the interface object, so it is never null. Its fields stay null
        /// until the constructor has filled them.
        /// </summary>
        private SU s = new SU();

        /// <summary>
        /// Copied into s.mbase.debug at the start of most calls and into the driver config in
        /// DeviceConnect. DeviceInitialize sets it to true when a logging callback is supplied.
        /// </summary>
        public bool debug;
        public string version = "1.0.0";
        /// <summary>
        /// Default endpoint used until DeviceInitialize or DeviceUpdateURLs supplies a non-blank
        /// replacement; DeviceConnect passes it to the driver in its config.
        /// </summary>
        internal string statsURL = "https://stats.cardservice.example";
        internal string transURL = "https://trans.cardservice.example";
        /// <summary>
        /// Set only by DeviceInitialize and only when non-null. DeviceConnect uses it to log each
        /// setup step's result, and FormProcess receives it when a form session is created.
        /// </summary>
        internal Action<string> loggingCallback;
        /// <summary>
        /// Stored by DeviceInitialize or DeviceUpdateURLs and passed to the driver config in
        /// DeviceConnect, together with UsePreconfigProxy.
        /// </summary>
        internal IWebProxy Proxy;
        internal bool UsePreconfigProxy;
        /// <summary>
        /// Set in DeviceInitialize and handed straight to the EMV module.
        /// </summary>
        internal DeviceDataLists DataLists;
        /// <summary>
        /// Reset to null when a transaction starts and filled by TransactionReplyHandler while the
        /// driver runs. A null value after a failed driver call means no reply was produced.
        /// </summary>
        private DeviceTransactionReply LastTransactionReply;
        /// <summary>
        /// True from the start of a transaction until its reply is delivered, or until a successful
        /// cancel. The form methods check it and refuse to run while it is set.
        /// </summary>
        private bool _transactionInProgress;
        /// <summary>
        /// Non-null between DeviceProcessFormStart and DeviceProcessFormEnd. While it is set,
        /// transaction requests are rejected through their reply callback.
        /// </summary>
        private FormProcess _formProcess;

        /// <summary>
        /// Every module is constructed before any setupParms call. That way each SU field is
        /// already set by the time a module receives the holder and can look up its peers.
        /// </summary>
        public HALInterface()
        {
            // Create Utility Modules
            s.emv = new EMV();
            s.dll = new scd915DLLBase();
            s.mglobals = new msgGlobals();
            s.transact = new transaction();
            s.mbase = new msgBase();
            s.sph = new serialPortHandler();
            s.sH = new signatureHandler();
            s.cC = new commonCode();
            s.command = new Command();
            s.dcommands = new DCommands();

            // Make sure that all submodules refer to one another.
            s.mbase.setupParms(s);
            s.emv.setupParms(s);
            s.dll.setupParms(s);
            s.transact.setupParms(s);
            s.mbase.setupParms(s);
            s.sph.setupParms(s);
            s.sH.setupParms(s);
            s.cC.setupParms(s);
            s.dcommands.setupParms(s);
            s.command.setupParms(s);

        }

        /// <summary>
        /// Returns the live holder rather than a copy, so changes made through it affect the
        /// modules this interface uses.
        /// </summary>
        public SU GetPointers()
        {
            return s;
        }

        /**
         * Update the stats/trans urls at runtime after initialization.
         */
        public void DeviceUpdateURLs(
            bool debug,
            string statsURL,
            string transURL,
            bool usePreconfigProxy = false,
            IWebProxy proxy = null)
        {
            // A null, empty or whitespace argument keeps the stored URL. Debug and proxy settings,
            // by contrast, are always overwritten.
            if (!string.IsNullOrWhiteSpace(statsURL))
                this.statsURL = statsURL;

            if (!string.IsNullOrWhiteSpace(transURL))
                this.transURL = transURL;

            this.debug = debug;
            UsePreconfigProxy = usePreconfigProxy;
            Proxy = proxy;

            // The driver receives the arguments exactly as passed, not the stored fields, so it
            // may see a blank URL that this object ignored.
            s.dll.UpdateURLs(debug, statsURL, transURL, usePreconfigProxy, proxy);
        }

        /**
	     * Called at the start of the mPOS app.  Purpose is to:
         * * set the stats/trans urls and proxy
         * * enable debugging if a logging callback is given
         * * hand the data lists to the EMV module
	     */
        public void DeviceInitialize(string statsURL, string transURL, DeviceDataLists dataLists, Action<string> loggingCallback, bool usePreconfigProxy = false, IWebProxy proxy = null)
        {
            // Blank URLs keep the defaults already held in the fields.
            if(!string.IsNullOrWhiteSpace(statsURL))
                this.statsURL = statsURL;

            if (!string.IsNullOrWhiteSpace(transURL))
                this.transURL = transURL;

            // A null callback leaves debug as it was, so an earlier true value is not cleared
            // here.
            if (loggingCallback != null)
            {
                this.loggingCallback = loggingCallback;
                this.debug = true;
                s.mbase.debug = true;
            }
            UsePreconfigProxy = usePreconfigProxy;
            Proxy = proxy;
            DataLists = dataLists;
            // The EMV module gets the same DataLists reference stored on this object.
            s.emv.setDataLists(DataLists);
        }

        /**
	     * Called after Initialize.  Purpose is:
	     * * read INI file
	     * * Connect Merchant Device to resolve EMV messaging, etc 
	     */
        public DeviceConnectReply DeviceConnect(DeviceConnectRequest req)
        {
            // The INI file supplies the timeout, EMV display options, communication mode, FA/XPI
            // flags and form names. Every read falls back to a default when the key is missing.
            IniFile ini;
            scd915DLLBase.scd915DLLConfig cfg = new scd915DLLBase.scd915DLLConfig();
            scd915DLLBase.scd915EMVConfig cfgEMV = new scd915DLLBase.scd915EMVConfig();
            scd915DLLBase.scd915TransactionFormArray formArray = new scd915DLLBase.scd915TransactionFormArray();

            // Every early return below yields response "Error" with responsecode "2"; only a full
            // pass through all steps yields "Success" and "0".
            var toReturn = new DeviceConnectReply();
            toReturn.deviceMake = "VeriFone";

            // When req.configfile is null, the file name is the device make followed by ".ini".
            // The same make string is used as the INI section name for the device keys.
            ini = new IniFile(req.configfile ?? toReturn.deviceMake + ".ini");

            string configStr;
            // configStr only feeds the port-open error text. For example, tcpip with an empty
            // mac_address, ip "host" and port "5000" gives "host:5000". An unrecognised type gives
            // "Unknown". The match is case-insensitive because of ToLower.
            switch (req.connectiontype.ToLower())
            {
                case "serial":
                    configStr = req.commport;
                    break;
                case "usb":
                    configStr = req.productid;
                    break;
                case "tcpip":
                case "tcp/ip":
                    // A MAC address takes precedence over ip:port whenever it is non-blank.
                    if (!string.IsNullOrWhiteSpace(req.mac_address))
                        configStr = req.mac_address;
                    else
                        configStr = req.ip + ":" + req.port;
                    break;
                default:
                    configStr = "Unknown";
                    break;
            }

            // Config values come from fields set by DeviceInitialize or DeviceUpdateURLs, so those
            // calls must happen first for non-default URLs and proxy to reach the driver.
            cfg.debug = debug;
            cfg.transURL = transURL;
            cfg.statsURL = statsURL;
            cfg.UsePreconfigProxy = UsePreconfigProxy;
            cfg.Proxy = Proxy;

            s.mbase.debug = debug;

            // Missing keys give a 120-second timeout. Language and currency are passed as empty
            // strings.
            cfg.messageTimeoutSeconds = ini.GetProfileInt(toReturn.deviceMake, "MessageTimeout", 120);
            cfg.languageBase = ""; // Default Language
            cfg.currencyCode = "";

            // EMV display options are read as integers and sent as strings. A missing key becomes
            // "0", and an INI value of 1 becomes "1".
            cfgEMV.merchantType = ini.GetProfileInt(toReturn.deviceMake, "MerchantType", 0).ToString();
            cfgEMV.displayAmount = ini.GetProfileInt(toReturn.deviceMake, "DisplayAmount", 0).ToString();
            cfgEMV.displayCard = ini.GetProfileInt(toReturn.deviceMake, "DisplayCard", 0).ToString();
            cfgEMV.displayExpired = ini.GetProfileInt(toReturn.deviceMake, "DisplayExpired", 0).ToString();
            cfgEMV.displayPINTry = ini.GetProfileInt(toReturn.deviceMake, "DisplayPINTry", 0).ToString();
            // Both tag lists are taken verbatim from the INI when present; otherwise the built-in
            // strings are used.
            cfgEMV.EMVMinimumTagList = ini.GetProfileString(toReturn.deviceMake, "EMVMinimumTagList", "825F349F109F3C5355423E5F2A9F3750");
            cfgEMV.EMVRequiredTagList = ini.GetProfileString(toReturn.deviceMake, "EMVRequiredTagList", "4F5056575A8284878A959A9B9C5F245F2A5F305F349F029F039F069F079F089F099F119F0D9F0E9F0F9F109F129F1A9F1E9F219F269F279F339F349F359F369F379F399F3C9F409F419F539F6E9F7C5F205F285F2D5F56");
            // Only the exact value 1 enables the common communications object. Any other value,
            // including a missing key, disables it.
            if(ini.GetProfileInt(toReturn.deviceMake, "UseCommonCommunications", 0) == 1)
            {
                s.sph.usecommobject = true;
            }
            else
            {
                s.sph.usecommobject = false;
            }
            // Setup steps run in a fixed order: initialize, open port, startup, read version info,
            // then the optional forms setup and reset. Each step returns immediately on failure,
            // so later steps never run against a device that failed an earlier one.
            scd915DLLBase.scd915ErrorType cr = s.dll.SCD915DoInitialize(cfg, cfgEMV, loggingCallback);
            if(loggingCallback != null) loggingCallback(cr.ToString() + " Initialize");

            if (cr != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "Error initializing " + toReturn.deviceMake;
                return toReturn;
            }

            // The port is opened from the request itself, not from configStr.
            cr = s.dll.scd915DoPortOpen(req);
            if (loggingCallback != null) loggingCallback(cr.ToString() + " Port Open");
            if (cr != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "Error opening " + toReturn.deviceMake + " " + req.connectiontype + " connecton at " + configStr;
                return toReturn;
            }
            // These flags are read only after the port has opened. They later decide whether a
            // non-EMV transaction uses XPI messaging.
            s.mbase.invokeFA  = ini.GetProfileInt(toReturn.deviceMake, "invokeFA",  0) == 1;
            s.mbase.invokeXPI = ini.GetProfileInt(toReturn.deviceMake, "invokeXPI", 0) == 1;

            cr = s.dll.scd915DoStartup();
            if (loggingCallback != null) loggingCallback(cr.ToString() + " Startup (72)");
            if (cr != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "Error Resetting Device for First Use.";
                return toReturn;
            }

		    /** *********************************************
		     **    Verify and Fetch XPI and XPParameters
		     **    Fetch the device information, Make sure we are a VeriFone VX XPI or MX device
		     **
		     ***********************************************/
            cr = s.dll.scd915SetDeviceVersionInfo();
            // Results are logged only when a logging callback was supplied at initialization.
            if (loggingCallback != null) loggingCallback(cr.ToString() + " verify XPI");
            if (cr != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "Error verifying XPI and getting device info.";
                return toReturn;
            }
            // Only the model is copied into the reply; the remaining version info stays with the
            // driver.
            scd915DLLBase.scd915VerifoneDeviceInfo temp = s.dll.scd915GetDeviceVersionInfo();
            toReturn.deviceModel = temp.deviceModel;

            // Form names are loaded only for the MX library type. A missing key leaves that form
            // name empty.
            if (s.dll.LIB_TYPE.ToUpper() == "MX" && cr == scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                formArray.swipeCardForm = ini.GetProfileString("Forms", "swipeCardForm", "");
                formArray.creditDebitForm = ini.GetProfileString("Forms", "creditDebitForm", "");
                formArray.enterPINForm = ini.GetProfileString("Forms", "enterPINForm", "");
                formArray.cashBackForm = ini.GetProfileString("Forms", "cashBackForm", "");
                formArray.cashbackAmountForm = ini.GetProfileString("Forms", "cashbackAmountForm", "");
                formArray.getTipAmountForm = ini.GetProfileString("Forms", "getTipAmountForm", "");
                formArray.tipAmountForm = ini.GetProfileString("Forms", "tipAmountForm", "");
                formArray.totalAmountForm = ini.GetProfileString("Forms", "totalAmountForm", "");
                formArray.processingForm = ini.GetProfileString("Forms", "processingForm", "");
                formArray.cancelledForm = ini.GetProfileString("Forms", "cancelledForm", "");
                formArray.thankForm = ini.GetProfileString("Forms", "thankForm", "");
                formArray.signatureForm = ini.GetProfileString("Forms", "signatureForm", "");
                formArray.welcomeForm = ini.GetProfileString("Forms", "welcomeForm", "");
                formArray.messageForm = ini.GetProfileString("Forms", "messageForm", "");
                formArray.PromptForm = ini.GetProfileString("Forms", "PromptForm", "");
                s.dll.SetFormArray(formArray);
                // For the MX library type, the reset result becomes cr and is checked below. For
                // any other type, cr still holds the successful version-info result, so the check
                // passes.
                if (cr == scd915DLLBase.scd915ErrorType.SUCCESS)
                    cr = s.sph.SendAndWait("S09<FS>", string.Empty); // Alternate Reset
            }

            if (loggingCallback != null) loggingCallback(cr.ToString() + " Reset Device");
            if (cr != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "Error Setting Up Device.";
                return toReturn;
            } 
            toReturn.response = "Success";
            toReturn.responsecode = "0";
            toReturn.description = "OK";
            // The welcome screen is shown only after every step has succeeded. Its result is not
            // checked.
            s.dll.scd915DisplayWelcome();
            return toReturn;
        }

        /**
	     * Called to close the connection to the device.
	     */
        public DeviceDisconnectReply DeviceDisconnect()
        {
            var toReturn = new DeviceDisconnectReply();
            s.mbase.debug = debug;

            // The reply reflects only the port close. On failure, the driver's last error text is
            // appended.
            if (s.dll.scd915DoPortClose() != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Error";
                toReturn.responsecode = "2";
                toReturn.description = "Error disconnecting: " + s.dll.getLastError();
            }
            else
            {
                toReturn.response = "Success";
                toReturn.responsecode = "0";
                toReturn.description = "OK";
            }

            // De-initialization runs whether or not the close succeeded.
            s.dll.scd915DoDeInitialize();
            return toReturn;
        }

        /**
         *  Called for a keyed (CNP) transaction
         */
        public void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback)
        {
             // The cast selects the overload taking a BIN-argument callback, so the call resolves
             // unambiguously even with a null callback.
             DeviceProcessKeyedTransaction(cfg, req, replyCallback, statusCallback, (Func<string, Dictionary<string, string>>)null);
        }

        /**
         *  Called for a keyed (CNP) transaction
         */
        public void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string,Dictionary<string,string>> iiasCallback)
        {
            // Keyed entry: swipe, EMV, PIN debit and cashback are forced off, contactless is set
            // to "None", and manual entry is turned on. The address, ZIP and CVV2 prompt settings
            // come from the caller.
            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig();
            internalCfg.cfg_cashback = "0";
            internalCfg.cfg_contactlessMode = "None";
            internalCfg.cfg_credit = cfg.cfg_credit;
            internalCfg.cfg_emvEnabled = "0";
            internalCfg.cfg_gift = cfg.cfg_gift;
            internalCfg.cfg_PINdebit = "0";
            internalCfg.cfg_receipt = cfg.cfg_receipt;
            internalCfg.cfg_signature = cfg.cfg_signature;
            internalCfg.cfg_surcharge = cfg.cfg_surcharge;
            internalCfg.cfg_swipeEnabled = "0";
            internalCfg.cfg_tip = cfg.cfg_tip;
            internalCfg.cfg_totals = cfg.cfg_totals;
            internalCfg.cfg_emvMerchantDecision = "2";
            internalCfg.cfg_emvMerchantDecision = "0";
            internalCfg.cfg_manualEnabled = "1";
            internalCfg.cfg_addressprompt = cfg.cfg_addressprompt;
            internalCfg.cfg_zipprompt = cfg.cfg_zipprompt;
            internalCfg.cfg_cvv2prompt = cfg.cfg_cvv2prompt;
            internalCfg.cfg_requireEncryption = cfg.cfg_requireEncryption;
            internalCfg.cfg_tip = cfg.cfg_tip;
            // The final false marks the callback as a per-BIN callback rather than a server check.
            DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, iiasCallback, false);
        }

        /**
         *  Called for a keyed (CNP) transaction
         */
        public void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Same keyed configuration as the overload above. The difference is the callback,
            // which takes no BIN.
            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig();
            internalCfg.cfg_cashback = "0";
            internalCfg.cfg_contactlessMode = "None";
            internalCfg.cfg_credit = cfg.cfg_credit;
            internalCfg.cfg_emvEnabled = "0";
            internalCfg.cfg_gift = cfg.cfg_gift;
            internalCfg.cfg_PINdebit = "0";
            internalCfg.cfg_receipt = cfg.cfg_receipt;
            internalCfg.cfg_signature = cfg.cfg_signature;
            internalCfg.cfg_surcharge = cfg.cfg_surcharge;
            internalCfg.cfg_swipeEnabled = "0";
            internalCfg.cfg_tip = cfg.cfg_tip;
            internalCfg.cfg_totals = cfg.cfg_totals;
            internalCfg.cfg_emvMerchantDecision = "2";
            internalCfg.cfg_emvMerchantDecision = "0";
            internalCfg.cfg_manualEnabled = "1";
            internalCfg.cfg_addressprompt = cfg.cfg_addressprompt;
            internalCfg.cfg_zipprompt = cfg.cfg_zipprompt;
            internalCfg.cfg_cvv2prompt = cfg.cfg_cvv2prompt;
            internalCfg.cfg_requireEncryption = cfg.cfg_requireEncryption;
            internalCfg.cfg_tip = cfg.cfg_tip;
            // The parameterless callback is wrapped so the driver can call it with a BIN it then
            // ignores. The true flag marks this as a server check.
            DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, (bin) =>
            {
                return iiasBINLookupCallback.Invoke();
            }, true);
        }

        /**
	     * Called to initiate a transaction
	     */
        public void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback)
        {
            // Forwards with no IIAS callback; the cast picks the overload that takes a
            // BIN-argument callback.
            DeviceProcessTransaction(cfg, req, replyCallback, statusCallback, (Func<string, Dictionary<string, string>>)null);
        }

        /**
	     * Called to initiate a transaction
	     */
        public void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string, Dictionary<string, string>> iiasCallback)
        {
            // Non-keyed entry: card-reading options come from the caller, while manual entry and
            // the address, ZIP and CVV2 prompts are fixed at "0".
            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig();
            internalCfg.cfg_cashback = cfg.cfg_cashback;
            internalCfg.cfg_contactlessMode = cfg.cfg_contactlessMode;
            internalCfg.cfg_credit = cfg.cfg_credit;
            internalCfg.cfg_emvEnabled = cfg.cfg_emvEnabled;
            internalCfg.cfg_gift = cfg.cfg_gift;
            internalCfg.cfg_PINdebit = cfg.cfg_PINdebit;
            internalCfg.cfg_receipt = cfg.cfg_receipt;
            internalCfg.cfg_signature = cfg.cfg_signature;
            internalCfg.cfg_surcharge = cfg.cfg_surcharge;
            internalCfg.cfg_swipeEnabled = cfg.cfg_swipeEnabled;
            internalCfg.cfg_tip = cfg.cfg_tip;
            internalCfg.cfg_totals = cfg.cfg_totals;
            internalCfg.cfg_emvConnectivityStatus = cfg.cfg_emvConnectivityStatus;
            internalCfg.cfg_emvMerchantDecision = cfg.cfg_emvMerchantDecision;
            internalCfg.cfg_requireEncryption = cfg.cfg_requireEncryption;
            // The following are not configurable from outside this class:
            internalCfg.cfg_manualEnabled = "0";
            internalCfg.cfg_addressprompt = "0";
            internalCfg.cfg_zipprompt = "0";
            internalCfg.cfg_cvv2prompt = "0";
            internalCfg.cfg_requireEncryption = cfg.cfg_requireEncryption;
            // false tells the driver the callback is per-BIN, not a server check.
            DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, iiasCallback, false);
        }

        /**
	     * Called to initiate a transaction
	     */
        public void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Same mapping as the overload above, paired with a BIN lookup callback that takes no
            // argument.
            InternalDeviceTransactionConfig internalCfg = new InternalDeviceTransactionConfig();
            internalCfg.cfg_cashback = cfg.cfg_cashback;
            internalCfg.cfg_contactlessMode = cfg.cfg_contactlessMode;
            internalCfg.cfg_credit = cfg.cfg_credit;
            internalCfg.cfg_emvEnabled = cfg.cfg_emvEnabled;
            internalCfg.cfg_gift = cfg.cfg_gift;
            internalCfg.cfg_PINdebit = cfg.cfg_PINdebit;
            internalCfg.cfg_receipt = cfg.cfg_receipt;
            internalCfg.cfg_signature = cfg.cfg_signature;
            internalCfg.cfg_surcharge = cfg.cfg_surcharge;
            internalCfg.cfg_swipeEnabled = cfg.cfg_swipeEnabled;
            internalCfg.cfg_tip = cfg.cfg_tip;
            internalCfg.cfg_totals = cfg.cfg_totals;
            internalCfg.cfg_emvConnectivityStatus = cfg.cfg_emvConnectivityStatus;
            internalCfg.cfg_emvMerchantDecision = cfg.cfg_emvMerchantDecision;
            internalCfg.cfg_requireEncryption = cfg.cfg_requireEncryption;
            // The following are not configurable from outside this class:
            internalCfg.cfg_manualEnabled = "0";
            internalCfg.cfg_addressprompt = "0";
            internalCfg.cfg_zipprompt = "0";
            internalCfg.cfg_cvv2prompt = "0";
            internalCfg.cfg_requireEncryption = cfg.cfg_requireEncryption;
            // The wrapper discards the BIN argument, and the true flag marks this as a server
            // check.
            DeviceProcessTransaction(internalCfg, req, replyCallback, statusCallback, (bin) =>
            {
                return iiasBINLookupCallback.Invoke();
            }, true);
        }

        /// <summary>
        /// Common transaction path. It runs the driver synchronously, captures its reply through
        /// TransactionReplyHandler, and calls replyCallback exactly once when it returns normally.
        /// </summary>
        private void DeviceProcessTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string, Dictionary<string, string>> iiasCallback, bool isIiasServerCheck)
        {
            // An open form session blocks transactions. This rejection goes to the callback
            // instead of being thrown, and _transactionInProgress is left untouched.
            if (_formProcess != null)
            {
                replyCallback(new DeviceTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Ongoing form process: can not process request."
                });
                return;
            }
            _transactionInProgress = true;
            s.mbase.debug = debug;

            scd915DLLBase.scd915ErrorType cr;
            DeviceTransactionReply toReturn = new DeviceTransactionReply();

            // Cleared so that a reply left over from an earlier transaction cannot be returned for
            // this one.
            LastTransactionReply = null;

            // EMV is chosen for "yes" in any letter case or for "1". Any other value, such as
            // "true" or "0", takes the FA path.
            if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
            {
                s.mbase.invokeXPI = true;
                cr = s.dll.scd915UtilityPerformEMVTransaction(cfg, req, TransactionReplyHandler, statusCallback, iiasCallback, isIiasServerCheck);
            }
            else
            {
                // On the FA path, XPI is turned off only when the library type is MX and invokeFA
                // was enabled from the INI; every other combination keeps XPI on.
                if (s.dll.LIB_TYPE == "MX" && s.mbase.invokeFA == true)
                    s.mbase.invokeXPI = false;
                else
                    s.mbase.invokeXPI = true;

                cr = s.dll.scd915UtilityPerformFATransaction(cfg, req, TransactionReplyHandler, statusCallback, iiasCallback, isIiasServerCheck);
            }
            // When the driver fails without producing a reply, an error is built from the error
            // code and the driver's last error text. Otherwise, including failures that did
            // produce a reply, the stored reply is returned.
            if (cr != scd915DLLBase.scd915ErrorType.SUCCESS)
            {

                if (LastTransactionReply == null)
                {
                    toReturn = new DeviceTransactionReply();
                    toReturn.response = "Error";
                    toReturn.responsecode = "2";
                    toReturn.description = cr.ToString() + ": " + s.dll.getLastError();
                }
                else
                {
                    toReturn = getStoredReply();
                }
            }
            else
            {
                // On success, a driver that never called TransactionReplyHandler produces an empty
                // reply object rather than null.
                toReturn = getStoredReply();
            }
            // Cleared before the callback runs, so the callback may immediately start a form
            // session.
            _transactionInProgress = false;
            replyCallback(toReturn);
        }

        /// <summary>
        /// Not supported by this device interface; every call throws.
        /// </summary>
        public void DeviceSetDeferredAmount(DeviceDeferredAmountRequest deferredAmount)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Never returns null; it creates and stores an empty reply when the driver sent none.
        /// </summary>
        private DeviceTransactionReply getStoredReply()
        {
            if (LastTransactionReply == null)
                LastTransactionReply = new DeviceTransactionReply();

            return LastTransactionReply;
        }

        /// <summary>
        /// Passed to the driver as its reply callback. It only records the reply, and
        /// DeviceProcessTransaction delivers it after the driver call returns.
        /// </summary>
        private void TransactionReplyHandler(DeviceTransactionReply obj)
        {
            LastTransactionReply = obj;
        }

        /**
	     * Only call this if you want to cancel a transaction that is in progress.  It is not necessary to call
	     * this if you are responding to an EMV message from the DLL.
	     */
        public DeviceTransactionCancelReply DeviceTransactionCancel()
        {
            var toReturn = new DeviceTransactionCancelReply();
            s.mbase.debug = debug;

            // The in-progress flag is cleared only on a successful cancel. A failed cancel leaves
            // it set and returns responsecode "1" rather than "2".
            if (s.dll.scd915AttemptCancel() == scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                toReturn.response = "Success";
                toReturn.responsecode = "0";
                toReturn.description = "Transaction Cancelled";
                _transactionInProgress = false;
            }
            else
            {
                toReturn.response = "Fail";
                toReturn.responsecode = "1";
                toReturn.description = "Cannot cancel transaction at this time.";
            }

            return toReturn;
        }


        /// <summary>
        /// Forwards nothing to the device and returns null after refreshing the debug flag.
        /// </summary>
        public DevicePassThroughReply DevicePassThrough(string command, Action<string> responseCallback)
        {
            s.mbase.debug = debug;
            return null;
        }

        /// <summary>
        /// Returns null after refreshing the debug flag; no capabilities are reported.
        /// </summary>
        public DeviceCapabilitiesReply DeviceGetCapabilities()
        {
            s.mbase.debug = debug;
            return null;
        }

        /// <summary>
        /// Runs the command list from the configuration XML in document order. It stops at the
        /// first failure, unknown action or Reboot, and reports the outcome through
        /// responseCallback.
        /// </summary>
        public void DeviceConfigure(string xml, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            DeviceDataReply reply = new DeviceDataReply();
            s.mbase.debug = debug;
            if (xml == null)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = "Error, No XML";
                responseCallback?.Invoke(reply);
            }
            else
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With XmlResolver set to null, the XML document does not resolve external
                // resources while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);
                statusCallback("DeviceConfigure : Validating XML");
                // The expected root and device element path must match exactly. When it is absent,
                // nothing is sent and an error reply is returned.
                System.Xml.XmlNode node = xmlDoc.SelectSingleNode("/TaldeToTerminalConfig/VeriFone");
                if (node != null)
                {
                    System.Xml.XmlNode cmdsNode = node.SelectSingleNode("Commands");
                    if (cmdsNode != null)
                    {
                        System.Xml.XmlNodeList cmdList = cmdsNode.SelectNodes("Command");
                        if (cmdList.Count > 0)
                        {
                            for (int i = 0; i < cmdList.Count; i++)
                            {
                                // Each Command element's action attribute selects the behaviour:
                                // "Send", "Reboot", or anything else, which is treated as an
                                // error.
                                string act = cmdList[i].Attributes["action"].Value;
                                if (act == "Send")
                                {
                                    string command = cmdList[i].InnerText;
                                    // The inner text is read as hex pairs. For example, "0A1B"
                                    // gives a two-byte buffer {0x0A, 0x1B}.
                                    byte[] buffer = new byte[command.Length / 2];
                                    int index = 0;
                                    for (int j = 0; j < command.Length; j += 2)
                                    {
                                        string hex = command.Substring(j, 2);
                                        
                                        buffer[index++] = Convert.ToByte(int.Parse(hex, System.Globalization.NumberStyles.AllowHexSpecifier));


                                    }
                                    // Each buffer is sent on its own. A failure stops processing,
                                    // so commands after the failing one are never sent.
                                    scd915DLLBase.scd915ErrorType scd_result = s.dcommands.Send_Data_Then_Handle_Error(buffer);
                                    if (scd_result != scd915DLLBase.scd915ErrorType.SUCCESS)
                                    {
                                        reply.response = "Error";
                                        reply.responsecode = "2";
                                        // The command number is one-based: a failure at i = 0 is
                                        // reported as Command #1.
                                        reply.description = "Error Sending Command #" + (i + 1) + ", Error=" + s.mbase.errorAsVerbage(scd_result);
                                        if (responseCallback != null)
                                        {
                                            responseCallback(reply);
                                        }
                                        return;
                                    }
                                }
                                else if (act == "Reboot")
                                {
                                    // Only the MX library type restarts the device. Other types
                                    // still report success. In both cases the method returns at
                                    // once, so commands after Reboot are not processed.
                                    if (s.dll.LIB_TYPE == "MX")
                                    {
                                        s.dll.scd915DoRestart();
                                    }
                                    reply.response = "Success";
                                    reply.responsecode = "0";
                                    reply.description = "OK";
                                    if (responseCallback != null)
                                    {
                                        responseCallback(reply);
                                    }
                                    return;
                                }
                                else
                                {
                                    reply.response = "Error";
                                    reply.responsecode = "2";
                                    reply.description = "Error On Command #" + (i + 1) + ", Invalid Command";
                                    if (responseCallback != null)
                                    {
                                        responseCallback(reply);
                                    }
                                    return;
                                }
                            }
                            // Reached only when every command was a successful Send.
                            reply.response = "Success";
                            reply.responsecode = "0";
                            reply.description = "OK";
                            responseCallback?.Invoke(reply);
                        }
                        else
                        {
                            // A Commands element with no Command children is reported as an error,
                            // not as an empty success.
                            reply.response = "Error";
                            reply.responsecode = "2";
                            reply.description = "Error, No Commands Found";
                            if (responseCallback != null)
                            {
                                responseCallback(reply);
                            }
                            return;
                        }
                    }
                    else
                    {
                        reply.response = "Error";
                        reply.responsecode = "2";
                        reply.description = "Error, No Commands Section Found";
                        if (responseCallback != null)
                        {
                            responseCallback(reply);
                        }
                        return;
                    }
                }
                else
                {
                    reply.response = "Error";
                    reply.responsecode = "2";
                    reply.description = "Error, No Verifone Section Found";
                    if (responseCallback != null)
                    {
                        responseCallback(reply);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Downloads are not supported. The callback, if any, always receives an "Unsupported"
        /// error.
        /// </summary>
        public void DeviceDownload(Byte[] data, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            s.mbase.debug = debug;
            responseCallback?.Invoke(new DeviceDataReply { response = "Error", responsecode = "2", description = "Unsupported" });
        }

        /// <summary>
        /// The reset sequence depends on the library type. A success reply uses "SUCCESS" in upper
        /// case, unlike the "Success" used by connect and transaction replies.
        /// </summary>
        public DeviceResetReply Reset()
        {
            DeviceResetReply reply = new DeviceResetReply();
            scd915DLLBase.scd915ErrorType scd_result = scd915DLLBase.scd915ErrorType.SUCCESS;
            s.mbase.debug = debug;
            // For non-MX devices, a command is sent first and the driver reset runs only if that
            // send succeeded.
            if (s.dll.LIB_TYPE != "MX")
            {
                scd_result = s.sph.SendAndWait("S0000", "");
                // Fixed two-second pause between the reset command and the driver reset. It blocks
                // the calling thread.
                System.Threading.Thread.Sleep(2000);
                if (scd_result == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    scd_result = s.dll.scd915DoReset();
                }

                if (scd_result != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    reply.response = "Error";
                    reply.responsecode = "2";
                    reply.description = "Cannot reset device: " + NorlaZa.Converters.FromEnumToString(scd_result);
                }
                else
                {
                    reply.response = "SUCCESS";
                    reply.responsecode = "0";
                    reply.description = "OK";
                }
            }
            else
            {
                // For the MX library type, the driver reset runs first, then the buffer is
                // prepared and the restart command is sent.
                scd_result = s.dll.scd915DoReset();
                if (scd_result != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    reply.response = "Error";
                    reply.responsecode = "2";
                    reply.description = "Cannot reset device: " + NorlaZa.Converters.FromEnumToString(scd_result);
                }
                s.mbase.PrepBufferData();
                scd_result = s.sph.SendAndWait("XRSTAPP", "");
                if (scd_result == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    reply.response = "SUCCESS";
                    reply.responsecode = "0";
                    reply.description = "OK";
                }
                else
                {
                    reply.response = "Error";
                    reply.responsecode = "2";
                    reply.description = "Cannot restart FormAgent: " + NorlaZa.Converters.FromEnumToString(scd_result);
                }
            }

            return reply;
        }

        /// <summary>
        /// Reboot is available only for the MX library type; any other type gets an "Unsupported"
        /// error without contacting the device.
        /// </summary>
        public DeviceRebootReply Reboot()
        {
            DeviceRebootReply reply = new DeviceRebootReply();
            s.mbase.debug = debug;
            if (s.dll.LIB_TYPE == "MX")
            {
                scd915DLLBase.scd915ErrorType scd_result = s.dll.scd915DoRestart();
                if (scd_result == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    reply.response = "SUCCESS";
                    reply.responsecode = "0";
                    reply.description = "OK";
                }
                else
                {
                    reply.response = "Error";
                    reply.responsecode = "2";
                    reply.description = "Cannot reboot device: " + NorlaZa.Converters.FromEnumToString(scd_result);
                }
            }
            else
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = "Unsupported";
            }

            return reply;
        }

        /// <summary>
        /// Starts a form session, or reuses the open one. Unlike a rejected transaction, a conflict
        /// here throws instead of replying through a callback.
        /// </summary>
        public void DeviceProcessFormStart(DeviceFormRequest formRequest, Action<DeviceFormReplyBase> formCallback)
        {
            if (_transactionInProgress)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }
            // The FormProcess is created once per session, using the device model read during
            // DeviceConnect and the shared module holder. A later Start replaces the callback only
            // when a new one is given.
            if (_formProcess == null)
            {
                _formProcess = new FormProcess(s.mbase.deviceInfo.deviceModel, loggingCallback);
                _formProcess.S = s;
                _formProcess.ClientFormCallback = formCallback;
            }
            else if (formCallback != null)
            {
                _formProcess.ClientFormCallback = formCallback;
            }
            // Start runs on every call, including calls that reuse an open session.
            _formProcess.Start(formRequest);
        }

        /// <summary>
        /// Requires an open form session and no running transaction; otherwise it throws
        /// InvalidOperationException.
        /// </summary>
        public void DeviceProcessFormUpdate(DeviceFormRequest formRequest)
        {
            s.mbase.debug = debug;
            if (_transactionInProgress)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }
            if (_formProcess == null)
            {
                throw new InvalidOperationException("No ongoing form process: can not process request.");
            }
            _formProcess.Update(formRequest);
        }

        /// <summary>
        /// Requires an open form session and no running transaction, and passes the line item to
        /// it.
        /// </summary>
        public void DeviceProcessFormLineItem(DeviceFormLineItemRequest formLineItemRequest)
        {
            s.mbase.debug = debug;
            if (_transactionInProgress)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }
            if (_formProcess == null)
            {
                throw new InvalidOperationException("No ongoing form process: can not process request.");
            }
            _formProcess.LineItem(formLineItemRequest);
        }

        /// <summary>
        /// Ends the session and clears _formProcess, which lets transactions run again and makes
        /// the next Start create a fresh FormProcess.
        /// </summary>
        public void DeviceProcessFormEnd()
        {
            s.mbase.debug = debug;
            if (_transactionInProgress)
            {
                throw new InvalidOperationException("Ongoing transaction: can not process request.");
            }
            if (_formProcess == null)
            {
                throw new InvalidOperationException("No ongoing form process: can not process request.");
            }
            _formProcess.End();
            // Cleared only after End returns. If End throws, the session stays open and
            // transactions remain blocked.
            _formProcess = null;
        }

    }
}
