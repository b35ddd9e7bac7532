/*
 * Wraps an IPosVpnApi for one pin pad connection and turns its calls into blocking methods with
 * timeouts. Each simple operation runs the API call on a pool task and waits up to its timeout; if
 * the wait expires, it returns an error reply with responsecode "2". A transaction first takes
 * TransactionSemaphore and starts the device call. It then hands the semaphore to a background
 * task, which polls CheckTransactionStatus, reports status changes and the final result through
 * the caller's callbacks, and releases the semaphore when it ends. While that task runs,
 * TxnContext holds the transaction guid under _txnContextAccess, which SetDeferredAmount and
 * CancelTransaction need; Dispose cancels the task and waits for it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NorlaZa;

namespace ObviRio
{
    public class PosVpn : IDisposable
    {
        /// <summary>
        /// A ConnectTest reply whose description is exactly this text still counts as connected in
        /// IsPinPadConnected.
        /// </summary>
        private const string DeviceAlreadyInUse = "DEVICE ALREADY IN USE";

        /// <summary>
        /// Never null after construction: a null writeLog is replaced by a no-op, so every call
        /// site logs without checking.
        /// </summary>
        private Action<string> WriteLog { get; set; }

        /// <summary>
        /// Milliseconds to wait between status polls, passed to Task.Delay; the constructor default
        /// is 500.
        /// </summary>
        private int StatusCheckDelay { get; set; }


        public IPosVpnApi Api { get; private set; }

        /// <summary>
        /// Its vpn_username and vpn_password go with the status, cancel, deferred-amount and VPN ID
        /// calls, and the whole request is passed to the connect, transaction, reset and reboot
        /// calls.
        /// </summary>
        public DeviceConnectRequest ConnectRequest { get; private set; }

        /// <summary>
        /// A count-one Semaphore rather than a lock or Mutex: it is taken on the caller's thread in
        /// ProcessTransactionInternal and released on the polling task's thread, and only a
        /// semaphore allows that.
        /// </summary>
        private Semaphore TransactionSemaphore { get; set; }


        /// <summary>
        /// Non-null only while a status poll is running; read and written only under
        /// _txnContextAccess.
        /// </summary>
        private TransactionContext TxnContext { get; set; }

        private readonly object _txnContextAccess = new object();


        private string DeviceDllClass { get; set; }



        /// <summary>
        /// No connection is made here; statusCheckDelay is in milliseconds, and isTestingServer and
        /// the raw writeLog, even if null, go straight to PosVpnApi.
        /// </summary>
        public PosVpn(DeviceConnectRequest connectRequest, bool isTestingServer = false, int statusCheckDelay = 500, Action<string> writeLog = null)
        {
            this.WriteLog = writeLog ?? (_ => { });
            this.ConnectRequest = connectRequest;
            this.StatusCheckDelay = statusCheckDelay;
            this.TransactionSemaphore = new Semaphore(1, 1);

            // Built from ConnectRequest.DLLclass; every device call in this class goes through
            // this instance.
            this.Api = new PosVpnApi(connectRequest.DLLclass, isTestingServer, writeLog);
            this.WriteLog("PosVpn.ctor. Instantiated.");
        }

        /// <summary>
        /// Stops any running status poll before freeing the semaphore. The lock is left before
        /// waiting, because the poll's finally also takes _txnContextAccess and could not finish
        /// while Dispose held it.
        /// </summary>
        public void Dispose()
        {
            CancellationTokenSource statusCheckTokenSource = null;
            Task statusCheckTaskObj = null;
            lock (_txnContextAccess)
            {
                // A poll that finished normally sets StatusCheckTokenSource to null, so only a
                // poll still running is cancelled here.
                if (TxnContext != null && TxnContext.StatusCheckTokenSource != null)
                {
                    statusCheckTokenSource = TxnContext.StatusCheckTokenSource;
                    statusCheckTaskObj = TxnContext.StatusCheckTaskObj;
                    // The cancelled token ends the poll's delay wait with an exception, so the
                    // poll reports an error result through its callback before running its
                    // finally.
                    statusCheckTokenSource.Cancel();
                }
            }

            if (statusCheckTaskObj != null)
            {
                // Waiting here lets the poll's finally clear TxnContext and release the semaphore
                // before either object is disposed.
                statusCheckTaskObj.Wait();
                statusCheckTaskObj.Dispose();
            }
            if (statusCheckTokenSource != null)
            {
                statusCheckTokenSource.Dispose();
            }
            // The polling task releases the semaphore as it ends, so it is disposed only after that.
            if (this.TransactionSemaphore != null)
            {
                this.TransactionSemaphore.Dispose();
            }

            this.WriteLog("PosVpn.Dispose: Disposed.");
        }



        /// <summary>
        /// Calls ConnectTest with no timeout and no cancellation; any exception from the API
        /// reaches the caller, and only the finish is logged.
        /// </summary>
        public bool IsPinPadConnected()
        {
            try
            {
                this.WriteLog("IsPinPadConnected: Starting.");
                this.WriteLog("IsPinPadConnected: ConnectTest.");
                var response = this.Api.ConnectTest(this.ConnectRequest, CancellationToken.None);

                // Connected when the description contains "OK" anywhere or equals
                // DeviceAlreadyInUse exactly; any other text counts as not connected.
                var isConnected = response.description.Contains("OK") || response.description == DeviceAlreadyInUse;
                this.WriteLog("IsPinPadConnected: " + (isConnected ? "Connected" : "Not connected"));

                return isConnected;
            }
            finally
            {
                this.WriteLog("IsPinPadConnected: Finished.");
            }
        }



        /// <summary>
        /// Returns once the device call that starts the transaction answers. The final outcome
        /// arrives later through resultCallback, and status text arrives through statusCallback.
        /// </summary>
        public DeviceTransactionAsyncReply ProcessTransactionAsync(DeviceTransactionRequest transactionRequest, DeviceTransactionConfig transactionConfig,
            int timeoutSeconds = 0, Action<DeviceTransactionReply> resultCallback = null, Action<string> statusCallback = null)
        {
            return this.ProcessTransactionInternal(transactionRequest, transactionConfig, false, timeoutSeconds, resultCallback, statusCallback);
        }

        /// <summary>
        /// Same flow as ProcessTransactionAsync, with keyed-entry settings; isKeyed true selects
        /// the API's keyed call.
        /// </summary>
        public DeviceTransactionAsyncReply ProcessKeyedTransactionAsync(DeviceTransactionRequest transactionRequest, DeviceKeyedTransactionConfig transactionKeyedConfig,
            int timeoutSeconds = 0, Action<DeviceTransactionReply> resultCallback = null, Action<string> statusCallback = null)
        {
            return this.ProcessTransactionInternal(transactionRequest, transactionKeyedConfig, true, timeoutSeconds, resultCallback, statusCallback);
        }


        /// <summary>
        /// Works only while a transaction's status poll is running, because it needs that
        /// transaction's guid; otherwise it returns an error reply without calling the device.
        /// </summary>
        public DeviceDataReply SetDeferredAmount(DeviceDeferredAmountRequest request, int timeoutSeconds = 0)
        {
            try
            {
                this.WriteLog("SetDeferredAmount: Starting.");

                string guid;
                lock (_txnContextAccess)
                {
                    if (TxnContext == null)
                    {
                        this.WriteLog("SetDeferredAmount: Error. There is no ongoing transaction, unable to set the deferred amount.");
                        return new DeviceDataReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "There is no ongoing transaction, unable to set the deferred amount"
                        };
                    }

                    // Only the guid is copied out, so the lock is not held during the device call,
                    // which can last up to the timeout.
                    guid = TxnContext.Guid;
                }

                // Converts to milliseconds for Task.Wait: 0 means 60000 ms, and 15 becomes 15000
                // ms.
                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    this.WriteLog("SetDeferredAmount: SetDeferredAmount.");
                    var task = Task.Run(() => this.Api.SetDeferredAmount(new DeviceDeferredAmountVpnRequest
                    {
                        guid = guid,
                        vpn_username = this.ConnectRequest.vpn_username,
                        vpn_password = this.ConnectRequest.vpn_password,
                        amount = request.amount,
                        gratuity = request.gratuity,
                        surcharge = request.surcharge,
                        conveniencefee = request.conveniencefee,
                        conveniencefee_label = request.conveniencefee_label,
                        doTip = request.doTip,
                        doSurcharge = request.doSurcharge,
                        doConvenienceFee = request.doConvenienceFee
                    },
                    timeoutCancellationToken), timeoutCancellationToken);

                    // If the API call throws, Wait rethrows it as an AggregateException; this
                    // method does not catch it, so it reaches the caller.
                    if (task.Wait(timeoutSeconds))
                    {
                        return task.Result;
                    }
                    else
                    {
                        this.WriteLog("SetDeferredAmount: Timeout, no response from the device.");

                        // Cancelling the token that was passed to the API call signals it to stop;
                        // the reply below is returned without waiting for that call to end.
                        timeoutCancellationTokenSource.Cancel();

                        return new DeviceDataReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }
            }
            finally
            {
                this.WriteLog("SetDeferredAmount: Finished.");
            }
        }

        /// <summary>
        /// txnConfig is cast to DeviceKeyedTransactionConfig when isKeyed is true and to
        /// DeviceTransactionConfig otherwise. The cast runs inside the task, so a mismatched type
        /// comes back as an error reply from the catch.
        /// </summary>
        private DeviceTransactionAsyncReply ProcessTransactionInternal(DeviceTransactionRequest txnReq, Object txnConfig, bool isKeyed,
            int timeoutSeconds = 0, Action<DeviceTransactionReply> resultCallback = null, Action<string> statusCallback = null)
        {
            // Tracks whether this call must still release the semaphore in finally; it becomes
            // false once the polling task owns it.
            var isSemaphoreHeld = false;
            try
            {
                this.WriteLog("ProcessTransactionInternal: Starting.");

                // A zero wait tries to take the semaphore without blocking. The warning is logged,
                // and the call then blocks, only when another transaction, including its status
                // poll, still holds it.
                if (!this.TransactionSemaphore.WaitOne(0))
                {
                    this.WriteLog("ProcessTransactionInternal: Warning. ProcessTransactionAsync is called while another transaction is been processed. This call will wait till the previous transaction is finished.");
                    this.TransactionSemaphore.WaitOne();
                    this.WriteLog("ProcessTransactionInternal: The previous transaction finished, the wait is over.");
                }
                isSemaphoreHeld = true;

                // The timeout bounds only the call that starts the transaction, not the status
                // polling that follows; 0 gives 60000 ms.
                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;

                statusCallback.InvokeAsTask("Starting Transaction");

                Task<DeviceTransactionAsyncReply> task;
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    if (isKeyed)
                    {
                        task = Task.Run(() => this.Api.ProcessKeyedTransactionAsync(this.ConnectRequest, (DeviceKeyedTransactionConfig)txnConfig, txnReq,
                             timeoutCancellationToken),
                         timeoutCancellationToken);
                    }
                    else
                    {
                        task = Task.Run(() => this.Api.ProcessTransactionAsync(this.ConnectRequest, (DeviceTransactionConfig)txnConfig, txnReq,
                            timeoutCancellationToken),
                        timeoutCancellationToken);
                    }

                    // On timeout the semaphore is still held by this call, so finally releases it
                    // and no status poll is started.
                    if (!task.Wait(timeoutSeconds))
                    {
                        statusCallback.InvokeAsTask("Timeout, no response from the device");
                        timeoutCancellationTokenSource.Cancel();

                        return new DeviceTransactionAsyncReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }

                // Result is complete because Wait returned true; its guid identifies the
                // transaction for polling, cancel and deferred-amount calls.
                var txnResponse = task.Result;

                // From here the polling task releases the semaphore when it ends; clearing the
                // flag right after the hand-off keeps finally from releasing it a second time.
                this.StartStatusCheckTask(txnResponse.guid, resultCallback, statusCallback);
                isSemaphoreHeld = false;
                return task.Result;
            }
            catch (Exception ex)
            {
                // Any failure, including a faulted API task or a bad config cast, becomes an error
                // reply whose description is the full exception text.
                return new DeviceTransactionAsyncReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.ToString()
                };
            }
            finally
            {
                if (isSemaphoreHeld)
                {
                    this.TransactionSemaphore.Release();
                }

                this.WriteLog("ProcessTransactionInternal: Finished.");
            }
        }

        /// <summary>
        /// The context is built, the task started and TxnContext published all under
        /// _txnContextAccess. The task's finally also locks, so it cannot clear TxnContext before
        /// it has been set, even if the poll ends at once.
        /// </summary>
        private void StartStatusCheckTask(string guid, Action<DeviceTransactionReply> resultCallback, Action<string> statusCallback)
        {
            lock (this._txnContextAccess)
            {
                var txnContext = new TransactionContext
                {
                    Guid = guid,
                    ResultCallback = resultCallback,
                    StatusCallback = statusCallback,
                    StatusCheckTokenSource = new CancellationTokenSource()
                };
                var statusCheckCancellationToken = txnContext.StatusCheckTokenSource.Token;
                txnContext.StatusCheckTaskObj = Task.Run(() => this.StatusCheckTask(txnContext, statusCheckCancellationToken),
                    statusCheckCancellationToken);
                this.TxnContext = txnContext;
            }
        }

        /// <summary>
        /// Polls until a reply's response is not "Status" and delivers that reply as the final
        /// result. On leaving, whether normally or through the catch, it clears TxnContext and
        /// releases the transaction semaphore.
        /// </summary>
        private void StatusCheckTask(TransactionContext txnContext, CancellationToken cancellationToken)
        {
            this.WriteLog("StatusCheckTask: Starting.");
            try
            {
                // The flag starts false, so the first status check runs at once and each later one
                // waits StatusCheckDelay ms first; with the default 500, the second poll starts
                // about half a second after the first reply.
                var isFirstRun = false;
                string username = this.ConnectRequest.vpn_username, password = this.ConnectRequest.vpn_password;

                string previousStatusMessage = String.Empty;
                DeviceTransactionStatusReply statusReply;
                // Any response other than "Status", compared without case, ends the loop, and the
                // last reply, whatever it says, becomes the result.
                do
                {
                    if (isFirstRun)
                    {
                        // Waiting with the token lets a cancel from Dispose end the wait with an
                        // OperationCanceledException, which the catch below handles.
                        using (var delayTask = Task.Delay(this.StatusCheckDelay, cancellationToken))
                        {
                            delayTask.Wait(cancellationToken);
                        }
                    }

                    isFirstRun = true;
                    
                    // API logging is switched off for each poll call and back on after it, so
                    // repeated polls are logged only by the line below.
                    this.Api.LogEnabled = false;
                    this.WriteLog("StatusCheckTask: CheckTransactionStatus.");
                    statusReply = this.Api.CheckTransactionStatus(
                        new DeviceTransactionStatusRequest(txnContext.Guid, username, password), cancellationToken);
                    
                    this.Api.LogEnabled = true;

                    var currentStatusMessage = statusReply.description;
                    // Only a changed description is forwarded: polls returning "A", "A", "B" give
                    // two status callbacks, "A" and then "B".
                    if(previousStatusMessage != currentStatusMessage) 
                    {
                        previousStatusMessage = currentStatusMessage;
                        
                        // Carriage returns and line feeds are written as the escapes \r and \n, so
                        // each status stays on one log line.
                        this.WriteLog("StatusCheckTask: statusCallback.InvokeAsTask: " + statusReply.description.Replace("\r", "\\r").Replace("\n", "\\n"));
                        txnContext.StatusCallback.InvokeAsTask(previousStatusMessage);
                    }
                } while (statusReply.response.Equals("Status", StringComparison.OrdinalIgnoreCase));

                this.ReturnResponse(statusReply, txnContext);

                this.WriteLog("StatusCheckTask: No more status messages is expected. Exiting.");

                // Nulling the token source and task here tells Dispose that no running poll
                // remains to cancel or wait for.
                txnContext.StatusCheckTokenSource.Dispose();
                txnContext.StatusCheckTokenSource = null;
                txnContext.StatusCheckTaskObj = null;
            }
            catch (Exception ex)
            {
                // Any failure, including a cancel from Dispose, is reported first as a status
                // message and then as a result with response "Error", responsecode "2" and
                // approved "U".
                this.WriteLog("StatusCheckTask: statusCallback.InvokeAsTask: " + ex);
                txnContext.StatusCallback.InvokeAsTask("Transaction status check error, verify the transaction status");
                this.ReturnResponse(new DeviceTransactionStatusReply
                {
                    response = "Error",
                    responsecode = "2",
                    description = ex.ToString(),
                    approved = "U"
                }, txnContext);
            }
            finally
            {
                // TxnContext is cleared before the semaphore is released. Otherwise a new
                // transaction could publish its context and then have it wiped here.
                lock (_txnContextAccess)
                {
                    this.TxnContext = null;
                }

                this.TransactionSemaphore.Release();

                this.WriteLog("StatusCheckTask: Finished.");
            }
        }

        /// <summary>
        /// Converts the status reply to a DeviceTransactionReply with ConvertPropertiesTo and
        /// passes it to the transaction's result callback through InvokeAsTask.
        /// </summary>
        private void ReturnResponse(DeviceTransactionStatusReply statusReply, TransactionContext txnContext)
        {
            var result = statusReply.ConvertPropertiesTo<DeviceTransactionReply, DeviceTransactionStatusReply>();

            this.WriteLog("StatusCheckTask: resultCallback.InvokeAsTask.");
            txnContext.ResultCallback.InvokeAsTask(result);

            this.WriteLog("StatusCheckTask: Exiting.");
        }



        /// <summary>
        /// Like SetDeferredAmount, it needs a running poll for the guid. It does not stop that
        /// poll, which ends only when a later status reply is not "Status".
        /// </summary>
        public DeviceCancelTransactionReply CancelTransaction(int timeoutSeconds = 0)
        {
            try
            {
                this.WriteLog("CancelTransaction: Starting.");

                string guid;
                lock (_txnContextAccess)
                {
                    if (TxnContext == null)
                    {
                        this.WriteLog("CancelTransaction: Error. There is no ongoing transaction to cancel.");
                        return new DeviceCancelTransactionReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "There is no ongoing transaction to cancel"
                        };
                    }
                    
                    guid = TxnContext.Guid;
                }
                
                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    this.WriteLog("CancelTransaction: CancelTransaction.");
                    var task = Task.Run(() => this.Api.CancelTransaction(new DeviceCancelTransactionRequest
                    {
                        guid = guid,
                        vpn_username = this.ConnectRequest.vpn_username,
                        vpn_password = this.ConnectRequest.vpn_password
                    }, timeoutCancellationToken), timeoutCancellationToken);

                    if (task.Wait(timeoutSeconds))
                    {
                        return task.Result;
                    }
                    else
                    {
                        this.WriteLog("CancelTransaction: Timeout, no response from the device.");

                        timeoutCancellationTokenSource.Cancel();

                        return new DeviceCancelTransactionReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }
            }
            finally
            {
                this.WriteLog("CancelTransaction: Finished.");
            }
        }
       

        /// <summary>
        /// Unlike the transaction methods, Reset and Reboot neither take TransactionSemaphore nor
        /// check TxnContext, so they can run while a transaction is in progress.
        /// </summary>
        public DeviceConnectReply Reset(int timeoutSeconds = 0)
        {
            try
            {
                this.WriteLog("Reset: Starting.");

                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    this.WriteLog("Reset: Reset.");
                    var task = Task.Run(() => this.Api.Reset(this.ConnectRequest, timeoutCancellationToken), timeoutCancellationToken);

                    if (task.Wait(timeoutSeconds))
                    {
                        return task.Result;
                    }
                    else
                    {
                        this.WriteLog("Reset: Timeout, no response from the device.");

                        timeoutCancellationTokenSource.Cancel();

                        return new DeviceConnectReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }
            }
            finally
            {
                this.WriteLog("Reset: Finished.");
            }
        }
      
        public DeviceConnectReply Reboot(int timeoutSeconds = 0)
        {
            try
            {
                this.WriteLog("Reboot: Starting.");

                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;
                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    this.WriteLog("Reboot: Reset.");
                    var task = Task.Run(() => this.Api.Reboot(this.ConnectRequest, timeoutCancellationToken), timeoutCancellationToken);

                    if (task.Wait(timeoutSeconds))
                    {
                        return task.Result;
                    }
                    else
                    {
                        this.WriteLog("Reboot: Timeout, no response from the device.");

                        timeoutCancellationTokenSource.Cancel();

                        return new DeviceConnectReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }
            }
            finally
            {
                this.WriteLog("Reboot: Finished.");
            }
        }


        /// <summary>
        /// Lists the VPN boxes for ConnectRequest's vpn_username and vpn_password, with the same
        /// timeout handling as Reset.
        /// </summary>
        public GetClientVpnIdsReply GetClientVpnIds(int timeoutSeconds = 0)
        {
            try
            {
                this.WriteLog("GetClientVpnIds: Starting.");
                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;

                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    this.WriteLog("GetClientVpnIds: GetClientVpnIds.");
                    var task = Task.Run(() => this.Api.GetClientVpnIds(new ClientCredentialsRequest
                    {
                        username = this.ConnectRequest.vpn_username,
                        password = this.ConnectRequest.vpn_password
                    }, timeoutCancellationToken), timeoutCancellationToken);

                    if (task.Wait(timeoutSeconds))
                    {
                        return task.Result;
                    }
                    else
                    {
                        this.WriteLog("GetClientVpnIds: Timeout, no response from the device.");

                        timeoutCancellationTokenSource.Cancel();

                        return new GetClientVpnIdsReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }
            }
            finally
            {
                this.WriteLog("GetClientVpnIds: Finished.");
            }
        }

        /// <summary>
        /// The request carries only vpnId and no credentials.
        /// </summary>
        public GetClientVpnPinPadsReply GetClientVpnPinPads(string vpnId, int timeoutSeconds = 0)
        {
            try
            {
                this.WriteLog("GetClientVpnPinPads: Starting.");
                timeoutSeconds = timeoutSeconds != 0 ? timeoutSeconds * 1000 : 60000;

                using (var timeoutCancellationTokenSource = new CancellationTokenSource())
                {
                    var timeoutCancellationToken = timeoutCancellationTokenSource.Token;

                    this.WriteLog("GetClientVpnPinPads: GetClientVpnPinPads.");
                    var task = Task.Run(() => this.Api.GetClientVpnPinPads(new GetClientVpnPinPadsRequest
                    {
                        vpn_id = vpnId
                    }, timeoutCancellationToken), timeoutCancellationToken);

                    if (task.Wait(timeoutSeconds))
                    {
                        return task.Result;
                    }
                    else
                    {
                        this.WriteLog("GetClientVpnPinPads: Timeout, no response from the device.");

                        timeoutCancellationTokenSource.Cancel();

                        return new GetClientVpnPinPadsReply
                        {
                            response = "Error",
                            responsecode = "2",
                            description = "Timeout, no response from the device"
                        };
                    }
                }
            }
            finally
            {
                this.WriteLog("GetClientVpnPinPads: Finished.");
            }
        }

        /// <summary>
        /// Calls GetClientVpnIds, then GetClientVpnPinPads once per box in order, each with its own
        /// timeout. N boxes can therefore take up to N + 1 timeouts: with 3 boxes and the default
        /// of 60 seconds, up to four minutes.
        /// </summary>
        public GetClientVpnIdsAndPinPadsReply GetClientVpnIdsAndPinPads(int timeoutPerRequestSeconds = 0)
        {
            try
            {
                this.WriteLog("GetClientVpnIdsAndPinPads: Starting.");

                this.WriteLog("GetClientVpnIdsAndPinPads: GetClientVpnIds.");
                var clientVpnIdsReply = this.GetClientVpnIds(timeoutPerRequestSeconds);
                // Any response other than "Success", compared without case, stops here and passes
                // the listing reply's status fields through unchanged.
                if (!clientVpnIdsReply.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                {
                    this.WriteLog(string.Format("GetClientVpnIdsAndPinPads: Error. GetClientVpnIds returned an error: {0}; {1}",
                        clientVpnIdsReply.response, clientVpnIdsReply.description));
                    return new GetClientVpnIdsAndPinPadsReply
                    {
                        response = clientVpnIdsReply.response,
                        responsecode = clientVpnIdsReply.responsecode,
                        description = clientVpnIdsReply.description,
                    };
                }

                this.WriteLog(string.Format("GetClientVpnIdsAndPinPads: GetClientVpnIds obtained {0} VPN IDs", clientVpnIdsReply.VpnIds.Length));

                var vpnBoxPinPadsList = new System.Collections.Generic.List<VpnBoxPinPads>();
                foreach (var vpnId in clientVpnIdsReply.VpnIds)
                {
                    var clientVpnPinPadsReply = this.GetClientVpnPinPads(vpnId.VpnClientCn, timeoutPerRequestSeconds);
                    if (!clientVpnPinPadsReply.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                    {
                        // A box whose description is exactly "NO PINPADS FOUND" is kept with no
                        // pin pads. Any other failure aborts the whole result, dropping boxes
                        // already collected.
                        if (string.IsNullOrEmpty(clientVpnPinPadsReply.description) || !clientVpnPinPadsReply.description.Equals("NO PINPADS FOUND"))
                        {
                            this.WriteLog(string.Format("GetClientVpnIdsAndPinPads: Error. GetClientVpnPinPads returned an error: {0}; {1}",
                                clientVpnPinPadsReply.response, clientVpnPinPadsReply.description));
                            return new GetClientVpnIdsAndPinPadsReply
                            {
                                response = clientVpnPinPadsReply.response,
                                responsecode = clientVpnPinPadsReply.responsecode,
                                description = clientVpnPinPadsReply.description,
                            };
                        }
                    }

                    this.WriteLog(string.Format("GetClientVpnIdsAndPinPads: GetClientVpnPinPads returned {0} PIN PADs for VPN ID: {1}",
                        clientVpnPinPadsReply.VpnPinPads != null ? clientVpnPinPadsReply.VpnPinPads.Length : 0, vpnId.VpnClientCn));
                    // A null VpnPinPads becomes an empty array, so no entry's PinPads is null.
                    vpnBoxPinPadsList.Add(new VpnBoxPinPads
                    {
                        Box = vpnId,
                        PinPads = clientVpnPinPadsReply.VpnPinPads ?? new VpnPinPad[0]
                    });
                }

                return new GetClientVpnIdsAndPinPadsReply
                {
                    response = "Success",
                    responsecode = "0",
                    description = "OK",
                    VpnBoxPinPads = vpnBoxPinPadsList
                };
            }
            finally
            {
                this.WriteLog("GetClientVpnIdsAndPinPads: Finished.");
            }
        }


        /// <summary>
        /// State of the transaction being polled: its guid, the caller's callbacks, and the token
        /// source and task that Dispose uses to stop the poll.
        /// </summary>
        private class TransactionContext
        {
            public string Guid { get; set; }

            public Action<DeviceTransactionReply> ResultCallback { get; set; }

            public Action<string> StatusCallback { get; set; }

            /// <summary>
            /// Set to null, together with StatusCheckTaskObj, when the poll ends normally.
            /// </summary>
            public CancellationTokenSource StatusCheckTokenSource { get; set; }

            public Task StatusCheckTaskObj { get; set; }
        }
    }
}
