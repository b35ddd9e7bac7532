/*
 * Prepares a payment terminal for one transaction and supplies it with display and status data.
 * ShowLineItems turns amounts from the transaction state into label/value rows. It pads them to a
 * per-device column layout and queues them on the command manager after a line-item clear.
 * SendStatus prefixes a status text with the card source and payment type and hands it to the
 * context callback on a pool thread. ConfigureDeviceForTransaction reads the device's DFS groups,
 * changes selected entries, and writes them back. It also fills state fields for tip keys,
 * cashback keys and allowed payment types. MultipleEventWait groups named ManualResetEvents.
 */
using System.Collections.Generic;
using System;
using RaldaRio;
using System.Threading;
using System.Threading.Tasks;
using RaldaRio.Commands;
using RaldaRio.Configuration;
using System.Globalization;
using System.Linq;
using CardStructure = TaldeTo.Devices.CardStructure;


namespace TalroRia
{

    public partial class Transaction : IDisposable
    {
        #region show line items

        /// <summary>
        /// Builds two parallel lists, where lines[i] is the label for values[i]. It then formats
        /// each pair into one fixed-width row and sends each row as a numbered device variable.
        /// </summary>
        private void ShowLineItems()
        {
            // On ICM devices nothing is queued at all, not even the clear.
            if (_cmdMgr.IsICM)
            {
                return;
            }

            var lines = new List<string>();
            var values = new List<string>();

            // transaction type & amount
            if (!_state.DoDeferredAmount || (_state.DoDeferredAmount && _state.DeferredAmountDone))
            {
                // The amount row appears unless a deferred amount is still pending. The label is
                // capitalised by subtracting 32 from the first character's code, so "sale" becomes
                // "Sale". This only works for a lowercase ASCII first letter.
                var key = _ctx.TransactionRequest.transtype.ToLower();
                lines.Add(((char)(key[0] - 32)).ToString() + key.Substring(1));
                // F2 with the invariant culture always gives two decimals and a dot, e.g. 12.5
                // becomes "12.50".
                values.Add(_state.Amount.ToString("F2", CultureInfo.InvariantCulture));
            }

            // cashback
            if (_state.Cashback > 0.0M)
            {
                lines.Add("Cashback");
                values.Add(_state.Cashback.ToString("F2", CultureInfo.InvariantCulture));
            }

            // tip/additional tip
            if (_state.Tip > 0.0M)
            {
                if (_state.AdditionalTip > 0.0M)
                {
                    if (_cmdMgr.DeviceCaracteristics["DEVICE"].Equals("iPP320")) // iPP320 has limited display
                    {
                        lines.Add("Tip + Ad.Tip");
                    }
                    else
                    {
                        lines.Add("Tip + Additional Tip");
                    }
                    // Both tips are shown as a single row, e.g. a tip of 2.00 plus an additional
                    // tip of 1.50 shows "3.50".
                    values.Add((_state.Tip + _state.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture));
                }
                else
                {
                    lines.Add("Tip");
                    values.Add(_state.Tip.ToString("F2", CultureInfo.InvariantCulture));
                }
            }

            // surcharge
            if (_state.Surcharge > 0.0M)
            {
                if (_cmdMgr.IsIUP) // iUP has limited display
                {
                    lines.Add("Srchrg");
                }
                else
                {
                    lines.Add("Surcharge");
                }

                values.Add(_state.Surcharge.ToString("F2", CultureInfo.InvariantCulture));
            }

            string format = null;
            // The Total row and the separator are added only when at least one item row exists.
            // With an empty list, format stays null and the row loop below never runs.
            if (lines.Count > 0)
            {
                // total
                lines.Add("Total");
                // While a deferred amount is pending, the total leaves out Amount. For example,
                // TotalAmount 25.00 with Amount 20.00 shows 5.00.
                values.Add(((_state.DoDeferredAmount && ! _state.DeferredAmountDone) ? _state.TotalAmount - _state.Amount : _state.TotalAmount).ToString("F2", CultureInfo.InvariantCulture));

                // Each format left-aligns the label in a device-specific width. {1} is a
                // one-character marker and {2,8} right-aligns the value in 8 characters, so an
                // iPP350 row is 22 + 1 + 8 = 31 characters.
                switch (_cmdMgr.DeviceCaracteristics["DEVICE"])
                {
                    case "iUP250":
                    case "iUP250LE":
                    {
                        format = "{0,-6}{1}{2,8}"; // 24 - 6 = 18 character
                        // With a single item plus Total, index 1 is just before Total, so the rows
                        // become item, separator, Total.
                        if (lines.Count < 3) // dispaly line by itself won't work
                        {
                            lines.Insert(1, "line");
                            values.Insert(1, "--------");
                        }
                        break;
                    }
                    case "iPP320":
                    {
                        format = "{0,-12}{1}{2,8}"; // 53 - 12 = 41 characters
                        // The separator always goes just before Total, e.g. Sale, Total becomes
                        // Sale, separator, Total. It is skipped once there are four or more rows.
                        if (lines.Count < 4)
                        {
                            lines.Insert(lines.Count - 1, "line");
                            values.Insert(values.Count - 1, "--------");
                        }
                        break;
                    }
                    case "iPP350":
                    {
                        format = "{0,-22}{1}{2,8}"; // 53 - 22 = 31 characters
                        if (lines.Count < 4)
                        {
                            lines.Insert(lines.Count - 1, "line");
                            values.Insert(values.Count - 1, "--------");
                        }
                        break;
                    }
                    case "iSC250":
                    {
                        format = "{0,-35}{1}{2,8}"; // 53 - 35 = 18 characters
                        if (lines.Count < 5)
                        {
                            lines.Insert(lines.Count - 1, "line");
                            values.Insert(values.Count - 1, "--------");
                        }
                        break;
                    }
                    case "iSC350":
                    {
                        format = "{0,-35}{1}{2,8}"; // 53 - 35 = 18 characters
                        // iSC350 and iSC480 get the separator whatever the row count.
                        lines.Insert(lines.Count - 1, "line");
                        values.Insert(values.Count - 1, "--------");
                        break;
                    }
                    case "iSC480":
                    {
                        format = "{0,-49}{1}{2,8}"; // 53 - 49 = 4 characters
                        lines.Insert(lines.Count - 1, "line");
                        values.Insert(values.Count - 1, "--------");
                        break;
                    }
                }
            }

            Command command;

            // The clear is queued ahead of the rows so it reaches the device first. When lines is
            // empty, this clear is the only command sent.
            command = new SoftReset(ResetType.ClearLineItemDisplay);
            _cmdMgr.EnqueueRequest(command);


            for (var i = 0; i < lines.Count; i++)
            {
                // A "line" placeholder becomes a blank label, a "-" marker and dashes, and "Total"
                // gets a "$" marker. For example, "Total" and "25.00" on iPP350 give "Total"
                // padded to 22, then "$", then "   25.00".
                lines[i] = String.Format(format,
                    lines[i].Equals("line") ? " " : lines[i],
                    lines[i].Equals("line") ? "-" : (lines[i].Equals("Total") ? "$" : " "),
                    values[i]);
                // Row i goes to variable id 111 + i, so the first row is 111 and the Total row of
                // a three-row list is 113.
                command = new SetVariableRequest((VariableId) Enum.ToObject(typeof (VariableId), i + 111), lines[i], false);
                _cmdMgr.EnqueueRequest(command);
            }
        }

