/*
 * Runs a payment transaction request through one pipeline shared by plain and keyed card entry.
 * Each blocking entry point runs its async counterpart to completion and adapts Action callbacks
 * into task-returning ones. The async entry points wrap the reply, status and IIAS callbacks in
 * logging decorators when Hal-level logging is on, then build a HalTransactionData. That data
 * either reports a configuration error through the reply callback and stops, or goes on to
 * ProcessTransactionAsync. Helpers also map the EMV PIN outcome to a status message and result,
 * and gate attendant cancellation through the shared TransactionCancellationEnabled signal unless
 * configuration allows cancelling after post.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using TaldeTo;
using NorlaZa;

namespace HalInterface
{
    /// <summary>
    /// Base class for different POS drivers. Provides common functionality.
    /// </summary>
    public abstract partial class HalBase
    {
        #region ProcessTransaction PIN Data Helper

        /// <summary>
        /// Turns the EMV PIN outcome into an EncryptedPinData. Both return paths set Result to
        /// Completed and copy PinKsn and PinBlock unchanged; they differ only in whether a status
        /// message is sent first and whether IsOnlinePin is set. An exception thrown by
        /// statusUpdate is not caught here and propagates to the caller.
        /// </summary>
        private static async Task<EncryptedPinData> ProcessPinDataAsync(
            TransactionInitiationResponse emvTxnResponse,
            Func<string, Task> statusUpdate,
            Locale locale)
        {
            // Unknown is treated the same as PinNotEntered, so an indeterminate result never
            // produces a PIN status message.
            var pinNotPresented =
                emvTxnResponse.PinResult == PinResultType.PinNotEntered
                || emvTxnResponse.PinResult == PinResultType.Unknown;

            // A PIN counts as online only when a key serial number came back and a PIN was
            // actually presented. For example, PinSuccess with a null PinKsn is offline, and
            // PinNotEntered with a non-null PinKsn is not online.
            var isOnlinePin = emvTxnResponse.PinKsn != null && !pinNotPresented;

            // The early return leaves IsOnlinePin at its default, which agrees with isOnlinePin
            // because that is false whenever pinNotPresented is true.
            if (pinNotPresented)
            {
                // Payment app did not collect a PIN, return the non-error response.
                return new EncryptedPinData
                {
                    Result = ResultType.Completed,
                    PinKsn = emvTxnResponse.PinKsn,
                    PinBlock = emvTxnResponse.PinBlock
                };
            }

            // Only PinNotEntered and Unknown are filtered above, so any other PinResultType value
            // not listed here sends no status update but still returns the full result below.
            switch (emvTxnResponse.PinResult)
            {
                case PinResultType.PinSuccess:
                    // Success picks the online or offline prompt from the isOnlinePin value
                    // computed above.
                    await statusUpdate(isOnlinePin ? locale.PosPinOnline : locale.PosPinOffline).ConfigureAwait(false);
                    break;

                case PinResultType.PinFailed:
                    // A failed PIN is reported only through the status callback; the returned
                    // Result is still Completed, so the returned data does not itself mark the
                    // failure.
                    await statusUpdate(locale.PosPinError).ConfigureAwait(false);
                    break;

                case PinResultType.PinBypassed:
                    await statusUpdate(locale.PosPinBypassed).ConfigureAwait(false);
                    break;
            }

            return new EncryptedPinData
            {
                Result = ResultType.Completed,
                PinKsn = emvTxnResponse.PinKsn,
                PinBlock = emvTxnResponse.PinBlock,
                IsOnlinePin = isOnlinePin
            };
        }

        #endregion

        /// <summary>
        /// Hands the cancellation permit back by releasing TransactionCancellationEnabled, undoing
        /// a successful DisableTransactionCancellationAsync. When AllowCancelAfterPost is true
        /// neither method touches the signal, so the pair stays balanced. Any exception from
        /// Release is caught and discarded, so a failing release does not reach the caller.
        /// </summary>
        private void EnableTransactionCancellation(string caller)
        {
            // since AllowCancelAfterPost is configurable, just do nothing if set to true
            if (Config.TransConfig.AllowCancelAfterPost) return;

            try
            {
                TransactionCancellationEnabled.Release();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the cancellation permit without waiting: WaitAsync(0) returns at once with false
        /// if the permit is already held elsewhere. That case is treated as an attendant
        /// cancellation and throws ErrorException with the localized
        /// TransactionCancelledByAttendant text, so the caller must be ready to abort here. On
        /// success the permit stays taken until EnableTransactionCancellation releases it.
        /// </summary>
        private async Task DisableTransactionCancellationAsync(string caller, Locale locale)
        {
            // since AllowCancelAfterPost is configurable, just do nothing if set to true
            if (Config.TransConfig.AllowCancelAfterPost) return;

            // Disable, i.e. lock
            if (!await TransactionCancellationEnabled.WaitAsync(0).ConfigureAwait(false))
            {
                // The code values "2", "Error" and "E" match the response code, response text and
                // approved flag of the configuration-error reply built in GetTransactionDataAsync.
                throw new ErrorException(
                    "2", 
                    "Error",
                    "Cancelled by the attendant.",
                    CommandStatusType.CancelledByAttendant,
                    locale.TransactionCancelledByAttendant,
                    "E");
            }
        }

        #region ITaldeToDevice Members

        /// <summary>
        /// Blocking entry point: runs the async overload to completion on the calling thread
        /// through AsyncTask.RunSync. Each Action callback is adapted by scheduling it with
        /// Task.Run, so the awaited task finishes when the caller's action returns, and an
        /// exception from the action faults that task.
        /// </summary>
        public void DeviceProcessTransaction(
            DeviceTransactionConfig cfg,
            DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback)
        {
            try
            {
                AsyncTask.RunSync(() => DeviceProcessTransactionAsync(
                    cfg,
                    req,
                    reply => Task.Run(() => replyCallback(reply)),
                    status => Task.Run(() => statusCallback(status))));
            }
            catch (Exception x)
            {

                // Exceptions are logged and swallowed, never rethrown, so a caller of this
                // overload learns of a failure only through any reply already delivered and the
                // error log.
                Log.Write("HalInterface.DeviceProcessTransaction: Exception: " + x, LogLevel.Error);
            }
        }

        /// <summary>
        /// Async path without IIAS support. It decorates the callbacks when Hal logging is active,
        /// builds the transaction data, and forwards to ProcessTransactionAsync with no IIAS
        /// callback and the flag false.
        /// </summary>
        public async Task DeviceProcessTransactionAsync(
            DeviceTransactionConfig config,
            DeviceTransactionRequest request,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task> statusCallback)
        {
            // Left unassigned here; both branches below assign these, either through LogCallData's
            // out parameters or by copying the originals.
            Func<DeviceTransactionReply, Task> replyCallbackLocal;
            Func<string, Task> statusCallbackLocal;

            if (Log.Supports(LogLevel.Hal))
            {
                Log.Write($"HalInterface.DeviceProcessTransactionAsync(config, request, replyCallback, statusCallback).", LogLevel.Hal);
                // LogCallData writes the config, the request and the callback identities, then
                // returns decorated callbacks. The IIAS outs are discarded because this overload
                // has no IIAS callbacks.
                LogCallData(
                    "DeviceProcessTransaction",
                    config,
                    request,
                    statusCallback,
                    replyCallback,
                    null,
                    null,
                    out statusCallbackLocal,
                    out replyCallbackLocal,
                    out var iiasCallbackLocal,
                    out var iiasBinLookupCallbackLocal);
            }
            else
            {
                statusCallbackLocal = statusCallback;
                replyCallbackLocal = replyCallback;
            }

            // Null means configuration failed and GetTransactionDataAsync has already sent the
            // error reply, so nothing further may be sent.
            var data = await GetTransactionDataAsync(config, request, statusCallbackLocal, replyCallbackLocal).ConfigureAwait(false);

            // Old way to support default case.
            if (data == null) return;
            
            // The reply callback passed on is the possibly decorated one, so every reply produced
            // during processing is logged when Hal logging is on.
            await ProcessTransactionAsync(data, replyCallbackLocal, null, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Same blocking pattern as the first overload. The synchronous IIAS lookup is also moved
        /// onto the thread pool, and its dictionary comes back as the task's result.
        /// </summary>
        public void DeviceProcessTransaction(
            DeviceTransactionConfig cfg,
            DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback)
        {
            try
            {
                AsyncTask.RunSync(() => DeviceProcessTransactionAsync(
                    cfg,
                    req,
                    reply => Task.Run(() => replyCallback(reply)),
                    status => Task.Run(() => statusCallback(status)),
                    iiasInfo => Task.Run(() => iiasCallback(iiasInfo))));
            }
            catch (Exception x)
            {
                Log.Write("HalInterface.DeviceProcessTransaction: Exception: " + x, LogLevel.Error);
            }
        }

        /// <summary>
        /// Like the overload above, but the IIAS callback, decorated when Hal logging is on, is
        /// passed to ProcessTransactionAsync with the flag false.
        /// </summary>
        public async Task DeviceProcessTransactionAsync(
            DeviceTransactionConfig config,
            DeviceTransactionRequest request,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task> statusCallback,
            Func<string, Task<Dictionary<string, string>>> iiasCallback)
        {
            Func<DeviceTransactionReply, Task> replyCallbackLocal;
            Func<string, Task<Dictionary<string, string>>> iiasCallbackLocal;
            Func<string, Task> statusCallbackLocal;

            if (Log.Supports(LogLevel.Hal))
            {
                Log.Write($"HalInterface.DeviceProcessTransactionAsync(cfg, req, replyCallback, statusCallback, iiasCallback).", LogLevel.Hal);

                // The bin lookup out is discarded; only the status, reply and IIAS callbacks are
                // taken from the decorator.
                LogCallData(
                    "DeviceProcessTransactionAsync",
                    config,
                    request,
                    statusCallback,
                    replyCallback,
                    iiasCallback,
                    null,
                    out statusCallbackLocal,
                    out replyCallbackLocal,
                    out iiasCallbackLocal,
                    out var iiasBinLookupCallbackLocal);
            }
            else
            {
                statusCallbackLocal = statusCallback;
                replyCallbackLocal = replyCallback;
                iiasCallbackLocal = iiasCallback;
            }

            var data = await GetTransactionDataAsync(
                config,
                request,
                statusCallbackLocal,
                replyCallbackLocal).ConfigureAwait(false);

            // Old way to support default case.
            if (data == null) return;
            
            await ProcessTransactionAsync(data, replyCallbackLocal, iiasCallbackLocal, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Bin-lookup variant of the blocking entry point. Task.Run(iiasBinLookupCallback) selects
        /// the Func&lt;TResult&gt; overload, so the returned task yields the dictionary the
        /// callback produced.
        /// </summary>
        public void DeviceProcessTransaction(
            DeviceTransactionConfig cfg,
            DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback,
            Func<Dictionary<string, string>> iiasBinLookupCallback)
        {
            try
            {
                AsyncTask.RunSync(() => DeviceProcessTransactionAsync(
                    cfg,
                    req,
                    reply => Task.Run(() => replyCallback(reply)),
                    status => Task.Run(() => statusCallback(status)),
                    () => Task.Run(iiasBinLookupCallback)));
            }
            catch (Exception x)
            {
                Log.Write("HalInterface.DeviceProcessTransaction: Exception: " + x, LogLevel.Error);
            }
        }

        /// <summary>
        /// Bin-lookup variant. The parameterless lookup is adapted to the single-argument shape
        /// ProcessTransactionAsync expects, and true is passed as the final flag; only the
        /// bin-lookup overloads pass true.
        /// </summary>
        public async Task DeviceProcessTransactionAsync(
            DeviceTransactionConfig config,
            DeviceTransactionRequest request,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task> statusCallback,
            Func<Task<Dictionary<string, string>>> iiasBinLookupCallback)
        {
            Func<DeviceTransactionReply, Task> replyCallbackLocal;
            Func<Task<Dictionary<string, string>>> iiasBinLookupCallbackLocal;
            Func<string, Task> statusCallbackLocal;

            if (Log.Supports(LogLevel.Hal))
            {
                Log.Write($"HalInterface.DeviceProcessTransaction(cfg, req, replyCallback, statusCallback, iiasCallback).", LogLevel.Hal);

                LogCallData(
                    "DeviceProcessTransaction",
                    config,
                    request,
                    statusCallback,
                    replyCallback,
                    null,
                    iiasBinLookupCallback,
                    out statusCallbackLocal,
                    out replyCallbackLocal,
                    out _,
                    out iiasBinLookupCallbackLocal);
            }
            else
            {
                statusCallbackLocal = statusCallback;
                replyCallbackLocal = replyCallback;
                iiasBinLookupCallbackLocal = iiasBinLookupCallback;
            }

            var data = await GetTransactionDataAsync(
                config,
                request,
                statusCallbackLocal,
                replyCallbackLocal).ConfigureAwait(false);

            // Old way to support default case.
            if (data == null) return;

            // The lambda ignores the bin value it receives, because the caller's callback takes no
            // argument. It captures iiasBinLookupCallbackLocal, so a null callback is not noticed
            // until ProcessTransactionAsync invokes the lambda.
            await ProcessTransactionAsync(
                    data,
                    replyCallbackLocal,
                    bin => iiasBinLookupCallbackLocal(),
                    true)
                .ConfigureAwait(false);
        }

        #endregion

        /// <summary>
        /// Builds the per-transaction state from the request, the request config and the driver's
        /// own Config. HalTransactionData reports setup problems through ErrorMessage rather than
        /// by throwing. On error this method logs, sends a single Error reply and returns null,
        /// which every caller uses as its signal to stop. An exception from the reply callback
        /// propagates instead of producing null.
        /// </summary>
        private async Task<HalTransactionData> GetTransactionDataAsync(
            DeviceTransactionConfig cfg,
            DeviceTransactionRequest req,
            Func<string, Task> statusCallback,
            Func<DeviceTransactionReply, Task> replyCallback)
        {
            // statusCallback and Log are handed to the data object, so any status it reports goes
            // through the possibly decorated callback.
            var data = new HalTransactionData(cfg, req, Config, statusCallback, Log);

            if (data.ErrorMessage != null)
            {
                Log.Write($"DeviceProcessTransaction: Error. Failed to configure the transaction. {data.ErrorMessage}", LogLevel.Error);
                // This reply is the only outcome the caller sees for a configuration error:
                // response Error, code 2, approved E, no receipt needed, and the error text
                // appended to the description.
                await replyCallback(new DeviceTransactionReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = "Transaction configuration error. " + data.ErrorMessage,
                    approved = "E",
                    receiptstatus = "NotNeeded"
                }).ConfigureAwait(false);
                return null;
            }

            return data;
        }

        #region Common Driver Methods

        #region Generic Callback Logging Support

        /// <summary>
        /// Decorates each non-null callback so that its traffic is written to the log at Hal level,
        /// and returns the originals untouched otherwise. It is generic over the config and request
        /// types so that plain and keyed configs share it; it uses only ParsePropsToString to show
        /// their contents.
        /// </summary>
        private void LogCallData<TConfig, TRequest>(
            string callerName,
            TConfig cfg,
            TRequest req,
            Func<string, Task> statusCallback,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task<Dictionary<string, string>>> iiasCallback,
            Func<Task<Dictionary<string, string>>> iiasBinLookupCallback,
            out Func<string, Task> statusCallbackOut,
            out Func<DeviceTransactionReply, Task> replyCallbackLocalOut,
            out Func<string, Task<Dictionary<string, string>>> iiasCallbackOut,
            out Func<Task<Dictionary<string, string>>> iiasBinLookupCallbackOut)
        {
            // Every out parameter is assigned before the early return, so callers can use the outs
            // even when Hal logging is off; a null input comes back as null.
            statusCallbackOut = statusCallback;
            replyCallbackLocalOut = replyCallback;
            iiasCallbackOut = iiasCallback;
            iiasBinLookupCallbackOut = iiasBinLookupCallback;

            // Repeats the caller's check; when logging is off, the outs remain the unwrapped
            // originals.
            if (!Log.Supports(LogLevel.Hal)) return;

            Log.Write("HalInterface." + callerName + ": cfg: " + cfg.ParsePropsToString(), LogLevel.Hal);
            Log.Write("HalInterface." + callerName + ": req: " + req.ParsePropsToString(), LogLevel.Hal);
            // Callbacks are identified in the log by ToHash rather than by their contents.
            Log.Write("HalInterface." + callerName + ": replyCallback: " + replyCallback.ToHash(), LogLevel.Hal);
            Log.Write("HalInterface." + callerName + ": statusCallback: " + statusCallback.ToHash(), LogLevel.Hal);
            Log.Write("HalInterface." + callerName + ": iiasCallback: " + iiasCallback.ToHash(), LogLevel.Hal);
            Log.Write("HalInterface." + callerName + ": iiasBinLookupCallback: " + iiasBinLookupCallback.ToHash(), LogLevel.Hal);

            if (replyCallback != null)
            {
                // The wrapper logs the reply before forwarding it and returns the original
                // callback's task, so the log line is written even if the callback then fails.
                replyCallbackLocalOut = reply =>
                {
                    Log.Write("HalInterface." + callerName + ": replyCallback: " + reply.ParsePropsToString(), LogLevel.Hal);
                    return replyCallback(reply);
                };
            }

            if (statusCallback != null)
            {
                statusCallbackOut = status =>
                {
                    // A null status is logged as [null] but is still forwarded as null.
                    Log.Write("HalInterface." + callerName + ": statusCallback: '" + (status ?? "[null]") + "'.", LogLevel.Hal);
                    return statusCallback(status);
                };
            }

            if (iiasCallback != null)
            {
                // The IIAS wrapper logs the request, awaits the real callback, and then logs
                // either the exception it threw or the dictionary it returned.
                iiasCallbackOut = async iiasCallbackParams =>
                {
                    Log.Write("HalInterface." + callerName + ": iiasCallback: '" + iiasCallbackParams + "'.", LogLevel.Hal);
                    Dictionary<string, string> ret;
                    try
                    {
                        ret = await iiasCallback(iiasCallbackParams).ConfigureAwait(false);
                    }
                    catch (Exception x)
                    {
                        Log.Write("HalInterface." + callerName + ": iiasCallback: Threw Exception: " + x.ToLinearString(), LogLevel.Hal);
                        // throw; rethrows the same exception with its original stack, so the
                        // logging does not change what ProcessTransactionAsync sees.
                        throw;
                    }

                    Log.Write("HalInterface." + callerName + ": iiasCallback: Returned: " + ret.ParsePropsToString(), LogLevel.Hal);
                    return ret;
                };
            }

            if (iiasBinLookupCallback != null)
            {
                // Same pattern for the bin lookup. It takes no argument, so only the call itself
                // is logged before awaiting.
                iiasBinLookupCallbackOut = async () =>
                {
                    Log.Write("HalInterface." + callerName + ": iiasBinLookupCallback.", LogLevel.Hal);
                    Dictionary<string, string> ret;
                    try
                    {
                        ret = await iiasBinLookupCallback().ConfigureAwait(false);
                    }
                    catch (Exception x)
                    {
                        Log.Write("HalInterface." + callerName + ": iiasBinLookupCallback: Threw Exception: " + x.ToLinearString(), LogLevel.Hal);
                        throw;
                    }

                    Log.Write("HalInterface." + callerName + ": iiasBinLookupCallback: Returned: " + ret.ParsePropsToString(), LogLevel.Hal);
                    return ret;
                };
            }
        }

        #endregion
        #region Other Device Calls

        #region Keyed Transaction Refactor

        /// <summary>
        /// Keyed-entry blocking wrapper, the same shape as DeviceProcessTransaction but taking
        /// DeviceKeyedTransactionConfig. Exceptions are likewise logged and swallowed.
        /// </summary>
        public void DeviceProcessKeyedTransaction(
            DeviceKeyedTransactionConfig cfg,
            DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback)
        {
            try
            {
                AsyncTask.RunSync(() => DeviceProcessKeyedTransactionAsync(
                    cfg,
                    req,
                    reply => Task.Run(() => replyCallback(reply)),
                    status => Task.Run(() => statusCallback(status))));
            }
            catch (Exception x)
            {
                Log.Write("HalInterface.DeviceProcessKeyedTransaction: Exception: " + x, LogLevel.Error);
            }
        }

        /// <summary>
        /// The keyed config follows the same pipeline. It is passed to GetTransactionDataAsync
        /// where a DeviceTransactionConfig is expected, and processing continues with no IIAS
        /// callback and the flag false.
        /// </summary>
        public async Task DeviceProcessKeyedTransactionAsync(
            DeviceKeyedTransactionConfig config,
            DeviceTransactionRequest request,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task> statusCallback)
        {
            Func<DeviceTransactionReply, Task> replyCallbackLocal;
            Func<string, Task> statusCallbackLocal;

            if (Log.Supports(LogLevel.Hal))
            {
                Log.Write($"HalInterface.DeviceProcessKeyedTransaction(cfg, req, replyCallback, statusCallback).", LogLevel.Hal);
                LogCallData(
                    "DeviceProcessKeyedTransaction",
                    config,
                    request,
                    statusCallback,
                    replyCallback,
                    null,
                    null,
                    out statusCallbackLocal,
                    out replyCallbackLocal,
                    out _,
                    out _);
            }
            else
            {
                statusCallbackLocal = statusCallback;
                replyCallbackLocal = replyCallback;
            }

            // Stops on null as in the unkeyed path; the error reply has already been sent.
            var data = await GetTransactionDataAsync(config, request, statusCallbackLocal, replyCallbackLocal).ConfigureAwait(false);

            // Old way to support default case.
            if (data == null) return;

            await ProcessTransactionAsync(data, replyCallbackLocal, null, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Keyed blocking wrapper with the IIAS lookup moved to the thread pool like the other
        /// callbacks.
        /// </summary>
        public void DeviceProcessKeyedTransaction(
            DeviceKeyedTransactionConfig cfg,
            DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback)
        {
            try
            {
                AsyncTask.RunSync(() => DeviceProcessKeyedTransactionAsync(
                    cfg,
                    req,
                    reply => Task.Run(() => replyCallback(reply)),
                    status => Task.Run(() => statusCallback(status)),
                    iiasInfo => Task.Run(() => iiasCallback(iiasInfo))));
            }
            catch (Exception x)
            {
                Log.Write("HalInterface.DeviceProcessKeyedTransaction: Exception: " + x, LogLevel.Error);
            }
        }

        /// <summary>
        /// Keyed counterpart of the IIAS overload; the decorated IIAS callback reaches
        /// ProcessTransactionAsync with the flag false.
        /// </summary>
        public async Task DeviceProcessKeyedTransactionAsync(
            DeviceKeyedTransactionConfig config,
            DeviceTransactionRequest request,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task> statusCallback,
            Func<string, Task<Dictionary<string, string>>> iiasCallback)
        {
            Func<DeviceTransactionReply, Task> replyCallbackLocal;
            Func<string, Task<Dictionary<string, string>>> iiasCallbackLocal;
            Func<string, Task> statusCallbackLocal;

            if (Log.Supports(LogLevel.Hal))
            {
                Log.Write($"HalInterface.DeviceProcessKeyedTransaction(cfg, req, replyCallback, statusCallback, iiasCallback).", LogLevel.Hal);

                LogCallData(
                    "DeviceProcessKeyedTransaction",
                    config,
                    request,
                    statusCallback,
                    replyCallback,
                    iiasCallback,
                    null,
                    out statusCallbackLocal,
                    out replyCallbackLocal,
                    out iiasCallbackLocal,
                    out _);
            }
            else
            {
                statusCallbackLocal = statusCallback;
                replyCallbackLocal = replyCallback;
                iiasCallbackLocal = iiasCallback;
            }

            var data = await GetTransactionDataAsync(config, request, statusCallbackLocal, replyCallbackLocal).ConfigureAwait(false);

            // Old way to support default case.
            if (data == null) return;
            
            await ProcessTransactionAsync(data, replyCallbackLocal, iiasCallbackLocal, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Keyed blocking wrapper for the bin lookup. The lookup runs on the thread pool, and its
        /// dictionary becomes the task result.
        /// </summary>
        public void DeviceProcessKeyedTransaction(
            DeviceKeyedTransactionConfig cfg,
            DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback,
            Action<string> statusCallback,
            Func<Dictionary<string, string>> iiasBinLookupCallback)
        {
            try
            {
                AsyncTask.RunSync(() => DeviceProcessKeyedTransactionAsync(
                    cfg,
                    req,
                    reply => Task.Run(() => replyCallback(reply)),
                    status => Task.Run(() => statusCallback(status)),
                    () => Task.Run(iiasBinLookupCallback)));
            }
            catch (Exception x)
            {
                Log.Write("HalInterface.DeviceProcessKeyedTransaction: Exception: " + x, LogLevel.Error);
            }
        }

        /// <summary>
        /// Keyed bin-lookup path. As in the unkeyed version, the lookup is adapted to take a bin
        /// value that it ignores, and true is passed as the final flag.
        /// </summary>
        public async Task DeviceProcessKeyedTransactionAsync(
            DeviceKeyedTransactionConfig config,
            DeviceTransactionRequest request,
            Func<DeviceTransactionReply, Task> replyCallback,
            Func<string, Task> statusCallback,
            Func<Task<Dictionary<string, string>>> iiasBinLookupCallback)
        {
            Func<DeviceTransactionReply, Task> replyCallbackLocal;
            Func<Task<Dictionary<string, string>>> iiasBinLookupCallbackLocal;
            Func<string, Task> statusCallbackLocal;

            if (Log.Supports(LogLevel.Hal))
            {
                Log.Write($"HalInterface.DeviceProcessKeyedTransaction(cfg, req, replyCallback, statusCallback, iiasBinLookupCallback).", LogLevel.Hal);

                LogCallData(
                    "DeviceProcessTransaction",
                    config,
                    request,
                    statusCallback,
                    replyCallback,
                    null,
                    iiasBinLookupCallback,
                    out statusCallbackLocal,
                    out replyCallbackLocal,
                    out _,
                    out iiasBinLookupCallbackLocal);
            }
            else
            {
                statusCallbackLocal = statusCallback;
                replyCallbackLocal = replyCallback;
                iiasBinLookupCallbackLocal = iiasBinLookupCallback;
            }

            var data = await GetTransactionDataAsync(config, request, statusCallbackLocal, replyCallbackLocal).ConfigureAwait(false);

            // Old way to support default case.
            if (data == null) return;

            await ProcessTransactionAsync(
                    data,
                    replyCallbackLocal,
                    bin => iiasBinLookupCallbackLocal(),
                    true)
                .ConfigureAwait(false);
        }

        #endregion

        #endregion

        #endregion
    }
}
