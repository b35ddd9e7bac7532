/*
 * Handles what happens after the main transaction exchange on the device: reversing a transaction
 * after an error, capturing and uploading a signature, releasing transaction locks, and cancelling
 * a transaction that is in progress. Signature capture and the skip-entry methods share
 * SkipEntryCts, always under _skipEntrySync. The token source is non-null only while a signature
 * entry is being awaited, which lets another caller skip that entry. Cancellation works with the
 * semaphores DeviceTransactionCancelEnabled, TransactionCancellationEnabled and
 * NoTransactionInProgress. A cancel first calls CancelBeginAsync, then waits for the running
 * transaction to give up NoTransactionInProgress, then calls CancelEndAsync. FinalizeTransaction
 * is what hands NoTransactionInProgress back, which lets a waiting cancel go ahead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TaldeTo;
using NorlaZa;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using ResultType = DeviceFramework.CommonTypes.ResultType;

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDevice
                                   ,ITaldeToDeviceAsync
                                   ,IDeviceFactory
                                   ,ICommManager
                                   ,IInteractive
                                   ,IDisposable
    {
        /// <summary>
        /// Simple settable make and model pair that implements the NorlaZa device info interface.
        /// </summary>
        class DeviceInfo : NorlaZa.IDeviceInfo
        {
            public string Make
            {
                get;
                set;
            }
            public string Model
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Holds one passthrough command with its response flag and timeout; values are fixed once
        /// the constructor runs.
        /// </summary>
        private class PassthroughSettings
        {
            public PassthroughSettings(string command, bool responseRequired, int timeout)
            {
                ResponseRequired = responseRequired;
                Timeout = timeout;
                Command = command;
            }

            public string Command { get; private set; }
            public bool ResponseRequired { get; private set; }
            public int Timeout { get; private set; }
        }

        /// <summary>
        /// Groups the device reply, the host tags and the overall result of one submitted
        /// transaction, so they can be returned together.
        /// </summary>
        private class SubmitTransactionResponse
        {
            public DeviceTransactionReply DeviceTransactionReply { get; set; }
            public IReadOnlyCollection<Parameter> HostTags { get; set; }
            public TransactionResult TransactionResult { get; set; }
        }

        /// <summary>
        /// Result of choosing a cardholder verification method: whether a PIN is captured, inside
        /// or outside the EMV flow, and the signature status.
        /// </summary>
        private struct SelectedCvmResponse
        {
            public ResultType Result { get; set; }
            public bool CapturePin { get; set; }
            public bool CapturePinOutsideEmvFlow { get; set; }
            public SignatureStatus SignatureStatus { get; set; }
        }

        /// <summary>
        /// Voids a transaction after a failure and builds a reply whose message is the error text
        /// plus the reversal outcome. Errors from the void are returned as results and are not
        /// rethrown.
        /// </summary>
        private async Task<DeviceResponseType> ReverseTransactionDueToErrorAsync(HalTransactionData txnData,
                                                                                   CardData cardData,
                                                                                   TransactionInitiationResponse transactionInitiationResponse,
                                                                                   TransactionCompletionResponse transactionCompletionResponse,
                                                                                   string errorMessage,
                                                                                   int gateIdValue)
        {
            // The tags sent with the void depend on which responses completed. If both completed,
            // the initiation tags are merged with the completion parameters. If only one
            // completed, its tags or parameters are used. If neither completed, an empty list is
            // sent.
            var locale = txnData.SelectedLocale;
            //collect all device response for param
            var tags =
                (transactionCompletionResponse != null &&
                 transactionInitiationResponse != null &&
                 transactionInitiationResponse.Result.IsCompleted &&
                 transactionCompletionResponse.Result.IsCompleted)
                    ? (IReadOnlyCollection<Parameter>) transactionInitiationResponse.Tags.MergeParameters(
                        transactionCompletionResponse.ToParametersCollection())
                    : ((transactionCompletionResponse != null &&
                        transactionCompletionResponse.Result.IsCompleted)
                           ? transactionCompletionResponse.ToParametersCollection()
                           : (transactionInitiationResponse != null && transactionInitiationResponse.Result.IsCompleted)
                             ? transactionInitiationResponse.Tags
                             : new List<Parameter>());
            // A trailing period is added so the suffix reads as a new sentence, e.g. "Timeout"
            // becomes "Timeout. Transaction reversed". A null message gives just " Transaction
            // reversed".
            var errDescription = errorMessage;
            if (errDescription != null && !errDescription.EndsWith("."))
            {
                errDescription += ".";
            }
            try
            {
                // The void reason is "CardRemoved" only when the completion step was Cancelled and
                // the error text equals the locale's card-removed message. Every other case,
                // including a null completion response, gives "DeviceError".
                var bt = transactionCompletionResponse != null && transactionCompletionResponse.Result.Code == CommandStatusType.Cancelled &&
                         errorMessage == locale.PosCardRemoved ? "CardRemoved" : "DeviceError";

                var by = await SubmitVoidAsync(txnData, cardData, tags, bt, gateIdValue, txnData.SelectedLocale).ConfigureAwait(false);

                // A null reply or any response code other than "0" counts as a failed reversal.
                // Either way the result code is Completed, and only the message tells the two
                // outcomes apart.
                return by == null || by.responsecode != "0"
                    ? new DeviceResponseType
                    {
                        Result =
                            new ResultType(CommandStatusType.Completed, errDescription + " Transaction reversal failed")
                    }
                    : new DeviceResponseType
                    {
                        Result = new ResultType(CommandStatusType.Completed, errDescription + " Transaction reversed")
                    };
            }
            catch (ErrorException e)
            {
                // Keeps the result code and device message carried by the ErrorException and adds
                // the gate id to the text.
                return new DeviceResponseType
                {
                    Result =
                        new ResultType(e.ResultCode,
                                       errDescription + " Transaction reversal failed. GateId: " +
                                       gateIdValue),
                    DeviceMessage = e.DeviceMessage
                };
            }
            catch (Exception e)
            {
                // Any other exception becomes Rejected, with the exception message and gate id in
                // the text and the generic transaction-error prompt as the device message.
                return new DeviceResponseType
                {
                    Result =
                        new ResultType(CommandStatusType.Rejected,
                                       errDescription + " Transaction reversal failed with error: " +
                                       e.Message + ". Gate Id: " + gateIdValue),
                    DeviceMessage = locale.TransactionError
                };
            }
        }

        /// <summary>
        /// Captures a signature, either on the device or through the UserSignature event on the
        /// POS, and uploads the image for the given gate id. Whenever the process stops early,
        /// OnTransactionResultAsync decides the outcome. If it returns completed, the transaction
        /// goes on as NotNeeded; otherwise the method fails with its message.
        /// </summary>
        private async Task<IResponse<SignatureStatus>> CaptureAndUploadSignatureAsync(HalTransactionData txnData, CardData cardData, int? gateId)
        {
            var isDeviceSupportSignature = Config.DeviceConfig.IsDeviceSupportSignature;
            // With no device support and no POS subscriber there is nowhere to capture a
            // signature, so it is reported as not needed.
            if (!isDeviceSupportSignature && UserSignature == null)
            {
                return Response<SignatureStatus>.Success(SignatureStatus.NotNeeded);
            }
            var locale = txnData.SelectedLocale;
            await OnStatusUpdateAsync(locale.PosSignatureEntry).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosSignatureEntry).ConfigureAwait(false);
            // The status updates are sent before this check. A null or zero gate id fails without
            // contacting the device, because the upload needs a real gate id.
            if (!gateId.HasValue || gateId.Value == 0)
            {
                Log.Write("CaptureAndUploadSignature: Error. Signature capture failed, gateId is invalid.", LogLevel.Error);
                return Response<SignatureStatus>.Failure("The transaction gateId is invalid, unable to capture the signature");
            }
            var result = await DeviceApi.OnTransactionEventAsync(TransactionStep.Signature, txnData, cardData).ConfigureAwait(false);
            if (result.IsNotCompleted)
            {
                Log.Write("PerformTransactionSequence: Error. Signature capture failed. " + result, LogLevel.Error);
                var rest = await DeviceApi.OnTransactionResultAsync(TransactionStep.Signature, result, 
                                                                    GetDeviceErrorMessage(result.Code, locale),
                                                                    txnData).ConfigureAwait(false);
                return rest.IsCompleted ? Response<SignatureStatus>.Success(SignatureStatus.NotNeeded) 
                                        : Response<SignatureStatus>.Failure(rest.Message);
            }
            EntryResponse signature = null;
            // Repeats capture while the entry comes back Cancelled and the SignatureCancelled
            // event does not complete. This means a skipped entry is asked for again unless the
            // device side accepts the cancellation.
            while (true)
            {
                try
                {
                    lock (_skipEntrySync)
                    {
                        // A fresh token source for each attempt lets DeviceSkipEntryAsync cancel
                        // only the entry now in progress. It also makes DeviceIsWaitingForEntry
                        // report true while the entry is pending.
                        SkipEntryCts = new CancellationTokenSource();
                    }

                    // Only the device path receives the token; the POS path through
                    // GetPosSignature does not use it.
                    signature = isDeviceSupportSignature
                                    ? await DeviceApi.GetSignatureAsync(txnData, SkipEntryCts.Token).ConfigureAwait(false)
                                    : await GetPosSignature(txnData).ConfigureAwait(false);
                }
                finally
                {
                    lock (_skipEntrySync)
                    {
                        try
                        {
                            SkipEntryCts?.Dispose();
                        }
                        catch
                        {
                            // ignored
                        }

                        // Clearing the field after disposal makes skip requests between or after
                        // attempts return Failure instead of touching a disposed source.
                        SkipEntryCts = null;
                    }
                }

                if (signature.Result.Code != CommandStatusType.Cancelled)
                {
                    break;
                }

                var cancelResult = await DeviceApi
                                   .OnTransactionEventAsync(TransactionStep.SignatureCancelled, txnData, cardData)
                                   .ConfigureAwait(false);

                if (cancelResult.IsCompleted)
                {
                    break;
                }
            }

            // The loop can only end Cancelled when the SignatureCancelled event completed, so the
            // transaction goes on without a signature.
            if (signature.Result.Code == CommandStatusType.Cancelled)
            {
                return Response<SignatureStatus>.Success(SignatureStatus.NotNeeded);
            }
            if (signature.Result.IsNotCompleted)
            {
                var rest = await DeviceApi.OnTransactionResultAsync(TransactionStep.Signature, signature.Result, 
                                                                    GetDeviceErrorMessage(signature.Result.Code, locale),
                                                                    txnData).ConfigureAwait(false);
                return rest.IsCompleted ? Response<SignatureStatus>.Success(SignatureStatus.NotNeeded)
                                        : Response<SignatureStatus>.Failure(rest.Message);
            }
            var cfg = Config.CommConfig;
            // The upload client takes its endpoints, debug flag and optional proxy from the
            // communication config.
            var signatureImage = new Images { debug = Config.IsDebug, transURL = cfg.TransUrl, statsURL = cfg.StatsUrl };
            if (cfg.Proxy != null)
            {
                signatureImage.UsePreconfigProxy = cfg.Proxy.UseDefaultProxy;
                signatureImage.Proxy = cfg.Proxy.Proxy;
            }
            var req = txnData.Request;
            Images.UploadSignatureReply signatureImageReply;
            try
            {
                // The synchronous upload runs on the thread pool so the await does not block the
                // caller. Filetype "2" marks a device-captured image and "1" a POS-captured one.
                signatureImageReply = await Task.Run(() => signatureImage.UploadSignature(new Images.UploadSignatureRequest
                    {
                        username = req.username,
                        password = req.password,
                        siteid = req.siteid,
                        gateid = gateId.Value,
                        filetype = isDeviceSupportSignature ? "2" : "1",
                        imagedata = signature.Data
                    }, 60)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // An exception during upload is turned into a Rejected result and handled through
                // the same decision path as a device failure.
                var rest = await DeviceApi.OnTransactionResultAsync(TransactionStep.Signature,
                                                                    new ResultType(
                                                                        CommandStatusType.Rejected,
                                                                        "Signature upload failed. " + ex.Message),
                                                                    locale.SignatureError,
                                                                    txnData).ConfigureAwait(false);
                return rest.IsCompleted
                           ? Response<SignatureStatus>.Success(SignatureStatus.NotNeeded)
                           : Response<SignatureStatus>.Failure(rest.Message);
            }
            // Any response code other than "0" is treated as an upload failure, with the server's
            // description added to the message.
            if (signatureImageReply.responsecode != "0")
            {
                var rest = await DeviceApi.OnTransactionResultAsync(TransactionStep.Signature,
                                                                    new ResultType(
                                                                        CommandStatusType.Rejected,
                                                                        "Signature upload failed. " +
                                                                        signatureImageReply.description),
                                                                    locale.SignatureError,
                                                                    txnData).ConfigureAwait(false);
                return rest.IsCompleted ? Response<SignatureStatus>.Success(SignatureStatus.NotNeeded) 
                                        : Response<SignatureStatus>.Failure(rest.Message);
            }
            return Response<SignatureStatus>.Success(SignatureStatus.Captured);
        }

        /// <summary>
        /// Ends a transaction by clearing deferred amounts and freeing both transaction semaphores,
        /// so a waiting cancel or the next transaction can go ahead.
        /// </summary>
        private void FinalizeTransaction()
        {
            DeferredAmounts.Reset();
            // A release happens only when the count is zero, so calling this method twice does not
            // free a semaphore twice. Exceptions from Release, such as another thread freeing it
            // between the check and the call, are swallowed.
            if (NoTransactionInProgress.CurrentCount == 0)
            {
                try
                {
                    NoTransactionInProgress.Release();
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            if (DeviceProcessTransactionSync.CurrentCount == 0)
            {
                try
                {
                    DeviceProcessTransactionSync.Release();
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Maps a command status to the localized message shown to the user. Completed gives an
        /// empty string, NoResponse and ConnectionLost share the connection-lost text, and any
        /// other code gives the generic transaction error.
        /// </summary>
        private static string GetDeviceErrorMessage(CommandStatusType code,
                                                      Locale locale)
        {
            switch (code)
            {
                case CommandStatusType.Completed:
                    return string.Empty;
                case CommandStatusType.Cancelled:
                    return locale.TransactionCancelled;
                case CommandStatusType.CancelledByAttendant:
                    return locale.TransactionCancelledByAttendant;
                case CommandStatusType.NoResponse:
                case CommandStatusType.ConnectionLost:
                    return locale.PosDeviceConnectionLost;
                default:
                    return locale.TransactionError;
            }
        }

        /// <summary>
        /// Asks the POS for a signature through the UserSignature event and waits until the handler
        /// reports back through the callback.
        /// </summary>
        private async Task<EntryResponse> GetPosSignature(TransactionData txnData)
        {
            // Reading the event once into a local means the null check and the call below see the
            // same delegate, even if subscribers change in between.
            var userSignature = UserSignature;
            if (userSignature == null)
            {
                return new EntryResponse
                {
                    Result = new ResultType(CommandStatusType.InternalFailure, "Signature event has no subscribers")
                };
            }
            var locale = txnData.SelectedLocale;
            var title = txnData.GetSignatureTitleAmounts();
            // When the total is zero or less, the prompt text is left empty.
            var prompt = txnData.TotalAmount > decimal.Zero ? locale.SignaturePromptOnPos : "";
            IResponse<string> signatureResponse = null;
            // The semaphore starts at zero and works as a one-shot signal; the callback stores the
            // response and releases it once.
            using (var responseEvent = new SemaphoreSlim(0, 1))
            {
                Func<IResponse<string>, Task> onUserAction = response =>
                {
                    signatureResponse = response;
                    responseEvent.Release();
                    return DeviceFramework.Utility.CompletedTask;
                };
                // The handler is started on the thread pool, so a handler that blocks until the
                // user finishes does not stop this method from reaching the wait below.
                Task.Run(() =>
                {
                    userSignature(this, new UserSignatureEventArgs(title, prompt, "Done", false, onUserAction));
                });
                await responseEvent.WaitAsync();
            }
            // A handler that signals without giving a response produces a Rejected entry.
            if (signatureResponse == null)
            {
                return new EntryResponse
                {
                    Result = new ResultType(CommandStatusType.Rejected, "Unable to obtain the signature")
                };
            }
            // An unsuccessful response becomes Rejected with the handler's message; a successful
            // one returns its data as the signature.
            return !signatureResponse.IsSuccess
                ? new EntryResponse
                {
                    Result = new ResultType(CommandStatusType.Rejected, signatureResponse.Message)
                }
                : new EntryResponse
                {
                    Result = ResultType.Completed,
                    Data = signatureResponse.Data
                };
        }

        /// <summary>
        /// Blocking wrapper around DeviceTransactionCancelAsync. Any exception becomes an error
        /// reply with response code "2" and the exception message.
        /// </summary>
        public DeviceTransactionCancelReply DeviceTransactionCancel()
        {
            try
            {
                Log.Write($"HalInterface.DeviceTransactionCancel: Starting.", LogLevel.Hal);
                return  AsyncTask.RunSync(() => DeviceTransactionCancelAsync());
            }
            catch (Exception ex)
            {
                Log.Write($"HalInterface.DeviceTransactionCancel: Exception: {ex}", LogLevel.Error);
                return new DeviceTransactionCancelReply 
                {         
                  response = "Error", 
                  responsecode = "2", 
                  description = ex.Message
                };
            }
            finally
            {
                Log.Write($"HalInterface.DeviceTransactionCancel: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Cancels the running transaction and replies with code "0" on success or "2" on any
        /// failure. Both gate semaphores are taken without waiting, so the method fails at once if
        /// they are not free.
        /// </summary>
        public async Task<DeviceTransactionCancelReply> DeviceTransactionCancelAsync()
        {
           try 
           {    
              Log.Write($"HalInterface.DeviceTransactionCancelAsync: Starting.", LogLevel.Hal);
              DeviceTransactionCancelReply result;
              // DeviceTransactionCancelEnabled lets only one cancel run at a time. A zero timeout
              // means a second request is refused rather than queued.
              if (!await DeviceTransactionCancelEnabled.WaitAsync(0).ConfigureAwait(false))
              {
                  Log.Write("HalInterface.DeviceTransactionCancelAsync: Locking _deviceTransactionCancelLock failed. Cannot cancel, another cancel request is been processed.", LogLevel.Error);
                  result = new DeviceTransactionCancelReply
                  {
                      responsecode = "2",   
                      response = "Error",
                      description = "Cannot cancel, another cancel request is been processed."
                  };
                  Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal);
                  return result;
              }
              // TransactionCancellationEnabled shows whether cancelling is allowed right now. If
              // it is not, the first gate is handed back before returning so later cancels are not
              // blocked.
              if (!await TransactionCancellationEnabled.WaitAsync(0).ConfigureAwait(false))
              {
                  DeviceTransactionCancelEnabled.Release();  
                  Log.Write("HalInterface.DeviceTransactionCancelAsync: Locking _disableTransactionCancelLock failed. Cancellation is not allowed at the moment.", LogLevel.Error);
                  result = new DeviceTransactionCancelReply
                  {
                      responsecode = "2",
                      response = "Error", 
                      description = CANCELLATION_NOT_ALLOWED
                  };
                  Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal);
                  return result;
              }
              ResultType cancelBeginResult;
              var locale = Locale.Default();
              try 
              {
                 Log.Write($"HalInterface.DeviceTransactionCancelAsync: Cancelling transaction.", LogLevel.Information);
                 if (DeviceApi == null)
                 {
                     Log.Write("HalInterface.DeviceTransactionCancelAsync: Cannot cancel transaction, the device is not connected.", LogLevel.Error);
                     result = new DeviceTransactionCancelReply
                     {
                         response = "Error",
                         responsecode = "2",
                         description = "Cannot cancel transaction, the device is not connected."
                     };
                     Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal);
                     return result;
                 }

                  // Deferred amounts are cleared before the device cancel begins, whatever the
                  // device answers.
                  DeferredAmounts.Reset();
                  //Called before blocking NoTransactionInProgress
                  cancelBeginResult = await DeviceApi.CancelBeginAsync(locale).ConfigureAwait(false);
                  // Rejected from CancelBeginAsync means the device cannot cancel, so the method
                  // stops before waiting for the transaction.
                  if (cancelBeginResult.Code == CommandStatusType.Rejected)
                  {
                     Log.Write("HalInterface.DeviceTransactionCancelAsync: Transaction cancellation sequence returned Rejected code - cancellation is not supported. " + cancelBeginResult, LogLevel.Error);  
                     result = new DeviceTransactionCancelReply
                     {
                         response = "Error",
                         responsecode = "2",
                         description = cancelBeginResult.Message
                     };
                    Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal);
                     return result;
                  }
                  var transConfig = Config.TransConfig;              
                  // The running transaction holds NoTransactionInProgress until
                  // FinalizeTransaction releases it. Acquiring it here waits, up to
                  // CancellationTxnWaitTimeout, for the transaction method to return.
                  if (!await NoTransactionInProgress.WaitAsync(transConfig.CancellationTxnWaitTimeout).ConfigureAwait(false))
                  {
                      Log.Write("HalInterface.DeviceTransactionCancelAsync: Timeout occurred while waiting for the transaction method to finish and return. Cancellation failed.", LogLevel.Error);              
                      //To avoid deadlock and handle cancellation case, as last resort
                      var locale1 = locale;
                      var cancelBeginResult1 = cancelBeginResult;
                      // After a timeout the caller gets an error at once. This task waits with no
                      // time limit for the transaction to finish, so the device's cancel sequence
                      // is still closed with CancelEndAsync.
                      Task.Run(async () => 
                      {
                          var noTransactionInProgress = NoTransactionInProgress;
                          if (noTransactionInProgress == null) 
                          {
                             return;
                          }
                          await noTransactionInProgress.WaitAsync().ConfigureAwait(false);
                          try 
                          {
                              // The semaphore is freed again straight away, because it was taken
                              // only to learn that the transaction had ended.
                              noTransactionInProgress.Release();
                          } catch {}
                          await CancellationEndAsync(cancelBeginResult1, locale1).ConfigureAwait(false);
                     });
                     result = new DeviceTransactionCancelReply
                     {
                         responsecode = "2",
                         response = "Error",
                         description = "Transaction cancellation error."
                     };
                    Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal);                     
                     return result;
                  }
                  try 
                  {
                     // As in the timeout path, the semaphore is handed back right away; holding it
                     // would stop the next transaction from starting.
                     NoTransactionInProgress.Release();
                  } 
                  catch 
                  {
                  }
                  // CancellationEndAsync logs its own exceptions, so a failing CancelEndAsync
                  // still leads to the success reply below.
                  await CancellationEndAsync(cancelBeginResult, locale).ConfigureAwait(false);
                  
                  Log.Write($"HalInterface.DeviceTransactionCancelAsync: Transaction successfully cancelled.", LogLevel.Information);
                  result = new DeviceTransactionCancelReply
                  {
                      responsecode = "0", 
                      response = "Success", 
                      description = "Transaction cancelled."
                  };
                  Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal); 
                  return result;
             } 
             catch (Exception ex) 
             {
                Log.Write($"HalInterface.DeviceTransactionCancelAsync: Failed to cancel the transaction. {ex.Message}", LogLevel.Error);              
                result = new DeviceTransactionCancelReply
                {
                    responsecode = "2",
                    response = "Error",
                    description = "Cancelling transaction failed. " + ex.Message
                };
                Log.Write("HalInterface.DeviceTransactionCancelAsync: Return: " + result.ParsePropsToString(), LogLevel.Hal);                
                return result;
             } finally {
                    // The gates are freed in this finally block, so the not-connected, Rejected,
                    // timeout and exception returns all make cancelling possible again. Each
                    // release happens only when the count is zero, and errors are swallowed.
                    try {
                        if(TransactionCancellationEnabled.CurrentCount == 0) {
                           TransactionCancellationEnabled.Release();
                        }
                    } catch {
                    }
                    try {
                        if(DeviceTransactionCancelEnabled.CurrentCount == 0) {
                           DeviceTransactionCancelEnabled.Release();
                        }
                    } catch {
                    }
             }
           } 
           finally 
           {
               Log.Write($"HalInterface.DeviceTransactionCancelAsync: Finished.", LogLevel.Hal);
           }
        }

        /// <summary>
        /// Ends the device's cancel sequence for the given begin result. The DeviceApi reference is
        /// read once, so the null check and the call use the same object. Exceptions are logged as
        /// warnings and not rethrown.
        /// </summary>
        private async Task CancellationEndAsync(ResultType cancelBeginResult, Locale locale)
        {
            var deviceApi = DeviceApi;
            if (deviceApi == null)
            {
                Log.Write("HalInterface.CancellationEnd: Warning. DeviceApi is already null, returning.", LogLevel.Warning);
                return;
            }
            try
            {
                await deviceApi.CancelEndAsync(cancelBeginResult, locale).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Write("HalInterface.CancellationEnd: Error. DeviceApi.CancelEndAsync call exception: " + ex.Message, LogLevel.Warning);
            }
        }

        /// <summary>
        /// Non-null only while a signature entry is being awaited; it is read and written only
        /// under _skipEntrySync.
        /// </summary>
        private CancellationTokenSource SkipEntryCts { get; set; }

        /// <summary>
        /// Reports whether an entry is waiting by checking, under the lock, whether the token
        /// source is set.
        /// </summary>
        public Task<bool> DeviceIsWaitingForEntry()
        {
            lock (_skipEntrySync)
            {
                return Task.FromResult(SkipEntryCts != null);
            }
        }

        /// <summary>
        /// Skips the pending entry by cancelling its token. Returns Failure when nothing is
        /// pending. A second skip of the same entry returns Success without cancelling again.
        /// </summary>
        public Task<NorlaZa.IResult> DeviceSkipEntryAsync()
        {
            lock (_skipEntrySync)
            {
                if (SkipEntryCts == null)
                {
                    return Task.FromResult<NorlaZa.IResult>(NorlaZa.Result.Failure());
                }
                if (SkipEntryCts.IsCancellationRequested)
                {
                    return Task.FromResult<NorlaZa.IResult>(NorlaZa.Result.Success());
                }
                SkipEntryCts.Cancel();
                return Task.FromResult<NorlaZa.IResult>(NorlaZa.Result.Success());
            }
        }

        public partial class HalTransactionData : TransactionData, IDisposable
        {
            /// <summary>
            /// Request holds the credentials and site id that the signature upload sends. The
            /// surcharge and convenience fee tasks are stored here so they can be awaited later.
            /// </summary>
            private ILogger Log { get; set; }
            public string ErrorMessage { get; private set; }
            public DeviceTransactionRequest Request { get; private set; }
            public Task<AmountResponse> TaskGetSurcharge { get; set; }
            public Task<AmountResponse> TaskGetConvFee { get; set; }
        }
    }
}
