/*
 * Runs card payments on a PIN pad. It reads a card by swipe, keyed entry or tap, asks for the card
 * type, a PIN and cash back, sends a request to the payment gateway and passes the reply back to
 * the caller. SwipeTransaction drives the whole sequence. It calls the card-read, payment-type,
 * PIN and cash-back prompts in order, then SubmitTransaction, which builds the gateway request
 * from the card data those prompts left in shared state. That shared state lives in the SU object
 * given to setupParms and is reached through the helper properties; ClearLastTransactionData wipes
 * it at the start of each transaction. Each step returns an error-type value, and the caller stops
 * at the first value other than SUCCESS, checking for a cancel between steps.
 */
using static GalreRo.HALInterface;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;

namespace GalreRo
{
    /// <summary>
    /// Every helper property reads through the SU object stored by setupParms, so setupParms must
    /// run before any other method here.
    /// </summary>
    public class transaction
    {
        /// <summary>
        /// Signature wait timer set to 40000 ms, so AcquireSignature stops waiting after about 40
        /// seconds. A timer built this way starts disabled and is switched on only around the
        /// polling loop.
        /// </summary>
        System.Timers.Timer NoSignatureData = new System.Timers.Timer(40000);

        /// <summary>
        /// Set to true by either timer handler. AcquireSignature clears it before waiting and
        /// leaves its polling loop when it turns true.
        /// </summary>
        private bool userTimeout2 = false;
        /// <summary>
        /// The last reply built by SubmitTransaction. creditTransaction and voidTransaction hand
        /// this object, not their local reply variable, to the application callback.
        /// </summary>
        internal DeviceTransactionReply xactReplyToClient = new DeviceTransactionReply();
        /// <summary>
        /// EMV tags that came with the encrypted card data during the last submission;
        /// SubmitTransaction empties it before building a new request.
        /// </summary>
        internal string extraEMVTags = string.Empty;
        internal string manualEntryData = string.Empty;
        /// <summary>
        /// Cash back as text: "0" when none, the whole-unit part after the pad's amount reply is
        /// parsed, or "100.00" for the fixed hundred button.
        /// </summary>
        internal string req_cashback = "";
        /// <summary>
        /// Stripe service code from the last swipe, and empty for keyed entry; SwipeTransaction
        /// checks its first digit before going on.
        /// </summary>
        internal string serviceCode = string.Empty;
        /// <summary>
        /// The gateway request of the last submission. SubmitTransaction clears it first and sets
        /// it just before the gateway call, so it stays null when validation rejects the request
        /// early.
        /// </summary>
        internal TaldeTo.Transact.ProcessTransactionRequest lastTransactionRequest;
        /// <summary>
        /// Whole units of cash back chosen at the prompt. SubmitTransaction formats it as the
        /// gateway cash-back field, so 40 is sent as "40.00".
        /// </summary>
        internal int cashbackAmount = 0;
        /// <summary>
        /// Null until a reply arrives; approved "Y" or "B" makes it true, "N" makes it false, and
        /// any other value sets it back to null.
        /// </summary>
        internal bool? xactApprovedFlag = null;
        /// <summary>
        /// Set by MSRPaymentType. NONE after that prompt is treated by SwipeTransaction as a user
        /// cancel, and GIFT makes SubmitTransaction send card type "GC".
        /// </summary>
        internal scd915DLLBase.scd915CardType cardType = scd915DLLBase.scd915CardType.NONE;
        internal bool TotalAccepted = false;
        internal string invalidCardText = "XDTX<FS>140<FS>80<FS>272<FS>480<FS>53249<FS>VeraMono|VeraMoBd|VeraMoIt|VeraMoBI<FS>48<FS>Invalid Card!<FS>FFFFFF|000000|FFFF00";
        internal string xactApprovedText = "XDTX<FS>48<FS>80<FS>272<FS>480<FS>53249<FS>VeraMono|VeraMoBd|VeraMoIt|VeraMoBI<FS>48<FS>TRANSACTION APPROVED<FS>FFFFFF|000000|FFFF00";
        internal string xactDeclinedText = "XDTX<FS>48<FS>80<FS>272<FS>480<FS>53249<FS>VeraMono|VeraMoBd|VeraMoIt|VeraMoBI<FS>48<FS>TRANSACTION DECLINED<FS>FFFFFF|000000|FFFF00";
        internal string xactErrorText = "XDTX<FS>48<FS>80<FS>272<FS>480<FS>53249<FS>VeraMono|VeraMoBd|VeraMoIt|VeraMoBI<FS>48<FS>TRANSACTION ERROR3<FS>FFFFFF|000000|FFFF00";
        internal string xactTimeoutText = "XDTX<FS>48<FS>80<FS>272<FS>480<FS>53249<FS>VeraMono|VeraMoBd|VeraMoIt|VeraMoBI<FS>48<FS>      TIMEOUT<FS>FFFFFF|000000|FFFF00";
        internal string xactServiceCodeText = "XDTX<FS>48<FS>80<FS>272<FS>480<FS>53249<FS>VeraMono|VeraMoBd|VeraMoIt|VeraMoBI<FS>48<FS>CHIP CARD MUST USE CHIP READER<FS>FFFFFF|000000|FFFF00";
        /// <summary>
        /// First six digits of the card number, taken from track 2, keyed entry or track 1.
        /// SubmitTransaction copies it into the reply and parses it as a number for fallback
        /// reclassification.
        /// </summary>
        internal string first6 = "";

        /// <summary>
        /// Gateway client and its latest raw answer; SubmitTransaction copies the connection
        /// settings into transact before each call.
        /// </summary>
        internal TaldeTo.Transact.ProcessTransactionReply transReply = new TaldeTo.Transact.ProcessTransactionReply();
        internal TaldeTo.Transact transact = new TaldeTo.Transact();

        /// <summary>
        /// Each property reads the SU object again on every access, so all of them throw until
        /// setupParms has stored one. trans is the transaction object held by SU. Fields written
        /// through trans and fields written directly on this object are the same storage only when
        /// SU holds this instance.
        /// </summary>
        private msgGlobals mglobals { get { return x.mglobals; } }
        private serialPortHandler sph { get { return x.sph; } }
        private signatureHandler sH { get { return x.sH; } }
        private scd915DLLBase dll { get { return x.dll; } }
        private msgBase mbase { get { return x.mbase; } }
        private EMV emv { get { return x.emv; } }
        private transaction trans { get { return x.transact; } }
        private commonCode cC { get { return x.cC; } }

        /// <summary>
        /// Control IDs that the credit/debit form reports for its buttons. MSRPaymentType compares
        /// the button event against them and passes the IDs of disabled types to the form so those
        /// buttons are hidden.
        /// </summary>
        internal string cdCancel = "3";
        internal string cdCredit = "2";
        internal string cdDebit = "1";
        internal string cdGift = "5";
        internal string cdLoyalty = "6";
        /// <summary>
        /// Control ID of the cancel key in a keypad event, checked by MSRGetPINEvent.
        /// </summary>
        private string getpinCancel = "3";
        /// <summary>
        /// Control IDs for the cash-back yes/no form and the cash-back amount form. cbamtHundred
        /// selects a fixed 100 instead of having its ID parsed as an amount.
        /// </summary>
        internal string cbynYes = "1";
        internal string cbynCancel = "3";
        internal string cbamtHundred = "99";
        internal string cbamtCancel = "3";
        /// <summary>
        /// totynNo is the button ID that rejects the total. The caption and type strings are the
        /// field name and field kind sent with the XSPV total text.
        /// </summary>
        internal string totynNo = "2";
        internal string totynTotalCaption = "CAPTION";
        internal string totynTotalType = "STRING";

        //Makes variables from SU(HALInterface) available in transaction class
        SU x;
        /// <summary>
        /// Stores the shared state object. Call it once before any transaction method, because
        /// every helper property dereferences it.
        /// </summary>
        public void setupParms(SU s)
        {
            x = s;
        }

        /// <summary>
        /// Resets the per-transaction state, then reports NOT_SUPPORTED without contacting the pad
        /// or the gateway; neither callback is invoked.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType authTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback)
        {
            ClearLastTransactionData();
            TotalAccepted = false;
            return scd915DLLBase.scd915ErrorType.NOT_SUPPORTED;
        }

