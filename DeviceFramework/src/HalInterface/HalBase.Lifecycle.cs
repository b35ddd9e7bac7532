/*
 * Manages the lifetime of a device session: it builds the logger, configuration and semaphores,
 * sets server URLs and data lists, connects to a device and tears everything down in Dispose.
 * DeviceConnectAsync is the core path. It derives a VPN id from the request and takes a named
 * per-id semaphore. Then, under ConnectionSync, it closes any form session, disconnects a previous
 * device, prepares configuration, builds the communication and device API objects, connects and
 * reads the device configuration. The Comm and DeviceApi setters move event subscriptions whenever
 * those objects are replaced or cleared. DeviceInitialize, DeviceConnect and DeviceDisconnect run
 * their async counterparts through AsyncTask.RunSync and turn the outcome into a callback string
 * or a reply carrying response code "0" or "2".
 */
namespace HalInterface
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using DeviceFramework;
    using DeviceFramework.CommonTypes;
    using DeviceFramework.Data;
    using DeviceFramework.Logging;
    using TaldeTo;
    using NorlaZa;

    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        #region Fields

        /// <summary>
        /// The semaphore to be used to protect the methods which should not be called concurrently, for example: DeviceConnect and DeviceDisconnect. 
        /// </summary>
        private readonly SemaphoreSlim _connectionSync = new SemaphoreSlim(1, 1);
        
        /// <summary>
        /// The supported connection types.
        /// </summary>
        private IReadOnlyCollection<ConnectionType> _supportedConnectionTypes = new[]
        {
            ConnectionType.TcpIp,
        };

        #region Event: ConnectionCheck

        private readonly object _skipEntrySync = new object();
        private readonly SemaphoreSlim _formSessionSync = new SemaphoreSlim(1, 1);
        
        #endregion

        #region Event: PinGetSaleCompletion

        private readonly SemaphoreSlim _deviceProcessTransactionSync = new SemaphoreSlim(1, 1);

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Current communication object. The setter moves the ConnectionStatusChanged subscription
        /// from the old object to the new one, so a replaced or cleared object no longer calls
        /// OnConnectionStatusChanged. It does not dispose the old object; the code here disposes it
        /// before assigning null.
        /// </summary>
        protected IDeviceComm Comm
        {
            get
            {
                return this._comm;
            }

            set
            {
                // Null on the first assignment, so there is nothing to unsubscribe yet.
                if (this._comm != null)
                {
                    this._comm.ConnectionStatusChanged -= this.OnConnectionStatusChanged;
                }

                this._comm = value;

                // Assigning null, as Dispose and the failed API creation path do, only removes the
                // old subscription.
                if (value != null)
                {
                    value.ConnectionStatusChanged += this.OnConnectionStatusChanged;
                }
            }
        }

        /// <summary>
        /// Device command layer for the connected device. Its private setter detaches StatusUpdate,
        /// UserConfirm and UserSignature from the previous instance and attaches them to the new
        /// one, so only the current API raises status and user prompts here.
        /// </summary>
        public IDeviceApi DeviceApi
        {
            get
            {
                return this._deviceApi;
            }

            private set
            {
                if (this._deviceApi != null)
                {
                    this._deviceApi.StatusUpdate -= this.OnDeviceApiStatusUpdate;
                    this._deviceApi.UserConfirm -= this.OnDeviceApiUserConfirm;
                    this._deviceApi.UserSignature -= this.OnDeviceApiUserSignature;
                }

                this._deviceApi = value;

                // Checks the backing field, which already holds the new value, so a null
                // assignment subscribes nothing.
                if (this._deviceApi != null)
                {
                    this._deviceApi.StatusUpdate += this.OnDeviceApiStatusUpdate;
                    this._deviceApi.UserConfirm += this.OnDeviceApiUserConfirm;
                    this._deviceApi.UserSignature += this.OnDeviceApiUserSignature;
                }
            }
        }

        /// <summary>
        /// Created in the constructor with this instance and its logger, and set to null in
        /// Dispose.
        /// </summary>
        public Configuration Config { get; private set; }

        /// <summary>
        /// Starts with default values from the constructor; DeviceUpdateURLs fills in its URLs and
        /// proxy, creating a new instance if it is null.
        /// </summary>
        private Transact Processing { get; set; }

        /// <summary>
        /// Same pattern as Processing: default instance at construction, URLs and proxy set by
        /// DeviceUpdateURLs.
        /// </summary>
        private Reports Reporting { get; set; }

        /// <summary>
        /// Created with one free slot in the constructor, then disposed and cleared in Dispose.
        /// </summary>
        private SemaphoreSlim NoTransactionInProgress { get; set; }

        private DeferredAmountsData DeferredAmounts { get; set; }

        /// <summary>
        /// Created with one free slot in the constructor, then disposed and cleared in Dispose.
        /// </summary>
        private SemaphoreSlim DeviceTransactionCancelEnabled { get; set; }

        /// <summary>
        /// Created with one free slot in the constructor, then disposed and cleared in Dispose.
        /// </summary>
        private SemaphoreSlim TransactionCancellationEnabled { get; set; }

        /// <summary>
        /// Name of the per-VPN semaphore, built in TryObtainMutexAsync; for a VPN id "abc" it
        /// becomes "Local\UPP:abc".
        /// </summary>
        private string ConnectionMutexName { get; set; }

        /// <summary>
        /// Held for as long as the connection for that VPN id is kept. Released and disposed in
        /// DisposeConnectionMutex. A semaphore of one, not a Mutex: it is taken on a pool thread
        /// and released from whichever thread disposes or reconnects, and a semaphore, unlike a
        /// mutex, may be released by any thread.
        /// </summary>
        private Semaphore ConnectionMutex { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Set to null in Dispose, which drops every subscriber at once.
        /// </summary>
        public event BinCountEventHandler BinCountObtained;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="HalBase"/> class.
        /// </summary>
        protected HalBase()
        {
            // The logger is created first because Configuration takes it as a constructor
            // argument.
            this.Log = new Logger(new LoggerConfig(this));

            Locale.SetDefault();

            // Needs both this instance and the logger created above, so it must come after them.
            this.Config = new Configuration(this, this.Log);

            this.DeferredAmounts = new DeferredAmountsData();

            // One free slot, so only one Dispose call at a time passes its WaitAsync.
            this.DisposalSync = new SemaphoreSlim(1, 1);
            // Each of these three starts with one free slot and is disposed in Dispose.
            this.NoTransactionInProgress = new SemaphoreSlim(1, 1);
            this.TransactionCancellationEnabled = new SemaphoreSlim(1, 1);
            this.DeviceTransactionCancelEnabled = new SemaphoreSlim(1, 1);

            // Both objects exist from construction, so DeviceUpdateURLs normally updates them in
            // place instead of creating them.
            this.Processing = new Transact(); // Init with default values. The values should be updated later by calling 'this.Processing.InitTransact(...)'
            this.Reporting = new Reports(); // Init with default values. The values should be updated later by calling 'this.Reporting.InitReport(...)'
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="HalBase"/> class.
        /// </summary>
        ~HalBase()
        {
                // disposing is false, so no device operation or managed member is touched here.
                this.Dispose(false);
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Public entry point; passing true selects the path that actually releases resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Does nothing when called from the finalizer. On an explicit call it takes DisposalSync
        /// and returns early if already disposed. It then ends any form session and running
        /// transaction before disposing the members those steps may use. Each disposal sits in its
        /// own try block, so one failure does not stop the rest. The log is disposed last, after
        /// the steps that write to it.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Finalizer path: managed members may already be finalized, so nothing is touched.
            if (!disposing)
            {
                return;
            }

            try
            {
                // A failing wait is ignored so disposal still proceeds.
                try
                {
                    // Serializes an explicit Dispose with another Dispose call.
                    AsyncTask.RunSync(() => this.DisposalSync.WaitAsync());
                }
                catch
                {
                    // Do nothing. Just continue.
                }

                // This object will be cleaned up by the Dispose method.
                // Therefore, you should call GC.SupressFinalize to
                // take this object off the finalization queue
                // and prevent finalization code for this object
                // from executing a second time.
                if (this.Disposed)
                {
                    // A second Dispose stops here; the outer finally still releases DisposalSync.
                    return;
                }

                try
                {
                    #region Dispose resources

                    // The form session is finalized first so no form is left running on a device
                    // whose API is about to be disposed.
                    try
                    {
                        // Exceptions from the form shutdown are swallowed so the transaction can
                        // still be terminated.
                        AsyncTask.RunSync(this.FinalizeFormProcessIfRunningAsync);
                    }
                    catch
                    {
                        // Do nothing. Just continue.
                    }

                    // Runs before the transaction semaphores and DeviceApi are disposed, so the
                    // termination can still use them.
                    try
                    {
                        AsyncTask.RunSync(this.TerminateTransactionInProcessAsync);
                    }
                    catch
                    {
                        // Do nothing. Just continue.
                    }

                    #region Dispose all members, objects and properties

                    // The null checks keep Dispose from throwing on members that were never set.
                    if (this.DeferredAmounts != null)
                    {
                        try
                        {
                            this.DeferredAmounts.Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                    }

                    if (this.NoTransactionInProgress != null)
                    {
                        try
                        {
                            this.NoTransactionInProgress.Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                    }

                    if (this.TransactionCancellationEnabled != null)
                    {
                        try
                        {
                            this.TransactionCancellationEnabled.Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                    }

                    if (this.DeviceTransactionCancelEnabled != null)
                    {
                        try
                        {
                            this.DeviceTransactionCancelEnabled.Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                    }

                    // DeviceApi is disposed before Comm because the API was built on top of it.
                    if (this.DeviceApi != null)
                    {
                        try
                        {
                            this.DeviceApi.Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                        // Assigning through the setter detaches the three event handlers from the
                        // disposed API.
                        this.DeviceApi = null;
                    }

                    // Comm is disposed only when its runtime type implements IDisposable.
                    if (this.Comm is IDisposable)
                    {
                        try
                        {
                            ((IDisposable)this.Comm).Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                    }

                    // Clearing references: Comm is set through its setter, which removes the
                    // ConnectionStatusChanged subscription.
                    this.Config = null;
                    this.DeferredAmounts = null;
                    this.NoTransactionInProgress = null;
                    this.TransactionCancellationEnabled = null;
                    this.DeviceTransactionCancelEnabled = null;
                    this.Comm = null;
                    this.Reporting = null;
                    this.Processing = null;
        
                    // Drops all subscribers so the disposed instance no longer holds them.
                    this.BinCountObtained = null;

                    // Releases the per-VPN semaphore so another connection with the same id can
                    // take it.
                    this.DisposeConnectionMutex();

                    // Disposed after every other step, since earlier steps write to the log.
                    if (this.Log is IDisposable)
                    {
                        try
                        {
                            ((IDisposable)this.Log).Dispose();
                        }
                        catch
                        {
                            // Do nothing. Just continue.
                        }
                    }

                    // Cleared only after disposal; no step below this writes to the log.
                    this.Log = null;

                    #endregion

                    #endregion
                }
                finally
                {
                    // Only an explicit Dispose reaches this point and removes the finalizer.
                    GC.SuppressFinalize(this);

                    // Indicate that the instance has been disposed.
                    this.Disposed = true;
                }
            }
            finally
            {
                // Lets a waiting Dispose call proceed, and that call then returns early because
                // Disposed is already true.
                this.DisposalSync.Release();
            }
        }

        /// <summary>
        /// Idempotent: returns at once when no mutex is held. A failing Release is ignored so the
        /// handle is still disposed and cleared.
        /// </summary>
        private void DisposeConnectionMutex()
        {
            // Nothing is held, for example before the first connect or after a failed
            // TryObtainMutexAsync.
            if (this.ConnectionMutex == null)
            {
                return;
            }

            try
            {
                // Returns the single count so a WaitOne in this or another process can succeed.
                this.ConnectionMutex.Release();
            }
            catch (Exception)
            {
                // Do nothing. Just continue.
            }

            try
            {
                // Disposed even when Release threw, so the handle does not stay open.
                this.ConnectionMutex.Dispose();
            }
            catch (Exception)
            {
                // Do nothing. Just continue.
            }

            // Cleared so later calls return at the null check.
            this.ConnectionMutex = null;
        }
        #endregion

        #region HalInterface
        /// <summary>
        /// Synchronous wrapper over DeviceInitializeAsync with no cancellation. Any exception
        /// becomes a failed result. The callback then receives "Initialized", or "Error. " followed
        /// by the message; a failure with message "timeout" yields "Error. timeout". With a null
        /// callback the result is dropped and only the finish is logged.
        /// </summary>
        public void DeviceInitialize(string statsUrl, string transUrl, DeviceDataLists dataLists, Action<string> responseCallback, bool useDefaultProxy = false, IWebProxy proxy = null)
        {
            try
            {
                this.Log.Write("HALInterface.DeviceInitialize: Starting.", LogLevel.Hal);

                IResult result;

                try
                {
                    // Runs the async version to completion on the calling thread's behalf and
                    // takes its result.
                    result = AsyncTask.RunSync(() => this.DeviceInitializeAsync(statsUrl, transUrl, dataLists, CancellationToken.None, useDefaultProxy, proxy));
                }
                catch (Exception exc)
                {
                    result = Result.Failure(exc.Message);
                }

                // A null callback is allowed; the outcome is then not reported anywhere.
                if (responseCallback == null)
                {
                    return;
                }

                if (result.IsSuccess)
                {
                    responseCallback("Initialized");
                }
                else
                {
                    responseCallback("Error. " + result.Message);
                }
            }
            finally
            {
                this.Log.Write("HalInterface.DeviceInitialize: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Updates the server URLs and proxy in the communication configuration first, then the
        /// data lists on a pool thread. Every exception, cancellation included, is caught and
        /// returned as a failed result carrying the exception message, so callers never see a
        /// throw.
        /// </summary>
        public async Task<IResult> DeviceInitializeAsync(string statsUrl, string transUrl, DeviceDataLists dataLists, CancellationToken ctx, bool useDefaultProxy = false, IWebProxy proxy = null)
        {
            try
            {
                this.Log.Write("HalInterface.DeviceInitializeAsync: Starting." 
                    + " StatsURL: " + statsUrl.ToQuoted() 
                    + "; TransURL: " + transUrl.ToQuoted() 
                    + "; Use Default Proxy: " + useDefaultProxy
                    + "; Proxy: " + proxy.ToHash(), LogLevel.Hal);

                // A null dataLists is logged as "[null]" rather than causing a
                // NullReferenceException in the log call.
                this.Log.Write("HALInterface.DeviceInitializeAsync: dataLists: " + (dataLists != null ? dataLists.ParseToString() : "[null]"), LogLevel.Hal);

                // Update the processing and reporting servers
                this.Config.CommConfig.UpdateUrls(transUrl, statsUrl, new CommConfig.ProxySettings { UseDefaultProxy = useDefaultProxy, Proxy = proxy });

                // Update data lists
                await Task.Run(
                    () => { this.Config.ProcessorConfig.UpdateDataLists(dataLists, ctx); },
                    ctx).ConfigureAwait(false);

                // Reached only after both the URL and data list updates complete without throwing.
                this.Log.Write("HALInterface.DeviceInitializeAsync: Returning success.", LogLevel.Hal);

                return Result.Success();
            }
            catch (Exception exc)
            {
                this.Log.Write("HALInterface.DeviceInitializeAsync: Exception: " + exc, LogLevel.Error);

                this.Log.Write("HALInterface.DeviceInitializeAsync: Returning error: " + exc.Message, LogLevel.Hal);

                return Result.Failure(exc.Message);
            }
            finally
            {
                this.Log.Write("HalInterface.DeviceInitializeAsync: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Pushes new URLs and proxy settings to the communication configuration, then to
        /// Processing and Reporting. Either object is created with the current debug setting if it
        /// is null; otherwise its URLs are changed in place. The debug argument is only logged.
        /// </summary>
        public void DeviceUpdateURLs(bool debug, string statsUrl, string transUrl, bool useDefaultProxy = false, IWebProxy proxy = null)
        {
            try
            {
                this.Log.Write("HalInterface.DeviceUpdateURLs: Starting."
                    + " debug: " + debug
                    + "; StatsURL: " + statsUrl.ToQuoted()
                    + "; TransURL: " + transUrl.ToQuoted()
                    + "; Use Default Proxy: " + useDefaultProxy
                    + "; Proxy: " + proxy.ToHash(), LogLevel.Hal);

                // Update the processing and reporting servers
                this.Config.CommConfig.UpdateUrls(transUrl, statsUrl, new CommConfig.ProxySettings { UseDefaultProxy = useDefaultProxy, Proxy = proxy });

                // Null case: the new Transact gets the URLs through its constructor.
                if (this.Processing == null)
                {
                    this.Processing = new Transact(transUrl, statsUrl, this.Config.IsDebug);
                }
                else
                {
                    this.Processing.transURL = transUrl;
                    this.Processing.statsURL = statsUrl;
                }

                // Set after both branches so new and existing objects get the same proxy settings.
                this.Processing.Proxy = proxy;
                this.Processing.UsePreconfigProxy = useDefaultProxy;

                // Same create-or-update rule as Processing, applied to the reporting object.
                if (this.Reporting == null)
                {
                    this.Reporting = new Reports(transUrl, statsUrl, this.Config.IsDebug);
                }
                else
                {
                    this.Reporting.transURL = transUrl;
                    this.Reporting.statsURL = statsUrl;
                }

                // Set after both branches so new and existing objects get the same proxy settings.
                this.Reporting.Proxy = proxy;
                this.Reporting.UsePreconfigProxy = useDefaultProxy;
            }
            finally
            {
                this.Log.Write("HalInterface.DeviceUpdateURLs: Finished.", LogLevel.Hal);
            }

        }

        /// <summary>
        /// The semaphore to be used to protect the methods which should not be called concurrently, for example: DeviceConnect and DeviceDisconnect. 
        /// </summary>
        private SemaphoreSlim ConnectionSync
        {
            // Exposes the single-slot semaphore that DeviceConnectAsync holds for the whole
            // connect sequence.
            get
            {
                return this._connectionSync;
            }
        }

        /// <summary>
        /// Synchronous wrapper over DeviceConnectAsync with no cancellation token. Any exception is
        /// caught and treated as a failure. Success maps to responsecode "0" with the device make
        /// and model; failure maps to responsecode "2" with the failure message as description.
        /// </summary>
        public DeviceConnectReply DeviceConnect(DeviceConnectRequest req)
        {
            try
            {
                this.Log.Write("HalInterface.DeviceConnect: Starting.", LogLevel.Hal);

                IResponse<IDeviceInfo> connectResponse;

                try
                {
                    // With CancellationToken.None the cancel path of DeviceConnectAsync is not
                    // triggered by this caller.
                    connectResponse = AsyncTask.RunSync(() => this.DeviceConnectAsync(req, CancellationToken.None));
                }
                catch (Exception exc)
                {
                    connectResponse = Response<IDeviceInfo>.Failure(exc.Message);
                }

                // Data is read only on success, where DeviceConnectAsync always supplies a
                // DeviceInfo.
                if (connectResponse.IsSuccess)
                {
                    var devInfo = connectResponse.Data;
                    DeviceConnectReply reply = new DeviceConnectReply
                    {
                        responsecode = "0",
                        response = "Success",
                        description = "OK",
                        deviceMake = devInfo.Make,
                        deviceModel = devInfo.Model
                    };

                    this.Log.Write("HalInterface.DeviceConnect: Returning success: " + reply.ParsePropsToString(), LogLevel.Error);
                    return reply;
                }

                // A failure reply carries no make or model.
                this.Log.Write("HalInterface.DeviceConnect: " + connectResponse.Message, LogLevel.Error);

                DeviceConnectReply errorReply = new DeviceConnectReply
                {
                    responsecode = "2",
                    response = "Error",
                    description = connectResponse.Message
                };

                this.Log.Write("HalInterface.DeviceConnect: Returning error: " + errorReply.ParsePropsToString(), LogLevel.Error);
                return errorReply;
            }
            finally
            {
                this.Log.Write("HalInterface.DeviceConnect: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Runs the full connect sequence and returns the device make and model on success. Each
        /// non-cancellation failure reports "Connection failed" through OnStatusUpdateAsync and
        /// returns a failed response. Cancellation instead disconnects, reports "Cancelled" and
        /// rethrows. The named per-VPN semaphore is taken before ConnectionSync, and ConnectionSync
        /// is released in the inner finally before the outer cancel handler runs.
        /// </summary>
        public async Task<IResponse<IDeviceInfo>> DeviceConnectAsync(DeviceConnectRequest connectionRequest, CancellationToken ctx)
        {
            try
            {
                this.Log.Write("HalInterface.DeviceConnectAsync: Starting.", LogLevel.Hal);
                this.Log.Write("HalInterface.DeviceConnectAsync: Request: " + (connectionRequest != null ? connectionRequest.ParsePropsToString() : "[null]"), LogLevel.Hal);

                // Update to connecting state
                await this.OnStatusUpdateAsync("Connecting").ConfigureAwait(false);

                // Initialize the device logger name according to the vpn_id received in the connection request
                // The correlation id is the VPN id received in the request

                // Need to parse the vpn id, because it is sent as "vpn_id1.vpn_id2", where only the first is the VPN Id
                string vpnId = GetVpnId(connectionRequest);

                // Set the logger identity
                this.Log.SetIdentity(vpnId);

                // Try to obtain the mutex
                bool identityObtained = vpnId != null;

                // Holds the semaphore result first, and later the result of Comm.ConnectAsync.
                IResult mutexResult;

                // Without an id no per-id exclusion is taken, and the log identity may instead
                // come from the device serial number after InitDeviceAsync.
                if (identityObtained)
                {
                    // A failure here means another connection with the same id kept the semaphore
                    // for about one second, or the id was empty.
                    mutexResult = await this.TryObtainMutexAsync(vpnId, ctx).ConfigureAwait(false);
                    if (mutexResult.IsFailure)
                    {
                        this.Log.Write("HalInterface.DeviceConnectAsync: Error obtaining connection mutex: " + mutexResult.Message, LogLevel.Error);

                        // Update to not connected state
                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        return Response<IDeviceInfo>.Failure(mutexResult.Message);
                    }
                }

                // Lets the finally release ConnectionSync only when WaitAsync succeeded; a
                // cancelled wait throws before this flag is set.
                bool connectionSyncTaken = false;

                try
                {
                    // Serializes connect sequences within this instance; the named semaphore above
                    // only separates different VPN ids' owners.
                    await this.ConnectionSync.WaitAsync(ctx).ConfigureAwait(false);

                    connectionSyncTaken = true;

                    // Close the session and change the form if any is displayed
                    await this.FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);

                    // Checked after the form shutdown, which takes no token.
                    ctx.ThrowIfCancellationRequested();

                    // Device disconnection
                    if (this.DeviceApi != null)
                    {
                        // Captured before disconnecting so "Connecting" is reported again only if
                        // a device had been connected.
                        bool deviceWasConnected = this.DeviceConnected;

                        await this.DeviceDisconnectImplAsync(ctx).ConfigureAwait(false);
                        
                        if (deviceWasConnected)
                        {
                             await this.OnStatusUpdateAsync("Connecting").ConfigureAwait(false);
                        }
                    }

                    // Device configuration preparation
                    try
                    {
                        // Runs on a pool thread; ctx only prevents the work from starting, not a
                        // configuration step already running.
                        await Task.Run(() => { this.Config.ConfigureBeforeConnection(connectionRequest); }, ctx).ConfigureAwait(false);
                    }
                    catch (Exception exc)
                    {

                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        // An ErrorException contributes its result code and description, for
                        // example "Result code: 5, Description: bad config"; any other exception
                        // contributes only its message.
                        string errorMessage = (exc is ErrorException) ?
                            ("Error while preparing to connect. Result code: " + ((ErrorException)exc).ResultCode + ", Description: " + ((ErrorException)exc).Description) :
                            ("Error while preparing to connect. Exception: " + exc.Message);

                        this.Log.Write("HalInterface.DeviceConnectAsync: Returning error: " + errorMessage, LogLevel.Error);

                        return Response<IDeviceInfo>.Failure(errorMessage);
                    }

                    // CreateComm returns a plain object, which must turn out to be an IDeviceComm.
                    IResponse<object> createCommResponse = await Task.Run(() => this.CreateComm(connectionRequest, this.Config.Ini, this.Log), ctx).ConfigureAwait(false);

                    if (createCommResponse.IsFailure)
                    {
                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        this.Log.Write("HalInterface.DeviceConnectAsync: Returning error: " + createCommResponse.Message, LogLevel.Error);

                        return Response<IDeviceInfo>.Failure(createCommResponse.Message);
                    }

                    // The as cast yields null for any other type; the setter subscribes to its
                    // status events when it is an IDeviceComm.
                    this.Comm = createCommResponse.Data as IDeviceComm;

                    if (this.Comm == null)
                    {
                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        this.Log.Write("HalInterface.DeviceConnectAsync: Returning error: The created communication object is not IDeviceComm", LogLevel.Error);

                        return Response<IDeviceInfo>.Failure("The created communication object is not IDeviceComm");
                    }

                    // Obtain the device api according to the device communication
                    IResponse<IDeviceApi> createDeviceApiResponse = await Task.Run(() => this.CreateDeviceApi(this.Comm, this.Config.Ini, this.Log), CancellationToken.None);

                    // No cancellation token is passed, so API creation is not cancelled by ctx.
                    if (createDeviceApiResponse.IsFailure)
                    {
                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        // The comm object created above is disposed here because no API will own
                        // it.
                        if (this.Comm is IDisposable)
                        {
                            try
                            {
                                ((IDisposable)this.Comm).Dispose();
                            }
                            catch
                            {
                                // Do nothing. Just continue.
                            }
                        }
                        // Cleared through the setter, which also removes its status subscription.
                        this.Comm = null;

                        this.Log.Write("HalInterface.DeviceConnectAsync: Returning error: " + createDeviceApiResponse.Message, LogLevel.Error);

                        return Response<IDeviceInfo>.Failure(createDeviceApiResponse.Message);
                    }

                    // From here the setter routes the API's status and user prompt events to this
                    // instance.
                    this.DeviceApi = createDeviceApiResponse.Data;

                    // Connect to the new comm object.
                    try
                    {
                        // Reuses mutexResult for the connect result; a failure returns here
                        // without disposing the new objects.
                        mutexResult = await this.Comm.ConnectAsync(ctx).ConfigureAwait(false);
                        if (mutexResult.IsFailure)
                        {
                            // Connection error
                            await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                            string errorDescription = "Connection failed. " + mutexResult.Message;

                            this.Log.Write("HalInterface.DeviceConnectAsync: Returning error: " + errorDescription, LogLevel.Error);
                            
                            return Response<IDeviceInfo>.Failure(errorDescription);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // The operation was cancelled. Rethrow it to be handled by the upper layer.
                        throw;
                    }
                    catch (Exception exc)
                    {
                        // Any non-cancellation exception becomes "Exception while connecting. "
                        // plus its message.
                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        this.Log.Write("HalInterface.DeviceConnectAsync: Exception: " + exc, LogLevel.Error);

                        return Response<IDeviceInfo>.Failure("Exception while connecting. " + exc.Message);
                    }

                    DeviceConfig deviceConfig;
                    try
                    {
                        // Asks the device for its configuration; its result decides whether the
                        // connection is kept.
                        InitDeviceResponse initDeviceRequest = await this.DeviceApi.InitDeviceAsync(ctx).ConfigureAwait(false);
                        ResultType resultType = initDeviceRequest.Result;

                        // Evaluate the result and throw exceptions accordingly
                        if (resultType.Code == CommandStatusType.NoResponse || resultType.Code == CommandStatusType.ConnectionLost)
                        {
                            // NoResponse and ConnectionLost become an ApplicationException. The
                            // catch below turns it into "Error while preparing the device. The
                            // device is not responding..." after disconnecting.
                            this.Log.Write("HalInterface.DeviceConnectAsync: Throwing ApplicationException: The device is not responding. Make sure that the device address and it's configuration is correct. Reboot the device if needed.", LogLevel.Error);

                            throw new ApplicationException(
                                "The device is not responding. Make sure that the device address and it's configuration is correct. Reboot the device if needed.");
                        }

                        // Other incomplete results are reported with the device's own message.
                        if (resultType.IsNotCompleted)
                        {
                            string errorMessage = "Obtaining device information failed. " + resultType.Message;
                            this.Log.Write("HalInterface.DeviceConnectAsync: Throwing ApplicationException: " + errorMessage, LogLevel.Error);
                            throw new ApplicationException(errorMessage);
                        }

                        // It tries to obtain the vpnid if it was not obtained by the connection request payload
                        if (!identityObtained)
                        {
                            // Fallback identity: " 12345 " is trimmed to "12345" and used; a
                            // serial of only spaces leaves the identity unchanged.
                            string serialNum = initDeviceRequest.DeviceConfig.DeviceSerialNumber;

                            if (!string.IsNullOrEmpty(serialNum))
                            {
                                serialNum = serialNum.Trim();

                                if (!string.IsNullOrEmpty(serialNum))
                                {
                                    this.Log.SetIdentity(serialNum);
                                }
                            }
                        }

                        // Stored in Config before the firmware check, so an unsupported device
                        // still leaves its configuration there.
                        deviceConfig = this.Config.DeviceConfig = initDeviceRequest.DeviceConfig;

                        // For firmware "1.2" and supported versions "2.0" and "2.1" the message
                        // ends "The supported versions are: '2.0, 2.1'."
                        if (!deviceConfig.IsDeviceFirmwareSupported)
                        {
                            string errorMessage = "The device firmware version '" + deviceConfig.DeviceFirmwareVersion
                                                + "' is not supported. The supported versions are: '" + string.Join(", ", deviceConfig.SupportedFirmware) + "'.";

                            this.Log.Write(
                                "HalInterface.DeviceConnectAsync: Throwing ApplicationException: "
                                + errorMessage,
                                LogLevel.Error);

                            throw new ApplicationException(errorMessage);
                        }

                        // Kernel versions are joined as key=value pairs, so entries A=1 and B=2
                        // give "A=1; B=2".
                        string ctlsVersion = string.Join("; ",
                            deviceConfig.DeviceCtlsVersions.Select(kernelVersion => kernelVersion.Key + "=" + kernelVersion.Value));

                        this.Log.Write(
                            "DeviceConnectAsync: Device detected. Model: " + deviceConfig.DeviceModel + ", SN: " + deviceConfig.DeviceSerialNumber + ", Kernel: " + deviceConfig.DeviceKernelVersion 
                            + ", Firmware: " + deviceConfig.DeviceFirmwareFullVersion
                            + ", OS: " + deviceConfig.DeviceOsVersion.IfNullOrEmpty("N/A")
                            + ", Ctls Kernels: " + ctlsVersion + ".",
                            LogLevel.Information);
                    }
                    catch (OperationCanceledException)
                    {
                        // Left to the outer handler, which disconnects and reports "Cancelled".
                        throw;
                    }
                    catch (Exception exc)
                    {
                        this.Log.Write("HalInterface.DeviceConnectAsync: Exception: " + exc, LogLevel.Error);

                        // Disconnects with CancellationToken.None so the cleanup itself cannot be
                        // cancelled.
                        await this.DeviceDisconnectImplAsync(CancellationToken.None).ConfigureAwait(false);

                        await this.OnStatusUpdateAsync("Connection failed").ConfigureAwait(false);

                        // An ErrorException contributes its Description; any other exception its
                        // Message.
                        ErrorException ee = exc as ErrorException;
                        string errorMessage = "Error while preparing the device. " + (ee != null ? ee.Description : exc.Message);

                        this.Log.Write("HalInterface.DeviceConnectAsync: Returning error: " + errorMessage, LogLevel.Error);
                        return Response<IDeviceInfo>.Failure(errorMessage);
                    }

                    // Only reached when InitDeviceAsync completed and the firmware check passed,
                    // so deviceConfig is assigned.
                    this.Log.Write("HalInterface.DeviceConnectAsync: Returning success: Device make: " + deviceConfig.DeviceMake.ToQuoted() + "; Device model: " + deviceConfig.DeviceModel.ToQuoted(), LogLevel.Hal);

                    // Update to connected state
                    await this.OnStatusUpdateAsync("Connected").ConfigureAwait(false);

                    return Response<IDeviceInfo>.Success(new DeviceInfo
                    {
                        Make = deviceConfig.DeviceMake,
                        Model = deviceConfig.DeviceModel
                    });
                }
                finally
                {
                    // Released before the outer handler's disconnect, so that cleanup runs without
                    // ConnectionSync.
                    if (connectionSyncTaken)
                    {
                        this.ConnectionSync.Release();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Reset the comm and device api
                await this.DeviceDisconnectImplAsync(CancellationToken.None).ConfigureAwait(false);

                // Reported after the comm and device API have been reset.
                await this.OnStatusUpdateAsync("Cancelled").ConfigureAwait(false);

                // Rethrown so the caller sees the cancellation rather than a failed response.
                throw;
            }
            finally
            {
                this.Log.Write("HalInterface.DeviceConnectAsync: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Returns the part of vpn_id before the first dot, trimmed. " 12345.678 " gives "12345",
        /// "abc" gives "abc", and a null request, null, empty or all-space id gives null. An id
        /// starting with a dot gives an empty string, which TryObtainMutexAsync then rejects, so
        /// that connection fails.
        /// </summary>
        private static string GetVpnId(DeviceConnectRequest req)
        {
            if (req == null)
            {
                return null;
            }

            // Need to parse the vpn id, because it is sent as "vpn_id1.vpn_id2", where only the first is the VPN Id
            string vpnId = req.vpn_id;

            if (string.IsNullOrEmpty(vpnId))
            {
                return null;
            }

            vpnId = vpnId.Trim();

            if (vpnId.Length == 0)
            {
                return null;
            }

            // Only the first dot splits, so "a.b.c" gives "a".
            int index = vpnId.IndexOf('.');

            if (index == -1)
            {
                return vpnId;
            }

            return vpnId.Substring(0, index);
        }

        /// <summary>
        /// Takes a named semaphore of one per VPN id so only one connection per id runs at a time
        /// among the processes that share the "Local\" namespace. On success it stays in
        /// ConnectionMutex until DisposeConnectionMutex runs. An empty or null id fails at once
        /// without creating a mutex.
        /// </summary>
        private async Task<IResult> TryObtainMutexAsync(string vpnId, CancellationToken ctx)
        {
            if (string.IsNullOrEmpty(vpnId))
            {
                return Result.Failure("Connection Failed. The provided VPN id is null");
            }

            // Local \ means "Same session of the same computer"
            this.DisposeConnectionMutex();
            // If another process already created a semaphore with this name, the constructor opens
            // it, and its current count decides whether WaitOne below succeeds.
            this.ConnectionMutexName = @"Local\UPP:" + vpnId;
            // Created with its one count free, so it is taken only by a successful WaitOne in the
            // loop below.
            this.ConnectionMutex = new Semaphore(1, 1, this.ConnectionMutexName);

            // Try to obtain the mutex 10 times max.
            int attempts = 10;

            bool mutexObtained = false;

            try
            {
                // WaitOne(0) does not block. The short-circuit stops decrementing once the
                // semaphore is taken. With attempts at 10 there are at most 11 checks separated by
                // 10 delays of 100 ms, so about one second.
                while ((mutexObtained = this.ConnectionMutex.WaitOne(0)) == false && attempts-- > 0)
                {
                    // Sleep a little bit to give another connection the chance to finish
                    ctx.ThrowIfCancellationRequested();

                    // A cancelled delay throws, the empty catch swallows it, and the check after
                    // cleanup rethrows the cancellation.
                    using (var delayTask = Task.Delay(100, ctx))
                    {
                        await delayTask.ConfigureAwait(false);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Covers both a timeout and a cancelled wait.
            if (!mutexObtained)
            {
                // Dispose the mutex and set it to null.
                try
                {
                    // Disposed without Release because it was never taken here.
                    this.ConnectionMutex.Dispose();
                }
                catch (Exception exc)
                {
                    // A disposal failure is only logged; the reference is cleared regardless.
                    this.Log.Write("TryObtainMutex: Mutex disposal exception: " + exc, LogLevel.Error);
                }
                // Cleared so DisposeConnectionMutex will not release a semaphore this instance
                // never took.
                this.ConnectionMutex = null;

                // Turns a swallowed cancellation back into OperationCanceledException, after the
                // handle was disposed.
                ctx.ThrowIfCancellationRequested();
                // Another logical thread was obtained the mutex
                return Result.Failure("Connection Failed. Another connection in progress");
            }

            // Only reached when WaitOne returned true, so the semaphore is now held until
            // DisposeConnectionMutex.
            string msg = "TryObtainMutex: ConnectionMutex Obtained. Mutex Name: '" + this.ConnectionMutexName + "'.";

            this.Log.Write(msg, LogLevel.Trace);

            return Result.Success();
        }

        /// <summary>
        /// Synchronous wrapper over DeviceDisconnectAsync with no cancellation token. Any exception
        /// from the call becomes a failed result. Failure maps to responsecode "2" with the
        /// message; success maps to responsecode "0" with description "OK".
        /// </summary>
        public DeviceDisconnectReply DeviceDisconnect()
        {
            try
            {
                IResult result;

                try
                {
                    // The exception from the async call is caught right below, so it reaches the
                    // reply mapping as a failed result.
                    result = AsyncTask.RunSync(async () => await DeviceDisconnectAsync(CancellationToken.None));
                }
                catch (Exception exc)
                {
                    result = Result.Failure(exc.Message);
                }

                // A failed result produces the error reply instead of the success reply.
                if (result.IsFailure)
                {
                    // Return error
                    DeviceDisconnectReply errorReply = new DeviceDisconnectReply
                    {
                        responsecode = "2",
                        response = "Error",
                        description = result.Message
                    };

                    this.Log.Write("HalInterface.DeviceDisconnect: Returning error: " + errorReply.ParsePropsToString(), LogLevel.Hal);

                    return errorReply;
                }

                // Return success
                DeviceDisconnectReply reply = new DeviceDisconnectReply
                {
                    responsecode = "0",
                    response = "Success",
                    description = "OK"
                };

                this.Log.Write("HalInterface.DeviceDisconnect: Returning success: " + reply.ParsePropsToString(), LogLevel.Hal);

                return reply;
            }
            catch (OperationCanceledException)
            {
                // Return error
                DeviceDisconnectReply errorReply = new DeviceDisconnectReply
                {
                    responsecode = "2",
                    response = "Error",
                    description = "Cancelled"
                };

                this.Log.Write("HalInterface.DeviceDisconnect: Returning error: " + errorReply.ParsePropsToString(), LogLevel.Hal);

                return errorReply;
            }
            finally
            {
                this.Log.Write("HalInterface.DeviceDisconnect: Finished.", LogLevel.Hal);
            }
        }

        #endregion
    }
}
