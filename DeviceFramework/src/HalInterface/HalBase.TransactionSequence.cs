/*
 * Runs the card-transaction part of the payment flow for HalBase: it checks a card's IIAS
 * health-benefit amounts, optionally confirms the total, and runs the transaction sequence for the
 * card's entry mode, with error handling. Each step raises an event through
 * DeviceApi.OnTransactionEventAsync. On failure, each step reports through
 * DeviceApi.OnTransactionResultAsync with a device message taken from txnData.SelectedLocale. IIAS
 * amounts come from a POS-supplied callback that gets the first six PAN characters.
 * GetIiasAmountsAsync parses and validates them, they are stored on txnData.IiasAmounts, and for a
 * health card they then rule out cashback, tips and surcharges. PerformTransactionSequenceAsync
 * dispatches on entry mode and sends every failure except the invalid-PIN retry case through
 * ProcessTransactionSequenceErrorAsync, which reverses the transaction when a gateway id shows it
 * reached the gateway.
 */
#pragma warning disable CS0649

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;

namespace HalInterface
{
    public abstract partial class HalBase
    {
        /// <summary>
        /// Decides whether IIAS data allows the transaction to go on. The check is skipped for
        /// contactless entry, when no callback is given, or when only gift or loyalty is enabled.
        /// Otherwise the method returns Completed only for a non-health card, or for a health card
        /// with no cashback, tip or surcharge. Every other outcome is whatever
        /// DeviceApi.OnTransactionResultAsync returns after the failure is reported.
        /// </summary>
        private async Task<ResultType> ObtainCardIiasDataAsync(HalTransactionData txnData, CardData cardData, Func<string, Task<Dictionary<string, string>>> iiasCallback, bool iiasFromServer = false)
        {
            // Check if IIAS data retrieval is needed.
            if (iiasCallback == null || cardData.PosEntryMode.IsContactless() || txnData.IsOnlyGiftOrLoyaltyEnabled)
            {
                Log.Write("ObtainCardIiasData: IIAS retrieval skipped.", LogLevel.Information);
                return ResultType.Completed;
            }

            var locale = txnData.SelectedLocale;
            // Wait for deferred operations to complete.
            var result = await DeviceApi.OnTransactionEventAsync(TransactionStep.ObtainIiasData, txnData, cardData).ConfigureAwait(false);
            // The ObtainIiasData event must complete before any amounts are requested; a failure
            // is reported with the device error message for its code and the method stops there.
            if (result.IsNotCompleted)
            {
                Log.Write("StartSurchargeTask: Error. Wait for the deferred amounts has failed. " + result, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ObtainIiasData, result, GetDeviceErrorMessage(result.Code, locale), txnData).ConfigureAwait(false);
            }

            // Obtain health card amounts.
            IIiasAmounts iiasData;
            try
            {
                // Any exception from GetIiasAmountsAsync is caught below, including its
                // ErrorException with code InvalidRequest. It is reported with code Rejected and
                // the exception text appended to the message.
                iiasData = await GetIiasAmountsAsync(txnData, cardData, locale, iiasCallback, iiasFromServer).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Write("ObtainCardIiasData: Error. IIAS call to the server has failed. " + e.Message, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ObtainIiasData, new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to obtain IIAS data. " + e.Message }, locale.TransactionError, txnData).ConfigureAwait(false);
            }
            // The amounts are stored on txnData before the health-card test, so a non-health card
            // still leaves its parsed IiasAmounts on the transaction.
            txnData.IiasAmounts = iiasData;
            // Amounts are formatted with the invariant culture and two decimals, e.g. 12.5 logs as
            // "$12.50"; absent values log as N/A.
            Log.Write(
                "ObtainCardIiasData: IsHealthCard: " + iiasData.IsHealthCard + ", Amount: " + (iiasData.Amount == null ? "N/A" : "$" + iiasData.Amount.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)) + ", SalesTax: " + (iiasData.SalesTax == null ? "N/A" : "$" + iiasData.SalesTax.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)) + ", IndustrySpecifics: " + (iiasData.IndustrySpecificParams.Count > 0 ? string.Join(", ", iiasData.IndustrySpecificParams.Select(isp => isp.Key + ": " + isp.Value)) : "N/A") + ".",
                LogLevel.Information);

