using System;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using TaldeTo;
using NorlaZa;

namespace HalInterface
{
    /// <summary>
    /// HAL base class.
    /// </summary>
    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync
    {
        #region DeviceProcessKeyedTransaction

        /// <summary>
        /// Retrieves the transaction data after process transaction is requested.
        /// </summary>
        /// <param name="cfg">The configuration.</param>
        /// <param name="req">The transaction data request.</param>
        /// <param name="statusCallback">The status callback.</param>
        /// <param name="replyCallback">The reply callback.</param>
        async Task<HalTransactionData> GetTransactionDataAsync(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Func<string, Task> statusCallback, Func<DeviceTransactionReply, Task> replyCallback)
        {
            var txnData = new HalTransactionData(cfg, req, statusCallback, Log);

            // chech if there is an error
            if (txnData.ErrorMessage != null)
            {
                Log.Write("DeviceProcessKeyedTransaction: Error. Failed to configure the transaction. " + txnData.ErrorMessage);
                await replyCallback(new DeviceTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Transaction configuration error. " + txnData.ErrorMessage,
                    approved = "E",
                    receiptstatus = "NotNeeded"
                }).ConfigureAwait(false);

                // Callers must check for null. This path sends the reply itself, so callers must
                // not send a second one.
                return null;
            }

            return txnData;
        }
        #endregion

        #region DeviceSetDeferredAmount

        #region sync

        /// <summary>
        /// This method needs to be called and it sets to devices deferred, gratuity, surcharge, convenience fee amount values and services totals.
        /// </summary>
        /// <param name="deferredAmount">The deferred amount data.</param>
        public void DeviceSetDeferredAmount(DeviceDeferredAmountRequest deferredAmount)
        {
            try
            {
                Log.Write("HalInterface.DeviceSetDeferredAmount: Starting.", LogLevel.Hal);

                // do processing
                AsyncTask.RunSync(async () => await DeviceSetDeferredAmountAsync(deferredAmount));
            }
            catch (Exception ex)
            {
                Log.Write("HalInterface.DeviceSetDeferredAmount: Exception: " + ex, LogLevel.Error);
            }
            finally
            {
                Log.Write("HalInterface.DeviceSetDeferredAmount: Finished.", LogLevel.Hal);
            }
        }
        #endregion
        #region async

        /// <summary>
        /// [async] This method needs to be called and it sets to devices deferred, gratuity, surcharge, convenience fee amount values and services totals.
        /// </summary>
        /// <param name="deferredAmount">The deferred amount data.</param>
        public async Task DeviceSetDeferredAmountAsync(DeviceDeferredAmountRequest deferredAmount)
        {
            try
            {
                Log.Write("HalInterface.DeviceSetDeferredAmountAsync: Starting.", LogLevel.Hal);
                Log.Write("HalInterface.DeviceSetDeferredAmountAsync: Request: " + deferredAmount.ParsePropsToString(), LogLevel.Hal);

                // check if a transaction in progress
                if (NoTransactionInProgress == null || NoTransactionInProgress.CurrentCount == 1)
                {
                    Log.Write("DeviceSetDeferredAmountAsync: Error. Deferred amount setting method is called, but there is no transaction in progress.");
                    return;
                }

                // set amounts
                await Task.Run(() => DeferredAmounts.Set(deferredAmount)).ConfigureAwait(false);
            }
            finally
            {
                Log.Write("HalInterface.DeviceSetDeferredAmountAsync: Finished.", LogLevel.Hal);
            }
        }
        #endregion
        #endregion

        #region DeviceProcessKeyedTransaction and DeviceProcessKeyedTransactionAsync

        /// <summary>
        /// Helper object to prevent the device to process more then one transaction at a time.
        /// </summary>
        private System.Threading.SemaphoreSlim DeviceProcessTransactionSync => _deviceProcessTransactionSync;

