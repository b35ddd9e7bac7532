/*
 * Builds the command strings sent to the card terminal and runs the swipe or tap exchange. C30 and
 * U00 are byte commands written as text, with every byte as two hex digits followed by "h".
 * CmdFormat wraps each data field in a C1h tag plus a byte count. The whole body then gets a
 * header made of the command's character codes, 00h and the body length. S20 is plain text
 * instead: GetSwipeOrTap_S20 sends it through mbase and turns the two-character status of the
 * reply into a ProcessTransactionReply. All collaborators are read through the SU object given to
 * setupParms, which must run before any member that uses them.
 */
using static GalreRo.HALInterface;
using static TaldeTo.Transact;
using NorlaZa;
using System;
using System.Text;

namespace GalreRo
{
    public class Command
    {
        /// <summary>
        /// Every property below reads through x, so each of them throws a NullReferenceException
        /// until setupParms has stored it.
        /// </summary>
        private SU x;

        private msgBase mbase { get { return x.mbase; } }
        private msgGlobals mglobals { get { return x.mglobals; } }
        private serialPortHandler sph { get { return x.sph; } }
        private scd915DLLBase dll { get { return x.dll; } }
        private commonCode cC { get { return x.cC; } }

        public void setupParms(SU s) { x = s; }



        #region HEX CONVERSIONS
        /// <summary>
        /// Turns a decimal amount into hex byte text in cents. The text is parsed with the
        /// invariant culture, multiplied by 100, rounded by Convert.ToInt32, written in hex, padded
        /// to an even digit count and split into pairs. For example "12.34" gives 1234, which is
        /// hex 4D2, padded to 04D2, so the result is "04hD2h"; a blank amount gives "00h".
        /// </summary>
        internal string HexAmount(string amt)
        {
            string r = string.Empty;
            if (string.IsNullOrWhiteSpace(amt)) amt = "0";
            var value = Convert.ToInt32(Convert.ToDouble(amt, System.Globalization.CultureInfo.InvariantCulture) * 100).ToString("X2"); ;
            if ((value.Length % 2) == 1) value = "0" + value;
            string[] HexValuesSplit = null;
            Array.Resize<string>(ref HexValuesSplit, (value.Length / 2));

            for (int i = 0; i <= (value.Length) - 2; i += 2)
            {
                HexValuesSplit[i / 2] = value.Substring(i, 2);
                r += HexValuesSplit[i / 2] + "h";
            }
            return r;
        }

        /// <summary>
        /// Writes each character as its character code in two hex digits plus "h", so "C30" becomes
        /// "43h33h30h".
        /// </summary>
        internal string CmdHeaderFormat(string cmd)
        {
            string r = string.Empty;
            for (int i = 0; i < cmd.Length; i++)
            {
                r += Convert.ToInt16(Convert.ToChar(cmd.Substring(i, 1))).ToString("X2") + "h";
            }
            return r;
        }

        /// <summary>
        /// Writes the two-digit year, month and day as decimal digits, each followed by "h", so the
        /// digits go out as packed decimal bytes rather than being converted to hex.
        /// </summary>
        private string GetDate()
        {
            return (DateTime.Now.Year.ToString("D4").Substring(2, 2) + "h") +
                  (DateTime.Now.Month.ToString("D2") + "h") +
                  (DateTime.Now.Day.ToString("D2") + "h");
        }

        /// <summary>
        /// Same layout as GetDate for the hour on a 24-hour clock, the minute and the second.
        /// </summary>
        private string GetTime()
        {
            return (DateTime.Now.Hour.ToString("D2") + "h") +
                  (DateTime.Now.Minute.ToString("D2") + "h") +
                  (DateTime.Now.Second.ToString("D2") + "h");
        }

