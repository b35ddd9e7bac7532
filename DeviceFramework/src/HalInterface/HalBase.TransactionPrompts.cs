/*
 * Runs the individual steps of a payment transaction for the hardware layer. One path posts a
 * transaction that needs no card, or fetches one, and reports the server reply. The other steps
 * are cashier and customer prompts: device preparation, tip, cashback, address, ZIP, deferred
 * amounts, the Quick Chip ready step and surcharge confirmation. Each prompt step checks first
 * whether it applies and returns Completed if it does not. It then sends a status update, drives
 * DeviceApi through begin, read and end events, and writes the entered values into the shared
 * transaction data. When a value changes the totals, it calls OnTotalsUpdate and then
 * DeviceApi.OnUpdatedTotalAsync, in that order. Any result that is not completed is logged and
 * handed to DeviceApi.OnTransactionResultAsync, and whatever that returns becomes the step's
 * result.
 */
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using static DeviceFramework.Utility;
using static TaldeTo.Reports;
using NorlaZa;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace HalInterface
{
    public abstract partial class HalBase
    {
        #region TASK: Transaction (without card) (TransactionWithoutCard())

        #region Private methods

        /// <summary>
        /// Performs a transaction without card entry.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<IResponse<TxnWithoutCardEntryResponse>> PerformTransactionWithoutCardEntryAsync(HalTransactionData txnData)
        {
            // Because && binds tighter than ||, this reads (not void and not reversal) or
            // IsVoidNeedCardEntry. Void and reversal go ahead without card entry only when
            // IsVoidNeedCardEntry is false. Force, offline force and get-txn always go ahead.
            if (txnData.TransactionType != Constants.TRANSACTIONTYPE_VOID && txnData.TransactionType != Constants.TRANSACTIONTYPE_REVERSAL ||
                txnData.IsVoidNeedCardEntry)
            {
                // Every other type ends here with Success(false, null). The false flag means this
                // method did not handle the transaction. Example: a void with IsVoidNeedCardEntry
                // true passes the outer test, fails this list, and returns false.
                if (txnData.TransactionType != Constants.TRANSACTIONTYPE_FORCE &&
                    txnData.TransactionType != Constants.TRANSACTIONTYPE_OFFLINEFORCE &&
                    txnData.TransactionType != Constants.TRANSACTIONTYPE_GETTXN) return Response<TxnWithoutCardEntryResponse>.Success(new TxnWithoutCardEntryResponse(false, null));
            }

            var locale = txnData.SelectedLocale;
            // The setting is read once into a local so that the decision to acquire below and the
            // decision to release in finally always agree, even if the configuration changes
            // during the call.
            var allowCancelAfterPost = Config.TransConfig.AllowCancelAfterPost;

            // WaitAsync(0) tries to take TransactionCancellationEnabled without waiting. A false
            // result means a cancellation holds it, so posting is refused. This return sits
            // outside the try, so finally never releases something that was not acquired.
            if (!allowCancelAfterPost && !await TransactionCancellationEnabled.WaitAsync(0).ConfigureAwait(false))
            {
                Log.Write("PerformTransactionWithoutCardEntry: Error. Transaction cancellation in progress.", LogLevel.Error);
                return Response<TxnWithoutCardEntryResponse>.Failure(locale.PosTransactionCancelledByAttendant);
            }

            try
            {
                #region Transaction posting

                // txnReply is set in both branches: it is either a posted reply or a fetched reply
                // rebuilt in the same shape.
                DeviceTransactionReply txnReply;
                if (txnData.TransactionType != Constants.TRANSACTIONTYPE_GETTXN)
                {
                    // The host sees the processing status before the possibly slow submission
                    // starts.
                    await OnStatusUpdateAsync(locale.PosProcessing).ConfigureAwait(false);

                    txnReply = await SubmitWithoutCardEntryAsync(txnData).ConfigureAwait(false);
                }
                else
                {
                    // Get-txn posts nothing; it looks up the existing transaction by gateid.
                    var txnDetailsReply = await GetTransactionDataAsync(txnData, txnData.Request.gateid, locale).ConfigureAwait(false);

                    // The nested transaction object is converted to a dictionary and then into a
                    // new DeviceTransactionReply. The outer reply's response, code, description
                    // and URL are then copied over the matching fields.
                    txnReply = (DeviceTransactionReply)Converters.FromDictionaryToObject(Converters.FromObjectToDictionary(txnDetailsReply.transaction), new DeviceTransactionReply());
                    txnReply.response = txnDetailsReply.response;
                    txnReply.responsecode = txnDetailsReply.responsecode;
                    txnReply.description = txnDetailsReply.description;
                    txnReply.responseurl = txnDetailsReply.responseurl;
                }

                // The transaction type string is title-cased with the invariant culture, for the
                // log text only.
                var txnText = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(txnData.TransactionType);
                // A response code of "0" counts as success for logging. A declined reply still
                // returns Success(true, reply) below, so the caller must inspect responsecode.
                if (txnReply.responsecode == "0")
                    Log.Write("PerformTransactionWithoutCardEntry: " + txnText + " of the payment '" + txnData.Request.gateid.ToString() + "' is successful.", LogLevel.Information);
                else
                    Log.Write("PerformTransactionWithoutCardEntry: Error. " + txnText + " of the payment '" + txnData.Request.gateid.ToString() + "' failed. Error: " + txnReply.description, LogLevel.Error);

                // The raw server response text is passed to the transaction's own status callback.
                await txnData.StatusUpdate(txnReply.response).ConfigureAwait(false);

                return Response<TxnWithoutCardEntryResponse>.Success(new TxnWithoutCardEntryResponse(true, txnReply));

                #endregion
            }
            catch (Exception exc)
            {
                // Exceptions that are not ErrorException are wrapped in a generic rejected
                // ErrorException, so the failure message always comes from a Description.
                var ex = exc as ErrorException ?? new ErrorException("2", "Error", locale.PosTransactionError, CommandStatusType.Rejected, locale.TransactionError, "E");
                Log.Write("PerformTransactionWithoutCardEntry: Error. Transaction posting have failed with an exception: " + ex.Description, LogLevel.Error);

                return Response<TxnWithoutCardEntryResponse>.Failure(ex.Description);
            }
            finally
            {
                // The release happens only when the acquire above succeeded, which is always the
                // case when this finally runs with the setting off.
                if (!allowCancelAfterPost)
                    try
                    {
                        // Any exception from Release is swallowed so that it cannot replace the
                        // result already being returned.
                        TransactionCancellationEnabled.Release();
                    }
                    catch { }
            }
        }

        /// <summary>
        /// Prepares the device for the transaction.
        /// </summary>
        /// <param name="txnData">Transaction data.</param>
        /// <returns>Task handling transaction.</returns>
        async private Task<ResultType> PrepareDeviceForTransactionAsync(TransactionData txnData)
        {
            // The transaction is told that it is starting before the device gets the
            // PrepareTransaction event.
            var locale = txnData.SelectedLocale;
            await txnData.StatusUpdate(locale.PosStartingTransaction).ConfigureAwait(false);

            var function = await DeviceApi.OnTransactionEventAsync(TransactionStep.PrepareTransaction, txnData).ConfigureAwait(false);
            // On success the step reports a plain Completed instead of the device's own result.
            if (function.IsCompleted) return ResultType.Completed;

            Log.Write("PrepareDeviceForTransaction: Error. Preparing device for the transaction has failed. " + function.ToString(), LogLevel.Error);
            // On failure the device is given the error text for the code, and its answer becomes
            // this step's result.
            return await DeviceApi.OnTransactionResultAsync(TransactionStep.PrepareTransaction, function, GetDeviceErrorMessage(function.Code, locale), txnData).ConfigureAwait(false);
        }

        /// <summary>
        /// Requests tip from the cashier and starts its processing.
        /// </summary>
        /// <returns>Task handling transaction.</returns>
        async private Task<ResultType> GetTipAsync(TransactionData txnData, CardData cardData = null)
        {
            // A non-null cardData marks the call made after card entry; the call before card entry
            // passes null.
            var popAfterCard = (cardData != null);
            // TipBeforeCardEntry picks which of the two calls actually prompts. Example: when it
            // is true, the after-card call is skipped and the before-card call prompts. An
            // after-card call is also skipped for contactless cards.
            var tipBeforeCard = Config.ProcessorConfig.TipBeforeCardEntry;

            // Prepare and Pop-Before-Card section
            if (!txnData.IsAskForTip ||
                !popAfterCard && !tipBeforeCard ||            // POP-Before-Card with the system configured to POP-After-Card
                popAfterCard && tipBeforeCard ||              // POP-After-Card when the system is configured to POP-Before-Card
                popAfterCard && cardData.PosEntryMode.IsContactless()) // POP-After-Card with the contactless card
            {
                Log.Write(popAfterCard ? "GetTip: Tip after card entry skipped." : "GetTip: Tip before card entry skipped.", LogLevel.Information);
                return ResultType.Completed;
            }

            var locale = txnData.SelectedLocale;

            // The same status goes to the host and to the transaction's own callback.
            await OnStatusUpdateAsync(locale.PosTipEntry).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosTipEntry).ConfigureAwait(false);

            // GetTipBegin lets the device set up the screen before the amount is read.
            var resultType = await DeviceApi.OnTransactionEventAsync(TransactionStep.GetTipBegin, txnData, cardData).ConfigureAwait(false);
            if (resultType.IsNotCompleted)
            {
                Log.Write("GetTip: Error. Tip entry has failed. " + resultType.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.GetTipBegin, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
            }

            // A failure while reading the tip is reported under GetTipEnd, not GetTipBegin.
            var tipResponse = await DeviceApi.GetTipAsync(txnData).ConfigureAwait(false);
            resultType = tipResponse.Result;
            if (resultType.IsNotCompleted)
            {
                Log.Write("GetTip: Error. Tip entry failed. " + resultType.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.GetTipEnd, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
            }

            var tip = tipResponse.Amount;

            // A zero tip leaves CustomerTipAmount untouched and skips both totals updates.
            if (tip == 0)
            {
                Log.Write("GetTip: Entered tip is: $0.00.", LogLevel.Information);
                return ResultType.Completed;
            }
            else
            {
                // The tip must be stored before OnTotalsUpdate and the device update so that both
                // see the new total.
                txnData.CustomerTipAmount = tip;

                OnTotalsUpdate(txnData);

                // The device gets the changed total together with the card data, when there is
                // any.
                resultType = await DeviceApi.OnUpdatedTotalAsync(TransactionStep.GetTipEnd, txnData, cardData).ConfigureAwait(false);
                if (resultType.IsNotCompleted)
                {
                    Log.Write("GetTip: Error. Tip entry failed. " + resultType.ToString(), LogLevel.Error);
                    return await DeviceApi.OnTransactionResultAsync(TransactionStep.GetTipEnd, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
                }

                Log.Write("GetTip: Entered tip is: $" + tip.ToString("0.00", CultureInfo.InvariantCulture), LogLevel.Information);
                return ResultType.Completed;
            }
        }

        /// <summary>
        /// Requests the cashback amount from the cashier and starts its processing.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<ResultType> GetCashbackAsync(TransactionData txnData, CardData cardData = null)
        {
            // A non-null cardData marks the call made after card entry, as in GetTipAsync.
            var popAfterCard = (cardData != null);

            // Prepare and Pop-Before-Card section
            if (!txnData.IsCashbackEnabled ||             // Cash-back Transaction
                txnData.CashbackAmount.HasValue ||          // cash-back amount has been entered already
                !popAfterCard && !Config.ProcessorConfig.CashbackBeforeCardEntry ||// POP-Before-Card Cash-back with disabled POP-Before-Card Cash-back
                popAfterCard && !cardData.PromptForCashback ||// POP-After-Card Cash-back with disabled POP-After-Card Cash-back
                popAfterCard && Config.ProcessorConfig.CashbackBeforeCardEntry ||// POP-After-Card Cash-back with the system configured to POP Before Card.
                popAfterCard && cardData.PosEntryMode.IsContactless() ||    // Contactless card 
                (txnData.IiasAmounts != null && txnData.IiasAmounts.IsHealthCard) ||// Health card.
                popAfterCard && (cardData.IsQuickChip && !Config.TransConfig.QuickChipCashback))// QuickChip card.
            {
                Log.Write(popAfterCard ? "GetCashback: Cashback entry after the card entry skipped." : "GetCashback: Cashback entry before the card entry skipped.", LogLevel.Information);
                return ResultType.Completed;
            }

            var locale = txnData.SelectedLocale;

            await OnStatusUpdateAsync(locale.PosCashbackEntry).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosCashbackEntry).ConfigureAwait(false);

            // GetCashbackBegin failures are reported under the begin step; failures while reading
            // are reported under GetCashbackEnd.
            var resultType = await DeviceApi.OnTransactionEventAsync(TransactionStep.GetCashbackBegin, txnData, cardData).ConfigureAwait(false);
            if (resultType.IsNotCompleted)
            {
                Log.Write("GetCashback: Error. Cashback entry has failed. " + resultType.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.GetCashbackBegin, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
            }

            var cBResponse = await DeviceApi.GetCashbackAsync(txnData).ConfigureAwait(false);
            resultType = cBResponse.Result;
            if (resultType.IsNotCompleted)
            {
                Log.Write("GetCashback: Error. Cashback entry failed. " + resultType.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.GetCashbackEnd, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
            }

            Log.Write("GetCashback: Cashback entry before the card entry result: " + (txnData.CashbackAmount.HasValue ? "$" + txnData.CashbackAmount.Value.ToString("0.00", CultureInfo.InvariantCulture) : "Null"), LogLevel.Information);
            // The entered amount comes from the device response, not from txnData.
            var cashback = cBResponse.Amount;

            // Zero leaves CashbackAmount unset, so the transaction still counts as having no
            // cashback.
            if (cashback == 0)
            {
                Log.Write("GetCashback: Entered cashback is: $0.00.", LogLevel.Information);
                return ResultType.Completed;
            }
            else
            {
                // The amount is stored before the totals updates so they include it.
                txnData.CashbackAmount = cashback;

                OnTotalsUpdate(txnData);

                resultType = await DeviceApi.OnUpdatedTotalAsync(TransactionStep.GetCashbackEnd, txnData, cardData).ConfigureAwait(false);
                if (resultType.IsNotCompleted)
                {
                    Log.Write("GetCashback: Error. Tip entry failed. " + resultType.ToString(), LogLevel.Error);
                    return await DeviceApi.OnTransactionResultAsync(TransactionStep.GetCashbackEnd, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
                }

                Log.Write("GetCashback: Entered cashback is: $" + cashback.ToString("0.00", CultureInfo.InvariantCulture), LogLevel.Information);
                return ResultType.Completed;
            }
        }

        /// <summary>
        /// Requests the address from the cashier and starts its processing.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<ResultType> GetAddressAsync(TransactionData txnData, CardData cardData)
        {
            // Prepare section.
            if (!txnData.IsAddressPrompt)
            {
                // Without the address prompt flag, the step succeeds at once and touches nothing.
                return ResultType.Completed;
            }

            var locale = txnData.SelectedLocale;

            await OnStatusUpdateAsync(locale.PosAddressEntry).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosAddressEntry).ConfigureAwait(false);

            // Address entry uses three device calls: AddressBegin, the read, then AddressEnd. Each
            // can fail separately.
            var functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.AddressBegin, txnData, cardData).ConfigureAwait(false);
            if (functionResult.IsNotCompleted)
            {
                Log.Write("GetAddress: Error. Address entry has failed. " + functionResult.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.AddressBegin, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
            }

            var response = await DeviceApi.GetAddressAsync(txnData).ConfigureAwait(false);
            if (response.Result.IsNotCompleted)
            {
                Log.Write("GetAddress: Error. Address entry failed. " + response.Result.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.AddressEnd, response.Result, GetDeviceErrorMessage(response.Result.Code, locale), txnData).ConfigureAwait(false);
            }

            // An empty reply keeps any address already on the transaction instead of clearing it.
            if (!string.IsNullOrEmpty(response.Data))
            {
                txnData.Address = response.Data;
            }

            Log.Write(!string.IsNullOrEmpty(txnData.Address) ? "HalInterface.GetAddress: Address entered." : "HalInterface.GetAddress: Address not entered.", LogLevel.Information);

            // AddressEnd runs even when no address was entered.
            functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.AddressEnd, txnData, cardData).ConfigureAwait(false);
            if (functionResult.IsCompleted)
            {
                return ResultType.Completed;
            }

            Log.Write("GetAddress: Error. Address entry has failed. " + functionResult.ToString(), LogLevel.Error);
            return await DeviceApi.OnTransactionResultAsync(TransactionStep.AddressEnd, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
        }

        /// <summary>
        /// Requests the ZIP code from the cashier and starts its processing.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<ResultType> GetZipAsync(TransactionData txnData, CardData cardData)
        {
            // Prepare section.
            if (!txnData.IsZipPrompt)
            {
                // Without the ZIP prompt flag, the step succeeds at once.
                return ResultType.Completed;
            }

            var locale = txnData.SelectedLocale;

            await OnStatusUpdateAsync(locale.PosZipEntry).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosZipEntry).ConfigureAwait(false);

            // ZIP entry follows the same begin, read and end sequence as address entry.
            var functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.ZipBegin, txnData, cardData).ConfigureAwait(false);
            if (functionResult.IsNotCompleted)
            {
                Log.Write("GetZip: Error. Tip entry has failed. " + functionResult.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ZipBegin, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
            }

            var response = await DeviceApi.GetZipAsync(txnData).ConfigureAwait(false);
            if (response.Result.IsNotCompleted)
            {
                Log.Write("GetZip: Error. Tip entry failed. " + response.Result.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ZipEnd, response.Result, GetDeviceErrorMessage(response.Result.Code, locale), txnData).ConfigureAwait(false);
            }

            // Unlike the address, the reply replaces Zip even when it is empty or null.
            txnData.Zip = response.Data;

            Log.Write("HalInterface.GetZip: ZIP entered.", LogLevel.Information);

            // The ZipEnd event runs after Zip is stored, so the device sees the value.
            functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.ZipEnd, txnData, cardData).ConfigureAwait(false);
            if (functionResult.IsCompleted)
            {
                return ResultType.Completed;
            }

            Log.Write("GetZip: Error. Tip entry has failed. " + functionResult.ToString(), LogLevel.Error);
            return await DeviceApi.OnTransactionResultAsync(TransactionStep.ZipEnd, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
        }

        /// <summary>
        /// Waits for the deferred amounts and starts their processing.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<ResultType> WaitForDeferredAmountsAsync(HalTransactionData txnData, CardData cardData)
        {
            // Prepare section.
            if (!txnData.IsDeferredAmounts)
            {
                // Transactions without deferred amounts skip the wait entirely.
                return ResultType.Completed;
            }

            var locale = txnData.SelectedLocale;

            // Check whether the deferred amounts have been received already.
            var deferredAmounts = DeferredAmounts.Amounts;
            // Amounts that arrived before this step are applied directly, with no wait screen.
            if (deferredAmounts != null) return await UpdateDeferredAmounts(txnData, deferredAmounts, locale);
            await OnStatusUpdateAsync(locale.PosWaitCashier).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosWaitCashier).ConfigureAwait(false);

            // With this form text set, the device form and the wait for amounts run at the same
            // time, and whichever finishes first decides the outcome.
            if (!string.IsNullOrWhiteSpace(Locale.FormSingleLineWithCancel))
            {
                // formTask is started but not awaited, so it can run alongside the amount wait.
                var formTask = DeviceApi.OnTransactionEventAsync(TransactionStep.WaitForDeferredAmounts, txnData, cardData);

                var deferredAmountsWaitTask = DeferredAmounts.WaitAmounts();
                // Task.WhenAny returns the task that finished first. Comparing it with the wait
                // task tells which side won.
                if (await Task.WhenAny(deferredAmountsWaitTask, formTask)==deferredAmountsWaitTask)
                {
                    // Result does not block here because the task has already completed.
                    deferredAmounts = deferredAmountsWaitTask.Result;
                    var formWaitCancel = DeviceApi.FormEntryResponseWaitCancel;
                    if (formWaitCancel != null)
                    {
                        // The form is cancelled and then awaited, with its exceptions ignored, so
                        // it has finished before the amounts are applied.
                        formWaitCancel.Cancel();
                        try { await formTask; } catch { }
                    }
                }
                else
                {
                    // If the form finishes first, it is treated as a customer cancel.
                    // DeferredAmounts is reset so no stale amounts remain for a later wait.
                    DeferredAmounts.Reset();
                    Log.Write("WaitForDeferredAmountsAsync: Wait for the deferred amounts has been cancelled.", LogLevel.Information);

                    return await DeviceApi.OnTransactionResultAsync(TransactionStep.WaitForDeferredAmounts, new ResultType(CommandStatusType.Cancelled, locale.PosTransactionCancelledByCustomer),
                        GetDeviceErrorMessage(CommandStatusType.Cancelled, locale), txnData).ConfigureAwait(false);
                }
            }
            else
            {
                // Without the form text, the device event must complete before the wait for
                // amounts begins.
                var functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.WaitForDeferredAmounts, txnData, cardData).ConfigureAwait(false);
                if (functionResult.IsNotCompleted)
                {
                    Log.Write("WaitForDeferredAmountsAsync: Error. Wait for the deferred amounts has failed. " + functionResult.ToString(), LogLevel.Error);

                    functionResult = await DeviceApi.OnTransactionResultAsync(TransactionStep.WaitForDeferredAmounts, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
                    return functionResult;
                }
                // WaitAmounts can return null, which UpdateDeferredAmounts treats as a cancel by
                // the attendant.
                deferredAmounts = await DeferredAmounts.WaitAmounts();
            }
            return await UpdateDeferredAmounts(txnData, deferredAmounts, locale);
        }

        /// <summary>
        /// Applies received deferred amounts to the transaction, pushes the new totals to the host
        /// and device, and maps a null request to a cancel by the attendant.
        /// </summary>
        private async Task<ResultType> UpdateDeferredAmounts(HalTransactionData txnData, DeviceDeferredAmountRequest deferredAmounts, Locale locale)
        {
            // A null request means no amounts will come, and it is reported as
            // CancelledByAttendant.
            if (deferredAmounts == null)
            {
                Log.Write("WaitForDeferredAmountsAsync: Wait for the deferred amounts has been cancelled.", LogLevel.Information);

                return await DeviceApi.OnTransactionResultAsync(TransactionStep.WaitForDeferredAmounts, 
                    new ResultType(CommandStatusType.CancelledByAttendant, locale.PosTransactionCancelledByAttendant),
                    GetDeviceErrorMessage(CommandStatusType.CancelledByAttendant, locale), txnData).ConfigureAwait(false);
            }

            Log.Write("WaitForDeferredAmountsAsync: Deferred Amounts Received: Amount: " + deferredAmounts.amount.ToQuoted() + "; Tip: " + deferredAmounts.gratuity.ToQuoted() + "; Surcharge: " + deferredAmounts.surcharge.ToQuoted() + "; Convenience fee: " + deferredAmounts.conveniencefee.ToQuoted() + "; Do Tip: " + deferredAmounts.doTip + "; Do Surcharge: " + deferredAmounts.doSurcharge + "; Do Convenience fee: " + deferredAmounts.doConvenienceFee + "; Convenience fee label: " + deferredAmounts.conveniencefee_label.ToQuoted() + ".", LogLevel.Information);

            ResultType functResult;
            // A failure from UpdateAmounts is returned directly, without going through
            // OnTransactionResultAsync.
            if ((functResult = txnData.UpdateAmounts(deferredAmounts)).IsNotCompleted) return functResult;

            // The totals are refreshed only after the amounts have been stored on the transaction.
            OnTotalsUpdate(txnData);

            // The device is told about the updated total without card data.
            if ((functResult = await DeviceApi.OnUpdatedTotalAsync(TransactionStep.WaitForDeferredAmounts, txnData).ConfigureAwait(false)).IsCompleted) return ResultType.Completed;

            Log.Write("WaitForDeferredAmountsAsync: Error. Wait for the deferred amounts has failed. " + functResult.ToString(), LogLevel.Error);
            return await DeviceApi.OnTransactionResultAsync(TransactionStep.WaitForDeferredAmounts, functResult, GetDeviceErrorMessage(functResult.Code, locale), txnData).ConfigureAwait(false);
        }

        /// <summary>
        /// Processes the Quick Chip ready sequence.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<ResultType> QuickChipReadySequenceAsync(TransactionData txnData, CardData cardData)
        {
            // Prepare section.
            if (!cardData.IsQuickChip ||
                cardData.PosEntryMode != CardEntryMode.ContactEmv &&
                cardData.PosEntryMode != CardEntryMode.ContactlessEmv)
            {
                // Only Quick Chip cards read by contact or contactless EMV need the ready step;
                // all others pass.
                return ResultType.Completed;
            }

            var functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.QuickChipReady, txnData, cardData).ConfigureAwait(false);
            if (functionResult.IsCompleted)
            {
                // On success the device's own completed result is returned, not
                // ResultType.Completed.
                return functionResult;
            }

            Log.Write("QuickChipReadySequence: Error. Removing quick chip card request has failed. " + functionResult.ToString(), LogLevel.Error);

            // The locale is taken straight from txnData because no local variable holds it in this
            // method.
            return await DeviceApi.OnTransactionResultAsync(TransactionStep.QuickChipReady, functionResult, GetDeviceErrorMessage(functionResult.Code, txnData.SelectedLocale), txnData).ConfigureAwait(false);
        }

        /// <summary>
        /// Requests and processes the surcharge confirmation from the cashier.
        /// </summary>
        /// <returns>The task handling transaction.</returns>
        async private Task<ResultType> ConfirmSurchargeAsync(HalTransactionData txnData, CardData cardData)
        {
            var locale = txnData.SelectedLocale;

            // TaskGetSurcharge is a surcharge request started earlier. Awaiting it here joins that
            // request and may still block until the server replies.
            if (txnData.TaskGetSurcharge != null)
            {
                var response = await txnData.TaskGetSurcharge.ConfigureAwait(false);

                var resultType = response.Result;
                if (resultType.IsNotCompleted)
                {
                    Log.Write("ConfirmSurcharge: Error. Unable to obtain surcharge from the server. " + resultType.ToString(), LogLevel.Error);

                    resultType = await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmSurcharge, resultType, GetDeviceErrorMessage(resultType.Code, locale), txnData).ConfigureAwait(false);
                    return resultType;
                }

                // The server amount, message and name are stored before the skip check, so they
                // stay on the transaction even when no confirmation is shown.
                txnData.ServerSurchargeAmount = response.Amount;
                txnData.ChargeMessage = response.Message;
                txnData.ChargeName = response.Name;
            }
            else
            {
                // With no server request, the server part of the surcharge is zero.
                txnData.ServerSurchargeAmount = 0;
            }

            // TotalSurcharge is read after the server amount is set, so it includes that amount.
            var totalSurcharge = txnData.TotalSurcharge;

            // Prepare section.
            if (totalSurcharge == 0 || cardData.IsQuickChip && !Config.TransConfig.QuickChipConfirmSurcharge)
            {
                Log.Write("ConfirmSurcharge: Surcharge confirmation skipped.", LogLevel.Information);
                return ResultType.Completed;
            }

            await OnStatusUpdateAsync(locale.PosConfirmSurcharge).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosConfirmSurcharge).ConfigureAwait(false);

            // The ConfirmSurcharge event is where the device gets the confirmation.
            var functionResult = await DeviceApi.OnTransactionEventAsync(TransactionStep.ConfirmSurcharge, txnData, cardData).ConfigureAwait(false);
            if (functionResult.IsNotCompleted)
            {
                Log.Write("ConfirmSurcharge: Error. Surcharge confirmation has failed. " + functionResult.ToString(), LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmSurcharge, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
            }

            // The totals are pushed only after confirmation succeeds.
            OnTotalsUpdate(txnData);

            // Update failures are reported under the same ConfirmSurcharge step.
            functionResult = await DeviceApi.OnUpdatedTotalAsync(TransactionStep.ConfirmSurcharge, txnData).ConfigureAwait(false);
            if (functionResult.IsNotCompleted)
            {
                Log.Write("ConfirmSurcharge: Error. Update totals failed. " + functionResult.ToString(), LogLevel.Error);

                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmSurcharge, functionResult, GetDeviceErrorMessage(functionResult.Code, locale), txnData).ConfigureAwait(false);
            }

            // The logged amount is the TotalSurcharge value read before the confirmation.
            Log.Write("ConfirmSurcharge: Surcharge confirmed. Amount: $" + totalSurcharge.ToString("0.00", CultureInfo.InvariantCulture), LogLevel.Information);
            return ResultType.Completed;
        }

        #endregion
        #endregion
    }
}
