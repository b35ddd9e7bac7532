/*
 * Runs the EMV chip flow that follows the first GenAC. It submits the transaction to the host and
 * repeats the submission while the host reports an invalid PIN and online PIN tries remain. It
 * then drives the card's second GenAC with the host result, posts the completion tags to the host,
 * reverses host approvals that the chip declined or that failed to connect, and works out whether
 * a signature is needed. EmvTransactionSequenceAsync is the entry point and calls
 * PostTransactionCompletionAsync and VoidTransactionAfterCompletionAsync. The host reply object is
 * carried through these steps and may be rewritten by the void step before it is returned. Every
 * failure exit returns TransactionResult.Error with no signature, plus whatever responses were
 * gathered up to that point.
 */
using TaldeTo;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDevice,
                                            ITaldeToDeviceAsync,
                                            IDeviceFactory,
                                            ICommManager,
                                            IInteractive,
                                            IDisposable
    {
        /// <summary>
        /// Maps a host response and its description text to a TransactionResult by testing rules in
        /// a fixed order, so the first match wins. For example, "Success" with a partial approved
        /// amount gives ApprovedPartially. "PIN TIMEOUT" gives UnableToConnect, because the timeout
        /// test runs before the PIN test. Any non-success reply that matches no rule gives
        /// Declined.
        /// </summary>
        private static TransactionResult GetTransactionResultFromResponseData(string response, string description, string approvedAmount, decimal totalAmount)
        {
            // Only the response field decides approval. The description is read only for
            // non-success replies.
            if (response.Equals("Success", StringComparison.OrdinalIgnoreCase))
            {
                if (IsApprovedPartially(approvedAmount, totalAmount))
                {
                    return TransactionResult.ApprovedPartially;
                }
                return TransactionResult.Approved;
            }

            // Without a description there is nothing to classify, so the result stays Undefined
            // rather than Declined.
            if (description == null)
            {
                return TransactionResult.Undefined;
            }

            // These texts all count as a connection failure. Later code voids such transactions
            // with the "TimeoutReversal" mode.
            if (description.Contains("TIMEOUT", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("TIMEDOUT", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("TIMED OUT", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("Unable to connect", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("connection was closed", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("COMMUNICATION", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("The remote name could not be resolved", StringComparison.OrdinalIgnoreCase))
            {
                return TransactionResult.UnableToConnect;
            }

            // Any description containing "CALL" is a voice referral, even when it also mentions a
            // PIN, because this test comes before the PIN tests.
            if (description.Contains("CALL", StringComparison.OrdinalIgnoreCase))
            {
                return TransactionResult.VoiceReferral;
            }

            // These two texts must be checked before the generic "PIN" test below, or "INVALID PIN
            // 775" would be classed as InvalidPin instead of PinTryExceeded.
            if (description.Contains("INVALID PIN 775", StringComparison.OrdinalIgnoreCase) ||
                description.Contains("DECLINED 775", StringComparison.OrdinalIgnoreCase))
            {
                return TransactionResult.PinTryExceeded;
            }

            // Example: "PIN TRIES EXCEEDED" gives PinTryExceeded, while "INVALID PIN" gives
            // InvalidPin. The sequence loop re-prompts for a PIN only on InvalidPin.
            if (description.Contains("PIN", StringComparison.OrdinalIgnoreCase))
            {
                return description.Contains("EXCEED", StringComparison.OrdinalIgnoreCase) ? TransactionResult.PinTryExceeded : TransactionResult.InvalidPin;
            }

            // This is an exact match, not a substring test, so a longer text that merely contains
            // CHIP_DECLINED falls through to Declined.
            if (description.Equals("CHIP_DECLINED", StringComparison.OrdinalIgnoreCase))
            {
                return TransactionResult.DeclinedByChip;
            }

            // This is the fallback for every other non-success description.
            return TransactionResult.Declined;
        }

        /// <summary>
        /// Drives one EMV transaction from the first GenAC to the final result. It loops only while
        /// the host returns InvalidPin and online PIN tries remain. Every other path returns during
        /// its first pass, either early with an error or at the final completed response.
        /// </summary>
        private async Task<SequenceResponse> EmvTransactionSequenceAsync(HalTransactionData txnData, CardData cardData)
        {
            Locale locale = cardData.SelectedLocale;

            ResultType result;

            var statusUpdate = txnData.StatusUpdate;

            // The first GenAC supplies the card tags, the PIN result and the signature flag used
            // for the rest of the sequence. If it did not complete, nothing is sent to the host.
            var firstGenAcResponse = await PerformFirstGenAcAsync(txnData, cardData).ConfigureAwait(false);

            result = firstGenAcResponse.Result;

            if (result.IsNotCompleted)
            {
                return new SequenceResponse
                {
                    Result = firstGenAcResponse.Result,
                    TransactionResult = TransactionResult.Error,
                    SignatureStatus = SignatureStatus.NotNeeded,
                    TransactionInitiationResponse = firstGenAcResponse,
                    DeviceMessage = locale.TransactionError
                };
            }

            // From this point on, there may be some changes in EMV tags from pin result modification.
            var firstGenAcTags = firstGenAcResponse.Tags;

            // Turns the PIN outcome of the first GenAC into the PIN data that the first host
            // submission carries. A PIN re-entry replaces this value later.
            var acceptPinResponse = await ProcessPinDataAsync(firstGenAcResponse, statusUpdate, locale).ConfigureAwait(false);

            // This is the zero-based attempt number passed to the PIN re-entry. It is incremented
            // after each call, so re-entries get 1, then 2, and so on.
            int pinEntryAttempt = 1;
            // Example: with OnlinePinTryCount 3 the remainder starts at 2. That allows two
            // re-entries, so three host submissions in all. A count of 1 or less gives no re-entry
            // at all.
            int pinTryRemainder = Config.TransConfig.OnlinePinTryCount - 1; // 1 try is already gone

            while (true)
            {
                // Cancellation is disabled before every host submission, including each one after
                // a PIN re-entry, so the user cannot cancel while a request is outstanding.
                await DisableTransactionCancellationAsync("EmvTransactionSequence", locale).ConfigureAwait(false);

                // The submit event is started before the host call and only awaited after the
                // reply. Its outcome is checked once the reply has been handled.
                var beginSubmitTask = DeviceApi.OnTransactionEventAsync(TransactionStep.SubmitTransaction, txnData, cardData);
                DeviceTransactionReply deviceTransactionReply;
                TransactionResult transactionResult;
                IReadOnlyCollection<Parameter> hostTags;
                int? gateId;
                try
                {
                    // Shows the processing message on the POS before the host call, which can take
                    // a while.
                    await statusUpdate(locale.PosProcessing).ConfigureAwait(false);

                    // Sends the current card tags and PIN data to the host. After a PIN re-entry
                    // both may be newer values than on the first pass.
                    var transactionSubmission = await SubmitTransactionAsync(txnData, txnData.Request, firstGenAcTags, acceptPinResponse, cardData).ConfigureAwait(false);
                    deviceTransactionReply = transactionSubmission.DeviceTransactionReply;
                    transactionResult = transactionSubmission.TransactionResult;
                    hostTags = transactionSubmission.HostTags;

                    // An unparsable gateid leaves the out value at 0. That 0 is later taken as
                    // "unknown", so the completion post is skipped.
                    int.TryParse(deviceTransactionReply.gateid, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id);

                    gateId = id;

                    Log.Write("EmvTransactionSequence: Transaction posted, gateId: " + deviceTransactionReply.gateid.ToQuoted() +
                              ", Response: " + deviceTransactionReply.response.ToQuoted() +
                              ", Description: " + deviceTransactionReply.description.ToQuoted() + ".", LogLevel.Information);

                    // Response codes 98 and 99 mean the device lacks data keys or encryption
                    // configuration. The sequence stops there, before the second GenAC.
                    switch (deviceTransactionReply.responsecode)
                    {
                        case "98":
                            Log.Write("EmvTransactionSequence: First GenAC failed. Device not configured with datakeys", LogLevel.Information);
                            return new SequenceResponse
                            {
                                Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = "Device not configured with datakeys" },
                                GateId = gateId,
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                TransactionInitiationResponse = firstGenAcResponse,
                                DeviceMessage = locale.TransactionError
                            };

                        case "99":

                            Log.Write("EmvTransactionSequence: First GenAC failed. Device not configured for encryption", LogLevel.Information);
                            return new SequenceResponse
                            {
                                Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = "Device not configured for encryption" },
                                GateId = gateId,
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                TransactionInitiationResponse = firstGenAcResponse,
                                DeviceMessage = locale.TransactionError
                            };
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during status update, submission or logging ends the sequence.
                    // The exception message becomes the result message.
                    return new SequenceResponse
                    {
                        Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = ex.Message },
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        TransactionInitiationResponse = firstGenAcResponse,
                        DeviceMessage = locale.TransactionError
                    };
                }

                // A failed submit event stops the sequence after the host has replied. The host
                // reply is still returned so the caller can see it.
                result = await beginSubmitTask.ConfigureAwait(false);
                if (result.IsNotCompleted)
                {
                    return new SequenceResponse
                    {
                        Result = result,
                        DeviceTransactionReply = deviceTransactionReply,
                        GateId = gateId,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        TransactionInitiationResponse = firstGenAcResponse,
                        DeviceMessage = GetDeviceErrorMessage(result.Code, locale)
                    };
                }

                // An invalid PIN either leads to a re-prompt and a new submission, or, when no
                // tries remain, falls through and is completed like any other result.
                if (transactionResult == TransactionResult.InvalidPin)
                {
                    // Example: with a count of 2 the remainder starts at 1. The first InvalidPin
                    // re-prompts and the remainder drops to 0. A second InvalidPin falls through
                    // to the second GenAC with InvalidPin.
                    if (pinTryRemainder > 0)
                    {
                        // Cancellation is allowed again while the user re-enters the PIN. The next
                        // loop pass disables it before the new submission.
                        EnableTransactionCancellation("EmvTransactionSequence");

                        // The host tags from the declined reply go to the re-entry, together with
                        // the attempt number and the tries left.
                        acceptPinResponse = await ReenterEmvPinAsync(txnData, cardData, hostTags, pinEntryAttempt++, pinTryRemainder).ConfigureAwait(false);

                        result = acceptPinResponse.Result;

                        if (result.IsNotCompleted)
                        {
                            // PIN is not forwarded to the host if cancelled or disconnected.
                            return new SequenceResponse
                            {
                                Result = acceptPinResponse.Result,
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                TransactionInitiationResponse = firstGenAcResponse,
                                DeviceMessage = string.IsNullOrEmpty(acceptPinResponse.DeviceMessage) ? locale.TransactionError : acceptPinResponse.DeviceMessage
                            };
                        }

                        // If the PIN entry result is pin bypass, the emv tags may have changed.
                        if (acceptPinResponse.UpdatedTags != null)
                        {
                            // Later submissions, the void and the CVM lookup all use these
                            // replaced tags.
                            firstGenAcTags = acceptPinResponse.UpdatedTags;
                        }

                        Log.Write("EmvTransactionSequence: PIN entered.", LogLevel.Information);

                        // The remainder drops only after a re-entry that completed, so a cancelled
                        // re-entry returns without using up a try.
                        pinTryRemainder--;

                        // Restarts the loop, which submits again to the host with the new PIN
                        // data.
                        continue;
                    }

                    // The InvalidPin result is kept and passed on to the second GenAC and the POS
                    // like any other host result.
                    Log.Write("EmvTransactionSequence: Invalid PIN entered. No more tries.", LogLevel.Information);
                }

                decimal approvedAmount;
                // A missing or unparsable approved amount is passed to the card completion as
                // 0.00.
                if (!decimal.TryParse(deviceTransactionReply.approvedamt, NumberStyles.Number, CultureInfo.InvariantCulture, out approvedAmount))
                {
                    approvedAmount = 0.00m;
                }

                // The second GenAC gets the host's result and tags. Its response supplies the CID,
                // TVR, TSI, ARC and script results.
                var secondGenAcResponse = await DeviceApi.TransactionCompletionAsync(txnData, cardData, transactionResult, approvedAmount, hostTags).ConfigureAwait(false);

                if (secondGenAcResponse.Result.IsNotCompleted)
                {
                    Log.Write("EmvTransactionSequence: Error. 2nd GEN AC have failed. " + secondGenAcResponse.Result.ToString(), LogLevel.Error);

                    if (secondGenAcResponse.Result.IsNotCompleted)
                    {
                        return new SequenceResponse
                        {
                            Result = secondGenAcResponse.Result,
                            TransactionResult = TransactionResult.Error,
                            SignatureStatus = SignatureStatus.NotNeeded,
                            GateId = gateId,
                            TransactionInitiationResponse = firstGenAcResponse,
                            TransactionCompletionResponse = secondGenAcResponse,
                            DeviceMessage = GetDeviceErrorMessage(secondGenAcResponse.Result.Code, locale)
                        };
                    }
                }

                Log.Write("EmvTransactionSequence: 2nd GEN AC successful. CID: " + secondGenAcResponse.CID.ToHex().ToQuoted() +
                            ", TSI: " + secondGenAcResponse.TSI.ToHex().ToQuoted() +
                            ", TVR: " + secondGenAcResponse.TVR.ToHex().ToQuoted() +
                            ", ARC: " + secondGenAcResponse.ARC.ToAsciiString().ToQuoted() +
                            ", Scripts: " + secondGenAcResponse.ScriptResults.ToHex().ToQuoted() + ".", LogLevel.Information);


                var transactionType = txnData.TransactionType;

                // Only the first byte of the returned CID is read. Without a CID, the non-contact
                // status mapping below is used.
                var cid = secondGenAcResponse.CID != null ? new CID(secondGenAcResponse.CID[0]) : null;

                // Contact status messages depend on both the card's CID and the host result.
                // Credit transactions and replies without a CID use only the host result.
                var status = cid != null && transactionType != "credit" ?
                                GetStatusMessagesContact(cid, transactionResult, IsApprovedPartially(deviceTransactionReply.approvedamt, txnData.TotalAmount), locale) :
                                GetStatusMessages(transactionResult, locale);


                // A default ReplyMessageType means no status message matched the CID and result
                // pair. This is treated as an invalid device response.
                if (status.Equals(default(ReplyMessageType)))
                {
                    return new SequenceResponse
                    {
                        Result = new ResultType { Code = CommandStatusType.InvalidResponse, Message = "Device returned invalid CID2 value '" + cid?.ToString() + "'" },
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = gateId,
                        TransactionInitiationResponse = firstGenAcResponse,
                        TransactionCompletionResponse = secondGenAcResponse,
                        DeviceMessage = locale.TransactionError
                    };
                }

                Log.Write("EmvTransactionSequence: Transaction status: " + status.Pos, LogLevel.Information);

                // A gateId of 0 also stands for a gateid that could not be parsed (see above). In
                // that case the completion tags are not posted.
                if (gateId != 0)
                {
                    // Note that TaldeTo only forwards the host tags received in the reply to the response handler.
                    // Therefore certain fields (such as 9F39 "POS Entry Mode") that have been sent in the request are lost.
                    var postCompletion = await PostTransactionCompletionAsync(txnData, secondGenAcResponse, secondGenAcResponse.Tags ?? hostTags, deviceTransactionReply, statusUpdate, locale).ConfigureAwait(false);

                    if (postCompletion.IsNotCompleted)
                    {
                        return new SequenceResponse
                        {
                            Result = new ResultType { Code = CommandStatusType.InvalidResponse, Message = postCompletion.Result.Message },
                            TransactionResult = TransactionResult.Error,
                            SignatureStatus = SignatureStatus.NotNeeded,
                            GateId = gateId,
                            TransactionInitiationResponse = firstGenAcResponse,
                            TransactionCompletionResponse = secondGenAcResponse,
                            DeviceMessage = GetDeviceErrorMessage(postCompletion.Result.Code, locale)
                        };
                    }
                }
                else
                {
                    Log.Write("HalInterface.EmvTransactionSequence: Warning. Unable to post the completion, gateId is unknown.", LogLevel.Warning);
                }


                // Reversals are considered only for these transaction types. Other types keep the
                // host reply unchanged.
                if ((transactionType == "sale" ||
                    transactionType == "auth" ||
                    transactionType == "credit" ||
                    transactionType == "offline" ||
                    transactionType == "offlineauth"))
                {
#pragma warning disable 618

                    // The host approved but the card declined with AAC, so the approval is voided
                    // and the reply is rewritten as a failure. The local transactionResult stays
                    // as the host set it.
                    if (Emv.IsApproved(transactionResult) && cid != null && cid.IsAAC && transactionType != "credit")
                    {
                        deviceTransactionReply = await VoidTransactionAfterCompletionAsync(cardData, txnData, firstGenAcTags, secondGenAcResponse, deviceTransactionReply, "OfflineChip", gateId, locale).ConfigureAwait(false); // *** Workaround for TaldeTo. Chip card declines aren't emv results. ***
                    }
                    else if (transactionResult == TransactionResult.UnableToConnect)
                    {
                        // A connection failure is reversed too, so any charge the host may have
                        // recorded is cancelled. Here the reply is also rewritten as a failure.
                        deviceTransactionReply = await VoidTransactionAfterCompletionAsync(cardData, txnData, firstGenAcTags, secondGenAcResponse, deviceTransactionReply, "TimeoutReversal", gateId, locale).ConfigureAwait(false);
                    }

#pragma warning restore 618
                }

                // The POS message is shown only after any void, and it comes from the status
                // computed before the void.
                await statusUpdate(status.Pos).ConfigureAwait(false);

                // Reports the final result to the device with the device message and the possibly
                // rewritten reply. The card's second GenAC tags are preferred over the host tags
                // when present.
                result = await DeviceApi.ProcessTransactionResultAsync(txnData, cardData, transactionResult, status.Device, false, deviceTransactionReply, secondGenAcResponse.Tags ?? hostTags).ConfigureAwait(false);
                if (result.IsNotCompleted)
                {
                    return new SequenceResponse
                    {
                        Result = result,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = gateId,
                        TransactionInitiationResponse = firstGenAcResponse,
                        TransactionCompletionResponse = secondGenAcResponse,
                        DeviceMessage = GetDeviceErrorMessage(result.Code, locale)
                    };
                }

                // The CVM is read from the tags in use at this point, so after a PIN bypass it may
                // differ from the first GenAC's tags.
                var cvmDf6F = GetSelectedCvmMethod(firstGenAcTags);

                // Uses the PIN result of the first GenAC only. A bypass during a later re-entry
                // does not set this flag.
                var pinBypassOnDebit = firstGenAcResponse.PinResult == PinResultType.PinBypassed && Config.TransConfig.IsCommonDebitAID(cardData.SelectedAid);

                // A signature is needed when the card or the DF6F CVM "1E" asks for one and the
                // card accepted with TC, or when the PIN was bypassed on a common debit AID and
                // the processor requires a signature then. Example: SignatureFlag true with CID TC
                // gives Needed (captured on the device, or on the POS when the device cannot).
                // SignatureFlag true with AAC gives NotNeeded.
                var requiredSignature = ((firstGenAcResponse.SignatureFlag || cvmDf6F == "1E") && cid?.IsTC == true)
                                            || (pinBypassOnDebit && Config.ProcessorConfig.IsCommonDebitPinBypassToSignature)
                                                ? SignatureStatus.Needed
                                                : SignatureStatus.NotNeeded;

                Log.Write("EmvTransactionSequence: Signature required status: " + requiredSignature.ToString() +
                                                  ", Transaction result: " + transactionResult.ToString() +
                                                  ", Device signature flag: " + firstGenAcResponse.SignatureFlag.ToString() +
                                                  ", DF6F type: " + cvmDf6F +
                                                  ", Is PIN bypassed on Common Debit: " + pinBypassOnDebit.ToString() +
                                                  ", Common Debit bypass requires signature: " + Config.ProcessorConfig.IsCommonDebitPinBypassToSignature.ToString() + ".", LogLevel.Information);


                var detectedCardType = cardData.DetectedCardType;

                // Marks the reply as PIN debit only when the card type is not credit, gift or
                // loyalty, the country code is null or "0840", and cashback was prompted. Example:
                // a debit card with no country code and cashback prompted gives "Yes". The same
                // card without a cashback prompt gives "No".
                deviceTransactionReply.pindebit =
                    detectedCardType != CardType.Credit &&
                    detectedCardType != CardType.Gift &&
                    detectedCardType != CardType.Loyalty &&
                    (cardData.CountryCode == null || cardData.CountryCode == "0840") &&
                    cardData.PromptForCashback
                        ? "Yes" : "No";


                // This is the only completed exit. It carries the host's result, the possibly
                // voided reply and both GenAC responses.
                return new SequenceResponse
                {
                    Result = ResultType.Completed,
                    DeviceTransactionReply = deviceTransactionReply,
                    TransactionResult = transactionResult,
                    SignatureStatus = requiredSignature,
                    GateId = gateId,
                    TransactionInitiationResponse = firstGenAcResponse,
                    TransactionCompletionResponse = secondGenAcResponse,
                };


            }
        }

        /// <summary>
        /// Sends the card's second GenAC results to the host as a TLV string tied to the original
        /// gate id. It skips the post when the gate id is unparsable or no tags are available. Any
        /// non-null reply counts as success: the host's response and description are only logged.
        /// </summary>
        private async Task<DeviceResponseType> PostTransactionCompletionAsync(HalTransactionData txnData, TransactionCompletionResponse txnCompletionResult, IReadOnlyCollection<Parameter> hostTags, DeviceTransactionReply serverResponse, Func<string, Task> statusUpdate, Locale locale)
        {
            int gateIdFromResponse;
            // It re-parses the reply's gateid itself instead of using the caller's gateId, and
            // returns Completed without posting when parsing fails.
            if (!int.TryParse(serverResponse.gateid, NumberStyles.Integer, CultureInfo.InvariantCulture, out gateIdFromResponse))
            {
                Log.Write("PostTransactionCompletion: Transaction completion posting skipped.", LogLevel.Trace);
                return DeviceResponseType.Completed;
            }

            // Each EMV value is added only when the card returned it, so the list can stay empty.
            var secondGenAcTags = new List<Parameter>();

            if (txnCompletionResult.AC != null)
                secondGenAcTags.Add(new Parameter("9F26", txnCompletionResult.AC));

            if (txnCompletionResult.CID != null)
                secondGenAcTags.Add(new Parameter("9F27", txnCompletionResult.CID));

            if (txnCompletionResult.TVR != null)
                secondGenAcTags.Add(new Parameter("95", txnCompletionResult.TVR));

            if (txnCompletionResult.TSI != null)
                secondGenAcTags.Add(new Parameter("9B", txnCompletionResult.TSI));

            // Use the Completion result's authorization response code if it is valid, 
            // else use authorization response code from the host tags if it is valid, 
            // else attempt to lookup the Tag 1011 value in the host tags if 
            // The processor config says an ARC is required for the completion.

            var arc = (txnCompletionResult.ARC?.Length == 2) ? new Parameter("8A", txnCompletionResult.ARC) : hostTags?.GetParameter("8A");

            // The fallback to tag 1011 applies only when no ARC was found and the processor
            // configuration requires one.
            if (arc == null && Config.ProcessorConfig.IsArcRequiredInCompletion)
                arc = hostTags.GetParameter("1011");

            // Whichever source is picked, it is posted only when its value is a byte array of
            // exactly 2 bytes. Example: a string-valued 1011 entry is dropped.
            if (arc != null && (arc.Value.Value as byte[])?.Length == 2)
                secondGenAcTags.Add(arc.Value);

            // Script results travel inside a DF6F text parameter in the form ScriptResults=<hex>
            // rather than as raw bytes.
            if (txnCompletionResult.ScriptResults?.Length > 0)
                secondGenAcTags.Add(new Parameter("DF6F", "ScriptResults=" + txnCompletionResult.ScriptResults.ToHex()));

            // With no AC, CID, TVR, TSI, usable ARC or scripts there is nothing to send, so it
            // returns success without contacting the host.
            if (secondGenAcTags.Count == 0)
            {
                Log.Write("PostTransactionCompletion: Nothing to post in completion. Transaction completion posting skipped.", LogLevel.Information);
                return DeviceResponseType.Completed;
            }
            // The POS is told the transaction is being completed only when a post will actually be
            // made.
            await statusUpdate(locale.PosCompletingTransaction).ConfigureAwait(false);

            var commConfig = Config.CommConfig;


            // A new sender is built for each post from the current communication configuration.
            var txnSender = new Transact()
            {
                debug = Config.IsDebug,
                transURL = commConfig.TransUrl,
                statsURL = commConfig.StatsUrl
            };

            // Proxy settings are applied only when a proxy is configured. Otherwise the sender
            // keeps its own defaults.
            if (commConfig.Proxy != null)
            {
                txnSender.UsePreconfigProxy = commConfig.Proxy.UseDefaultProxy;
                txnSender.Proxy = commConfig.Proxy.Proxy;
            }

            var completionRequest = new Transact.ProcessTransactionCompletionRequest()
            {
                gateid = gateIdFromResponse,
                username = txnData.Request.username,
                password = txnData.Request.password,
                emvtags = secondGenAcTags.ToTlvString()
            };

            // This copy exists only for logging. It replaces the password with asterisks so the
            // real one is not written to the communication log.
            var loggedRequest = new Transact.ProcessTransactionCompletionRequest()
            {
                gateid = completionRequest.gateid,
                username = completionRequest.username,
                password = "********",
                emvtags = completionRequest.emvtags
            };

            Log.Write("HalInterface.PostTransactionCompletion: Raw request to the server: " + loggedRequest.Serialize(), LogLevel.Communication);

            Transact.ProcessTransactionCompletionReply response;
            try
            {
                // The completion call is synchronous and takes a timeout, so it runs on the thread
                // pool to keep the caller's flow awaitable.
                response = await Task.Run(() => txnSender.ProcessTransactionCompletion(completionRequest, Config.TransConfig.SendTransactionCompletionTimeout)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return DeviceResponseType.Error(CommandStatusType.InternalFailure, ex.Message, locale.TransactionError);
            }

            // A null reply is reported as no response with the connection-timeout message.
            if (response == null)
            {
                return DeviceResponseType.Error(CommandStatusType.NoResponse, "Payment completion timeout", locale.ConnectionTimeoutError);
            }

            Log.Write("HalInterface.PostTransactionCompletion: Server response: " + Environment.NewLine + response.recvdata, LogLevel.Communication);

            Log.Write("PostTransactionCompletion: Transaction completion posted. GateId: " + gateIdFromResponse.ToQuoted() +
                        ", Response: " + response.response.ToQuoted() +
                        ", Description: " + response.description.ToQuoted() + ".", LogLevel.Information);

            // Reached for any non-null reply, whether the host accepted the completion or not.
            return DeviceResponseType.Completed;
        }

        /// <summary>
        /// Voids a transaction after the card completion and turns the reply into a failure.
        /// emvMode picks both the void mode and the POS text. The same reply object is changed and
        /// returned whether or not the void succeeds.
        /// </summary>
        private async Task<DeviceTransactionReply> VoidTransactionAfterCompletionAsync(CardData cardData, HalTransactionData txnData, IEnumerable<Parameter> firstGenAcTags, TransactionCompletionResponse txnCompletionResult, DeviceTransactionReply serverResponse, string emvMode, int? gateId, Locale locale)
        {
            try
            {
                // The void carries the first GenAC tags merged with the second GenAC results, so
                // the host sees the card's final cryptogram data.
                var voidTags = firstGenAcTags.MergeParameters(txnCompletionResult.ToParametersCollection());

                var voidResponse = await SubmitVoidAsync(txnData, cardData, voidTags, emvMode, gateId, locale).ConfigureAwait(false);

                // Example: "OfflineChip" with void response code "0" gives PosDeclinedByChip, and
                // any other code gives the chip-declined, reversal-failed text. Any other mode
                // picks between the two connection-error texts the same way.
                serverResponse.description = emvMode == "OfflineChip" ? voidResponse.responsecode == "0" ?
                                             locale.PosDeclinedByChip :
                                             locale.PosDeclinedByChipReversalFailed :
                                             voidResponse.responsecode == "0" ?
                                             locale.PosDeclinedConnectionError :
                                             locale.PosDeclinedConnectionErrorReversalFailed;

                Log.Write("EmvTransactionSequence: Transaction reversal posted. GateId: " + serverResponse.gateid.ToQuoted() +
                          ", Response: " + voidResponse.response.ToQuoted() +
                          ", Description: " + voidResponse.description.ToQuoted() + ".", LogLevel.Information);
            }
            catch (Exception ex)
            {
                Log.Write("EmvTransactionSequence: Declined by Chip. Transaction reversal failed. Transaction GateId: " + serverResponse.gateid.ToQuoted() +
                          ". Reversal Error: " + ex.Message.ToQuoted() + ".", LogLevel.Information);

                // A void that throws is treated like a void that did not return "0", using the
                // reversal-failed text for the mode.
                serverResponse.description = emvMode == "OfflineChip" ? locale.PosDeclinedByChipReversalFailed : locale.PosDeclinedConnectionErrorReversalFailed;
            }

            // These fields are set on every path, so the caller always sees a declined reply after
            // a void attempt.
            serverResponse.responsecode = "1";
            serverResponse.response = "Fail";
            serverResponse.approved = "N";
            return serverResponse;
        }
    }
}