        /// <summary>
        /// Field order in the body is timeout, a 00h byte, date, time, 00h, 31h, the two bytes for
        /// tag 9C, amount, other amount, then the transaction type byte.
        /// </summary>
        internal string CreateC30Message(scd915DLLBase.scd915EMVInitialize initCMD)
        {

            string s = string.Empty;

            s = string.Empty;
            // timeOut is appended as text with "h", so CmdFormat counts it as one byte only when
            // timeOut holds exactly two hex digits.
            s += CmdFormat(initCMD.timeOut + "h");
            s += CmdFormat("00h");
            s += CmdFormat(GetDate());
            s += CmdFormat(GetTime());
            s += CmdFormat("00h");
            s += CmdFormat("31h");
            s += CmdFormat("08h40h"); //Data for Tag 9C
            s += CmdFormat(HexAmount(initCMD.xactAmount));
            s += CmdFormat(HexAmount(initCMD.xactAmountOther));

            // Only the exact, case-sensitive value "SALE" selects 00h; any other value, including
            // null, is sent as the refund code.
            if (initCMD.ctlessTransType == "SALE")
            {
                s += CmdFormat("00h");
            }
            else
            {
                s += CmdFormat("20h"); //Refund
            }

            // The length byte counts the body bytes, because removing every "h" leaves two hex
            // digits per byte. A 20-byte body gives "14h", and the header bytes themselves are not
            // counted.
            return CmdHeaderFormat("C30") + "00h" + ((s.Replace("h", string.Empty).Length) / 2).ToString("X2") + "h" + s;
        }