            // Check if the card is a health card.
            if (!txnData.IiasAmounts.IsHealthCard)
            {
                Log.Write("ObtainCardIiasData: IIAS: Not a health card.", LogLevel.Information);
                return ResultType.Completed;
            }
            Log.Write("ObtainCardIiasData: IIAS: Health card detected, Amount: " + (txnData.IiasAmounts.Amount == null ? "Null" : "$" + txnData.IiasAmounts.Amount.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)) + ", SalesTax: " + (txnData.IiasAmounts.SalesTax == null ? "Null" : txnData.IiasAmounts.SalesTax.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)) + ".", LogLevel.Information);

            // Check options that are restricted when a health card is detected.
            // Cashback is not allowed.
            if (txnData.CashbackAmount != null)
            {
                // Restrictions are checked in the order cashback, tip, surcharge, so a transaction
                // carrying several reports only the first; each returns Rejected with its own
                // localized message.
                Log.Write("ObtainCardIiasData: Error. Cashback is not allowed on the health card.", LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ObtainIiasData, new ResultType { Code = CommandStatusType.Rejected, Message = locale.PosCashbackOnHealthCard }, locale.TransactionError, txnData).ConfigureAwait(false);
            }

            // Tip is not allowed.
            if (txnData.RequestTipAmount != null || txnData.CustomerTipAmount != null)
            {
                // Both a tip requested by the POS and a tip entered by the customer count here.
                Log.Write("ObtainCardIiasData: Error. Tip is not allowed on the health card.", LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ObtainIiasData, new ResultType { Code = CommandStatusType.Rejected, Message = locale.PosTipOnHealthCard }, locale.TransactionError, txnData).ConfigureAwait(false);
            }

            // Surcharge is not allowed.
            if (txnData.RequestSurchargeAmount != null)
            {
                Log.Write("ObtainCardIiasData: Error. Surcharge is not allowed on the health card.", LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ObtainIiasData, new ResultType { Code = CommandStatusType.Rejected, Message = locale.PosSurchargeOnHealthCard }, locale.TransactionError, txnData).ConfigureAwait(false);
            }

            // Reached only for a health card with no cashback, tip or surcharge amount set.
            return ResultType.Completed;
        }

        /// <summary>
        /// Builds the IIAS amounts from the name/value reply of the POS callback. With
        /// iiasFromServer set, a negative server check returns a parameterless IiasAmountsData
        /// before the callback is called. Failures are thrown as ErrorException rather than
        /// returned, so the caller must catch them.
        /// </summary>
        private async Task<IIiasAmounts> GetIiasAmountsAsync(HalTransactionData txnData, CardData cardData, Locale locale, Func<string, Task<Dictionary<string, string>>> iiasCallback, bool iiasFromServer)
        {
            // Check if IIAS server indicates that it is a health card.
            if (iiasFromServer)
            {
                // IsHealthCardAsync is consulted only when iiasFromServer is set; otherwise the
                // callback is always called.
                if (!await IsHealthCardAsync(txnData, cardData, locale).ConfigureAwait(false))
                {
                    Log.Write("GetIiasAmounts: IIAS server indicates that it is NOT a Health Card.", LogLevel.Information);
                    return new IiasAmountsData();
                }
                else
                {
                    Log.Write("GetIiasAmounts: IIAS server indicates that it is a Health Card.", LogLevel.Information);
                }
            }
            // Get industry specific parameters from the payment processing application.
            Dictionary<string, string> iiasResponseData;
            try
            {
                // Only the first six characters of the PAN are passed. A PAN shorter than six
                // characters makes Substring throw, and the catch turns that into a Rejected
                // ErrorException like any callback failure.
                iiasResponseData = await iiasCallback(cardData.Pan.Substring(0, 6)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw new ErrorException("2", "Error", "Unable to obtain health card amounts from the callback provided by POS. " + e.Message, CommandStatusType.Rejected, locale.TransactionError);
            }
            // The flag is added to the dictionary the callback returned, and Add throws on an
            // existing key, so a reply that already holds "allow_partial" in that exact spelling
            // fails here. No case matches this key, so it ends up in iiasRespList and therefore in
            // the returned parameters.
            iiasResponseData.Add("allow_partial", "0");
            // Parse the response parameters.
            var iiasRespList = new List<KeyValuePair<string, string>>();
            // Every amount starts as null so the checks below can tell a missing parameter from a
            // zero one.
            decimal? amount = null;
            decimal? amountTotal = null;
            decimal? salesTax = null;
            decimal? amtPrescr = null;
            decimal? amtVision = null;
            decimal? amtDental = null;
            decimal? amtClinic = null;
            foreach (var itemizedData in iiasResponseData)
            {
                // Keys are matched after ToUpper, so "amount", "Amount" and "AMOUNT" all reach the
                // same case; if several spellings are present, whichever is enumerated later
                // overwrites the earlier value.
                switch (itemizedData.Key.ToUpper())
                {
                    // Each amount is parsed with NumberStyles.Number in the invariant culture, so
                    // "1,234.50" gives 1234.50, while "$5" or "1e3" fails and throws a Rejected
                    // ErrorException naming the parameter. The amt variable declared here is
                    // shared by the later cases.
                    case "AMTHEALTH4S":
                        decimal amt;
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter AmtHealth4S.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        amountTotal = amt;
                        break;
                    case "AMOUNT":
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter Amount.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        amount = amt;
                        // Amount and SalesTax end with continue instead of break, which skips the
                        // Add at the bottom of the loop. These two values reach the result only as
                        // its amount and tax arguments, never in the parameter list.
                        continue;
                    case "SALESTAX":
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter SalesTax.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        salesTax = amt;
                        continue;
                    case "AMTPRESCR4U":
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter AmtPrescr4U.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        amtPrescr = amt;
                        break;
                    case "AMTVISION4V":
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter AmtVision4V.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        amtVision = amt;
                        break;
                    case "AMTDENTAL4X":
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter AmtDental4X.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        amtDental = amt;
                        break;
                    case "AMTCLINIC4W":
                        if (!decimal.TryParse(itemizedData.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amt))
                        {
                            throw new ErrorException("2", "Error", "Invalid amount " + itemizedData.Value.ToQuoted() + " provided in the IIAS response parameter AmtClinic4W.", CommandStatusType.Rejected, locale.TransactionError);
                        }
                        amtClinic = amt;
                        break;
                }
                // Every other entry, parsed or unrecognized, is kept unchanged in the order it is
                // enumerated.
                iiasRespList.Add(itemizedData);
            }
            // Validate amounts.
            var txnAmount = amount ?? amountTotal ?? txnData.RequestAmount;
            // The amount to validate falls back from Amount to AmtHealth4S to the requested
            // amount; e.g. with no Amount and AmtHealth4S "25.00" it is 25.00. A total of exactly
            // 0.01 is refused unless the transaction type is "load".
            if (txnAmount == 0.01M && txnData.TransactionType != "load")
            {
                throw new ErrorException("2", "Error", "Invalid FSA card usage.", CommandStatusType.InvalidRequest, locale.TransactionError);
            }
            // Missing itemized amounts count as zero; e.g. a total of 20.00 with AmtPrescr4U 15.00
            // and AmtVision4V 10.00 sums to 25.00 and is refused.
            if (txnAmount < (amtPrescr ?? 0) + (amtVision ?? 0) + (amtDental ?? 0) + (amtClinic ?? 0))
            {
                throw new ErrorException("2", "Error", "Invalid FSA card usage, itemized sum is greater than the total.", CommandStatusType.InvalidRequest, locale.TransactionError);
            }

            // A missing sales tax makes the lifted comparison false, so it passes; otherwise
            // Amount 10.00 with SalesTax 12.00, for example, is refused. The right side always
            // resolves to the same value as txnAmount.
            if (salesTax > (amount ?? txnAmount))
            {
                throw new ErrorException("2", "Error", "Sales tax is greater than the sales.", CommandStatusType.InvalidRequest, locale.TransactionError);
            }

            // The total passed on is the resolved txnAmount, which may come from AmtHealth4S or
            // the requested amount rather than the Amount parameter.
            return new IiasAmountsData(txnAmount, salesTax, iiasRespList);
        }

        /// <summary>
        /// Optionally prompts for confirmation of the total, then raises the ConfirmTotal event in
        /// every case; the skip conditions only decide whether the prompt is shown. On failure it
        /// returns the original failing result, unless reporting that failure itself fails, in
        /// which case it returns the report's result.
        /// </summary>
        private async Task<ResultType> ConfirmTotalAsync(TransactionData txnData, CardData cardData)
        {
            var transConfig = Config.TransConfig;
            var locale = txnData.SelectedLocale;
            // Check if total amount confirmation is required.
            if (!txnData.IsConfirmTotal || txnData.TotalAmount == 0.00M || cardData.PosEntryMode.IsContactless() && !transConfig.CtlsConfirmTotal || cardData.IsQuickChip && !transConfig.QuickChipConfirmTotal || cardData.IsOfflineChipDecline)
            {
                // && binds tighter than ||, so the contactless and quick-chip settings apply only
                // to their own entry type. Any one condition skips the prompt, including a zero
                // total or an offline chip decline.
                Log.Write("ConfirmTotal: Total confirmation skipped.", LogLevel.Information);
            }
            else
            {
                // The prompt goes first to the device status and then to the transaction's own
                // status handler.
                await OnStatusUpdateAsync(locale.PosConfirmTotal).ConfigureAwait(false);
                await txnData.StatusUpdate(locale.PosConfirmTotal).ConfigureAwait(false);
            }
            // Send total confirmation to the application.
            var result = await DeviceApi.OnTransactionEventAsync(TransactionStep.ConfirmTotal, txnData, cardData).ConfigureAwait(false);
            if (result.IsCompleted)
            {
                return ResultType.Completed;
            }
            Log.Write("ConfirmTotal: Error. Total confirmation has failed. " + result, LogLevel.Error);
            var eventResult = await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmTotal, result, GetDeviceErrorMessage(result.Code, locale), txnData, cardData).ConfigureAwait(false);
            return eventResult.IsCompleted ? result : eventResult;
        }

        /// <summary>
        /// Runs the sequence for the card's entry mode between the TransactionSequenceBegin and
        /// TransactionSequenceEnd events and returns its SequenceResponse. pinTryRemainder decides
        /// whether an invalid-PIN failure on a contactless or quick-chip sequence asks for the card
        /// again instead of ending in error. Exceptions thrown after the Begin event become an
        /// error response instead of propagating.
        /// </summary>
        private async Task<SequenceResponse> PerformTransactionSequenceAsync(HalTransactionData txnData, CardData cardData, int pinTryRemainder)
        {
            var locale = txnData.SelectedLocale;
            var result = await DeviceApi.OnTransactionEventAsync(TransactionStep.TransactionSequenceBegin, txnData, cardData).ConfigureAwait(false);
            if (result.IsNotCompleted)
            {
                Log.Write("PerformTransactionSequence: Error. Beginning of the transaction has failed. " + result, LogLevel.Error);
                // No gateway fields are set here, so no reversal is attempted for a failure before
                // the sequence starts.
                return await ProcessTransactionSequenceErrorAsync(txnData, cardData, new SequenceResponse { Result = result, DeviceMessage = GetDeviceErrorMessage(result.Code, locale), SignatureStatus = default(NorlaZa.SignatureStatus), TransactionResult = TransactionResult.Undefined }).ConfigureAwait(false);
            }
            try
            {
                SequenceResponse sequenceResponse;
                switch (cardData.PosEntryMode)
                {
                    case CardEntryMode.ContactEmv:
                        // Quick chip on a contact card follows the contactless sequence. When it
                        // succeeds, it goes straight on to the end event without the remove-card
                        // step used for full EMV.
                        if (cardData.IsQuickChip)
                        {
                            sequenceResponse = await CtlsOrQuickChipTransactionSequenceAsync(txnData, cardData).ConfigureAwait(false);
                            if (sequenceResponse.Result.IsNotCompleted)
                            {
                                // The retry path needs an InvalidPin result, at least one PIN try
                                // left and the device setting that requires the card to be
                                // presented again; any other failure goes through full error
                                // processing.
                                if (!(sequenceResponse.TransactionResult == TransactionResult.InvalidPin && pinTryRemainder > 0 && Config.DeviceConfig.IsInvalidPinRequiresCardEntry))
                                {
                                    return await ProcessTransactionSequenceErrorAsync(txnData, cardData, sequenceResponse).ConfigureAwait(false);
                                }
                                else
                                {
                                    // Request to leave the card and enter it again if invalid pin error is received and MaxPinTry is not reached.
                                    var triggerEvent = pinTryRemainder == 1 && Config.TransConfig.OnlinePinTryCount != 1 ? TransactionStep.InvalidPinLastTry : TransactionStep.InvalidPin;
                                    // The last-try event is chosen when exactly one try remains
                                    // and OnlinePinTryCount is not 1. E.g. remainder 1 with
                                    // OnlinePinTryCount 3 gives InvalidPinLastTry, while remainder
                                    // 2, or remainder 1 with OnlinePinTryCount 1, gives
                                    // InvalidPin.
                                    result = await DeviceApi.OnTransactionEventAsync(triggerEvent, txnData, cardData).ConfigureAwait(false);
                                    if (result.IsNotCompleted)
                                    {
                                        sequenceResponse.Result = result;
                                    }
                                    // The response keeps its failing result and bypasses
                                    // ProcessTransactionSequenceErrorAsync, so no reversal is
                                    // attempted and no TransactionSequenceError is reported. An
                                    // event failure replaces only its Result.
                                    return sequenceResponse;
                                }
                            }
                        }
                        else
                        {
                            sequenceResponse = await EmvTransactionSequenceAsync(txnData, cardData).ConfigureAwait(false);
                            if (sequenceResponse.Result.IsNotCompleted)
                            {
                                return await ProcessTransactionSequenceErrorAsync(txnData, cardData, sequenceResponse).ConfigureAwait(false);
                            }
                            // The remove-card prompt and card removal happen only after a
                            // successful full EMV sequence.
                            await OnStatusUpdateAsync(locale.PosRemoveCard).ConfigureAwait(false);
                            await txnData.StatusUpdate(locale.PosRemoveCard).ConfigureAwait(false);
                            // Remove card.
                            result = await DeviceApi.RemoveCardAsync(txnData, cardData).ConfigureAwait(false);
                            // Copying GateId into the new response is what makes
                            // ProcessTransactionSequenceErrorAsync take its reversal branch.
                            if (result.IsNotCompleted)
                            {
                                // Pass the server reply so that the already approved transaction can be reversed.
                                return await ProcessTransactionSequenceErrorAsync(txnData, cardData, new SequenceResponse { Result = result, DeviceMessage = GetDeviceErrorMessage(result.Code, locale), DeviceTransactionReply = sequenceResponse.DeviceTransactionReply, GateId = sequenceResponse.GateId, SignatureStatus = default(NorlaZa.SignatureStatus), TransactionResult = TransactionResult.Error, TransactionInitiationResponse = sequenceResponse.TransactionInitiationResponse, TransactionCompletionResponse = sequenceResponse.TransactionCompletionResponse }).ConfigureAwait(false);
                            }
                            Log.Write("PerformTransactionSequence: Card removed.", LogLevel.Information);
                        }
                        break;
                    case CardEntryMode.Msr:
                    case CardEntryMode.Keyed:
                    case CardEntryMode.ContactlessMsd:
                        // Magnetic stripe, keyed and contactless MSD entries share one sequence
                        // and have no PIN-retry or card-removal step here.
                        sequenceResponse = await MsrKeyedTransactionSequenceAsync(txnData, cardData).ConfigureAwait(false);
                        if (sequenceResponse.Result.IsNotCompleted)
                        {
                            return await ProcessTransactionSequenceErrorAsync(txnData, cardData, sequenceResponse).ConfigureAwait(false);
                        }
                        break;
                    case CardEntryMode.ContactlessEmv:
                        // Contactless EMV uses the same sequence and the same PIN-retry rule as
                        // the quick-chip branch above.
                        sequenceResponse = await CtlsOrQuickChipTransactionSequenceAsync(txnData, cardData).ConfigureAwait(false);
                        if (sequenceResponse.Result.IsNotCompleted)
                        {
                            if (!(sequenceResponse.TransactionResult == TransactionResult.InvalidPin && pinTryRemainder > 0 && Config.DeviceConfig.IsInvalidPinRequiresCardEntry))
                            {
                                return await ProcessTransactionSequenceErrorAsync(txnData, cardData, sequenceResponse).ConfigureAwait(false);
                            }
                            else
                            {
                                // Request to leave the card and enter it again if invalid pin error is received and MaxPinTry is not reached.
                                var triggerEvent = pinTryRemainder == 1 && Config.TransConfig.OnlinePinTryCount != 1 ? TransactionStep.InvalidPinLastTry : TransactionStep.InvalidPin;
                                result = await DeviceApi.OnTransactionEventAsync(triggerEvent, txnData, cardData).ConfigureAwait(false);
                                if (result.IsNotCompleted)
                                {
                                    sequenceResponse.Result = result;
                                }
                                return sequenceResponse;
                            }
                        }
                        break;
                    default:
                        // Any other entry mode fails with InternalFailure and the generic
                        // transaction-error message, and carries no gateway data.
                        return await ProcessTransactionSequenceErrorAsync(txnData, cardData, new SequenceResponse { Result = new ResultType { Code = CommandStatusType.InternalFailure, Message = "Card entry mode " + cardData.PosEntryMode + " is not supported." }, DeviceMessage = locale.TransactionError, SignatureStatus = default(NorlaZa.SignatureStatus), TransactionResult = TransactionResult.Error }).ConfigureAwait(false);
                }
                // DeviceTransactionReply may be null; the log line checks for that before reading
                // its response and description.
                var response = sequenceResponse.DeviceTransactionReply;
                Log.Write(response == null ?
                    "PerformTransactionSequence: Transaction sequence completed. Server response object is null." :
                    "PerformTransactionSequence: Transaction sequence completed. Response: " + response.response.ToQuoted() + ", Description: " + response.description.ToQuoted() + ".",
                    LogLevel.Information);
                // Notify the end of the transaction sequence.
                result = await DeviceApi.OnTransactionEventAsync(TransactionStep.TransactionSequenceEnd, txnData, cardData).ConfigureAwait(false);
                if (result.IsNotCompleted)
                {
                    // Pass the server reply so that the already approved transaction can be reversed.
                    return await ProcessTransactionSequenceErrorAsync(txnData, cardData, new SequenceResponse { Result = result, DeviceMessage = GetDeviceErrorMessage(result.Code, locale), DeviceTransactionReply = sequenceResponse.DeviceTransactionReply, GateId = sequenceResponse.GateId, SignatureStatus = default(NorlaZa.SignatureStatus), TransactionResult = TransactionResult.Error, TransactionInitiationResponse = sequenceResponse.TransactionInitiationResponse, TransactionCompletionResponse = sequenceResponse.TransactionCompletionResponse }).ConfigureAwait(false);
                }
                return sequenceResponse;
            }
            catch (Exception e)
            {
                // Exceptions other than ErrorException are replaced by a generic InternalFailure
                // with the transaction-error message. The new response has no GateId, so no
                // reversal is attempted on this path.
                var eventException = e as ErrorException ?? new ErrorException("2", "Error", "Transaction error", CommandStatusType.InternalFailure, locale.TransactionError);
                Log.Write("PerformTransactionSequence: Error. Transaction failed with an exception. " + eventException, LogLevel.Error);
                return await ProcessTransactionSequenceErrorAsync(txnData, cardData, new SequenceResponse { Result = new ResultType { Code = eventException.ResultCode, Message = eventException.Description }, DeviceMessage = eventException.DeviceMessage }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Finishes a failed sequence: it reverses the transaction at the gateway when GateId is
        /// set, reports the failure to the application, and returns the same response object after
        /// changing it. Its Result stays the original failure unless the report itself fails.
        /// </summary>
        private async Task<SequenceResponse> ProcessTransactionSequenceErrorAsync(HalTransactionData txnData, CardData cardData, SequenceResponse sequenceResponse)
        {
            var result = sequenceResponse.Result;
            // Reverse the transaction if it has reached the gateway.
            string deviceErrorMessage;
            if (sequenceResponse.GateId != null)
            {
                var reversalResponse = await ReverseTransactionDueToErrorAsync(txnData, cardData, sequenceResponse.TransactionInitiationResponse, sequenceResponse.TransactionCompletionResponse, result.Message, sequenceResponse.GateId.Value).ConfigureAwait(false);
                // The original result message is passed as the reversal reason. If the reversal
                // fails, its device message replaces the sequence's, so the display shows the
                // reversal problem; otherwise the original message is kept.
                deviceErrorMessage = reversalResponse.Result.IsNotCompleted ? reversalResponse.DeviceMessage : sequenceResponse.DeviceMessage;
            }
            else
            {
                deviceErrorMessage = sequenceResponse.DeviceMessage;
            }
            TransactionStep evnt;
            // Only InvalidPin maps to its own event; every other TransactionResult, including
            // Undefined and Error, is reported as TransactionSequenceError.
            switch (sequenceResponse.TransactionResult)
            {
                case TransactionResult.InvalidPin:
                    evnt = TransactionStep.InvalidPin;
                    break;
                default:
                    evnt = TransactionStep.TransactionSequenceError;
                    break;
            }
            var eventResult = await DeviceApi.OnTransactionResultAsync(evnt, result, deviceErrorMessage, txnData, cardData).ConfigureAwait(false);
            if (eventResult.IsNotCompleted)
            {
                sequenceResponse.Result = eventResult;
            }
            return sequenceResponse;
        }
    }
}