        /// <summary>
        /// [async] Main transaction routine.
        /// </summary>
        /// <param name="txnData">The transaction data.</param>
        /// <param name="replyCallback">The reply callback.</param>
        /// <param name="iiasCallback">The iias data callback.</param>
        /// <param name="iiasFromServer">The flag to request IIAS if it is necessary.</param>
        async Task ProcessTransactionAsync(HalTransactionData txnData, Func<DeviceTransactionReply, Task> replyCallback, Func<string, Task<System.Collections.Generic.Dictionary<string, string>>> iiasCallback, bool iiasFromServer = false)
        {
            try
            {
                Log.Write("HalInterface.ProcessTransaction: Starting.", LogLevel.Hal);

                Log.Write("ProcessTransaction: New transaction. Parameters:" + Environment.NewLine + txnData, LogLevel.Information);

                var locale = txnData.SelectedLocale;

                // update UI
                await OnStatusUpdateAsync(locale.PosStartingTransaction).ConfigureAwait(false);

                // This waits up to 5 seconds for the single-transaction lock. On timeout the
                // caller gets an error reply and nothing here is finalized, because this request
                // never took the lock.
                if (!await DeviceProcessTransactionSync.WaitAsync(5 * 1000))
                {
                    // only a single transaction request is procesed at a time
                    Log.Write("ProcessTransaction: Error. Cannot process a new transaction, another transaction is in the process.", LogLevel.Error);

                    // update UI
                    await OnStatusUpdateAsync(locale.PosTransactionError).ConfigureAwait(false);

                    await replyCallback(new DeviceTransactionReply
                    {
                        responsecode = "2",
                        response = "Error",
                        description = "Cannot process a new transaction, another transaction is in the process.",
                        approved = "E",
                        receiptstatus = "NotNeeded"
                    }).ConfigureAwait(false);

                    return;
                }

                var transConfig = Config.TransConfig;

                try
                {
                    // begin transaction
                    var result = await BeginTransactionAsync(txnData).ConfigureAwait(false);
                    if (result.IsNotCompleted)
                    {
                        await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                        return;
                    }

                    // prepare for transaction
                    result = await PrepareAndValidateAsync(txnData).ConfigureAwait(false);
                    if (result.IsNotCompleted)
                    {
                        await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                        return;
                    }

                    // perform transaction without card entry (void, force)
                    var noCardResponse = await PerformTransactionWithoutCardEntryAsync(txnData).ConfigureAwait(false);
                    if (noCardResponse.IsFailure)
                    {
                        await FinalizeWithErrorAsync(txnData, replyCallback, noCardResponse.Message).ConfigureAwait(false);
                        return;
                    }
                    var transactionReply = noCardResponse.Data.Reply;

                    // if it is void or force transaction - finalize
                    if (noCardResponse.Data.IsTxnWithoutCardEntry)
                    {
                        await FinalizeTxnAsync(replyCallback, transactionReply, locale).ConfigureAwait(false);
                        return;
                    }

                    // prepare the device for the transaction
                    result = await PrepareDeviceForTransactionAsync(txnData).ConfigureAwait(false);
                    if (result.IsNotCompleted)
                    {
                        await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                        return;
                    }

                    // get tip
                    result = await GetTipAsync(txnData, null).ConfigureAwait(false);
                    if (result.IsNotCompleted)
                    {
                        await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                        return;
                    }

                    // get cashback
                    result = await GetCashbackAsync(txnData, null).ConfigureAwait(false);
                    if (result.IsNotCompleted)
                    {
                        await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                        return;
                    }


                    // accept card data
                    CardData cardData = null;
                    var pinTryRemainder = Config.TransConfig.OnlinePinTryCount;

                    while (true)
                    {
                        // accept card
                        cardData = await AcceptCardAsync(txnData, cardData).ConfigureAwait(false);
                        if (cardData.Result.IsNotCompleted)
                        {
                            await FinalizeWithErrorAsync(txnData, replyCallback, cardData.Result.Message).ConfigureAwait(false);
                            return;
                        }
                        txnData.SelectedLocale = cardData.SelectedLocale;

                        Log.Write("ProcessTransaction: Card entry successful. Card data:" + Environment.NewLine + cardData, LogLevel.Information);

                        // S300 Cashback: QuickChipReady should be called before Get Cashback
                        var quickChipReadyExecuted = false;
                        // When cashback is off, QuickChipReady runs straight after card entry.
                        // When cashback is on, it is postponed until after GetCashbackAsync.
                        // quickChipReadyExecuted records which of these happened so it runs
                        // exactly once per pass.
                        if (!txnData.IsCashbackEnabled)
                        {
                            result = await QuickChipReadySequenceAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }
                            quickChipReadyExecuted = true;
                        }

                        // if it is offline chip decline - skip this part
                        if (!cardData.IsOfflineChipDecline)
                        {
                            // get bin count
                            await GetBinCountAsync(txnData, cardData).ConfigureAwait(false);

                            // Confirm card present
                            result = await ConfirmCardPresentAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // get deferred amounts
                            result = await WaitForDeferredAmountsAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // get surcharge
                            result = await StartSurchargeTaskAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // GetConvFeeAsync
                            result = await StartConvenienceFeeTaskAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // obtain card iias data
                            result = await ObtainCardIiasDataAsync(txnData, cardData, iiasCallback, iiasFromServer).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // GetTipAsync
                            result = await GetTipAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // GetCashbackAsync
                            if (txnData.IsCashbackEnabled)
                            {
                                result = await GetCashbackAsync(txnData, cardData).ConfigureAwait(false);
                            }
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // if it is not done before - call it now
                            if (!quickChipReadyExecuted)
                            {
                                result = await QuickChipReadySequenceAsync(txnData, cardData).ConfigureAwait(false);
                            }
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // get address
                            result = await GetAddressAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // get zip
                            result = await GetZipAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // show surcharge on POS after the transaction is authorized and before it's finalized.
                            result = await ConfirmSurchargeAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // ConfirmConvenienceFeeAsync
                            result = await ConfirmConvenienceFeeAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // confirm total amount
                            result = await ConfirmTotalAsync(txnData, cardData).ConfigureAwait(false);
                            if (result.IsNotCompleted)
                            {
                                await FinalizeWithErrorAsync(txnData, replyCallback, result.Message).ConfigureAwait(false);
                                return;
                            }

                            // Cashback may be null and is treated as zero. Each amount that equals
                            // zero is logged as "N/A" rather than "$0.00", for example 0m becomes
                            // "N/A" and 2.5m becomes "$2.50".
                            var c = txnData.CashbackAmount ?? decimal.Zero;
                            var t = txnData.TotalTip;
                            var s = txnData.TotalSurcharge;
                            var f = txnData.TotalConvFee;
                            Log.Write("ProcessTransaction: Total: $" + txnData.TotalAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ", Cashback: " + (c != decimal.Zero ? "$" + c.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "N/A") + ", Gratuity: " + (t != decimal.Zero ? "$" + t.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "N/A") + ", Surcharge: " + (s != decimal.Zero ? "$" + s.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "N/A") + ", Convenience fee: " + (f != decimal.Zero ? "$" + f.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "N/A") + ".", LogLevel.Information);
                        }

                        try
                        {
                            // perform the sequence
                            HalBase.SequenceResponse s = await PerformTransactionSequenceAsync(txnData, cardData, --pinTryRemainder).ConfigureAwait(false);
                            if (s.Result.IsNotCompleted)
                            {
                                // if a user entered an invalid PIN we will allow to retry entering the PIN once again by asking them to swipe/dip again
                                if ((cardData.PosEntryMode == CardEntryMode.ContactlessEmv || (cardData.PosEntryMode == CardEntryMode.ContactEmv && cardData.IsQuickChip)) 
                                    && s.TransactionResult == TransactionResult.InvalidPin
                                    && Config.DeviceConfig.IsInvalidPinRequiresCardEntry
                                    && pinTryRemainder > 0)
                                {
                                    // A quick chip dip has to be read again from scratch, so
                                    // clearing cardData makes AcceptCardAsync start a fresh card
                                    // entry. A contactless card keeps its data and is passed back
                                    // in on the retry.
                                    if (cardData.PosEntryMode == CardEntryMode.ContactEmv && cardData.IsQuickChip)
                                    {
                                        // this will mean that we will need to do the quick chip again
                                        cardData = null;
                                    }

                                    // The loop goes back to card entry while the transaction
                                    // semaphore is still held. The finally below still runs first,
                                    // so the cancellation release happens once per attempt.
                                    continue;
                                }

                                await FinalizeWithErrorAsync(txnData, replyCallback, s.Result.Message, true).ConfigureAwait(false);
                                return;
                            }

                            // transaction completed
                            transactionReply = s.DeviceTransactionReply;

                            // update the flag to indicate that we need to print a receipt
                            transactionReply.receiptstatus = "Needed";

                            // get the transaction gateway id that we will need for receipt/signature
                            var gateId = s.GateId;

                            var isCaptureSignature = s.SignatureStatus == SignatureStatus.Needed;
                            if (isCaptureSignature)
                            {
                                // if TotalAmount is less than NoSignatureThreshold skip signature obtaining
                                if (txnData.TotalAmount < txnData.NoSignatureThreshold)
                                {
                                    isCaptureSignature = false;
                                }
                            }

                            if (isCaptureSignature)
                            {
                                var signatureStatus = await CaptureAndUploadSignatureAsync(txnData, cardData, gateId).ConfigureAwait(false);
                                if (signatureStatus.IsFailure)
                                {
                                    transactionReply.signaturestatus = SignatureStatus.Needed.FromEnumToString();

                                    // no need to show message to customer - signature was not uploaded
                                    await FinalizeTxnAsync(replyCallback, transactionReply, locale).ConfigureAwait(false);
                                    return;
                                }
                                else
                                {
                                    s.SignatureStatus = signatureStatus.Data;
                                }
                            }
                            else
                            {
                                s.SignatureStatus = SignatureStatus.NotNeeded;
                            }

                            Log.Write(isCaptureSignature ? "ProcessTransaction: Signature obtained." : "ProcessTransaction: Signature capture skipped.", LogLevel.Information);

                            transactionReply.signaturestatus = s.SignatureStatus.FromEnumToString();

                            // Without a gateway id no receipt can be fetched. In that case result
                            // keeps the value left over from the amount steps before it is passed
                            // to OnTransactionResultAsync.
                            if (gateId.HasValue)
                            {
                                // we need to print the receipt - print first and then finalize
                                result = await GetAndPrintReceiptAsync(txnData, gateId.Value).ConfigureAwait(false);
                                // A receipt failure is only logged. The transaction is still
                                // finalized as completed.
                                Log.Write("ProcessTransaction: " + (result.IsCompleted ? "Receipt printed." : "Unable to print the receipt: " + result.Message), LogLevel.Information);
                            }

                            // update screen
                            await DeviceApi.OnTransactionResultAsync(TransactionStep.EndTransaction, result, GetDeviceErrorMessage(result.Code, txnData.SelectedLocale), txnData).ConfigureAwait(false);

                            await FinalizeTxnAsync(replyCallback, transactionReply, locale).ConfigureAwait(false);

                            return;
                        }
                        finally
                        {
                            // allow cancel transaction only before a post happens, on additional request after a normal sale finish post will end up with error on the device, so we won't allow a cancel after post
                            // if cancel is allowed and user cancel processing before Post request - Wait for the command to finish
                            if (!transConfig.AllowCancelAfterPost)
                            {
                                try
                                {
                                    // The exception from Release is swallowed. It throws
                                    // SemaphoreFullException when the count is already at its
                                    // maximum, for example on a retry pass that released it
                                    // earlier.
                                    TransactionCancellationEnabled.Release();
                                }
                                catch { }
                            }
                        }
                    }
                }
                finally
                {
                    // This runs on every exit path after the semaphore wait succeeded, including
                    // early returns and exceptions. It does not run when the wait timed out,
                    // because that path returns before this try is entered.
                    FinalizeTransaction();
                }
            }
            catch (Exception ex)
            {
                Log.Write("HalInterface.ProcessTransaction: Exception: " + ex, LogLevel.Error);
                throw;
            }
            finally
            {
                Log.Write("HalInterface.ProcessTransaction: Finished.", LogLevel.Hal);
            }
        }
        #endregion

        #region receipt

        /// <summary>
        /// [async] Gets the transaction receipt and sends it to the printer.
        /// </summary>
        /// <param name="txnData">The transaction data.</param>
        /// <param name="gateId">The transaction unique id.</param>
        async Task<ResultType> GetAndPrintReceiptAsync(HalTransactionData txnData, int gateId)
        {
            if (txnData.Receipt == ReceiptType.DoNotPrint || !Config.DeviceConfig.DeviceCanPrint)
            {
                return ResultType.Completed;
            }

            var conf = Config.CommConfig;

            var imagesLib = new TaldeTo.Images()
            {
                debug = Config.IsDebug,
                transURL = conf.TransUrl,
                statsURL = conf.StatsUrl,
            };

            // Proxy settings are applied only when a proxy is configured. Otherwise the Images
            // defaults stay in place.
            if (conf.Proxy != null)
            {
                imagesLib.UsePreconfigProxy = conf.Proxy.UseDefaultProxy;
                imagesLib.Proxy = conf.Proxy.Proxy;
            }

            var req = txnData.Request;
            try
            {
                // get the receipt data from the gateway at first
                var receiptResponse = await System.Threading.Tasks.Task.Run(() => imagesLib.GetReceipt(new TaldeTo.Images.GetReceiptRequest
                {
                    username = req.username, // -su
                    password = req.password, // -sp
                    gateid = gateId, // gwinfo.gateid
                }, 60)).ConfigureAwait(false);

                // Any gateway response code other than "0" is treated as a rejection, using the
                // gateway's own description.
                if (receiptResponse.responsecode != "0")
                {
                    return new ResultType(CommandStatusType.Rejected, receiptResponse.description);
                }

                var receipt = receiptResponse.receipttext;

                System.Drawing.Image signatureImage = null;

                // get the signature image if the receipt ontains it
                if (receipt.Contains("[SIGNATURE ON FILE]"))
                {
                    var signatureImageResponse = await System.Threading.Tasks.Task.Run(() => imagesLib.GetSignatureImage(new TaldeTo.Images.GetSignatureImageRequest
                    {
                        username = req.username, // -su
                        password = req.password, // -sp
                        gateid = gateId, // gwinfo.gateid
                        filetype = Config.DeviceConfig.ReceiptSignatureImageFormat, // 0: use preferences, 1: gif, 2: png, 3: bmp
                        width = Config.DeviceConfig.ReceiptSignatureWidth, // device specific from the configuration file
                        penwidth = Config.DeviceConfig.ReceiptSignaturePenSize, // device specific from the configuration file
                    }, 60)).ConfigureAwait(false);

                    if (signatureImageResponse.responsecode != "0")
                    {
                        return new ResultType(CommandStatusType.Rejected, signatureImageResponse.description);
                    }

                    signatureImage = signatureImageResponse.image;
                }

                // create the receipt content
                var lines = receipt.Replace("\r\n", "\n").Split('\n');
                var buffer = new System.Text.StringBuilder(); // use this buffer to form the receipt text until the image is reached
                var receiptBody = new System.Xml.Linq.XElement("receipt"); // this will hold the receipt body as XML
                for (var i = 0; i < lines.Length; i++)
                {
                    if (i != 0)
                    {
                        // A literal backslash followed by n is written, not a newline, so the
                        // printer markup receives the escape sequence as text. It goes before
                        // every line except the first, so "a\nb" becomes the text a\nb.
                        buffer.Append(@"\n");
                    }

                    var line = lines[i];
                    // The marker is replaced by an image only when an image was fetched. Otherwise
                    // the marker line stays as plain text.
                    if (line.Trim() == "[SIGNATURE ON FILE]" && signatureImage != null)
                    {
                        // add to the XML
                        if (buffer.Length != 0)
                        {
                            receiptBody.Add(new System.Xml.Linq.XElement("text", buffer.ToString()));
                            buffer.Clear();
                        }
                        var imageData = Convert.ToBase64String(signatureImage.ToBmpBytes());
                        receiptBody.Add(new System.Xml.Linq.XElement("image", new System.Xml.Linq.XAttribute("name", "signature.bmp"), imageData));
                    }
                    else
                    {
                        buffer.Append(line);
                    }
                }

                // dispose
                if (signatureImage != null)
                {
                    // The image is disposed only after the loop because the same image may be
                    // encoded again for every marker line.
                    signatureImage.Dispose();
                }

                // parse the leftover
                if (buffer.Length != 0)
                {
                    receiptBody.Add(new System.Xml.Linq.XElement("text", buffer.ToString()));
                }

                // print
                ResultType result;
                // An empty receipt adds no elements and counts as printed without calling the
                // device.
                if (receiptBody.HasElements)
                {
                    result = await DeviceApi.PrintReceiptAsync(receiptBody.ToString(), (txnData.Receipt == ReceiptType.PrintCustomerAndMerchantCopies), txnData.SelectedLocale).ConfigureAwait(false);
                }
                else
                {
                    result = ResultType.Completed;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including one from printing, becomes a rejected result instead of
                // being thrown. This keeps the transaction path running.
                return new ResultType(CommandStatusType.Rejected, ex.Message);
            }

        }
        #endregion

        #region finalize

        /// <summary>
        /// Sets the transaction status and returns the reply with the given error message, cleans fields.
        /// </summary>
        /// <param name="txnData">The transaction data.</param>
        /// <param name="returnReply">Returns the reply.</param>
        /// <param name="errorMessage">The error message</param>
        /// <param name="receiptNeeded">If set to <c>true</c> then receipt is needed - <see cref="DeviceTransactionReply.receiptstatus"/>.</param>
        async Task FinalizeWithErrorAsync(TransactionData txnData, Func<DeviceTransactionReply, Task> returnReply, string errorMessage, bool receiptNeeded = false)
        {
            // we need to update the screen as cancel button might be displayed on it
            await OnStatusUpdateAsync(txnData.SelectedLocale.PosStartingTransaction).ConfigureAwait(false);

            // show an error on the customer display
            txnData.StatusUpdate(errorMessage);

            await returnReply(new DeviceTransactionReply
            {
                responsecode = "2", // 0: approved, 2: declined
                response = "Error",
                description = errorMessage,
                approved = "E", // E = error
                receiptstatus = receiptNeeded ? "Needed" : "NotNeeded" // Needed, Printed or NotNeeded if the reciept wasnt requested, never available when approved="Y"
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the transaction status to approved and returns the reply.
        /// </summary>
        /// <param name="returnReply">Returns the reply.</param>
        /// <param name="reply">The reply data.</param>
        /// <param name="locale">The locale data (obsolete).</param>
        async Task FinalizeTxnAsync(Func<DeviceTransactionReply, Task> returnReply, DeviceTransactionReply reply, Locale locale)
        {
            await OnStatusUpdateAsync(locale.PosTransactionCompleted).ConfigureAwait(false);
            await returnReply(reply).ConfigureAwait(false);
        }
        #endregion


        #region private helpers

        /// <summary>
        /// [async] Begins the transaction.
        /// </summary>
        /// <param name="txnData">The transaction data.</param>
        async Task<ResultType> BeginTransactionAsync(TransactionData txnData)
        {
            var locale = txnData.SelectedLocale;

            var device = DeviceApi;

            if (device == null)
            {
                return new ResultType(CommandStatusType.ConnectionLost, locale.PosDeviceConnectionLost);
            }

            // call the device
            var result = await device.OnTransactionEventAsync(TransactionStep.BeginTransaction, txnData).ConfigureAwait(false);

            // On failure, the device decides the final result through OnTransactionResultAsync, so
            // the value returned may differ from the original failure.
            if (result.IsCompleted)
            {
                return ResultType.Completed;
            }

            Log.Write("BeginTransaction: Error. Preparing device for the transaction has failed. " + result.ToString(), LogLevel.Error);

            return await device.OnTransactionResultAsync(TransactionStep.PrepareTransaction, result, GetDeviceErrorMessage(result.Code, locale), txnData).ConfigureAwait(false);
        }

        /// <summary>
        /// [async] Prepates the HAL for the transaction. Called from DeviceProcessKeyedTransactionAsync.
        /// </summary>
        /// <param name="txnData">The transaction data.</param>
        async Task<ResultType> PrepareAndValidateAsync(TransactionData txnData)
        {
            try
            {
                // check if no transaction is in progress
                if (!await NoTransactionInProgress.WaitAsync(5 * 1000))
                {
                    // only a single transaction that is independent from Device interface can be processed
                    return new ResultType { Code = CommandStatusType.Rejected, Message = txnData.SelectedLocale.PosConcurrentTransactionError };
                }
            }
            catch { }

            // close any running forms if necessary
            await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);

            // check if the device is connected
            if (DeviceApi == null)
            {
                Log.Write("PrepareAndValidate: Error. The device is not connected.", LogLevel.Error);

                return new ResultType { Code = CommandStatusType.Rejected, Message = "The device is not connected" };
            }

            // if encryption is required check that device was configured to have it enabled
            if (txnData.IsEncryptionRequired && !Config.DeviceConfig.IsDeviceEncrypted)
            {
                Log.Write("PrepareAndValidate: Error. The device has encryption disabled. The encryption is required", LogLevel.Error);

                return new ResultType { Code = CommandStatusType.Rejected, Message = "The device has encryption disabled. The encryption is required" };
            }

            return ResultType.Completed;
        }
        #endregion
    }
}