        /// <summary>
        /// Wraps one field as C1h, a byte count and the data. A one-character value is padded to
        /// "0?h" and a two-character value gets its "h". The count is the text length divided by
        /// three, since each byte takes three characters, so "08h40h" becomes "C1h02h08h40h". An
        /// empty value, or any exception, yields an empty string, which drops the field from the
        /// body.
        /// </summary>
        internal string CmdFormat(string textval)
        {
            // base on data length return structure
            if (textval.Length == 1)
            {
                textval = "0" + textval + "h";
            }
            if (textval.Length == 2)
            {
                textval = textval + "h";
            }
            try
            {
                if (textval.Length > 0)
                {
                    //convert from hex to int
                    string sLen1 = "C1h";
                    Int16 textLength;
                    textLength = Convert.ToInt16(textval.Length / 3);
                    return sLen1 + textLength.ToString("X2") + "h" + textval;
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        #endregion

        #region s20 Command
        /// <summary>
        /// Builds a plain-text S20 request: a three-digit field, which is 000 here since the value
        /// starts at zero and is never raised. When the amount is at most 999999.99, a field
        /// separator marker and the amount with two decimals follow. "12.5" gives
        /// "S20000&lt;FS&gt;12.50", an unparseable amount counts as 0 and gives
        /// "S20000&lt;FS&gt;0.00", and a larger amount drops the amount part.
        /// </summary>
        private string CreateS20Message(DeviceTransactionRequest req)
        {
            Int32 TRXApprovedDecline = 0;
            string TRXAmount = string.Empty;
            var amt = 0.0;
            if (!double.TryParse(req.amount, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out amt)) amt = 0.0;
            if (amt <= 999999.99)
            {
                TRXAmount = ("<FS>" + amt.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                TRXAmount = "";
            }
            if (TRXApprovedDecline > 120)
            {
                TRXApprovedDecline = 120;
            }
            return "S20" + TRXApprovedDecline.ToString("000").Substring(0, 3) + TRXAmount;     //s20, t=0, d=0
            
        }
        #endregion

        #region abort command
        /// <summary>
        /// Same five bytes as CreateAbortMessage except for the last one.
        /// </summary>
        private string CreateAbortToFallbackMessage()
        {
            return "53h30h30h32h31h";
        }

        // 53(x5300)					S
        // 30(x3030)					ASCII number 0
        // 30(x3030)					ASCII number 0
        // 32(x3032)					ASCII number 2
        // 30(x3030)					ASCII number 0
        private string CreateAbortMessage()
        {
            //eClearDataAppABORTCommand
            return "53h30h30h32h30h";
        }
        #endregion

        #region remove card command
        internal string CreateRemoveMessage()
        {
            //eClearDataAppTransactionCompleteCommand
            return "49h30h32h30h"; // s I 0 2 00
        }
        #endregion


        #region EMV Command U00
        /// <summary>
        /// The body carries the transaction type byte, 00h only for the exact value "SALE", then
        /// the amount and the other amount, each wrapped by CmdFormat; the header is built as in
        /// CreateC30Message.
        /// </summary>
        private string CreateU00Message(scd915DLLBase.scd915EMVInitialize initCMD)
        {
            string s = string.Empty;

            s = string.Empty;
            if (initCMD.ctlessTransType == "SALE")
            {
                s += CmdFormat("00h");
            }
            else
            {
                s += CmdFormat("20h"); //Refund
            }
            s += CmdFormat(HexAmount(initCMD.xactAmount));
            s += CmdFormat(HexAmount(initCMD.xactAmountOther));
            // I1 <cmd length> <Trans Type>  <Amt><Other Amt>

            return CmdHeaderFormat("U00") + "00h" + ((s.Replace("h", string.Empty).Length) / 2).ToString("X2") + "h" + s;
        }
        #endregion

        #region Swipe/Tap
        /// <summary>
        /// send s20 < 120 sec (not the message) and check for return values
        /// </summary>
        internal ProcessTransactionReply GetSwipeOrTap_S20(DeviceTransactionRequest req, out byte[] buf)
        {
            // Every failure path below sets response "Error" with code "2"; only status 00 yields
            // "Success" with code "0".
            var processTransactionReply = new ProcessTransactionReply();
            buf = null;

            var s20Message = CreateS20Message(req);

            // Sends S20 through mbase and receives the reply bytes in buf. A NO_USER_INPUT result
            // is reported as a message failure before buf is looked at.
            var commandResponse = mbase.SendAndWaitForCardData(s20Message, String.Empty, out buf);

            if (commandResponse == scd915DLLBase.scd915ErrorType.NO_USER_INPUT)
            {
                processTransactionReply.response = "Error";
                processTransactionReply.responsecode = "2";
                processTransactionReply.description = "Message Failure";
                dll.scd915DisplayMessage("ERROR", "MESSAGE FAILURE");
                return processTransactionReply;
            }

            // With no reply bytes, the shared cancelled flag decides between a cancel and a
            // timeout. A cancel is passed on through the cancel callback, and a timeout resets the
            // transaction and shows the timeout text.
            if (buf == null)
            {
                if (mbase.cancelled)
                {
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "Transaction Cancelled";
                    mbase.scd915AppTransactionSendCancelCallback();
                    return processTransactionReply;
                }
                else
                {
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "Message Timeout";
                    dll.scd915TransactionReset();
                    dll.scd915DisplayTimeoutText();
                    return processTransactionReply;
                }
            }

            var responseData = Encoding.ASCII.GetString(buf);
            var Status = string.Empty;
            if (responseData == null)
            {
                if (mbase.cancelled)
                {
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "Transaction cancelled";
                    mbase.scd915AppTransactionSendCancelCallback();
                    return processTransactionReply;
                }
            }
            else
            {
                // Status is the first two ASCII characters of the reply. A reply shorter than two
                // characters leaves it empty, which falls to the default Message Failure case.
                if (responseData.Length >= 2)
                {
                    Status = responseData.Substring(0, 2);
                }
                if (Status == null) Status = string.Empty;
            }

            // Each error status also puts a matching message on the terminal display; status 00
            // shows nothing here.
            switch (Status)
            {
                case "00": // SUCCESS SWIPE/TAP
                    processTransactionReply.response = "Success";
                    processTransactionReply.responsecode = "0";
                    processTransactionReply.description = scd915DLLBase.scd915ErrorType.SWIPE_TAP_SUCCESS.ToString();
                    break;
                case "01": // UNSUCCESSFUL
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "Unsuccessful";
                    dll.scd915DisplayMessage("ERROR", "UNSUCCESSFUL");
                    break;
                case "02": // TIMEOUT
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "User Timeout";
                    dll.scd915DisplayMessage("ERROR", "TIMEOUT");
                    break;
                case "03": // CANCEL
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "User Cancelled";
                    dll.scd915DisplayMessage("ERROR", "USER CANCELLED");
                    break;
                case "90":
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "Reader not found";
                    dll.scd915DisplayMessage("ERROR", "READER NOT FOUND");
                    break;
                default:
                    processTransactionReply.response = "Error";
                    processTransactionReply.responsecode = "2";
                    processTransactionReply.description = "Message Failure";
                    dll.scd915DisplayMessage("ERROR", "MESSAGE FAILURE");
                    break;
            }
            return processTransactionReply;
        }
        #endregion

    }
}
