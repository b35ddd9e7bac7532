/*
 * Drives a card terminal over a serial or TCP link. It validates configuration, opens and closes
 * the port, sends opcode strings through sph.SendAndWait, and parses the replies: card tracks, PIN
 * blocks, version text and form events. Replies land in buffers and counters held by sph and
 * mglobals. Each Prep* method zeroes a counter before a request, and the matching GetExisting*
 * method polls every 150 ms until that counter rises, cancelled is set or the 60-second NoUserData
 * timer fires. setupParms must run first, then Initialize, then PortOpen, and form commands also
 * need dll.LIB_TYPE set to "MX".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using SCD_Comms;
using System.IO.Ports;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Security.Authentication;

namespace GalreRo
{
        /// <summary>
        /// Holds connection flags, per-transaction card flags and form names for one terminal
        /// session. Most flags are read and written through mbase rather than directly on this
        /// object, so the instance that x.mbase returns is the one whose state the checks see.
        /// </summary>
        public class msgBase
        {
            #region GlobalDecls

            /// <summary>
            /// Initialize copies only the message timeout, a fixed language and currency value, and
            /// the EMV display and tag settings into these structures. The other fields keep
            /// whatever the structures start with.
            /// </summary>
            internal scd915DLLBase.scd915DLLConfig scd915DLLCfg = new scd915DLLBase.scd915DLLConfig();
            /// <summary>
            /// FAVersion and encryptType in this structure are filled by VerifyLibrary from the
            /// device's replies.
            /// </summary>
            internal scd915DLLBase.scd915HardwareConfig scd915hardwareCfg = new scd915DLLBase.scd915HardwareConfig();
            internal scd915DLLBase.scd915EMVConfig scd915EMVCfg = new scd915DLLBase.scd915EMVConfig();
            /// <summary>
            /// Replaced as a whole by SetDeviceVersionInfo when the device returns a usable version
            /// reply.
            /// </summary>
            internal scd915DLLBase.scd915VerifoneDeviceInfo deviceInfo = new scd915DLLBase.scd915VerifoneDeviceInfo();
            /// <summary>
            /// Filled only by SetFormArray. VerifyLibrary reads nine of its names to decide which
            /// forms to check on the device.
            /// </summary>
            internal scd915DLLBase.scd915TransactionFormArray xactFormData;
            /// <summary>
            /// Used for every TCP link and for serial links when sph.usecommobject is set.
            /// PortClose picks the same object by checking the same flag.
            /// </summary>
            internal ComObj comobj = new ComObj();
            /// <summary>
            /// Status callback stored by Initialize. scd915AppShowDataCallback calls it only while
            /// debug is true.
            /// </summary>
            private Action<string> showData;
            /// <summary>
            /// Reply callback stored by SetTransactionCallback and invoked by
            /// scd915AppTransactionReplyCallback.
            /// </summary>
            private Action<NorlaZa.DeviceTransactionReply> showTransaction;
            internal Action<byte[]> _formAgentEventHandler;

            /// <summary>
            /// Each accessor dereferences x on every call. setupParms must therefore run before any
            /// method that uses them, or the read throws a NullReferenceException.
            /// </summary>
            private msgGlobals mglobals { get { return x.mglobals; } }
            private transaction trans { get { return x.transact; } }
            private serialPortHandler sph { get { return x.sph; } }
            private scd915DLLBase dll { get { return x.dll; } }
            private EMV emv { get { return x.emv; } }
            private msgBase mbase { get { return x.mbase; } }
            private commonCode cC { get { return x.cC; } }

            /// <summary>
            /// Initialize and DeInitialize both clear the track flags to empty strings.
            /// GetCardCategory passes track2Flag to ParseCardBytes as its track selector.
            /// </summary>
            internal string track1Flag = "";
            internal string track2Flag = "";
            internal string track3Flag = "";
            internal string manualEntryFlag = string.Empty;
            internal string manualExpriryFalg = "";
            /// <summary>
            /// Set by Initialize, and cleared by DeInitialize and by a successful PortClose.
            /// PortOpen refuses to run while this flag is false.
            /// </summary>
            internal bool isInitialized;
            /// <summary>
            /// Becomes true only after a successful open. CardData, PINData and ExtendedPINData
            /// check it before sending. PortClose leaves it true when the close throws.
            /// </summary>
            internal bool isPortOpen;
            /// <summary>
            /// Set only when a TCP open succeeds. It is cleared on close and by DeInitialize.
            /// </summary>
            internal bool isPortTCPWithPrefixBytes;
            /// <summary>
            /// Caches a successful VerifyLibrary, so later calls return SUCCESS without talking to
            /// the device. Initialize and DeInitialize reset it.
            /// </summary>
            internal bool libraryVerified;
            /// <summary>
            /// Set by SetDeviceVersionInfo on a usable reply and by VerifyXPI when the reply
            /// contains "XPI". Both methods clear it when they start.
            /// </summary>
            internal bool xpiVerified;
            internal bool swipedC30 = false;
            internal bool iiascalled = false;  //is a request for pan from iias server invoked?
            /// <summary>
            /// Set by NoUserResponse on the timer thread and polled by the GetExisting* loops. Each
            /// loop clears it on exit, so the next wait starts without a stale timeout.
            /// </summary>
            bool userTimeout = false;
            /// <summary>
            /// While true, the GetExisting* methods return null at once. If it turns true during a
            /// wait, they send a transaction reset. scd915AppTransactionReplyCallback clears it.
            /// </summary>
            internal bool cancelled = false;
            /// <summary>
            /// Cleared by scd915AppTransactionReplyCallback. hasProcessed is set by
            /// SubmitTransactionRequest after every submission.
            /// </summary>
            internal bool outForProcessing;
            internal bool hasProcessed;
            internal string CVVFlag = "";
            /// <summary>
            /// ClearDisplay sends its command only when invokeFA is true on an MX device.
            /// SetInvokeFA and SetInvokeXPI write these two flags through mbase.
            /// </summary>
            internal bool invokeFA,     //invoke form agent
                invokeXPI;      //invoke xpi
            internal bool debug;
            /// <summary>
            /// Elapses every 60000 ms (60 s) while enabled. This field-initialized timer has no
            /// Elapsed handler. Initialize replaces it with one wired to NoUserResponse, so before
            /// Initialize the wait loops end only on data or cancellation.
            /// </summary>
            System.Timers.Timer NoUserData = new System.Timers.Timer(60000.0d);

            /// <summary>
            /// Both proxy fields are overwritten by Initialize and by UpdateInternalURLs.
            /// </summary>
            internal IWebProxy Proxy = null;
            internal bool UsePreconfigProxy = false;

            /// <summary>
            /// Initialize copies the configured URLs over these unconditionally. UpdateInternalURLs
            /// keeps the current value whenever the new one is null, empty or whitespace.
            /// </summary>
            internal string statsURL = "https://stats.gateway.example";
            internal string transURL = "https://trans.gateway.example";

            #endregion

            /// <summary>
            /// Source of every shared object reached through the accessors above. Only setupParms
            /// assigns it.
            /// </summary>
            HALInterface.SU x;
            public void setupParms(HALInterface.SU s)
            {
                x = s;
            }


            /// <summary>
            /// The debug flag and both proxy settings are always overwritten. Each URL changes only
            /// when its argument has non-whitespace text; for example, passing an empty transURL
            /// keeps the current one.
            /// </summary>
            internal void UpdateInternalURLs(bool debug, string statsURL, string transURL, bool usePreconfigProxy = false, IWebProxy proxy = null)
            {
                mbase.debug = debug;
                if (!string.IsNullOrWhiteSpace(statsURL)) { mbase.statsURL = statsURL; }
                if (!string.IsNullOrWhiteSpace(transURL)) { mbase.transURL = transURL; };
                mbase.UsePreconfigProxy = usePreconfigProxy;
                mbase.Proxy = proxy;
            }


        #region BasicLibMethods

        /// <summary>
        /// Checks run in this order. An instance that is already initialized returns SUCCESS and
        /// changes nothing, so new settings need DeInitialize first. Then a missing status callback
        /// is rejected, then a timeout outside 60 to 180 seconds. Settings are copied only after
        /// all three checks pass.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType Initialize(scd915DLLBase.scd915DLLConfig Dconfig,
                scd915DLLBase.scd915EMVConfig Econfig, Action<string> cbStatus)
            {

                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;

                if (mbase.isInitialized)
                {
                    lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError);
                    return lastError;
                }

                if (cbStatus == null)
                {
                    lastError = scd915DLLBase.scd915ErrorType.INITIALIZATION_ERROR;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (<status callback> parameter missing or null)";
                    return lastError;
                }

                // Both ends are inclusive: 60 and 180 pass, while 59 or 181 gives
                // BAD_TIMEOUT_INIT.
                if (Dconfig.messageTimeoutSeconds < 60 || Dconfig.messageTimeoutSeconds > 180)
                {
                    lastError = scd915DLLBase.scd915ErrorType.BAD_TIMEOUT_INIT;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (<message timeout> parameter invalid value)";
                    return lastError;
                }


                //now set the internal variables from the structures the client passed in

                scd915DLLCfg.messageTimeoutSeconds = Dconfig.messageTimeoutSeconds;
                scd915DLLCfg.languageBase = "31h";  //english has to be the default as the library headers are english
                scd915DLLCfg.currencyCode = "08h40h";     //USD has to be the default as the library headers are in USD syntax

                // Unlike UpdateInternalURLs, these copies do not skip blank URLs, so an empty URL
                // in Dconfig replaces the built-in defaults.
                mbase.debug = Dconfig.debug;

                mbase.transURL = Dconfig.transURL;
                mbase.statsURL = Dconfig.statsURL;

                mbase.UsePreconfigProxy = Dconfig.UsePreconfigProxy;
                mbase.Proxy = Dconfig.Proxy;

                mbase.showData = cbStatus;

                scd915EMVCfg.merchantType = Econfig.merchantType;
                scd915EMVCfg.displayAmount = Econfig.displayAmount;
                scd915EMVCfg.displayCard = Econfig.displayCard;
                scd915EMVCfg.displayExpired = Econfig.displayExpired;
                scd915EMVCfg.displayPINTry = Econfig.displayPINTry;
                scd915EMVCfg.EMVMinimumTagList = Econfig.EMVMinimumTagList;
                scd915EMVCfg.EMVRequiredTagList = Econfig.EMVRequiredTagList;

                // The verification flags are reset here, so VerifyLibrary and the XPI check must
                // run again after every initialization.
                mbase.isInitialized = true;
                libraryVerified = false;
                mbase.xpiVerified = false;

                mbase.track1Flag = "";
                mbase.track2Flag = "";
                mbase.track3Flag = "";
                mbase.manualEntryFlag = string.Empty;
                mbase.swipedC30 = false;
                userTimeout = false;
                mbase.invokeFA = false;
                mbase.iiascalled = false;  //is a request for pan from iias server invoked?
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                // A fresh timer is created on each initialization. The -= before += guarantees a
                // single subscription to NoUserResponse. The timer starts disabled, so only a
                // GetExisting* wait starts the countdown.
                NoUserData = new System.Timers.Timer(60000.0d);
                NoUserData.Elapsed -= NoUserResponse;
                NoUserData.Elapsed += NoUserResponse;
                NoUserData.Enabled = false;

                userTimeout = false;

                return lastError;
            }

            /// <summary>
            /// Closes the port only if it was open, then clears the same flags Initialize clears
            /// plus the TCP prefix flag. It returns SUCCESS even when the close reports a failure.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DeInitialize()
            {
                if (mbase.isInitialized && mbase.isPortOpen)
                {
                    mbase.PortClose();
                }

                mbase.isInitialized = false;
                libraryVerified = false;
                mbase.xpiVerified = false;

                mbase.track1Flag = "";
                mbase.track2Flag = "";
                mbase.track3Flag = "";
                mbase.manualEntryFlag = string.Empty;
                mbase.swipedC30 = false;
                userTimeout = false;
                mbase.invokeFA = false;
                mbase.isPortTCPWithPrefixBytes = false;
                mbase.iiascalled = false;  //is a request for pan from iias server invoked?

                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }

            /// <summary>
            /// These setters write through mbase, so they change the flags of the instance x.mbase
            /// returns.
            /// </summary>
            internal void SetInvokeFA(bool value)
            {
                mbase.invokeFA = value;
            }

            internal void SetInvokeXPI(bool value)
            {
                mbase.invokeXPI = value;
            }

            /// <summary>
            /// PerformFATransaction calls this for every transaction, so each call replaces the
            /// callback stored by the previous one.
            /// </summary>
            internal void SetTransactionCallback(Action<NorlaZa.DeviceTransactionReply> cbReply)
            {
                mbase.showTransaction = cbReply;
            }

            /// <summary>
            /// Fills each form name with the caller's value, or with a model default when that
            /// value is null, empty or whitespace. dll.MODEL_NO, which parseS95Reply sets, must be
            /// "MX915" or "MX925"; any other model leaves xactFormData untouched. For example, a
            /// blank enterPINForm on an MX925 becomes "925_SCD_FAGETPIN".
            /// </summary>
            public void SetFormArray(scd915DLLBase.scd915TransactionFormArray formArray)
            {
                if (dll.MODEL_NO == "MX915")
                {
                    xactFormData.swipeCardForm = !string.IsNullOrWhiteSpace(formArray.swipeCardForm) ? formArray.swipeCardForm : "_SCD_FASLIDECARD";
                    xactFormData.creditDebitForm = !string.IsNullOrWhiteSpace(formArray.creditDebitForm) ? formArray.creditDebitForm : "915_SCD_FACD";
                    xactFormData.enterPINForm = !string.IsNullOrWhiteSpace(formArray.enterPINForm) ? formArray.enterPINForm : "915_SCD_FAGETPIN";
                    xactFormData.cashBackForm = !string.IsNullOrWhiteSpace(formArray.cashBackForm) ? formArray.cashBackForm : "915_SCD_FACBYN";
                    xactFormData.cashbackAmountForm = !string.IsNullOrWhiteSpace(formArray.cashbackAmountForm) ? formArray.cashbackAmountForm : "915_SCD_FACBAMT";
                    xactFormData.tipAmountForm = !string.IsNullOrWhiteSpace(formArray.tipAmountForm) ? formArray.tipAmountForm : "915_SCD_FATIPYN";
                    xactFormData.totalAmountForm = !string.IsNullOrWhiteSpace(formArray.totalAmountForm) ? formArray.totalAmountForm : "915_SCD_FATOTYN";
                    xactFormData.getTipAmountForm = !string.IsNullOrWhiteSpace(formArray.getTipAmountForm) ? formArray.getTipAmountForm : "915_SCD_FAAMOUNT";
                    xactFormData.processingForm = !string.IsNullOrWhiteSpace(formArray.processingForm) ? formArray.processingForm : "915_SCD_FAPROC";
                    xactFormData.cancelledForm = !string.IsNullOrWhiteSpace(formArray.cancelledForm) ? formArray.cancelledForm : "915_SCD_FAUSERCAN";
                    xactFormData.thankForm = !string.IsNullOrWhiteSpace(formArray.thankForm) ? formArray.thankForm : "915_SCD_FATHANK";
                    xactFormData.signatureForm = !string.IsNullOrWhiteSpace(formArray.signatureForm) ? formArray.signatureForm : "915_SCD_FASIGN";
                    xactFormData.welcomeForm = !string.IsNullOrWhiteSpace(formArray.welcomeForm) ? formArray.welcomeForm : "915_SCD_FAWELCOME";
                    xactFormData.messageForm = !string.IsNullOrWhiteSpace(formArray.messageForm) ? formArray.messageForm : "915_SCD_MESSAGE";
                    xactFormData.PromptForm = !string.IsNullOrWhiteSpace(formArray.PromptForm) ? formArray.PromptForm : "915_SCD_FAPROMPT";
                }
                else if (dll.MODEL_NO == "MX925")
                {
                    xactFormData.swipeCardForm = !string.IsNullOrWhiteSpace(formArray.swipeCardForm) ? formArray.swipeCardForm : "925_SCD_FASLIDECARD";
                    xactFormData.creditDebitForm = !string.IsNullOrWhiteSpace(formArray.creditDebitForm) ? formArray.creditDebitForm : "925_SCD_FACD";
                    xactFormData.enterPINForm = !string.IsNullOrWhiteSpace(formArray.enterPINForm) ? formArray.enterPINForm : "925_SCD_FAGETPIN";
                    xactFormData.cashBackForm = !string.IsNullOrWhiteSpace(formArray.cashBackForm) ? formArray.cashBackForm : "925_SCD_FACBYN";
                    xactFormData.cashbackAmountForm = !string.IsNullOrWhiteSpace(formArray.cashbackAmountForm) ? formArray.cashbackAmountForm : "925_SCD_FACBAMT";
                    xactFormData.tipAmountForm = !string.IsNullOrWhiteSpace(formArray.tipAmountForm) ? formArray.tipAmountForm : "915_SCD_FATIPYN";
                    xactFormData.getTipAmountForm = !string.IsNullOrWhiteSpace(formArray.getTipAmountForm) ? formArray.getTipAmountForm : "925_SCD_FAAMOUNT";
                    xactFormData.totalAmountForm = !string.IsNullOrWhiteSpace(formArray.totalAmountForm) ? formArray.totalAmountForm : "925_SCD_FATOTYN";
                    xactFormData.processingForm = !string.IsNullOrWhiteSpace(formArray.processingForm) ? formArray.processingForm : "925_SCD_FAPROC";
                    xactFormData.cancelledForm = !string.IsNullOrWhiteSpace(formArray.cancelledForm) ? formArray.cancelledForm : "925_SCD_FAUSERCAN";
                    xactFormData.thankForm = !string.IsNullOrWhiteSpace(formArray.thankForm) ? formArray.thankForm : "925_SCD_FATHANK";
                    xactFormData.signatureForm = !string.IsNullOrWhiteSpace(formArray.signatureForm) ? formArray.signatureForm : "925_SCD_FASIGN";
                    xactFormData.welcomeForm = !string.IsNullOrWhiteSpace(formArray.welcomeForm) ? formArray.welcomeForm : "925_SCD_FAWELCOME";
                    xactFormData.messageForm = !string.IsNullOrWhiteSpace(formArray.messageForm) ? formArray.messageForm : "925_SCD_MESSAGE";
                    xactFormData.PromptForm = !string.IsNullOrWhiteSpace(formArray.PromptForm) ? formArray.PromptForm : "925_SCD_FAPROMPT";
                }
                
            }



        #endregion


        #region User_Timeout_Methods

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread each time NoUserData elapses.
        /// The flag it sets is what ends the polling loops with a timeout.
        /// </summary>
        private void NoUserResponse(object sender, ElapsedEventArgs e)
            {
                userTimeout = true;
            }
            #endregion
        /// <summary>
        ///     Basic conversion routine: scd915 command buffer returns ASCII in BCD format (hex in character form)
        /// </summary>
        /// <param name="bcd"></param>
        /// <returns></returns>
        internal string AsciiBCDtoASCII(string bcd)
            {
                // Each pair of hex characters becomes one character. For "414243", x is 4, so the
                // pairs at 0 and 2 are converted, giving "AB". The loop stops two characters
                // before the end, so the final pair is not part of the result.
                string sb = string.Empty;
                string b = string.Empty;

                int x = bcd.Length - 2;
                if (bcd == string.Empty)
                {
                    return string.Empty;
                }
                for (int i = 0; i < x; i += 2)
                {
                    b = bcd[i].ToString();
                    b += bcd[i + 1].ToString();
                    // Convert.ToUInt32 with base 16 throws FormatException on a pair that is not
                    // hex, such as "4G".
                    sb += Convert.ToChar(Convert.ToUInt32(b.Substring(0, 2), 16));
                }

                return sb;
            }



            /// <summary>
            /// Checks initialization, returns SUCCESS at once when already open, rejects a null
            /// request and validates serial port names. It then opens through comobj (for TCP, or
            /// for serial when sph.usecommobject is set) or through the sph.commPort SerialPort. An
            /// exception during opening becomes PORT_OPEN_FAILURE with isPortOpen false.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType PortOpen(NorlaZa.DeviceConnectRequest req)
            {
                if (!isInitialized)
                {
                    scd915DLLBase.scd915ErrorType err1 = scd915DLLBase.scd915ErrorType.NO_INIT;
                    dll.errorVerbage = mbase.errorAsVerbage(err1) + " Please initialize before attempting to access port.";
                    return err1;
                }
                if (mbase.isPortOpen)
                {
                    scd915DLLBase.scd915ErrorType err2 = scd915DLLBase.scd915ErrorType.SUCCESS;
                    dll.errorVerbage = mbase.errorAsVerbage(err2);
                    return err2;
                }

                if (req == null)
                {
                    scd915DLLBase.scd915ErrorType err3 = scd915DLLBase.scd915ErrorType.INITIALIZATION_ERROR;
                    dll.errorVerbage = mbase.errorAsVerbage(err3) + " (Connect parameter missing or null)";
                    return err3;
                }


                // Serial validation applies only to connection type "serial", in any letter case.
                // The name must be "COM" followed by a number from 1 to 128: "COM3" passes, while
                // "COM" and "COM0" fail.
                if (req.connectiontype.ToLower() == "serial")
                {
                    //we have a serial port parmeter here
                    if (req.commport == null || req.commport == string.Empty)
                    {
                        scd915DLLBase.scd915ErrorType err4 = scd915DLLBase.scd915ErrorType.BAD_COMMS_INIT;
                        dll.errorVerbage = mbase.errorAsVerbage(err4) + " (<portname> parameter missing or null)";
                        return err4;
                    }
                    if (!(req.commport.StartsWith("COM")))
                    {
                        scd915DLLBase.scd915ErrorType err5 = scd915DLLBase.scd915ErrorType.BAD_COMMS_INIT;
                        dll.errorVerbage = mbase.errorAsVerbage(err5) + " (<portname> parameter invalid value)";
                        return err5;
                    }

                    // The length test comes first, so short-circuiting keeps Convert.ToInt32 from
                    // running on the empty text after "COM".
                    if (req.commport.Length < 4 ||
                        Convert.ToInt32(req.commport.Substring(3)) < 1 ||
                        Convert.ToInt32(req.commport.Substring(3)) > 128)
                    {
                        //invalid port number parameter
                        scd915DLLBase.scd915ErrorType err6 = scd915DLLBase.scd915ErrorType.BAD_COMMS_INIT;
                        dll.errorVerbage = mbase.errorAsVerbage(err6) + " (<portnumber> parameter invalid value)";
                        return err6;
                    }

                } // end of valid port number check.


                try
                {
                    if (req.connectiontype.ToLower() == "serial")
                    {
                        bool blah;

                        if (sph.usecommobject)
                        {
                            // ComObj takes the port as an integer parsed from the name; for
                            // example, "COM12" gives 12.
                            Cfg_COM CCFG = new Cfg_COM();
                            CCFG.ComPort = Convert.ToInt32(req.commport.Substring(3));
                            CCFG.BaudRate = req.baudrate;
                            CCFG.DataBits = req.databits;
                            // A direct enum cast. In System.IO.Ports numbering, 1 maps to
                            // StopBits.One and 2 to StopBits.Two.
                            CCFG.StopBits = (StopBits)req.stopbits;
                            // The request's parity string is overwritten with its lower-case form,
                            // which changes the caller's object. Any value other than "odd" or
                            // "even" means no parity.
                            req.parity = req.parity.ToLower();
                            if (req.parity == "odd")
                            {
                                CCFG.Parity = Parity.Odd;

                            }
                            else
                                if (req.parity == "even")
                                {
                                    CCFG.Parity = Parity.Even;
                                }
                                else
                                {
                                    CCFG.Parity = Parity.None;
                                }

                            // Flow control is compared case-sensitively. "hardware" selects RTS
                            // handshaking, "xonxoff" or "xon/xoff" selects software handshaking,
                            // and anything else selects none.
                            if (req.flowcontrol == "hardware")
                            {
                                CCFG.Handshake = Handshake.RequestToSend;
                            }
                            else
                                if (req.flowcontrol == "xonxoff" || req.flowcontrol == "xon/xoff")
                                {
                                    CCFG.Handshake = Handshake.XOnXOff;

                                }
                                else
                                {
                                    CCFG.Handshake = Handshake.None;
                                }
                            CCFG.DataReceivedCallback = sph.CommDataHandler;

                            // The boolean result of OpenComm decides between SUCCESS and
                            // BAD_COMMS_INIT below.
                            blah = comobj.OpenComm(CCFG);

                        }
                        else
                        {
                            sph.commPort.PortName = req.commport;
                            sph.commPort.BaudRate = req.baudrate;
                            sph.commPort.DataBits = req.databits;
                            // Unlike the comobj path, any stop-bit value other than 2 falls back
                            // to one stop bit.
                            switch (req.stopbits)
                            {
                                case 1:
                                    sph.commPort.StopBits = StopBits.One;
                                    break;

                                case 2:
                                    sph.commPort.StopBits = StopBits.Two;
                                    break;

                                default:
                                    sph.commPort.StopBits = StopBits.One;
                                    break;

                            }
                            req.parity = req.parity.ToLower();
                            if (req.parity == "odd")
                            {
                                sph.commPort.Parity = Parity.Odd;

                            }
                            else
                                if (req.parity == "even")
                                {
                                    sph.commPort.Parity = Parity.Even;
                                }
                                else
                                {
                                    sph.commPort.Parity = Parity.None;
                                }

                            if (req.flowcontrol == "hardware")
                            {
                                sph.commPort.Handshake = Handshake.RequestToSend;
                            }
                            else
                                if (req.flowcontrol == "xonxoff" || req.flowcontrol == "xon/xoff")
                                {
                                    sph.commPort.Handshake = Handshake.XOnXOff;

                                }
                                else
                                {
                                    sph.commPort.Handshake = Handshake.None;
                                }

                            sph.commPort.Open();
                            // The handler is detached before it is attached, so reopening the same
                            // SerialPort never leaves two subscriptions delivering every byte
                            // twice.
                            sph.commPort.DataReceived -= sph.SerialDataHandler;
                            sph.commPort.DataReceived += sph.SerialDataHandler;

                            // A throw from Open jumps to the catch below, so reaching this line
                            // means the port opened.
                            blah = true;
                        }


                        if (blah)
                        {
                            mbase.isPortOpen = true;
                            scd915DLLBase.scd915ErrorType err7 = scd915DLLBase.scd915ErrorType.SUCCESS;
                            dll.errorVerbage = mbase.errorAsVerbage(err7);
                            return err7;
                        }


                        scd915DLLBase.scd915ErrorType err19 = scd915DLLBase.scd915ErrorType.BAD_COMMS_INIT;
                        dll.errorVerbage = mbase.errorAsVerbage(err19);
                        return err19;

                        //done with serial port open section
                    }

                    // The TCP type accepts "tcpip" or "tcp/ip" in any case. The IP address and
                    // port are not validated here.
                    if (req.connectiontype.ToLower() == "tcpip" || req.connectiontype.ToLower() == "tcp/ip")
                    {

                        Cfg_TCP TCPCFG = new Cfg_TCP();
                        TCPCFG.RemoteIP = req.ip;
                        TCPCFG.RemotePort = req.port;
                        TCPCFG.DataReceivedCallback = sph.CommDataHandler;

                        // A non-empty MAC address is resolved to an address through comobj. An
                        // empty result keeps the configured IP.
                        if (req.mac_address != "")
                        {
                            string new_address = comobj.GetIPFromMAC(req.mac_address, req.port);
                            if (new_address != "")
                            {
                                TCPCFG.RemoteIP = new_address;
                            }
                        }

                        TCPCFG.SSL = (req.ssl == true ? true : false);

                        // With SSL on, the protocol is pinned to TLS 1.2 and the server name is
                        // fixed. The certificate path and pass phrase stay empty.
                        if (TCPCFG.SSL)
                        {
                            TCPCFG.SSLProtocol = SslProtocols.Tls12;
                            TCPCFG.ServerName = "VFIMXSERVER";
                            TCPCFG.CertPath = "";   //not supported when using vfi service
                            TCPCFG.PassPhrase = ""; //not supported when using vfi service
                        }

                        // Forced to true so that PortClose later closes through comobj rather than
                        // sph.commPort.
                        sph.usecommobject = true;

                        if (comobj.OpenComm(TCPCFG))
                        {
                            mbase.isPortOpen = true;
                            // Only a successful TCP open sets the prefix-bytes flag.
                            mbase.isPortTCPWithPrefixBytes = true;

                            return scd915DLLBase.scd915ErrorType.SUCCESS;
                        }


                        return scd915DLLBase.scd915ErrorType.BAD_COMMS_INIT;
                    }

                    // Reached for any connection type other than serial or the two TCP spellings.
                    dll.errorVerbage = "Unsupported Connection Type";
                    return scd915DLLBase.scd915ErrorType.INVALID_PARAMETER;


                }
                catch
                {
                    // Reached on any exception thrown while configuring or opening the link.
                    mbase.isPortOpen = false;
                    scd915DLLBase.scd915ErrorType err22 = scd915DLLBase.scd915ErrorType.PORT_OPEN_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(err22) + " Please check cabling and hardware.";
                    return err22;
                }
            }

            /// <summary>
            /// Requires initialization, treats a port that is already closed as SUCCESS, and closes
            /// through the same path PortOpen chose via sph.usecommobject. A successful close also
            /// clears isInitialized, so Initialize must run again before the next PortOpen.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType PortClose()
            {
                if (!mbase.isInitialized)
                {
                    scd915DLLBase.scd915ErrorType err1 = scd915DLLBase.scd915ErrorType.NO_INIT;
                    dll.errorVerbage = mbase.errorAsVerbage(err1) + " Please initialize before attempting to access port.";
                    return err1;
                }

                if (!mbase.isPortOpen)
                {
                    scd915DLLBase.scd915ErrorType err2 = scd915DLLBase.scd915ErrorType.SUCCESS;
                    dll.errorVerbage = mbase.errorAsVerbage(err2);
                    return err2;
                }

                try
                {
                    if (sph.usecommobject)
                    {
                        comobj.CloseComm();
                    }
                    else
                    {
                        sph.commPort.Close();
                    }

                    mbase.isPortOpen = false;
                    mbase.isPortTCPWithPrefixBytes = false;
                    scd915DLLBase.scd915ErrorType err4 = scd915DLLBase.scd915ErrorType.SUCCESS;
                    dll.errorVerbage = mbase.errorAsVerbage(err4);
                    mbase.isInitialized = false;

                    return err4;
                }
                catch
                {
                    // After a failed close the port is still reported open, so a later close can
                    // be attempted.
                    mbase.isPortOpen = true;
                    scd915DLLBase.scd915ErrorType err3 = scd915DLLBase.scd915ErrorType.PORT_CLOSE_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(err3) + " Please check cabling and hardware.";
                    return err3;
                }
            }


            /// <summary>
            /// Sends the reader its cancel opcode and removes any EMV card. It fills the client
            /// reply with approved "E" and responsecode "2", then reports it through the reply
            /// callback, which also clears cancelled and outForProcessing. After the cancel message
            /// has shown for 2 s, it zeroes all four buffer counters and drops the public buffer,
            /// so replies that arrived meanwhile are not seen by the next wait.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType scd915AppTransactionSendCancelCallback()
            {
                byte[] icrap;
                //cancel the request at the reader
                SendAndWaitForData("S00", "", out icrap);
                emv.RemoveCardEMV();
                //build return structure
                trans.xactReplyToClient.approved = "E";
                trans.xactReplyToClient.response = "Error";
                trans.xactReplyToClient.responsecode = "2";
                trans.xactReplyToClient.description = "Transaction Cancelled";
                //gui notification and wait on reader
                mbase.scd915AppTransactionReplyCallback(trans.xactReplyToClient);
                dll.scd915DisplayMessage("Transaction", "Cancelled");
                Thread.Sleep(2000);
                mglobals.bufferCountPrivateCard = 0;
                mglobals.bufferCountPublic = 0;
                mglobals.bufferCountPrivateEMV = 0;
                mglobals.bufferCountPrivatePIN = 0;
                sph.msgBufferPublic = null;
                return scd915DLLBase.scd915ErrorType.CANCELLED;
            }

            /// <summary>
            /// Status text reaches the client only in debug mode with a callback set; otherwise the
            /// message is dropped.
            /// </summary>
            internal void scd915AppShowDataCallback(string userDataMessage)
            {
                if (mbase.showData != null && mbase.debug)
                {

                    mbase.showData(userDataMessage);
                }
            }

            /// <summary>
            /// Clears cancelled and outForProcessing before calling the client, so the next
            /// request's waits are not cut short by this request's cancel.
            /// </summary>
            internal void scd915AppTransactionReplyCallback(NorlaZa.DeviceTransactionReply reply)
            {
                mbase.cancelled = false;
                mbase.outForProcessing = false;
                if (mbase.showTransaction != null)
                {
                    mbase.showTransaction(reply);
                }
            }

            /// <summary>
            /// Track choices map to opcodes: T1 alone gives Q11, T2 alone Q12, T1 and T2 Q13, all
            /// three Q14, T1 and T3 Q15, T2 and T3 Q16. T3 alone, or no track, leaves opCode empty
            /// and returns MESSAGE_FAILURE with buf null. Otherwise buf holds the card reply from
            /// GetBufferPrivateCardData, or null on cancel or timeout.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType CardData(bool T1, bool T2, bool T3, out byte[] buf)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                string opCode = string.Empty;
                buf = null;
                if (mbase.isPortOpen == false)
                {
                    lastError = scd915DLLBase.scd915ErrorType.PORT_OPEN_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " Please open communication port, then retry.";
                    return lastError;
                }
                if (T1)
                {
                    if (T2 | T3)
                    {
                        if (T2)
                        {
                            opCode = "Q13";
                            if (T3)
                            {
                                opCode = "Q14";

                            }

                        }
                        else
                        {
                            opCode = "Q15";
                        }
                    }
                    else
                    {
                        opCode = "Q11";
                    }
                }
                else
                {
                    if (T2)
                    {
                        if (T3)
                        {
                            opCode = "Q16";
                        }
                        else
                        {
                            opCode = "Q12";

                        }

                    }
                    else
                    {
                        if (T3)
                        {
                            opCode = string.Empty;
                        }

                    }
                }
                if (opCode != string.Empty)
                {

                    // The card wait below runs even when this send fails, but the error reported
                    // is still the one this send returned.
                    lastError = sph.SendAndWait(opCode, string.Empty);
                    buf = mbase.GetBufferPrivateCardData();
                    dll.errorVerbage = mbase.errorAsVerbage(lastError);
                }
                else
                {
                    lastError = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + "(invalid track selected)";
                }
                return lastError;
            }

            /// <summary>
            /// Needs an open port and a non-empty account number. The account number goes as the
            /// data part of the "Z60." command, and the reply is not read here.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType PINData(string acctNum)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (mbase.isPortOpen == false)
                {
                    lastError = scd915DLLBase.scd915ErrorType.PORT_OPEN_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " Please open communication port, then retry.";
                    return lastError;
                }
                string sPAN = acctNum;
                if (sPAN == null || sPAN == string.Empty)
                {
                    //pin data necesssitates having the pan from the card.
                    lastError = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " No PIN data found";
                    return lastError;
                }
                lastError = sph.SendAndWait("Z60.", sPAN);


                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Builds one command string from the account number and prompt texts and sends it as
            /// the opcode with empty data. The string is built before the check, but nothing is
            /// sent when the account is null or empty.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType ExtendedPINData(string acctNum)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (mbase.isPortOpen == false)
                {
                    lastError = scd915DLLBase.scd915ErrorType.PORT_OPEN_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " Please open communication port, then retry.";
                    return lastError;
                }
                string sData = "Z62." + acctNum + "<FS>0412NENTER PIN<FS><FS>PROCESSING...";
                if (acctNum == null || acctNum == string.Empty)
                {
                    //pin data necesssitates having the pan from the card.
                    lastError = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " No CARD data found";
                    return lastError;
                }
                lastError = sph.SendAndWait(sData, string.Empty);


                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }


            /// <summary>
            /// Zeroes the public and EMV counters first, so only a reply arriving after this call
            /// is returned and anything already received is ignored.
            /// </summary>
            internal byte[] GetBufferData()
            {
                mbase.PrepBufferData();
                return mbase.GetExistingBufferData();
            }

            /// <summary>
            /// Only the counter is reset. The old card bytes stay in sph.msgBufferPrivateCard, but
            /// ParseCardBytes treats them as absent while the count is 0 or 1.
            /// </summary>
            internal void PrepPrivateCardData()
            {
                mglobals.bufferCountPrivateCard = 0;
            }

            internal void PrepPrivateEMV()
            {
                mglobals.bufferCountPrivateEMV = 0;
            }

            /// <summary>
            /// Polls every 150 ms for a positive EMV counter while the 60 s timer runs. The loop
            /// ends on data, cancellation or timeout, then stops the timer and clears the timeout
            /// flag. A cancel also sends a transaction reset, yet data that did arrive is still
            /// returned. This buffer comes from mglobals, while the card, PIN and public buffers
            /// are read from sph.
            /// </summary>
            internal byte[] GetExistingBufferPrivateEMV()
            {
                if (mbase.cancelled)
                {
                    return null;
                }
                // Enabling the stopped timer restarts its full 60 s interval, so every wait gets
                // its own minute.
                NoUserData.Enabled = true;
                do
                {
                    if (mglobals.bufferCountPrivateEMV > 0)
                    {
                        break;
                    }
                    Thread.Sleep(150);
                } while (!mbase.cancelled && !userTimeout);

                NoUserData.Enabled = false;
                userTimeout = false;
                if (mbase.cancelled)
                {
                    mbase.TransactionReset();
                }
                if (mglobals.bufferCountPrivateEMV > 0)
                {
                    return mglobals.msgBufferPrivateEMV;
                }
                return null;
            }

            /// <summary>
            /// Reset first, then wait: earlier card data is ignored and only a new reply counts.
            /// </summary>
            internal byte[] GetBufferPrivateCardData()
            {
                mbase.PrepPrivateCardData();
                return GetExistingBufferCardData();
            }

            internal byte[] GetBufferPrivatePINData()
            {
                mbase.PrepPrivatePINData();
                return GetExistingBufferPrivatePINData();
            }

            /// <summary>
            /// Clears both the counter and the buffer reference, so a stale PIN block can be
            /// neither returned nor parsed.
            /// </summary>
            internal void PrepPrivatePINData()
            {
                mglobals.bufferCountPrivatePIN = 0;
                sph.msgBufferPrivatePIN = null;
            }

            /// <summary>
            /// Follows the same timeout and cancel rules as the other waits. This loop sleeps
            /// before its first check, so even data already present costs at least 150 ms.
            /// </summary>
            internal byte[] GetExistingBufferPrivatePINData()
            {
                if (mbase.cancelled)
                {
                    return null;
                }
                NoUserData.Enabled = true;
                do
                {
                    Thread.Sleep(150);
                } while (mglobals.bufferCountPrivatePIN <= 0 && !mbase.cancelled && !userTimeout);

                NoUserData.Enabled = false;
                userTimeout = false;
                if (mbase.cancelled)
                {
                    mbase.TransactionReset();
                }
                if (mglobals.bufferCountPrivatePIN > 0)
                {
                    return sph.msgBufferPrivatePIN;
                }
                return null;
            }

            /// <summary>
            /// Resets the public and EMV counters together because GetExistingBufferData accepts
            /// either one. The EMV buffer reference itself is kept.
            /// </summary>
            internal void PrepBufferData()
            {
                mglobals.bufferCountPublic = 0;
                mglobals.bufferCountPrivateEMV = 0;
                sph.msgBufferPublic = null;
            }

            /// <summary>
            /// Ends as soon as either the EMV or the public counter is positive. When both are, EMV
            /// data wins, and the public buffer is returned only if no EMV data arrived.
            /// </summary>
            internal byte[] GetExistingBufferData()
            {
                if (mbase.cancelled)
                {
                    return null;
                }
                NoUserData.Enabled = true;
                do
                {
                    if (mglobals.bufferCountPrivateEMV > 0 || mglobals.bufferCountPublic > 0)
                    {
                        break;
                    }
                    Thread.Sleep(150);
                } while (!mbase.cancelled && !userTimeout);

                NoUserData.Enabled = false;
                userTimeout = false;
                if (mbase.cancelled)
                {
                    mbase.TransactionReset();
                }
                if (mglobals.bufferCountPrivateEMV > 0)
                {
                    return mglobals.msgBufferPrivateEMV;
                }
                if (mglobals.bufferCountPublic > 0)
                {
                    return sph.msgBufferPublic;
                }
                return null;
            }

            /// <summary>
            /// Waits on the private card counter only and returns sph.msgBufferPrivateCard. A null
            /// result means a cancel or the 60 s timeout.
            /// </summary>
            internal byte[] GetExistingBufferCardData()
            {
                if (mbase.cancelled)
                {
                    return null;
                }
                NoUserData.Enabled = true;
                do
                {
                    if (mglobals.bufferCountPrivateCard > 0)
                    {
                        break;
                    }
                    Thread.Sleep(150);
                } while (!mbase.cancelled && !userTimeout);

                NoUserData.Enabled = false;
                userTimeout = false;
                if (mbase.cancelled)
                {
                    mbase.TransactionReset();
                }
                if (mglobals.bufferCountPrivateCard > 0)
                {
                    return sph.msgBufferPrivateCard;
                }
                return null;
            }

            /// <summary>
            /// Stops the timer, resets the transaction and the display, shows the timeout text and
            /// sends the device reset twice. It returns NO_USER_INPUT with the matching error text.
            /// </summary>
            public scd915DLLBase.scd915ErrorType RunTimeoutProcess()
            {
                NoUserData.Enabled = false;
                userTimeout = false;
                dll.scd915TransactionReset();
                dll.scd915DoClearDisplay();
                dll.scd915DisplayTimeoutText();
                dll.scd915DoReset();
                dll.scd915DoReset();
                dll.errorVerbage = mbase.errorAsVerbage(scd915DLLBase.scd915ErrorType.NO_USER_INPUT);
                return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
            }
            /// <summary>
            /// Returns whatever the public buffer holds now, without waiting or resetting. After
            /// any PrepBufferData this is null until a new reply arrives.
            /// </summary>
            internal byte[] ViewResponseData()
            {
                return sph.msgBufferPublic;
            }

            /// <summary>
            /// Requests version data up to three times, since i is 0, 1 and 2 when the
            /// post-increment test passes. A reply longer than two characters that does not begin
            /// with "99" is parsed into deviceInfo, which also sets dll.LIB_TYPE and dll.MODEL_NO.
            /// A "99" or short reply waits 2 s and retries, and a null reply retries without the
            /// pause. A failed send returns its error at once, and three unusable replies give
            /// INITIALIZATION_ERROR.
            /// </summary>
            public scd915DLLBase.scd915ErrorType SetDeviceVersionInfo()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.INITIALIZATION_ERROR;
                mbase.xpiVerified = false;

                string data = "S95<FS>01";

                int i = 0;
                bool found = false;

                while (found == false && i++ < 3)
                {
                    byte[] icrap;

                    lastError = SendAndWaitForData(data, string.Empty, out icrap);
                    if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                    {
                        string response = string.Empty;
                        //parse the result
                        if (icrap != null)
                        {
                            response = sph.BAtoStr(icrap);
                            if (response.Length > 2 && response.Substring(0, 2) != "99")
                            {
                                found = true;
                                mbase.deviceInfo = parseS95Reply(response);
                                mbase.xpiVerified = true;
                            }
                            else
                            {
                                Thread.Sleep(2000);
                            }

                        }
                        else
                        {
                            lastError = scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                        }
                    }
                    else
                    {
                        dll.errorVerbage = mbase.errorAsVerbage(lastError);

                        return lastError;
                    }
                }
                if (!found)
                {
                    lastError = scd915DLLBase.scd915ErrorType.INITIALIZATION_ERROR;
                }
                return lastError;
            }

            /// <summary>
            /// Splits the reply on the ASCII FS (28) and GS (29) characters and reads the first
            /// four fields by position. These are the terminal name minus its first two characters,
            /// the application version, fixed slices at offsets 0, 9 and 18 of field 2, and slices
            /// at 0 and 9 of field 3; later fields are ignored. The terminal-name prefix then
            /// selects the device family and fills deviceModel, deviceOSNumber, dll.LIB_TYPE and
            /// dll.MODEL_NO.
            /// </summary>
            private scd915DLLBase.scd915VerifoneDeviceInfo parseS95Reply(string s95reply)
            {
                scd915DLLBase.scd915VerifoneDeviceInfo retval = new scd915DLLBase.scd915VerifoneDeviceInfo();
                char separator1 = Convert.ToChar(28);
                char separator2 = Convert.ToChar(29);
                char separator3 = Convert.ToChar(9);

                char[] sep = { separator1, separator2 };
                string[] values = s95reply.Split(sep);
                int counter = 0;

                foreach (string value in values)
                {
                    switch (counter)
                    {
                        case 0: // terminal name n64///
                            // Drops the first two characters and trailing spaces; for example,
                            // "XXMX9 A  " becomes "MX9 A".
                            retval.TerminalName = value.Substring(2).TrimEnd();
                            break;

                        case 1: //application version n15
                            retval.ApplicationVersion = value.TrimEnd();
                            break;

                        case 2: //core lib version n8, kernel version n8, device serial number n16
                            if (value.Length >= 10)
                            {
                                retval.CoreLibVersion = value.Substring(0, 9).TrimEnd();
                            }
                            if (value.Length >= 19)
                            {
                                retval.EMVKernelVersion = value.Substring(9, 9).TrimEnd();
                            }
                            if (value.Length >= 25)
                            {
                                retval.SerialNumber = value.Substring(18, 16).TrimEnd();
                            }
                            break;

                        case 3: //ROM verson n8, rfs version n20
                            if (value.Length >= 10)
                            {
                                retval.ROMOSVersion = value.Substring(0, 9).TrimEnd();
                            }
                            // A leading tab (char 9) captured by the slice is stripped from the
                            // ROM version.
                            if (retval.ROMOSVersion.IndexOf(separator3, 0) == 0 && retval.ROMOSVersion.Length >= 1)
                            {
                                retval.ROMOSVersion = retval.ROMOSVersion.Substring(1);
                            }
                            if (value.Length >= 30)
                            {
                                retval.CTLSFirmwareVersion = value.Substring(9, 20).TrimEnd();
                            }
                            break;

                        default:
                            break;
                    }
                    counter++;
                }

                // Prefix order matters: "MX" and "VX" are tested before the one-letter "P". A name
                // matching none of them leaves dll.LIB_TYPE unchanged, while MODEL_NO still takes
                // deviceModel.
                if (retval.TerminalName.StartsWith("MX"))
                {
                    dll.LIB_TYPE = "MX";
                    //VFI documentation only documents using the XVER command for obtaining kernel version (XFER command) 
                    //on MX815 model devices. Since there is no documented use case for calling this 
                    //command on VX825 or P400 platforms, we will only invoke this command for MX platforms
                    byte[] pby;
                    // The reply is split on the same separators. A MODEL= entry supplies
                    // deviceModel and an OS= entry the OS number. A failed send or a null reply
                    // leaves both unchanged.
                    if (SendAndWaitForData("XVER", string.Empty, out pby) == scd915DLLBase.scd915ErrorType.SUCCESS)
                    {
                        if (pby != null)
                        {
                            string[] kernelvalues = sph.BAtoStr(pby).Split(sep);
                            foreach (string kernelvalue in kernelvalues)
                            {
                                if (kernelvalue.StartsWith("MODEL="))
                                {
                                    retval.deviceModel = kernelvalue.Substring(6);
                                }


                                if (kernelvalue.StartsWith("OS="))
                                {

                                    retval.deviceOSNumber = kernelvalue.Substring(3);
                                    // The OS number is the text between "/RFS" and the next slash.
                                    // For "ABC/RFS12345/X", index1 is 3 and index2 is 12, so
                                    // Substring(7, 5) gives "12345". When "/RFS" has no slash
                                    // after it, the whole value is kept.
                                    int index1 = retval.deviceOSNumber.IndexOf("/RFS");
                                    int index2 = retval.deviceOSNumber.IndexOf("/", index1 + 1);
                                    if (index2 > index1 + 4)
                                    {
                                        retval.deviceOSNumber = retval.deviceOSNumber.Substring(index1 + 4, index2 - index1 - 4);
                                    }
                                }


                            }
                        }
                    }
                }
                else if (retval.TerminalName.StartsWith("VX"))
                {
                    dll.LIB_TYPE = "VX";
                    // The model is the terminal name up to its first space; for example, "VX9 ABC"
                    // gives "VX9". A name without a space is used whole.
                    int index1 = retval.TerminalName.IndexOf(" ");
                    if (index1 > 0)
                    {
                        retval.deviceModel = retval.TerminalName.Substring(0, index1);
                    }
                    else
                    {
                        retval.deviceModel = retval.TerminalName;
                    }
                    // The OS number is the ROM text after the first "QT"; for example, "12QT345"
                    // gives "345". Without "QT", the whole ROM version is used.
                    index1 = retval.ROMOSVersion.IndexOf("QT");
                    if (index1 >= 0 && retval.ROMOSVersion.Length >= index1 + 2)
                    {
                        retval.deviceOSNumber = retval.ROMOSVersion.Substring(index1 + 2);
                    }
                    else
                    {
                        retval.deviceOSNumber = retval.ROMOSVersion;
                    }
                }
                else if (retval.TerminalName.StartsWith("P"))
                {
                    dll.LIB_TYPE = "P";
                    int index1 = retval.TerminalName.IndexOf(" ");
                    if (index1 > 0)
                    {
                        retval.deviceModel = retval.TerminalName.Substring(0, index1);
                    }
                    else
                    {
                        retval.deviceModel = retval.TerminalName;
                    }
                }
                // SetFormArray later compares this value with "MX915" and "MX925" to choose
                // default form names.
                dll.MODEL_NO = retval.deviceModel;
                return retval;
            }

            /// <summary>
            /// Chooses the probe command from dll.LIB_TYPE, so SetDeviceVersionInfo must have set
            /// the type first; any other type gives NO_XPI without sending. The device counts as
            /// verified only when the reply text contains "XPI". A null reply becomes an empty
            /// string and so gives NO_XPI, while a failed send returns its own error.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType VerifyXPI()
            {
                string data;
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                mbase.xpiVerified = false;
                if (dll.LIB_TYPE == "VX" || dll.LIB_TYPE == "P") //we can't use the XVER command on VX or P devices as it hangs. Use 97 instead.
                {
                    data = "S97";
                }
                else if (dll.LIB_TYPE == "MX")
                {
                    data = "S95<FS>01";
                }
                else
                {
                    lastError = scd915DLLBase.scd915ErrorType.NO_XPI;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " Invalid device type (not MX, not VX)";
                    return lastError;
                }

                //send the message
                byte[] icrap;
                lastError = SendAndWaitForData(data, string.Empty, out icrap);
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    string response = string.Empty;
                    //parse the result
                    if (icrap != null)
                    {
                        response = sph.BAtoStr(icrap);
                    }
                    if (response.Contains("XPI"))
                    {
                        mbase.xpiVerified = true;
                        lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                        dll.errorVerbage = mbase.errorAsVerbage(lastError);
                        return lastError;
                    }
                    else
                    {
                        mbase.xpiVerified = false;
                        lastError = scd915DLLBase.scd915ErrorType.NO_XPI;
                        dll.errorVerbage = mbase.errorAsVerbage(lastError);
                        return lastError;
                    }
                }

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Initializes the named form with event "1" and reads the character after the first FS
            /// in the reply. "0" marks the form as missing (NO_LIBRARY, libraryVerified cleared),
            /// and anything else is SUCCESS. With no FS, index is -1 and the first character is
            /// tested instead. A null reply gives MESSAGE_TIMEOUT, and a non-MX device fails in
            /// RequestInitForm with NOT_SUPPORTED.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType validateForm(string formName)
            {
                mbase.PrepBufferData();
                scd915DLLBase.scd915ErrorType lastError = RequestInitForm(formName, "1");
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    byte[] icrap = mbase.GetExistingBufferData();
                    if (icrap != null)
                    {
                        string response = sph.BAtoStr(icrap);
                        int index = response.IndexOf(Convert.ToChar(28).ToString());
                        if (response.Substring(index + 1, 1) == "0")
                        {
                            libraryVerified = false;
                            lastError = scd915DLLBase.scd915ErrorType.NO_LIBRARY;
                            dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Missing: device forms.  Please use the configuration utility to download the forms.)";
                            return lastError;
                        }
                        return scd915DLLBase.scd915ErrorType.SUCCESS;
                    }
                    return scd915DLLBase.scd915ErrorType.MESSAGE_TIMEOUT;
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Returns at once when already verified. Otherwise it records the form-agent version
            /// and the encryption type, then checks nine forms from xactFormData in a fixed order
            /// and stops at the first failure. The other form names are not checked. Only when all
            /// nine pass is libraryVerified set, so SetFormArray must run first to fill the names.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType VerifyLibrary()
            {

                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                string responseString = string.Empty;
                int index = 0;

                if (libraryVerified)
                {
                    lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError);
                    return lastError;
                }

                //get frmAgent version
                mbase.PrepBufferData();
                // On a device that is not MX this returns NOT_SUPPORTED and the block is skipped.
                // The encryption step below then overwrites lastError.
                lastError = mbase.MX915Version();
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    byte[] icrap = mbase.GetExistingBufferData();
                    if (icrap != null)
                    {
                        responseString = sph.BAtoStr(icrap);
                        index = responseString.IndexOf("frmAgent:");
                        // FAVersion is the five characters following "frmAgent:"; for example,
                        // "frmAgent:AB123 ..." gives "AB123".
                        scd915hardwareCfg.FAVersion = responseString.Substring(index + 9, 5);
                    }
                    else
                    {
                        return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    }
                }

                //get encryption type
                mbase.PrepBufferData();
                lastError = mbase.EncryptionType();
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    byte[] icrap = mbase.GetExistingBufferData();
                    if (icrap != null)
                    {
                        responseString = sph.BAtoStr(icrap);
                        // encryptType is the single character after "D51". A reply without "D51",
                        // or no reply at all, returns TIMEOUT_OCCURRED.
                        index = responseString.IndexOf("D51");
                        if (index >= 0)
                        {
                            scd915hardwareCfg.encryptType = responseString.Substring(index + 3, 1);
                        }
                        else
                        {
                            return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                        }
                    }
                    else
                    {
                        return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                    }
                }


                //verify form agent mx is loaded
                if ((lastError = validateForm(xactFormData.swipeCardForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                //verify form agent mx is loaded
                if ((lastError = validateForm(xactFormData.creditDebitForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                //verify form agent mx is loaded
                if ((lastError = validateForm(xactFormData.enterPINForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                //verify form agent mx is loaded
                if ((lastError = validateForm(xactFormData.cashBackForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                // The cashback-amount and total-amount forms are checked between the cashback and
                // processing forms. The order only decides which failure is reported first.
                if ((lastError = validateForm(xactFormData.cashbackAmountForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                if ((lastError = validateForm(xactFormData.totalAmountForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                //verify form agent mx is loaded
                if ((lastError = validateForm(xactFormData.processingForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                //verify form agent mx is loaded
                if ((lastError = validateForm(xactFormData.cancelledForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }

                if ((lastError = validateForm(xactFormData.thankForm)) != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return lastError;
                }
                // Set only after every check passes, so any failure makes the next call run all
                // the checks again.
                libraryVerified = true;
                lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;

            }

            /// <summary>
            /// Handles only decoded text containing "XEV". The field after the first FS is the
            /// event type, and each later field up to the next FS fills the matching structure. For
            /// example, after trimming, "XEV FS 2 FS B1 FS 1 FS FORM" gives controlID "B1",
            /// buttonValue "1" and formName "FORM". Unknown types and other text return null, so
            /// callers must test the returned object's type.
            /// </summary>
            internal object ParseEventData(byte[] eventMessage)
            {
                string sEventType;
                string cleanedResponse = string.Empty;
                int index;
                object xactStructure = null;
                if (eventMessage == null)
                {
                    return null;
                }
                cleanedResponse = sph.BAtoStr(eventMessage);
                // Removes the final two characters before parsing; a 12-character reply becomes
                // 10.
                cleanedResponse = cleanedResponse.Substring(0, cleanedResponse.Length - 2);
                if (cleanedResponse.Contains("XEV"))
                {
                    index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                    cleanedResponse = cleanedResponse.Substring(index + 1);
                    index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                    sEventType = cleanedResponse.Substring(0, index);
                    switch (sEventType)
                    {
                        case "0":
                            scd915DLLBase.scd915KeypadEventStructure xactkeypad = new scd915DLLBase.scd915KeypadEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xactkeypad.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xactkeypad.keyEvent = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xactkeypad.keyValue = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0) //Specific form event responses are returned from library 3.2.3 on
                            {
                                // The form-name field runs up to the next FS and loses its last
                                // character, so "FORM1X" becomes "FORM1". When no further FS
                                // follows, the name is empty.
                                xactkeypad.formName = cleanedResponse.Substring(0, index);
                                xactkeypad.formName = xactkeypad.formName.Substring(0, xactkeypad.formName.Length - 1);
                            }
                            else
                            {
                                xactkeypad.formName = string.Empty;
                            }
                            xactStructure = xactkeypad;
                            break;

                        case "2":
                            scd915DLLBase.scd915ButtonEventStructure xactbutton = new scd915DLLBase.scd915ButtonEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xactbutton.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xactbutton.buttonValue = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            // Button events take everything after the value as the form name, with
                            // no FS search and no trimming, unlike the other event types.
                            xactbutton.formName = cleanedResponse;
                            xactStructure = xactbutton;
                            break;
                        case "3":
                            // Image events carry x and y coordinates as strings, followed by the
                            // optional form name.
                            scd915DLLBase.scd915ImageEventStructure ximage = new scd915DLLBase.scd915ImageEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            ximage.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            ximage.xCoord = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            ximage.yCoord = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                ximage.formName = cleanedResponse.Substring(0, index);
                                ximage.formName = ximage.formName.Substring(0, ximage.formName.Length - 1);
                            }
                            else
                            {
                                ximage.formName = string.Empty;
                            }
                            xactStructure = ximage;
                            break;

                        case "6":
                            scd915DLLBase.scd915CheckboxEventStructure xcheckbox = new scd915DLLBase.scd915CheckboxEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xcheckbox.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xcheckbox.selectedState = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xcheckbox.formName = cleanedResponse.Substring(0, index);
                                xcheckbox.formName = xcheckbox.formName.Substring(0, xcheckbox.formName.Length - 1);
                            }
                            else
                            {
                                xcheckbox.formName = string.Empty;
                            }
                            xactStructure = xcheckbox;
                            break;

                        case "7":
                            scd915DLLBase.scd915ListboxEventStructure xlist = new scd915DLLBase.scd915ListboxEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xlist.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xlist.listEvent = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xlist.listIndex = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xlist.formName = cleanedResponse.Substring(0, index);
                                xlist.formName = xlist.formName.Substring(0, xlist.formName.Length - 1);
                            }
                            else
                            {
                                xlist.formName = string.Empty;
                            }
                            xactStructure = xlist;
                            break;

                        case "8":
                            scd915DLLBase.scd915AnimationStructure xanimation = new scd915DLLBase.scd915AnimationStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xanimation.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xanimation.animationEvent = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xanimation.formName = cleanedResponse.Substring(0, index);
                                xanimation.formName = xanimation.formName.Substring(0, xanimation.formName.Length - 1);
                            }
                            else
                            {
                                xanimation.formName = string.Empty;
                            }
                            xactStructure = xanimation;
                            break;

                        case "14":
                            scd915DLLBase.scd915RadioButtonEventStructure xradiobutton = new scd915DLLBase.scd915RadioButtonEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xradiobutton.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xradiobutton.groupID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xradiobutton.caption = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xradiobutton.formName = cleanedResponse.Substring(0, index);
                                xradiobutton.formName = xradiobutton.formName.Substring(0, xradiobutton.formName.Length - 1);
                            }
                            else
                            {
                                xradiobutton.formName = string.Empty;
                            }
                            xactStructure = xradiobutton;
                            break;

                        case "17":
                            scd915DLLBase.scd915VideoEventStructure xvideoplay = new scd915DLLBase.scd915VideoEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xvideoplay.controlID = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xvideoplay.videoEvent = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xvideoplay.fileName = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xvideoplay.formName = cleanedResponse.Substring(0, index);
                                xvideoplay.formName = xvideoplay.formName.Substring(0, xvideoplay.formName.Length - 1);
                            }
                            else
                            {
                                xvideoplay.formName = string.Empty;
                            }
                            xactStructure = xvideoplay;
                            break;

                        case "50":

                            // Card-insertion and NFC events share one layout: slot number, control
                            // data, then the optional form name.
                            scd915DLLBase.scd915SmartCardEventStructure xsmartcardinserted = new scd915DLLBase.scd915SmartCardEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xsmartcardinserted.slotNumber = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xsmartcardinserted.controlData = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xsmartcardinserted.formName = cleanedResponse.Substring(0, index);
                                xsmartcardinserted.formName = xsmartcardinserted.formName.Substring(0, xsmartcardinserted.formName.Length - 1);
                            }
                            else
                            {
                                xsmartcardinserted.formName = string.Empty;
                            }
                            xactStructure = xsmartcardinserted;
                            break;

                        case "60":

                            scd915DLLBase.scd915NFCEventStructure xNFCdetected = new scd915DLLBase.scd915NFCEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xNFCdetected.slotNumber = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xNFCdetected.controlData = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xNFCdetected.formName = cleanedResponse.Substring(0, index);
                                xNFCdetected.formName = xNFCdetected.formName.Substring(0, xNFCdetected.formName.Length - 1);
                            }
                            else
                            {
                                xNFCdetected.formName = string.Empty;
                            }
                            xactStructure = xNFCdetected;
                            break;

                        case "70":

                            // This event has a single control-data field before the optional form
                            // name.
                            scd915DLLBase.scd915WICEventStructure xWIC = new scd915DLLBase.scd915WICEventStructure();
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            xWIC.controlData = cleanedResponse.Substring(0, index);
                            cleanedResponse = cleanedResponse.Substring(index + 1);
                            index = cleanedResponse.IndexOf(Convert.ToChar(28).ToString());
                            if (index >= 0)
                            {
                                xWIC.formName = cleanedResponse.Substring(0, index);
                                xWIC.formName = xWIC.formName.Substring(0, xWIC.formName.Length - 1);
                            }
                            else
                            {
                                xWIC.formName = string.Empty;
                            }
                            xactStructure = xWIC;
                            break;

                        default:

                            // Any other event code yields null.
                            xactStructure = null;
                            break;
                    }
                }
                else
                {
                    xactStructure = null;
                }
                return xactStructure;
            }

            /// <summary>
            /// Announces the file with "XDLD", passing FS, the bare file name, FS and "P". Only if
            /// that succeeds does it close the port, run DDL.EXE from the application folder
            /// against the same COM port, wait for it to exit and reopen with the original request.
            /// Exit code 0 means SUCCESS and any other code DOWNLOAD_ERROR. The reopen's result
            /// does not affect the return value.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DownloadTGZFile(NorlaZa.DeviceConnectRequest req, string namedFile)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;

                // Path.GetFileName strips the folders, so "C:\files\pkg.tgz" gives "pkg.tgz".
                // fullPath below keeps the complete location for the external tool.
                string data = Convert.ToChar(28) + Path.GetFileName(namedFile) + Convert.ToChar(28);

                string fullPath = Path.GetFullPath(namedFile);

                lastError = sph.SendAndWait("XDLD", data + "P");
                if (lastError != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (file download)";
                    return lastError;
                }
                // The port is closed first because the external tool is given the same COM port
                // name, and a serial port is held by one opener at a time.
                mbase.PortClose();

                Process process = new Process();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                process.StartInfo.FileName = "DDL.EXE";
                process.StartInfo.CreateNoWindow = true;
                // Only req.commport is passed, so this download goes over serial. The option
                // letters are handed to the tool unchanged.
                process.StartInfo.Arguments = "-w5 -p" + req.commport + " -c -t9 -i\"" + fullPath + "\""; //file to download
                process.Start();
                // Blocks the calling thread with no time limit until the tool exits.
                process.WaitForExit();
                if (process.ExitCode == 0)
                {
                    lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                }
                else
                {
                    lastError = scd915DLLBase.scd915ErrorType.DOWNLOAD_ERROR;
                }
                mbase.PortOpen(req);

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// MX only. It initializes the form with event "1" and shows it only when the character
            /// after the first FS of the reply is "1"; any other character returns the init result
            /// without showing the form. A null reply gives MESSAGE_FAILURE. Buffers are reset
            /// after each wait, so the form's later events start from zeroed counters.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DisplayForm(string namedForm)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                mglobals.SwipeTapManualSent = false;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }
                mglobals.SwipeTapManualSent = false;
                mbase.PrepBufferData();
                lastError = RequestInitForm(namedForm, "1");
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    byte[] icrap = mbase.GetExistingBufferData();

                    mbase.PrepBufferData();
                    if (icrap != null)
                    {
                        string response = System.Text.Encoding.ASCII.GetString(icrap);
                        int index = response.IndexOf(Convert.ToChar(28).ToString());
                        if (response.Substring(index + 1, 1) == "1")
                        {
                            mbase.PrepBufferData();
                            lastError = mbase.RequestShowForm("1");
                            icrap = mbase.GetExistingBufferData();
                            mbase.PrepBufferData();
                        }
                    }
                    else
                    {
                        lastError = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    }
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }


            /// <summary>
            /// Same sequence as the one-argument overload, but the caller's eventType goes to both
            /// the init request and the show request.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DisplayForm(string namedForm, string eventType)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                mglobals.SwipeTapManualSent = false;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }
                mglobals.SwipeTapManualSent = false;
                mbase.PrepBufferData();
                lastError = RequestInitForm(namedForm, eventType);
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    byte[] icrap = mbase.GetExistingBufferData();

                    mbase.PrepBufferData();
                    if (icrap != null)
                    {
                        string response = System.Text.Encoding.ASCII.GetString(icrap);
                        int index = response.IndexOf(Convert.ToChar(28).ToString());
                        if (response.Substring(index + 1, 1) == "1")
                        {
                            mbase.PrepBufferData();
                            lastError = mbase.RequestShowForm(eventType);
                            icrap = mbase.GetExistingBufferData();
                            mbase.PrepBufferData();
                        }
                    }
                    else
                    {
                        lastError = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    }
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }


            /// <summary>
            /// After a successful init, each listed control gets a command turning its visibility
            /// off before the form is shown. lastError is overwritten by every command, so a failed
            /// hide is masked by a later successful show.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DisplayFormHideButtons(string namedForm, string[] hideButtons)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                mglobals.SwipeTapManualSent = false;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }
                mglobals.SwipeTapManualSent = false;
                mbase.PrepBufferData();
                lastError = RequestInitForm(namedForm, "1");
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    byte[] icrap = mbase.GetExistingBufferData();

                    if (icrap != null)
                    {
                        string response = System.Text.Encoding.ASCII.GetString(icrap);
                        int index = response.IndexOf(Convert.ToChar(28).ToString());
                        if (response.Substring(index + 1, 1) == "1")
                        {
                            foreach (string button in hideButtons)
                            {
                                // For a button named "OK", this sends
                                // "XSPV<FS>OK<FS>VISIBLE<FS>BOOL<FS>0".
                                string sButton = "XSPV<FS>" + button + "<FS>VISIBLE<FS>BOOL<FS>0";
                                lastError = mbase.SendAndWaitForData(sButton, "", out icrap);
                            }
                            mbase.PrepBufferData();
                            lastError = RequestShowForm("1");
                            icrap = mbase.GetExistingBufferData();
                        }
                    }
                    else
                    {
                        lastError = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                    }
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// MX only. The form name travels inside the opcode after an FS, and the reply is not
            /// read here.
            /// </summary>
            private scd915DLLBase.scd915ErrorType RequestIsFormLoaded(string formName)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }

                lastError = sph.SendAndWait("XIFL" + Convert.ToChar(28).ToString() + formName, string.Empty);

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// MX only. It sends the query with no data and leaves the reply in the buffers for the
            /// caller.
            /// </summary>
            private scd915DLLBase.scd915ErrorType RequestWhatFormLoaded()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }

                lastError = sph.SendAndWait("XGLF", string.Empty);

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// The form name travels in the opcode and the event in the data, each after an FS. For
            /// example, name "F1" with event "1" sends "XIFM" FS "F1" with data FS "1". Callers
            /// prep the buffers before calling and wait afterwards, because this method does not
            /// read the reply.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType RequestInitForm(string formName, string formEvent)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }

                lastError = sph.SendAndWait("XIFM" + Convert.ToChar(28).ToString() + formName,
                                            Convert.ToChar(28).ToString() + formEvent);

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// MX only. The display value goes as the data after an FS, and the reply is left for
            /// the caller to read.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType RequestShowForm(string formDisplay)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }

                lastError = sph.SendAndWait("XSFM",
                                            Convert.ToChar(28).ToString() + formDisplay);

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Sends "72" twice, and the second send happens only when the first succeeded. "
            /// (Startup)" is appended to errorVerbage even on success.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType Startup()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                lastError = sph.SendAndWait("72", string.Empty);
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    lastError = sph.SendAndWait("72", string.Empty);
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Startup)";
                return lastError;
            }

            /// <summary>
            /// The "S09&lt;FS&gt;" follow-up goes only to MX devices, and only after "72" succeeds.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType Reset()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                lastError = sph.SendAndWait("72", string.Empty);
                if ((dll.LIB_TYPE.ToUpper() == "MX") && (lastError == scd915DLLBase.scd915ErrorType.SUCCESS))
                {
                    lastError = sph.SendAndWait("S09<FS>", string.Empty);
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (reset)";
                return lastError;
            }


            /// <summary>
            /// Each GetExisting* wait calls this when cancelled is set. Its reply is not read.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType TransactionReset()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                lastError = sph.SendAndWait("S0020", string.Empty);
                dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (transaction reset)";
                return lastError;
            }

            /// <summary>
            /// Sends the clear command only on MX with invokeFA set, waiting for the reply and
            /// discarding it. Otherwise it sends nothing and reports SUCCESS.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType ClearDisplay()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;

                if (dll.LIB_TYPE == "MX" && invokeFA)
                {
                    mbase.PrepBufferData();
                    lastError = sph.SendAndWait("XCLS", string.Empty);
                    mbase.GetExistingBufferData();
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// The argument is FS followed by "1" or "0", carried inside the opcode string.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DoLED(bool turnON)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (turnON)
                {
                    lastError = sph.SendAndWait("XLED" + Convert.ToChar(28).ToString() + "1", string.Empty);
                }
                else
                {
                    lastError = sph.SendAndWait("XLED" + Convert.ToChar(28).ToString() + "0", string.Empty);
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            internal scd915DLLBase.scd915ErrorType Restart()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                lastError = sph.SendAndWait("XRST", string.Empty);
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Passes the caller's text unchanged as the opcode with empty data. No reply is read.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType CustomSend(string dataPacket)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                lastError = sph.SendAndWait(dataPacket, string.Empty);
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }


            /// <summary>
            /// The prep comes before the send, so a reply already sitting in the buffers cannot be
            /// mistaken for this one. buf stays null when the send fails, on cancel, or after the
            /// 60 s timeout.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType SendAndWaitForData(string strOpCode, string strData, out byte[] buf)
            {
                buf = null;
                mbase.PrepBufferData();
                scd915DLLBase.scd915ErrorType lastError = sph.SendAndWait(strOpCode, strData);
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    buf = mbase.GetExistingBufferData();
                }
                return lastError;
            }
            /// <summary>
            /// Same prep, send and wait order as SendAndWaitForData, for a raw byte array.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType SendByteArrayAndWaitForData(byte[] DataToSend, out byte[] buf)
            {
                buf = null;
                mbase.PrepBufferData();
                scd915DLLBase.scd915ErrorType lastError = sph.SendByteArrayAndWait(DataToSend);
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    buf = mbase.GetExistingBufferData();
                }
                return lastError;
            }

            /// <summary>
            /// A two-byte reply whose first byte is 48 is a status code: 51 returns USER_CANCEL, 50
            /// returns TIMEOUT_OCCURRED (ASCII "03" and "02"), and any other pair returns the send
            /// result. A failed send returns NO_USER_INPUT rather than the send's own error.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType SendAndWaitForCardData(string strOpCode, string strData, out byte[] buf)
            {
                buf = null;
                mbase.PrepPrivateCardData();
                scd915DLLBase.scd915ErrorType lastError = sph.SendAndWait(strOpCode, strData);
                if (lastError == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    buf = mbase.GetExistingBufferCardData();

                    // GetUpperBound(0) == 1 means the array holds exactly two bytes.
                    if (buf != null && buf.GetUpperBound(0) == 1 && buf[0] == 48)
                    {
                        if (buf[1] == 51)
                        {
                            return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                        }
                        if (buf[1] == 50)
                        {
                            return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                        }
                    }
                    return lastError;
                }
                return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
            }


            /// <summary>
            /// The data starts with an FS and separates the values with FS. Volume "5", Base "3"
            /// and Treble "2" give FS 5 FS 3 FS 2. Values are passed as given, without range
            /// checks.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType SetToneVolume(string Volume, string Base, string Treble)
            {
                scd915DLLBase.scd915ErrorType lastError;
                string sVol = string.Empty;

                sVol = sVol + Convert.ToChar(28);
                sVol = sVol + Volume;
                sVol = sVol + Convert.ToChar(28);
                sVol = sVol + Base;
                sVol = sVol + Convert.ToChar(28);
                sVol = sVol + Treble;

                lastError = sph.SendAndWait("XSETVOL", sVol);



                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }



            /// <summary>
            /// Same layout as SetToneVolume: FS, tone type, FS, interval, FS, count.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType RingBell(string toneType, string interval, string count)
            {
                scd915DLLBase.scd915ErrorType lastError;
                string sBEL = string.Empty;

                sBEL = sBEL + Convert.ToChar(28);
                sBEL = sBEL + toneType;
                sBEL = sBEL + Convert.ToChar(28);
                sBEL = sBEL + interval;
                sBEL = sBEL + Convert.ToChar(28);
                sBEL = sBEL + count;

                lastError = sph.SendAndWait("XBEL", sBEL);


                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;

            }

            /// <summary>
            /// Sends the query only. The reply is left in the buffers and not read here.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType GetToneVolume()
            {
                scd915DLLBase.scd915ErrorType lastError;


                lastError = sph.SendAndWait("XGETVOL", string.Empty);


                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;

            }



            /// <summary>
            /// Resets the per-transaction fields in trans, stores the reply callback, checks the
            /// amount, clears EMV data, then hands everything to trans.SwipeTransaction. Any result
            /// other than SUCCESS or SWIPE_TAP_SUCCESS is shown on the device by its enum name for
            /// 3 s before this method returns.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType PerformFATransaction(NorlaZa.InternalDeviceTransactionConfig cfg, NorlaZa.DeviceTransactionRequest req, Action<NorlaZa.DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string, Dictionary<string, string>> iiasCallback, bool isIiasServerCheck)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;

                trans.xactReplyToClient = new NorlaZa.DeviceTransactionReply();
                mbase.SetTransactionCallback(replyCallback);
                trans.manualEntryData = string.Empty;
                trans.cashbackAmount = 0;
                trans.xactApprovedFlag = null;
                trans.serviceCode = string.Empty;
                trans.cardType = scd915DLLBase.scd915CardType.NONE;

                double amount;
                // Parsed with the invariant culture, so "1,234.50" gives 1234.5. Text that fails
                // to parse leaves amount at 0.
                double.TryParse(req.amount, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out amount);
                // SALE, CREDIT and VOID need a positive amount, AUTH needs only a non-negative one
                // (0 passes), and other types are not checked. For example, "0" on a SALE returns
                // INVALID_AMOUNT.
                if ((amount <= 0 && (req.transtype.ToUpper() == "SALE" || req.transtype.ToUpper() == "CREDIT" || req.transtype.ToUpper() == "VOID")) || (amount < 0 && req.transtype.ToUpper() == "AUTH"))
                {
                    lastError = scd915DLLBase.scd915ErrorType.INVALID_AMOUNT;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError);
                    return lastError;
                }
                // EMV data left from an earlier transaction is cleared, so the swipe flow starts
                // without it.
                mglobals.msgBufferPrivateEMV = null;
                mglobals.bufferCountPrivateEMV = 0;

                lastError = trans.SwipeTransaction(cfg, req, replyCallback, statusCallback, iiasCallback, isIiasServerCheck);

                switch (lastError)
                {
                    case scd915DLLBase.scd915ErrorType.SUCCESS:
                    case scd915DLLBase.scd915ErrorType.SWIPE_TAP_SUCCESS:

                        break;
                    default:
                        dll.scd915DisplayMessage(lastError.ToString());
                        Thread.Sleep(3000);
                        break;
                }

                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Works on card data already buffered. It returns NONE when the counter is 0. If track
            /// 1 is empty, track data longer than 12 characters is FINANCIAL and anything shorter
            /// OTHER. Otherwise, two leading upper-case letters mean LICENSE; a leading "B" with a
            /// digit as the third character means FINANCIAL; an all-digit track longer than 12
            /// means FINANCIAL; and anything else is OTHER.
            /// </summary>
            internal scd915DLLBase.scd915CardCategory GetCardCategory()
            {
                scd915DLLBase.scd915CardCategory cardtype = scd915DLLBase.scd915CardCategory.NONE;
                string track1Data = string.Empty;
                //AAMVA's specificiation defines the first two characters of the track 1 (in most cases) as a delimiter in uppercase alpha characters.
                if (mglobals.bufferCountPrivateCard == 0)
                {
                    cardtype = scd915DLLBase.scd915CardCategory.NONE;
                    dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                    return cardtype;
                }
                track1Data = mbase.ParseCardBytes("T1");
                if (track1Data == string.Empty)
                {
                    // The track requested here is whatever string track2Flag holds at this point.
                    if (mbase.ParseCardBytes(track2Flag).Length > 12)
                    {
                        cardtype = scd915DLLBase.scd915CardCategory.FINANCIAL;
                        dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                        return cardtype;
                    }
                    cardtype = scd915DLLBase.scd915CardCategory.OTHER;
                    dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                    return cardtype;
                }
                // The checks run in this order, so a track starting "BC1" is LICENSE while "B12"
                // falls through to FINANCIAL.
                Regex reAllAlpha = new Regex("^[A-Z]+$");
                if (reAllAlpha.Match(track1Data.Substring(0, 2)).Success)
                {
                    cardtype = scd915DLLBase.scd915CardCategory.LICENSE;
                    dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                    return cardtype;
                }
                Regex reAllNumeric = new Regex("^[0-9]+$");
                if (track1Data.Substring(0, 1) == "B" && reAllNumeric.Match(track1Data.Substring(2, 1)).Success)
                {
                    cardtype = scd915DLLBase.scd915CardCategory.FINANCIAL;
                    dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                    return cardtype;
                }
                if (track1Data.Length > 12 && reAllNumeric.Match(track1Data).Success)//it's numeric and ISO
                {
                    cardtype = scd915DLLBase.scd915CardCategory.FINANCIAL;
                    dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                    return cardtype;
                }
                cardtype = scd915DLLBase.scd915CardCategory.OTHER;
                dll.errorVerbage = cardcategoryAsVerbage(cardtype);
                return cardtype;
            }
            /// <summary>
            /// Decodes the whole card buffer as ASCII, finds the first "=", skips four characters
            /// after it and returns the next three. For example, "...=2512101..." gives "101". The
            /// result is empty when the card counter is 0 or 1.
            /// </summary>
            internal string getMSRServiceCode()
            {
                if (mglobals.bufferCountPrivateCard <= 1)
                {
                    return string.Empty;
                }

                string track2 = System.Text.Encoding.ASCII.GetString(sph.msgBufferPrivateCard);
                int index = track2.IndexOf("=");
                return track2.Substring(index + 1).Substring(4, 3);
            }

            /// <summary>
            /// Reads the buffered card reply, which must be longer than 16 characters, in one of
            /// two layouts. With an "81." or "82." prefix, the text after the first '.' holds
            /// tracks 1, 2 and 3 in that order, separated by FS. With a "00;" prefix, the
            /// FS-separated fields run track 2, track 1, track 3. Any other layout, or a count of 0
            /// or 1, gives an empty string.
            /// </summary>
            internal string ParseCardBytes(string track)
            {
                int index;
                string sTrack1 = string.Empty;
                string sTrack2 = string.Empty;
                string sTrack3 = string.Empty;
                if (mglobals.bufferCountPrivateCard <= 1)
                {
                    return string.Empty;
                }
                string CardString = System.Text.Encoding.ASCII.GetString(sph.msgBufferPrivateCard);

                if (CardString.Length > 16)
                {
                    //first, strip out the fs's
                    if (CardString.StartsWith("81.") || CardString.StartsWith("82."))
                    {
                        index = CardString.IndexOf(".");
                        CardString = CardString.Substring(index + 1);
                        index = CardString.IndexOf(Convert.ToChar(28).ToString());
                        // No FS means a single-track reply. Only VX and P devices asking for "T2"
                        // get a result; every other combination falls through to the empty return
                        // at the end.
                        if (index == -1)
                        {
                            if ((dll.LIB_TYPE == "VX" || dll.LIB_TYPE == "P") && track == "T2")
                            {
                                sTrack2 = CardString.Substring(0, CardString.Length - 2); //there's no LRC on VX/P gen 2 card swipes
                                // For example, "81.123456789=0123XY" loses its prefix and last two
                                // characters and is returned as ";123456789=0123?".
                                return ";" + sTrack2 + "?"; //format track 2 to iso ala VX (remove LRC & attach terminators)
                            }
                        }
                        else
                        {
                            // An FS at index 0 marks an empty field, which yields an empty track.
                            if (index == 0)
                            {
                                sTrack1 = string.Empty;
                            }
                            else
                            {
                                sTrack1 = CardString.Substring(0, index);
                            }
                            CardString = CardString.Substring(index + 1);
                            index = CardString.IndexOf(Convert.ToChar(28).ToString());
                            if (index == 0)
                            {
                                sTrack2 = string.Empty;
                            }
                            else
                            {
                                sTrack2 = CardString.Substring(0, index);
                            }
                            CardString = CardString.Substring(index + 1);
                            index = CardString.IndexOf(Convert.ToChar(28).ToString());
                            if (index == 0)
                            {
                                sTrack3 = string.Empty;
                            }
                            else
                            {
                                sTrack3 = CardString.Substring(0, index);
                            }
                            CardString = CardString.Substring(index + 1);
                            index = CardString.IndexOf(Convert.ToChar(28).ToString());
                            if (index == -1)
                            {
                                CardString.Substring(0, 1);
                            }
                            else
                            {
                                CardString.Substring(0, index);
                                CardString = CardString.Substring(index + 1);
                            }
                            // Only "T1", "T2" and "T3" select a track in this layout; any other
                            // selector returns empty.
                            if (track == "T1")
                            {
                                return sTrack1;
                            }
                            else if (track == "T2")
                            {
                                return sTrack2;
                            }
                            else if (track == "T3")
                            {
                                return sTrack3;
                            }

                            return string.Empty;
                        }
                    }
                    else if (CardString.StartsWith("00;"))
                    {
                        int start = 0;
                        int end = 0;
                        int tracklength;
                        string sFS = Convert.ToChar(28).ToString();
                        string sETX = Convert.ToChar(3).ToString();
                        string tr1 = string.Empty;
                        string tr2 = string.Empty;
                        string tr3 = string.Empty;
                        // Once the two-character prefix is gone, the text starts at ';', and
                        // everything from the first ETX onward is then dropped.
                        CardString = CardString.Remove(0, 2);   //get rid of the two-character prefix
                        end = CardString.IndexOf(sETX);     //ETX
                        if (end >= 0)
                        {
                            CardString = CardString.Remove(end);
                        }
                        if (CardString.Length > 1)
                        {
                            end = CardString.IndexOf(sFS);    //FS
                            // The first field counts as track 2 only when the first FS lies beyond
                            // index 13, meaning the field has at least 14 characters.
                            if (end > 13)
                            {
                                tr2 = CardString.Substring(0, end);
                                // Bytes after the '?' are cut off: a 20-character field with '?'
                                // at index 17 keeps its first 18 characters. A '?' at index 13 or
                                // earlier leaves the field unchanged.
                                tracklength = tr2.IndexOf("?");
                                if(tracklength > 13)
                                {
                                    tracklength++;
                                    if( tracklength < tr2.Length)
                                    {
                                        try { tr2 = tr2.Remove(tracklength); } catch { }
                                    }
                                }

                            }
                            
                            // Each later field spans from just past the previous FS to the next
                            // FS, and is kept only when longer than 13 characters.
                            start = end + 1;
                            end = CardString.IndexOf(sFS, start);
                            if (end - start > 13)
                            {
                                tr1 = CardString.Substring(start, end - start);
                                tracklength = tr1.IndexOf("?");
                                if (tracklength > 13)
                                {
                                    tracklength++;
                                    if (tracklength < tr1.Length)
                                    {
                                        try { tr1 = tr1.Remove(tracklength); } catch { }
                                    }
                                }
                            }
                            start = end + 1;
                            end = CardString.IndexOf(sFS, start);
                            if (end - start > 13)
                            {
                                tr3 = CardString.Substring(start, end - start);
                                tracklength = tr3.IndexOf("?");
                                if (tracklength > 13)
                                {
                                    tracklength++;
                                    if (tracklength < tr3.Length)
                                    {
                                        try { tr3 = tr3.Remove(tracklength); } catch { }
                                    }
                                }
                            }
                        }
                        CardString = null;

                        // In this layout, any selector other than "T1" or "T2" returns the third
                        // field, so an unknown selector is treated as "T3".
                        if (track == "T1")
                        {
                            return tr1;
                        }
                        else if (track == "T2")
                        {
                            return tr2;
                        }

                        return tr3;

                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Takes the text before the first "=", skipping a leading ';'. For ";1234=99", index
            /// is 5 and Substring(1, 4) gives "1234". Empty input, or input with no "=", gives an
            /// empty string.
            /// </summary>
            internal string GetCardPAN(string t2Data)
            {

                if (t2Data == string.Empty)
                {
                    return string.Empty;
                }
                int index = t2Data.IndexOf("=", StringComparison.Ordinal);
                if (index == -1)
                {
                    return string.Empty;
                }
                return t2Data.Substring(t2Data.Substring(0, 1) == ";" ? 1 : 0, index - 1);
            }


            /// <summary>
            /// Skips the first 11 characters of the PIN reply and returns the field up to the next
            /// FS with trailing whitespace removed. No FS after that point, or a zero counter,
            /// gives an empty string.
            /// </summary>
            internal string ParsePINBytesEvent()
            {
                if (mglobals.bufferCountPrivatePIN != 0)
                {
                    string s = System.Text.Encoding.ASCII.GetString(sph.msgBufferPrivatePIN);

                    s = s.Substring(11);
                    int index = s.IndexOf(Convert.ToChar(28).ToString());
                    if (index == -1)
                    {
                        return string.Empty;
                    }
                    s = s.Substring(0, index);
                    s = s.TrimEnd();
                    return s;
                }
                return string.Empty;
            }

            /// <summary>
            /// Replies shorter than 10 characters give an empty string. A reply starting "710"
            /// whose first eight characters are not "71000000" loses three leading characters, and
            /// any other reply loses eight; the last two characters are then dropped. For example,
            /// "710ABCDEFG12" becomes "ABCDEFG".
            /// </summary>
            internal string ParsePINBytes73()
            {
                if (mglobals.bufferCountPrivatePIN != 0)
                {
                    string s = System.Text.Encoding.ASCII.GetString(sph.msgBufferPrivatePIN);
                    if (s.Length >= 10)
                    {
                        if (s.Substring(0, 3) == "710" && (s.Substring(0, 8) != "71000000"))
                        {
                            s = s.Substring(3);
                        }
                        else
                        {
                            s = s.Substring(8);
                        }
                        s = s.Substring(0, s.Length - 2);
                    }
                    else
                    {
                        s = "";
                    }
                    return s;
                }
                return string.Empty;
            }

            /// <summary>
            /// MX only. It sends the query and reports the send result, leaving the reply in the
            /// buffers.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType IsFormLoaded(string formName)
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError);
                    return lastError;
                }
                lastError = RequestIsFormLoaded(formName);
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// MX only. It forwards to RequestWhatFormLoaded and reports the send result.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType WhatFormLoaded()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }
                lastError = mbase.RequestWhatFormLoaded();
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// MX only. VerifyLibrary preps the buffers before calling this and reads the reply
            /// afterwards.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType MX915Version()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                if (dll.LIB_TYPE.ToUpper() != "MX")
                {
                    lastError = scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
                    dll.errorVerbage = mbase.errorAsVerbage(lastError) + " (Device type must be MX series)";
                    return lastError;
                }
                lastError = sph.SendAndWait("XVER", string.Empty);
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }

            /// <summary>
            /// Unlike the form commands, this is sent to every device type. VerifyLibrary reads its
            /// reply and looks for "D51".
            /// </summary>
            internal scd915DLLBase.scd915ErrorType EncryptionType()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                lastError = sph.SendAndWait("D50", string.Empty);
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }


            /// <summary>
            /// Reports SUCCESS when initialized and INITIALIZATION_ERROR otherwise, through
            /// errorVerbage and the return value.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType DLLVersion()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;

                if (isInitialized)
                {
                    // FullName has the form "Name, Version=a.b.c.d, ...". Element 1 after
                    // splitting on commas is " Version=a.b.c.d", the part after '=' is "a.b.c.d",
                    // and cutting at the last '.' leaves "a.b.c".
                    string rawClassName = Assembly.GetExecutingAssembly().FullName.Split(',')[1].Split('=')[1];
                    int pos = rawClassName.LastIndexOf(".");
                    string trimmedClassName = rawClassName.Substring(0, pos);

                    lastError = scd915DLLBase.scd915ErrorType.SUCCESS;

                }
                else
                {
                    lastError = scd915DLLBase.scd915ErrorType.INITIALIZATION_ERROR;
                }
                dll.errorVerbage = mbase.errorAsVerbage(lastError);

                return lastError;
            }


            /// <summary>
            /// Sends the current trans.xactReplyToClient through the reply path again, which also
            /// clears cancelled and outForProcessing. It always returns SUCCESS.
            /// </summary>
            internal scd915DLLBase.scd915ErrorType TransactionCallback()
            {
                scd915DLLBase.scd915ErrorType lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                scd915AppTransactionReplyCallback(trans.xactReplyToClient);
                lastError = scd915DLLBase.scd915ErrorType.SUCCESS;
                dll.errorVerbage = mbase.errorAsVerbage(lastError);
                return lastError;
            }


            /// <summary>
            /// Marks hasProcessed once trans.SubmitTransaction returns, whatever the result. Codes
            /// "0", "1", "2" and unknown codes pass through unchanged. "98" always becomes "2",
            /// while "99" becomes "2" only when cfg_requireEncryption is "1".
            /// </summary>
            internal NorlaZa.DeviceTransactionReply SubmitTransactionRequest(NorlaZa.InternalDeviceTransactionConfig cfg, NorlaZa.DeviceTransactionRequest req, EMV.EncryptedDataType encryptedCardData)
            {
                NorlaZa.DeviceTransactionReply retval = trans.SubmitTransaction(cfg, req, encryptedCardData);
                mbase.hasProcessed = true;
                switch (retval.responsecode)
                {
                    case "0":
                    case "1":
                    case "2":
                        break;
                    case "99": //if signature validation fails - retranslation is mandatory
                        if (cfg.cfg_requireEncryption == "1")
                        {
                            retval.responsecode = "2";
                        }
                        break;
                    case "98":  //if encryption works, but device key id is not found on host - retranslation is mandatory
                        retval.responsecode = "2";
                        break;
                    default:
                        break;
                }
                return retval;
            }



            /// <summary>
            /// Returns the text stored by the most recent method that set errorVerbage. Methods
            /// that return without setting it leave the previous text in place.
            /// </summary>
            internal string getLastError()
            {
                return dll.errorVerbage;
            }

            #region verbageMgmt

            /// <summary>
            /// Looks up the enum member named by error.ToString() and returns the text of its first
            /// DescriptionAttribute. Every value passed must carry a DescriptionAttribute, or the
            /// [0] index throws.
            /// </summary>
            internal string errorAsVerbage(Enum error)
            {
                return ((DescriptionAttribute)error.GetType().GetMember(error.ToString())[0]
                    .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
            }

            /// <summary>
            /// Same reflection lookup for card categories. GetCardCategory relies on every category
            /// value carrying a DescriptionAttribute.
            /// </summary>
            private string cardcategoryAsVerbage(Enum cardType)
            {
                return
                    ((DescriptionAttribute)
                     cardType.GetType().GetMember(cardType.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute),
                                                                                              false)[0]).Description;
            }

            #endregion
        }
    }
