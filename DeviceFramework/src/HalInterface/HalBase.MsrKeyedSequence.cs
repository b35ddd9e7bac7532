/*
 * Runs the magnetic-stripe, keyed and contactless MSD payment paths of the device layer, plus two
 * EMV helpers: one for PIN re-entry and one for the first GEN AC step.
 * MsrKeyedTransactionSequenceAsync works out whether the total exceeds the CVM limit. It sends
 * debit cards to the PIN-retry loop and every other card type to the non-debit path, then reports
 * the outcome on the POS and the device. Both card paths start a SubmitTransaction device event,
 * post to the host through SubmitTransactionAsync while that event runs, and await the event
 * afterwards. Cancellation is disabled before each host submission, and the debit loop re-enables
 * it only to prompt for another PIN. Failures come back as SequenceResponse or EncryptedPinData
 * values carrying a ResultType rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using HalInterface;
using NorlaZa;

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        /// <summary>
        /// Handles a wrong EMV PIN by telling the POS, running the ReenterEmvPin device event and
        /// prompting again through DeviceApi.EnterPinAsync. The returned EncryptedPinData holds
        /// either the new PIN or a failed Result. Unlike the MSR debit path, the host tags are
        /// passed on to the PIN prompt.
        /// </summary>
        private async Task<EncryptedPinData> ReenterEmvPinAsync(
            TransactionData txnData,
            CardData cardData,
            IReadOnlyCollection<Parameter> hostTags,
            int attemptNumber,
            int pinTryRemainder)
        {
            var locale = txnData.SelectedLocale;
            var statusUpdate = txnData.StatusUpdate;
            // The invalid-PIN notice goes to the POS before the device event, so it is shown even
            // when the re-entry step fails.
            await statusUpdate(locale.PosPinInvalid).ConfigureAwait(false);

            // The ReenterEmvPin device event must complete before the new prompt is shown; if it
            // fails, no PIN is requested.
            var resultRead = await DeviceApi.OnTransactionEventAsync(TransactionStep.ReenterEmvPin, txnData, cardData).ConfigureAwait(false);
            if (resultRead.IsNotCompleted)
            {
                Log.Write("ReenterEmvPin: Error. PIN reentry failed. " + resultRead, LogLevel.Error);
                // When the device event fails, the result handler is run. If the handler itself
                // completes, the original failure from the event is returned; otherwise the
                // handler's own failure replaces it. In both cases no PIN is entered.
                var resultHandler = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReenterEmvPin, resultRead, GetDeviceErrorMessage(resultRead.Code, locale), txnData, null).ConfigureAwait(false);
                return new EncryptedPinData { Result = resultHandler.IsCompleted? resultRead: resultHandler };
            }

            // Bypass eligibility is checked per AID with isContact set to true (a swiped or keyed card).
            var isPinBypassAllowed = this.Config.ProcessorConfig.IsPinBypassAllowedForAID(cardData.SelectedAid, isContact: true);
            string pinEntryPrompt;
            // Any remainder above one gets the normal prompt, while one, zero or a negative value
            // gets the last-try wording. For example, 2 tries left with bypass allowed shows
            // EnterPinCanBypass, and 1 left shows EnterPinLastCanBypass.
            if (pinTryRemainder > 1)
            {
                Log.Write("ReenterEmvPin: Invalid PIN entered. Try reminder " + pinTryRemainder + ".", LogLevel.Information);
                await statusUpdate(locale.PosPinReentry).ConfigureAwait(false);
                pinEntryPrompt = isPinBypassAllowed ? locale.EnterPinCanBypass : locale.EnterPin;
            }
            else
            {
                Log.Write("ReenterEmvPin: Invalid PIN entered. Last try.", LogLevel.Information);
                await statusUpdate(locale.PosPinReentryLastTry).ConfigureAwait(false);
                pinEntryPrompt = isPinBypassAllowed ? locale.EnterPinLastCanBypass : locale.EnterPinLast;
            }

            // The prompt, bypass flag, attempt number and processing text go to the device, and
            // its EncryptedPinData is returned as the device gave it, including a failed Result.
            return await DeviceApi.EnterPinAsync(
                    txnData,
                    cardData,
                    attemptNumber,
                    isPinBypassAllowed,
                    pinEntryPrompt,
                    locale.EnterPinProcessing,
                    hostTags)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the first GEN AC through TransactionInitiationAsync with the processor's required
        /// EMV tags and returns the device's response object. On failure the same object is
        /// returned with its Result replaced by a localized outcome chosen from the device response
        /// code.
        /// </summary>
        private async Task<TransactionInitiationResponse> PerformFirstGenAcAsync(TransactionData txnData, CardData cardData)
        {
            var emvTransaction = await DeviceApi.TransactionInitiationAsync(txnData, cardData, Config.ProcessorConfig.RequiredEmvTags).ConfigureAwait(false);
            if (emvTransaction.Result.IsCompleted)
            {
                // CID, TSI and TVR are logged as quoted hex so the card's decision and
                // verification results can be read from the log.
                Log.Write("EmvTransactionSequence: 1st GEN AC successful. CID: " + emvTransaction.CID.ToHex().ToQuoted()
                        + ", TSI: " + emvTransaction.TSI.ToHex().ToQuoted()
                        + ", TVR: " + emvTransaction.TVR.ToHex().ToQuoted()
                        + ", PinResult: " + emvTransaction.PinResult
                        + ", SignatureFlag: " + emvTransaction.SignatureFlag + ".",
                        LogLevel.Information);
                return emvTransaction;
            }

            var locale = txnData.SelectedLocale;
            Log.Write("EmvTransactionSequence: Error. 1st GEN AC have failed. "
                        + "Device Response Code: '" + emvTransaction.ResponseCode
                        + "'. " + emvTransaction.Result,
                    LogLevel.Error);

            // Only the Result is rewritten here; the other fields of the failed response are
            // passed back to the caller as the device gave them.
            switch (emvTransaction.ResponseCode)
            {
                case CardReadResultType.BadCardRead:
                    // With sound on, the error tone's own result is kept; with sound off the step
                    // counts as Completed, so the next line can turn it into the chip-error
                    // rejection.
                    emvTransaction.Result = Config.TransConfig.IsSoundOnTransactionResult
                                            ?
                                                await DeviceApi.SoundToneAsync(ToneType.Error, interval: 0, repetitions: 1).ConfigureAwait(false)
                                            :
                                                ResultType.Completed;
                    // A tone that failed takes precedence over the chip error. Trace: sound off
                    // gives Completed, which becomes Rejected with PosChipError, while a tone that
                    // returns a failure is returned unchanged.
                    emvTransaction.Result =  emvTransaction.Result.IsNotCompleted
                                            ?
                                                emvTransaction.Result
                                            :
                                                new ResultType(CommandStatusType.Rejected, locale.PosChipError);
                    break;

                case CardReadResultType.TimedOut:
                    // A timed-out card read is reported as Cancelled with the PIN entry timeout
                    // text rather than as a rejection.
                    emvTransaction.Result = new ResultType(CommandStatusType.Cancelled, locale.PosPinEntryTimeout);
                    break;

                default:
                    // Every other response code becomes a generic Rejected result with the
                    // TransactionError text.
                    emvTransaction.Result = new ResultType(CommandStatusType.Rejected, locale.TransactionError);
                    break;
            }
            return emvTransaction;
        }

        /// <summary>
        /// Entry point for stripe, keyed and contactless MSD cards. It picks the debit or non-debit
        /// sequence; when that sequence completes, it maps the TransactionResult to POS and device
        /// messages and hands the result, reply and host tags to the device. A failed sequence is
        /// returned as is, without a result screen.
        /// </summary>
        private async Task<SequenceResponse> MsrKeyedTransactionSequenceAsync(
            HalTransactionData txnData, CardData cardData)
        {
            var cardType = cardData.DetectedCardType;
            var statusUpdate = txnData.StatusUpdate;
            // Device tags are forwarded to the host only for contactless MSD reads that returned a
            // non-empty response list; stripe and keyed entries send null.
            var deviceTags = cardData.PosEntryMode == CardEntryMode.ContactlessMsd
                             && cardData.CardEntryData.ResponseList?.Count > 0
                    ? cardData.CardEntryData.ResponseList
                    : null;
            // Without a selected AID, the limit is looked up by the first six PAN digits; for
            // example, PAN 4111111111111111 uses BIN 411111. A missing or shorter PAN gives a
            // limit of 0, so any positive total counts as over the limit. With an AID, the
            // contactless MSD limit for that AID is used. The comparison is strict, so a total
            // equal to the limit does not exceed it.
            var isTotalExceedCvmLimit = txnData.TotalAmount > (string.IsNullOrEmpty(cardData.SelectedAid)
                                        ? (cardData.Pan?.Length >= 6
                                            ? this.Config.ProcessorConfig.GetCvmLimitByBin(cardData.Pan.Substring(0, 6))
                                            : 0)
                                        : this.Config.ProcessorConfig.GetCtlsMsdCvmLimitByAid(cardData.SelectedAid));
            SequenceResponse sequenceResponse;
            // Only CardType.Debit takes the PIN path; every other detected type, not only Credit,
            // goes through the non-debit sequence.
            switch (cardType)
            {
                case CardType.Debit:
                    sequenceResponse = await MsrKeyedTransactionDebitSequenceAsync(
                            txnData, cardData, deviceTags, isTotalExceedCvmLimit, statusUpdate)
                        .ConfigureAwait(false);
                    break;

                default: // CardType.Credit
                    sequenceResponse = await MsrKeyedTransactionNonDebitSequenceAsync(
                            txnData, cardData, deviceTags, isTotalExceedCvmLimit, statusUpdate)
                        .ConfigureAwait(false);
                    break;
            }
            // A failed sequence skips the result screen, so its DeviceMessage and Result reach the
            // caller untouched.
            if (sequenceResponse.Result.IsNotCompleted)
            {
                return sequenceResponse;
            }

            // GetStatusMessages yields a POS text and a device text for the TransactionResult; the
            // POS text is shown before the device processes the result.
            var status = GetStatusMessages(sequenceResponse.TransactionResult, txnData.SelectedLocale);
            await statusUpdate(status.Pos).ConfigureAwait(false);
            // The false argument is the emvFlowBypassedToCapturePin flag, as named in the debit
            // loop's call.
            var queryResponse = await DeviceApi.ProcessTransactionResultAsync(
                                    txnData, cardData, sequenceResponse.TransactionResult, status.Device, false,
                                    sequenceResponse.DeviceTransactionReply, sequenceResponse.HostTags)
                                .ConfigureAwait(false);
            // If the device cannot show the result, the transaction is reported as an error but
            // keeps the gate id of the posted transaction.
            return queryResponse.IsCompleted
                    ? sequenceResponse
                    : new SequenceResponse
                    {
                        Result = queryResponse,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = sequenceResponse.GateId,
                        DeviceMessage = GetDeviceErrorMessage(queryResponse.Code, txnData.SelectedLocale)
                    };
        }

        /// <summary>
        /// Posts a non-debit stripe, keyed or contactless MSD transaction without a PIN. It chooses
        /// a CVM for contactless MSD when none was set, and decides whether a signature is needed
        /// from the host answer and the CVM limit.
        /// </summary>
        private async Task<SequenceResponse> MsrKeyedTransactionNonDebitSequenceAsync(
            HalTransactionData txnData, CardData cardData, IReadOnlyCollection<Parameter> deviceTags,
            bool isTotalExceedCvmLimit, Func<string, Task> statusUpdate)
        {
            // The card's locale is used, with a fallback to the default locale, so a card read
            // without a language choice still gets messages.
            var locale = cardData.SelectedLocale ?? Locale.Default();
            await DisableTransactionCancellationAsync("MsrKeyedTransactionNonDebitSequence", locale).ConfigureAwait(false);

            int? gateId = null;
            // The SubmitTransaction event is started but not awaited yet, so the device step runs
            // while the host call below is in flight.
            var beginSubmitTask = DeviceApi.OnTransactionEventAsync(TransactionStep.SubmitTransaction, txnData, cardData);
            SignatureStatus signatureStatus;
            TransactionResult transactionResult;
            NorlaZa.DeviceTransactionReply serverResponse = null;
            try
            {
                await statusUpdate(locale.PosProcessing).ConfigureAwait(false);
                if (cardData.PosEntryMode == CardEntryMode.ContactlessMsd)
                {
                    // A CVM already chosen during card entry is kept; only an unset one is filled
                    // in. Within the limit it is NoCvm for every card type. Over the limit, credit
                    // gets Signature, debit gets online enciphered PIN and other types get NoCvm.
                    if (!cardData.CardEntryData.SelectedCvm.HasValue)
                    {
                        if (!isTotalExceedCvmLimit) // no signature
                        {
                            cardData.CardEntryData.SelectedCvm = CvmMethodType.NoCvm;
                        }
                        else if (cardData.DetectedCardType == CardType.Credit) // CVM Limit Exceed - Credit
                        {
                            cardData.CardEntryData.SelectedCvm = CvmMethodType.Signature;
                        }
                        else if (cardData.DetectedCardType == CardType.Debit) // CVM Limit Exceed - Debit
                        {
                            cardData.CardEntryData.SelectedCvm = CvmMethodType.PinOnlineEnciphered;
                        }
                        else // Others
                        {
                            cardData.CardEntryData.SelectedCvm = CvmMethodType.NoCvm;
                        }
                    }
                }
                // No PIN data is sent on this path; the device tags are non-null only for
                // contactless MSD reads.
                var submitTransactionResponse = await SubmitTransactionAsync(txnData, txnData.Request, deviceTags, null, cardData).ConfigureAwait(false);
                serverResponse = submitTransactionResponse.DeviceTransactionReply;
                transactionResult = submitTransactionResponse.TransactionResult;
                // A gate id is kept only for sale, auth, credit, offline and offlineauth
                // transactions, only when the response code is "0", and only when the gateid
                // string parses as an invariant-culture integer. Example: a sale with code "0" and
                // gateid "12345" gives 12345, while the same reply on any other transaction type
                // gives null.
                gateId = (txnData.TransactionType == "sale" || txnData.TransactionType == "auth" || txnData.TransactionType == "credit" ||
                          txnData.TransactionType == "offline" || txnData.TransactionType == "offlineauth")
                         && serverResponse.responsecode == "0"
                         && int.TryParse(serverResponse.gateid, NumberStyles.Integer, CultureInfo.InvariantCulture, out int gid)
                         ? gid
                         : (int?)null;

                Log.Write("MsrKeyedTransactionNonDebitSequence: Credit transaction posted, gateId: " + serverResponse.gateid.ToQuoted()
                          + ", Response: " + serverResponse.response.ToQuoted()
                          + ", Description: " + serverResponse.description.ToQuoted() + ".", LogLevel.Information);

                // Codes 98 and 99 end the sequence with an InternalFailure carrying the
                // configuration messages below; these early returns set no gate id.
                switch (serverResponse.responsecode)
                {
                    case "98":
                        return new SequenceResponse
                        {
                            Result = new ResultType
                            { Code = CommandStatusType.InternalFailure, Message = "Device not configured with datakeys" },
                            TransactionResult = TransactionResult.Error,
                            SignatureStatus = SignatureStatus.NotNeeded,
                            DeviceMessage = locale.TransactionError,
                        };
                    case "99":
                        return new SequenceResponse
                        {
                            Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = "Device not configured for encryption" },
                            TransactionResult = TransactionResult.Error,
                            SignatureStatus = SignatureStatus.NotNeeded,
                            DeviceMessage = locale.TransactionError,
                        };
                }
                // A signature is asked for only when the host answered Success (compared without
                // case), the card is credit and the total is over the CVM limit. Even then it is
                // skipped when signature capture is disabled for this transaction.
                if (serverResponse.response.Equals("Success", StringComparison.OrdinalIgnoreCase) && cardData.DetectedCardType == CardType.Credit && isTotalExceedCvmLimit)
                {
                    // Signature is required
                    if (!txnData.IsSignatureEnabled)
                    {
                        signatureStatus = SignatureStatus.NotNeeded;
                        Log.Write("MsrKeyedTransactionNonDebitSequence: Signature is needed. Signature capture is not supported, capture will be skipped. "
                            + "CVM limit exceeded."
                            , LogLevel.Information);
                    }
                    else
                    {
                        signatureStatus = SignatureStatus.Needed;
                        Log.Write("MsrKeyedTransactionNonDebitSequence: Signature is needed. CVM limit exceeded."
                            , LogLevel.Information);
                    }
                }
                else
                {
                    // Signature not needed
                    Log.Write("MsrKeyedTransactionNonDebitSequence: Signature not needed. CVM limit exceeded: " + isTotalExceedCvmLimit + "."
                        , LogLevel.Information);
                    signatureStatus = SignatureStatus.NotNeeded;
                }
                // Send pindebit = no to pos always for credit
                serverResponse.pindebit = "No";
            }
            catch (Exception e)
            {
                // Any exception from the status update, CVM selection or host submission becomes
                // an InternalFailure with the exception text; a gate id already parsed is still
                // returned.
                return new SequenceResponse
                {
                    Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = e.Message },
                    DeviceMessage = locale.TransactionError,
                    TransactionResult = TransactionResult.Error,
                    SignatureStatus = SignatureStatus.NotNeeded,
                    GateId = gateId
                };
            }

            // Await required so exception would be thrown
            var response = await beginSubmitTask.ConfigureAwait(false);
            // The sequence completes only when both the host post and the device's
            // SubmitTransaction event completed. If the event failed, the host reply and gate id
            // are still returned alongside the error, so the posted transaction can be traced.
            return response.IsCompleted
                    ? new SequenceResponse
                    {
                        Result = ResultType.Completed,
                        DeviceTransactionReply = serverResponse,
                        SignatureStatus = signatureStatus,
                        GateId = gateId,
                        TransactionResult = transactionResult
                    }
                    : new SequenceResponse
                    {
                        Result = response, TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        DeviceTransactionReply = serverResponse,
                        GateId = gateId,
                        DeviceMessage = GetDeviceErrorMessage(response.Code, locale)
                    };
        }

        /// <summary>
        /// Runs the debit loop. It asks for a PIN when the total is over the CVM limit or the
        /// processor requires a PIN for MSR debit, then posts the transaction with the encrypted
        /// PIN. It repeats while the host answers InvalidPin and tries remain; any other host
        /// result, or any failure of a device or host step, ends the loop.
        /// </summary>
        private async Task<SequenceResponse> MsrKeyedTransactionDebitSequenceAsync(HalTransactionData txnData,
            CardData cardData, IReadOnlyCollection<Parameter> deviceTags, bool isTotalExceedCvmLimit, Func<string, Task> statusUpdate)
        {
            var locale = cardData.SelectedLocale;

            var transConfig = Config.TransConfig;
            // pinEntryAttempt counts prompts from zero and is passed to the device.
            // pinTryRemainder starts at the configured online PIN try count and drops by one after
            // each host InvalidPin answer.
            var pinEntryAttempt = 0;
            var pinTryRemainder = transConfig.OnlinePinTryCount;
            await statusUpdate(locale.PosPinEntry).ConfigureAwait(false);
            while (true)
            {
                // These are reset on each pass, so a retry never carries the previous attempt's
                // PIN data or gate id.
                int? gateId = null;
                EncryptedPinData acceptPinResponse = null;
                SignatureStatus signatureStatus;
                // With no PIN needed, acceptPinResponse stays null; SubmitTransactionAsync
                // receives that as no PIN, and it later sets pindebit to No.
                if (isTotalExceedCvmLimit || Config.ProcessorConfig.IsMsrDebitRequirePin)
                {
                    var pinSignatureTuple = await AcceptDebitPinGetSignatureStatusAsync(txnData, cardData, pinEntryAttempt++, pinTryRemainder)
                                    .ConfigureAwait(false);
                    acceptPinResponse = pinSignatureTuple.Item1;
                    signatureStatus = pinSignatureTuple.Item2;
                    // A cancelled, timed-out or failed PIN entry ends the sequence before anything
                    // is sent to the host.
                    if (acceptPinResponse.Result.IsNotCompleted)
                    {
                        return new SequenceResponse { Result = acceptPinResponse.Result, TransactionResult = TransactionResult.Error, SignatureStatus = SignatureStatus.NotNeeded,
                            DeviceMessage = GetDeviceErrorMessage(acceptPinResponse.Result.Code, locale) };
                    }
                }
                else
                {
                    signatureStatus = SignatureStatus.NotNeeded;
                    Log.Write("MsrKeyedTransactionDebitSequence: The total does not exceed CVM limit. Signature not needed.", LogLevel.Information);
                }

                // Cancellation is turned off only after PIN entry, so the customer can still
                // cancel at the PIN prompt but not during the host submission.
                await DisableTransactionCancellationAsync("MsrKeyedTransactionDebitSequence", locale).ConfigureAwait(false);
                var beginSubmitTask = DeviceApi.OnTransactionEventAsync(TransactionStep.SubmitTransaction, txnData, cardData);

                TransactionResult transactionResult;
                IReadOnlyCollection<Parameter> hostTags;
                NorlaZa.DeviceTransactionReply serverResponse;
                try
                {
                    await statusUpdate(locale.PosProcessing).ConfigureAwait(false);
                    var submitTransactionResponse = await SubmitTransactionAsync(txnData, txnData.Request, deviceTags, acceptPinResponse, cardData)
                                    .ConfigureAwait(false);
                    serverResponse = submitTransactionResponse.DeviceTransactionReply;
                    // pindebit is Yes exactly when a PIN response was captured for this pass,
                    // which includes a response where the PIN was bypassed.
                    serverResponse.pindebit = acceptPinResponse != null ? "Yes" : "No";
                    transactionResult = submitTransactionResponse.TransactionResult;
                    hostTags = submitTransactionResponse.HostTags;

                    // Uses the same gate id rule as the non-debit path: a listed transaction type,
                    // response code "0" and an integer gateid.
                    gateId = (txnData.TransactionType == "sale" || txnData.TransactionType == "auth" || txnData.TransactionType == "credit" ||
                              txnData.TransactionType == "offline" || txnData.TransactionType == "offlineauth")
                             && serverResponse.responsecode == "0"
                             && int.TryParse(serverResponse.gateid, NumberStyles.Integer, CultureInfo.InvariantCulture, out int gid)
                                 ? gid
                                 : (int?)null;

                    
                    Log.Write("MsrKeyedTransactionDebitSequence: Debit transaction posted, gateId: " + serverResponse.gateid.ToQuoted()
                        + ", Response: " + serverResponse.response.ToQuoted()
                        + ", Description: " + serverResponse.description.ToQuoted() + ".", LogLevel.Information);

                    // As in the non-debit path, codes 98 and 99 end the loop at once with an
                    // InternalFailure and no gate id, without any PIN retry.
                    switch (serverResponse.responsecode)
                    {
                        case "98":
                            return new SequenceResponse
                            {
                                Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = "Device not configured with datakeys" },
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                DeviceMessage = locale.TransactionError,
                            };
                        case "99":
                            return new SequenceResponse
                            {
                                Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = "Device not configured for encryption" },
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                DeviceMessage = locale.TransactionError,
                            };
                    }
                }
                catch (Exception e)
                {
                    // An exception from the host submission ends the loop; no further PIN attempt
                    // is made.
                    return new SequenceResponse
                    {
                        Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = e.Message },
                        DeviceMessage = locale.TransactionError,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = gateId
                    };
                }

                // Await required so exception would be thrown
                var response = await beginSubmitTask.ConfigureAwait(false);
                // The device event result is checked before the host result, so a failed device
                // step is returned as an error even when the host asked for another PIN.
                if (response.IsNotCompleted)
                {
                    return new SequenceResponse
                    {
                        Result = response,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        DeviceTransactionReply = serverResponse,
                        GateId = gateId,
                        DeviceMessage = GetDeviceErrorMessage(response.Code, locale)
                    };
                }
                // Any host result other than InvalidPin ends the loop as a completed sequence,
                // using the signature status chosen at PIN entry.
                if (transactionResult != TransactionResult.InvalidPin)
                {
                    return new SequenceResponse
                    {
                        Result = ResultType.Completed,
                        DeviceTransactionReply = serverResponse,
                        SignatureStatus = signatureStatus,
                        GateId = gateId,
                        TransactionResult = transactionResult
                    };
                }
                // TransactionResult.InvalidPin
                EnableTransactionCancellation("MsrKeyedTransactionDebitSequence");
                // The post-decrement compares the value from before this failure. Trace with a try
                // count of 3: the first InvalidPin leaves 2 and prompts again, and the second
                // leaves 1 and shows the last-try status. The third sees 1 here and returns
                // Rejected with the InvalidPinDecline device message.
                if (pinTryRemainder-- == 1)
                {
                    Log.Write("MsrKeyedTransactionDebitSequence: Invalid PIN entered. No more tries.", LogLevel.Information);
                    return new SequenceResponse
                    {
                        Result = new ResultType { Code = CommandStatusType.Rejected, Message = locale.PosPinInvalid },
                        DeviceMessage = locale.InvalidPinDecline,
                        DeviceTransactionReply = serverResponse,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = gateId,
                        TransactionResult = transactionResult
                    };
                }
                // The logged count is the number of tries left after this failure, which is also
                // what the next prompt is built from.
                Log.Write("MsrKeyedTransactionDebitSequence: Invalid PIN entered. Try reminder " + pinTryRemainder + ".", LogLevel.Information);
                // The invalid-PIN result is shown on the device (emvFlowBypassedToCapturePin false). If that
                // step fails, the sequence ends as an error instead of prompting again.
                var resultHandler = await DeviceApi.ProcessTransactionResultAsync(txnData, cardData,
                                            transactionResult, locale.InvalidPin, emvFlowBypassedToCapturePin: false, serverResponse, hostTags)
                                        .ConfigureAwait(false);
                if (resultHandler.IsNotCompleted)
                {
                    return new SequenceResponse
                    {
                        Result = resultHandler,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = gateId,
                        DeviceMessage = GetDeviceErrorMessage(resultHandler.Code, locale)
                    };
                }
                // The POS text matches the prompt the next AcceptDebitPinGetSignatureStatusAsync
                // call will show, using the last-try wording when exactly one try is left.
                await statusUpdate(pinTryRemainder == 1 ? locale.PosPinReentryLastTry : locale.PosPinReentry)
                    .ConfigureAwait(false);
            } // while (true)
        }

        /// <summary>
        /// Prompts for a debit PIN on the device and pairs the result with a signature status. The
        /// status is Needed only when the customer bypassed the PIN and the processor allows MSR
        /// bypass; it is NotNeeded otherwise, including for every failure.
        /// </summary>
        private async Task<Tuple<EncryptedPinData, SignatureStatus>> AcceptDebitPinGetSignatureStatusAsync(
            TransactionData txnData, CardData cardData, int attemptNumber, int pinTryRemainder)
        {
            var locale = txnData.SelectedLocale;
            var pinBypassAllowed = Config.ProcessorConfig.IsPinBypassAllowedForMsr;
            // Exactly one remaining try selects the last-try prompt, and each prompt variant also
            // says whether bypass is possible.
            var pinEntryPrompt = pinTryRemainder == 1
                                 ? pinBypassAllowed ? locale.EnterPinLastCanBypass : locale.EnterPinLast
                                 : pinBypassAllowed ? locale.EnterPinCanBypass : locale.EnterPin;
            // Host tags are passed as null here, unlike the EMV re-entry prompt.
            var acceptPinResponse = await DeviceApi.EnterPinAsync(txnData, cardData, attemptNumber, pinBypassAllowed, pinEntryPrompt, locale.EnterPinProcessing, null).ConfigureAwait(false);
            // A null reply from the device is turned into an InternalFailure, so callers can
            // always read Result.
            if (acceptPinResponse == null)
            {
                return Tuple.Create(
                    new EncryptedPinData
                    {
                        Result =
                            new ResultType { Code = CommandStatusType.InternalFailure, Message = locale.PosTransactionError }
                    },
                    SignatureStatus.NotNeeded);
            }
            // A NoResponse failure keeps its code but gets the PIN entry timeout message; other
            // failures pass through unchanged.
            if (acceptPinResponse.Result.IsNotCompleted)
            {
                var result = new EncryptedPinData
                {
                    Result = acceptPinResponse.Result.Code == CommandStatusType.NoResponse
                                ? new ResultType { Code = CommandStatusType.NoResponse, Message = locale.PinEntryTimeout }
                                : acceptPinResponse.Result
                };
                return Tuple.Create(result, SignatureStatus.NotNeeded);
            }
            // The device's bypass flag counts only while the processor allows MSR bypass;
            // otherwise the response is treated like a captured PIN and no signature is asked for.
            if (acceptPinResponse.IsPinBypassed && Config.ProcessorConfig.IsPinBypassAllowedForMsr)
            {
                Log.Write("MsrKeyedTransactionSequence: PIN bypassed on Debit. Signature is needed.", LogLevel.Information);
                return Tuple.Create(acceptPinResponse, SignatureStatus.Needed);
            }
            Log.Write("MsrKeyedTransactionSequence: PIN captured. Signature not needed.", LogLevel.Information);
            return Tuple.Create(acceptPinResponse, SignatureStatus.NotNeeded);
        }
    }
}
