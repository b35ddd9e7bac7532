/*
 * Wraps a card terminal's command and transaction layer in one public class: it defines the
 * configuration, event, form and result types that callers exchange with it. Almost every method
 * hands its work to objects read through the private accessors, which all resolve through the x
 * field. So setupParms must run before any such method. Display, menu and pass-through methods
 * build command strings with "<FS>" separators and send them through sph.SendAndWait. The
 * transaction methods reset shared buffer counters and the transaction state before running, and
 * always end by showing the welcome screen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using NorlaZa;
using TaldeTo;
using System.IO;
using System.Net;

namespace GalreRo
{
    /// <summary>
    /// Callers hold one instance of this class. LIB_TYPE selects between form-based screens and
    /// plain text messages in several methods below.
    /// </summary>
    public class scd915DLLBase
    {
        /// <summary>
        /// Carries the values for starting an EMV transaction, all kept as strings. The static
        /// usage text describes the struct's purpose and is shared by every instance.
        /// </summary>
        public struct scd915EMVInitialize
        {
            public string timeOut;
            public string language;
            public string merchantType;
            public string currencyCode;
            public string xactAmount;
            public string xactAmountOther;
            public string ctlessTransType;

            public static String usage = "Use to initialize for EMV tranaction";
        }

        /// <summary>
        /// Carries the amounts and display switches for an EMV card-info request, plus the minimum
        /// tag list the merchant side needs.
        /// </summary>
        public struct scd915EMVRequest
        {
            public string xactAmount;
            public string xactAmountOther;
            public string merchantDecision;
            public string displayCard;
            public string displayPINTry;
            public string displayAmount;
            public string displayExpired;
            public string EMVMinimumTagList;

            public static String usage = "Use to obtain EMV card info (merchant requirements)";
        }

        /// <summary>
        /// Holds only the tag list the processor side requires. It is kept apart from the
        /// merchant's minimum list in scd915EMVRequest.
        /// </summary>
        public struct scd915EMVTagList
        {
            public string EMVRequiredTagList;

            public static String usage = "Use to obtain EMV card info (processor requirements)";
        }

        /// <summary>
        /// FAVersion and encryptType are internal, so code outside this assembly can read only the
        /// manufacturer, model and serial number.
        /// </summary>
        public class scd915HardwareConfig
        {
            public string manufacturer;
            public string modelNo;
            public string serialNo;
            internal string FAVersion;
            internal string encryptType;
        }

        /// <summary>
        /// Gives two opposite corners of the signature capture rectangle. It is passed unchanged to
        /// the signature handler by scd915DoSetSignatureFrame.
        /// </summary>
        public class scd915SignatureEntryField
        {
            public int xUpperLeft;
            public int yUpperLeft;
            public int xLowerRight;
            public int yLowerRight;
        }

        #region inner classes

        /// <summary>
        /// Holds device version strings. scd915GetDeviceVersionInfo returns the instance kept in
        /// mbase as a reference, so changes a caller makes to it are visible there too.
        /// </summary>
        public class scd915VerifoneDeviceInfo
        {
            public String TerminalName;
            public String ApplicationVersion;
            public String CoreLibVersion;
            public String EMVKernelVersion;
            public String SerialNumber;
            public String ROMOSVersion;
            public String CTLSFirmwareVersion;
            public String deviceModel;
            public String deviceOSNumber;
            /// <summary>
            /// Every field starts as an empty string rather than null, so callers can read or
            /// concatenate any field before it has been filled in.
            /// </summary>
            public scd915VerifoneDeviceInfo()
            {
                TerminalName = "";
                ApplicationVersion = "";
                CoreLibVersion = "";
                EMVKernelVersion = "";
                SerialNumber = "";
                ROMOSVersion = "";
                CTLSFirmwareVersion = "";
                deviceModel = "";
                deviceOSNumber = "";
            }

        }
        #endregion

        #region public enums
        /// <summary>
        /// Every code carries a Description attribute with readable text. SUCCESS is the first
        /// member, so default(scd915ErrorType) and any uninitialized field of this type read as
        /// SUCCESS. MSD_SUCCESS, SWIPE_TAP_SUCCESS and SWIPE_MANUAL_SUCCESS are distinct from
        /// SUCCESS, so callers that test only for SUCCESS treat them as failures unless a method
        /// maps them, as scd915UtilityPerformEMVTransaction does for MSD_SUCCESS.
        /// </summary>
        public enum scd915ErrorType
        {
            [System.ComponentModel.Description("Operation completed successfully.")]
            SUCCESS,
            [System.ComponentModel.Description("Error initializing communications port.")]
            BAD_COMMS_INIT,
            [System.ComponentModel.Description("Timeout value must be between 1 and 3 minutes.")]
            BAD_TIMEOUT_INIT,
            [System.ComponentModel.Description("Missing or invalid callback name.")]
            BAD_CALLBACK_INIT,
            [System.ComponentModel.Description("System has not been initialized.")]
            NO_INIT,
            [System.ComponentModel.Description("Error opening communications port.")]
            PORT_OPEN_FAILURE,
            [System.ComponentModel.Description("Error closing communications port.")]
            PORT_CLOSE_FAILURE,
            [System.ComponentModel.Description("Time-out.  No response received from system.")]
            MESSAGE_TIMEOUT,
            [System.ComponentModel.Description("Error in messaging service.")]
            MESSAGE_FAILURE,
            [System.ComponentModel.Description("Incorrect or missing initialization data.")]
            INITIALIZATION_ERROR,
            [System.ComponentModel.Description("File download failure.")]
            DOWNLOAD_ERROR,
            [System.ComponentModel.Description("This operation not supported.")]
            NOT_SUPPORTED,
            [System.ComponentModel.Description("Required FormAgent reference not found.")]
            NO_LIBRARY,
            [System.ComponentModel.Description("Required XPI reference not found.")]
            NO_XPI,
            [System.ComponentModel.Description("Operation cancelled by user.")]
            USER_CANCEL,
            [System.ComponentModel.Description("Incorrect transaction type or failed transaction result.")]
            XACT_TYPE_ERROR,
            [System.ComponentModel.Description("Attempted transaction using invalid amount.")]
            INVALID_AMOUNT,
            [System.ComponentModel.Description("System timeout due to missing user input.")]
            NO_USER_INPUT,
            [System.ComponentModel.Description("No signature data available; cannot perform requested signature operation.")]
            NO_SIGNATURE_DATA,
            [System.ComponentModel.Description("Improper card type for operation requested.")]
            INVALID_CARD,
            [System.ComponentModel.Description("Parameter value provided does not meet system requirements.")]
            INVALID_PARAMETER,
            [System.ComponentModel.Description("Fallback transaction is required.")]
            FALLBACK_REQUIRED,
            [System.ComponentModel.Description("Card Read successful")]
            MSD_SUCCESS,
            [System.ComponentModel.Description("Swipe or tap successful")]
            SWIPE_TAP_SUCCESS,
            [System.ComponentModel.Description("Swipe successful")]
            SWIPE_MANUAL_SUCCESS,
            [System.ComponentModel.Description("Attempt failed")]
            UNSUCCESSFUL,
            [System.ComponentModel.Description("TIMEOUT")]
            TIMEOUT_OCCURRED,
            [System.ComponentModel.Description("Exteral reader not available")]
            VX700_EXTERNAL_READER_NOT_AVAILABLE,
            [System.ComponentModel.Description("Failed to reverse the transaction, check gateway.example")]
            REVERSAL_FAILURE,
            [System.ComponentModel.Description("The card could not be read.  Please re-try")]
            INVALID_CARD_READ,
            [System.ComponentModel.Description("The transaction has been successfully cancelled.")]
            CANCELLED,
            [System.ComponentModel.Description("The payment is out for processing and cannot be cancelled.")]
            CANCEL_BLOCKED,
            [System.ComponentModel.Description("Device not configured for encryption.")]
            DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION,
            [System.ComponentModel.Description("Device not configured with datakeys.")]
            DEVICE_NOT_CONFIGURED_WITH_DATAKEYS,
            [System.ComponentModel.Description("Unkown encryption error.")]
            UNKNOWN_ENCRYPTION_ERROR,
            [System.ComponentModel.Description("Invalid FSA Card Usage")]
            INVALID_FSA_CARD_USAGE
        }

        /// <summary>
        /// NONE is the first member, so a default value of this enum means no card category.
        /// scd915UtilityCardType returns it from mbase.GetCardCategory.
        /// </summary>
        public enum scd915CardCategory
        {
            [System.ComponentModel.Description("Card type is NONE")]
            NONE,
            [System.ComponentModel.Description("Card type is FINANCIAL")]
            FINANCIAL,
            [System.ComponentModel.Description("Card type is LICENSE")]
            LICENSE,
            [System.ComponentModel.Description("Card type is OTHER")]
            OTHER
        }

        public enum scd915CardType
        {
            NONE,
            CREDIT,
            DEBIT,
            GIFT,
            LOYALTY,
            EBT
        }

        #endregion

        #region Public properties

        /// <summary>
        /// scd915DisplayWelcome, scd915DisplayThankYou and scd915DoShowForm compare LIB_TYPE
        /// upper-cased against this default value. scd915DisplayMenu reads LIB_TYPE from the
        /// instance reached through the dll accessor instead of from this field.
        /// </summary>
        public string LIB_TYPE = "MX";
        public string MODEL_NO = "MX915";

        #endregion

        #region public objects

        public struct scd915AnimationStructure
        {
            public string controlID;
            public string animationEvent;
            public string formName;
        }

        /// <summary>
        /// Passed with scd915EMVConfig to SCD915DoInitialize. The URL and proxy fields match the
        /// parameters that UpdateURLs sends to mbase later.
        /// </summary>
        public class scd915DLLConfig
        {
            public int messageTimeoutSeconds;
            public string languageBase;
            public string currencyCode;
            public bool debug;
            public string transURL;
            public string statsURL;

            public bool UsePreconfigProxy;
            public IWebProxy Proxy;
        }
        /// <summary>
        /// Holds the merchant display switches and both tag lists: the merchant minimum list and
        /// the processor required list.
        /// </summary>
        public class scd915EMVConfig
        {
            public string merchantType;
            public string displayAmount;
            public string displayCard;
            public string displayPINTry;
            public string displayExpired;
            public string EMVMinimumTagList;
            public string EMVRequiredTagList;
        }

        public struct scd915ButtonEventStructure
        {
            public string controlID;
            public string buttonValue;
            public string formName;
        }

        public struct scd915CheckboxEventStructure
        {
            public string controlID;
            public string selectedState;
            public string formName;
        }

        public struct scd915ImageEventStructure
        {
            public string controlID;
            public string xCoord;
            public string yCoord;
            public string formName;
        }

        public struct scd915KeypadEventStructure
        {
            public string controlID;
            public string keyEvent;
            public string keyValue;
            public string formName;
        }

        public struct scd915ListboxEventStructure
        {
            public string controlID;
            public string listEvent;
            public string listIndex;
            public string formName;
        }

        public struct scd915NFCEventStructure
        {
            public string slotNumber;
            public string controlData;
            public string formName;
        }

        public struct scd915RadioButtonEventStructure
        {
            public string controlID;
            public string groupID;
            public string caption;
            public string formName;
        }

        public struct scd915SmartCardEventStructure
        {
            public string slotNumber;
            public string controlData;
            public string formName;
        }

        public struct scd915VideoEventStructure
        {
            public string controlID;
            public string videoEvent;
            public string fileName;
            public string formName;
        }
        public struct scd915WICEventStructure
        {
            public string controlData;
            public string formName;
        }

        /// <summary>
        /// Names the form to show at each step of a transaction. SetFormArray hands it to mbase.
        /// scd915DisplayWelcome and scd915DisplayThankYou then read welcomeForm and thankForm back
        /// from mbase.xactFormData.
        /// </summary>
        public struct scd915TransactionFormArray
        {
            public string swipeCardForm;
            public string creditDebitForm;
            public string enterPINForm;
            public string cashBackForm;
            public string cashbackAmountForm;
            public string getTipAmountForm;
            public string tipAmountForm;
            public string totalAmountForm;
            public string processingForm;
            public string cancelledForm;
            public string thankForm;
            public string signatureForm;
            public string welcomeForm;
            public string messageForm;
            public string PromptForm;
        }

        internal string reader9F27Response, reader9F26Response, reader95Response;
        #endregion

        #region private objects

        /// <summary>
        /// Stays unset until setupParms stores a value. Each private accessor below reads one
        /// member of it on every call, so all of them reflect whatever object was stored last.
        /// </summary>
        private HALInterface.SU x;
        private signatureHandler sH { get { return x.sH; } }
        private EMV emv { get { return x.emv; } }
        private msgGlobals mglobals { get { return x.mglobals; } }
        private msgBase mbase { get { return x.mbase; } }
        private transaction trans { get { return x.transact; } }
        private serialPortHandler sph { get { return x.sph; } }
        private scd915DLLBase dll { get { return x.dll; } }
        private commonCode cC { get { return x.cC; } }
        #endregion

        /// <summary>
        /// Default text for when no error has been recorded. getLastError reads from mbase, not
        /// from this field.
        /// </summary>
        internal string errorVerbage = "No error data found";

        /// <summary>
        /// Must be called before any other method that uses the private accessors, because they all
        /// read through x.
        /// </summary>
        public void setupParms(HALInterface.SU s)
        {
            x = s;
        }

        /// <summary>
        /// Forwards the endpoints and proxy choice to mbase. Without a proxy argument it passes
        /// usePreconfigProxy false and a null proxy.
        /// </summary>
        public void UpdateURLs( bool debug, string statsURL, string transURL, bool usePreconfigProxy = false, IWebProxy proxy = null)
        {
            mbase.UpdateInternalURLs(debug, statsURL, transURL, usePreconfigProxy, proxy);
        }

        #region Startup, Cofiguration, and Shutdown

        /// <summary>
        /// Only forwards both configurations and the status callback to mbase.Initialize and
        /// returns its result unchanged.
        /// </summary>
        public scd915ErrorType SCD915DoInitialize(scd915DLLConfig Dconfig, scd915EMVConfig Econfig, Action<string> cbStatus)
        {
            return mbase.Initialize(Dconfig, Econfig, cbStatus);
        }

        public scd915ErrorType scd915DoDeInitialize()
        {
            return mbase.DeInitialize();
        }

        /// <summary>
        /// Refuses with CANCEL_BLOCKED once mbase reports the payment as out for processing or
        /// already processed. Otherwise it sends a cancel command, sets mbase.cancelled and returns
        /// SUCCESS; the result of the send is not checked.
        /// </summary>
        public scd915ErrorType scd915AttemptCancel()
        {
            if (mbase.outForProcessing || mbase.hasProcessed)
                return scd915ErrorType.CANCEL_BLOCKED;

            sph.SendAndWait("S00", "" );
            mbase.cancelled = true;
            return scd915ErrorType.SUCCESS;
        }

       
        #endregion

        #region Messages, Images, Requests, and Transactions

        /// <summary>
        /// Sends a raw command string, but first rejects commands that start with any of the listed
        /// prefixes, returning INVALID_PARAMETER without sending anything. Accepted commands clear
        /// the reply buffer first, so scd915GetPassThroughReply then reads only this command's
        /// reply. A null command throws on StartsWith.
        /// </summary>
        public scd915ErrorType scd915PassThrough(string command)
        {
            if (command.StartsWith("C") || command.StartsWith("Q") || command.StartsWith("Z62") || command.StartsWith("Z60") || command.StartsWith("S16") || command.StartsWith("S20"))
            {
                return scd915ErrorType.INVALID_PARAMETER;
            }
            else
            {
                mbase.PrepBufferData();
                return sph.SendAndWait(command, "");
            }
        }
        /// <summary>
        /// Returns an empty string when mbase holds no buffered reply. Otherwise it converts the
        /// stored bytes with sph.BAtoStr.
        /// </summary>
        public string scd915GetPassThroughReply()
        {
            byte[] bData = mbase.GetExistingBufferData();
            if (bData == null)
                return "";

            return sph.BAtoStr(bData);
        }
        public void SetInvokeFA(Boolean value)
        {
            mbase.SetInvokeFA(value);
        }
        public void SetInvokeXPI(Boolean value)
        {
            mbase.SetInvokeXPI(value);
        }

        public scd915ErrorType scd915DoPortOpen(DeviceConnectRequest req)
        {
            return mbase.PortOpen(req);
        }
        public scd915ErrorType scd915DoPortClose()
        {
            return mbase.PortClose();
        }

        /// <summary>
        /// Sends a menu of two message lines and up to four items, and reports the key pressed
        /// through choice. The method returns SUCCESS even when choice is set to TIMEOUT, CANCELLED
        /// or ERROR, so callers must inspect choice as well as the return value.
        /// </summary>
        public scd915ErrorType scd915DisplayMenu(string msg1, string msg2, string item1, string item2, string item3, string item4, ref string choice)
        {
            scd915ErrorType stat = scd915ErrorType.SUCCESS;
            // On the alternate library type, empty first and second items become a single space.
            // The third becomes a space only when a fourth item follows, so the fields before a
            // given item are not left empty.
            if (dll.LIB_TYPE == "VX")
            {
                if (item1 == "")
                    item1 = " ";
                if (item2 == "")
                    item2 = " ";
                if (item3 == "" && item4 != "")
                    item3 = " ";
            }
            // Clears any earlier reply so that the buffer read after the send holds only this
            // menu's answer.
            mbase.PrepBufferData();
            stat = sph.SendAndWait("S13" + msg1 + "<FS>" + msg2 + "<FS>" + item1 + "<FS>" + item2 + "<FS>" + item3 + "<FS>" + item4, string.Empty);
            if (stat != scd915ErrorType.SUCCESS)
                return stat;

            // parse data or timeout returned
            byte[] bData = mbase.GetExistingBufferData();
            // A successful send with no buffered reply is reported as MESSAGE_TIMEOUT.
            if (bData == null)
                return scd915ErrorType.MESSAGE_TIMEOUT;

            // Only the first two characters of the reply choose the result. For example, a reply
            // starting with "11" sets choice to "F2", and any unlisted pair sets "ERROR".
            switch (sph.BAtoStr(bData).Substring (0,2))
            {
                case "00":
                    choice = "OK"; break;
                case "02":
                    choice = "TIMEOUT"; break;
                case "03":
                    choice = "CANCELLED"; break;
                case "04":
                    choice = "CORRECTION"; break;
                case "10":
                    choice = "F1"; break;
                case "11":
                    choice = "F2"; break;
                case "12":
                    choice = "F3"; break;
                case "13":
                    choice = "F4"; break;
                default:
                    choice = "ERROR"; break;
            }
            return scd915ErrorType.SUCCESS; ;
        }
        /// <summary>
        /// Fills four display lines in order, separated by "&lt;FS&gt;". The overloads below keep
        /// the four-field layout and fill unused lines with a single space.
        /// </summary>
        public scd915ErrorType scd915DisplayMessage(string resp1, string resp2, string resp3, string resp4)
        {
            return sph.SendAndWait("S14" + resp1 + "<FS>" + resp2 + "<FS>" + resp3 + "<FS>" + resp4, "");
        }
        /// <summary>
        /// Puts the three texts on lines one to three and leaves the fourth line as a space.
        /// </summary>
        public scd915ErrorType scd915DisplayMessage(string resp1, string resp2, string resp3)
        {
            return sph.SendAndWait("S14" + resp1 + "<FS>" + resp2 + "<FS>" + resp3 + "<FS> ", "");
        }
        /// <summary>
        /// Leaves line one blank and puts the two texts on lines two and three. For example,
        /// ("INVALID", "CARD") sends "S14 &lt;FS&gt;INVALID&lt;FS&gt;CARD&lt;FS&gt; ".
        /// </summary>
        public scd915ErrorType scd915DisplayMessage(string resp1, string resp2)
        {
            return sph.SendAndWait("S14 <FS>" + resp1 + "<FS>" + resp2 + "<FS> ", "");
        }
        /// <summary>
        /// Puts the single text on line two, with the other three lines as spaces, so ("WELCOME")
        /// sends "S14 &lt;FS&gt;WELCOME&lt;FS&gt; &lt;FS&gt; ".
        /// </summary>
        public scd915ErrorType scd915DisplayMessage(string resp1)
        {
            return sph.SendAndWait("S14 <FS>" + resp1 + "<FS> <FS> ", "");
        }

        /// <summary>
        /// Shows the configured welcome form when LIB_TYPE, upper-cased, equals its default value
        /// and mbase.invokeFA is set. In every other case it falls back to a plain WELCOME text
        /// message.
        /// </summary>
        public scd915ErrorType scd915DisplayWelcome()
        {
            if (LIB_TYPE.ToUpper() == "MX" && mbase.invokeFA)
                return mbase.DisplayForm(mbase.xactFormData.welcomeForm);

            return (scd915DisplayMessage("WELCOME"));

        }
        /// <summary>
        /// Uses the same test as scd915DisplayWelcome, showing thankForm from the form array or
        /// else the THANK YOU text.
        /// </summary>
        public scd915ErrorType scd915DisplayThankYou()
        {
            if (LIB_TYPE.ToUpper() == "MX" && mbase.invokeFA)
                return mbase.DisplayForm(mbase.xactFormData.thankForm);
            
            return (scd915DisplayMessage("THANK YOU"));
        }
        /// <summary>
        /// Blocks the calling thread for three seconds after sending, so the message stays visible
        /// before the caller continues. The pause happens even if the send failed.
        /// </summary>
        public scd915ErrorType scd915DisplayApproved()
        {
            scd915ErrorType stat = scd915DisplayMessage("APPROVED");
            Thread.Sleep(3000);
            return stat;
        }
        public scd915ErrorType scd915DisplayDeclined()
        {
            scd915ErrorType stat = scd915DisplayMessage("DECLINED");
            Thread.Sleep(3000);
            return stat;
        }
        /// <summary>
        /// Shows the given text on line three under "Transaction" and "Error", then pauses three
        /// seconds.
        /// </summary>
        public scd915ErrorType scd915DisplayErrorText(string str)
        {
            scd915ErrorType stat = scd915DisplayMessage("Transaction", "Error", str);
            Thread.Sleep(3000);
            return stat;
        }
        /// <summary>
        /// Cuts errtext to its first 16 characters before display. For example, a 20-character
        /// message keeps characters 0 to 15.
        /// </summary>
        public scd915ErrorType scd915DisplayErrorText(string datapacket, string errtext)
        {
            string errText = errtext;
            if (errText.Length > 16)
                errText = errText.Substring(0, 16);

            scd915ErrorType stat = scd915DisplayMessage("Transaction", "Error", errText);
            Thread.Sleep(3000);
            return stat;
        }
        /// <summary>
        /// Spreads the chip-reader prompt over lines one to three, then pauses three seconds like
        /// the other status messages.
        /// </summary>
        public scd915ErrorType scd915DisplayUseChipReader()
        {
            scd915ErrorType stat = scd915DisplayMessage("CHIP CARDS", "MUST USE THE", "INSERT READER");
            Thread.Sleep(3000);
            return stat;
        }
        public scd915ErrorType scd915DisplayTimeoutText()
        {
            scd915ErrorType stat = scd915DisplayMessage("TIMEOUT");
            Thread.Sleep(3000);
            return stat;
        }
        public scd915ErrorType scd915DisplayInvalidCard()
        {
            scd915ErrorType stat = scd915DisplayMessage("INVALID", "CARD");
            Thread.Sleep(3000);
            return stat;
        }


        public scd915ErrorType scd915DoStartup()
        {
            return mbase.Startup();
        }
        public scd915ErrorType scd915DoReset()
        {
            return mbase.Reset();
        }
        public scd915ErrorType scd915TransactionReset()
        {
            return mbase.TransactionReset();
        }

        public scd915ErrorType scd915DoClearDisplay()
        {
            return mbase.ClearDisplay();
        }
        public scd915ErrorType scd915DoCustomSend(string dataPacket)
        {
            return mbase.CustomSend(dataPacket);
        }

        /// <summary>
        /// Always returns NOT_SUPPORTED without contacting the device.
        /// </summary>
        public scd915ErrorType scd915RequestLicenseData()
        {
            return scd915ErrorType.NOT_SUPPORTED;
        }
        public scd915ErrorType scd915RequestPINData(string cardnumber)
        {
            return mbase.PINData(cardnumber);
        }
        /// <summary>
        /// Always returns NOT_SUPPORTED. The PIN entry options in the parameters are not sent
        /// anywhere.
        /// </summary>
        public scd915ErrorType scd915RequestPINDataEx(int minDigits, int maxdigits, bool nullPIN, string prompt1, string prompt2, string prompt3, bool convert)
        {
            return scd915ErrorType.NOT_SUPPORTED;
        }

        /// <summary>
        /// stat starts as SUCCESS, so the check always passes and textStr is always sent as the raw
        /// command.
        /// </summary>
        public scd915ErrorType scd915DoClearScreenDisplayText(string textStr)
        {
            var stat = scd915ErrorType.SUCCESS;
            if (stat == scd915ErrorType.SUCCESS)
            {
                stat = sph.SendAndWait(textStr, "");
            }
            return stat;
        }
        public scd915ErrorType scd915DoDisplayForm(string formName)
        {
            return mbase.DisplayForm(formName);
        }
        /// <summary>
        /// Passes "1" as the second argument of mbase.RequestInitForm for every form name.
        /// </summary>
        public scd915ErrorType scd915DoInitForm(string formName)
        {
            return mbase.RequestInitForm(formName, "1");
        }
        /// <summary>
        /// Returns NOT_SUPPORTED unless LIB_TYPE, upper-cased, equals its default value.
        /// </summary>
        public scd915ErrorType scd915DoShowForm(string formName)
        {
            if (LIB_TYPE.ToUpper() != "MX")
                return scd915ErrorType.NOT_SUPPORTED;

            return mbase.RequestShowForm(formName);
        }

        public byte[] scd915UtilityViewResponseData()
        {
            return mbase.ViewResponseData();
        }
        /// <summary>
        /// Returns a plain Object, so callers must cast it to whichever event structure
        /// mbase.ParseEventData produced for the stream.
        /// </summary>
        public Object scd915DoParseEventData(byte[] eventDataStream)
        {
            return mbase.ParseEventData(eventDataStream);
        }

        /// <summary>
        /// clearFrame defaults to true and is passed unchanged to the signature handler with the
        /// rectangle.
        /// </summary>
        public scd915ErrorType scd915DoSetSignatureFrame(scd915SignatureEntryField sigFrame, bool clearFrame = true)
        {
            return sH.UtilitySetSignatureFrame(sigFrame, clearFrame);
        }
        public scd915ErrorType scd915RequestSignature()
        {
            return sH.UtilityGetSignature();
        }


        public scd915ErrorType scd915UtilityCollectSignature(string str)
        {
            return sH.UtilityCollectSignature3BA(str);
        }
        /// <summary>
        /// Forwards the host, credentials, site and gate ids, and the proxy choice. The proxy
        /// defaults match those of UpdateURLs.
        /// </summary>
        public scd915ErrorType scd915UtilitySendSignature(string hostUrl, string username, string password, int siteid, int gateid, bool usePreconfigProxy = false, IWebProxy proxy = null)
        {
            return sH.UtilitySendSignature(hostUrl, username, password, siteid, gateid, usePreconfigProxy, proxy);
        }
        public scd915ErrorType scd915UtilityAcquireSignature()
        {
            return trans.AcquireSignature();
        }

        /// <summary>
        /// Only cfg, req and encryptedCardData reach mbase.SubmitTransactionRequest, and its reply
        /// is returned directly.
        /// </summary>
        public NorlaZa.DeviceTransactionReply scd915UtilitySubmitTransactionRequest(InternalDeviceTransactionConfig cfg,
                DeviceTransactionRequest req,
                Action<DeviceTransactionReply> replyCallback,
                Action<string> statusCallback,
                EMV.EncryptedDataType encryptedCardData)
        {
            return mbase.SubmitTransactionRequest(cfg, req, encryptedCardData);
        }
        /// <summary>
        /// Zeroes the four shared buffer counters and resets the transaction before mbase runs the
        /// transaction, so nothing left from a previous transaction is counted.
        /// </summary>
        public scd915ErrorType scd915UtilityPerformFATransaction(InternalDeviceTransactionConfig cfg,
                DeviceTransactionRequest req,
                Action<DeviceTransactionReply> replyCallback,
                Action<string> statusCallback,
                Func<string, Dictionary<string, string>> iiasCallback,
                Boolean isIiasServerCheck)
        {
            scd915ErrorType stat = scd915ErrorType.SUCCESS;

            mglobals.bufferCountPublic = 0;
            mglobals.bufferCountPrivateEMV = 0;
            mglobals.bufferCountPrivateCard = 0;
            mglobals.bufferCountPrivatePIN = 0;

            stat = scd915TransactionReset();
            if (stat == scd915ErrorType.SUCCESS)
            {
                stat = mbase.PerformFATransaction(cfg, req, replyCallback, statusCallback, iiasCallback, isIiasServerCheck);
            }
            else
            {
                // If the reset failed, this tries a full device reset when invokeFA is set, or
                // another transaction reset otherwise. The results are discarded, and the original
                // reset failure is what gets returned.
                if (mbase.invokeFA)
                    scd915DoReset();
                else
                    scd915TransactionReset();
            }
            // Runs on both success and failure paths, so the device always ends on the welcome
            // screen. Its own status is ignored.
            scd915DisplayWelcome();
            return stat;
        }


        /// <summary>
        /// Always returns NOT_SUPPORTED.
        /// </summary>
        public scd915ErrorType scd915UtilityPerformXPITransaction()
        {
            return scd915ErrorType.NOT_SUPPORTED;
        }

        public scd915CardCategory scd915UtilityCardType()
        {
            return mbase.GetCardCategory();
        }

        #endregion

        #region EMV Only

        /// <summary>
        /// Prepares the shared counters and transaction state the same way as
        /// scd915UtilityPerformFATransaction, then hands the work to the emv object. Unlike that
        /// method, it attempts no further reset when the first reset fails.
        /// </summary>
        public scd915ErrorType scd915UtilityPerformEMVTransaction(InternalDeviceTransactionConfig cfg,
                DeviceTransactionRequest req,
                Action<DeviceTransactionReply> replyCallback,
                Action<string> statusCallback,
                Func<string, Dictionary<string, string>> iiasCallback,
                Boolean isIiasServerCheck)
        {
            scd915ErrorType stat = scd915ErrorType.SUCCESS;

            mglobals.bufferCountPublic = 0;
            mglobals.bufferCountPrivateEMV = 0;
            mglobals.bufferCountPrivateCard = 0;
            mglobals.bufferCountPrivatePIN = 0;

            stat = scd915TransactionReset();
            if (stat == scd915ErrorType.SUCCESS)
            {
                stat = emv.PerformEMVTransaction(cfg, req, replyCallback, statusCallback, iiasCallback, isIiasServerCheck);
                // Maps MSD_SUCCESS to SUCCESS so callers see one success code for that outcome.
                // Other results pass through unchanged.
                if (stat == scd915ErrorType.MSD_SUCCESS)
                    stat = scd915ErrorType.SUCCESS;
            }

            scd915DisplayWelcome();
            return stat;
        }


        #endregion

        #region File Transfer

        public scd915ErrorType scd915DoDownloadTGZFile(DeviceConnectRequest req, string filePath)
        {
            return mbase.DownloadTGZFile(req, filePath);
        }

        #endregion

        #region Utilities
        public scd915ErrorType scd915RequestIsFormLoaded(String formName)
        {
            return mbase.IsFormLoaded(formName);
        }
        public scd915ErrorType scd915RequestLoadedForm()
        {
            return mbase.WhatFormLoaded();
        }


        public scd915ErrorType scd915DoRestart()
        {
            return mbase.Restart();
        }

        public scd915ErrorType scd915RequestDLLVersion()
        {
            return mbase.DLLVersion();
        }

        public scd915ErrorType scd915RequestMX915Version()
        {
            return mbase.MX915Version();
        }

        public scd915ErrorType scd915RequestEncryptionType()
        {
            return mbase.EncryptionType();
        }

        public scd915ErrorType scd915DoRingBell(string toneType, string interval, string count)
        {
            return mbase.RingBell(toneType, interval, count);
        }

        /// <summary>
        /// Centers source in a field of the given width, with any odd leftover going to the right.
        /// For example, "ABC" in 6 with '*' gives padLeft = 3/2 + 3 = 4, so "*ABC" becomes
        /// "*ABC**". A source longer than length comes back unchanged, because both pad calls then
        /// ask for a width no greater than its length.
        /// </summary>
        public string PadCenter(string source, int length, char type)
        {
            int spaces = length - source.Length;
            int padLeft = spaces / 2 + source.Length;

            return source.PadLeft(padLeft, type).PadRight(length, type);
        }

        public scd915ErrorType scd915DoSetToneVolume(string volume, string bass, string treble)
        {
            return mbase.SetToneVolume(volume, bass, treble);
        }
        public scd915ErrorType scd915RequestToneVolume()
        {
            return mbase.GetToneVolume();
        }

        public scd915ErrorType scd915DoLED(bool ledON)
        {
            return mbase.DoLED(ledON);
        }

        /// <summary>
        /// Always returns NOT_SUPPORTED, whatever prompts are given.
        /// </summary>
        public scd915ErrorType scd915RequestCardDataManual(string cardPrompt, string expDatePrompt)
        {
            return scd915ErrorType.NOT_SUPPORTED;
        }

        public scd915ErrorType scd915SetDeviceVersionInfo()
        {
            return mbase.SetDeviceVersionInfo();
        }
        /// <summary>
        /// Returns the object held by mbase directly rather than a copy. Its fields stay empty
        /// strings until something fills them.
        /// </summary>
        public scd915VerifoneDeviceInfo scd915GetDeviceVersionInfo()
        {
            return mbase.deviceInfo;
        }

        public scd915ErrorType scd915VerifyLibrary()
        {
            return mbase.VerifyLibrary();
        }
        public scd915ErrorType scd915VerifyXPI()
        {
            return mbase.VerifyXPI();
        }

        public string getLastError()
        {
            return mbase.getLastError();
        }

        #endregion
    
        /// <summary>
        /// The forms given here are what scd915DisplayWelcome and scd915DisplayThankYou later read
        /// through mbase.xactFormData.
        /// </summary>
        public void SetFormArray(scd915TransactionFormArray formArray)
        {
            mbase.SetFormArray(formArray);
        }
    }
}