        /// <summary>
        /// Does nothing when no status callback is registered. Otherwise it builds a prefix such as
        /// "EMV QuickChip (Credit):  " from CardSource and PaymentType.
        /// </summary>
        private void SendStatus(string message)
        {
            if (_ctx.StatusCallback != null)
            {
                string acqType;
                switch (_state.CardSource)
                {
                    case CardSource.MANUAL_ENTRY:
                        acqType = "Keyed Entry";
                        break;
                    case CardSource.MSR:
                        acqType = "MSR";
                        break;
                    case CardSource.EMV:
                        acqType = "EMV" + ((_state.DoQuickChip) ? " QuickChip" : "");
                        break;
                    case CardSource.CLESS:
                        acqType = "MSD CLESS";
                        break;
                    case CardSource.EMV_CLESS:
                        acqType = "EMV CLESS";
                        break;
                    // An unrecognised card source leaves the prefix empty.
                    default:
                        acqType = "";
                        break;
                }

                switch (_state.PaymentType)
                {
                    case PaymentType.Credit:
                        acqType += " (Credit):  ";
                        break;
                    case PaymentType.Debit:
                        acqType += " (Debit):  ";
                        break;
                    case PaymentType.EBTCash:
                        acqType += " (EBT cash):  ";
                        break;
                    case PaymentType.EBTFoodstamps:
                        acqType += " (EBT food):  ";
                        break;
                    case PaymentType.Gift:
                        acqType += " (Gift):  ";
                        break;
                    case PaymentType.Loyalty:
                        acqType += " (Loyalty):  ";
                        break;
                    case PaymentType.PayPal:
                        acqType += " (PayPal):  ";
                        break;
                    case PaymentType.StoreCharge:
                        acqType += " (Store card):  ";
                        break;
                    default:
                        // For an unlisted payment type, ":  " is appended only after a known
                        // source. When both are unknown, the message is passed on unchanged with
                        // no newline.
                        if (acqType.Length > 0)
                        {
                            acqType += ":  ";
                        }
                        break;
                }
                // For example, source EMV, type Credit and message "Approved" give "EMV (Credit):
                // ", a newline, then "Approved".
                message = acqType + ((acqType.Length > 0) ? Environment.NewLine : "") + message;
                // The callback runs on a thread-pool task, so SendStatus does not wait for it.
                // Separate status messages are not guaranteed to arrive in call order.
                Task.Factory.StartNew(StatusCallback, message);
            }
        }

