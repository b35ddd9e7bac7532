/*
 * Accepts a payment card for a transaction and returns a CardData that holds either the read card
 * or only a failure Result. AcceptCardAsync checks the device configuration first. It then takes
 * one of two paths: ReadCardAsync for swiped, inserted or tapped cards, or ReadKeyedCardAsync for
 * manual entry. After that it rejects disabled card types and cashback the card cannot take.
 * ReadCardAsync loops over device reads: it changes the prompt or the fallback type and reads
 * again until a result ends the loop, then runs the per-entry-mode processing and encryption.
 * Every step is bracketed by ReadCardBegin/ReadCardEnd events and results sent through DeviceApi,
 * and failures are turned into CardData results by ReadCardErrorResponseAsync.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;

namespace HalInterface
{
    /// <summary>
    /// Base HAL implementation.
    /// </summary>
    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        private IDeviceApi _deviceApi;
        private IDeviceComm _comm;
        private bool _deviceConnected;
        private ResponseSession _formSession;

        private const string CANCELLATION_NOT_ALLOWED = "Cancellation is not allowed at the moment.";

        /// <summary>
        /// Derived classes build the device API from the communication channel, INI configuration
        /// and logger; the result comes back wrapped in an IResponse rather than being returned
        /// directly.
        /// </summary>
        public abstract IResponse<IDeviceApi> CreateDeviceApi(IDeviceComm comm, IniConfig ini, ILogger log);
        public abstract Assembly GetAssembly();

        /// <summary>
        /// Every error and information message in the card reading flow below is written through
        /// this logger; the protected setter lets derived classes assign it.
        /// </summary>
        protected ILogger Log { get; set; }

        /// <summary>
        /// Reads and analyzes the card to make sure we can proceed for payment transactions.
        /// </summary>
        private async Task<CardData> AcceptCardAsync(TransactionData txnData, CardData cardData)
        {
            // Manual entry and the physical reader are exclusive here: when manual entry is
            // enabled the keyed path runs and no swipe, insert or tap is attempted.
            bool isSwipeAllowed = !txnData.IsManualEnabled;
            Locale locale = txnData.SelectedLocale;

            try
            {
                // The configuration check runs before any device call, so an unconfigured device
                // gets a Rejected result without a card prompt.
                if (!Config.DeviceConfig.IsDeviceConfigured)
                {
                    var result = new ResultType()
                    {
                        Code = CommandStatusType.Rejected,
                        Message = "The device is not properly configured"
                    };

                    // No card data is passed, so the error message lookup treats the card read
                    // result as Success and relies on the result and the TransactionError device
                    // text.
                    return await ReadCardErrorResponseAsync(result, locale.TransactionError, txnData).ConfigureAwait(false);
                }
                CardEntryResult cardEntryResult;
                ResultType result3;
                if (isSwipeAllowed)
                {
                    // The caller's cardData is passed through; when it is not null, ReadCardAsync
                    // treats the card as already entered and hands it to the ReadCardBegin event.
                    cardData = await ReadCardAsync(txnData, cardData).ConfigureAwait(false);
                    cardEntryResult = cardData.CardEntryData;
                    result3 = cardData.Result;
                    // A null device message is passed, so the text shown on the device comes from
                    // GetCardEntryErrorMessage alone.
                    if (result3.IsNotCompleted)
                    {
                        Log.Write("AcceptCard: Error. Failed to read the card. " + result3.ToString(), LogLevel.Error);
                        return await ReadCardErrorResponseAsync(result3, null, txnData, cardData).ConfigureAwait(false);
                    }
                    // ReadCardAsync lets ApplicationBlocked and CardBlocked through as completed
                    // results, so they are turned into declines here, after the read has finished.
                    CardReadResultType cardReadResult = cardEntryResult.CardReadResult;
                    if (cardReadResult == CardReadResultType.ApplicationBlocked)
                    {
                        Log.Write("AcceptCard: Error. Application blocked, terminating transaction.", LogLevel.Error);
                        return await ReadCardErrorResponseAsync(result3, locale.DeclinedAppBlocked, txnData, cardData).ConfigureAwait(false);
                    }
                    if (cardReadResult == CardReadResultType.CardBlocked)
                    {
                        Log.Write("AcceptCard: Error. Card blocked, terminating transaction.", LogLevel.Error);
                        // Card blocked shows the same DeclinedAppBlocked device text as
                        // application blocked.
                        return await ReadCardErrorResponseAsync(result3, locale.DeclinedAppBlocked, txnData, cardData).ConfigureAwait(false);
                    }
                }
                else
                {
                    // Keyed entry reports its failures by throwing ErrorException, which the first
                    // catch block below turns into an error response.
                    cardData = await ReadKeyedCardAsync(txnData).ConfigureAwait(false);
                    ResultType result2 = cardData.Result;
                    result3 = cardData.Result;
                    if (result3.IsNotCompleted)
                    {
                        Log.Write("AcceptCard: Error. Failed to read the keyed card. " + result2.ToString(), LogLevel.Error);
                        return await ReadCardErrorResponseAsync(result2, null, txnData, cardData).ConfigureAwait(false);
                    }
                }

                // The card type check applies only to swiped and keyed cards; chip and contactless
                // entries skip it. At least one of debit, credit, loyalty or gift must be enabled.
                CardEntryMode posEntryMode = cardData.PosEntryMode;
                if (posEntryMode == CardEntryMode.Msr || posEntryMode == CardEntryMode.Keyed)
                {
                    if (!txnData.IsDebitEnabled && !txnData.IsCreditEnabled && !txnData.IsLoyaltyCardEnabled && !txnData.IsGiftCardEnabled)
                    {
                        Log.Write("AcceptCard: Error. All card types is disabled, unable to perform a transaction.", LogLevel.Error);
                        result3 = new ResultType()
                        {
                            Code = CommandStatusType.InvalidRequest,
                            Message = "All card types is disabled"
                        };

                        return await ReadCardErrorResponseAsync(result3, null, txnData, cardData).ConfigureAwait(false);
                    }
                }
                // A null cashback amount skips the check entirely, and a zero amount never fails
                // it.
                decimal? cashbackAmount = txnData.CashbackAmount;
                if (cashbackAmount.HasValue)
                {
                    cashbackAmount = txnData.CashbackAmount;
                    // Rejects a non-zero cashback when the card does not prompt for cashback, or
                    // when it was tapped and cashback on contactless is disabled. Example:
                    // cashback 10, PromptForCashback true, contactless entry, contactless cashback
                    // disabled gives InvalidRequest. The same card inserted passes.
                    if (!(cashbackAmount.GetValueOrDefault() == 0 && cashbackAmount.HasValue) &&
                            (!cardData.PromptForCashback || (Extensions.IsContactless(cardData.PosEntryMode) && !Config.ProcessorConfig.IsCashbackEnabledOnContactless)))
                    {
                        Log.Write("AcceptCard: Error. Cashback is requested before the card entry, but it is not allowed for the card.", LogLevel.Error);
                        result3 = new ResultType()
                        {
                            Code = CommandStatusType.InvalidRequest,
                            Message = locale.PosCashbackNotSupported
                        };
                        // The POS text goes into the Result while the device shows
                        // CashbackNotSupported.
                        return await ReadCardErrorResponseAsync(result3, locale.CashbackNotSupported, txnData, cardData).ConfigureAwait(false);
                    }
                }
                return cardData;
            }
            catch (ErrorException ex)
            {
                var result = new ResultType()
                {
                    Code = ex.ResultCode,
                    Message = ex.Description
                };

                return await ReadCardErrorResponseAsync(result, ex.DeviceMessage, txnData).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var result = new ResultType()
                {
                    Code = CommandStatusType.InternalFailure,
                    Message = ex.Message
                };
                return await ReadCardErrorResponseAsync(result, null, txnData).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Builds the POS and device message pair and reports ReadCardEnd to the device with the
        /// original code and the POS message. It returns a fresh CardData whose only set field is
        /// Result, so the read card data is never handed back on an error.
        /// </summary>
        private async Task<CardData> ReadCardErrorResponseAsync(ResultType txnResult, string deviceMessage, TransactionData txnData, CardData cardData = null)
        {
            Locale locale = txnData.SelectedLocale;
            Log.Write("ReadCardErrorResponse: Card read error: " + txnResult.ToString(), LogLevel.Error);

            // Without card data or entry data, the read result defaults to Success, so the message
            // depends only on the result and deviceMessage.
            var message = GetCardEntryErrorMessage(txnResult, cardData?.CardEntryData?.CardReadResult ?? CardReadResultType.Success, deviceMessage, locale);
            var result = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, new ResultType(txnResult.Code, message.Pos), message.Device, txnData, cardData).ConfigureAwait(false);
            // If the device acknowledges the error, the caller sees Rejected with the POS message;
            // otherwise it sees the device's own result, such as a cancellation.
            return new CardData() { Result = result.IsCompleted ? new ResultType(CommandStatusType.Rejected, message.Pos) : result };
        }

        /// <summary>
        /// Reads a card through the device, retrying inside one loop until an entry is accepted or
        /// a terminating result is returned. It then applies the entry mode processing, encrypts
        /// the data, and raises the ReadCardEnd event before returning the filled cardData.
        /// </summary>
        private async Task<CardData> ReadCardAsync(TransactionData txnData, CardData cardData)
        {
            Locale locale = txnData.SelectedLocale;
            // Line breaks in the prompt become spaces. The first version is kept so the prompt can
            // be restored after a chip card is swiped.
            string cardEntryMessage = txnData.GetEntryPrompt(false, locale).Replace('\n', ' ');
            string cardEntryMessageOriginal = cardEntryMessage;
            FallbackType fallbackType = FallbackType.None;
            var transConfig = Config.TransConfig;

            bool isCardAlreadyEntered;
            // A fresh CardData starts as Rejected, and only the success path at the end sets it to
            // Completed.
            if (cardData == null)
            {
                cardData = new CardData
                {
                    Result = new ResultType
                    {
                        Code = CommandStatusType.Rejected
                    }
                };
                isCardAlreadyEntered = false;
            }
            else
            {
                // Passing cardData to the ReadCardBegin event depends on this flag; it becomes
                // true after the first device read, so every retry passes the card data.
                isCardAlreadyEntered = true;
            }
            ResultType result;
            CardEntryMode cardEntryMode;
            CardEntryResult cardEntryResult;
            CardReadResultType cardReadResult;
            // Each pass raises ReadCardBegin, reads the card and classifies the result. A continue
            // reads again with the updated prompt and fallback type, and only the final else
            // branch breaks out to the processing below.
            while (true)
            {
                // Wait for the deferred amounts or total amount
                if (!txnData.IsDeferredAmounts)
                {
                    // Runs on every pass, so each retry refreshes the totals before the card
                    // prompt when amounts are not deferred.
                    OnTotalsUpdate(txnData);
                }

                // A failed begin event has already been reported to the device by
                // ProcessEventAsync, so only its result is returned.
                var result2 = await ProcessEventAsync(TransactionStep.ReadCardBegin, txnData, isCardAlreadyEntered ? cardData : null).ConfigureAwait(false);
                if (result2.IsFailure)
                {
                    return new CardData { Result = result2.Data };
                }

                cardEntryResult = await DeviceApi.ReadCardAsync(txnData, fallbackType, cardEntryMessage).ConfigureAwait(false);
                result = cardEntryResult.Result;
                isCardAlreadyEntered = true;
                // A failed device read returns at once without a ReadCardEnd notification; the
                // device message for it is derived from the read result.
                if (result.IsNotCompleted)
                {
                    var message = GetCardEntryErrorMessage(result, cardEntryResult.CardReadResult, null, locale);
                    return new CardData { Result = result, DeviceMessage = message.Device };
                }
                cardEntryMode = cardEntryResult.PosEntryMode;
                // The entry data is stored on cardData before the brand lookup, which reads the
                // PAN from cardData.
                cardData.CardEntryData = cardEntryResult;

                // Fallback only possible on swipe
                if (fallbackType != FallbackType.None && cardEntryMode != CardEntryMode.Msr)
                {
                    fallbackType = FallbackType.None;
                }

                // Determine card brand
                if (!string.IsNullOrEmpty(cardEntryResult.SelectedAid))
                {
                    cardData.CardBrand = transConfig.GetBrandByRid(cardEntryResult.SelectedAid);
                }
                else if (!string.IsNullOrEmpty(cardData.Pan))
                {
                    cardData.CardBrand = transConfig.GetBrandByPanBin(cardData.Pan);
                }
                else
                {
                    cardData.CardBrand = Brand.Default;
                }

                cardReadResult = cardEntryResult.CardReadResult;
                // On unattended terminals an Amex swipe ends the read when it is any kind of
                // fallback. That includes swiping a chip card while the MSR fallback prompt is
                // shown; such a swipe becomes FallbackNotAllowed and is stopped by the switch
                // below.
                if (transConfig.IsUnattended && cardData.CardBrand == Brand.Amex && cardEntryMode == CardEntryMode.Msr)
                {
                    if (cardReadResult == CardReadResultType.FallbackTech || cardReadResult == CardReadResultType.FallbackMsr ||
                            cardReadResult == CardReadResultType.QuickChipFallback ||
                            (fallbackType == FallbackType.FallbackMSR && IsChipCard(cardEntryResult.ServiceCode)))
                    {
                        Log.Write("ReadCard: Amex MSR fallback detected. Amex does not allow fallback on unattended, transaction will be terminated.", LogLevel.Information);
                        cardEntryResult.CardReadResult = (cardReadResult = CardReadResultType.FallbackNotAllowed);
                    }
                }
                // Results handled here either end the read or retry it before the entry mode
                // checks run.
                switch (cardReadResult)
                {
                    // These four results end the read after the ReadCardEnd event. The returned
                    // Result is Completed with the entry data when the event succeeds, so the
                    // caller decides what to do with the card read result.
                    case CardReadResultType.CardNotSupported:
                    case CardReadResultType.CardExpired:
                    case CardReadResultType.ContactlessLimitExceeded:
                    case CardReadResultType.FallbackNotAllowed:
                        {
                            var response = await ProcessEventAsync(TransactionStep.ReadCardEnd, txnData, cardData).ConfigureAwait(false);
                            return new CardData
                            {
                                Result = response.IsSuccess ? ResultType.Completed : response.Data,
                                CardEntryData = cardEntryResult
                            };
                        }
                    // A terminal decline returns Rejected with the decline description and
                    // DeclinedMessage for the device, without a ReadCardEnd notification.
                    case CardReadResultType.DeclinedByTerminal:
                        {
                            result = new ResultType(CommandStatusType.Rejected, GetCardEntryErrorDescription(cardReadResult, locale));
                            return new CardData
                            {
                                Result = result,
                                DeviceMessage = locale.DeclinedMessage,
                                CardEntryData = cardEntryResult
                            };
                        }
                    // The card refused the tap, so the loop reads again with the tap-not-supported
                    // prompt, leaving the customer to insert or swipe.
                    case CardReadResultType.TryAnotherInterface:
                        cardEntryMessage = locale.PosTapNotSupported;
                        Log.Write("ReadCard: Tap not supported by the card, the card must be inserted or swiped.", LogLevel.Information);
                        continue;
                }
                // Disabled entry modes follow the same pattern: prefix the prompt, show a
                // not-supported message, and read again if the device acknowledges; otherwise
                // return the device result. Prefixes build up, so two rejected swipes give "Swipe
                // Disabled. Swipe Disabled. " before the prompt.
                if (!txnData.IsMsrEnabled && cardEntryMode == CardEntryMode.Msr)
                {
                    Log.Write("ReadCard: Error. Swipe not allowed.", LogLevel.Information);
                    cardEntryMessage = "Swipe Disabled. " + cardEntryMessage;
                    result = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, ResultType.Completed, locale.SwipeNotSupported, txnData, cardData).ConfigureAwait(false);
                    if (result.IsCompleted)
                    {
                        continue;
                    }
                    return new CardData
                    {
                        Result = result,
                        CardEntryData = cardEntryResult
                    };
                }
                // An inserted card must be removed before the message is shown; if removal does
                // not complete, its result is returned.
                if (!txnData.IsEmvEnabled && cardEntryMode == CardEntryMode.ContactEmv)
                {
                    Log.Write("ReadCard: Error. Insertion not allowed.", LogLevel.Information);
                    cardEntryMessage = "Insertion Disabled. " + cardEntryMessage;
                    result = await DeviceApi.RemoveCardAsync(txnData, cardData).ConfigureAwait(false);
                    if (result.IsNotCompleted)
                    {
                        return new CardData
                        {
                            Result = result,
                            CardEntryData = cardEntryResult
                        };
                    }
                    result = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, ResultType.Completed, locale.InsertionNotSupported, txnData, cardData).ConfigureAwait(false);
                    if (result.IsCompleted)
                    {
                        continue;
                    }
                    return new CardData
                    {
                        Result = result,
                        CardEntryData = cardEntryResult
                    };
                }
                // ContactlessType.None rejects every contactless entry mode.
                if (txnData.ContactlessMode == ContactlessType.None && cardEntryMode.IsContactless())
                {
                    Log.Write("ReadCard: Error. Contactless tap not allowed.", LogLevel.Information);
                    cardEntryMessage = "Tap Disabled. " + cardEntryMessage;
                    result = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, ResultType.Completed, locale.TapNotSupported, txnData, cardData).ConfigureAwait(false);
                    if (result.IsCompleted)
                    {
                        continue;
                    }
                    return new CardData
                    {
                        Result = result,
                        CardEntryData = cardEntryResult
                    };
                }
                // MSD mode accepts contactless MSD taps but rejects contactless EMV taps.
                if (txnData.ContactlessMode == ContactlessType.MSD && cardEntryMode == CardEntryMode.ContactlessEmv)
                {
                    Log.Write("ReadCard: Error. Contactless EMV tap not allowed.", LogLevel.Information);
                    cardEntryMessage = "EMV Tap Disabled. " + cardEntryMessage;
                    result = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, ResultType.Completed, locale.EmvTapNotSupported, txnData, cardData).ConfigureAwait(false);
                    if (result.IsCompleted)
                    {
                        continue;
                    }
                    return new CardData
                    {
                        Result = result,
                        CardEntryData = cardEntryResult
                    };
                }
                // For a bad read that came from a swipe, the loop reads again with the prompt
                // unchanged. Any other entry switches to technical fallback with the
                // swipe-fallback prompt.
                if (cardReadResult == CardReadResultType.ChipReaderFailure ||
                        cardReadResult == CardReadResultType.BadCardRead ||
                        cardReadResult == CardReadResultType.BadCard ||
                        cardReadResult == CardReadResultType.BadTrackData)
                {
                    if (cardEntryMode == CardEntryMode.Msr) continue;

                    Log.Write("ReadCard: Technical fallback detected.", LogLevel.Information);
                    fallbackType = FallbackType.FallbackTech;
                    cardEntryMessage = locale.PosSwipeFallbackTech;

                    // Traced: a contactless entry goes straight to the next pass; for an inserted
                    // card, a completed removal also goes to the next pass. A removal that does
                    // not complete is reported with TransactionError and returned.
                    bool responseIsSuccess = cardEntryMode == CardEntryMode.ContactEmv;
                    if (responseIsSuccess)
                    {
                        result = await DeviceApi.RemoveCardAsync(txnData, cardData).ConfigureAwait(false);
                        responseIsSuccess = result.IsNotCompleted;
                    }
                    if (!responseIsSuccess) continue;

                    ResultType endResult = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, ResultType.Completed, locale.TransactionError, txnData, cardData).ConfigureAwait(false);
                    return new CardData { Result = endResult.IsCompleted ? result : endResult };
                }
                else if (cardReadResult == CardReadResultType.ChipCardSwiped)
                {
                    fallbackType = FallbackType.None;
                    cardEntryMessage = cardEntryMessageOriginal;
                    continue;
                }
                else if (cardReadResult == CardReadResultType.CandidatesListEmpty || cardReadResult == CardReadResultType.CardNotSupported)
                {
                    Log.Write("ReadCard: MSR fallback detected.", LogLevel.Information);
                    fallbackType = FallbackType.FallbackMSR;
                    cardEntryMessage = locale.PosSwipeFallbackMsr;
                    continue;
                }
                else
                {
                    // Any result not handled above leaves the loop, including Success, the
                    // device-reported fallbacks and the blocked results.
                    break;
                }
            }

            // Handle the cases that are failures, but we need to return the result
            // to allow the Business layer to launch software fallback.
            if (cardReadResult == CardReadResultType.FallbackTech)
            {
                fallbackType = FallbackType.FallbackTech;
                cardReadResult = CardReadResultType.Success;
            }
            else if (cardReadResult == CardReadResultType.FallbackMsr)
            {
                fallbackType = FallbackType.FallbackMSR;
                cardReadResult = CardReadResultType.Success;
            }
            // Handle Application Blocked and Card Blocked cases as if it is a success
            // in order to return the result to Business.
            if (cardReadResult != CardReadResultType.ApplicationBlocked && cardReadResult != CardReadResultType.CardBlocked)
            {
                if (cardReadResult != CardReadResultType.Success)
                {
                    // Any other leftover read result is reported with TransactionError and
                    // returned as Rejected with its description, or as the device result if the
                    // device did not acknowledge.
                    result = new ResultType(CommandStatusType.Rejected, GetCardEntryErrorDescription(cardReadResult, locale));
                    var result3 = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, result, locale.TransactionError, txnData, cardData).ConfigureAwait(false);
                    return new CardData
                    {
                        Result = result3.IsCompleted ? result : result3,
                        DeviceMessage = locale.TransactionError,
                        CardEntryData = cardEntryResult
                    };
                }
                // Processing is chosen by entry mode; the contactless EMV processing is
                // synchronous while the others are awaited.
                switch (cardData.PosEntryMode)
                {
                    case CardEntryMode.ContactEmv:
                        await ProcessEmvCardDataAsync(txnData, cardData).ConfigureAwait(false);
                        break;
                    case CardEntryMode.ContactlessMsd:
                        await ProcessCtlsMsdCardDataAsync(txnData, cardData).ConfigureAwait(false);
                        break;
                    case CardEntryMode.Msr:
                        await ProcessMsrCardDataAsync(txnData, cardData).ConfigureAwait(false);
                        break;
                    case CardEntryMode.ContactlessEmv:
                        ProcessEmvCtlsCardData(txnData, cardData);
                        break;
                    default:
                        // An entry mode with no processing is reported and rejected with a message
                        // that names the mode.
                        var result4 = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, ResultType.Completed, locale.TransactionError, txnData, cardData).ConfigureAwait(false);
                        return new CardData
                        {
                            Result = result4.IsCompleted ? new ResultType(CommandStatusType.Rejected, "Transaction error, the card entry mode '" + cardData.PosEntryMode.ToString() + "' is not supported.") : result4,
                            DeviceMessage = locale.TransactionError,
                            CardEntryData = cardEntryResult
                        };
                }
            }

            // Contactless EMV never carries a fallback type, even if one was set on an earlier
            // pass.
            cardData.Fallback = (cardEntryMode == CardEntryMode.ContactlessEmv ? FallbackType.None : fallbackType);
            // Only Success and the two fallback results are encrypted, so blocked cards reach the
            // caller without encrypted data.
            if (cardEntryResult.CardReadResult == CardReadResultType.Success || cardEntryResult.CardReadResult == CardReadResultType.FallbackTech || cardEntryResult.CardReadResult == CardReadResultType.FallbackMsr)
            {
                cardData.EncryptedCardData = await DeviceApi.GetEncryptedDataAsync(txnData, cardData).ConfigureAwait(false);
            }
            cardData.Result = ResultType.Completed;
            // The ReadCardEnd event comes last, after processing and encryption, so the handler
            // sees the finished card data.
            var result5 = await ProcessEventAsync(TransactionStep.ReadCardEnd, txnData, cardData).ConfigureAwait(false);
            if (result5.IsSuccess)
            {
                return cardData;
            }
            return new CardData
            {
                Result = result5.Data,
                CardEntryData = cardEntryResult
            };
        }

        /// <summary>
        /// Returns true only for a three-character service code that parses and reports chip
        /// technology. An empty code, a wrong length or any parsing exception gives false. It is
        /// used in the unattended Amex fallback check.
        /// </summary>
        private static bool IsChipCard(string serviceCode)
        {
            if (string.IsNullOrEmpty(serviceCode))
            {
                return false;
            }
            if (serviceCode.Length != 3)
            {
                return false;
            }
            try
            {
                ServiceCodeData serviceCodeData = new ServiceCodeData(serviceCode);
                return serviceCodeData.Technology == TechnologyType.Chip;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Raises a transaction event on the device; a completed result is wrapped as Success.
        /// Otherwise the failure is logged and shown with the device error message for its code. It
        /// is returned as Failure with the original result if the device acknowledged, or the
        /// device's own result if not.
        /// </summary>
        private async Task<IResponse<ResultType>> ProcessEventAsync(TransactionStep step, TransactionData txnData, CardData cardData)
        {
            ResultType result = await DeviceApi.OnTransactionEventAsync(step, txnData, cardData).ConfigureAwait(false);
            if (result.IsCompleted)
            {
                return Response<ResultType>.Success(result);
            }
            Log.Write("ReadCard: Error. Wait for the deferred amounts has failed. " + result.ToString(), LogLevel.Error);
            var result2 = await DeviceApi.OnTransactionResultAsync(step, result, GetDeviceErrorMessage(result.Code, txnData.SelectedLocale), txnData, cardData).ConfigureAwait(false);
            return Response<ResultType>.Failure(result2.IsCompleted ? result : result2);
        }

        /// <summary>
        /// Keyed counterpart of ReadCardAsync with the same ReadCardBegin/ReadCardEnd events. It
        /// throws ErrorException on every failure instead of returning a failed CardData, leaving
        /// AcceptCardAsync to report it.
        /// </summary>
        private async Task<CardData> ReadKeyedCardAsync(TransactionData txnData)
        {
            var locale = txnData.SelectedLocale;

            // The keyed entry status goes both to the status update handler and to the
            // transaction's own status callback before the device prompt.
            await OnStatusUpdateAsync(locale.PosKeyedCardEntry).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosKeyedCardEntry).ConfigureAwait(false);

            // Wait for the deferred amounts or total amount
            var deferredResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.ReadCardBegin, txnData, null).ConfigureAwait(false);
            // The begin event is called directly here, not through ProcessEventAsync, and its
            // failure is reported as ReadCardEnd before the exception is thrown.
            if (deferredResult.IsNotCompleted)
            {
                Log.Write("AcceptKeyedCard: Error. Wait for the deferred amounts has failed. " + deferredResult.ToString(), LogLevel.Error);

                var deferredResult2 = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, deferredResult, GetDeviceErrorMessage(deferredResult.Code, locale), txnData, null).ConfigureAwait(false);
                throw new ErrorException("2", "Error", deferredResult2.Message, deferredResult2.Code, null, "E");
            }

            // Asks the device to read the panData.
            KeyedData keyedEntryResponse = await DeviceApi.ReadKeyedCardAsync(txnData).ConfigureAwait(false);
            // Customer cancel, attendant cancel and lost connection each keep their own code and
            // messages. Any other failed entry is reported as Cancelled with the TransactionError
            // POS text.
            if (keyedEntryResponse.Result.Code == CommandStatusType.Cancelled)
            {
                throw new ErrorException("2", "Error", locale.PosTransactionCancelledByCustomer, CommandStatusType.Cancelled, locale.TransactionCancelled, "E");
            }
            if (keyedEntryResponse.Result.Code == CommandStatusType.CancelledByAttendant)
            {
                throw new ErrorException("2", "Error", locale.PosTransactionCancelledByAttendant, CommandStatusType.CancelledByAttendant, locale.TransactionCancelledByAttendant, "E");
            }
            if (keyedEntryResponse.Result.Code == CommandStatusType.ConnectionLost)
            {
                throw new ErrorException("2", "Error", locale.PosDeviceConnectionLost, CommandStatusType.ConnectionLost, locale.PosDeviceConnectionLost, "E");
            }
            if (keyedEntryResponse.Result.IsNotCompleted)
            {
                throw new ErrorException("2", "Error", locale.TransactionError, CommandStatusType.Cancelled, locale.TransactionCancelled, "E");
            }

            // Success! We have a valid keyed card.
            var cardData = new CardData() { Result = ResultType.Completed, KeyedEntryResponse = keyedEntryResponse, SelectedLocale = locale };
            cardData.EncryptedCardData = await DeviceApi.GetEncryptedDataAsync(txnData, cardData).ConfigureAwait(false);
            await ProcessKeyedCardDataAsync(txnData, cardData).ConfigureAwait(false);

            // Wait for the deferred amounts or total amount comes back. This allows the
            // AIP to know the actual card type used, since the AIP does not know it up
            // until the card is entered.
            var endResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.ReadCardEnd, txnData, cardData).ConfigureAwait(false);
            if (endResult.IsNotCompleted)
            {
                Log.Write("AcceptCardImpl: Error. Wait for the deferred amounts has failed. " + endResult.ToString(), LogLevel.Error);

                // No card data is passed with this failure report, even though the card was
                // already read and processed.
                var result2 = await DeviceApi.OnTransactionResultAsync(TransactionStep.ReadCardEnd, endResult, GetDeviceErrorMessage(endResult.Code, locale), txnData, null).ConfigureAwait(false);
                throw new ErrorException("2", "Error", result2.Message, result2.Code, null, "E");
            }

            // All good!
            return cardData;
        }
    }
}