        /// <summary>
        /// Submits a request whose card data comes from encryptedCardData and the stored state,
        /// with no card prompts. Errors found before submission come back as codes and the
        /// application gets no reply. After submission the reply always goes to
        /// scd915AppTransactionReplyCallback, unless the response code maps to an encryption or
        /// data-key error. replyCallback and statusCallback are not used here.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType creditTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, EMV.EncryptedDataType encryptedCardData)
        {
            trans.ClearLastTransactionData();
            TotalAccepted = false;
            TotalAccepted = false;

            double amountD;
            // A failed parse leaves amountD at 0, so text that cannot be parsed is rejected for
            // sale, credit and void. Those three need a positive amount, while auth accepts zero:
            // "0.00" AUTH goes on, but "0.00" SALE returns INVALID_AMOUNT. Other transaction types
            // skip this check.
            double.TryParse(req.amount, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out amountD);
            if ((amountD <= 0 && (req.transtype.ToUpper() == "SALE" || req.transtype.ToUpper() == "CREDIT" || req.transtype.ToUpper() == "VOID")) ||
                (amountD < 0 && req.transtype.ToUpper() == "AUTH"))
            {
                return scd915DLLBase.scd915ErrorType.INVALID_AMOUNT;
            }

            // Marks the shared state as sent out for processing before the gateway call.
            mbase.outForProcessing = true;
            DeviceTransactionReply reply = SubmitTransaction(cfg, req, encryptedCardData);

            // Codes 0, 1 and 2 are normal outcomes. Code 99 becomes
            // DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION only when the config requires encryption;
            // otherwise it falls through to the reply handling. Code 98 always returns
            // DEVICE_NOT_CONFIGURED_WITH_DATAKEYS. On both of these returns the application gets
            // no reply callback.
            if (reply.responsecode != "0" && reply.responsecode != "1" && reply.responsecode != "2")
            {
                switch (reply.responsecode)
                {
                    case "99":
                        if (cfg.cfg_requireEncryption == "1")
                            return scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION;
                        break;
                    case "98":
                        return scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_WITH_DATAKEYS;
                }
            }
            // SUCCESS, FAIL and ERROR pass xactReplyToClient on unchanged. Any other response text
            // turns it into an error with approved "E" and code "2", and prefixes its description,
            // so a description of "X" reaches the client as "TRANSACTION FAILURE --X".
            switch (reply.response.ToUpper())
            {
                case "SUCCESS":
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
                case "FAIL":
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
                case "ERROR":
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
                default:
                    xactReplyToClient.approved = "E";
                    xactReplyToClient.response = "Error";
                    xactReplyToClient.responsecode = "2";
                    xactReplyToClient.description = "TRANSACTION FAILURE --" + xactReplyToClient.description;
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;

            }
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Follows the same flow as creditTransaction, with two differences. A non-empty emvmode is
        /// refused before anything is sent, and hasProcessed is set once the gateway call returns.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType voidTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, EMV.EncryptedDataType encryptedCardData)
        {
            trans.ClearLastTransactionData();
            TotalAccepted = false;

            double amountD;
            double.TryParse(req.amount, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out amountD);
            if ((amountD <= 0 && (req.transtype.ToUpper() == "SALE" || req.transtype.ToUpper() == "CREDIT" || req.transtype.ToUpper() == "VOID")) ||
                (amountD < 0 && req.transtype.ToUpper() == "AUTH"))
            {
                return scd915DLLBase.scd915ErrorType.INVALID_AMOUNT;
            }
            // Any emvmode text blocks a void, fallback values included; only an empty string gets
            // through.
            if (req.emvmode != string.Empty)
            {
                return scd915DLLBase.scd915ErrorType.XACT_TYPE_ERROR;
            }

            mbase.outForProcessing = true;
            DeviceTransactionReply reply = SubmitTransaction(cfg, req, encryptedCardData);
            mbase.hasProcessed = true;

            if (reply.responsecode != "0" && reply.responsecode != "1" && reply.responsecode != "2")
            {
                switch (reply.responsecode)
                {
                    case "99":
                        if (cfg.cfg_requireEncryption == "1")
                            return scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION;
                        break;
                    case "98":
                        return scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_WITH_DATAKEYS;
                }
            }
            switch (reply.response.ToUpper())
            {
                case "SUCCESS":
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
                case "FAIL":
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
                case "ERROR":
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
                default:
                    xactReplyToClient.approved = "E";
                    xactReplyToClient.response = "Error";
                    xactReplyToClient.responsecode = "2";
                    xactReplyToClient.description = "TRANSACTION FAILURE --" + xactReplyToClient.description;
                    mbase.scd915AppTransactionReplyCallback(xactReplyToClient);
                    break;
            }
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Wipes the per-card and per-reply values in the shared state so nothing from the previous
        /// card or reply reaches the next request. That covers track and keyed data, cancel and
        /// progress flags, cash back, approval, card type, the EMV tag array and the EMV result
        /// fields. The entry points call it first, and SubmitTransaction reads many of these fields
        /// to decide what to send.
        /// </summary>
        internal void ClearLastTransactionData()
        {
            mbase.track1Flag = string.Empty;
            mbase.track2Flag = string.Empty;
            mbase.track3Flag = string.Empty;
            mbase.manualEntryFlag = string.Empty;
            mbase.manualExpriryFalg = string.Empty;
            mbase.CVVFlag = string.Empty;

            mbase.cancelled = false;

            mbase.cancelled = false;
            mbase.outForProcessing = false;
            mbase.hasProcessed = false;

            mbase._formAgentEventHandler = null;

            trans.manualEntryData = string.Empty;

            trans.cashbackAmount = 0;
            // req_cashback restarts as text "0" and cashbackAmount as 0, the same pair
            // MSRGetCashback sets when the customer declines cash back.
            trans.req_cashback = "0";
            trans.xactApprovedFlag = null;
            trans.serviceCode = string.Empty;
            trans.cardType = scd915DLLBase.scd915CardType.NONE;
            trans.lastTransactionRequest = null;
            trans.extraEMVTags = string.Empty;

            // A fresh 200-entry array replaces the old one and the length drops to 0, so the 9F1E
            // search in SubmitTransaction finds nothing until new tags are stored.
            mglobals.EMVTagArray = new msgGlobals.TagArray[200];
            mglobals.EMVTagArrayLength = 0;

            mglobals.C30FallbackType = string.Empty;
            mglobals.C30FallbackTypeReason = string.Empty;

            mglobals.C34TagsList = string.Empty;
            mglobals.C25ScriptList = string.Empty;
            mglobals.C25Type = string.Empty;

            mglobals.MSDcard = false;
            mglobals.SwipeTapcard = false;
            mglobals.SwipeManualcard = false;
            mglobals.Contactcard = false;
            mglobals.posEntryMode = string.Empty;

            mglobals.SignatureFlag = string.Empty;

            mglobals.LanguageCode = string.Empty;
            mglobals.TVR = string.Empty;
            mglobals.TSI = string.Empty;
            mglobals.CryptoInfo = string.Empty;
            mglobals.ResponseCode = string.Empty;
            mglobals.ApplicationCrypto = string.Empty;
            mglobals.ATC = string.Empty;
            mglobals.KSN = string.Empty;
            mglobals.PINBlock = string.Empty;
            mglobals.ObjRequirements = string.Empty;
            mglobals.PINStatus = string.Empty;

            dll.reader9F27Response = string.Empty;
            dll.reader9F26Response = string.Empty;
            dll.reader95Response = string.Empty;

            trans.first6 = "";
            TotalAccepted = false;

            mbase.iiascalled = false;
        }

        /// <summary>
        /// Runs a full card-present transaction. It checks amount and emvmode, reads the card, and
        /// refuses a chip-coded stripe unless in fallback. It then confirms tip, cash back and
        /// surcharge, asks for the card type, and for debit collects a PIN and optional cash back.
        /// Next it fetches encrypted data, checks the track, runs the optional health-card check,
        /// submits, and ends through doEndOfTransaction. A cancel is checked after each step, and
        /// any failing step returns its code at once.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType SwipeTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string, Dictionary<string, string>> iiasCallback, bool isIiasServerCheck)
        {
            // A null status callback becomes a no-op so the many status calls below need no null
            // checks.
            statusCallback = statusCallback ?? new Action<string>((_) => { });
            // Stays "No" unless the card type prompt picks debit; it is copied into the reply's
            // pindebit field after submission.
            string PINdebitGlobal = "No";
            trans.ClearLastTransactionData();
            TotalAccepted = false;
            // All four buffer counts are zeroed so data left from an earlier exchange is not
            // counted for this transaction's first prompt.
            mglobals.bufferCountPublic = 0;
            mglobals.bufferCountPrivateCard = 0;
            mglobals.bufferCountPrivatePIN = 0;
            mglobals.bufferCountPrivateEMV = 0;
            string ksn = string.Empty;
            string pinBlock = string.Empty;


            decimal amount_d;
            // A parse failure gives 0, which fails the sale, credit and void check below.
            // Examples: "12.50" SALE passes, "-1" AUTH fails, and "0" AUTH passes.
            decimal.TryParse(req.amount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount_d);

            if ((amount_d <= 0 && (req.transtype.ToUpper() == "SALE" || req.transtype.ToUpper() == "CREDIT" || req.transtype.ToUpper() == "VOID")) ||
                (amount_d < 0 && req.transtype.ToUpper() == "AUTH"))
            {
                return scd915DLLBase.scd915ErrorType.INVALID_AMOUNT;
            }

			// Only an empty emvmode, FallbackTech or FallbackMSR (in any case) is accepted. The
			// two fallback values later let a chip-coded stripe card through.
			if (req.emvmode.ToUpper() != "FALLBACKTECH" && req.emvmode.ToUpper() != "FALLBACKMSR" && !string.IsNullOrEmpty(req.emvmode.ToUpper()))
			{
				return scd915DLLBase.scd915ErrorType.INVALID_PARAMETER;

			}

			// A cancel raised before the read starts ends the transaction without sending anything
			// to the pad.
			if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }

			scd915DLLBase.scd915ErrorType deviceStatus;
            
            // With contactless off, the card is read by the keyed or swipe prompt. Only the
            // manual-enabled branch marks the entry as manual, before the read, so a card swiped
            // instead of keyed keeps the swiped mode it sets when the reply is parsed.
            if (cfg.cfg_contactlessMode.ToLower() == "none")
            {
                if (cfg.cfg_manualEnabled == "1" || cfg.cfg_manualEnabled.ToLower() == "yes")
                {
                    statusCallback("Enter Card on PIN Pad");
                    mglobals.posEntryMode = mglobals.manualMode;
                    deviceStatus = trans.SwipeKeyCardData(cfg);
                }
                else
                {
                    statusCallback("Swipe Card");
                    deviceStatus = trans.SwipeKeyCardData(cfg);
                }
            }
			else
			{
				statusCallback("Swipe/Tap Card");
				byte[] c34Data = null;
                // SWIPE_TAP_SUCCESS and SUCCESS are both turned into SUCCESS after
                // parseSwipeTapCard sets the entry mode; any other status ends the transaction
                // here.
                deviceStatus = emv.GetSwipeOrTap(req, out c34Data, true);
                switch (deviceStatus)
                {
                    case scd915DLLBase.scd915ErrorType.SWIPE_TAP_SUCCESS:
                        deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
                        emv.parseSwipeTapCard(ref mglobals.posEntryMode);
                        break;
                    case scd915DLLBase.scd915ErrorType.SUCCESS:
                        deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
                        emv.parseSwipeTapCard(ref mglobals.posEntryMode);
                        break;
                    default:
                        return deviceStatus;
                }
            }

            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }

            // The read can fail without the cancel flag being set, so the result is checked after
            // the cancel test.
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
			{
				return deviceStatus;
			}

            // With EMV enabled, a stripe whose service code starts with 2 or 6 is refused unless
            // emvmode is a fallback value: the pad shows the chip-reader message for two seconds
            // and INVALID_CARD is returned. An empty service code, as left by keyed entry, skips
            // this check.
            if (trans.serviceCode != string.Empty)
            {
                if (cfg.cfg_emvEnabled == "1")
                {
                    if (trans.serviceCode.Substring(0, 1) == "2" || trans.serviceCode.Substring(0, 1) == "6")
                    {
						if (req.emvmode.ToUpper() != "FALLBACKTECH" && req.emvmode.ToUpper() != "FALLBACKMSR")
						{
							dll.scd915DisplayUseChipReader();
							System.Threading.Tasks.Task.Delay(2000).Wait();
							return scd915DLLBase.scd915ErrorType.INVALID_CARD;
						}
					}
                }
            }
            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }

            // Tip, cash back and surcharge are confirmed before the card-type prompt and may
            // change req.
            deviceStatus = emv.ConfirmTipCashbackSurcharge(cfg, req, statusCallback);
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }
            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }
            statusCallback("Credit/Debit Prompt");
            // INVALID_PARAMETER from MSRPaymentType means the correction key was pressed, so the
            // prompt is shown again; any other result leaves the loop.
            do
            {
                deviceStatus = trans.MSRPaymentType(cfg);
            } while (deviceStatus == scd915DLLBase.scd915ErrorType.INVALID_PARAMETER);

            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }
            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }

            // MSRPaymentType can return SUCCESS with cardType still NONE, for example when a form
            // button matches no card type. That case is treated as a user cancel: a three-second
            // notice, card removal when EMV is on, and USER_CANCEL.
            if (cardType == scd915DLLBase.scd915CardType.NONE)
            {
                if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                {
                    mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                }
                else if (mbase.invokeXPI == true)
                {
                    dll.scd915DisplayMessage("", "USER CANCELLED", "", "");
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                }
                if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
                {
                    emv.RemoveCardEMV();
                }
                return scd915DLLBase.scd915ErrorType.USER_CANCEL;
            }
            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }
            // Debit needs a PIN tied to the card number, so the account number is taken from track
            // 2 before the PIN prompt. SwipeTapManualSent is saved, cleared during the PIN
            // exchange and then restored.
            if (cardType == scd915DLLBase.scd915CardType.DEBIT)
            {
                PINdebitGlobal = "Yes";
                bool SwipeTapManualSentMem = mglobals.SwipeTapManualSent;
                mglobals.SwipeTapManualSent = false;
                string t2CardPAN = mbase.GetCardPAN(mbase.ParseCardBytes("T2"));
                // When ParseCardBytes yields no account number but a stored track 2 exists, the
                // number is cut from between the leading character and the first '='. For
                // ";1234567890123456=..." that gives the sixteen digits. A flag holding just "T2"
                // is skipped.
                if (t2CardPAN == string.Empty && mbase.track2Flag != string.Empty && mbase.track2Flag != "T2")
                {
                    // In case of swiped, we parse the account number from track2
                    // data in case the call above failed.
                    var indexOfEqualSign = mbase.track2Flag.IndexOf("=");
                    t2CardPAN = mbase.track2Flag.Substring(1, indexOfEqualSign - 1);
                }

                // Without an account number no PIN can be requested, so the read is reported
                // invalid after a three-second notice.
                if (t2CardPAN == string.Empty)
                {
                    dll.scd915DisplayMessage("Invalid", "Swipe");
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                    return scd915DLLBase.scd915ErrorType.INVALID_CARD_READ;
                }

                statusCallback("PIN Prompt");
                // Failures other than a user cancel show "Cancelled" on the pad; a user cancel has
                // already shown its own notice inside MSRGetPIN73.
                deviceStatus = trans.MSRGetPIN73(t2CardPAN);
                mglobals.SwipeTapManualSent = SwipeTapManualSentMem;
                if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS) {
                    if (deviceStatus != scd915DLLBase.scd915ErrorType.USER_CANCEL)
                        dll.scd915DisplayErrorText("Cancelled");

                    return deviceStatus;
                }
                    

                if (mbase.cancelled)
                {
                    return mbase.scd915AppTransactionSendCancelCallback();
                }
                mglobals.SwipeTapManualSent = false;
                // Cash back is offered only for debit, and only when the config enables it.
                // INVALID_PARAMETER repeats the prompt, and on success req.amount already includes
                // the cash back.
                if (cfg.cfg_cashback.ToLower() == "yes" || cfg.cfg_cashback == "1")
                {
                    SwipeTapManualSentMem = mglobals.SwipeTapManualSent;
                    mglobals.SwipeTapManualSent = false;
                    statusCallback("CashBack Prompt");

                    do
                    {
                        deviceStatus = trans.MSRGetCashback(cfg, req);
                    } while (deviceStatus == scd915DLLBase.scd915ErrorType.INVALID_PARAMETER);

                    if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
                    {
                        return deviceStatus;
                    }
                    mglobals.SwipeTapManualSent = SwipeTapManualSentMem;
                }
            }
            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }
            statusCallback("Processing...");
            // The processing message depends on the library type; any other type shows nothing
            // here.
            if (dll.LIB_TYPE == "MX") {
                dll.scd915DisplayMessage("", "PROCESSING...");
            }
            else if (dll.LIB_TYPE == "VX" || dll.LIB_TYPE == "P")
            {
                dll.scd915DisplayMessage("Please", "Wait");
            }
            if (mbase.cancelled)
            {
                return mbase.scd915AppTransactionSendCancelCallback();
            }

            string Blob1 = "";
            // Encrypted data is requested whether or not encryption is required; the flag tells
            // GetEncryptedData whether its absence is an error. On failure the application gets a
            // reply with code 99 for missing encryption, 98 for missing data keys or 2 otherwise.
            // The message is then shown for two seconds and the failure code is returned.
            EMV.EncryptedDataType encryptedCardData = emv.GetEncryptedData(cfg.cfg_requireEncryption == "1");
            if (encryptedCardData != null)
            {
                if (encryptedCardData.ResultCode != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    string sdkErr = encryptedCardData.ResultCode == scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION ? "99" :
                        encryptedCardData.ResultCode == scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_WITH_DATAKEYS ? "98" :
                        "2";
                    mbase.scd915AppTransactionReplyCallback(new DeviceTransactionReply() { responsecode = sdkErr, response = "Error", description = encryptedCardData.ErrorMessage });
                    dll.scd915DisplayMessage("", encryptedCardData.ErrorMessage, "", "");
                    System.Threading.Tasks.Task.Delay(2000).Wait();
                    return encryptedCardData.ResultCode;
                }
                if (encryptedCardData.Blob1Hex != null)
                {
                    Blob1 = encryptedCardData.Blob1Hex;
                }
            }

            // The card must give track-2-style text ";PAN=...", and keyed entry is rebuilt into
            // that form from the account and expiry. The '=' must sit at index 8 or later, so the
            // account has at least seven digits, and its first six go to first6. Example:
            // ";1234567890123456=..." has '=' at 17, giving first6 "123456". Text without '=' or
            // not starting with ';' gives CARD READ ERROR.
            bool trackDataValid = true;
            string trackPan = "";
            string trackData = mbase.track2Flag;
            if (string.IsNullOrEmpty(trackData) && !string.IsNullOrEmpty(mbase.manualEntryFlag))
            {
                trackData = ";" + mbase.manualEntryFlag + "=" + mbase.manualExpriryFalg + "?";
            }
            if (string.IsNullOrEmpty(trackData) || !trackData.Contains("="))
            {
                trackDataValid = false;
            }
            else
            {
                int equalSignIndex = trackData.IndexOf("=", StringComparison.Ordinal);
                if (equalSignIndex != -1 && equalSignIndex >= 8 && trackData.StartsWith(";"))
                {
                    trackPan = trackData.Substring(1, equalSignIndex - 1);
                    trans.first6 = trackPan.Substring(0, 6);
                }
                else
                {
                    trackDataValid = false;
                }
            }
            if (!trackDataValid)
            {
                dll.scd915DisplayMessage("", "CARD READ", "ERROR", "");
                System.Threading.Tasks.Task.Delay(3000).Wait();
                return scd915DLLBase.scd915ErrorType.INVALID_CARD_READ;
            }

            // Runs only when the caller supplies a health-card callback, and any exception from it
            // becomes INVALID_FSA_CARD_USAGE after a notice. For a health card a returned amount
            // replaces req.amount. Sales tax and industry-specific parameters are applied either
            // way, overwriting keys already present.
            if (iiasCallback != null)
            {
                EMV.IiasAmountsData iiasAmounts;
                try
                {
                    iiasAmounts = emv.GetIiasAmounts(cfg, req, Blob1, trackData, trackPan, mglobals.posEntryMode, iiasCallback, isIiasServerCheck);
                }
                catch (Exception)
                {
                    dll.scd915DisplayMessage("", "Health card check failed", "", "");
                    System.Threading.Tasks.Task.Delay(2000).Wait();
                    return scd915DLLBase.scd915ErrorType.INVALID_FSA_CARD_USAGE;
                }

                if (iiasAmounts.IsHealthCard)
                {
                    if (iiasAmounts.Amount.HasValue) {
                        // Amounts are written with two decimals in the invariant culture, so 12.5
                        // becomes "12.50".
                        req.amount = iiasAmounts.Amount.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                if (iiasAmounts.SalesTax.HasValue) {
                    req.salestax = iiasAmounts.SalesTax.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }

                if ((iiasAmounts.IndustrySpecificParams != null) && iiasAmounts.IndustrySpecificParams.Count > 0)
                {
                    if (req.industry_specifics == null)
                    {
                        req.industry_specifics = new Dictionary<string, string>();
                    }

                    iiasAmounts.IndustrySpecificParams.ForEach((param) =>
                    {
                        req.industry_specifics[param.Key] = param.Value;
                    });
                }
            }

            // outForProcessing before the gateway call and hasProcessed after it mark the
            // submission in shared state.
            mbase.outForProcessing = true;
            DeviceTransactionReply reply = SubmitTransaction(cfg, req, encryptedCardData);
            mbase.hasProcessed = true;

            reply.pindebit = PINdebitGlobal;

            // Reports the response text of xactReplyToClient, which SubmitTransaction has just set
            // or updated.
            statusCallback(xactReplyToClient.response);
            // Only code 99 with encryption required, and code 98, leave before doEndOfTransaction;
            // 99 without that requirement goes on like any other code.
            if (reply.responsecode != "0" && reply.responsecode != "1" && reply.responsecode != "2")
            {
                switch (reply.responsecode)
                {
                    case "99":
                        if (cfg.cfg_requireEncryption == "1")
                            return scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION;
                        break;
                    case "98":
                        return scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_WITH_DATAKEYS;
                }
            }
            // The only call in this method that is given replyCallback. It receives the reply with
            // SUCCESS as the device status.
            cC.doEndOfTransaction(cfg, req, reply, scd915DLLBase.scd915ErrorType.SUCCESS, string.Empty, replyCallback, statusCallback);
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Asks the PIN pad for a keyed or swiped card. Keyed entries fill the manual account,
        /// expiry and CVV fields; swipes fill tracks 1 and 2 and the service code. Every card
        /// field is cleared first, so a failed read leaves nothing from the last card.
        /// </summary>
        private scd915DLLBase.scd915ErrorType SwipeKeyCardData(InternalDeviceTransactionConfig cfg)
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;

            string errorData;
            int index = 0;
            string expirationDate = "";
            string cvvData = "";
            string acctNumber = "";

            mbase.track1Flag = "";
            mbase.track2Flag = "";
            mbase.track3Flag = "";
            mbase.manualEntryFlag = "";
            mbase.manualExpriryFalg = "";
            mbase.CVVFlag = "";

            // Builds the S16 request with ASCII 28 between fields. It holds a field-format digit,
            // then an entry-mode group ending in 3 for swipe or keyed, 1 for keyed only and 2
            // otherwise, then the CVV2 flag, the prompt flag and 999. Example with swipe and keyed
            // on and CVV2 off: "S160", FS, "0113", FS, "0", FS, "0", FS, "999".
            string sendString = "S16";

            sendString = sendString + "0"; //FS separated fields to the Card Data Event
            sendString += Convert.ToChar(28);

            //Set the allowed entry prompt mode				
            sendString = sendString + "0";
            sendString = sendString + "1";
            sendString = sendString + "1";

            if ((cfg.cfg_swipeEnabled == "1" || cfg.cfg_swipeEnabled.ToLower() == "yes")
                && (cfg.cfg_manualEnabled == "1" || cfg.cfg_manualEnabled.ToLower() == "yes"))
            {
                sendString = sendString + "3";
            }
            else if (cfg.cfg_manualEnabled == "1" || cfg.cfg_manualEnabled.ToLower() == "yes")
            {
                sendString = sendString + "1";
            }
            else
            {
                sendString = sendString + "2";
            }
            sendString += Convert.ToChar(28);

            // Should we ask for the CVV2 if it is a manual card swipe (0-Disable, 1-Enable)
            if (cfg.cfg_cvv2prompt == "1" || cfg.cfg_cvv2prompt.ToLower() == "yes")
            {
                sendString = sendString + "1";
            }
            else
            {
                sendString = sendString + "0";
            }
            sendString += Convert.ToChar(28);

            //Should we display a prompt on the PIN pad (0-Disabled, 1-Display)
            sendString = sendString + "0";
            sendString += Convert.ToChar(28);

            sendString = sendString + "999";

            mglobals.bufferCountPublic = 0;

            byte[] data;
            deviceStatus = mbase.SendAndWaitForData(sendString, string.Empty, out data);

            if (mbase.cancelled)
            {
                return scd915DLLBase.scd915ErrorType.CANCELLED;
            }
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }
            // The reply is copied from the public buffer into the private card buffer with its
            // count, and the public buffer is zeroed, so the card data is kept only in the private
            // buffer.
            if (sph.msgBufferPublic != null)
            {
                Array.Resize<byte>(ref sph.msgBufferPrivateCard, sph.msgBufferPublic.Length);
                Array.Copy(sph.msgBufferPublic, sph.msgBufferPrivateCard, sph.msgBufferPublic.Length);
                mglobals.bufferCountPrivateCard = mglobals.bufferCountPublic;
                Array.Clear(sph.msgBufferPublic, 0, sph.msgBufferPublic.Length);
            }
            mglobals.bufferCountPublic = 0;

            errorData = sph.BAtoStr(sph.msgBufferPrivateCard);
            // The first two characters are the status; anything other than "00" gives
            // MESSAGE_FAILURE.
            if (errorData.Substring(0, 2) != "00")
            {
                return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
            }

            index = 0;
            int j = 0;
            index = errorData.IndexOf("\u0002");
            if (index >= 0)
            {
                errorData.Remove(0, index);
            }
            // Drops the two status characters and everything from the ETX character on, leaving
            // only the payload fields.
            errorData = errorData.Remove(0, 2);
            j = errorData.IndexOf("\u0003");
            if (j >= 0)
            {
                errorData = errorData.Remove(j);
            }
            // A payload that starts with a digit is keyed entry: account, FS, expiry, FS, then the
            // CVV text. A missing separator gives UNSUCCESSFUL. This branch does not set the entry
            // mode, because SwipeTransaction sets manual mode before the call.
            if (errorData.Length > 1)
            {
                string chk = errorData[0].ToString();
                string validValues = "0123456789";
                if (validValues.Contains(chk))
                {
                    index = 0;
                    j = errorData.IndexOf("\u001c");
                    if (j < 0)
                    {
                        return scd915DLLBase.scd915ErrorType.UNSUCCESSFUL;
                    }
                    else
                    {
                        acctNumber = errorData.Substring(index, j);
                        j++;
                        index = j;
                        j = errorData.IndexOf("\u001c", index);
                        if (j < 0)
                        {
                            return scd915DLLBase.scd915ErrorType.UNSUCCESSFUL;
                        }
                        else if (j == (j + 1))
                        {
                            expirationDate = string.Empty;
                            j++;
                        }
                        else
                        {
                            int length = j - index;
                            expirationDate = errorData.Substring(index, length);
                            j++;
                        }
                    }
                    index = j;

                    index++;
                    if (index < errorData.Length)
                    {
                        cvvData = errorData.Substring(index);
                    }
                    else
                    {
                        cvvData = string.Empty;
                    }

                    mbase.manualEntryFlag = acctNumber;
                    mbase.manualExpriryFalg = expirationDate;
                    mbase.CVVFlag = cvvData;
                }
                else if (errorData.Substring(0, 2) == "\u001c\u001c")
                {
                    index = errorData.IndexOf(";");
                    if (index >= 0)
                    {
                        string track2temp = errorData.Substring(index);
                        j = track2temp.IndexOf("?");
                        mbase.track2Flag = track2temp.Substring(0, j + 1);
                    }
                    index = errorData.IndexOf("%");
                    if (index >= 0)
                    {
                        string track1temp = errorData.Substring(index);
                        j = track1temp.IndexOf("?");
                        mbase.track1Flag = track1temp.Substring(0, j + 1);
                    }
                    mglobals.posEntryMode = mglobals.swipedMode;
                    trans.serviceCode = mbase.track2Flag != string.Empty ? mbase.getMSRServiceCode() : string.Empty;
                }
            }
            return deviceStatus;
        }

        /// <summary>
        /// Prompts for a swipe and reads card data into the private card buffer. No data gives the
        /// cancel callback or the timeout process followed by NO_USER_INPUT, and a single 0x04 byte
        /// gives USER_CANCEL. An MX library that reads a non-financial card shows the invalid-card
        /// display, resets and returns INVALID_CARD. Otherwise the stripe service code is stored.
        /// </summary>
        private scd915DLLBase.scd915ErrorType MXFormAgentSwipeCard()
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
            if (dll.LIB_TYPE == "MX")
            {
                if (mbase.invokeFA == true)
                {
                    deviceStatus = mbase.DisplayForm(mbase.xactFormData.swipeCardForm);
                    if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
                        return deviceStatus;
                }
                else
                {
                    dll.scd915DisplayMessage("Please", "Swipe");
                }
            }

            mglobals.bufferCountPublic = 0;
            mbase.PrepPrivateCardData();
            byte[] data;
            deviceStatus = mbase.CardData(true, true, false, out data);
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            if (data == null)
            {
                if (mbase.cancelled)
                {
                    return mbase.scd915AppTransactionSendCancelCallback();
                }
                else
                {
                    deviceStatus = mbase.RunTimeoutProcess();
                    return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
                }
            }

            if ((data.GetUpperBound(0) == 0) && (data[0] == 0x04))
            {
                return scd915DLLBase.scd915ErrorType.USER_CANCEL;
            }

            if ((dll.LIB_TYPE == "MX") && (mbase.GetCardCategory() != scd915DLLBase.scd915CardCategory.FINANCIAL))
            {
                deviceStatus = dll.scd915DisplayInvalidCard();
                deviceStatus = dll.scd915DoReset();
                return scd915DLLBase.scd915ErrorType.INVALID_CARD;
            }

            serviceCode = mbase.getMSRServiceCode();
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Clears keyed data and runs the swipe read only in MX form-agent or XPI mode; in any
        /// other mode it returns SUCCESS without reading.
        /// </summary>
        private scd915DLLBase.scd915ErrorType MSRCardData()
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
            trans.manualEntryData = string.Empty;

            if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
            {
                deviceStatus = trans.MXFormAgentSwipeCard();
            }
            else if (mbase.invokeXPI == true)
            {
                deviceStatus = trans.MXFormAgentSwipeCard();
            }
            return deviceStatus;
        }

        /// <summary>
        /// Chooses the card type. If exactly one of credit, debit, gift and loyalty is enabled it
        /// is chosen without a prompt. Otherwise MX form-agent mode shows the credit/debit form,
        /// and XPI mode shows a menu until a usable key or a cancel. The method can return SUCCESS
        /// with cardType NONE.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType MSRPaymentType(InternalDeviceTransactionConfig cfg)
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;

            // Each flag is 1 when its setting is "1" or "yes" in any case, else 0. The flags are
            // compared and summed to count how many types are on.
            int configPINdebitFlag = ((cfg.cfg_PINdebit.ToLower() == "yes" || cfg.cfg_PINdebit == "1") ? 1 : 0);
            int configCreditFlag = ((cfg.cfg_credit.ToLower() == "yes" || cfg.cfg_credit == "1") ? 1 : 0);
            int configGiftFlag = ((cfg.cfg_gift.ToLower() == "yes" || cfg.cfg_gift == "1") ? 1 : 0);
            int configLoyaltyFlag = ((cfg.cfg_loyalty.ToLower() == "yes" || cfg.cfg_loyalty == "1") ? 1 : 0);

            // When only one card type is configured, no prompt is needed
            if (configCreditFlag == 1 && configPINdebitFlag == 0 && configGiftFlag == 0 && configLoyaltyFlag == 0)
            {
                cardType = scd915DLLBase.scd915CardType.CREDIT;
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }
            else if (configPINdebitFlag == 1 && configCreditFlag == 0 && configGiftFlag == 0 && configLoyaltyFlag == 0)
            {
                cardType = scd915DLLBase.scd915CardType.DEBIT;
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }
            else if (configGiftFlag == 1 && configCreditFlag == 0 && configPINdebitFlag == 0 && configLoyaltyFlag == 0)
            {
                cardType = scd915DLLBase.scd915CardType.GIFT;
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }
            else if (configLoyaltyFlag == 1 && configCreditFlag == 0 && configPINdebitFlag == 0 && configGiftFlag == 0)
            {
                cardType = scd915DLLBase.scd915CardType.LOYALTY;
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }

            if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
            {
                mglobals.SwipeTapManualSent = false;

                // With all four types on, the plain form is shown. Otherwise the control IDs of
                // disabled types are collected, growing the array one slot at a time. Example:
                // credit and debit on, gift and loyalty off gives hidden IDs "5" and "6".
                if ((configCreditFlag + configPINdebitFlag + configGiftFlag + configLoyaltyFlag) < 4)
                {
                    int ctrlBtnCounter = 0;
                    string[] hideButtonIds = new string[] { };
                    if (configCreditFlag == 0)
                    {
                        Array.Resize(ref hideButtonIds, ctrlBtnCounter + 1);
                        hideButtonIds[ctrlBtnCounter++] = cdCredit;
                    }
                    if (configPINdebitFlag == 0)
                    {
                        Array.Resize(ref hideButtonIds, ctrlBtnCounter + 1);
                        hideButtonIds[ctrlBtnCounter++] = cdDebit;
                    }
                    if (configGiftFlag == 0)
                    {
                        Array.Resize(ref hideButtonIds, ctrlBtnCounter + 1);
                        hideButtonIds[ctrlBtnCounter++] = cdGift;
                    }
                    if (configLoyaltyFlag == 0)
                    {
                        Array.Resize(ref hideButtonIds, ctrlBtnCounter + 1);
                        hideButtonIds[ctrlBtnCounter++] = cdLoyalty;
                    }
                    deviceStatus = mbase.DisplayFormHideButtons(mbase.xactFormData.creditDebitForm, hideButtonIds);
                }
                else
                {
                    deviceStatus = mbase.DisplayForm(mbase.xactFormData.creditDebitForm);
                }

                if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return deviceStatus;
                }

                byte[] data = mbase.GetBufferData();
                if (data == null)
                {
                    if (mbase.cancelled)
                    {
                        return mbase.scd915AppTransactionSendCancelCallback();
                    }
                    deviceStatus = mbase.RunTimeoutProcess();
                    return deviceStatus;
                }
                // The event is cast to a button event, and cashbackAmount goes back to 0 on every
                // choice.
                scd915DLLBase.scd915ButtonEventStructure buttonData = (scd915DLLBase.scd915ButtonEventStructure)mbase.ParseEventData(data);
                mglobals.bufferCountPublic = 0;
                cashbackAmount = 0;
                // Cancel shows the cancelled form for two seconds, removes an EMV card, sets NONE
                // and returns USER_CANCEL. An unknown control ID sets NONE but still returns
                // SUCCESS.
                if (buttonData.controlID == cdCancel)
                {
                    deviceStatus = mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                    System.Threading.Thread.Sleep(2000);
                    if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
                    {
                        deviceStatus = emv.RemoveCardEMV();
                    }
                    cardType = scd915DLLBase.scd915CardType.NONE;
                    return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                }
                else if (buttonData.controlID == cdCredit)
                {
                    cardType = scd915DLLBase.scd915CardType.CREDIT;
                }
                else if (buttonData.controlID == cdDebit)
                {
                    cardType = scd915DLLBase.scd915CardType.DEBIT;
                }
                else if (buttonData.controlID == cdGift)
                {
                    cardType = scd915DLLBase.scd915CardType.GIFT;
                }
                else if (buttonData.controlID == cdLoyalty)
                {
                    cardType = scd915DLLBase.scd915CardType.LOYALTY;
                }
                else
                {
                    cardType = scd915DLLBase.scd915CardType.NONE;
                }
            }
            else if (mbase.invokeXPI == true)
            {
                // Menu keys F1 to F4 map to loyalty, credit, debit and gift. A disabled type has
                // an empty label, so pressing its key leaves cardType NONE and the menu is shown
                // again. CANCELLED returns USER_CANCEL, and CORRECTION returns INVALID_PARAMETER,
                // which makes SwipeTransaction call this method again.
                string ButtonID = string.Empty;
                cardType = scd915DLLBase.scd915CardType.NONE;
                do
                {
                    string lbl_Loyalty = configLoyaltyFlag == 1 ? "Rewards Card" : "";
                    string lbl_Credit = configCreditFlag == 1 ? "CREDIT" : "";
                    string lbl_Debit = configPINdebitFlag == 1 ? "DEBIT" : "";
                    string lbl_Gift = configGiftFlag == 1 ? "Gift Card" : "";

                    deviceStatus = dll.scd915DisplayMenu("Please", "Select", lbl_Loyalty, lbl_Credit, lbl_Debit, lbl_Gift, ref ButtonID);
                    if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS) {
                        return deviceStatus;
                    }
                    switch (ButtonID)
                    {
                        case "F1":
                            if (lbl_Loyalty != "")
                                cardType = scd915DLLBase.scd915CardType.LOYALTY;
                            break;
                        case "F2":
                            if (lbl_Credit != "")
                                cardType = scd915DLLBase.scd915CardType.CREDIT;
                            break;
                        case "F3":
                            if (lbl_Debit != "")
                                cardType = scd915DLLBase.scd915CardType.DEBIT;
                            break;
                        case "F4":
                            if (lbl_Gift != "")
                                cardType = scd915DLLBase.scd915CardType.GIFT;
                            break;
                        case "CANCELLED":
                            return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                        case "CORRECTION":
                            return scd915DLLBase.scd915ErrorType.INVALID_PARAMETER;
                        default:
                            break;
                    }
                } while (cardType == scd915DLLBase.scd915CardType.NONE);
            }
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Waits for a keypad event, showing the PIN form first in MX form-agent mode. No data
        /// leads to the cancel callback or the timeout process. The cancel control shows a
        /// two-second notice, removes an EMV card when enabled and returns USER_CANCEL; any other
        /// event counts as success.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType MSRGetPINEvent(InternalDeviceTransactionConfig cfg)
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
            if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
            {
                deviceStatus = mbase.DisplayForm(mbase.xactFormData.enterPINForm);
                if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return deviceStatus;
                }
            }
            byte[] data = mbase.GetBufferPrivatePINData();
            if (data == null)
            {
                if (mbase.cancelled)
                {
                    return mbase.scd915AppTransactionSendCancelCallback();
                }
                deviceStatus = mbase.RunTimeoutProcess();
                return deviceStatus;
            }

            scd915DLLBase.scd915KeypadEventStructure pinEventData = (scd915DLLBase.scd915KeypadEventStructure)mbase.ParseEventData(data);
            mglobals.bufferCountPublic = 0;

            if (pinEventData.controlID == getpinCancel)
            {
                if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                {
                    deviceStatus = mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                    System.Threading.Thread.Sleep(2000);
                }
                else if (mbase.invokeXPI == true)
                {
                    dll.scd915DisplayMessage("", "", "USER CANCELLED");
                    System.Threading.Thread.Sleep(2000);
                }
                if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
                {
                    deviceStatus = emv.RemoveCardEMV();
                }
                return scd915DLLBase.scd915ErrorType.USER_CANCEL;
            }
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Requests a PIN entry tied to acctNum and reads the private PIN buffer. No data leads to
        /// the cancel callback or the timeout process, then NO_USER_INPUT. A single 0x04 byte shows
        /// a three-second cancel notice and returns USER_CANCEL. SubmitTransaction later reads the
        /// PIN from this buffer through ParsePINBytes73.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType MSRGetPIN73(string acctNum)
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;

            mbase.PrepPrivatePINData();
            deviceStatus = mbase.ExtendedPINData(acctNum);
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            byte[] data = mbase.GetExistingBufferPrivatePINData();
            if (data == null)
            {
                if (mbase.cancelled)
                {
                    return mbase.scd915AppTransactionSendCancelCallback();
                }
                deviceStatus = mbase.RunTimeoutProcess();
                return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
            }

            if ((data.GetUpperBound(0) == 0) && (data[0] == 0x04))
            {
                if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                {
                    deviceStatus = mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                }
                else
                {
                    dll.scd915DisplayMessage("Transaction", "Cancelled");
                }
                System.Threading.Thread.Sleep(3000);
                return scd915DLLBase.scd915ErrorType.USER_CANCEL;
            }

            // A reply of six bytes or fewer (upper bound 5) counts as an encryption error and is
            // shown for three seconds.
            if (data.GetUpperBound(0) <= 5)
            {
                dll.scd915DisplayMessage("Pinpad", "Encryption", "Error");
                System.Threading.Thread.Sleep(3000);
                return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
            }

            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Asks for cash back and adds it to req.amount, recording it in req_cashback and
        /// cashbackAmount. MX form-agent mode uses the yes/no form and then the amount form, while
        /// XPI mode sends an S210 request. Which reply parser runs depends on the library type and
        /// mode, not on which prompt was sent.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType MSRGetCashback(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req)
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
            string responseType = string.Empty;
            mbase.PrepBufferData();

            if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
            {
                deviceStatus = mbase.DisplayForm(mbase.xactFormData.cashBackForm);
            }
            else if (mbase.invokeXPI == true)
            {
                double amt;
                if (!double.TryParse(req.amount, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out amt))
                    amt = 0;
                // The S210 request carries the purchase amount with two decimals, and text that
                // does not parse is sent as "0.00". The "<FS>" here is literal text, unlike the
                // ASCII 28 used in SwipeKeyCardData.
                deviceStatus = sph.SendAndWait("S210" + amt.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "<FS>010<FS>", string.Empty);
            }
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            byte[] data = mbase.GetExistingBufferData();
            if (data == null)
            {
                if (mbase.cancelled)
                {
                    return mbase.scd915AppTransactionSendCancelCallback();
                }
                deviceStatus = mbase.RunTimeoutProcess();
                return deviceStatus;
            }
            if ((dll.LIB_TYPE == "VX" || dll.LIB_TYPE == "P") || ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == false)))
            {
                string s = Encoding.UTF8.GetString(data);
                int index = 0;
                int j = 0;
                // Status "00" carries the cash back in cents between the first two FS characters.
                // Example: "4000" becomes "40.00", so 40.00 is added and cashbackAmount is 40; "5"
                // pads to "500" and becomes "5.00". Statuses "01" to "04" map to unsuccessful,
                // timeout, cancel and invalid parameter, the last making the caller prompt again.
                // A "00" reply without both separators returns SUCCESS with nothing changed.
                switch (s.Substring(0, 2))
                {
                    case "00":
                        index = s.IndexOf("\u001c");
                        if (index >= 0)
                        {
                            index++;
                            j = s.IndexOf("\u001c", index);
                            if (j >= 0)
                            {
                                trans.req_cashback = s.Substring(index, j - index);
                                trans.req_cashback = trans.req_cashback.PadRight(3, '0');
                                trans.req_cashback = trans.req_cashback.Insert((req_cashback.Length - 2), ".");
                                double cashBack = double.Parse(trans.req_cashback, System.Globalization.CultureInfo.InvariantCulture);
                                trans.req_cashback = trans.req_cashback.Remove(trans.req_cashback.Length - 3);
                                trans.cashbackAmount = int.Parse(trans.req_cashback);
                                double amount = double.Parse(req.amount, System.Globalization.CultureInfo.InvariantCulture) + cashBack;
                                req.amount = amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                                deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
                            }
                        }
                        break;
                    case "01":
                        return scd915DLLBase.scd915ErrorType.UNSUCCESSFUL;
                    case "02":
                        return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                    case "03":
                        return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                    case "04":
                        return scd915DLLBase.scd915ErrorType.INVALID_PARAMETER;
                    default:
                        return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                }
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }
            else
            {
                scd915DLLBase.scd915ButtonEventStructure buttonData = (scd915DLLBase.scd915ButtonEventStructure)mbase.ParseEventData(data);
                // In the form replies, cancel on the yes/no form ends with USER_CANCEL and yes
                // opens the amount form. Any other button means no cash back and resets both
                // cash-back fields.
                if (buttonData.controlID == cbynCancel)
                {
                    if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                    {
                        deviceStatus = mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                        System.Threading.Thread.Sleep(2000);
                    }
                    else if (mbase.invokeXPI == true)
                    {
                        dll.scd915DisplayMessage("", "", "USER CANCELLED");
                        System.Threading.Thread.Sleep(2000);
                    }
                    if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
                    {
                        deviceStatus = emv.RemoveCardEMV();
                    }
                    return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                }
                else if (buttonData.controlID == cbynYes)
                {
                    if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                    {
                        deviceStatus = mbase.DisplayForm(mbase.xactFormData.cashbackAmountForm);
                        if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
                        {
                            return deviceStatus;
                        }
                    }
                    data = mbase.GetBufferData();
                    if (data == null)
                    {
                        if (mbase.cancelled)
                        {
                            return mbase.scd915AppTransactionSendCancelCallback();
                        }
                        deviceStatus = mbase.RunTimeoutProcess();
                        return deviceStatus;
                    }
                    buttonData = (scd915DLLBase.scd915ButtonEventStructure)mbase.ParseEventData(data);
                    mglobals.bufferCountPublic = 0;
                    mglobals.bufferCountPrivateEMV = 0;
                    if (buttonData.controlID == cbamtCancel)
                    {
                        if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                        {
                            deviceStatus = mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                            System.Threading.Thread.Sleep(2000);
                        }
                        else if (mbase.invokeXPI == true)
                        {
                            dll.scd915DisplayMessage("", "", "USER CANCELLED");
                            System.Threading.Thread.Sleep(2000);
                        }
                        if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
                        {
                            deviceStatus = emv.RemoveCardEMV();
                        }
                        return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                    }
                    else if (buttonData.controlID == cbamtHundred)
                    {
                        trans.req_cashback = "100.00";
                        trans.cashbackAmount = 100;
                    }
                    else
                    {
                        int.TryParse(buttonData.controlID, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out trans.cashbackAmount);
                    }
                    req.amount = (double.Parse(req.amount, System.Globalization.CultureInfo.InvariantCulture) + trans.cashbackAmount).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    trans.req_cashback = "0";
                    trans.cashbackAmount = 0;
                }
            }

            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Asks the customer to accept a total. MX form-agent mode initialises the total form, sets
        /// its caption to "Total: $" plus subAmount, shows it and reads the button. Other modes
        /// send S210 with req.amount and map the two-character status. subAmount is used only in
        /// form-agent mode, and req.amount only in the other modes.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType MSRAcceptTotal(double subAmount, InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req)
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
            double amount = double.Parse(req.amount, System.Globalization.CultureInfo.InvariantCulture);
            mglobals.SwipeTapManualSent = false;

            if (dll.LIB_TYPE == "MX" && mbase.invokeFA == true)
            {
                // Each step's reply is read and set aside before the buffer is prepared again.
                // Only the button event read after the show request is parsed.
                mbase.PrepBufferData();
                deviceStatus = mbase.RequestInitForm(mbase.xactFormData.totalAmountForm, "1");
                byte[] data;
                data = mbase.GetExistingBufferData();

                mbase.PrepBufferData();
                string testTotal = "Total: $" + subAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                // XSPV sets a form field: a fixed control number, the caption name, the string
                // type and the text. Example: subAmount 12.5 gives "Total: $12.50".
                deviceStatus = sph.SendAndWait("XSPV", Convert.ToChar(28) + "3" + Convert.ToChar(28) +
                    totynTotalCaption + Convert.ToChar(28) + totynTotalType + Convert.ToChar(28) + testTotal);

                data = mbase.GetExistingBufferData();
                mbase.PrepBufferData();

                deviceStatus = mbase.RequestShowForm("1");
                if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    return deviceStatus;
                }
                data = mbase.GetExistingBufferData();
                data = mbase.GetBufferData();

                if (data == null)
                {
                    if (mbase.cancelled)
                    {
                        return mbase.scd915AppTransactionSendCancelCallback();
                    }
                    deviceStatus = mbase.RunTimeoutProcess();
                    return deviceStatus;
                }

                object eventData = mbase.ParseEventData(data);
                if (eventData == null)
                {
                    if (mbase.cancelled)
                    {
                        return mbase.scd915AppTransactionSendCancelCallback();
                    }
                    return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                }

                // Rejecting the total shows a cancel notice, removes an EMV card and returns
                // USER_CANCEL; any other button returns the show status.
                if (((scd915DLLBase.scd915ButtonEventStructure)eventData).controlID == totynNo)
                {
                    if ((dll.LIB_TYPE == "MX") && (mbase.invokeFA == true))
                    {
                        deviceStatus = mbase.DisplayForm(mbase.xactFormData.cancelledForm);
                        System.Threading.Thread.Sleep(3000);
                    }
                    else if (mbase.invokeXPI == true)
                    {
                        dll.scd915DisplayMessage("", "", "USER CANCELLED");
                        System.Threading.Thread.Sleep(2000);
                    }
                    if (cfg.cfg_emvEnabled.ToLower() == "yes" || cfg.cfg_emvEnabled == "1")
                    {
                        deviceStatus = emv.RemoveCardEMV();
                    }
                    return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                }
                return deviceStatus;
            }
            else
            {
                deviceStatus = sph.SendAndWait("S210" + amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "<FS>000<FS>", string.Empty);
            }

            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            byte[] data2 = mbase.GetExistingBufferData();
            if (data2 == null)
            {
                if (mbase.cancelled)
                {
                    return mbase.scd915AppTransactionSendCancelCallback();
                }
                deviceStatus = mbase.RunTimeoutProcess();
                return deviceStatus;
            }
            // The parsed event is not used. The first two characters decide the result: "00"
            // success, "01" unsuccessful, "02" timeout, "03" cancel, "04" invalid parameter,
            // anything else message failure. MX form-agent mode has already returned above.
            mbase.ParseEventData(data2);
            if (((dll.LIB_TYPE == "MX") && (mbase.invokeFA == false)) || (dll.LIB_TYPE == "VX" || dll.LIB_TYPE == "P"))
            {
                switch (Encoding.UTF8.GetString(data2).Substring(0, 2))
                {
                    case "00":
                        return scd915DLLBase.scd915ErrorType.SUCCESS;
                    case "01":
                        return scd915DLLBase.scd915ErrorType.UNSUCCESSFUL;
                    case "02":
                        return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                    case "03":
                        return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                    case "04":
                        return scd915DLLBase.scd915ErrorType.INVALID_PARAMETER;
                    default:
                        return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                }
            }

            return deviceStatus;
        }

        /// <summary>
        /// Returns SUCCESS without any other action.
        /// </summary>
        private scd915DLLBase.scd915ErrorType MSRSubmitTransaction()
        {
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Timer handler that marks the signature wait as timed out. AcquireSignature attaches
        /// NoUserResponse2 instead, which sets the same flag.
        /// </summary>
        private void NoSignatureResponse(object sender, ElapsedEventArgs e)
        {
            userTimeout2 = true;
        }

        /// <summary>
        /// Turns the two characters at index and index+1 into one byte, the first as the high
        /// nibble. Digits and A to F in either case count as hex; ':' through '@' count as 0, and
        /// any other character adds nothing. Example: "A5" adds 0xA0 then 5, giving 0xA5, and "z5"
        /// gives 0x05. Two characters must exist from index.
        /// </summary>
        internal byte AsciiHexToBinary(string input, int index)
        {
            byte val = 0;
            for (int i = 0; i < 2; i++)
            {
                switch (input[index++])
                {
                    case ':':
                    case ';':
                    case '<':
                    case '=':
                    case '>':
                    case '?':
                    case '@':
                    case '0':
                        {
                            if (i == 0)
                            {
                                val = (byte)((int)val + 0);
                            }
                            else
                            {
                                val = (byte)((int)val + 0);
                            }
                            break;
                        }
                    case '1':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 1);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x01 << 4));
                            }
                            break;
                        }
                    case '2':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 2);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x02 << 4));
                            }
                            break;
                        }
                    case '3':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 3);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x03 << 4));
                            }
                            break;
                        }
                    case '4':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 4);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x04 << 4));
                            }
                            break;
                        }
                    case '5':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 5);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x05 << 4));
                            }
                            break;
                        }
                    case '6':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 6);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x06 << 4));
                            }
                            break;
                        }
                    case '7':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 7);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x07 << 4));
                            }
                            break;
                        }
                    case '8':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 8);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x08 << 4));
                            }
                            break;
                        }
                    case '9':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + 9);
                            }
                            else
                            {
                                val = (byte)((int)val + (0x09 << 4));
                            }
                            break;
                        }
                    case 'a':
                    case 'A':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + (0x0A));
                            }
                            else
                            {
                                val = (byte)((int)val + (0x0A << 4));
                            }
                            break;
                        }
                    case 'b':
                    case 'B':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + (0x0B));
                            }
                            else
                            {
                                val = (byte)((int)val + (0x0B << 4));
                            }
                            break;
                        }
                    case 'c':
                    case 'C':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + (0x0C));
                            }
                            else
                            {
                                val = (byte)((int)val + (0x0C << 4));
                            }
                            break;
                        }
                    case 'd':
                    case 'D':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + (0x0D));
                            }
                            else
                            {
                                val = (byte)((int)val + (0x0D << 4));
                            }
                            break;
                        }
                    case 'e':
                    case 'E':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + (0x0E));
                            }
                            else
                            {
                                val = (byte)((int)val + (0x0E << 4));
                            }
                            break;
                        }
                    case 'f':
                    case 'F':
                        {
                            if (i == 1)
                            {
                                val = (byte)((int)val + (0x0F));
                            }
                            else
                            {
                                val = (byte)((int)val + (0x0F << 4));
                            }
                            break;
                        }
                    default:
                        break;
                }
            }

            return val;
        }

        /// <summary>
        /// Converts a hex string two characters at a time into half as many bytes, so the input is
        /// expected to have an even length. Example: "8A02" gives 0x8A, 0x02.
        /// </summary>
        internal byte[] StrToBinary(string input)
        {
            int j = 0;
            byte[] retBA = new byte[input.Length / 2];
            for (int i = 0; i < input.Length; i += 2)
            {
                retBA[j++] = trans.AsciiHexToBinary(input, i);
            }
            return retBA;
        }

        /// <summary>
        /// Builds the gateway request from req, the config, device info and the card data left in
        /// shared state by the prompts, sends it, and turns the answer into a
        /// DeviceTransactionReply. It also sets xactReplyToClient and xactApprovedFlag. For chip
        /// entry it stores the gateway's EMV reply tags in the private EMV buffer, adding an
        /// authorisation response tag 8A when it is missing.
        /// </summary>
        internal DeviceTransactionReply SubmitTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, EMV.EncryptedDataType encryptedCardData)
        {
            trans.lastTransactionRequest = null;
            trans.extraEMVTags = string.Empty;

            decimal amount_d;
            decimal.TryParse(req.amount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount_d);

            // Only SALE and AUTH are checked again here: a sale needs a positive amount and an
            // auth a non-negative one. Early error replies are also stored in xactReplyToClient so
            // callers that forward it see the same error.
            if (req.transtype.ToUpper() == "SALE" || req.transtype.ToUpper() == "AUTH")
            {
                if ((amount_d <= 0 && (req.transtype.ToUpper() == "SALE" || req.transtype.ToUpper() == "CREDIT" || req.transtype.ToUpper() == "VOID")) ||
                (amount_d < 0 && req.transtype.ToUpper() == "AUTH"))
                {
                    return xactReplyToClient = new DeviceTransactionReply { response = "Error", responsecode = "2", description = "Invalid Amount" };
                }
            }

            if (!mbase.isInitialized)
            {
                return xactReplyToClient = new DeviceTransactionReply { response = "Error", responsecode = "2", description = "Initialization Error" };
            }

            // req is turned into a dictionary and then into a new gateway request object, which
            // the following lines complete.
            TaldeTo.Transact.ProcessTransactionRequest transRequest = (TaldeTo.Transact.ProcessTransactionRequest)NorlaZa.Converters.FromDictionaryToObject(
                NorlaZa.Converters.FromObjectToDictionary(req), new TaldeTo.Transact.ProcessTransactionRequest());

            // A request whose username equals the client ID and which names no clerk is sent with
            // clerk "ADMIN".
            if (transRequest.username == transRequest.clientid.ToString() && string.IsNullOrWhiteSpace(transRequest.clerkname))
            {
                transRequest.clerkname = "ADMIN";
            }

            // Make is fixed and model, serial and kernel come from the pad's info. The reader,
            // chip reader and PIN pad are always reported as present, and the contactless reader
            // only when contactless mode is not "none".
            transRequest.devicemake = "VeriFone";
            transRequest.devicemodel = mbase.deviceInfo.deviceModel;
            transRequest.deviceserialno = mbase.deviceInfo.SerialNumber;
            transRequest.emvkernel = mbase.deviceInfo.EMVKernelVersion;
            transRequest.readerpresent = "yes";
            transRequest.chipreaderpresent = "yes";
            transRequest.pinpadpresent = "yes";
            transRequest.contactlessreader = cfg.cfg_contactlessMode.ToLower() == "none" ? "no" : "yes";
            transRequest.cashback = cashbackAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            // Version gets a trailing "E" unless it already contains one in either case: "3"
            // becomes "3E", while "3E" or "3e" stays as it is.
            if (!transRequest.version.ToUpper().Contains("E"))
            {
                transRequest.version = transRequest.version + "E";
            }

            // The gateid of the earlier transaction is forwarded only for credit, void and force.
            if (req.transtype.ToUpper() == "CREDIT" || req.transtype.ToUpper() == "VOID" || req.transtype.ToUpper() == "FORCE")
            {
                transRequest.gateid = req.gateid;
            }

            // The gateway amount is the request amount, which the cash-back prompt has already
            // raised by the cash back: 20.00 with 40 cash back is sent as 60.00.
            transRequest.amount = amount_d.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            transRequest.postype = req.postype;

            // For FallbackMSR the first six digits choose a new emvmode. In the first range list
            // emvmode is cleared on both request and req; in the second it is set to the fallback
            // value below; otherwise it is not set here. Example: first6 "540000" falls in
            // 510000–559999 and is cleared. first6 must hold digits here, because int.Parse throws
            // on empty or other text.
            if (!string.IsNullOrEmpty(req.emvmode) && req.emvmode.Equals("FallbackMSR", System.StringComparison.InvariantCultureIgnoreCase))
            {
                int bin = int.Parse(first6);
                if (
                    new List<Tuple<int, int>>
                    {
                        new Tuple<int, int>(510000, 559999),
                        new Tuple<int, int>(222100, 272099),
                    }.Any(binRange => bin >= binRange.Item1 && bin <= binRange.Item2))
                {
                    req.emvmode = transRequest.emvmode = "";
                }
                else if (
                    new List<Tuple<int, int>>
                    {
                        new Tuple<int, int>(300000, 305999),
                        new Tuple<int, int>(309500, 309599),
                        new Tuple<int, int>(352800, 358999),
                        new Tuple<int, int>(360000, 369999),
                        new Tuple<int, int>(380000, 399999),
                        new Tuple<int, int>(601100, 601103),
                        new Tuple<int, int>(601104, 601104),
                        new Tuple<int, int>(601105, 601109),
                        new Tuple<int, int>(601120, 601149),
                        new Tuple<int, int>(601174, 601174),
                        new Tuple<int, int>(601177, 601179),
                        new Tuple<int, int>(601186, 601199),
                        new Tuple<int, int>(622126, 622925),
                        new Tuple<int, int>(624000, 626999),
                        new Tuple<int, int>(628200, 628899),
                        new Tuple<int, int>(644000, 650599),
                        new Tuple<int, int>(650600, 650600),
                        new Tuple<int, int>(650601, 650609),
                        new Tuple<int, int>(650610, 650610),
                        new Tuple<int, int>(650611, 659999),
                    }.Any(binRange => bin >= binRange.Item1 && bin <= binRange.Item2))
                {
                    req.emvmode = transRequest.emvmode = "FallbackDiscover";
                }
            }
            else
            {
                transRequest.emvmode = req.emvmode;
            }

            // Swiped and contactless modes send the stored track strings unchanged, joined in the
            // order 1, 2, 3.
            if (mglobals.posEntryMode == mglobals.swipedMode ||
                mglobals.posEntryMode == mglobals.contactlessMode ||
                mglobals.posEntryMode == mglobals.contactlessMSDMode)
            {
                transRequest.trackdata = string.Empty;

                if (mbase.track1Flag != string.Empty)
                {
                    transRequest.trackdata += mbase.track1Flag;
                }
                if (mbase.track2Flag != string.Empty)
                {
                    transRequest.trackdata += mbase.track2Flag;
                }
                if (mbase.track3Flag != string.Empty)
                {
                    transRequest.trackdata += mbase.track3Flag;
                }
            }
            else if (mglobals.posEntryMode == mglobals.manualMode)
            {
                // Keyed expiry is stored year first: characters 0–1 are sent as the year and 2–3
                // as the month. first6 is refreshed only for accounts longer than six digits.
                transRequest.cardnumber = mbase.manualEntryFlag;

                if (transRequest.cardnumber.Length > 6)
                {
                    first6 = transRequest.cardnumber.Substring(0, 6);
                }

                transRequest.expmonth = mbase.manualExpriryFalg.Substring(2, 2);
                transRequest.expyear = mbase.manualExpriryFalg.Substring(0, 2);

                if (mbase.CVVFlag != "")
                {
                    transRequest.cvv2 = mbase.CVVFlag;
                }
            }
            else if (mglobals.posEntryMode != mglobals.manualMode)
            {
                string track1 = mbase.ParseCardBytes("T1");
                track1 = track1.Replace("%", string.Empty);
                track1 = track1.Replace("?", string.Empty);
                string track2 = mbase.ParseCardBytes("T2");
                track2 = track2.Replace(";", string.Empty);
                track2 = track2.Replace("?", string.Empty);
                string track3 = mbase.ParseCardBytes("T3");
                track3 = track3.Replace("%", string.Empty);
                track3 = track3.Replace("?", string.Empty);

                transRequest.trackdata = string.Empty;

                if (track1 != string.Empty)
                {
                    transRequest.trackdata = transRequest.trackdata + "%" + track1 + "?";
                    // Track 1 sets first6 only when nothing has set it yet, skipping its first
                    // character; track 2, when longer than six characters, always overwrites it.
                    if (trans.first6 == "" && track1.Length > 7)
                    {
                        trans.first6 = track1.Substring(1, 6);
                    }
                }
                if (track2 != string.Empty)
                {
                    transRequest.trackdata = transRequest.trackdata + ";" + track2 + "?";
                    if (track2.Length > 6)
                    {
                        trans.first6 = track2.Substring(0, 6);
                    }
                }
                if (track3 != string.Empty)
                {
                    transRequest.trackdata = transRequest.trackdata + "B" + track3 + "?";
                }
            }

            // MX form-agent mode with encrypt type "0" takes the PIN from the keypad event buffer;
            // every other setup uses the extended PIN reply from MSRGetPIN73.
            transRequest.pinblockdata = dll.LIB_TYPE == "MX" && mbase.invokeFA && mbase.scd915hardwareCfg.encryptType == "0"
                ? mbase.ParsePINBytesEvent()
                : mbase.ParsePINBytes73();

            // Contactless requests send the KSN and PIN block from the EMV globals, and
            // contactless chip also sends the C31 tags; contact chip sends the C36 tags.
            if (mglobals.posEntryMode == mglobals.contactlessMode || mglobals.posEntryMode == mglobals.contactlessMSDMode)
            {
                if (mglobals.posEntryMode == mglobals.contactlessMode)
                {
                    transRequest.emvtags = emv.GetC31Tags();
                }
                transRequest.contactless = "YES";
                transRequest.ksn = mglobals.KSN;
                transRequest.pinblock = mglobals.PINBlock;
            }
            else if (mglobals.posEntryMode == mglobals.contactMode)
            {
                transRequest.emvtags = emv.GetC36TagsFromArray();
                transRequest.contactless = string.Empty;

                // An empty pinblockdata means the PIN arrived as KSN and block in the globals.
                // Otherwise the last 16 characters are the block and the earlier ones, after
                // "FFFF", become the KSN, trimmed to its last 20 characters. Example: 36
                // characters give the block from 20 to 35 and a 24-character KSN cut to 20. With
                // 16 or fewer characters the start index is set to 1.
                if (string.IsNullOrEmpty(transRequest.pinblockdata))
                {
                    //DUKPT
                    transRequest.ksn = mglobals.KSN;
                    transRequest.pinblock = mglobals.PINBlock;
                }
                else
                {
                    //MK/SK
                    int subIndex = transRequest.pinblockdata.Length - 16;
                    if (subIndex <= 0) subIndex = 1;
                    transRequest.ksn = "FFFF" + transRequest.pinblockdata.Substring(0, subIndex);
                    if (transRequest.ksn.Length > 20)
                    {
                        int subIndex2 = transRequest.ksn.Length;
                        transRequest.ksn = transRequest.ksn.Substring(subIndex2 - 20, 20);
                    }
                    transRequest.pinblock = transRequest.pinblockdata.Substring(subIndex, 16);
                    transRequest.pinblockdata = "";
                }
            }

            // Searches the stored EMV tags for a non-empty 9F1E.
            bool tag9F1EExists = false;
            for (int i = 0; i < mglobals.EMVTagArrayLength - 1; i++)
            {
                if (mglobals.EMVTagArray[i].TAGID == "9F1E" && mglobals.EMVTagArray[i].TagValue != "")
                {
                    tag9F1EExists = true;
                    break;
                }
            }

            // When no 9F1E was stored and tags are being sent, one is appended: length 08, then
            // the first eight characters of the serial, right-padded with "0", each written as its
            // character code in hex. Example: serial "123" becomes "12300000", sent as
            // 3132333030303030.
            if (!tag9F1EExists && transRequest.emvtags != "")
            {
                string serialNoForTag9F1E = (mbase.deviceInfo.SerialNumber + "00000000").Substring(0, 8);

                transRequest.emvtags += "9F1E08";
                foreach (char ch in serialNoForTag9F1E)
                {
                    transRequest.emvtags += ((int)ch).ToString("X");
                }
            }

            // Encrypted data overrides the clear card fields. Its tags are appended to both
            // extraEMVTags and the request's tags, and its track data replaces trackdata with a
            // "VSD=" prefix while card number, expiry and CVV are blanked.
            if (encryptedCardData != null)
            {
                if (encryptedCardData.Tags != null)
                {
                    if (trans.extraEMVTags == null) trans.extraEMVTags = string.Empty;
                    trans.extraEMVTags += encryptedCardData.Tags;

                    if (transRequest.emvtags == null) transRequest.emvtags = string.Empty;
                    transRequest.emvtags += encryptedCardData.Tags;
                }
                if (encryptedCardData.TrackData != null)
                {
                    transRequest.trackdata = "VSD=" + encryptedCardData.TrackData;

                    transRequest.cardnumber = "";
                    transRequest.expmonth = "";
                    transRequest.expyear = "";
                    transRequest.cvv2 = "";
                }
            }

            // Connection settings are copied from the shared state on every call, so changes there
            // apply to the next submission.
            transact.debug = mbase.debug;
            transact.transURL = mbase.transURL;
            transact.statsURL = mbase.statsURL;
            transact.UsePreconfigProxy = mbase.UsePreconfigProxy;
            transact.Proxy = mbase.Proxy;

            if (trans.cardType == scd915DLLBase.scd915CardType.GIFT)
            {
                transRequest.cardtype = "GC";
            }

            // dllversion is the module file name, "=", then the four-part assembly version.
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName aName = new System.Reflection.AssemblyName(asm.FullName);
            transRequest.dllversion = asm.ManifestModule.Name + "=" + aName.Version.ToString(4);

            // lastTransactionRequest is set before the call, so it holds the request even when no
            // reply comes back.
            lastTransactionRequest = transRequest;
            transReply = transact.ProcessTransaction(transRequest, mbase.scd915DLLCfg.messageTimeoutSeconds);
            // A null answer becomes a "Payment Timeout" error. xactReplyToClient gets the same
            // three fields in place and keeps its other fields, and xactApprovedFlag is left as it
            // was.
            if (transReply == null)
            {
                DeviceTransactionReply paymentTimeout = new DeviceTransactionReply { response = "Error", responsecode = "2", description = "Payment Timeout" };
                trans.xactReplyToClient.response = paymentTimeout.response;
                trans.xactReplyToClient.responsecode = paymentTimeout.responsecode;
                trans.xactReplyToClient.description = paymentTimeout.description;
                return paymentTimeout;
            }
                

            // Most fields come from the gateway answer, but first6 comes from this object's field,
            // set while the card was read.
            DeviceTransactionReply reply = new DeviceTransactionReply
            {
                response = transReply.response,
                responsecode = transReply.responsecode,
                description = transReply.description,
                responseurl = transReply.responseurl,
                approved = transReply.approved,
                authcode = transReply.authcode,
                cvv2reply = transReply.cvv2reply,
                avsreply = transReply.avsreply,
                gateid = transReply.gateid,
                bankid = transReply.bankid,
                corporatecardindicator = transReply.corporatecardindicator,
                invoiceno = transReply.invoiceno,
                firstname = transReply.firstname,
                lastname = transReply.lastname,
                cardtype = transReply.cardtype,
                first6 = this.first6,
                last4 = transReply.last4,
                expmonth = transReply.expmonth,
                expyear = transReply.expyear,
                processor_token = transReply.processor_token,
                approvedhsaamt = transReply.approvedhsaamt,
                approvedamt = transReply.approvedamt,
                bal = transReply.bal,
                tip = transReply.tip,
            };

            // A cash-back value in the reply is checked against a partial approval. No approved
            // amount, or a full approval, keeps the requested cash back. An approval at or below
            // the purchase part gives "0.00", and otherwise cash back is the approved amount minus
            // the purchase part. Example: 60.00 sent with 40.00 cash back and 50.00 approved gives
            // "30.00"; 15.00 approved gives "0.00".
            if (!string.IsNullOrEmpty(reply.cashback))
            {
                if (string.IsNullOrEmpty(reply.approvedamt))
                {
                    reply.cashback = transRequest.cashback;
                }
                else
                {
                    decimal.TryParse(reply.approvedamt, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal approvedamt_d);
                    decimal.TryParse(transRequest.amount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal transamount_d);
                    if (approvedamt_d == transamount_d)
                    {
                        reply.cashback = transRequest.cashback;
                    }
                    else
                    {
                        decimal.TryParse(reply.cashback, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal cashback_d);
                        if (approvedamt_d <= transamount_d - cashback_d) 
                        {
                            reply.cashback = "0.00";
                        }
                        else
                        {
                            decimal amount = transamount_d - cashback_d;
                            reply.cashback = (approvedamt_d - amount).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            // Fallback modes report "Fallback Swipe" and leave keyed unset. Otherwise posEntryMode
            // codes map to the named entry modes, with keyed "Yes" only for "01" and "Unknown" in
            // both fields for unlisted codes.
            switch (transRequest.emvmode.ToLower())
            {
                case "fallbackmsr":
                case "fallbacktech":
                    reply.entrymode = "Fallback Swipe";
                    break;
                default:
                    reply.keyed = "No";
                    switch (mglobals.posEntryMode)
                    {
                        case "01":
                            reply.entrymode = Converters.FromEnumToString(NorlaZa.EntryMode.Keyed);
                            reply.keyed = "Yes";
                            break;
                        case "02":
                            reply.entrymode = Converters.FromEnumToString(NorlaZa.EntryMode.Swiped);
                            break;
                        case "05":
                            reply.entrymode = Converters.FromEnumToString(NorlaZa.EntryMode.ChipRead);
                            break;
                        case "07":
                            reply.entrymode = Converters.FromEnumToString(NorlaZa.EntryMode.ContactlessChip);
                            break;
                        case "91":
                            reply.entrymode = Converters.FromEnumToString(NorlaZa.EntryMode.FallbackSwiped);
                            break;
                        default:
                            reply.entrymode = "Unknown";
                            reply.keyed = "Unknown";
                            break;
                    }
                    break;
            }

            // Tags that are empty, contain a line break, or are four spaces are treated as absent.
            // Otherwise the bytes are walked as tag-length-value: a byte whose low five bits are
            // all set starts a two-byte tag, and each step then skips the length byte's count plus
            // one. Example: 9F1A020840 8A023030 reads 9F1A of length 2, moves to index 5 and finds
            // 8A.
            if (transReply.emvreplytags != string.Empty && !transReply.emvreplytags.Contains("\r\n") && transReply.emvreplytags != "    ")
            {
                int i;
                bool Tag8APresent = false;
                byte[] tempByteArray = StrToBinary(transReply.emvreplytags);
                for (i = 0; i < tempByteArray.Length; i += tempByteArray[i], i++)
                {
                    if ((tempByteArray[i] & 0x1F) == 0x1F)
                    {
                        i = i + 2;
                        continue;
                    }
                    else if (tempByteArray[i] == 0x8A) //Tag8A Name
                    {
                        Tag8APresent = true;
                        break;
                    }
                    i++;
                }
                // For chip entry ("05") without tag 8A, one is appended, its value chosen from the
                // approval and then the description text in the order shown. The first match wins,
                // and an unmatched description gets the same value as a PIN description.
                if (!Tag8APresent && mglobals.posEntryMode == "05")
                {
                    if (transReply.approved == "Y")
                    {
                        transReply.emvreplytags += "8A023030";
                    }
                    else if (transReply.description.Contains("TIMEOUT") || transReply.description.Contains("TIMEDOUT") || transReply.description.Contains("TIMED OUT")
                        || transReply.description.Contains("UNABLE TO CONNECT") || transReply.description.Contains("COMMUNICATION"))
                    {
                        transReply.emvreplytags += "8A025A33";
                    }
                    else if (transReply.description.Contains("CALL"))
                    {
                        transReply.emvreplytags += "8A023031";
                    }
                    else if (transReply.description == "INVALID PIN 775")
                    {
                        transReply.emvreplytags += "8A023735";
                    }
                    else if (transReply.description.Contains("PIN"))
                    {
                        transReply.emvreplytags += "8A023035";
                    }
                    else if (transReply.description == "*GetReqStreamWrt_Unable to connect to the remote server")
                    {
                        transReply.emvreplytags += "8A025A33";
                    }
                    else
                    {
                        transReply.emvreplytags += "8A023035";
                    }
                }

                // The tags go into the private EMV buffer with their byte count, and the public
                // buffer receives the text "EMV " followed by that count, e.g. "EMV 9" for nine
                // bytes.
                mglobals.msgBufferPrivateEMV = sph.StrToBA(transReply.emvreplytags);
                mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;

                sph.msgBufferPublic = sph.StrToBA("EMV " + mglobals.bufferCountPrivateEMV.ToString());
                mglobals.bufferCountPublic = sph.msgBufferPublic.Length;
            }
            else if (mglobals.posEntryMode == "05")
            {
                if (transReply.approved == "Y")
                {
                    transReply.emvreplytags += "8A023030";
                }
                else if (transReply.description.Contains("TIMEOUT") || transReply.description.Contains("TIMEDOUT") || transReply.description.Contains("TIMED OUT")
                    || transReply.description.Contains("UNABLE TO CONNECT") || transReply.description.Contains("COMMUNICATION"))
                {
                    transReply.emvreplytags += "8A025A33";
                }
                else if (transReply.description.Contains("CALL"))
                {
                    transReply.emvreplytags += "8A023031";
                }
                else if (transReply.description == "INVALID PIN 775")
                {
                    transReply.emvreplytags += "8A023735";
                }
                else if (transReply.description.Contains("PIN"))
                {
                    transReply.emvreplytags += "8A023035";
                }
                else if (transReply.description == "*GetReqStreamWrt_Unable to connect to the remote server")
                {
                    transReply.emvreplytags += "8A025A33";
                }
                else
                {
                    transReply.emvreplytags += "8A023035";
                }

                mglobals.msgBufferPrivateEMV = sph.StrToBA(transReply.emvreplytags);
                mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;

                sph.msgBufferPublic = sph.StrToBA("EMV " + mglobals.bufferCountPrivateEMV.ToString());
                mglobals.bufferCountPublic = sph.msgBufferPublic.Length;
            }

            // The reply becomes xactReplyToClient. Approved "Y" or "B" sets the approval flag
            // true, "N" sets it false, and anything else clears it to null.
            xactReplyToClient = reply;

            if (reply.approved == "Y" || reply.approved == "B")
            {
                trans.xactApprovedFlag = true;
            }
            else if (reply.approved == "N")
            {
                trans.xactApprovedFlag = false;
            }
            else
            {
                trans.xactApprovedFlag = null;
            }

            return reply;
        }

        /// <summary>
        /// Timer handler attached by AcquireSignature. It runs on a timer thread and only sets the
        /// flag that the polling loop reads.
        /// </summary>
        private void NoUserResponse2(object sender, ElapsedEventArgs e)
        {
            userTimeout2 = true;
        }

        /// <summary>
        /// Collects a signature. It sets the capture frame for the pad model, shows the signature
        /// form and starts capture, then polls every 150 ms until the public buffer has data or the
        /// 40-second timer fires. A cancel or failure while starting clears the display or shows
        /// the timeout text and removes the EMV card. Otherwise the buffer goes to
        /// UtilityCollectSignature3BA.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType AcquireSignature()
        {
            scd915DLLBase.scd915ErrorType deviceStatus = scd915DLLBase.scd915ErrorType.SUCCESS;
            var del = new ElapsedEventHandler(NoUserResponse2);
            NoSignatureData.Enabled = false;

            trans.userTimeout2 = false;

            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            scd915DLLBase.scd915SignatureEntryField signatureEntryField = new scd915DLLBase.scd915SignatureEntryField();
            // Frame corners depend on the model number; any other model keeps the default field
            // values of the new structure.
            if (dll.MODEL_NO == "MX915")
            {
                signatureEntryField.xUpperLeft = 10;
                signatureEntryField.yUpperLeft = 150;
                signatureEntryField.xLowerRight = 470;
                signatureEntryField.yLowerRight = 270;
            }
            else if (dll.MODEL_NO == "MX925")
            {
                signatureEntryField.xUpperLeft = 105;
                signatureEntryField.yUpperLeft = 280;
                signatureEntryField.xLowerRight = 680;
                signatureEntryField.yLowerRight = 450;
            }

            deviceStatus = sH.UtilitySetSignatureFrame(signatureEntryField, true);
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            deviceStatus = mbase.DisplayForm(mbase.xactFormData.signatureForm);
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            deviceStatus = sH.UtilityGetSignature();
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                scd915DLLBase.scd915ErrorType tempStatus = deviceStatus;
                if (deviceStatus == scd915DLLBase.scd915ErrorType.USER_CANCEL)
                {
                    deviceStatus = dll.scd915DoClearDisplay();
                }
                else
                {
                    deviceStatus = dll.scd915DisplayTimeoutText();
                }
                deviceStatus = emv.RemoveCardEMV();
                return tempStatus;
            }

            // The handler is removed before it is added so repeated calls never attach it twice,
            // and it is removed again after the loop.
            NoSignatureData.Elapsed -= del;
            NoSignatureData.Elapsed += del;
            NoSignatureData.Enabled = true;
            // Polling stops as soon as any data reaches the public buffer. At 150 ms per pass, the
            // 40-second timer allows about 267 passes.
            do
            {
                System.Threading.Thread.Sleep(150);
            } while ((mglobals.bufferCountPublic == 0) && (!userTimeout2));
            NoSignatureData.Enabled = false;
            NoSignatureData.Elapsed -= del;
            if (userTimeout2)
            {
                return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
            }

            //check for cancel
            string respBuffer = sph.BAtoStr(sph.msgBufferPublic);
            // Only replies longer than eight characters are checked for the cancel prefix. On a
            // match the pad shows the timeout text and the card is removed before USER_CANCEL is
            // returned.
            if (respBuffer.Length > 8 && respBuffer.Substring(0, 8) == "S0100000")
            {
                deviceStatus = dll.scd915DisplayTimeoutText();
                deviceStatus = emv.RemoveCardEMV();
                return scd915DLLBase.scd915ErrorType.USER_CANCEL;
            }

            deviceStatus = sH.UtilityCollectSignature3BA(respBuffer);
            if (deviceStatus != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return deviceStatus;
            }

            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }
    }
}
