/*
 * Drives one card payment on an attached terminal through a Commands channel. It sets up the
 * device (transaction type, allowed payments, line-item display) and receives device responses
 * through the callback registered in the constructor. It posts authorization requests on
 * background tasks and turns gateway replies into the client Reply. Per-transaction data lives in
 * a TransactionState, held in _transactionState and also passed to several handlers; End drops it
 * and the device subscription, so members that use them fail afterwards. Completion is signalled
 * by setting Done and calling Continue, or is handed to signature or surcharge prompts, while
 * LogCallback masks card and PIN data before logging.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using IngenicoCommands;

using TaldeTo.Devices;
using static TaldeTo.Transact;
using NorlaZa;

namespace IngenicoHALInterface.Transactions
{
    internal partial class Transaction
    {
        /// <summary>
        /// These collections are static, so every Transaction instance shares them rather than
        /// keeping its own copy.
        /// </summary>
        internal static List<string> _debitAID;
        internal static List<string> _dualAID;
        internal static Dictionary<string, string> _RIDsBrand;

        /// <summary>
        /// ASCII control characters: start of text, end of text, group separator and file
        /// separator.
        /// </summary>
        const string STX = "\x02";
        const string ETX = "\x03";
        const string GS = "\x1D";
        const string FS = "\x1C";

        /// <summary>
        /// Static lock object, so a single instance is shared by all Transaction objects in the
        /// process.
        /// </summary>
        private static object logSyncObj = new Object();

        /// <summary>
        /// Holds the per-transaction data that the handlers in this class read and write. End sets
        /// it to null, so any member that dereferences it afterwards, including IsPosting and
        /// HasPosted, throws NullReferenceException.
        /// </summary>
        private TransactionState _transactionState;

        /// <summary>
        /// Device command channel. The constructor subscribes to its responses, and End clears that
        /// subscription before dropping the reference.
        /// </summary>
        private Commands _commands;
        private Action<DeviceTransactionReply> _clientTransactionCallback;
        private Action<string> _clientStatusCallback;
        /// <summary>
        /// Receives each formatted, masked log line built by LogCallback.
        /// </summary>
        internal Action<string> _clientLogCallback;

        /// <summary>
        /// PostMSR sets this true when an authorization request starts. SendAuthorizationResponse
        /// or SendEMVAuthorizationResponse sets it back to false once the result reaches the
        /// device.
        /// </summary>
        internal bool IsPosting
        {
            get
            {
                return _transactionState.IsPosting;
            }
        }

        /// <summary>
        /// The authorization response handlers set this true after passing the result to the
        /// device. DispositionMsg reads it to word a chip decline that follows an online approval.
        /// </summary>
        internal bool HasPosted
        {
            get
            {
                return _transactionState.HasPosted;
            }
        }

        /// <summary>
        /// TipConfig structure containing pre-defined tip options handled by the device
        /// </summary>
        private TipConfig _tipConfig =
           new TipConfig
           {
               ISCTipAmountLabels = new string[] { "10%", "15%", "18%", "20%" },
               ISCTipAmounts = new decimal[] { 0.10m, 0.15m, 0.18m, 0.20m },
               ISCAddlTipAmountLabels = new string[] { "5%", "10%", "15%", "20%" },
               ISCAddlTipAmounts = new decimal[] { 0.05m, 0.10m, 0.15m, 0.20m },
               IPPTipAmountLabels = new string[] { "15%", "18%", "20%" },
               IPPTipAmounts = new decimal[] { 0.15m, 0.18m, 0.20m },
               IPPAddlTipAmountLabels = new string[] { "10%", "15%", "20%" },
               IPPAddlTipAmounts = new decimal[] { 0.10m, 0.15m, 0.20m }
           };

        /// <summary>
        /// Wires the command channel and seeds a fresh TransactionState with the connection
        /// settings; nothing is sent to the device here.
        /// </summary>
        internal Transaction(Commands commands, bool isDebug, string statsURL, string transURL,
                           bool usePreconfiguredWebProxy, IWebProxy webProxy, Action<string> clientLogCallback)
        {
            // initialize our device communication object
            _commands = commands;
            // The explicit Action type selects the four-parameter ResponseCallback overload rather
            // than the object-state one, so device responses raised by _commands are routed into
            // this instance.
            _commands.ClientCallback = new Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>(ResponseCallback);
            _clientLogCallback = clientLogCallback;

            // A new state object per Transaction, so the debug flag, URLs and proxy settings come
            // only from these arguments.
            _transactionState = new TransactionState();
            _transactionState.IsDebug = isDebug;
            _transactionState.StatsURL = statsURL;
            _transactionState.TransURL = transURL;
            _transactionState.UsePreconfiguredWebProxy = usePreconfiguredWebProxy;
            _transactionState.WebProxy = webProxy;
        }

        #region Public Interface

        /// <summary>
        /// User cancel transaction.
        /// </summary>
        public void Cancel()
        {
            // if we are in the tip processing steps continue with a no-tip option
            _transactionState.TipContinue();

            // TipContinue runs first so a pending tip step is released with no tip. Cancelled is
            // set before HardReset, so anything reacting to the reset can already read it as true.
            _transactionState.Cancelled = true;
            _commands.HardReset();
        }

        /// <summary>
        /// Cleanup in such instance where the process call may be called multiple times: We call close to release COM object
        /// </summary>
        public void End()
        {
            // Close runs before the reference is dropped. After End the instance cannot be reused,
            // because _transactionState and _commands are both null.
            _transactionState.Close();
            _transactionState = null;

            // remove this subscription so that next request doesn't do double work
            _commands.ClientCallback = null;
            _commands = null;
        }

        #endregion

        #region Transaction Processing

        /// <summary>
        /// Builds up to five summary lines (amount before tips, tip, additional tip, optional
        /// dashed rule, total) and writes them to consecutive device variables. The width and count
        /// settings are chosen from the reported Device characteristic.
        /// </summary>
        private void DisplayLineItems()
        {
            const int CTLS_LINE_ITEMS_LABEL = 111;               // Contactless Line Items Label
            const int APPROVED_LINE_ITEMS_LABEL = 112;           // Approved Line Items Label
            int itemLabel = 0;
            int lineItemCount = 0;
            int lineItemLength = 0;
            int lineItemDisplayChars = 0;

            // The device model name picks the starting label id, line count, field width and
            // visible width below; unlisted models fall to the default layout.
            string product = _commands.GetCaracteristics()["Device"];

            switch (product)
            {
                case "iCM122":
                    // This specific terminal doesn't support Line Items...
                    return;

                // For each model, itemLabel is the first variable id written and lineItemCount
                // decides whether a dashed rule fits (more than 4). lineItemLength is the full
                // field width, and lineItemDisplayChars is the width the text is right-aligned
                // within.
                case "iSC250":
                    itemLabel = CTLS_LINE_ITEMS_LABEL;
                    lineItemCount = 5;
                    lineItemLength = 37;
                    lineItemDisplayChars = 25;
                    break;

                case "iSC350":
                    itemLabel = APPROVED_LINE_ITEMS_LABEL;
                    lineItemCount = 9;
                    lineItemLength = 47;
                    lineItemDisplayChars = 25;
                    break;

                case "iSC480":
                    itemLabel = APPROVED_LINE_ITEMS_LABEL;
                    lineItemCount = 9;
                    lineItemLength = 51;
                    lineItemDisplayChars = 25;
                    break;

                case "iPP310":
                    itemLabel = CTLS_LINE_ITEMS_LABEL;
                    lineItemCount = 4;
                    lineItemLength = 17;
                    lineItemDisplayChars = 17;
                    break;

                case "iPP320":
                    itemLabel = CTLS_LINE_ITEMS_LABEL;
                    lineItemCount = 4;
                    lineItemLength = 19;
                    lineItemDisplayChars = 19;
                    break;

                case "iPP350":
                    itemLabel = CTLS_LINE_ITEMS_LABEL;
                    lineItemCount = 4;
                    lineItemLength = 29;
                    lineItemDisplayChars = 25;
                    break;

                default:
                    itemLabel = CTLS_LINE_ITEMS_LABEL;
                    lineItemCount = 4;
                    lineItemLength = 20;
                    lineItemDisplayChars = 20;
                    break;
            }

            // Half the unused width becomes extra left padding that centers the block. Example for
            // iSC250: (37 - 25) / 2 = 6; for iPP310 and iPP320 it is 0.
            int widthToCenter = (lineItemLength - lineItemDisplayChars) / 2;
            // At most five slots are ever filled (amount, tip, additional tip, rule, total), so
            // 9-line models still get 5 and 4-line models get 4.
            string[] lineItems = new string[lineItemCount > 4 ? 5 : 4];

            // i indexes the last filled slot and each further line uses ++i, so unfilled slots
            // stay null and later end the write loop.
            var i = 0;

            // The 17- and 19-character displays use a format without thousands separators and a
            // shorter additional-tip label. The 25-character and default widths group thousands.
            switch (lineItemDisplayChars)
            {
                case 17:
                case 19:
                    // Title-cases the transaction type and shows the amount with both tips
                    // removed. Example: type SALE, Amount 12.50, Tip 2.00 and no additional tip
                    // give "Sale: $   10.50", with the amount right-aligned in 8 characters.
                    lineItems[i] = $"{_transactionState.TransactionType[0]}{_transactionState.TransactionType.Substring(1).ToLower()}: ${(_transactionState.Amount - _transactionState.Tip - _transactionState.AdditionalTip),8:###0.00}";
                    // Left-pads to lineItemDisplayChars plus the centering width. On iPP310,
                    // "Sale: $   10.50" is 15 characters, so 17 - 15 + 0 = 2 spaces bring it to
                    // exactly 17.
                    lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];

                    // The tip, additional tip, rule and total lines appear only when there is a
                    // tip. With no tip the device gets the single amount line.
                    if (_transactionState.Tip > 0.00m)
                    {
                        lineItems[++i] = $"{"Tip"}: ${(_transactionState.Tip),8:###0.00}";
                        lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                        // This check sits inside the tip branch, so an additional tip is only
                        // shown alongside a regular tip.
                        if (_transactionState.AdditionalTip > 0.00m)
                        {
                            // The 7-wide amount keeps the longer label within width: "Adl Tip: $"
                            // is 10 characters, plus 7 gives 17, which fits iPP310 with no
                            // padding.
                            lineItems[++i] = $"{"Adl Tip"}: ${(_transactionState.AdditionalTip),7:###0.00}";
                            lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                        }

                        if (lineItemCount > 4)
                        {
                            // The dashed rule is added only on models with more than 4 lines,
                            // which is why those models need the fifth slot.
                            lineItems[++i] = $"   --------";
                            lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                        }

                        // Total shows the full Amount, which includes both tips, because the first
                        // line subtracted them.
                        lineItems[++i] = $"{"Total"}: ${(_transactionState.Amount),8:###0.00}";
                        lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                    }

                    break;

                default:
                    // The 25-character layout covers iSC250, iSC350, iSC480 and iPP350.
                    if (lineItemDisplayChars == 25)
                    {
                        // Example on iSC350: "Sale: $   10.50" is 15 characters, and the padding
                        // is 25 - 15 + (47 - 25) / 2 = 10 + 11 = 21 spaces, giving a 36-character
                        // line.
                        lineItems[i] = $"{_transactionState.TransactionType[0]}{_transactionState.TransactionType.Substring(1).ToLower()}: ${(_transactionState.Amount - _transactionState.Tip - _transactionState.AdditionalTip),8:#,##0.00}";
                        lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];

                        if (_transactionState.Tip > 0.00m)
                        {
                            lineItems[++i] = $"{"Tip"}: ${(_transactionState.Tip),8:#,##0.00}";
                            lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                            if (_transactionState.AdditionalTip > 0.00m)
                            {
                                // "Additional Tip: $" is 17 characters plus an 8-wide amount, so
                                // the line exactly fills 25 characters before centering.
                                lineItems[++i] = $"{"Additional Tip"}: ${(_transactionState.AdditionalTip),8:#,##0.00}";
                                lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                            }

                            if (lineItemCount > 4)
                            {
                                lineItems[++i] = $"   --------";
                                lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                            }

                            lineItems[++i] = $"{"Total"}: ${(_transactionState.Amount),8:#,##0.00}";
                            lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                        }
                    }
                    else
                    {
                        // The default layout for unlisted models is 20 characters with no
                        // centering offset. "Addl. Tip: $" plus the 8-wide amount is exactly 20.
                        lineItems[i] = $"{_transactionState.TransactionType[0]}{_transactionState.TransactionType.Substring(1).ToLower()}: ${(_transactionState.Amount - _transactionState.Tip - _transactionState.AdditionalTip),8:#,##0.00}";
                        lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];

                        if (_transactionState.Tip > 0.00m)
                        {
                            lineItems[++i] = $"{"Tip"}: ${(_transactionState.Tip),8:#,##0.00}";
                            lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                            if (_transactionState.AdditionalTip > 0.00m)
                            {
                                lineItems[++i] = $"{"Addl. Tip"}: ${(_transactionState.AdditionalTip),8:#,##0.00}";
                                lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                            }

                            if (lineItemCount > 4)
                            {
                                lineItems[++i] = $"   --------";
                                lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                            }

                            lineItems[++i] = $"{"Total"}: ${(_transactionState.Amount),8:#,##0.00}";
                            lineItems[i] = new string(' ', lineItemDisplayChars - lineItems[i].Length + widthToCenter) + lineItems[i];
                        }
                    }

                    break;
            }

            // Writes lines in order to variable ids itemLabel, itemLabel + 1 and so on, and stops
            // at the first null slot. Example: a tip with no additional tip on iSC480 writes ids
            // 112 to 115 (amount, tip, rule, total).
            foreach (string lineItem in lineItems)
            {
                if (String.IsNullOrEmpty(lineItem))
                {
                    break;
                }

                _commands.SetVariable(itemLabel++, lineItem);
            }
        }

        /// <summary>
        /// Maps the transaction type to the device's two-character code: 01 for sale-like and value
        /// operations, 02 for VOID and 03 for CREDIT. Any other type, such as REDEEM or REPLACE,
        /// sends no command.
        /// </summary>
        private void SetTransactionType()
        {
            switch (_transactionState.TransactionType)
            {
                case "AUTH":
                case "SALE":
                case "ACTIVATE":
                case "DEACTIVATE":
                case "BALANCE":
                    _commands.SetTransactionType("01");
                    break;

                case "VOID":
                    _commands.SetTransactionType("02");
                    break;

                case "CREDIT":
                    _commands.SetTransactionType("03");
                    break;

                case "ADD":
                case "LOAD":
                case "FORCE":
                    _commands.SetTransactionType("01");
                    break;
            }
        }

        /// <summary>
        /// Converts five configuration strings into the device's allowed-payments mask. When
        /// exactly one type is enabled, it also sends that single type to the device.
        /// </summary>
        private void SetPaymentType(string creditPayment, string debitPayment,
                    string giftPayment, string foodStampsPayment, string ebtPayment)
        {
            bool debitSet = false;
            bool creditSet = false;
            bool giftFSsetSet = false;
            bool ebtSet = false;
            bool foodStampsSet = false;
            int paymentTypes = 0;

            // Debit, credit, food stamps and gift count as enabled when the value is "yes" in any
            // case or exactly "1". Any other text, such as "no" or "0", leaves them disabled.
            if (debitPayment.Equals("yes", StringComparison.InvariantCultureIgnoreCase) ||
                debitPayment.Equals("1")
               )
            {
                debitSet = true;
                paymentTypes += 1;
            }

            if (creditPayment.Equals("yes", StringComparison.InvariantCultureIgnoreCase) ||
                creditPayment.Equals("1")
               )
            {
                creditSet = true;
                paymentTypes += 1;
            }

            // EBT uses the opposite test: every value other than "none" in any case enables it.
            if (!ebtPayment.Equals("none", StringComparison.InvariantCultureIgnoreCase))
            {
                ebtSet = true;
                paymentTypes += 1;
            }

            if (foodStampsPayment.Equals("yes", StringComparison.InvariantCultureIgnoreCase) ||
                foodStampsPayment.Equals("1")
               )
            {
                foodStampsSet = true;
                paymentTypes += 1;
            }

            if (giftPayment.Equals("yes", StringComparison.InvariantCultureIgnoreCase) ||
                giftPayment.Equals("1")
               )
            {
                giftFSsetSet = true;
                paymentTypes += 1;
            }

            // The slots are fixed positions in a 16-entry mask: 0 debit, 1 credit, 2 EBT, 3 food
            // stamps, 7 gift. Every other slot stays false.
            bool[] paymentsAllowed = new bool[16];
            paymentsAllowed[0] = debitSet;
            paymentsAllowed[1] = creditSet;
            paymentsAllowed[2] = ebtSet;
            paymentsAllowed[3] = foodStampsSet;
            paymentsAllowed[7] = giftFSsetSet;
            _commands.SetAllowedPayments(paymentsAllowed);

            // if there is only one payment type allowed we need to set the
            // value on the terminal device so it handles correctly
            if (paymentTypes == 1)
            {
                // paymentTypes counts exactly the flags that are set, so exactly one of these
                // branches runs. The letters match the PaymentType codes checked in
                // SendAuthorizationResponse: A debit, C EBT, D food stamps, H gift, and B for
                // credit.
                if (debitSet)
                {
                    _commands.SetPaymentType('A', null);
                }

                if (creditSet)
                {
                    _commands.SetPaymentType('B', null);
                }

                if (ebtSet)
                {
                    _commands.SetPaymentType('C', null);
                }

                if (foodStampsSet)
                {
                    _commands.SetPaymentType('D', null);
                }

                if (giftFSsetSet)
                {
                    _commands.SetPaymentType('H', null);
                }
            }
        }

        /// <summary>
        /// The delegate unpacks the input parameters and sends them to the one true callback handler.
        /// </summary>
        /// <param name="state"></param>
        private void ResponseCallback(object state)
        {
            // state must be an object[] holding a CommandId, the parameter list, the tag list and
            // the device-bound flag, in that order; any other shape throws InvalidCastException or
            // IndexOutOfRangeException. The single object parameter lets this run where a
            // one-argument state delegate is required.
            object[] parms = (object[])state;
            ResponseCallback((CommandId)parms[0], (List<KeyValuePair<string, string>>)parms[1],
                    (List<Tag>)parms[2], (bool)parms[3]);
        }

        /// <summary>
        /// Decides whether a GetVariable message refers to variable 000413. It reads the request id
        /// key for device-bound messages and the response id key otherwise. First throws
        /// InvalidOperationException when that key is missing, so only GetVariable parameter lists
        /// may be passed.
        /// </summary>
        private bool VariableIsServiceCode(List<KeyValuePair<string, string>> parameters, bool isDeviceBound)
        {
            if (isDeviceBound)
            {
                if (parameters.First(x => x.Key.Equals("GetVariableREQVariableId")).Value.Equals("000413"))
                {
                    // is the variable data the EMV service code?
                    return true;
                }
            }
            else
            {
                if (parameters.First(x => x.Key.Equals("GetVariableRESVariableId")).Value.Equals("000413"))
                {
                    // is the variable data the EMV service code?
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Polls the device status every 2 seconds until the token is cancelled. Cancellation is
        /// checked only after each sleep, so Status runs at least once and stopping can take up to
        /// 2 seconds.
        /// </summary>
        private void TransactionStatus(Commands commands, CancellationToken ct)
        {
            do
            {
                commands.Status();
                Thread.Sleep(2000);
            } while (!ct.IsCancellationRequested);
        }

        /// <summary>
        /// parms must be an object[] whose first two elements are strings: the application
        /// selection option and the language option, in that order.
        /// </summary>
        private void SendEMVStatusCommand(object parms)
        {
            string applicationSelectionOption = (string)((object[])parms)[0];
            string chooseLanguageOption = (string)((object[])parms)[1];
            _commands.EMVStatus(applicationSelectionOption, chooseLanguageOption);
        }

        /// <summary>
        /// Watches for a chip card being swiped while the transaction is not yet known to be EMV.
        /// It polls the magstripe service code and, when it marks a chip card, records the swipe,
        /// shows a prompt and resets the device.
        /// </summary>
        private void CheckForEMVSwipe(TransactionState transactionState, Commands commands, CancellationToken ct)
        {
            // Waits half a second before the first check; the loop then re-checks every 500 ms.
            Thread.Sleep(500);
            do
            {
                // Exits once the transaction is known to be EMV. A null IsEMV means undecided and
                // keeps the loop polling.
                if (transactionState.IsEMV != null)
                {
                    if (transactionState.IsEMV.Value)
                    {
                        break;
                    }
                }

                // Checks run only while fewer than 3 bad reads have occurred and the application
                // was neither missing nor blocked. These checks read the instance's
                // _transactionState and _commands, not the transactionState and commands
                // arguments.
                if (_transactionState.CardBadReadCount < 3 && !_transactionState.ApplicationNotFound && !_transactionState.ApplicationBlocked)
                {
                    if (_transactionState.Configuration.cfg_emvEnabled.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                        _transactionState.Configuration.cfg_emvEnabled.Equals("1")
                       )
                    {
                        // Element 2 of the GetVariable result is cast to Parameter, and its Value
                        // is taken as the service code. A result with fewer than three elements or
                        // of another type throws.
                        string serviceCode = ((Parameter)_commands.GetVariable(VariableId.Service_Code)[2]).Value;
                        // Under the magnetic stripe service code convention, a leading 2 or 6
                        // marks a chip card; blank values are skipped. Example: "201" triggers the
                        // chip prompt, "101" does not.
                        if (!string.IsNullOrWhiteSpace(serviceCode) && (serviceCode[0] == '2' || serviceCode[0] == '6'))
                        {
                            // Both flags are set before HardReset, so they are already true for
                            // any code that reacts to the reset.
                            _transactionState.EMVCardSwiped = true;
                            _transactionState.EMVCardSwipedMsg = true;

                            _commands.FormEntryRequest("MSG.K3Z", "PROMPTLINE1", "306");
                            Thread.Sleep(2000);
                            _commands.HardReset();
                        }
                    }
                }

                // The loop does not exit after a reset. It keeps polling every 500 ms, so the
                // prompt and reset can repeat while the service code still marks a chip card and
                // the token is not cancelled.
                Thread.Sleep(500);

            } while (!ct.IsCancellationRequested);
        }

        /// <summary>
        /// Log parameters coming from TaldeTo private libraries. Replace appropriate token values in the xml.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="parameters"></param>
        public void LogCallback(CommandId c, List<KeyValuePair<string, string>> parameters, List<Tag> tags, bool isDeviceBound)
        {
            // Builds one log line: a local timestamp in fixed invariant format, an arrow for
            // direction (==> toward the device, <== from it), the command name, then each
            // key=value pair with sensitive values masked.
            DateTime now = DateTime.Now;
            StringBuilder buffer = new StringBuilder(
                String.Format("<I=?? '?'> {0} {1} {2}:", now.ToString(@"<yyyy-MM-dd HH:mm:ss.fff>",
                     CultureInfo.InvariantCulture), isDeviceBound ? "==>" : "<==", c.ToString())
                 );

            bool isGetVariableValueResponse = false;
            // isGetVariableValueResponse carries state from one pair to the next, so masking of
            // variable data depends on the order of the list.
            string token = null;
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                switch (kvp.Key)
                {
                    case "57":      // track 2 data
                    case "5A":      // PAN
                    case "99":      // TRAN PIN
                    case "FF1D":    // Roaming Membership ID
                    case "FF1F":    // Track 1 Data
                    case "FF21":    // Track 2 Data
                        // Card and PIN values are replaced by asterisks of the same length, so a
                        // 4-character value logs as "****".
                        token = new string('*', kvp.Value.Length);
                        break;

                    case "GetVariableRESVariableId":
                        // we are using this flag to mask out the service code because it is usually returned
                        // on MSR based processing when IsEMVEnabled flag is set
                        if (kvp.Value.Equals("000401") || kvp.Value.Equals("000810"))
                        {
                            // set the flag so the next entry is recognized and tranlated to *******
                            // this handles the service code of the magstripe - should be in here for
                            // other devices that might return what the pinpad does
                            isGetVariableValueResponse = true;
                        }
                        // The variable id itself is always logged as is; only the data pair that
                        // follows it is masked. This relies on the id pair coming before its data
                        // pair.
                        token = kvp.Value;
                        break;

                    case "GetVariableRESVariableData":
                        if (isGetVariableValueResponse)
                        {
                            // The flag is cleared after one use, so only the data value right
                            // after a flagged id is masked.
                            isGetVariableValueResponse = false;
                            token = new string('*', kvp.Value.Length);
                        }
                        else
                        {
                            token = kvp.Value;
                        }
                        break;

                    case "AuthorizationREQMagSwipeInfo":
                    case "AuthorizationREQPINLength":
                    case "AuthorizationREQPINEncriptedBlock":
                    case "AuthorizationREQPINKeySetIdentifier":
                    case "AuthorizationREQPINDeviceId":
                    case "AuthorizationREQPINEncriptionCounter":
                        // Checked first because Length cannot be read on null; a null token then
                        // prints as an empty value.
                        if (kvp.Value == null)
                        {
                            token = null;
                            break;
                        }
                        token = new string('*', kvp.Value.Length);
                        break;

                    // SendData holds percent-encoded XML, where %3c is <, %3e is > and %2f is /.
                    // The text between a matching open and close tag is replaced by asterisks of
                    // equal length, and the tags themselves stay visible.
                    case "SendData":
                        int startIndex = -1;
                        int endIndex = -1;
                        token = kvp.Value;
                        if (c == CommandId.AuthorizationResult)
                        {
                            // Example: "%3ctrackdata%3eABC%3c%2ftrackdata%3e" becomes
                            // "%3ctrackdata%3e***%3c%2ftrackdata%3e". Only the first occurrence of
                            // each tag is masked, and nothing is masked if either tag is missing.
                            if ((startIndex = kvp.Value.IndexOf("%3ctrackdata%3e")) > -1)
                            {
                                startIndex += "%3ctrackdata%3e".Length;
                                if ((endIndex = kvp.Value.IndexOf("%3c%2ftrackdata%3e")) > -1)
                                {
                                    token = kvp.Value.Substring(0, startIndex) + new string('*', endIndex - startIndex) + kvp.Value.Substring(endIndex);
                                }
                            }

                            // The pinblock and ksn searches run on token rather than kvp.Value, so
                            // each mask is layered on the earlier ones. Masking keeps lengths
                            // unchanged, so the later index searches still line up.
                            if ((startIndex = token.IndexOf("%3cpinblock%3e")) > -1)
                            {
                                startIndex += "%3cpinblock%3e".Length;
                                if ((endIndex = token.IndexOf("%3c%2fpinblock%3e")) > -1)
                                {
                                    token = token.Substring(0, startIndex) + new string('*', endIndex - startIndex) + token.Substring(endIndex);
                                }
                            }

                            if ((startIndex = token.IndexOf("%3cksn%3e")) > -1)
                            {
                                startIndex += "%3cksn%3e".Length;
                                if ((endIndex = token.IndexOf("%3c%2fksn%3e")) > -1)
                                {
                                    token = token.Substring(0, startIndex) + new string('*', endIndex - startIndex) + token.Substring(endIndex);
                                }
                            }
                        }
                        else if (c == CommandId.EMVAuthorizationResult)
                        {
                            // For EMV authorization results only the emvtags element is masked.
                            if ((startIndex = kvp.Value.IndexOf("%3cemvtags%3e")) > -1)
                            {
                                startIndex += "%3cemvtags%3e".Length;
                                if ((endIndex = kvp.Value.IndexOf("%3c%2femvtags%3e")) > -1)
                                {
                                    token = kvp.Value.Substring(0, startIndex) + new string('*', endIndex - startIndex) + kvp.Value.Substring(endIndex);
                                }
                            }
                        }
                        break;

                    // EMVTags pairs are left out of the log entirely; continue skips the Append
                    // below.
                    case "EMVTags":
                        continue;

                    default:
                        token = kvp.Value;
                        break;
                }
                // Each pair is appended as two spaces and then key=value.
                buffer.Append(String.Format("  {0}={1}", kvp.Key, token));
            }
            _clientLogCallback.Invoke(buffer.ToString());
        }

        public void LogCallbackState(CommandId c, TransactionState _transactionState, bool isDeviceBound, string inOut)
        {
        }

        #endregion Transaction Processing

        #region Delegate Handlers

        /// <summary>
        /// Send the authorization request to the network and store that result
        /// </summary>
        public void PostMSR(TransactionState transactionState)
        {
            // this call blocks but we need to a response quickly. Raise a flag so we don't
            // allow the transaction to be tampered with
            transactionState.IsPosting = true;

            // The task state is an object[] of the transaction state and its PostMSRData, passed
            // to Posting.PostAuthorizationRequest. Because the task is started on its own
            // long-running thread, PostMSR returns before the network call finishes.
            object[] state = new object[] { transactionState, transactionState.PostMSRData };
            Task<object> task = new Task<object>(Posting.PostAuthorizationRequest, state, TaskCreationOptions.LongRunning);
            // The continuation is attached before Start, so it follows the request. Its state
            // carries the device response callback and SendAuthorizationResponse, where IsPosting
            // is cleared and HasPosted is set.
            task.ContinueWith(Posting.PostAuthorizationResult, new object[] { new Action<CommandId, List<KeyValuePair<string, string>>,
                         List<Tag>, bool>(ResponseCallback), new Action<TransactionState,
                         List<KeyValuePair<string, string>>, List<KeyValuePair<string, string>>>(SendAuthorizationResponse) });
            task.Start();
        }

        /// <summary>
        /// Looks up IIAS values for the card's first six digits and folds them into the gateway
        /// request, possibly replacing the transaction Amount.
        /// </summary>
        public void IIASProcess(TransactionState transactionState)
        {
            // Does nothing when no IIAS callback is set on the instance state.
            if (_transactionState.IIASCallback != null)
            {
                // The PAN is preferred, with the equivalent track data as fallback. The chosen
                // value needs at least six characters, because Substring(0, 6) throws
                // ArgumentOutOfRangeException otherwise; a null or empty value skips the lookup.
                string panTrack = String.IsNullOrEmpty(transactionState.Pan) ? transactionState.EquivalentTrackData : transactionState.Pan;
                if (!String.IsNullOrEmpty(panTrack))
                {
                    Dictionary<string, string> iiasResults = transactionState.IIASCallback(panTrack.Substring(0, 6));
                    if (iiasResults != null && iiasResults.Count > 0)
                    {
                        string amount = "";
                        string health4SAmt = "";

                        // Keys are matched case-insensitively by upper-casing, but entries are
                        // stored under their original spelling. AMTHEALTH4S goes into
                        // industry_specifics and is also kept as a fallback amount, AMOUNT is only
                        // kept, SALESTAX sets salestax, and any other key goes into
                        // industry_specifics.
                        foreach (KeyValuePair<string, string> kvp in iiasResults)
                        {
                            if (kvp.Key.ToUpper() == "AMTHEALTH4S")
                            {
                                health4SAmt = kvp.Value;
                                _transactionState.GatewayRequest.industry_specifics.Add(kvp.Key, kvp.Value);
                            }
                            else if (kvp.Key.ToUpper() == "AMOUNT")
                            {
                                amount = kvp.Value;
                            }
                            else if (kvp.Key.ToUpper() == "SALESTAX")
                            {
                                _transactionState.GatewayRequest.salestax = kvp.Value;
                            }
                            else
                            {
                                _transactionState.GatewayRequest.industry_specifics.Add(kvp.Key, kvp.Value);
                            }
                        }

                        // AMOUNT takes precedence over AMTHEALTH4S. Example: AMOUNT " 25.00" with
                        // AmtHealth4S "10.00" sets Amount to 25.00. decimal.Parse uses the current
                        // culture and throws FormatException on text it cannot read.
                        if (amount != "")
                        {
                            _transactionState.Amount = decimal.Parse(amount.Trim());
                        }
                        else if (health4SAmt != "")
                        {
                            _transactionState.Amount = decimal.Parse(health4SAmt.Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the caller should carry on at once. Returns false when the flow waits
        /// on the surcharge confirmation prompt or the transaction has already ended with an error
        /// reply.
        /// </summary>
        public bool SurchargeProcess(TransactionState transactionState)
        {
            bool proceed = true;
            // A positive Surcharge was obtained earlier, so only the confirmation is shown;
            // otherwise the gateway is asked for it. In both branches nothing happens unless
            // DoSurcharge is set, and then the method returns true.
            if (_transactionState.Surcharge > 0.00m)
            {
                // We already have our surcharge - just show it to the cust...
                if (_transactionState.DoSurcharge)
                {
                    // IsConfirmingSurcharge is set before the prompt is sent, so it is already
                    // true when the form reply comes back.
                    _transactionState.IsConfirmingSurcharge = true;
                    FormElementType[] formEntryPrompt =
                    {
                        FormElementType.TextField
                    };

                    string[] fieldTypes =
                    {
                        "PROMPTLINE1"
                    };

                    // F2 with the invariant culture always shows two decimals with a period, so a
                    // surcharge of 0.5 reads "Surcharge Amount OK? $0.50".
                    string[] fieldValues =
                    {
                        $"Surcharge Amount OK? ${_transactionState.Surcharge.ToString("F2", CultureInfo.InvariantCulture)}"
                    };

                    string[] formEntryPromptSpecialResponses = new string[0];
                    string[] formEntryPromptSpecialResponsesValues = new string[0];

                    // The form has one text field, PROMPTLINE1, carrying the message; the two
                    // empty arrays send no special responses.
                    _commands.FormEntryRequest("amtv.k3z", formEntryPrompt, fieldTypes, fieldValues,
                                               formEntryPromptSpecialResponses, formEntryPromptSpecialResponsesValues);

                    // since we are calling using the response, drop through and exit
                    proceed = false;
                }
            }
            else
            {
                // Need to call the API - don't worry about CB, we've already validated that...
                if (_transactionState.DoSurcharge)
                {
                    // Call gateway to get amount and surcharge details, which may fail for several reasons...
                    GetSurchargeReply surchargeReply = Posting.GetSurcharge(_transactionState);
                    // Any response code other than 0, 1 or 2 falls to default, which changes
                    // nothing and returns true.
                    switch (surchargeReply.responsecode)
                    {
                        case "0":
                            // Verify format of returned data - just 'amount' and 'surcharge' fields - from our code to provide proper info...
                            if (decimal.TryParse(surchargeReply.amount, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal responseAmount))
                            {
                                _transactionState.Amount = responseAmount;
                                _transactionState.GatewayRequest.amount = responseAmount.ToString("F2", CultureInfo.InvariantCulture);

                                if (decimal.TryParse(surchargeReply.surcharge, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal responseSurcharge))
                                {
                                    _transactionState.Surcharge = responseSurcharge;
                                    _transactionState.GatewayRequest.surcharge = responseSurcharge.ToString("F2", CultureInfo.InvariantCulture);
                                    _transactionState.SurchargeMessage = surchargeReply.surcharge_message;

                                    _transactionState.IsConfirmingSurcharge = true;
                                    FormElementType[] formEntryPrompt =
                                    {
                               FormElementType.TextField
                                };

                                    string[] fieldTypes =
                                    {
                               "PROMPTLINE1"
                                };

                                    // Unlike the earlier prompt, this message uses default decimal
                                    // formatting in the current culture, so the surcharge keeps
                                    // its parsed scale: "0.3" shows as 0.3 and "0.30" as 0.30.
                                    string[] fieldValues =
                                    {
                               $"Surcharge OK? ${_transactionState.Surcharge}"
                                };

                                    string[] formEntryPromptSpecialResponses = new string[0];
                                    string[] formEntryPromptSpecialResponsesValues = new string[0];

                                    _commands.FormEntryRequest("amtv.k3z", formEntryPrompt,
                                                       fieldTypes, fieldValues, formEntryPromptSpecialResponses, formEntryPromptSpecialResponsesValues);

                                    // since we are calling using the response, drop through and exit
                                    proceed = false;
                                }
                                else
                                {
                                    // An unreadable surcharge ends the transaction. Done plus
                                    // Continue return an Error reply with code 2 and no signature
                                    // needed.
                                    _transactionState.Reply.response = "Error";
                                    _transactionState.Reply.responsecode = "2";
                                    _transactionState.Reply.description = "Returned 'Surcharge' is NOT a valid decimal number.";
                                    _transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                                    _transactionState.Done = true;
                                    _transactionState.Continue();
                                }
                            }
                            else
                            {
                                _transactionState.Reply.response = "Error";
                                _transactionState.Reply.responsecode = "2";
                                _transactionState.Reply.description = "Returned 'amount' is NOT a valid decimal number.";
                                _transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                                _transactionState.Done = true;
                                _transactionState.Continue();
                            }

                            // Reached after both a successful prompt and a parse failure, so
                            // response code 0 always returns false.
                            proceed = false;
                            break;

                        case "1":           // Can't, or won't, provide surcharge - need to relay this info to our invoker...
                            // Surcharge is left unchanged. The gateway message is kept and later
                            // appended to Reply.surcharge by the authorization response handlers.
                            _transactionState.SurchargeMessage = surchargeReply.surcharge_message; // Info msg, just proceed
                            proceed = true;
                            break;

                        case "2":           // API Call Error
                            // Same error shape as a parse failure, but the description is the
                            // gateway's own.
                            _transactionState.Reply.response = "Error";
                            _transactionState.Reply.responsecode = "2";
                            _transactionState.Reply.description = surchargeReply.description;
                            _transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                            _transactionState.Done = true;
                            _transactionState.Continue();

                            proceed = false;
                            break;

                        default:
                            break;
                    }
                }
            }

            return proceed;
        }


        /// <summary>
        /// Sends the amount as invariant F2 text (12.5 becomes "12.50"), then asks for EMV tag
        /// 9F02, the Amount, Authorised. The parameter shadows the _transactionState field, so the
        /// argument's amount is the one sent.
        /// </summary>
        public void ResumeFromStepH(TransactionState _transactionState)
        {

            _commands.Amount(_transactionState.Amount.ToString("F2", CultureInfo.InvariantCulture));
            _commands.GetTagData("9F02", "R");
        }

        /// <summary>
        /// Response to the authorization request from the network is sent back to the device
        /// </summary>
        /// <param name="transactionState">state of the transaction being processed</param>
        /// <param name="request">the result of the post transaction sent from TOM</param>
        /// <param name="response">the tags of the transaction response sent from TOM</param>
        public void SendAuthorizationResponse(TransactionState transactionState,
                List<KeyValuePair<string, string>> request, List<KeyValuePair<string, string>> response)
        {
            // send the result to tom
            _commands.AuthorizationResponse(transactionState.DispositionOnline, transactionState.DispositionText, request, response);
            // The posting flags change only after the device call returns.
            transactionState.HasPosted = true;
            transactionState.IsPosting = false;

            // we now build out our standard response
            transactionState.Reply.response = transactionState.GatewayReply.response;
            transactionState.Reply.responsecode = transactionState.GatewayReply.responsecode;
            // The description puts the gateway text and the disposition summary on separate lines.
            // For an approved swipe, the second line is "Approved (MSR)". DispositionMsg needs
            // IsEMV to be set.
            transactionState.Reply.description = transactionState.GatewayReply.description + "\r\n" + DispositionMsg(transactionState);
            transactionState.Reply.responseurl = transactionState.GatewayReply.responseurl;
            transactionState.Reply.approved = transactionState.GatewayReply.approved;
            transactionState.Reply.authcode = transactionState.GatewayReply.authcode;
            transactionState.Reply.cvv2reply = transactionState.GatewayReply.cvv2reply;
            transactionState.Reply.avsreply = transactionState.GatewayReply.avsreply;
            transactionState.Reply.gateid = transactionState.GatewayReply.gateid;
            transactionState.Reply.bankid = transactionState.GatewayReply.bankid;
            transactionState.Reply.corporatecardindicator = transactionState.GatewayReply.corporatecardindicator;
            transactionState.Reply.invoiceno = transactionState.GatewayReply.invoiceno;
            transactionState.Reply.firstname = transactionState.GatewayReply.firstname;
            transactionState.Reply.lastname = transactionState.GatewayReply.lastname;
            transactionState.Reply.cardtype = transactionState.GatewayReply.cardtype;
            // first6 is taken from Pan, which must hold at least six characters here or Substring
            // throws. The EMV handler takes it from EquivalentTrackData instead.
            transactionState.Reply.first6 = transactionState.Pan.Substring(0, 6);
            transactionState.Reply.last4 = transactionState.GatewayReply.last4;
            transactionState.Reply.expmonth = transactionState.GatewayReply.expmonth;
            transactionState.Reply.expyear = transactionState.GatewayReply.expyear;
            transactionState.Reply.processor_token = transactionState.GatewayReply.processor_token;
            transactionState.Reply.approvedhsaamt = transactionState.GatewayReply.approvedhsaamt;
            // Amounts are F2 with the invariant culture. tip is the sum of both tips, so 2.00 +
            // 1.00 gives "3.00". surcharge is the F2 value, three spaces and the gateway message,
            // for example "0.35   " followed by that message.
            transactionState.Reply.approvedamt = transactionState.ApprovedAmount.ToString("F2", CultureInfo.InvariantCulture);
            transactionState.Reply.cashback = transactionState.ApprovedCashback.ToString("F2", CultureInfo.InvariantCulture);
            transactionState.Reply.tip = (transactionState.Tip + transactionState.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture);
            transactionState.Reply.surcharge = transactionState.Surcharge.ToString("F2", CultureInfo.InvariantCulture) + "   " + transactionState.SurchargeMessage;
            transactionState.Reply.bal = transactionState.GatewayReply.bal;

            // figure out the entry mode tag
            switch (transactionState.AccountDataSource)
            {
                case "H":
                case "D":
                case "B":
                    transactionState.Reply.entrymode =
                        Converters.FromEnumToString(EntryMode.Swiped);
                    transactionState.Reply.keyed = "No";
                    break;

                case "h":
                case "d":
                case "b":
                    transactionState.Reply.entrymode =
                        Converters.FromEnumToString(EntryMode.ContactlessMSR);
                    transactionState.Reply.keyed = "No";
                    break;

                case "R":       // Manual Entry
                case "X":
                case "T":
                case "A":       // Virtual Terminal
                    if (!transactionState.KeyedEntry)
                    {
                        transactionState.Reply.entrymode =
                            Converters.FromEnumToString(EntryMode.ContactlessMSR);
                        transactionState.Reply.keyed = "No";
                    }
                    else
                    {
                        transactionState.Reply.entrymode =
                            Converters.FromEnumToString(EntryMode.Keyed);
                        transactionState.Reply.keyed = "Yes";
                    }
                    break;
            }

            // pin debit when the payment type is debit
            transactionState.Reply.pindebit = transactionState.PaymentType.Equals("A") ? "Yes" : "No";

            // set to partial because we don't want to print until customer completes sig
            transactionState.Reply.receiptstatus = Converters.FromEnumToString(ReceiptStatus.Needed);

            // From here the method either finishes the transaction with Done and Continue, or asks
            // the device for a signature. The choice depends on payment type, result and device.
            if (transactionState.PaymentType.Equals("H"))  // gift card
            {
                // if the message wasn't a success, is a return, is a void
                // is an activate, add, redeem, replace or balance, not PIN Debit
                // not debit or credit then we know we don't need signature
                if (!transactionState.Reply.response.Equals("SUCCESS",
                     StringComparison.InvariantCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("CREDIT", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("VOID", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("ACTIVATE", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("ADD", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("REDEEM", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("REPLACE", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("BALANCE", StringComparison.CurrentCultureIgnoreCase) ||
                         transactionState.TransactionType.Equals("LOAD", StringComparison.CurrentCultureIgnoreCase)
                 )
                {
                    // gift card
                    transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                    transactionState.Done = true;
                    transactionState.Continue();
                }
                else
                {
                    // Done is not set here, so the transaction stays open while the device
                    // collects a signature.
                    _commands.SignatureRequest();
                }
            }
            // if the payment type is EBT or food stamps then exit
            else if ((transactionState.PaymentType.Equals("C") || transactionState.PaymentType.Equals("D")))
            {
                // EBT (C) and food stamps (D) never need a signature and finish immediately.
                transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                transactionState.Done = true;
                transactionState.Continue();
            }
            else
            {
                _commands.GetCaracteristics();

                // there are a few conditions where we bail before checking for signature:
                // - IPP - requires PIN
                // - IUP/ICM - customer CANNOT operate them
                // - IC is turned off in the configuration
                // - pin debit, swiped read, mag stripe fallback
                // - if got this far and the transaction wasn't successful
                if (transactionState.IsIPP || transactionState.IsIUP || transactionState.IsICM ||
                        transactionState.Configuration.cfg_signature.Equals("No", StringComparison.InvariantCultureIgnoreCase) ||
                         transactionState.Configuration.cfg_signature.Equals("0") ||
                         !transactionState.Reply.response.Equals("SUCCESS", StringComparison.InvariantCultureIgnoreCase) ||
                         transactionState.Reply.pindebit.Equals("Yes") ||    // mag stripe debit
                         transactionState.Reply.entrymode.Equals("Contactless MSR")
                    )

                {
                    // Inside this branch, a failed or PIN-debit transaction needs no signature. A
                    // successful one that landed here only because of the device type,
                    // configuration or contactless entry is marked Needed.
                    if (!transactionState.Reply.response.Equals("SUCCESS",
                            StringComparison.InvariantCultureIgnoreCase) ||
                             transactionState.Reply.pindebit.Equals("Yes"))
                    {
                        transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                    }
                    else
                    {
                        transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.Needed);
                    }
                    transactionState.Done = true;
                    transactionState.Continue();
                }
            }
        }

        /// <summary>
        /// Response to the authorization request from the network is sent back to the device
        /// </summary>
        /// <param name="transactionState">state of the transaction being processed</param>
        /// <param name="request">the result of the post transaction sent from TOM</param>
        /// <param name="response">the tags of the transaction response sent from TOM</param>
        public void SendEMVAuthorizationResponse(TransactionState transactionState,
                List<KeyValuePair<string, string>> request, List<KeyValuePair<string, string>> response)
        {
            // When the card itself decided the disposition, no authorization response is sent back
            // to the device. Otherwise the online disposition and the partial-approval flag go to
            // it.
            if (!transactionState.IsDispositionFromCard)
            {
                _commands.EMVAuthorizationResponse(transactionState.DispositionOnline, transactionState.IsPartial, request, response);
            }

            transactionState.HasPosted = true;
            transactionState.IsPosting = false;

            // we now build out our standard response
            transactionState.Reply.response = transactionState.GatewayReply.response;
            transactionState.Reply.responsecode = transactionState.GatewayReply.responsecode;
            transactionState.Reply.description = transactionState.GatewayReply.description + "\r\n" + DispositionMsg(transactionState);
            transactionState.Reply.responseurl = transactionState.GatewayReply.responseurl;
            transactionState.Reply.approved = transactionState.GatewayReply.approved;
            transactionState.Reply.authcode = transactionState.GatewayReply.authcode;
            transactionState.Reply.cvv2reply = transactionState.GatewayReply.cvv2reply;
            transactionState.Reply.avsreply = transactionState.GatewayReply.avsreply;
            transactionState.Reply.gateid = transactionState.GatewayReply.gateid;
            transactionState.Reply.bankid = transactionState.GatewayReply.bankid;
            transactionState.Reply.corporatecardindicator = transactionState.GatewayReply.corporatecardindicator;
            transactionState.Reply.invoiceno = transactionState.GatewayReply.invoiceno;
            transactionState.Reply.firstname = transactionState.GatewayReply.firstname;
            transactionState.Reply.lastname = transactionState.GatewayReply.lastname;
            transactionState.Reply.cardtype = transactionState.GatewayReply.cardtype;
            // first6 comes from EquivalentTrackData on this path, which must hold at least six
            // characters.
            transactionState.Reply.first6 = transactionState.EquivalentTrackData.Substring(0, 6);
            transactionState.Reply.last4 = transactionState.GatewayReply.last4;
            transactionState.Reply.expmonth = transactionState.GatewayReply.expmonth;
            transactionState.Reply.expyear = transactionState.GatewayReply.expyear;
            transactionState.Reply.processor_token = transactionState.GatewayReply.processor_token;
            transactionState.Reply.approvedhsaamt = transactionState.GatewayReply.approvedhsaamt;
            transactionState.Reply.approvedamt = transactionState.ApprovedAmount.ToString("F2", CultureInfo.InvariantCulture);
            transactionState.Reply.cashback = transactionState.ApprovedCashback.ToString("F2", CultureInfo.InvariantCulture);
            transactionState.Reply.tip = (transactionState.Tip + transactionState.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture);
            transactionState.Reply.surcharge = transactionState.Surcharge.ToString("F2", CultureInfo.InvariantCulture) + "   " + transactionState.SurchargeMessage;
            transactionState.Reply.bal = transactionState.GatewayReply.bal;

            // Unlike the swipe handler, this path does not set entrymode, keyed or pindebit,
            // except for a card-decided CREDIT below.
            transactionState.Reply.receiptstatus = Converters.FromEnumToString(ReceiptStatus.Needed);

            _commands.GetCaracteristics();

            // there are a few conditions where we bail before checking for signature:
            // - IPP - requires PIN
            // - IUP/ICM - customer CANNOT operate them
            // - IC is turned off in the configuration
            // - if got this far and the transaction wasn't successful
            if (transactionState.IsIPP || transactionState.IsIUP || transactionState.IsICM ||
                    transactionState.Configuration.cfg_signature.Equals("No", StringComparison.InvariantCultureIgnoreCase) ||
                     transactionState.Configuration.cfg_signature.Equals("0") || !transactionState.Reply.response.Equals("SUCCESS", StringComparison.InvariantCultureIgnoreCase))
            {
                // Done is always set in this branch, but Continue is called only when the card
                // decided the disposition.
                if (!transactionState.Reply.response.Equals("SUCCESS", StringComparison.InvariantCultureIgnoreCase))
                {
                    transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                }
                else
                {
                    transactionState.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.Needed);
                }
                transactionState.Done = true;
                if (transactionState.IsDispositionFromCard)
                {
                    transactionState.Continue();
                }
            }
            else
            {
                // if we requested disposition from the card then we don't need any more response
                if (transactionState.IsDispositionFromCard)
                {
                    if (transactionState.GatewayRequest.transtype.Equals("CREDIT", StringComparison.InvariantCultureIgnoreCase))
                    {
                        transactionState.Reply.keyed = "No";
                        transactionState.Reply.pindebit = "No";
                        transactionState.Reply.entrymode = "Chip Read";
                    }
                    else
                    {
                        transactionState.SignatureContinue();
                    }
                }

                // if we got the disposition from the response then drop through and let the caller know we are complete
            }
        }

        public void SendReverseEMVAuthorizationResponse(TransactionState transactionState, List<KeyValuePair<string, string>> response)
        {
            // The reversal outcome is always reported as a declined failure. HasReversed is set
            // before DispositionMsg runs, so a chip decline after an online approval reads
            // "Declined by chip - Reversed posting".
            transactionState.HasReversed = true;
            transactionState.IsReversing = false;

            // we now build out our standard response
            transactionState.Reply.response = "FAIL";
            transactionState.Reply.responsecode = "1";
            transactionState.Reply.description = "DECLINE";
            transactionState.Reply.approved = "N";
            // When the reply's Response entry is not SUCCESS in any case, an extra line notes the
            // reversal error.
            if (response.FirstOrDefault(x => x.Key.Equals("Response")).Value.Equals("SUCCESS", StringComparison.InvariantCultureIgnoreCase))
            {
                transactionState.Reply.description += "\r\n" + DispositionMsg(transactionState);
            }
            else
            {
                transactionState.Reply.description += "\r\n" + DispositionMsg(transactionState)+ "\r\nError reversing posting";
            }

            // Continue is called whether or not the reversal succeeded.
            transactionState.Continue();

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Turns a short EMV error code into display text. An unknown code, including null, is
        /// returned unchanged. Example: "CDIV" and "CDIVN" both give "Card/Data invalid".
        /// </summary>
        private static string EMVErrorMsg(string emvErrorCode)
        {
            switch (emvErrorCode)
            {
                case "ARRT":
                    return "Authorization Response Recieve timeout";

                case "ARSF":
                    return "Authorization Request Send timeout";

                case "CABLK":
                    return "Card/Application blocked";

                case "CAN":
                    return "Transaction cancelled";

                case "CDIV":
                case "CDIVN":
                    return "Card/Data invalid";

                case "CEXP":
                    return "Card/Application expired";

                case "CNSUP":
                    return "Card NOT supported";

                case "CRPRE":
                    return "Card removed prematurely";

                case "CRSF":
                    return "Confirmation Response Send failed";

                case "FATAL":
                    return "Fatal Error";

                case "T2CF":
                    return "Track 2 Consistency Check failed";

                case "TPSF":
                    return "Transaction Preparation Send failed";

                default:
                    return emvErrorCode;
            }
        }

        /// <summary>
        /// Builds the readable outcome appended to Reply.description. IsEMV must be non-null,
        /// because Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        private static string DispositionMsg(TransactionState transactionState)
        {
            string dispositionMsg;

            if (transactionState.IsEMV.Value)
            {
                // When the chip decided, the message is the chip result plus a suffix for the
                // online result. Example: chip Declined with EMV error ARRT and online Error give
                // three lines: "Authorization Response Recieve timeout", "Reversed posting - Error
                // connecting to gateway", "Unable to post".
                if (transactionState.IsDispositionFromCard)
                {
                    // Starts as null, so an unlisted chip result leaves only the online suffix,
                    // such as " - Posted", because appending to a null string yields just the
                    // suffix.
                    dispositionMsg = null;

                    switch (transactionState.DispositionChip)
                    {
                        case Disposition.Approved:
                            dispositionMsg = "Approved by chip";
                            break;

                        case Disposition.Declined:
                            if (transactionState.EMVError && transactionState.EMVErrorCode.Equals("ARRT"))
                            {
                                dispositionMsg = "Authorization Response Recieve timeout";
                                dispositionMsg += "\r\nReversed posting";
                            }
                            else
                            {
                                dispositionMsg = "Declined by chip";
                            }
                            break;

                        case Disposition.Error:
                            dispositionMsg = "Chip Error";
                            break;

                        case Disposition.Completed:
                            dispositionMsg = "Chip completed";
                            break;
                    }
                    switch (transactionState.DispositionOnline)
                    {
                        case Disposition.Approved:
                            dispositionMsg += " - Posted";
                            break;

                        case Disposition.Declined:
                            dispositionMsg += " - Declined online";
                            break;

                        case Disposition.VoiceReferral:
                            dispositionMsg += " - Declined online - Voice Referral";
                            break;

                        case Disposition.Error:
                            dispositionMsg += " - Error connecting to gateway";
                            dispositionMsg += "\r\nUnable to post";
                            break;

                        case Disposition.UnableToConnect:
                            dispositionMsg += " - Unable to connect to gateway";
                            dispositionMsg += "\r\nUnable to post";
                            break;

                        case Disposition.ApprovedSign:
                        case Disposition.Completed:
                            // don't do nothing - these are valid, leave message as-is otherwise
                            break;
                    }
                }
                else
                {
                    // When the gateway decided, the chip result matters only after an online
                    // approval. A chip decline then reads as reversed, reversing or simply
                    // declined, depending on HasReversed and then HasPosted, checked in that
                    // order.
                    switch (transactionState.DispositionOnline)
                    {
                        case Disposition.Approved:
                            if (transactionState.DispositionChip == Disposition.Declined)
                            {
                                if (transactionState.HasReversed)
                                {
                                    dispositionMsg = "Approved online - Posted";
                                    dispositionMsg += "\r\nDeclined by chip - Reversed posting";
                                }
                                else if (transactionState.HasPosted)
                                {
                                    dispositionMsg = "Approved online - Posted";
                                    dispositionMsg += "\r\nDeclined by chip - Reversing posting";
                                }
                                else
                                {
                                    dispositionMsg = "Approved online - Declined by chip";
                                }
                            }
                            else
                            {
                                dispositionMsg = "Approved (EMV)";
                            }
                            break;

                        case Disposition.Declined:
                            dispositionMsg = "Declined (EMV)";
                            break;

                        case Disposition.VoiceReferral:
                            dispositionMsg = "Declined (EMV) - Voice Referral";
                            break;

                        case Disposition.Error:
                            dispositionMsg = "Declined (EMV) - Error connecting to gateway";
                            break;

                        case Disposition.UnableToConnect:
                            dispositionMsg = "Declined (EMV) - Unable to connect to gateway";
                            break;

                        // Any unlisted online result, including ApprovedSign and Completed, yields
                        // "???".
                        default:
                            dispositionMsg = "???";
                            break;
                    }
                }
            }
            else
            {
                // Magstripe transactions are described by the online result alone, tagged (MSR).
                switch (transactionState.DispositionOnline)
                {
                    case Disposition.Approved:
                        dispositionMsg = "Approved (MSR)";
                        break;

                    case Disposition.Declined:
                        dispositionMsg = "Declined (MSR)";
                        break;

                    case Disposition.VoiceReferral:
                        dispositionMsg = "Declined (MSR) - Voice Referral";
                        break;

                    case Disposition.Error:
                        dispositionMsg = "Declined (MSR) - Error connecting to gateway";
                        break;

                    case Disposition.UnableToConnect:
                        dispositionMsg = "Declined (MSR) - Unable to connect to gateway";
                        break;

                    default:
                        dispositionMsg = "???";
                        break;
                }
            }

            return dispositionMsg;
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Parallel arrays: label i goes with amount i, so the second ISC tip label "15%" pairs
        /// with 0.15m. Each label array must stay the same length as its amount array. The ISC sets
        /// hold four options and the IPP sets three.
        /// </summary>
        private struct TipConfig
        {
            public string[] ISCTipAmountLabels;
            /// <summary>
            /// Rates are fractions of the amount, so 0.18m corresponds to the "18%" label.
            /// </summary>
            public decimal[] ISCTipAmounts;
            /// <summary>
            /// A separate option set for an additional tip, with its own percentages distinct from
            /// the main tip set.
            /// </summary>
            public string[] ISCAddlTipAmountLabels;
            public decimal[] ISCAddlTipAmounts;
            /// <summary>
            /// IPP sets offer three options each instead of the four in the ISC sets.
            /// </summary>
            public string[] IPPTipAmountLabels;
            public decimal[] IPPTipAmounts;
            public string[] IPPAddlTipAmountLabels;
            public decimal[] IPPAddlTipAmounts;
        }

        #endregion
    }
}
