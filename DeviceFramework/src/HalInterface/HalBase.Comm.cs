/*
 * Implements HalBase's connection, event, pass-through, download and form members on top of the
 * DeviceApi driver object. CreateComm builds a serial or TCP/IP link from the request and the INI
 * and wraps it in a buffered comm. Connection status changes are filtered and re-raised as
 * DeviceConnectedChanged, and driver events are re-raised with HalBase as sender. The open form
 * session lives in _formSession, guarded by _formSessionSync; starting a form, ending it and
 * downloading a file each close any open session first. The synchronous methods pass their async
 * versions to RunSync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Communications;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;

namespace HalInterface
{
    /// <summary>
    /// Comm manager, interactive events, pass-through, download and form members of HalBase.
    /// </summary>
    public abstract partial class HalBase
    {
        #region ICommManager

        /// <summary>
        /// Null, or a set without the requested type, makes GetCommCapabilities report None.
        /// </summary>
        public virtual IReadOnlyCollection<ConnectionType> SupportedConnectionTypes
        {
            get { return _supportedConnectionTypes; }
            set { _supportedConnectionTypes = value; }
        }

        /// <summary>
        /// Updated from connection status events in OnConnectionStatusChanged.
        /// </summary>
        public bool DeviceConnected
        {
            get { return _deviceConnected; }
        }

        public event DeviceConnectedEventHandler DeviceConnectedChanged;

        /// <summary>
        /// Supported types can be created; serial ports can also be discovered.
        /// </summary>
        public virtual Task<CommCapabilities> GetCommCapabilities(ConnectionType connectionType)
        {
            if (SupportedConnectionTypes == null || !SupportedConnectionTypes.Contains(connectionType))
                return Task.FromResult(CommCapabilities.None);
            // Every supported type can be created and reports connection changes, and serial alone
            // adds discovery. Example: a supported TcpIp gives Create | ConnectionChanged.
            var capabilities = CommCapabilities.Create | CommCapabilities.ConnectionChanged;
            if (connectionType == ConnectionType.Serial)
                capabilities |= CommCapabilities.Discover;
            return Task.FromResult(capabilities);
        }

        public virtual async Task<IResponse<IReadOnlyCollection<ICommChannel>>> DiscoverComm(ConnectionType connectionType, int timeout, CancellationToken ctx)
        {
            // Only serial ports can be discovered; any other type fails at once with a message
            // naming it.
            if (connectionType != ConnectionType.Serial)
                return Response<IReadOnlyCollection<ICommChannel>>.Failure("Discovery for " + connectionType + " connection type is not supported");
            return Response<IReadOnlyCollection<ICommChannel>>.Success(await DeviceFramework.DeviceFramework.Communications.SerialPorts.DiscoverAsync(Log).ConfigureAwait(false));
        }

        public virtual Task<IResponse<IDisposable>> MonitorComm(ConnectionType connectionType, ObservableCollection<ICommChannel> channels, Func<Action, Task> invoker)
        {
            // Monitoring is not offered for any type here. The method is virtual, so a driver may
            // override it.
            return Task.FromResult<IResponse<IDisposable>>(Response<IDisposable>.Failure("Monitoring for " + connectionType + " connection type is not supported"));
        }

        /// <summary>
        /// A buffered comm over a serial or TCP/IP link, set up from the request and the INI.
        /// </summary>
        public virtual Task<IResponse<object>> CreateComm(DeviceConnectRequest connectionRequest, object ini, object logger)
        {
            try
            {
                // A missing or non-IniConfig INI falls back to an empty one, and a missing logger
                // falls back to Log, so the connection request alone must be enough.
                var iniConfig = ini as IniConfig ?? IniConfig.Empty;
                var log = logger as ILogger ?? Log;
                // The connection type comes from the request string and the INI; an unknown one
                // fails here with its message.
                var connResp = DataConverters.ToConnectionType(connectionRequest.connectiontype, iniConfig);
                if (connResp.IsFailure)
                    return Task.FromResult<IResponse<object>>(Response<object>.Failure(connResp.Message));

                IDeviceComm comm;
                string section;
                // section names the INI section passed to the buffered comm's configuration and
                // matches the link type.
                switch (connResp.Data)
                {
                    case ConnectionType.Serial:
                        comm = new SerialComm(new SerialCommConfig(connectionRequest, iniConfig), log);
                        section = "Serial";
                        break;
                    case ConnectionType.TcpIp:
                        comm = new TcpipComm(new TcpipCommConfig(connectionRequest, iniConfig), log);
                        section = "TCPIP";
                        break;
                    default:
                        return Task.FromResult<IResponse<object>>(Response<object>.Failure("Connection type " + connResp.Data + " is not supported"));
                }
                // The raw link is always wrapped in BufferedComm, and the result is typed object,
                // so callers receive it untyped.
                return Task.FromResult<IResponse<object>>(Response<object>.Success(new BufferedComm(comm, new BufferedCommConfig(iniConfig, section, 100, 50), log)));
            }
            catch (ErrorException ex)
            {
                // An ErrorException reports its Description, and any other exception its Message,
                // so the caller always gets a failure response rather than an exception.
                return Task.FromResult<IResponse<object>>(Response<object>.Failure(ex.Description));
            }
            catch (Exception ex)
            {
                return Task.FromResult<IResponse<object>>(Response<object>.Failure(ex.Message));
            }
        }

        private void OnConnectionStatusChanged(object sender, ConnectionStatusEventArgs ea)
        {
            // Repeated events with the same state are dropped, so DeviceConnectedChanged fires
            // only on a real change.
            if (_deviceConnected == ea.IsConnected)
                return;
            _deviceConnected = ea.IsConnected;
            DeviceConnectedChanged?.Invoke(this, new DeviceConnectedEventArgs(ea.IsConnected));
        }

        #endregion

        #region IInteractive

        public event MessageEventHandler StatusUpdate;
        public event TotalsUpdateEventHandler TotalsUpdate;
        public event UserSelectEventHandler UserSelect;
        public event UserConfirmEventHandler UserConfirm;
        public event UserSignatureEventHandler UserSignature;
        public event UserEntryEventHandler UserEntry;

        protected Task OnStatusUpdateAsync(string message)
        {
            var handler = StatusUpdate;
            // The handler is copied first so an unsubscribe between the check and the call cannot
            // cause a null call. It then runs on the thread pool, and the returned task ends when
            // it returns.
            return handler == null ? Task.FromResult(0) : Task.Run(() => handler(this, new MessageEventArgs(message)));
        }

        private void OnTotalsUpdate(TransactionData txnData)
        {
            // Totals are computed for the transaction's selected locale.
            var totals = txnData.GetTotals(txnData.SelectedLocale);
            TotalsUpdate?.Invoke(this, new TotalsUpdateEventArgs(totals.TotalAmount, totals.Lines));
        }

        private void OnDeviceApiStatusUpdate(object sender, MessageEventArgs eventArgs)
        {
            StatusUpdate?.Invoke(this, eventArgs);
        }

        private void OnDeviceApiUserConfirm(object sender, UserConfirmEventArgs eventArgs)
        {
            UserConfirm?.Invoke(this, eventArgs);
        }

        private void OnDeviceApiUserSignature(object sender, UserSignatureEventArgs eventArgs)
        {
            UserSignature?.Invoke(this, eventArgs);
        }

        #endregion

        #region Capabilities, pass-through and download

        public DeviceCapabilitiesReply DeviceGetCapabilities()
        {
            // Returns a fixed success reply without asking the device.
            return new DeviceCapabilitiesReply { response = "Success", responsecode = "0", description = "Success" };
        }

        public DevicePassThroughReply DevicePassThrough(string command, Action<string> callback)
        {
            var settings = new PassthroughSettings(command, true, 5000);
            // Sends the command's ASCII bytes, with a null command sent as empty, through the
            // async pass-through.
            var response = TaldeTo.AsyncTask.RunSync(() => DevicePassThroughAsync(Encoding.ASCII.GetBytes(settings.Command ?? ""), settings.ResponseRequired, settings.Timeout));
            // A failure becomes an Error reply with code "2" and the failure message, and the
            // callback is not invoked.
            if (response.IsFailure)
                return new DevicePassThroughReply { response = "Error", responsecode = "2", description = response.Message };
            // A success with no data gives the callback an empty string.
            callback?.Invoke(response.Data == null ? "" : Encoding.ASCII.GetString(response.Data));
            return new DevicePassThroughReply { response = "Success", responsecode = "0", description = "Success" };
        }

        public async Task<IResponse<byte[]>> DevicePassThroughAsync(byte[] command, bool responseRequired, int responseTimeout)
        {
            var deviceApi = DeviceApi;
            if (deviceApi == null)
                return Response<byte[]>.Failure("The device is not connected");
            // A required response is not optional, and the timeout is passed as the optional
            // response delay.
            var response = await deviceApi.PassthroughAsync(command, responseRequired, !responseRequired, responseTimeout).ConfigureAwait(false);
            // Any result code other than Completed is a failure carrying the driver's message. A
            // completed call without data returns an empty array.
            return response.Result.IsCompleted
                ? Response<byte[]>.Success(response.Response ?? new byte[0])
                : Response<byte[]>.Failure(response.Result.Message);
        }

        public async Task<IResult> DeviceDownloadAsync(string fileName, byte[] fileContent, Func<string, Task> statusCallback)
        {
            // A null callback becomes a no-op, so the status steps below need no null checks.
            var statusUpdate = statusCallback ?? (msg => Task.FromResult(0));
            // Any open form session is ended before the upload.
            await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);
            var deviceApi = DeviceApi;
            if (deviceApi == null)
                return Result.Failure("Cannot upload, the device is not connected");

            // The terminal must answer a poll before the transfer starts; a failed poll stops here
            // with its message.
            var result = await deviceApi.DevicePollingAsync().ConfigureAwait(false);
            if (result.IsNotCompleted)
                return Result.Failure("Device polling failed. " + result.Message);

            await statusUpdate("Uploading " + fileName).ConfigureAwait(false);
            // Makes one attempt with no cancellation; null content is sent as an empty file.
            result = await deviceApi.DownloadBytesAsync(fileName, fileContent ?? new byte[0], 1, CancellationToken.None).ConfigureAwait(false);
            // The status callback hears the outcome before the result is returned.
            await statusUpdate(result.IsCompleted ? "Upload finished" : "Error. " + result.Message).ConfigureAwait(false);
            return result.IsCompleted ? Result.Success() : Result.Failure(result.Message);
        }

        #endregion

        #region Transaction and form termination

        /// <summary>
        /// Cancels the transaction in process, if any.
        /// </summary>
        private async Task TerminateTransactionInProcessAsync()
        {
            // Cancels only when NoTransactionInProgress has a CurrentCount of zero and a driver is
            // present. A null gate or a nonzero count returns without cancelling.
            if (NoTransactionInProgress == null || NoTransactionInProgress.CurrentCount != 0 || DeviceApi == null)
                return;
            await DeviceTransactionCancelAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Ends the form session, if one is open, and stops a pending form entry wait.
        /// </summary>
        private async Task FinalizeFormProcessIfRunningAsync()
        {
            // Taking the lock and clearing _formSession inside it means two concurrent callers
            // never both dispose the same session.
            await _formSessionSync.WaitAsync().ConfigureAwait(false);
            try
            {
                var session = _formSession;
                _formSession = null;
                if (session == null)
                    return;
                try
                {
                    // The driver's token source may already be disposed; that case is ignored so
                    // the session still gets disposed.
                    DeviceApi?.FormEntryResponseWaitCancel?.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
                session.Dispose();
            }
            finally
            {
                _formSessionSync.Release();
            }
        }

        #endregion

        #region Forms

        private static FormProperty[] GetFormProperties(DeviceFormRequest request)
        {
            var properties = new List<FormProperty>();
            // Properties are built in a fixed order: prompts, text boxes and buttons, then check
            // boxes and radio buttons as "1" or "0". Null groups are skipped.
            if (request.Prompts != null)
                properties.AddRange(request.Prompts.Select(c => new FormProperty(c.Id, c.Text)));
            if (request.TextBoxes != null)
                properties.AddRange(request.TextBoxes.Select(c => new FormProperty(c.Id, c.Text)));
            if (request.Buttons != null)
                properties.AddRange(request.Buttons.Select(c => new FormProperty(c.Id, c.Text)));
            if (request.CheckBoxes != null)
                properties.AddRange(request.CheckBoxes.Select(c => new FormProperty(c.Id, c.Checked ? "1" : "0")));
            if (request.RadioButtons != null)
                properties.AddRange(request.RadioButtons.Select(c => new FormProperty(c.Id, c.Checked ? "1" : "0")));
            return properties.ToArray();
        }

        public void DeviceProcessFormStart(DeviceFormRequest deviceFormRequest, Action<DeviceFormReplyBase> responseCallback)
        {
            // Adapts the Action callback: each reply runs it on the thread pool. A failed reply is
            // passed on as a reply whose description is the failure message.
            TaldeTo.AsyncTask.RunSync(() => DeviceProcessFormStartAsync(deviceFormRequest,
                reply => Task.Run(() => responseCallback?.Invoke(reply.Data ?? new DeviceFormReplyBase { description = reply.Message }))));
        }

        public void DeviceProcessFormUpdate(DeviceFormRequest deviceFormRequest)
        {
            TaldeTo.AsyncTask.RunSync(() => DeviceProcessFormUpdateAsync(deviceFormRequest));
        }

        public void DeviceProcessFormEnd()
        {
            TaldeTo.AsyncTask.RunSync(DeviceProcessFormEndAsync);
        }

        public void DeviceProcessFormLineItem(DeviceFormLineItemRequest deviceFormLineItemRequest)
        {
            TaldeTo.AsyncTask.RunSync(() => DeviceProcessFormLineItemAsync(deviceFormLineItemRequest));
        }

        /// <summary>
        /// Shows the form; what the customer does comes back through the callback.
        /// </summary>
        public async Task DeviceProcessFormStartAsync(DeviceFormRequest request, Func<IResponse<DeviceFormReplyBase>, Task> responseCallback)
        {
            // Any earlier session is ended before the lock below is taken, since
            // FinalizeFormProcessIfRunningAsync takes the same lock itself.
            await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);
            var deviceApi = DeviceApi;
            if (deviceApi == null)
            {
                // Without a driver, the caller learns of it through the callback, not through an
                // exception.
                await responseCallback(Response<DeviceFormReplyBase>.Failure("The device is not connected")).ConfigureAwait(false);
                return;
            }

            await _formSessionSync.WaitAsync().ConfigureAwait(false);
            try
            {
                // The session, and with it the reply callback, is registered before
                // DisplayFormAsync shows the form.
                _formSession = await deviceApi.CreateFormSessionAsync(responseCallback).ConfigureAwait(false);
            }
            finally
            {
                _formSessionSync.Release();
            }

            var formEvent = await deviceApi.DisplayFormAsync(request.FormName, FormResponseType.None, GetFormProperties(request)).ConfigureAwait(false);
            // A failed display ends the session just opened and reports the failure through the
            // callback. On success, replies keep arriving through the session callback.
            if (formEvent == null || formEvent.Result.IsNotCompleted)
            {
                await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);
                await responseCallback(Response<DeviceFormReplyBase>.Failure(formEvent?.Result.Message ?? "Displaying the form failed")).ConfigureAwait(false);
            }
        }

        public async Task DeviceProcessFormUpdateAsync(DeviceFormRequest request)
        {
            var deviceApi = DeviceApi;
            // Without a driver, the update is skipped silently.
            if (deviceApi != null)
                await deviceApi.UpdateFormPropertiesAsync(GetFormProperties(request)).ConfigureAwait(false);
        }

        public async Task DeviceProcessFormLineItemAsync(DeviceFormLineItemRequest request)
        {
            var deviceApi = DeviceApi;
            if (deviceApi == null || request.LineItems == null)
                return;
            // Each line item becomes a list item for the request's control id, with its line
            // number as text.
            await deviceApi.AddFormListItemsAsync(request.ClearDisplay,
                request.LineItems.Select(li => new FormListItem(request.ControlId, li.LineNumber.ToString(), li.Text)).ToArray()).ConfigureAwait(false);
        }

        public async Task DeviceProcessFormEndAsync()
        {
            // The session is ended before the screen is cleared; without a driver, only the
            // session is ended.
            await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);
            var deviceApi = DeviceApi;
            if (deviceApi != null)
                await deviceApi.ClearScreenAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