        /// <summary>
        /// Unwraps the task state object back to the message string for the context callback.
        /// </summary>
        private void StatusCallback(object msg)
        {
            _ctx.StatusCallback((string)msg);
        }

        /// <summary>
        /// Runs a read, update, write cycle over five DFS groups in turn: user variables, main
        /// flow, cashback (except iUP), EMV flags and cards. Each group is read from the device,
        /// given a list of changed parameters, and written with Write(_cmdMgr, false). It throws
        /// ConnectionException before writing anything if the link is down.
        /// </summary>
        private void ConfigureDeviceForTransaction()
        {
            DFS_UserVariables userVariables = new DFS_UserVariables(_cmdMgr.RBAVersion.Version);
            userVariables.Read(_cmdMgr);
            // The check comes after Read, so a failed read shows up as an empty Current list.
            if (!_cmdMgr.IsConnected || userVariables.Current.Count == 0)
            {
                throw new ConnectionException("Connection Failed");
            }

            // The device counts as unattended only when the third user variable is exactly "25".
            _cmdMgr.IsAttended = !userVariables.Current[2].Value.Equals("25");

            // set up tip values
            // be sure to set _cmdMgr.IsAttended!!!
            if (_cmdMgr.IsICM || _cmdMgr.IsIPP || _cmdMgr.IsISC)
            {
                // A '%' as the first character marks percentages. The first two characters are
                // skipped and the rest is split on '|'. For example, a percent value ending in
                // "15|18|20" gives keys 15, 18, 20 labelled "15%", "18%", "20%". Without '%', the
                // labels are "$15" and so on. int.Parse throws on a non-integer entry.
                var tipVariable = userVariables.Current[0].Value;
                if (tipVariable[0] == '%')
                {
                    _state.TipIsPercent = true;
                }

                // RemoveEmptyEntries drops empty segments, such as one left by a trailing '|'.
                var tipValues = tipVariable.Substring(2).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                _state.TipKeyValues = new int[tipValues.Length];
                _state.TipKeyLabels = new string[tipValues.Length];
                for (var i = 0; i < tipValues.Length; i++)
                {
                    _state.TipKeyValues[i] = int.Parse(tipValues[i]);
                    if (_state.TipIsPercent)
                    {
                        _state.TipKeyLabels[i] = tipValues[i] + "%";
                    }
                    else
                    {
                        _state.TipKeyLabels[i] = "$" + tipValues[i];
                    }
                }
            }
            else if (_cmdMgr.IsIUP) // iUP only has tip prompt (not tip entry)
            {
                // get variable values
                var tempUserVariables = new DFS_Item("22.02");
                // The three parameters of item "22.02" are read first. All three are then set to
                // "1" and written back.
                var parameters = new List<DFSParameter>
                {
                    new DFSParameter { Group = "0019", Index = "0014" },
                    new DFSParameter { Group = "0019", Index = "0015" },
                    new DFSParameter { Group = "0007", Index = "0051" }
                };
                tempUserVariables.Read(_cmdMgr, parameters);

                // only need these variables
                parameters = new List<DFSParameter>
                {
                    new DFSParameter { Group = "0019", Index = "0014", Value = "1" },
                    new DFSParameter { Group = "0019", Index = "0015", Value = "1" },
                    new DFSParameter { Group = "0007", Index = "0051", Value = "1" }
                };
                tempUserVariables.Update(parameters);
                tempUserVariables.Write(_cmdMgr, false);
                // The Offline command and the DeviceSystemInitialized value "1" are queued after
                // the write, in that order.
                Command command = new Offline(CommandDirection.ABtoCP);
                _cmdMgr.EnqueueRequest(command);
                _cmdMgr.EnqueueRequest(new SetVariableRequest(VariableId.DeviceSystemInitialized, "1", false));
            }

            // now update for transaction
            var parms = new List<DFSParameter>();
            // Index 0025 of the user-variable group receives the text "QuickChip" or
            // "Authorizing", depending on the QuickChip flag.
            if (_state.DoQuickChip)
            {
                parms.Add(new DFSParameter { Group = userVariables.DFSGroup, Index = "0025", Value = "QuickChip" });
            }
            else
            {
                parms.Add(new DFSParameter { Group = userVariables.DFSGroup, Index = "0025", Value = "Authorizing" });
            }
            userVariables.Update(parms);
            userVariables.Write(_cmdMgr, false);

            // read main flow user variables
            parms = new List<DFSParameter>();
            var mainFlow = new DFS_MainFlow(_cmdMgr.RBAVersion.Version);
            mainFlow.Read(_cmdMgr);
            // Forcing keyed entry off here also affects the main-flow, EMV and cashback choices
            // below, which all test DoKeyedEntry.
            if (_cmdMgr.IsIUP)
            {
                _state.DoKeyedEntry = false; // K keyed entry not supported by iUP
            }
            // Main-flow index 0029 is "1" for keyed entry with the CVV2 prompt on, "2" for keyed
            // entry without it, and "0" when entry is not keyed.
            if (_state.DoKeyedEntry) // this requires extra code/design support
            {
                // Configuration switches count as on for "Yes" in any case, or for "1".
                if (_ctx.TransactionConfiguration.cfg_cvv2prompt.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                    _ctx.TransactionConfiguration.cfg_cvv2prompt.Equals("1"))
                {
                    parms.Add(new DFSParameter { Group = mainFlow.DFSGroup, Index = "0029", Value = "1" });
                }
                else
                {
                    parms.Add(new DFSParameter { Group = mainFlow.DFSGroup, Index = "0029", Value = "2" });
                }
            }
            else
            {
                parms.Add(new DFSParameter { Group = mainFlow.DFSGroup, Index = "0029", Value = "0" });
            }
            mainFlow.Update(parms);
            mainFlow.Write(_cmdMgr, false);


            // configure cashback
            if (_cmdMgr.IsICM || _cmdMgr.IsIPP || _cmdMgr.IsISC) // iUP doesn't support
            {
                parms = new List<DFSParameter>();
                var cashback = new DFS_Cashback(_cmdMgr.RBAVersion.Version);
                cashback.Read(_cmdMgr);

                // Keyed entry forces cashback index 0001 to "0". Yes or 1 gives "99999", and No or
                // 0 gives "0". Any other value adds no parameter for 0001.
                if (_state.DoKeyedEntry)
                {
                    parms.Add(new DFSParameter { Group = cashback.DFSGroup, Index = "0001", Value = "0" });
                }
                else if (_ctx.TransactionConfiguration.cfg_cashback.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                    _ctx.TransactionConfiguration.cfg_cashback.Equals("1"))
                {
                    parms.Add(new DFSParameter { Group = cashback.DFSGroup, Index = "0001", Value = "99999" });
                }
                else if (_ctx.TransactionConfiguration.cfg_cashback.Equals("No", StringComparison.InvariantCultureIgnoreCase) ||
                    _ctx.TransactionConfiguration.cfg_cashback.Equals("0"))
                {
                    parms.Add(new DFSParameter { Group = cashback.DFSGroup, Index = "0001", Value = "0" });
                }

                cashback.Update(parms);
                cashback.Write(_cmdMgr, false);

                // Preset cashback amounts come from indices 0004 to 0007 and are divided by 100,
                // so a stored "2000" becomes 20. First throws if any of these indices is absent.
                _state.CashbackKeyValues = new decimal[4];
                _state.CashbackKeyValues[0] = decimal.Parse(cashback.Current.First(x => x.Index.Equals("0004")).Value) / 100.00M;
                _state.CashbackKeyValues[1] = decimal.Parse(cashback.Current.First(x => x.Index.Equals("0005")).Value) / 100.00M;
                _state.CashbackKeyValues[2] = decimal.Parse(cashback.Current.First(x => x.Index.Equals("0006")).Value) / 100.00M;
                _state.CashbackKeyValues[3] = decimal.Parse(cashback.Current.First(x => x.Index.Equals("0007")).Value) / 100.00M;
                _state.CashbackKeyLabels = new string[4];
                _state.CashbackKeyLabels[0] = "$" + _state.CashbackKeyValues[0].ToString(CultureInfo.InvariantCulture);
                _state.CashbackKeyLabels[1] = "$" + _state.CashbackKeyValues[1].ToString(CultureInfo.InvariantCulture);
                _state.CashbackKeyLabels[2] = "$" + _state.CashbackKeyValues[2].ToString(CultureInfo.InvariantCulture);
                _state.CashbackKeyLabels[3] = "$" + _state.CashbackKeyValues[3].ToString(CultureInfo.InvariantCulture);
            }

            // set up EMV
            parms = new List<DFSParameter>();
            var emvFlags = new DFS_EMVFlags(_cmdMgr.RBAVersion.Version);
            emvFlags.Read(_cmdMgr);
            // EMV index 0001 is "1" only when entry is not keyed and EMV is enabled in the
            // configuration.
            if (_state.DoKeyedEntry)
            {
                parms.Add(new DFSParameter { Group = emvFlags.DFSGroup, Index = "0001", Value = "0" });
            }
            else if (_ctx.TransactionConfiguration.cfg_emvEnabled.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                     _ctx.TransactionConfiguration.cfg_emvEnabled.Equals("1"))
            {
                parms.Add(new DFSParameter { Group = emvFlags.DFSGroup, Index = "0001", Value = "1" });
            }
            else
            {
                parms.Add(new DFSParameter { Group = emvFlags.DFSGroup, Index = "0001", Value = "0" });
            }
            emvFlags.Update(parms);
            emvFlags.Write(_cmdMgr, false);

            // set up IDs
            parms = new List<DFSParameter>();
            var cards = new DFS_Cards(_cmdMgr.RBAVersion.Version);

            cards.Read(_cmdMgr);

            #region set debit (item 1)...
            // The allowed list is rebuilt on each call. A card is included only if its device
            // entry is enabled and, for positions 0, 1, 2, 3 and 7, its MSR permission is set.
            _state.PaymentTypesAllowed = new List<PaymentType>();
            for (var i = 0; i < cards.Current.Count; i++)
            {
                var iCard = new CardStructure(cards.Current[i].Value);
                // Entries with Enable "0" are skipped entirely and not rewritten. A continue
                // inside the switch moves on to the next card. For included cards, the payment
                // type is the enum value i + 65, so position 0 maps to 65 and position 1 to 66.
                if (!iCard.Enable.Equals("0")) // default (factory) is NOT enabled)
                {
                    switch (i)
                    {
                        case 0:
                            {
                                if (!_state.IsMSRDebitAllowed)
                                {
                                    continue;
                                }
                                break;
                            }
                        case 1:
                            {
                                if (!_state.IsMSRCreditAllowed)
                                {
                                    continue;
                                }
                                break;
                            }
                        case 2:
                            {
                                if (!_state.IsMSREBTAllowed)
                                {
                                    continue;
                                }
                                break;
                            }
                        case 3:
                            {
                                if (!_state.IsMSRFoodStampsAllowed)
                                {
                                    continue;
                                }
                                break;
                            }
                        case 7:
                            {
                                if (!_state.IsMSRGiftAllowed)
                                {
                                    continue;
                                }
                                break;                                
                            }
                    }

                    // add to list of allowed payment types
                    _state.PaymentTypesAllowed.Add((PaymentType)Enum.Parse(typeof(PaymentType), (i + 65).ToString(CultureInfo.InvariantCulture)));

                    // Signature:  default is REQUIRE (1).  Need to explicitly disable it
                    // Options: 0 = capture not done (except cashback where forced enabled but follow configuration for debit); 1 = Additional capture on;
                    //          2 = capture on for amounts greater than "Threshold" (N7); 3 = capture on for amounts less than "Threshold" (N7);
                    // Next: signature threshold (default (null) same as 0)

                    if(i == 1) // credit
                    {
                        // Only the credit entry at position 1 has its signature capture
                        // overwritten.
                        if (_ctx.TransactionConfiguration.cfg_signature.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                            _ctx.TransactionConfiguration.cfg_signature.Equals("1"))
                        {
                            iCard.SignatureCapture = "1";
                        }
                        else
                        {
                            iCard.SignatureCapture = "0";
                        }
                    }

                    // Verify Amount:  default is 0
                    if (_state.DoQuickChip)
                    {
                        // QuickChip forces amount verification off, whatever cfg_totals says.
                        iCard.VerifyAmount = "0";
                    }
                    else if (_ctx.TransactionConfiguration.cfg_totals.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                                _ctx.TransactionConfiguration.cfg_totals.Equals("1"))
                    {
                        iCard.VerifyAmount = "1"; // line item display does the total/confirm (item 87)
                    }
                    else
                    {
                        iCard.VerifyAmount = "0";
                    }

					if (i == 1) // credit
                    {
                        // A zero threshold becomes "     0". Otherwise the amount is written in
                        // seven characters with two decimals and the dot is removed. For example,
                        // 25.00 becomes "  25.00" and then "  2500".
                        var tLen = _state.SignatureThreshold == 0.00M ? "     0" :
                            string.Format(CultureInfo.InvariantCulture, "{0,7:#.00}", _state.SignatureThreshold).Replace(".", "");
                        iCard.SignatureThreshold = tLen;
                    }

                    // The parameter index is the card position plus one, as four digits, so
                    // position 2 (EBT) is "0003".
                    parms.Add(new DFSParameter { Group = cards.DFSGroup, Index = (i + 1).ToString("D4", CultureInfo.InvariantCulture), Value = iCard.ToString() });
                }
            }
            #endregion

            #region set EBT cashback limit (item 90.....EBT)
            if(_state.IsMSREBTAllowed)
            {
                // The cashback limit is set on the EBT card entry, which then replaces any EBT
                // entry already in parms.
                var eBTValue = parms.Where(p => p.Index.Equals("0003")).Select(p => p.Value).FirstOrDefault() ?? cards.Current[2].Value;
                // The EBT entry already edited by the loop is reused when present, so its
                // signature and verification changes are kept. Otherwise the device's raw third
                // entry is used, which also covers a disabled EBT card. The limit is "10000" when
                // cfg_EBT is "CB" in any case, and "0" otherwise.
                var eBTCard = new CardStructure(eBTValue); // EBT card struct
                if (_ctx.TransactionConfiguration.cfg_EBT.Equals("CB", StringComparison.InvariantCultureIgnoreCase))
                {
                    eBTCard.CashbackLimit = "10000";
                }
                else
                {
                    eBTCard.CashbackLimit = "0";
                }
                // Removing before adding leaves exactly one "0003" parameter in the list.
                parms.RemoveAll(p => p.Index.Equals("0003"));
                parms.Add(new DFSParameter { Group = cards.DFSGroup, Index = "0003", Value = eBTCard.ToString() });
            }
            #endregion
            // All card changes go to the device in this single write.
            cards.Update(parms);
            cards.Write(_cmdMgr, false);
        }
        #endregion

