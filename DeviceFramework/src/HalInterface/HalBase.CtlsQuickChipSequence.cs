/*
 * Runs the contactless or QuickChip stage of a card transaction: it reads the card's cryptogram
 * type, picks a cardholder verification method, collects a PIN when needed, submits to the host
 * and decides whether a signature is required. The main sequence first calls GetCidFromTags and
 * GetCtlsOrQcSelectedCvm. It then loops through AcceptCtlsOrQcPinAsync and SubmitTransactionAsync
 * for as long as the host answers InvalidPin and tries remain. Afterwards it reads the CVMType
 * entry of DF6F through GetSelectedCvmMethod, maps the result to prompts with GetStatusMessages
 * and reports it to DeviceApi.ProcessTransactionResultAsync. Failures return early as a
 * SequenceResponse, mostly with TransactionResult.Error. The remaining static helpers map a CID
 * type or an approved amount to messages or flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;
using static DeviceFramework.CommonTypes.CommandParameters;

namespace HalInterface
{
    /// <summary>
    /// Implements asynchronous version of the <see cref="ITaldeToDeviceAsync"/> interface
    /// through the <see cref="DeviceApi"/> interface.
    /// Additionally declares pure virtual methods to be implemented by HAL implementers.
    /// </summary>
    public abstract partial class HalBase
    {
        /// <summary>
        /// Drives one contactless or QuickChip transaction and returns a SequenceResponse whose
        /// Result is Completed only when the CVM lookup, any PIN capture, the host submission, the
        /// SubmitTransaction event and ProcessTransactionResultAsync all complete. Callers read
        /// SignatureStatus, GateId, HostTags and EmvFlowBypassedToCapturePin from it.
        /// </summary>
        private async Task<SequenceResponse> CtlsOrQuickChipTransactionSequenceAsync(
            HalTransactionData txnData, CardData cardData)
        {
            var locale = cardData.SelectedLocale;
            var transactionResult = TransactionResult.Undefined;
            var statusUpdate = txnData.StatusUpdate;
            // These card response tags are passed unchanged to every SubmitTransactionAsync call
            // and are searched again for DF6F once the loop ends.
            var ctlsCardTags = cardData.CardEntryData.ResponseList;

            // Start of CID processing
            var cidResult = GetCidFromTags(cardData);
            var result = cidResult.Item1;
            var cid = cidResult.Item2;
            // A missing or malformed 9F27 does not stop the sequence. GetCidFromTags already
            // returns a null CID in those cases, and GetCtlsOrQcSelectedCvm treats a null CID like
            // an AAC, asking for neither PIN nor signature.
            if (result.IsNotCompleted)
            {
                cid = null;
            }

            // Common Debit status affects three later decisions: the CVM rule, whether the PIN may
            // be bypassed and the signature rule.
            var isCommonDebit = Config.TransConfig.IsCommonDebitAID(cardData.SelectedAid);

            // Start of CVM processing
            var cvm = GetCtlsOrQcSelectedCvm(txnData, cardData, cid, isCommonDebit);
            // An unreadable or unsupported CVM ends the sequence before any host contact, so no
            // gate id or host tags exist yet.
            if (cvm.Result.IsNotCompleted)
            {
                return new SequenceResponse
                {
                    Result = cvm.Result,
                    TransactionResult = TransactionResult.Error,
                    SignatureStatus = SignatureStatus.NotNeeded,
                    DeviceMessage = GetDeviceErrorMessage(cvm.Result.Code, locale)
                };
            }

            bool capturePin = cvm.CapturePin;
            SignatureStatus cvmSignatureStatus = cvm.SignatureStatus;
            // Declared outside the loop so that early returns inside a later pass still report the
            // host tags from the previous pass.
            IReadOnlyCollection<Parameter> hostTags = null;
            // Stays null until a reply passes the gate id checks below. An error return in a retry
            // pass therefore reports the value left by the previous submission.
            int? gateId = null;
            // Limits TransactionCompletionAsync to one call, even when the loop repeats after an
            // invalid PIN.
            bool emvFlowBypassedToCapturePin = false;

            // PIN LOOP
            int pinEntryAttempt = 0;
            // With a configured count of 3, the first InvalidPin drops this to 2 and the second to
            // 1, which shows the last-try prompt. A third InvalidPin meets the check for a value
            // of 1 or less and ends the sequence, so at most three submissions take place.
            int pinTryRemainder = Config.TransConfig.OnlinePinTryCount;
            DeviceTransactionReply deviceTransactionReply;
            EncryptedPinData acceptPinResponse;
            // Each pass may capture a PIN, then submits exactly once. The loop repeats only when
            // the host answers InvalidPin and tries remain.
            while (true)
            {
                // Process PIN as (part of CVM) before sending transaction
                if ((capturePin && !cardData.CardEntryData.IsQuickChip) ||
                    transactionResult == TransactionResult.InvalidPin)
                {
                    // Only certain CVMs may (require) or shall (optionally) allow PIN entry to be performed
                    // outside of the EMV flow. The CVM list specifies its method rules as:
                    // "If PIN entry is supported, then enter PIN offline else fail CVM processing".
                    // The 'outside of the EMV flow' means that the POS does not call DeviceApi.PreTransactionEvent(),
                    // DeviceApi.ProcessCardResponse() and DeviceApi.PostTransactionEvent() methods as defined in the
                    // EMV flow. Instead, HAL captures PIN and later passes through the Transaction Completion.
                    if (cvm.CapturePinOutsideEmvFlow && !emvFlowBypassedToCapturePin)
                    {
                        var transactionCompletion = await DeviceApi.TransactionCompletionAsync(
                                txnData, cardData,
                                transactionResult,
                                approvedAmount: 0,
                                hostTags: null)
                            .ConfigureAwait(false);
                        if (transactionCompletion.Result.IsNotCompleted)
                        {
                            Log.Write("CtlsOrQuickChipTransactionSequence: " +
                                      "Failed to finish the transaction. " +
                                      $"{transactionCompletion.Result}", LogLevel.Error);

                            if (transactionCompletion.Result.IsNotCompleted)
                            {
                                return new SequenceResponse
                                {
                                    Result = transactionCompletion.Result,
                                    TransactionResult = TransactionResult.Error,
                                    SignatureStatus = SignatureStatus.NotNeeded,
                                    GateId = gateId,
                                    TransactionCompletionResponse = transactionCompletion,
                                    DeviceMessage =
                                        GetDeviceErrorMessage(transactionCompletion.Result.Code, locale)
                                };
                            }
                        }

                        // Set only after a completion that succeeded; a failed completion has
                        // already returned.
                        emvFlowBypassedToCapturePin = true;
                    }

                    // The post-increment passes the current attempt number and prepares the next
                    // one.
                    acceptPinResponse = await AcceptCtlsOrQcPinAsync(
                            cardData,
                            txnData,
                            statusUpdate,
                            locale,
                            isCommonDebit,
                            pinEntryAttempt++,
                            pinTryRemainder)
                        .ConfigureAwait(false);
                    // A failed, null or timed-out PIN entry ends the sequence with an Error
                    // response. The message comes from GetDeviceErrorMessage for the returned
                    // result code.
                    if (acceptPinResponse.Result.IsNotCompleted)
                    {
                        return new SequenceResponse
                        {
                            Result = acceptPinResponse.Result,
                            TransactionResult = TransactionResult.Error,
                            SignatureStatus = SignatureStatus.NotNeeded,
                            DeviceMessage = GetDeviceErrorMessage(acceptPinResponse.Result.Code, locale)
                        };
                    }
                }
                else
                {
                    // A null value means no PIN block is submitted, and it makes pindebit "No".
                    acceptPinResponse = null;
                }

                // The SubmitTransaction event is started before the host call and awaited only
                // after it, so both run at the same time. Its own failure is checked after a
                // successful submission.
                var beginSubmitTask = DeviceApi.OnTransactionEventAsync(TransactionStep.SubmitTransaction,
                    txnData, cardData);

                // Any exception from the status update, the cancellation lock or the submission
                // becomes an InternalFailure response carrying the exception message.
                try
                {
                    await statusUpdate(locale.PosProcessing).ConfigureAwait(false);
                    // Cancellation stays disabled from here on. It is enabled again only on the
                    // InvalidPin path further down.
                    await DisableTransactionCancellationAsync(
                            "CtlsOrQuickChipTransactionSequence",
                            locale)
                        .ConfigureAwait(false);

                    var response = await SubmitTransactionAsync(
                            txnData, txnData.Request, ctlsCardTags, acceptPinResponse, cardData)
                        .ConfigureAwait(false);

                    deviceTransactionReply = response.DeviceTransactionReply;

                    // "Yes" only for a debit card when a PIN step ran. A bypassed PIN also counts,
                    // because acceptPinResponse is non-null even then.
                    deviceTransactionReply.pindebit =
                        cardData.DetectedCardType == CardType.Debit &&
                        acceptPinResponse != null
                            ? "Yes"
                            : "No";

                    transactionResult = response.TransactionResult;

                    hostTags = response.HostTags;

                    // A gate id is kept only for the five listed transaction types with
                    // responsecode "0" and an integer gateid. A sale with gateid "12345" stores
                    // 12345; a void, a non-zero code or a non-numeric gateid resets it to null.
                    if ((txnData.TransactionType == "sale" ||
                         txnData.TransactionType == "auth" ||
                         txnData.TransactionType == "credit" ||
                         txnData.TransactionType == "offline" ||
                         txnData.TransactionType == "offlineauth") &&
                        deviceTransactionReply.responsecode == "0" &&
                        int.TryParse(
                                deviceTransactionReply.gateid,
                                NumberStyles.Integer,
                                CultureInfo.InvariantCulture,
                                out var gateIdValue))
                    {
                        gateId = gateIdValue;
                    }
                    else
                    {
                        gateId = null;
                    }

                    Log.Write("CtlsOrQuickChipTransactionSequence: Transaction posted, gateId: " +
                              $"{deviceTransactionReply.gateid.ToQuoted()}, Response: " +
                              $"{deviceTransactionReply.response.ToQuoted()}, Description: " +
                              $"{deviceTransactionReply.description.ToQuoted()}.",
                        LogLevel.Information);

                    // Check response code if device is Configured on REACH
                    switch (deviceTransactionReply.responsecode)
                    {
                        case "99":
                            return new SequenceResponse
                            {
                                Result = new ResultType
                                {
                                    Code = CommandStatusType.InternalFailure,
                                    Message = "Device not configured for encryption"
                                },
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                DeviceMessage = locale.TransactionError
                            };
                        case "98":
                            return new SequenceResponse
                            {
                                Result = new ResultType
                                {
                                    Code = CommandStatusType.InternalFailure,
                                    Message = "Device not configured with datakeys"
                                },
                                TransactionResult = TransactionResult.Error,
                                SignatureStatus = SignatureStatus.NotNeeded,
                                DeviceMessage = locale.TransactionError
                            };
                    }
                }
                catch (Exception e)
                {
                    return new SequenceResponse
                    {
                        Result = new ResultType
                        {
                            Code = CommandStatusType.InternalFailure,
                            Message = e.Message
                        },
                        DeviceMessage = locale.TransactionError,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        EmvFlowBypassedToCapturePin = cvm.CapturePinOutsideEmvFlow,
                        GateId = gateId,
                        HostTags = hostTags
                    };
                }

                // The submit event's result is awaited only after the host reply has been
                // processed, so a failing event still returns the reply, gate id and host tags.
                var beginSubmitResult = await beginSubmitTask.ConfigureAwait(false);
                if (beginSubmitResult.IsNotCompleted)
                {
                    return new SequenceResponse
                    {
                        Result = beginSubmitResult,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        DeviceTransactionReply = deviceTransactionReply,
                        GateId = gateId,
                        DeviceMessage = GetDeviceErrorMessage(beginSubmitResult.Code, locale),
                        HostTags = hostTags
                    };
                }

                // Any result other than InvalidPin leaves the loop, declines and errors included.
                if (transactionResult != TransactionResult.InvalidPin)
                {
                    break;
                }

                await statusUpdate(locale.PosPinInvalid).ConfigureAwait(false);
                // Lets the cardholder cancel again while the sequence waits for the next PIN
                // attempt.
                EnableTransactionCancellation("CtlsOrQuickChipTransactionSequence");

                // Stops when this was the last try or when configuration requires a new card entry
                // after a wrong PIN. The Result is Rejected, but TransactionResult keeps the
                // host's InvalidPin value.
                if (pinTryRemainder <= 1 || Config.DeviceConfig.IsInvalidPinRequiresCardEntry)
                {
                    Log.Write("CtlsOrQuickChipTransactionSequence: Invalid PIN entered. No more tries.",
                        LogLevel.Information);

                    return new SequenceResponse
                    {
                        Result = new ResultType
                        {
                            Code = CommandStatusType.Rejected,
                            Message = locale.PosDeclinedInvalidPin
                        },
                        DeviceMessage = locale.InvalidPinDecline,
                        DeviceTransactionReply = deviceTransactionReply,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        EmvFlowBypassedToCapturePin = cvm.CapturePinOutsideEmvFlow,
                        GateId = gateId,
                        HostTags = hostTags,
                        TransactionResult = transactionResult
                    };
                }

                // Decremented after the exhaustion check, so the next AcceptCtlsOrQcPinAsync call
                // sees 1 on the final attempt and shows the last-try wording.
                pinTryRemainder--;

                Log.Write("CtlsOrQuickChipTransactionSequence: Invalid PIN entered. " +
                          $"Try reminder {pinTryRemainder}",
                    LogLevel.Information);

                // Informs DeviceApi of the wrong PIN before the next capture; if that call fails,
                // the sequence ends instead of retrying.
                var invalidPinResult = await DeviceApi.OnTransactionEventAsync(
                        TransactionStep.InvalidPin, txnData, cardData)
                    .ConfigureAwait(false);
                if (invalidPinResult.IsNotCompleted)
                {
                    return new SequenceResponse
                    {
                        Result = invalidPinResult,
                        TransactionResult = TransactionResult.Error,
                        SignatureStatus = SignatureStatus.NotNeeded,
                        GateId = gateId,
                        DeviceMessage = GetDeviceErrorMessage(invalidPinResult.Code, locale),
                        HostTags = hostTags
                    };
                }
            }

            // Earlier, the SubmitTransaction returned as Approved or any other non-error result
            // A TC or AAC was generated and can be validated
            var cardBySelectedCvmValue = GetSelectedCvmMethod(ctlsCardTags);

            SignatureStatus signatureStatus;
            // True only when a PIN step ran, the cardholder bypassed it and the AID is Common
            // Debit.
            bool pinBypassedOnCommonDebit =
                acceptPinResponse != null && acceptPinResponse.IsPinBypassed && isCommonDebit;
            // A signature is considered only for approved results and never when the PIN was
            // captured outside the EMV flow. Beyond that, any one of three conditions suffices:
            // the CVM asked for a signature; DF6F's CVMType is "1E", unless the AID is Common
            // Debit and configuration ignores the selected CVM; or a Common Debit PIN bypass is
            // configured to fall back to signature.
            if (Emv.IsApproved(transactionResult) &&
                ((cvmSignatureStatus == SignatureStatus.Needed) ||
                 (cardBySelectedCvmValue == "1E" &&
                  (!isCommonDebit || !Config.ProcessorConfig.IsCommonDebitIgnoreSelectedCvm)) ||
                 (pinBypassedOnCommonDebit
                  && Config.ProcessorConfig.IsCommonDebitPinBypassToSignature)) && // PIN bypassed, Common Debit
                !cvm.CapturePinOutsideEmvFlow)
            {
                // When signatures are disabled for the transaction, a required signature is
                // reported as not needed.
                signatureStatus = txnData.IsSignatureEnabled
                    ? SignatureStatus.Needed
                    : SignatureStatus.NotNeeded;
            }
            else
            {
                signatureStatus = SignatureStatus.NotNeeded;
            }

            // Logs every input of the signature decision so the outcome can be traced.
            Log.Write($"CtlsOrQuickChipTransactionSequence: Signature required status: {signatureStatus}, " +
                      $"Transaction result: {transactionResult}, " +
                      $"Selected CVM signature: {cvmSignatureStatus}, " +
                      $"DF6F type: {cardBySelectedCvmValue}, " +
                      $"Is PIN bypassed on Common Debit: {pinBypassedOnCommonDebit}, " +
                      $"Common Debit bypass requires signature: {Config.ProcessorConfig.IsCommonDebitPinBypassToSignature}.",
                LogLevel.Information);

            // Returned unchanged when ProcessTransactionResultAsync completes; otherwise only its
            // GateId survives into the error response.
            var sequenceResponse = new SequenceResponse
            {
                Result = ResultType.Completed,
                DeviceTransactionReply = deviceTransactionReply,
                SignatureStatus = signatureStatus,
                GateId = gateId,
                TransactionResult = transactionResult,
                EmvFlowBypassedToCapturePin = cvm.CapturePinOutsideEmvFlow,
                HostTags = hostTags
            };

            // Picks the POS status text and the device message for the final TransactionResult.
            var status = GetStatusMessages(sequenceResponse.TransactionResult, locale);

            // we should invoke this callback
            await statusUpdate(status.Pos).ConfigureAwait(false);
            // If this report fails, the sequence returns an Error result even when the host
            // approved the transaction.
            var processTransactionResult =
                await DeviceApi.ProcessTransactionResultAsync(
                        txnData,
                        cardData,
                        sequenceResponse.TransactionResult,
                        status.Device,
                        cvm.CapturePinOutsideEmvFlow,
                        sequenceResponse.DeviceTransactionReply,
                        hostTags)
                    .ConfigureAwait(false);

            return processTransactionResult.IsCompleted
                ? sequenceResponse
                : new SequenceResponse
                {
                    Result = processTransactionResult,
                    TransactionResult = TransactionResult.Error,
                    SignatureStatus = SignatureStatus.NotNeeded,
                    GateId = sequenceResponse.GateId,
                    DeviceMessage = GetDeviceErrorMessage(processTransactionResult.Code, locale),
                    HostTags = hostTags
                };
        }
        
        /// <summary>
        /// Splits DF6F on '|' and takes the first entry starting with "CVMType". For "A=1|CVMType =
        /// 1E" that entry splits on '=' into "CVMType " and " 1E", and the method returns "1E". A
        /// missing tag, no CVMType entry or an entry like "CVMType=" that does not split into
        /// exactly two parts all give an empty string.
        /// </summary>
        private static string GetSelectedCvmMethod(IEnumerable<Parameter> tags)
        {
            var df6f = tags.GetParameterValue<string>("DF6F");
            if (df6f == null)
            {
                return string.Empty;
            }

            var firstOrDefault = df6f.Split(
                    new[] { '|' },
                    StringSplitOptions.RemoveEmptyEntries)
                .FirstOrDefault(param => param.StartsWith("CVMType"));
            if (firstOrDefault == null)
            {
                return string.Empty;
            }

            var splitted = firstOrDefault.Split(
                new[] { '=' },
                StringSplitOptions.RemoveEmptyEntries);

            return splitted.Length != 2
                ? string.Empty
                : splitted[1].Trim();
        }

        /// <summary>
        /// Shows the PIN entry status, builds the prompt and asks DeviceApi for the PIN. The result
        /// is returned to the sequence, which stops on any non-completed Result.
        /// </summary>
        private async Task<EncryptedPinData> AcceptCtlsOrQcPinAsync(
            CardData cardData, TransactionData txnData, Func<string, Task> statusUpdate,
            Locale locale, bool isCommonDebit, int pinEntryAttempt, int pinTryRemainder)
        {
            await statusUpdate(locale.PosPinEntry).ConfigureAwait(false);

            // determine if we can allow the cardholder to bypass the PIN entry or not
            bool allowBypass = Config.ProcessorConfig
                                   .IsPinBypassAllowedForAID(cardData.SelectedAid, !cardData.PosEntryMode.IsContactless())
                               &&
                               (!txnData.CashbackAmount.HasValue || txnData.CashbackAmount.Value == 0.0m);

            string prompt;
            // The "last" wording appears only when exactly one try remains, whether or not bypass
            // is allowed.
            if (pinTryRemainder == 1)
            {
                prompt = allowBypass ? locale.EnterPinLastCanBypass : locale.EnterPinLast;
            }
            else
            {
                prompt = allowBypass ? locale.EnterPinCanBypass : locale.EnterPin;
            }

            var pinResult = await DeviceApi.EnterPinAsync(
                    txnData,
                    cardData,
                    pinEntryAttempt,
                    allowBypass,
                    prompt,
                    locale.EnterPinProcessing)
                .ConfigureAwait(false);
            // A null reply is replaced with an InternalFailure result, so callers can always read
            // Result.
            if (pinResult == null)
            {
                Log.Write("AcceptCtlsOrQcPin: Error. DeviceApi.EnterPin returned an invalid null response.",
                    LogLevel.Error);

                return new EncryptedPinData
                {
                    Result = new ResultType(CommandStatusType.InternalFailure, "PIN entry error"),
                };
            }

            // For NoResponse the timeout wording goes into the log entry only; the returned
            // pinResult keeps the result DeviceApi gave.
            if (pinResult.Result.IsNotCompleted)
            {
                var errorResult = pinResult.Result;
                if (errorResult.Code == CommandStatusType.NoResponse)
                {
                    errorResult = new ResultType(CommandStatusType.NoResponse, locale.PosPinEntryTimeout);
                }

                Log.Write("AcceptCtlsOrQcPin: Error. DeviceApi.EnterPin failed: " +
                          $"{errorResult}",
                    LogLevel.Error);
            }
            else
            {
                Log.Write(pinResult.IsPinBypassed
                        ? "CtlsOrQuickChipTransactionSequence: PIN entry bypassed."
                        : "CtlsOrQuickChipTransactionSequence: PIN captured.",
                    LogLevel.Information);
            }

            return pinResult;
        }

        /// <summary>
        /// Returns Completed with a CID only when 9F27 holds exactly one byte. A missing tag, an
        /// empty array or a longer value returns InvalidResponse with a null CID.
        /// </summary>
        private Tuple<ResultType, CID> GetCidFromTags(CardData cardData)
        {
            var tag = cardData.CardEntryData.ResponseList.GetParameterValue<byte[]>("9F27");
            if (tag == null)
            {
                Log.Write("GetCidFromTags: Warning. CID tag 9F27 is not found in the card data.", LogLevel.Warning);
                return new Tuple<ResultType, CID>(
                    new ResultType(CommandStatusType.InvalidResponse,
                        "CID tag 9F27 is not found in the card data"), null);
            }

            if (tag.Length != 1)
            {
                Log.Write("GetCidFromTags: Error. CID tag 9F27 value is invalid.", LogLevel.Error);
                return new Tuple<ResultType, CID>(
                    new ResultType(CommandStatusType.InvalidResponse, "CID tag 9F27 value is invalid"), null);
            }

            var cid = new CID(tag[0]);

            Log.Write("GetCidFromTags: Card returned CID of type " + cid.OfType + ".", LogLevel.Information);
            return new Tuple<ResultType, CID>(ResultType.Completed, cid);
        }

        /// <summary>
        /// Decides whether a PIN is needed, whether it must be captured outside the EMV flow and
        /// whether a signature is needed. Every path except an unreadable 9F34 or an unsupported
        /// method returns Completed.
        /// </summary>
        private SelectedCvmResponse GetCtlsOrQcSelectedCvm(
            ITransactionAmounts txnData, CardData cardData, CID cid1, bool isCommonDebit)
        {
            bool capturePin = false;
            var signatureStatus = SignatureStatus.NotNeeded;
            // With no CID, or when the card declined with an AAC, no PIN and no signature are
            // requested and the CVM tags are never read.
            if (cid1 == null || cid1.IsAAC)
            {
                return new SelectedCvmResponse
                {
                    Result = ResultType.Completed,
                    CapturePin = false,
                    SignatureStatus = signatureStatus
                };
            }

            // This branch uses an amount rule instead of the card's choice: a PIN is needed when
            // the total exceeds the AID's contactless CVM limit or when cashback is non-zero. With
            // a limit of 50.00, a total of 60.00 asks for a PIN, while exactly 50.00 does not
            // because the comparison is strict.
            if (isCommonDebit && Config.ProcessorConfig.IsCommonDebitIgnoreSelectedCvm)
            {
                var cvmLimit = Config.ProcessorConfig.GetCtlsEmvCvmLimitByAid(cardData.SelectedAid);

                if (txnData.TotalAmount > cvmLimit ||
                    (txnData.CashbackAmount.HasValue && txnData.CashbackAmount.Value != 0.0m))
                {
                    capturePin = true;
                }

                Log.Write($"CtlsOrQuickChipTransactionSequence: The selected AID {cardData.SelectedAid.ToQuoted()}" +
                          $" is a Common Debit. CVM limit: {cvmLimit.ToString("N2", CultureInfo.InvariantCulture)}" +
                          $", PIN entry: {capturePin}.",
                    LogLevel.Information);

                return new SelectedCvmResponse
                {
                    Result = ResultType.Completed,
                    CapturePin = capturePin,
                    SignatureStatus = signatureStatus
                };
            }

            // Stays 0 when the method comes from SelectedCvm. It is set from 9F34 or by the
            // cashback override, and it feeds the default-case check and the error text.
            byte cvmCode = 0x00;
            var hasCashback = txnData.CashbackAmount.HasValue && txnData.CashbackAmount.Value != 0.0m;

            CvmMethodType cvmMethod;
            if (cardData.CardEntryData.SelectedCvm.HasValue)
            {
                cvmMethod = cardData.CardEntryData.SelectedCvm.Value;
            }
            else
            {
                // Without a preselected CVM, the method byte is taken from the CVM Results tag
                // 9F34; an invalid value ends the lookup as InvalidResponse.
                var cv = new CvmResultType(cardData.CardEntryData.GetTagValue("9F34"));
                if (!cv.IsValid)
                {
                    return new SelectedCvmResponse
                    {
                        Result = new ResultType(CommandStatusType.InvalidResponse, "Unable to obtain selected CVM"),
                        CapturePin = false,
                        SignatureStatus = signatureStatus
                    };
                }

                cvmMethod = cv.CvmMethod;
                cvmCode = cv.CvmMethodByte;
            }

            bool capturePinOutsideEmvFlow = false;

            // Cashback, Contactless, Online, Signature
            if (hasCashback &&
                cvmMethod != CvmMethodType.PinOnlineEnciphered &&
                cardData.PosEntryMode.IsContactless())
            {
                cvmMethod = CvmMethodType.PinOnlineEnciphered;
                cvmCode = 0x02;
                capturePinOutsideEmvFlow = true;
            }

            // The goto statements share one success return. Online PIN sets capturePin, the
            // signature methods set Needed, and the remaining listed methods keep both defaults.
            switch (cvmMethod)
            {
                case CvmMethodType.PinOnlineEnciphered:
                    capturePin = true;
                    goto case CvmMethodType.FailCvm;
                case CvmMethodType.PinByIccPlainAndSig:
                case CvmMethodType.PinByIccEncipheredAndSig:
                case CvmMethodType.Signature:
                    signatureStatus = SignatureStatus.Needed;
                    goto case CvmMethodType.FailCvm;
                case CvmMethodType.FailCvm:
                case CvmMethodType.PinByIccPlain:
                case CvmMethodType.PinByIccEnciphered:
                case CvmMethodType.NoCvm:
                case CvmMethodType.NotPerformed:
                    Log.Write("CtlsOrQuickChipTransactionSequence: Selected CVM method: " + cvmMethod +
                              $", Capture PIN: {capturePin}, Signature: {signatureStatus}.",
                        LogLevel.Information);

                    return new SelectedCvmResponse
                    {
                        Result = ResultType.Completed,
                        CapturePin = capturePin,
                        CapturePinOutsideEmvFlow = capturePinOutsideEmvFlow,
                        SignatureStatus = signatureStatus
                    };

                // Unlisted methods are rejected with their code in the message. The exception is
                // cvmCode 40 on the brand checked here, which is handled as FailCvm with no PIN
                // and no signature.
                default:
                    // Fail CVM, Signature, No CVM as per Table D.20 CVM Code Description, Systems Technical
                    // Group of UnionPay International. EMV UPI Terminal Technical Specifications v4.0.1.
                    if (cvmCode == 40 && cardData.CardBrand == Brand.UnionPay)
                    {
                        goto case CvmMethodType.FailCvm;
                    }

                    return new SelectedCvmResponse
                    {
                        Result = new ResultType(
                            CommandStatusType.InvalidResponse,
                            "Unsupported CVM action code '0x" + cvmCode.ToHex() + "'."),
                        CapturePin = false,
                        SignatureStatus = signatureStatus
                    };
            }
        }

        /// <summary>
        /// Falls back to Locale.Default() when no locale is given. Results not listed, such as a
        /// decline or an error, get the generic decline pair.
        /// </summary>
        private static ReplyMessageType GetStatusMessages(
            TransactionResult txnResult, Locale locale)
        {
            if (locale == null)
            {
                locale = Locale.Default();
            }

            switch (txnResult)
            {
                case TransactionResult.Approved:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosApproved,
                        Device = locale.ApprovedMessage
                    };

                case TransactionResult.ApprovedPartially:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosApprovedPartially,
                        Device = locale.ApprovedPartiallyMessage
                    };

                case TransactionResult.InvalidPin:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosDeclinedInvalidPin,
                        Device = locale.InvalidPinDecline
                    };

                case TransactionResult.PinTryExceeded:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosDeclinedPinTryLimit,
                        Device = locale.PinTryLimitExceeded
                    };

                case TransactionResult.UnableToConnect:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosDeclinedConnectionError,
                        Device = locale.ConnectionErrorDecline
                    };

                case TransactionResult.VoiceReferral:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosDeclinedReferral,
                        Device = locale.VoiceReferralDecline
                    };

                default:
                    return new ReplyMessageType
                    {
                        Pos = locale.PosDeclined,
                        Device = locale.DeclinedMessage
                    };
            }
        }

        /// <summary>
        /// For a TC the outcome depends only on isApprovedPartially. For an AAC, an approved host
        /// result is shown as a chip decline and other results follow the same mapping as
        /// GetStatusMessages. Any other CID type returns default(ReplyMessageType).
        /// </summary>
        private static ReplyMessageType GetStatusMessagesContact(
            CID cid2, TransactionResult txnResult, bool isApprovedPartially, Locale locale)
        {
            switch (cid2.OfType)
            {
                case CidType.TC:

                    return isApprovedPartially
                        ? new ReplyMessageType
                        {
                            Pos = locale.PosApprovedPartially,
                            Device = locale.ApprovedPartiallyMessage
                        }
                        : new ReplyMessageType
                        {
                            Pos = locale.PosApproved,
                            Device = locale.ApprovedMessage
                        };

                case CidType.AAC:
                    switch (txnResult)
                    {
                        case TransactionResult.Approved:
                        case TransactionResult.ApprovedPartially:
                            return new ReplyMessageType
                            {
                                Pos = locale.PosDeclinedByChip,
                                Device = locale.ChipDecline
                            };

                        case TransactionResult.InvalidPin:
                            return new ReplyMessageType
                            {
                                Pos = locale.PosDeclinedInvalidPin,
                                Device = locale.InvalidPinDecline
                            };

                        case TransactionResult.PinTryExceeded:
                            return new ReplyMessageType
                            {
                                Pos = locale.PosDeclinedPinTryLimit,
                                Device = locale.PinTryLimitExceeded
                            };

                        case TransactionResult.UnableToConnect:
                            return new ReplyMessageType
                            {
                                Pos = locale.PosDeclinedConnectionError,
                                Device = locale.ConnectionErrorDecline
                            };

                        case TransactionResult.VoiceReferral:
                            return new ReplyMessageType
                            {
                                Pos = locale.PosDeclinedReferral,
                                Device = locale.VoiceReferralDecline
                            };

                        default:
                            return new ReplyMessageType
                            {
                                Pos = locale.PosDeclined,
                                Device = locale.DeclinedMessage
                            };
                    }

                default:
                    return default(ReplyMessageType);
            }
        }

        /// <summary>
        /// True only when the text parses as an invariant-culture number and differs from the
        /// total: "10.00" against 12.00 gives true, while "12.00" or unparsable text gives false.
        /// </summary>
        private static bool IsApprovedPartially(string approvedAmountStr, decimal totalAmount)
        {
            return decimal.TryParse(approvedAmountStr,
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out var approvedAmount)
                   && totalAmount != approvedAmount;
        }
    }
}
