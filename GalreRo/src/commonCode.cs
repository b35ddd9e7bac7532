/*
 * Shared end-of-transaction logic for the terminal. It shows the approved, declined or error
 * screen, decides whether a signature is required, captures and uploads it, and reports the final
 * reply through the message layer's callback. doEndOfTransaction drives the flow and calls
 * getSignature. getSignature sets the signature frame and form, then polls the buffer count in
 * mglobals every 150 ms, bounded by a 40-second timer whose Elapsed handler sets userTimeout2.
 * Collaborators are read through the SU object passed to setupParms, so that call must come first.
 */
using System;
using System.Text;
using static GalreRo.HALInterface;
using NorlaZa;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading;
using System.Timers;

namespace GalreRo
{
    public class commonCode
    {

        private SU x;

        /// <summary>
        /// Bounds each signature wait. getSignature attaches NoUserResponse2 only while waiting and
        /// detaches it afterwards, so userTimeout2 is set only by a timeout during that wait.
        /// </summary>
        private System.Timers.Timer NoSignatureData = new System.Timers.Timer(40000);    // 40 seconds
        /// <summary>
        /// Written from the timer's thread and read by the polling loops in getSignature; each call
        /// resets it to false before waiting.
        /// </summary>
        private bool userTimeout2 = false;

        internal NorlaZa.DeviceDataLists dataLists;

        public commonCode()
        {
        }
        public void setDataLists(DeviceDataLists deviceDataLists)
        {
            dataLists = deviceDataLists;
        }

        #region logging
        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed from builds
        /// without DEBUG, so their arguments are not even evaluated there.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogHeader(string message)
        {
            mbase.scd915AppShowDataCallback(message);
        }