        #region helper classes

        /// <summary>
        /// Holds one unsignalled ManualResetEvent per name. Set signals it by name, and Events
        /// exposes the same handles in the order of eventNames. A duplicate name makes
        /// Dictionary.Add throw during construction.
        /// </summary>
        private class MultipleEventWait
        {
            private Dictionary<string, ManualResetEvent> _manualResetEvents;
            private ManualResetEvent[] _events;

            public ManualResetEvent[] Events
            {
                get { return _events; }
            }

            public MultipleEventWait(string[] eventNames)
            {
                _manualResetEvents = new Dictionary<string, ManualResetEvent>(eventNames.Length);
                _events = new ManualResetEvent[eventNames.Length];
                var i = 0;
                foreach (var name in eventNames)
                {
                    var event1 = new ManualResetEvent(false);
                    _manualResetEvents.Add(name, event1);
                    _events[i++] = event1;
                }
            }

            /// <summary>
            /// An unknown name throws KeyNotFoundException. A manual-reset event stays signalled
            /// once set, so waiters that arrive later also pass.
            /// </summary>
            public void Set(string eventName)
            {
                _manualResetEvents[eventName].Set();
            }

            /// <summary>
            /// Disposes every event and drops both collections. After this, Set and Events can no
            /// longer be used.
            /// </summary>
            public void Clear()
            {
                foreach(ManualResetEvent event1 in _events) {
                    event1.Dispose();
                }
                _events = null;
                _manualResetEvents = null;
            }
        }
        #endregion
    }
}
