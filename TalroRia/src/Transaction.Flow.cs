/*
 * Runs the card-payment flow as a chain of steps: Start queues the device setup commands, and
 * every device response or service result reaches CallBack, which hands it to Route under a lock.
 * Route records what each response carries in the shared _state and names the next step in
 * _state.NextStep, for example OptionsProcess, MSRAuthorizationRequest, SignatureCapture or End.
 * OptionsProcess runs at most one outstanding prompt per pass, and each prompt's response leads
 * back to it until nothing is owed. End builds the client's reply only once, and after that
 * CallBack ignores every later response.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using RaldaRio;
using RaldaRio.Commands;
using TalroRia.Posting;

namespace TalroRia
{
    /// <summary>
    /// The core of the transaction: the first and last steps, the options step, and CallBack,
    /// which turns each device event and service result into the next step.
    /// </summary>
    public partial class Transaction
    {
        /// <summary>
        /// Holds "Tip" or "Cashback" while a key form is on the device; Route only treats a device
        /// form as a key choice while this is set, and OnKeyChosen clears it.
        /// </summary>
        private string _pendingPrompt;

        /// <summary>
        /// Takes the amounts from the client's request as text. For example, amount "10.00",
        /// gratuity "2.00" and a blank surcharge give Tip 2, Surcharge 0, TotalAmount 12 and Amount
        /// 10, so the tip step is then skipped and the surcharge step is not.
        /// </summary>
        private void Start()
        {
            SendStatus("Starting");
            var request = _ctx.TransactionRequest;
            _state.TransactionType = ParseTransactionType(request.transtype);
            _state.PaymentType = PaymentType.Credit;
            _state.Tip = ParseAmount(request.gratuity);
            _state.Surcharge = ParseAmount(request.surcharge);
            _state.TotalAmount = ParseAmount(request.amount) + _state.Tip + _state.Surcharge;
            // Amount ends up equal to the parsed request amount, the base on which percentage tips
            // are figured.
            _state.Amount = _state.TotalAmount - _state.Tip - _state.Surcharge;
            // A tip or surcharge given in the request counts as done, so OptionsProcess won't
            // prompt for it or fetch it again.
            _state.TipDone = _state.Tip > 0.00M;
            _state.SurchargeDone = _state.Surcharge > 0.00M;

            ConfigureDeviceForTransaction();

            // The commands go out in queue order: online, transaction type, optional amount, chip
            // setup, then the readers are enabled last so no card is read before the rest is set
            // up.
            _cmdMgr.EnqueueRequest(new Online());
            _cmdMgr.EnqueueRequest(new SetTransactionType(_state.TransactionType));
            // With a deferred amount, no amount is sent now; after the card is read NextAfterCard
            // leads to DeferredAmountWait instead.
            if (!_state.DoDeferredAmount)
            {
                ShowLineItems();
                _cmdMgr.EnqueueRequest(new Amount(_state.TotalAmount, _state.Cashback));
            }
            if (_state.IsEMVAllowed)
            {
                // Quick chip uses its own suspend list in place of the usual EMV one.
                _cmdMgr.EnqueueRequest(new EMVTransactionInitiation(Constants.EMVStepList, _state.DoQuickChip ? Constants.QuickChipSuspendList : Constants.EMVSuspendList));
            }
            _cmdMgr.EnqueueRequest(new CardReaders(_state.IsMSRAllowed, _state.IsCLSAllowed, _state.IsEMVAllowed));
            SendStatus("Waiting for card");
        }

        /// <summary>
        /// Runs the prompts still owed before the authorization: health-card check, surcharge,
        /// then the PIN for debit; the amount is (re)sent to a chip card suspended at step H.
        /// </summary>
        private void OptionsProcess()
        {
            // A cancel from either side ends the flow before any further prompt or authorization
            // is queued.
            if (_state.AttendantCancelled || _state.UserCancelled)
            {
                _state.NextStep = new StateMachine.Data { NextStep = "End" };
                return;
            }

            // Each prompt sets its Done flag before it is queued and then returns, so when its
            // response leads back here that prompt is skipped and the next one in the order is
            // tried.
            if (_state.DoIIAS && !_state.IIASDone)
            {
                _state.IIASDone = true;
                IsHealthCardRequest();
                return;
            }

            // The surcharge is only fetched for credit payments.
            if (_state.DoSurcharge && !_state.SurchargeDone && _state.PaymentType == PaymentType.Credit)
            {
                _state.SurchargeDone = true;
                GetSurchargeRequest();
                return;
            }

            // The tip prompt needs at least one key label; with no labels the tip is skipped.
            if (_state.DoTip && !_state.TipDone && _state.TipKeyLabels != null && _state.TipKeyLabels.Length > 0)
            {
                _state.TipDone = true;
                PromptForKeys("Tip", _state.TipKeyLabels);
                return;
            }

            // Cashback is only offered on debit.
            if (_state.DoCashback && !_state.CashbackDone && _state.PaymentType == PaymentType.Debit && _state.CashbackKeyLabels != null)
            {
                _state.CashbackDone = true;
                PromptForKeys("Cashback", _state.CashbackKeyLabels);
                return;
            }

            // Marked done here so that later passes, such as after the PIN, never reopen these
            // prompts.
            _state.TipDone = true;
            _state.CashbackDone = true;
            ShowLineItems();

            if (_state.IsEMV || _state.IsEMVCless)
            {
                // The card waits at step H for the final amount; it then asks for authorization.
                _cmdMgr.EnqueueRequest(new Amount(_state.TotalAmount, _state.Cashback));
                return;
            }

            // A debit card read by swipe or key needs a PIN block before authorization; PINEntry's
            // response in Route then moves on to MSRAuthorizationRequest, or to End when no block
            // comes back.
            if (_state.PaymentType == PaymentType.Debit && string.IsNullOrEmpty(_state.PINBlock))
            {
                SendStatus("PIN Entry");
                _cmdMgr.EnqueueRequest(new PINEntry(_state.Pan));
                return;
            }

            _state.NextStep = new StateMachine.Data { NextStep = "MSRAuthorizationRequest" };
        }

        /// <summary>
        /// Shows one button per key (ids "Tip1", "Tip2"... or "Cashback1"...) and a "None" button
        /// (id "Tip0"); the customer's choice comes back as a form entry.
        /// </summary>
        private void PromptForKeys(string prompt, string[] labels)
        {
            // With labels {"15%", "20%"} and prompt "Tip", the form shows "Tip?" with buttons
            // Tip1, Tip2 and Tip0 ("None").
            SendStatus(prompt);
            _pendingPrompt = prompt;
            var elements = new List<FormElementData> { new FormElementData(FormElementType.TextField, "PROMPTLINE1", prompt + "?") };
            for (int i = 0; i < labels.Length; i++)
            {
                elements.Add(new FormElementData(FormElementType.Button, prompt + (i + 1).ToString(CultureInfo.InvariantCulture), labels[i]));
            }
            elements.Add(new FormElementData(FormElementType.Button, prompt + "0", "None"));
            _cmdMgr.EnqueueRequest(new FormEntryRequest("OPTIONS.K3Z", elements, new FormCheckBoxState[0]));
        }

        /// <summary>
        /// The key pressed for the pending tip or cashback prompt: a tip key is a percentage of
        /// the amount or a dollar value, a cashback key an amount; "0" is none.
        /// </summary>
        private void OnKeyChosen(string key)
        {
            // Clearing the prompt first means a second form response can't be taken as another
            // choice.
            string prompt = _pendingPrompt;
            _pendingPrompt = null;
            // Key "Tip2" with prompt "Tip" gives index 2; a null key, a key for another prompt or
            // a suffix that is not a number gives 0, which adds nothing.
            int index = key != null && prompt != null && key.StartsWith(prompt, StringComparison.Ordinal) && int.TryParse(key.Substring(prompt.Length), out var i) ? i : 0;
            // An index past the end of the value list is ignored just like "None".
            if (index > 0 && prompt == "Tip" && index <= _state.TipKeyValues.Length)
            {
                // A percentage tip is taken on Amount, not on the total, and rounded to cents:
                // Amount 10.00 with a 20 key gives 2.00, and TotalAmount grows by 2.00.
                _state.Tip = _state.TipIsPercent ? Math.Round(_state.Amount * _state.TipKeyValues[index - 1] / 100.00M, 2) : _state.TipKeyValues[index - 1];
                _state.TotalAmount += _state.Tip;
            }
            else if (index > 0 && prompt == "Cashback" && index <= _state.CashbackKeyValues.Length)
            {
                _state.Cashback = _state.CashbackKeyValues[index - 1];
                _state.TotalAmount += _state.Cashback;
            }
            // Whatever was chosen, the flow goes back to OptionsProcess for the next prompt.
            _state.NextStep = new StateMachine.Data { NextStep = "OptionsProcess" };
        }

        private void GetSurchargeRequest()
        {
            SendStatus("Processing ... Surcharge Service");
            // The total is sent with two decimals in invariant culture, so 12.5 is sent as "12.50"
            // whatever the machine's locale.
            _state.GatewaySurchargeRequest.amount = _state.TotalAmount.ToString("F2", CultureInfo.InvariantCulture);
            // The gateway tells the card's kind by its number: a swiped card's track as the health-card
            // request takes it (3, else 2, else 1), a chip card's track-2 equivalent (FF21 contactless,
            // else 57, read before step H), a keyed card's number.
            var tags = _state.EMVTrack2EquivalentData ?? new List<EMVTag>();
            _state.GatewaySurchargeRequest.trackdata = _state.CardSource == CardSource.MSR
                ? new[] { _state.Track3, _state.Track2, _state.Track1 }.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? ""
                : (tags.FirstOrDefault(x => x.TagId.Equals("FF21")) ?? tags.FirstOrDefault(x => x.TagId.Equals("57")))?.Value ?? "";
            // Only a keyed card sends its number; swiped and chip cards are identified by
            // trackdata alone.
            _state.GatewaySurchargeRequest.cardnumber = _state.CardSource == CardSource.MANUAL_ENTRY ? _state.Pan : "";
            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.GetSurchargeRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                    _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewaySurchargeRequest));
        }

        /// <summary>
        /// Answers the client once, resets the device to idle and stops the state machine.
        /// </summary>
        private void End()
        {
            // End can be named more than once, for example after an error and again after a
            // result; only the first run answers the client.
            if (_state.EndProcessed)
            {
                return;
            }
            _state.EndProcessed = true;

            var reply = _state.Reply;
            // No result was recorded, so the client gets a failure, telling a customer cancel
            // apart from an unfinished run.
            if (string.IsNullOrEmpty(reply.response))
            {
                reply.response = "Fail";
                reply.responsecode = "1";
                reply.description = _state.UserCancelled ? "Cancelled by customer" : "Transaction not completed";
            }
            if (string.IsNullOrEmpty(reply.signaturestatus))
            {
                reply.signaturestatus = NorlaZa.Converters.FromEnumToString(_state.SignatureStatus);
            }

            // The finally block makes sure the client is answered and the waiting handle is
            // released even if queueing Offline throws.
            try
            {
                _cmdMgr.EnqueueRequest(new Offline(CommandDirection.ToDevice));
            }
            finally
            {
                SendStatus(reply.response);
                _ctx.ReplyCallback?.Invoke(reply);
                _synchAttendantCancelled?.Set();
            }
        }

        /// <summary>
        /// Every response the command manager delivers while this transaction runs.
        /// </summary>
        private void CallBack(Command command)
        {
            // The lock runs responses one at a time, so two device events can't change _state at
            // once.
            lock (_synchCallBack)
            {
                // Responses that come after End, or after _state is gone, are dropped.
                if (_state == null || _state.EndProcessed || command == null)
                {
                    return;
                }

                try
                {
                    // Any exception in handling turns into an "Error" reply with code 2 and ends
                    // the transaction instead of reaching the command manager.
                    Route(command);
                }
                catch (Exception ex)
                {
                    WriteLog($"Transaction.CallBack: {command.Name}: {ex}");
                    _state.Reply.response = "Error";
                    _state.Reply.responsecode = "2";
                    _state.Reply.description = ex.Message;
                    _state.NextStep = new StateMachine.Data { NextStep = "End" };
                }
            }
        }

        private void Route(Command command)
        {
            switch (command)
            {
                // An exception reported by the command manager ends the transaction with its
                // message as the description.
                case ExceptionThrown thrown:
                    _state.Reply.response = "Error";
                    _state.Reply.responsecode = "2";
                    _state.Reply.description = thrown.Ex?.Message;
                    _state.NextStep = new StateMachine.Data { NextStep = "End" };
                    break;

                case AuthorizationRequest swipe:
                    OnCardData(swipe.ResponseParameterList);
                    break;

                case EMVTrack2EquivalentData track2:
                    _state.CardSource = CardSource.EMV;
                    _state.EMVTrack2EquivalentData = track2.EMVTagList;
                    // The PAN comes from tag 5A, with the trailing F padding of EMV's numeric
                    // format trimmed; with no 5A tag, Pan is null.
                    _state.Pan = track2.EMVTagList.FirstOrDefault(t => t.TagId.Equals("5A"))?.Value?.TrimEnd('F');
                    break;

                case EMVStatus status:
                    _state.EMVStatus = status;
                    // Per the note in OptionsProcess, at step H the card is waiting for the final
                    // amount, so options or the deferred amount run now.
                    if (status.CurrentStep.Equals("H"))
                    {
                        _state.NextStep = new StateMachine.Data { NextStep = NextAfterCard() };
                    }
                    break;

                case EMVAuthorizationRequest emvRequest:
                    // The track-2 event may already have set the source to EMV; this only fills it
                    // in when it is still unknown.
                    if (_state.CardSource == CardSource.UNKNOWN)
                    {
                        _state.CardSource = CardSource.EMV;
                    }
                    if (_state.Brand == null)
                    {
                        _state.Brand = GetBrandFromEmvTags(_ridBrand, emvRequest);
                    }
                    OnEmvAuthorizationRequest(_cmdMgr, _state, emvRequest);
                    break;

                case EMVAuthorizationSvcResult emvResult:
                    OnEmvAuthorizationSvcResult(_cmdMgr, _state, emvResult);
                    break;

                case EMVAuthorizationConfirmationResponse confirmation:
                    _state.EMVAuthorizationConfirmationResponse = confirmation.EMVTagList;
                    var cid = confirmation.EMVTagList.FirstOrDefault(t => t.TagId.Equals("9F27"));
                    // The top two bits of tag 9F27 set to 01 mean, under EMV, that the card issued
                    // a transaction certificate, its approval; a missing or empty tag counts as a
                    // decline.
                    bool cardApproved = cid != null && cid.ValueAsByteArray.Length > 0 && (cid.ValueAsByteArray[0] & 0xC0) == 0x40;
                    _state.DispositionCard = cardApproved ? Disposition.Approved : Disposition.Declined;
                    if (_state.DispositionHost == Disposition.Approved && !cardApproved)
                    {
                        // The host approved what the card then declined: reverse it.
                        _state.NextStep = new StateMachine.Data { NextStep = "EMVReverseAuthorizationRequest", NextStepData = new object[] { false } };
                    }
                    else if (!_state.HasPosted && !cardApproved)
                    {
                        _state.NextStep = new StateMachine.Data { NextStep = "EMVOfflineChipDeclinedRequest" };
                    }
                    else
                    {
                        // Otherwise a host approval with a captured signature goes on to
                        // SignatureCapture, and every other case ends.
                        _state.NextStep = new StateMachine.Data { NextStep = _state.DispositionHost == Disposition.Approved && _state.SignatureStatus == NorlaZa.SignatureStatus.Captured ? "SignatureCapture" : "End" };
                    }
                    break;

                case MSRAuthorizationSvcResult msrResult:
                    OnMsrAuthorizationSvcResult(msrResult);
                    break;

                // Only forms coming from the device while a tip or cashback prompt is pending
                // count as key choices.
                case FormEntryRequest form when form.FromTo == CommandDirection.FromDevice && _pendingPrompt != null:
                    OnKeyChosen(form.ResponseParameterList.FirstOrDefault(p => p.ParameterId == RBA_SDK.PARAMETER_ID.P164_FORM_ACTION_BUTTON_IDENTIFIER)?.Value);
                    break;

                case PINEntry pin:
                    _state.PINBlock = pin.ResponseParameterList.FirstOrDefault(p => p.ParameterId == RBA_SDK.PARAMETER_ID.P198_ENCRYPTED_PIN_BLOCK)?.Value;
                    _state.NextStep = new StateMachine.Data { NextStep = string.IsNullOrEmpty(_state.PINBlock) ? "End" : "MSRAuthorizationRequest" };
                    break;

                case SignatureRequest signature:
                    // The customer signed: read the block count, then the blocks.
                    _cmdMgr.EnqueueRequest(new SignatureData(VariableId.SIGNATURE_BLOCKS));
                    break;

                case SignatureData signatureData:
                    OnSignatureData(signatureData);
                    break;

                case SignatureUploadSvcResult upload:
                    // The upload counts only with no exception and a "Success" response, compared
                    // without case; anything else leaves the signature as needed.
                    bool uploaded = upload.Ex == null && upload.ResponseParameterList.GetValue("response|").IsEqual("Success", StringComparison.OrdinalIgnoreCase);
                    _state.SignatureStatus = uploaded ? NorlaZa.SignatureStatus.Captured : NorlaZa.SignatureStatus.Needed;
                    _state.Reply.signaturestatus = NorlaZa.Converters.FromEnumToString(_state.SignatureStatus);
                    _state.NextStep = new StateMachine.Data { NextStep = "End" };
                    break;

                case GetSurchargeSvcResult surcharge:
                    // The surcharge is added only when the service gives a positive number; an
                    // error, blank or zero leaves the total alone and the flow simply goes on.
                    if (surcharge.Ex == null && decimal.TryParse(surcharge.ResponseParameterList.GetValue("surcharge|"), NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) && amount > 0.00M)
                    {
                        _state.Surcharge = amount;
                        _state.TotalAmount += amount;
                        _state.SurchargeMessage = surcharge.ResponseParameterList.GetValue("surcharge_message|");
                    }
                    _state.NextStep = new StateMachine.Data { NextStep = "OptionsProcess" };
                    break;

                case IsHealthCardSvcResult healthCard:
                    _state.IsHealthCardSvcResult = healthCard;
                    // When the gateway says "True" and the program has a health-card callback,
                    // each pair it returns is written into industry_specifics, and a repeated key
                    // overwrites the older value.
                    if (healthCard.ResponseParameterList.GetValue("HealthCard|").IsEqual("True") && _ctx.IIASCallback != null)
                    {
                        foreach (var item in _ctx.IIASCallback(_state.Pan) ?? new Dictionary<string, string>())
                        {
                            _state.GatewayRequest.industry_specifics[item.Key] = item.Value;
                        }
                    }
                    _state.NextStep = new StateMachine.Data { NextStep = "OptionsProcess" };
                    break;

                // These results only signal _multipleEventWait under their own names; the flow
                // step that waits on it acts on them.
                case CardStatus _:
                    _multipleEventWait?.Set("CardStatus");
                    break;
                case EMVCompletionTagsSvcResult _:
                    _multipleEventWait?.Set("EMVCompletionTagsSvcResult");
                    break;
                case EMVReverseAuthorizationSvcResult _:
                    _multipleEventWait?.Set("EMVReverseAuthorizationSvcResult");
                    break;
                case EMVOfflineChipDeclinedSvcResult declined:
                    // When the gateway omits them, the reply falls back to "Fail" and code "1".
                    _state.Reply.response = declined.ResponseParameterList.GetValue("response|", "Fail");
                    _state.Reply.responsecode = declined.ResponseParameterList.GetValue("responsecode|", "1");
                    _state.Reply.description = "Declined by card";
                    _multipleEventWait?.Set("EMVOfflineChipDeclinedSvcResult");
                    break;
            }
        }

        /// <summary>
        /// A swiped or keyed card: the terminal sends its account data in the authorization
        /// request. Keyed data starts with FS and holds PAN=YYMM=CVV.
        /// </summary>
        private void OnCardData(List<CommandParameter> data)
        {
            string source = data.FirstOrDefault(p => p.ParameterId == RBA_SDK.PARAMETER_ID.P253_CARD_TYPE)?.Value ?? "";
            string track = data.FirstOrDefault(p => p.ParameterId == RBA_SDK.PARAMETER_ID.P247_TRACK2_DATA)?.Value ?? "";
            // Keyed data such as FS + "4111111111111111=2512=123" splits into PAN, "2512" and
            // "123"; an empty track gives one empty field, so Pan becomes "".
            string[] fields = track.TrimStart(Constants.FS).Split('=');
            _state.Pan = fields[0];
            // Card type "R" or data starting with the FS character means a keyed card; all other
            // data is treated as a swipe.
            if (source == "R" || track.StartsWith(Constants.FS_STRING, StringComparison.Ordinal))
            {
                _state.CardSource = CardSource.MANUAL_ENTRY;
                _state.ExpirationDate = fields.Length > 1 ? fields[1] : "";
                _state.CVV = fields.Length > 2 ? fields[2] : "";
            }
            else
            {
                _state.CardSource = CardSource.MSR;
                _state.Track2 = track;
                // For a swipe such as "4111111111111111=25121010000", the field after '=' gives
                // expiration "2512" and service code "101"; shorter fields leave them blank or
                // null.
                _state.ExpirationDate = fields.Length > 1 && fields[1].Length >= 4 ? fields[1].Substring(0, 4) : "";
                _state.ServiceCode = fields.Length > 1 && fields[1].Length >= 7 ? fields[1].Substring(4, 3) : null;
            }
            _state.NextStep = new StateMachine.Data { NextStep = NextAfterCard() };
        }

        private string NextAfterCard()
        {
            // The deferred amount is awaited only once; after DeferredAmountDone the card goes
            // straight to the options.
            return _state.DoDeferredAmount && !_state.DeferredAmountDone ? "DeferredAmountWait" : "OptionsProcess";
        }

        private void OnMsrAuthorizationSvcResult(MSRAuthorizationSvcResult result)
        {
            var reply = _state.Reply;
            if (result.Ex != null)
            {
                reply.response = "Error";
                reply.responsecode = "2";
                reply.description = result.Ex.Message;
            }
            else
            {
                var p = result.ResponseParameterList;
                // Each reply field keeps its earlier value when the gateway omits it.
                reply.response = p.GetValue("response|", reply.response);
                reply.responsecode = p.GetValue("responsecode|", reply.responsecode);
                reply.description = p.GetValue("description|", reply.description);
                reply.authcode = p.GetValue("authcode|", reply.authcode);
                reply.approved = p.GetValue("approved|", reply.approved);
                reply.gateid = p.GetValue("gateid|", reply.gateid);
                reply.cardtype = p.GetValue("cardtype|", reply.cardtype);
                reply.last4 = p.GetValue("last4|", reply.last4);
                reply.approvedamt = p.GetValue("approvedamt|", reply.approvedamt);
                // A gate id that is not a number leaves GatewayID at 0.
                int.TryParse(reply.gateid, out var gateId);
                _state.GatewayID = gateId;
            }
            // Only keyed and swiped are possible here, since chip results come through the EMV
            // handlers.
            reply.entrymode = NorlaZa.Converters.FromEnumToString(_state.CardSource == CardSource.MANUAL_ENTRY ? NorlaZa.EntryMode.Keyed : NorlaZa.EntryMode.Swiped);
            reply.keyed = _state.CardSource == CardSource.MANUAL_ENTRY ? "yes" : "no";

            bool approved = reply.response.IsEqual("Success", StringComparison.OrdinalIgnoreCase);
            _state.DispositionHost = approved ? Disposition.Approved : Disposition.Declined;
            _state.HasPosted = true;
            _state.IsPosting = false;
            SendStatus(approved ? "Approved" : "Declined");
            // The host result goes back to the device, which shows "APPROVED" or "DECLINED" with
            // the gate id and auth code.
            _cmdMgr.EnqueueRequest(new AuthorizationRequest(_state.DispositionHost, approved ? "APPROVED" : "DECLINED", "", reply.gateid ?? "", reply.authcode));
            _state.NextStep = new StateMachine.Data { NextStep = approved ? "SignatureCapture" : "End" };
        }

        /// <summary>
        /// The signature is read as its block count (712) and then each block (700 on).
        /// </summary>
        private void OnSignatureData(SignatureData data)
        {
            // Each response carries the variable id first and its value second.
            int variable = int.Parse(data.ResponseParameterList[0].Value, CultureInfo.InvariantCulture);
            string value = data.ResponseParameterList[1].Value ?? "";
            if (variable == (int)VariableId.SIGNATURE_BLOCKS)
            {
                _state.SignatureNumberBlocks = int.TryParse(value, out var blocks) ? blocks : 0;
                _state.SignatureBlockCount = 0;
                _state.SignatureData = new StringBuilder();
                // A block count of 0 or unreadable ends the flow, since there is no signature to
                // upload.
                if (_state.SignatureNumberBlocks == 0)
                {
                    _state.NextStep = new StateMachine.Data { NextStep = "End" };
                }
                // For a count of 3, blocks 1 to 3 are requested; at most ten blocks are ever
                // requested.
                for (int i = 0; i < _state.SignatureNumberBlocks && i < 10; i++)
                {
                    _cmdMgr.EnqueueRequest(new SignatureData(VariableId.SIGNATURE_BLOCK_1 + i));
                }
            }
            else if (variable >= (int)VariableId.SIGNATURE_BLOCK_1 && variable <= (int)VariableId.SIGNATURE_BLOCK_10 && _state.SignatureData != null)
            {
                _state.SignatureData.Append(value);
                // When the number of blocks appended reaches the count, the joined text is
                // uploaded.
                if (++_state.SignatureBlockCount == _state.SignatureNumberBlocks)
                {
                    _state.NextStep = new StateMachine.Data { NextStep = "SignatureUploadRequest" };
                }
            }
        }

        private static TransactionType ParseTransactionType(string transtype)
        {
            // Trimmed and compared without case, so " Refund " becomes Return; null or unknown
            // text becomes Sale.
            switch ((transtype ?? "").Trim().ToLowerInvariant())
            {
                case "void": return TransactionType.Void;
                case "return":
                case "refund":
                case "credit": return TransactionType.Return;
                default: return TransactionType.Sale;
            }
        }

        private static decimal ParseAmount(string amount)
        {
            // Invariant culture with NumberStyles.Number accepts "1,234.50" as 1234.50; blank or
            // unparsable text gives 0.
            return decimal.TryParse((amount ?? "").Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : 0.00M;
        }
    }
}