        [Conditional("DEBUG")]
        public void Log(string message,
                          [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
                          [System.Runtime.CompilerServices.CallerFilePath] string filePath = "",
                          [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            // Logs only when the message layer's debug flag is on. The file path is cut after its
            // last backslash, and a path without one is kept whole because LastIndexOf returns -1.
            // The time uses a 12-hour clock with no AM/PM marker.
            if (mbase.debug)
            {
                int index = filePath.LastIndexOf(@"\");
                filePath = filePath.Substring(index + 1);

                string displayit = DateTime.Now.ToString("hh:mm:ss") + " ";

                mbase.scd915AppShowDataCallback(displayit + "FILE: " + filePath + " METHOD: " + memberName + "() LINE: " + lineNumber + " MSG: " + message);
            }
        }
        #endregion

        #region properties
        private msgGlobals mglobals { get { return x.mglobals; } }
        private transaction trans { get { return x.transact; } }
        private serialPortHandler sph { get { return x.sph; } }
        private msgBase mbase { get { return x.mbase; } }
        private scd915DLLBase dll { get { return x.dll; } }
        private EMV emv { get { return x.emv; } }
        private signatureHandler sH { get { return x.sH; } }
        #endregion

        public void setupParms(SU s) { x = s; }

        private void NoUserResponse2(Object sender, ElapsedEventArgs e)
        {
            userTimeout2 = true;
        }

        #region Shared Client/Server functions

        #region display

        /// <summary>
        /// tell the user that the transaction is approved
        /// </summary>
        private void displayTransactionApproved()
        {
            dll.scd915DisplayApproved();
        }

        /// <summary>
        /// tell the user that the transaction is declined
        /// </summary>
        private void displayTransactionDecline()
        {
            dll.scd915DisplayDeclined();
        }

        /// <summary>
        /// tell the user that the transaction is error
        /// </summary>
        private void displayTransactionError(string str)
        {
            // Attach error code to displayText
            dll.scd915DisplayErrorText(str);
        }

        #endregion

        /// <summary>
        /// Returns SUCCESS only when UtilityCollectSignature3BA succeeds on the terminal's reply;
        /// any earlier failing step returns that step's error instead.
        /// </summary>
        private scd915DLLBase.scd915ErrorType getSignature()
        {
            scd915DLLBase.scd915ErrorType retVal = scd915DLLBase.scd915ErrorType.SUCCESS;

            System.Timers.ElapsedEventHandler del = new System.Timers.ElapsedEventHandler(NoUserResponse2);

            // Starts from a stopped timer and cleared flags, so a timeout from a previous call
            // cannot end this wait early.
            NoSignatureData.Enabled = false;
            userTimeout2 = false;
            mglobals.SwipeTapManualSent = false;

            // Get signature
            if (retVal != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return retVal;
            }
            var SignatureFrame = new scd915DLLBase.scd915SignatureEntryField();
            // The frame coordinates depend on the terminal model; any other model sends the frame
            // as constructed, with no coordinates set here.
            if (dll.MODEL_NO == "MX915")
            {
                SignatureFrame.xUpperLeft = 10;
                SignatureFrame.yUpperLeft = 150;
                SignatureFrame.xLowerRight = 470;
                SignatureFrame.yLowerRight = 270;
            }
            else if (dll.MODEL_NO == "MX925")
            {
                SignatureFrame.xUpperLeft = 105;
                SignatureFrame.yUpperLeft = 280;
                SignatureFrame.xLowerRight = 680;
                SignatureFrame.yLowerRight = 450;
            }

            retVal = sH.UtilitySetSignatureFrame(SignatureFrame, true);
            if (retVal != scd915DLLBase.scd915ErrorType.SUCCESS) return retVal;

            retVal = mbase.DisplayForm(mbase.xactFormData.signatureForm);
            if (retVal != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return retVal;
            }

            retVal = sH.UtilityGetSignature();
            if (retVal != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                // The original error is kept because the display and card-removal calls overwrite
                // retVal. A cancel clears the display, any other error shows the timeout text, and
                // the card is removed in both cases.
                var retTemp = retVal;
                if (retVal == scd915DLLBase.scd915ErrorType.USER_CANCEL)
                {
                    retVal = dll.scd915DoClearDisplay();
                }
                else
                {
                    retVal = dll.scd915DisplayTimeoutText();
                }
                retVal = emv.RemoveCardEMV();
                return retTemp;
            }

            // The swipe/tap/manual flag is cleared during the wait and restored once it ends,
            // whether data came or the timer fired.
            var SwipeTapManualSent = false;
            SwipeTapManualSent = mglobals.SwipeTapManualSent;
            mglobals.SwipeTapManualSent = false;
            // The handler is attached and the 40-second countdown started only here, after the
            // signature screen is up. Polling then runs every 150 ms until the shared buffer count
            // becomes nonzero or the timer sets userTimeout2.
            NoSignatureData.Elapsed += del;
            NoSignatureData.Enabled = true;

            do
            {
                Thread.Sleep(150);
            } while (mglobals.bufferCountPublic == 0 && userTimeout2 == false);
            mglobals.SwipeTapManualSent = SwipeTapManualSent;
            NoSignatureData.Enabled = false;
            NoSignatureData.Elapsed -= del;

            if (userTimeout2)
            {
                return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
            }

            // A reply longer than eight characters that starts with S0100000 is treated as the
            // user cancelling: the timeout text is shown, the card is removed and USER_CANCEL is
            // returned.
            string badrho = sph.BAtoStr(sph.msgBufferPublic);
            if (badrho.Length > 8 && badrho.Substring(0, 8) == "S0100000")
            {
                retVal = dll.scd915DisplayTimeoutText();
                retVal = emv.RemoveCardEMV();
                return scd915DLLBase.scd915ErrorType.USER_CANCEL;
            }
            // Other "S01" replies are skipped. The loop clears the count and waits for the next
            // message until one does not start with "S01". This inner wait is limited by the same
            // 40-second timer.
            if (badrho.Substring(0, 3) == "S01")
            {
                // Re-enabling the stopped timer starts a fresh 40-second interval for this inner
                // wait.
                NoSignatureData.Elapsed += del;
                NoSignatureData.Enabled = true;
                do
                {
                    // The count is cleared before each wait, so only a message that arrives after
                    // that point ends the wait.
                    mglobals.bufferCountPublic = 0;
                    badrho = string.Empty;
                    do
                    {
                        Thread.Sleep(150);
                    } while (mglobals.bufferCountPublic == 0 && userTimeout2 == false);
                    if (userTimeout2) break;
                    badrho = Encoding.UTF8.GetString(sph.msgBufferPublic);
                } while (badrho.Substring(0, 3) == "S01");
                NoSignatureData.Enabled = false;
                NoSignatureData.Elapsed -= del;
                if (userTimeout2)
                {
                    return scd915DLLBase.scd915ErrorType.NO_USER_INPUT;
                }
            }
            // The reply that ended the waits is passed to UtilityCollectSignature3BA, and its
            // result becomes the return value.
            retVal = sH.UtilityCollectSignature3BA(badrho);

            if (retVal != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                return retVal;
            }
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>
        /// Each character of the amount, left-padded with zeros to at least six characters, is
        /// written as its two-digit hex character code. For example "125" becomes "000125" and then
        /// "303030313235".
        /// </summary>
        internal scd915DLLBase.scd915ErrorType UpdateAmount(string amount)
        {
            var decimalindex = amount.IndexOf(".");
            if (decimalindex >= 0)
            {
                amount.Remove(decimalindex, 1);
            }
            amount = amount.PadLeft(6, '0');
            string amountS = "";
            byte x;
            for (int i = 0; i < amount.Length; i++)
            {
                x = (byte)amount[i];
                amountS += x.ToString("X2");
            }
            var y = amountS.Length.ToString();
            var amount9F02 = "";
            for (int i = 0; i < amount.Length; i++)
            {
                x = (byte)amount[i];
                amount9F02 += x.ToString("X2");

            }
            amountS = "9F02" + amount9F02 + amountS;



            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }
        #endregion

        /// <summary>
        /// Order matters here. The result screen is shown first and the signature decision follows.
        /// A contact card is removed before any signature is requested, and only then is the
        /// signature captured, uploaded and the reply passed to the client callback. The returned
        /// value is the incoming result unless a signature was attempted, in which case it is that
        /// attempt's result.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType doEndOfTransaction(
            NorlaZa.InternalDeviceTransactionConfig cfg,
            NorlaZa.DeviceTransactionRequest req,
            NorlaZa.DeviceTransactionReply reply,
            scd915DLLBase.scd915ErrorType result,
            string CVMResults,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback)

        {
            bool signatureApproved = false;
            bool signatureCaptured = false;

            // Display Transaction Approved or Declined
            string SignStr = reply.response.ToUpper();

            // The approved screen needs both the client reply and this reply to be SUCCESS. An
            // ERROR client reply shows its description with any "*GetReqStreamWrt_" prefix cut
            // off. Everything else, including a SUCCESS client reply paired with a non-success
            // reply, shows declined.
            if (trans.xactReplyToClient.response.ToUpper() == "SUCCESS" && SignStr == "SUCCESS")
            {
                displayTransactionApproved();
            }
            else if (trans.xactReplyToClient.response.ToUpper() == "ERROR")
            {
                displayTransactionError(trans.xactReplyToClient.description.StartsWith("*GetReqStreamWrt_") ? trans.xactReplyToClient.description.Substring("*GetReqStreamWrt_".Length) : trans.xactReplyToClient.description);
            }
            else
            {
                displayTransactionDecline();
            }

            // If approved, determine whether or not to get signature
            if ((SignStr == "SUCCESS") && (result == scd915DLLBase.scd915ErrorType.SUCCESS))
            {
                string approvalAmount = reply.approvedamt;
                // decimal.Parse uses the current culture and throws on null or bad text; a zero or
                // unparseable approved amount falls back to the requested amount.
                try
                {
                    if (decimal.Parse(approvalAmount) == 0) approvalAmount = req.amount;
                }
                catch
                {
                    approvalAmount = req.amount;
                }
                // Without CVM results, PIN debit and the listed gift-style transaction types never
                // require a signature. Other types require one when the approved amount reaches
                // the swipe receipt threshold.
                if (CVMResults == string.Empty)
                {        //tran3030(Pin/Debit) or no Tags 9F34 and 9F10
                    if (reply.pindebit.ToLower() == "yes")
                    {
                        signatureCaptured = false;
                    }
                    else
                    {
                        if ((req.transtype.ToUpper() == "ACTIVATE") ||
                            (req.transtype.ToUpper() == "ADD") ||
                            (req.transtype.ToUpper() == "REDEEM") ||
                            (req.transtype.ToUpper() == "REPLACE") ||
                            (req.transtype.ToUpper() == "BALANCE"))
                        {
                            signatureCaptured = false;
                        }
                        else
                        {
                            try
                            {
                                var amount = 0m;
                                // TryParse leaves 0 on failure, so an unreadable threshold becomes
                                // 0 and any non-negative amount, such as 5.00, requires a
                                // signature. With a threshold of 20.00, an amount of 25.00
                                // requires one and 15.00 does not.
                                decimal.TryParse(approvalAmount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount);
                                var receiptThreshold = 0m;
                                decimal.TryParse(cfg.cfg_swipeReceiptThreshold, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out receiptThreshold);
                                signatureCaptured = (amount >= receiptThreshold);
                            }
                            catch
                            {
                                signatureCaptured = true;
                            }
                        }
                    }
                }
                else if (CVMResults != string.Empty && CVMResults.Length > 2)
                {
                    if (mglobals.posEntryMode == mglobals.contactMode ||
                        mglobals.posEntryMode == mglobals.contactlessMode)
                    {
                        var cvmcode = byte.Parse(CVMResults.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        // Clearing the top two bits keeps only the method code. For "5E0300" the
                        // byte 0x5E becomes 0x1E, so a signature is required, while "1F0302" gives
                        // 0x1F and goes to the no-CVM threshold test.
                        cvmcode = (byte)(cvmcode & ~0xC0);
                        // 0x3 is signature
                        // 0x5 is confirmation code verified
                        // 0x1E is signature
                        switch (cvmcode)
                        {
                            case 0x03:
                            case 0x05:
                            case 0x1E:
                                signatureCaptured = true;
                                break;
                            case 0x1F: //no CVM - based on signature threshold
                                double Approved = 0, Threshold = 0;
                                double.TryParse(approvalAmount, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out Approved);
                                double.TryParse(cfg.cfg_NOCVM_SignatureThreshold, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out Threshold);
                                signatureCaptured = (Approved >= Threshold);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // A contact card is removed here, before any signature prompt, whatever the outcome.
            if (mglobals.posEntryMode == mglobals.contactMode)
            {
                emv.RemoveCardEMV();
            }

            // A signature is requested only when all of these hold: the library type is MX, a
            // signature is required, the config enables it as "yes" or "1", and the transaction
            // type is not one of the excluded ones.
            if ((dll.LIB_TYPE == "MX") && signatureCaptured)
            { // MX
                if ((cfg.cfg_signature.ToLower() == "yes") || (cfg.cfg_signature == "1"))
                {
                    if ((req.transtype.ToUpper() != "CREDIT") &&
                            (req.transtype.ToUpper() != "VOID") &&
                            (req.transtype.ToUpper() != "ACTIVATE") &&
                            (req.transtype.ToUpper() != "ADD") &&
                            (req.transtype.ToUpper() != "REDEEM") &&
                            (req.transtype.ToUpper() != "REPLACE") &&
                            (req.transtype.ToUpper() != "BALANCE"))
                    {
                        // Set before the attempt and cleared if capture or upload fails, so it
                        // ends true only when the signature was both captured and sent.
                        signatureApproved = true;

                        if (statusCallback != null) statusCallback("Request Signature");
                        result = getSignature();
                        if (result != scd915DLLBase.scd915ErrorType.SUCCESS)
                        {
                            SignStr = "ERROR";
                            signatureApproved = false;
                        }
                        else
                        {
                            // Short pause between capture and upload; the gate id defaults to 0
                            // when it does not parse.
                            Task.Delay(250).Wait();

                            int iGate; int.TryParse(trans.transReply.gateid, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out iGate);
                            result = sH.UtilitySendSignature(mbase.transURL, req.username, req.password, req.siteid,
                                                                        iGate, mbase.UsePreconfigProxy, mbase.Proxy);
                            if (result != scd915DLLBase.scd915ErrorType.SUCCESS)
                            {
                                SignStr = "ERROR";
                                signatureApproved = false;
                            }
                        }
                    }
                }
            }

            // Captured means the signature was captured and sent. Needed means a signature
            // was needed but not sent. NotNeeded means none was needed.
            if (signatureApproved)
            {
                trans.xactReplyToClient.signaturestatus = NorlaZa.Converters.FromEnumToString(NorlaZa.SignatureStatus.Captured);
            }
            else if (signatureCaptured)
            {
                trans.xactReplyToClient.signaturestatus = NorlaZa.Converters.FromEnumToString(NorlaZa.SignatureStatus.Needed);
            }
            else
            {
                trans.xactReplyToClient.signaturestatus = NorlaZa.Converters.FromEnumToString(NorlaZa.SignatureStatus.NotNeeded);
            }
            mbase.scd915AppTransactionReplyCallback(trans.xactReplyToClient);
            return result;

        }
    }
}
