/*
 * Runs one card payment on a terminal through _commands and turns the terminal's messages into one
 * DeviceTransactionReply for the client. Process fills the shared _transactionState from the
 * config and request, sets the terminal online with type, payment kinds and amount, opens the
 * readers and then blocks in state.Wait. ResponseCallback runs on other threads for each terminal
 * message, gateway task result and outgoing command. It starts gateway postings through PostEMV or
 * PostMSR and ends the flow through Finish, or by setting Done and calling Continue. Process then
 * takes the terminal offline and hands the reply to the client callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
        /// Stops the chip-card-swiped watcher when the transaction ends.
        /// </summary>
        private CancellationTokenSource _emvSwipeWatch;

        /// <summary>
        /// Runs one payment on the calling thread: puts the terminal online with the transaction
        /// type, allowed payments and amount, opens the card readers, and then waits while the
        /// terminal's messages drive the steps through ResponseCallback (authorization post,
        /// EMV authorization and confirmation, signature upload). The reply goes to the client
        /// callback when a step continues the waiting thread: the end of a posting, a signature
        /// upload, or a cancel confirmed by the terminal's reset.
        /// </summary>
        internal void Process(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req,
                              Action<DeviceTransactionReply> transactionCallback, Action<string> statusCallback,
                              Func<string, Dictionary<string, string>> iiasCallback,
                              Func<Dictionary<string, string>> iiasBINLookupCallback)
        {
            // Stored in fields so that ResponseCallback, Status and Finish can reach them from
            // other threads.
            _clientTransactionCallback = transactionCallback;
            _clientStatusCallback = statusCallback;

            // All handlers read this same _transactionState object, so what is set here is what
            // ResponseCallback sees while Process waits.
            TransactionState state = _transactionState;
            state.Configuration = cfg;
            state.Request = req;
            state.IIASCallback = iiasCallback;
            state.Reply = new DeviceTransactionReply();
            // Turns the request into a name-value dictionary and fills a new
            // ProcessTransactionRequest from it, copying the request's fields into the gateway
            // request; the device fields are added below.
            state.GatewayRequest = (ProcessTransactionRequest)Converters.FromDictionaryToObject(Converters.FromObjectToDictionary(req), new ProcessTransactionRequest());
            // An empty or blank transtype defaults to "SALE"; any other value is upper-cased, so
            // "refund" becomes "REFUND".
            state.TransactionType = string.IsNullOrWhiteSpace(req.transtype) ? "SALE" : req.transtype.ToUpperInvariant();
            // Parsed with the invariant culture, so "1,234.50" gives 1234.50; a non-numeric amount
            // throws here, before the try block, so the exception reaches the caller and no reply
            // callback is made.
            state.Amount = string.IsNullOrWhiteSpace(req.amount) ? 0.00m : decimal.Parse(req.amount, NumberStyles.Number, CultureInfo.InvariantCulture);
            state.KeyedEntry = IsOn(cfg.cfg_manualEnabled);
            state.IsEncriptionOn = IsOn(cfg.cfg_requireEncryption);
            state.DoTip = IsOn(cfg.cfg_tip);
            state.DoSurcharge = IsOn(cfg.cfg_surcharge);
            decimal threshold;
            // An empty or unparsable threshold leaves threshold at 0.
            decimal.TryParse(cfg.cfg_NOCVM_SignatureThreshold, NumberStyles.Number, CultureInfo.InvariantCulture, out threshold);
            state.SignatureThreshold = threshold;

            try
            {
                // The characteristics must hold the Device, Manufacturer and
                // ManufacturerSerialNumber keys; a missing key throws and ends in the error reply
                // built in the catch.
                Dictionary<string, string> caracteristics = _commands.GetCaracteristics();
                string device = caracteristics["Device"];
                // The model flags are case-sensitive prefix tests, so a device named "iPP350" sets
                // only IsIPP.
                state.IsISC = device.StartsWith("iSC");
                state.IsIPP = device.StartsWith("iPP");
                state.IsICM = device.StartsWith("iCM");
                state.IsIUP = device.StartsWith("iUP");
                state.GatewayRequest.devicemake = caracteristics["Manufacturer"];
                state.GatewayRequest.devicemodel = device;
                state.GatewayRequest.deviceserialno = caracteristics["ManufacturerSerialNumber"];

                bool emv = IsOn(cfg.cfg_emvEnabled);
                bool swipe = IsOn(cfg.cfg_swipeEnabled);
                // Online comes first, then type, payment kinds, amount and the EMV step list, and
                // only after those are the readers opened.
                _commands.Online();
                SetTransactionType();
                SetPaymentType(cfg.cfg_credit, cfg.cfg_PINdebit, cfg.cfg_gift, cfg.cfg_FoodStamps, cfg.cfg_EBT);
                // Sent with two decimals, so 12.5 goes out as "12.50".
                _commands.Amount(state.Amount.ToString("F2", CultureInfo.InvariantCulture));
                DisplayLineItems();
                if (emv)
                {
                    // The flow stops at step H (amount) so the amount can be confirmed or changed.
                    _commands.EMVTransactionInitiation(Commands.STEP_LIST, Commands.SUSPEND_STEP_H);
                }
                // Contactless is off only when cfg_contactlessMode is "None" in any case; a null
                // or any other value turns it on.
                _commands.CardReader(swipe, !"None".Equals(cfg.cfg_contactlessMode, StringComparison.InvariantCultureIgnoreCase), emv);
                state.Started = true;
                Status(state.KeyedEntry ? "Waiting for card entry" : "Waiting for card");

                if (emv && swipe)
                {
                    // The watcher runs only when chip and swipe are both enabled; its token is
                    // cancelled in the finally block once the wait ends or fails.
                    _emvSwipeWatch = new CancellationTokenSource();
                    CancellationToken ct = _emvSwipeWatch.Token;
                    // LongRunning gives the watcher its own thread rather than holding a pool
                    // thread for the whole transaction.
                    Task.Factory.StartNew(() => CheckForEMVSwipe(state, _commands, ct), ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }

                // Every step that ends the transaction calls Continue.
                state.Wait();
            }
            catch (Exception e)
            {
                // Any exception while starting or waiting becomes an error reply with response
                // code "2", the exception message and no signature.
                state.Reply.response = "Error";
                state.Reply.responsecode = "2";
                state.Reply.description = e.Message;
                state.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                state.Done = true;
            }
            finally
            {
                // The field stays null when no watcher was started, so only a started watcher is
                // cancelled.
                if (_emvSwipeWatch != null)
                {
                    _emvSwipeWatch.Cancel();
                }
            }

            try
            {
                // Runs after success and after error alike; a failure here is only logged, so the
                // reply is still delivered.
                _commands.Offline();
            }
            catch (Exception e)
            {
                _clientLogCallback?.Invoke("Offline failed: " + e.Message);
            }

            // The reply is handed over on the calling thread after the wait returns, once per
            // call.
            _clientTransactionCallback(state.Reply);
        }

        /// <summary>
        /// One handler for the terminal's messages, the traffic sent to it and the results of the
        /// gateway tasks.
        /// </summary>
        private void ResponseCallback(CommandId c, List<KeyValuePair<string, string>> parameters, List<Tag> tags, bool isDeviceBound)
        {
            // A null state means no transaction is running, so late messages are dropped.
            TransactionState state = _transactionState;
            if (state == null)
            {
                return;     // ended
            }
            // Replaced with an empty list so the Value lookups below never see null.
            parameters = parameters ?? new List<KeyValuePair<string, string>>();

            // The service code is read every half second while watching for a swiped chip card;
            // those reads are left out of the log.
            if (c == CommandId.GetVariable && VariableIsServiceCode(parameters, isDeviceBound))
            {
                return;
            }
            if (_clientLogCallback != null)
            {
                // The lock keeps log lines from the terminal thread and the gateway task threads
                // from interleaving.
                lock (logSyncObj)
                {
                    LogCallback(c, parameters, tags, isDeviceBound);
                }
            }
            // Traffic sent to the terminal is only logged; only incoming messages drive the steps
            // below.
            if (isDeviceBound)
            {
                return;
            }

            switch (c)
            {
                case CommandId.HardReset:
                    // The reset that Cancel sends confirms the cancel.
                    if (state.Cancelled && !state.Done)
                    {
                        // Ends as "Fail" with code "1"; a reset while no cancel is pending, or
                        // after the transaction is done, is ignored.
                        Finish(state, "Fail", "1", "Cancelled");
                    }
                    break;

                case CommandId.Authorization:
                    // Swiped or keyed card: the terminal asks for the authorization.
                    if (state.Cancelled || state.Done)
                    {
                        break;
                    }
                    // Left as it is when a chip preparation has already set it to true.
                    if (state.IsEMV == null)
                    {
                        state.IsEMV = false;
                    }
                    state.PostMSRData = parameters;
                    state.AccountDataSource = Value(parameters, "AuthorizationREQAccountDataSource");
                    // The value of each GetVariable reply is read from index 2.
                    state.Pan = _commands.GetVariable(VariableId.PAN)[2].Value;
                    state.PaymentType = _commands.GetVariable(VariableId.Payment_Type)[2].Value;
                    decimal cashback;
                    decimal.TryParse(_commands.GetVariable(VariableId.Cashback_Amount)[2].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out cashback);
                    // Divided by 100, so a variable value of 1250 becomes 12.50; an unparsable
                    // value leaves 0.
                    state.Cashback = cashback / 100;
                    Status("Authorizing");
                    IIASProcess(state);
                    // PostMSR runs here only when SurchargeProcess returns true; otherwise the
                    // posting can come from the FormEntry case once a surcharge prompt is
                    // answered.
                    if (SurchargeProcess(state))
                    {
                        PostMSR(state);
                    }
                    break;

                case CommandId.FormEntry:
                    // The customer's answer to the surcharge prompt.
                    if (!state.IsConfirmingSurcharge)
                    {
                        break;
                    }
                    state.IsConfirmingSurcharge = false;
                    // Exit type "0" accepts the surcharge; any other exit type ends the
                    // transaction.
                    if (Value(parameters, "FormEntryRESExitType") == "0")
                    {
                        state.HasConfirmedSurcharge = true;
                        // A chip flow is held at step H and is resumed, while a swiped or keyed
                        // card is posted straight away.
                        if (state.IsEMV == true)
                        {
                            ResumeFromStepH(state);
                        }
                        else
                        {
                            PostMSR(state);
                        }
                    }
                    else
                    {
                        Finish(state, "Fail", "1", "Surcharge declined");
                    }
                    break;

                case CommandId.EMVTransactionPreparationResponse:
                    // Marks the card as a chip card, so later FormEntry messages take the EMV path
                    // and Authorization keeps IsEMV true.
                    state.IsEMV = true;
                    state.EMVSmartCard = true;
                    state.ReceivedEMVTransactionPreparationResponse = true;
                    state.TransactionPreparationResponseTags = Value(parameters, "EMVTags");
                    KeepTags(state, tags);
                    state.PaymentType = _commands.GetVariable(VariableId.Payment_Type)[2].Value;
                    // Tag 4F is the chip's application identifier.
                    Tag aid = FindTag(tags, "4F");
                    if (aid != null)
                    {
                        if (_debitAID != null)
                        {
                            // The card counts as debit when its AID is in the configured debit
                            // list.
                            state.IsEMVDebit = _debitAID.Contains(aid.Value);
                        }
                        // The first 10 hex characters of an AID are its registered application
                        // provider identifier, which is the key for the brand lookup.
                        if (_RIDsBrand != null && aid.Value.Length >= 10 && _RIDsBrand.ContainsKey(aid.Value.Substring(0, 10)))
                        {
                            state.Brand = _RIDsBrand[aid.Value.Substring(0, 10)];
                        }
                    }
                    Status("Chip card read");
                    break;

                case CommandId.EMVStatus:
                    // Flow suspended at step H: confirm the amount (and surcharge) and resume.
                    if (Value(parameters, "EMVStatusRESF26EMVFlowSuspended") == "1" && Value(parameters, "EMVStatusRESF28CurrentEMVStep") == "H")
                    {
                        // When SurchargeProcess returns false, resuming is left to the FormEntry
                        // case after the customer answers.
                        if (SurchargeProcess(state))
                        {
                            ResumeFromStepH(state);
                        }
                    }
                    break;

                case CommandId.EMVAuthorizationRequest:
                    state.ReceivedEMVAuthorizationRequest = true;
                    // Tags are kept before the cancel check, so they are stored even when the
                    // request is not posted.
                    KeepTags(state, tags);
                    if (state.Cancelled || state.Done)
                    {
                        break;
                    }
                    Status("Authorizing");
                    PostEMV(state, parameters, tags);
                    break;

                case CommandId.EMVAuthorizationConfirmation:
                    state.ReceivedEMVAuthorizationConfirmation = true;
                    Tag cid = FindTag(tags, "9F27");
                    // Cryptogram information: TC (40) approves, anything else declines.
                    state.DispositionChip = cid != null && (Convert.ToInt32(cid.Value, 16) & 0xC0) == 0x40 ? Disposition.Approved : Disposition.Declined;
                    // No online authorization request came before this confirmation.
                    if (!state.ReceivedEMVAuthorizationRequest)
                    {
                        // The card decided offline.
                        state.IsDispositionFromCard = true;
                        state.DispositionOnline = Disposition.Offline;
                        if (state.DispositionChip == Disposition.Approved)
                        {
                            // An offline approval from the card is still posted to the gateway.
                            PostEMV(state, parameters, tags);
                        }
                        else
                        {
                            // An offline decline ends as "Fail" with code "1", DECLINE and the
                            // disposition text.
                            Finish(state, "Fail", "1", "DECLINE\r\n" + DispositionMsg(state));
                        }
                    }
                    else if (state.DispositionOnline == Disposition.Approved && state.DispositionChip == Disposition.Declined)
                    {
                        // Approved online, declined by the chip: void the posting.
                        state.IsReversing = true;
                        // The reversal runs on its own task, and its continuation reports through
                        // ResponseCallback and SendReverseEMVAuthorizationResponse, so nothing in
                        // this branch wakes Process.
                        Task<object> reversal = new Task<object>(Posting.ReverseEMVAuthorizationRequest, new object[] { state }, TaskCreationOptions.LongRunning);
                        reversal.ContinueWith(Posting.ReverseEMVAuthorizationResult, new object[] { new Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>(ResponseCallback),
                            new Action<TransactionState, List<KeyValuePair<string, string>>>(SendReverseEMVAuthorizationResponse) });
                        reversal.Start();
                    }
                    else
                    {
                        int gateid;
                        // Completion tags are posted only when the gateway reply carries a numeric
                        // gateid; that task is started and not awaited.
                        if (state.GatewayReply != null && int.TryParse(state.GatewayReply.gateid, out gateid))
                        {
                            Task.Factory.StartNew(Posting.PostTransactionCompletionTags, new object[] { state.IsDebug, state.TransURL, state.StatsURL,
                                state.UsePreconfiguredWebProxy, state.WebProxy, gateid, Value(parameters, "EMVTags"), state.GatewayRequest.username, state.GatewayRequest.password });
                        }
                        // SendEMVAuthorizationResponse marked it Done when no signature is taken;
                        // otherwise the terminal's signature finishes the transaction.
                        if (state.Done)
                        {
                            // Wakes Process, which then sends the reply.
                            state.Continue();
                        }
                    }
                    break;

                case CommandId.Signature:
                    // Because && binds tighter than ||, the signature is ignored when the
                    // transaction is done, or when nothing has been posted and the card did not
                    // decide offline.
                    if (state.Done || !state.HasPosted && !state.IsDispositionFromCard)
                    {
                        break;
                    }
                    if (state.IsDispositionFromCard && !state.HasPosted)
                    {
                        // After an offline card decision the posting may still be running, so the
                        // handler waits on the state before uploading.
                        state.SignatureWait();
                    }
                    Status("Uploading signature");
                    state.Signature = _commands.GetSignature().ToList();
                    // The upload runs on its own task and reports back through ResponseCallback as
                    // a SignatureUploadResult message.
                    Task.Factory.StartNew(Posting.UploadSignatureFromDevice, new object[] { state, new Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>(ResponseCallback) });
                    break;

                case CommandId.SignatureUploadResult:
                    // Only a "Success" response, in any case, counts as uploaded; a failed upload
                    // leaves the signature as needed and adds a note to the description.
                    bool uploaded = "Success".Equals(Value(parameters, "Response"), StringComparison.InvariantCultureIgnoreCase);
                    state.Reply.signaturestatus = Converters.FromEnumToString(uploaded ? SignatureStatus.Captured : SignatureStatus.Needed);
                    if (!uploaded)
                    {
                        state.Reply.description += "\r\nSignature upload failed";
                    }
                    // The transaction ends here even when the upload failed, and Process is woken.
                    state.Done = true;
                    state.Continue();
                    break;

                case CommandId.AuthorizationError:
                    // A gateway task failed: the posting ends as an error reply.
                    state.GatewayReply = new ProcessTransactionReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = "Unable to post: " + Value(parameters, "Exception")
                    };
                    // Only the gateway reply is replaced; nothing here calls Continue, so the wait
                    // goes on until another step finishes the transaction.
                    break;
            }
        }

        /// <summary>
        /// Posts the chip's authorization request; SendEMVAuthorizationResponse gets the result.
        /// </summary>
        private void PostEMV(TransactionState state, List<KeyValuePair<string, string>> parameters, List<Tag> tags)
        {
            // Marks a posting as under way before its task starts.
            state.IsPosting = true;
            // The request is posted on a LongRunning task, and the continuation gets
            // ResponseCallback and SendEMVAuthorizationResponse to report the result.
            Task<object> task = new Task<object>(Posting.PostEMVAuthorizationRequest, new object[] { state, parameters, tags }, TaskCreationOptions.LongRunning);
            task.ContinueWith(Posting.PostEMVAuthorizationResult, new object[] { new Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>(ResponseCallback),
                new Action<TransactionState, List<KeyValuePair<string, string>>, List<KeyValuePair<string, string>>>(SendEMVAuthorizationResponse) });
            task.Start();
        }

        /// <summary>
        /// Keeps the card tags the gateway posts, reversal and reply read later.
        /// </summary>
        private static void KeepTags(TransactionState state, List<Tag> tags)
        {
            // With no tags, the tags kept from earlier messages stay as they are.
            if (tags == null)
            {
                return;
            }
            // The ?? keeps an earlier tag when a later message lacks it, so tags from the
            // preparation response survive the later messages.
            state.Tag57 = FindTag(tags, "57") ?? state.Tag57;
            state.Tag5F20 = FindTag(tags, "5F20") ?? state.Tag5F20;
            state.Tag5F24 = FindTag(tags, "5F24") ?? state.Tag5F24;
            state.Tag9F02 = FindTag(tags, "9F02") ?? state.Tag9F02;
            state.Tag95 = FindTag(tags, "95") ?? state.Tag95;
            state.Tag9F10 = FindTag(tags, "9F10") ?? state.Tag9F10;
            state.Tag9F26 = FindTag(tags, "9F26") ?? state.Tag9F26;
            state.TagFF21 = FindTag(tags, "FF21") ?? state.TagFF21;
            if (state.Tag57 != null)
            {
                // Tag 57 is the chip's track 2 equivalent data.
                state.EquivalentTrackData = state.Tag57.Value;
            }
            Tag pan = FindTag(tags, "5A");
            if (pan != null)
            {
                // Tag 5A pads the PAN with trailing F nibbles, so "123456789012345F" becomes
                // "123456789012345".
                state.Pan = pan.Value.TrimEnd('F');
            }
        }

        private static Tag FindTag(List<Tag> tags, string tagId)
        {
            // Tag ids match without regard to case, and the first match wins; a null list or no
            // match gives null.
            return tags == null ? null : tags.FirstOrDefault(x => x.TagId.Equals(tagId, StringComparison.InvariantCultureIgnoreCase));
        }

        private static string Value(List<KeyValuePair<string, string>> parameters, string key)
        {
            // Keys match exactly and case-sensitively; a missing key returns null, the default
            // value of the pair.
            return parameters.FirstOrDefault(x => x.Key.Equals(key)).Value;
        }

        private static bool IsOn(string setting)
        {
            // After trimming, only "yes" in any case or "1" counts as on; null, "true" and "0" are
            // off.
            return setting != null && (setting.Trim().Equals("yes", StringComparison.InvariantCultureIgnoreCase) || setting.Trim().Equals("1"));
        }

        private void Finish(TransactionState state, string response, string responsecode, string description)
        {
            state.Reply.response = response;
            state.Reply.responsecode = responsecode;
            state.Reply.description = description;
            // Every reply built by Finish has signature status NotNeeded.
            state.Reply.signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
            state.Done = true;
            // Wakes the thread blocked in Process, which then goes offline and sends the reply.
            state.Continue();
        }

        private void Status(string text)
        {
            // Status text is dropped when no status callback was given.
            if (_clientStatusCallback != null)
            {
                _clientStatusCallback(text);
            }
        }
    }
}
