/*
 * Wraps one RBA_SDK instance and passes all traffic to and from a payment device through two
 * worker threads, each draining its own blocking queue. Callers put commands on the request queue.
 * The request thread routes each command by its direction, runs device commands through Execute,
 * and forwards synchronous results, service results and diagnostics to the response queue.
 * Unsolicited device messages arrive through DeviceCallback, which reads their parameters and
 * enqueues them as responses too. The response thread logs each item and hands it to the command's
 * own callback or to the client callback. Execute and DeviceCallback share one lock so their SDK
 * parameter calls do not interleave.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RBA_SDK;
using RaldaRio.Commands;

namespace RaldaRio
{
    /// <inheritdoc cref="IDisposable" />
    /// <summary>
    /// The CommandManager class.
    /// </summary>
    public class CommandManager : IDisposable
    {
        /// <summary>
        /// Set only as the last step of Dispose(bool), so every later Dispose call returns at once
        /// without touching the already-nulled connection or SDK.
        /// </summary>
        private bool                                    _disposed;
        /// <summary>
        /// True from the end of the constructor until Stop clears it; while it is false,
        /// EnqueueRequest and EnqueueResponse log the command but drop it.
        /// </summary>
        private bool                                    _queuesStarted;
        /// <summary>
        /// Computed once from the constructor's calling assembly; when true, Execute accepts any
        /// ProcessMessage result instead of throwing.
        /// </summary>
        private bool                                    _isIngenicoUpgrade;
        /// <summary>
        /// Held by Execute and DeviceCallback for their whole run, so a request's
        /// SetParam/ProcessMessage/GetParam sequence and an unsolicited message's GetParam reads
        /// never overlap on the shared SDK instance.
        /// </summary>
        private object                                  _criticalSection = new object();
        /// <summary>
        /// Prefix-free log sink; it is never null after construction because a no-op lambda
        /// replaces a missing client callback.
        /// </summary>
        private Action<string>                          _clientLogCallback;
        /// <summary>
        /// Cancelled by Stop to break the request thread out of its blocking Take; EnqueueRequest
        /// also checks it, and Stop disposes it and sets it to null.
        /// </summary>
        private CancellationTokenSource                 _requestCancellationTokenSource;
        private BlockingCollection<Command>             _requestQueue;
        private Thread                                  _requestQueueThread;
        /// <summary>
        /// Response-side counterpart of the request token source, cancelled by Stop only after the
        /// request thread has been joined.
        /// </summary>
        private CancellationTokenSource                 _responseCancellationTokenSource;
        private BlockingCollection<Command>             _responseQueue;
        private Thread                                  _responseQueueThread;
        /// <summary>
        /// Fallback receiver for responses whose Command.Callback is null; while it is null such
        /// responses are only logged.
        /// </summary>
        private Action<Command>                         _clientCallback;
        internal RBA_SDK.RBA_API.RBASDK                 _rba;
        /// <summary>
        /// Two-digit text form of the SDK instance ID, used as the key in the Ingenico registry and
        /// shown in every formatted log header.
        /// </summary>
        private string                                  _rbaId;
        private string                                  _rbaName;
        /// <summary>
        /// Backs most public properties; it is null after Dispose, so reading those properties
        /// afterwards throws NullReferenceException.
        /// </summary>
        private Connection                              _connection;
        /// <summary>
        /// Gets a value indicating whether this <see cref="CommandManager"/> is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public bool                                     Connected => _connection.Connected;

        /// <summary>
        /// Gets a value indicating whether RBA_SDK.dll is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if SDK is connected; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsConnected => _rba.GetConnectionStatus() != CONNECTION_STATUS.CONN_DISCONNECTED;

        /// <summary>
        /// Gets the Connected Message generated during connection.
        /// </summary>
        /// <value>
        /// The connected message.
        /// </value>
        public string                                   ConnectedMessage => _connection.ConnectedMessage;

        /// <summary>
        /// Gets the RBA Version.
        /// </summary>
        /// <value>RBA Version.</value>
        public Ingenico.RuntimeVersion                  RBAVersion => _connection.RBAVersion;

        /// <summary>
        /// Gets the Device Health Statistics.
        /// </summary>
        /// <value>Device Health Statistics.</value>
        public Dictionary<string, string>               DeviceHealthStats => _connection.DeviceHealthStats;

        /// <summary>
        /// Gets the device caracteristics that are part of the connection sequence.
        /// </summary>
        /// <value>Device Caracteristics.</value>
        public Dictionary<string, string>               DeviceCaracteristics => _connection.DeviceCaracteristics;

        /// <summary>
        /// Gets the device capabilities that are part of the connection sequence.
        /// </summary>
        /// <value>Device Caracteristics.</value>
        public Dictionary<string, string>               DeviceCapabilities => _connection.DeviceCapabilities;

        /// <summary>
        /// Gets the ClessCVMRequiredLimit that are part of the connection sequence.
        /// </summary>
        /// <value>Device Caracteristics.</value>
        public Dictionary<string, decimal>              ClessCVMRequiredLimit => _connection.ClessCVMRequiredLimit;

        /// <summary>
        /// Gets the list of routines impacted by the Secure mode (KSN rotation).
        /// </summary>
        /// <value>
        /// The device encryption.
        /// </value>
        public List<bool>                               DeviceEncryption => _connection.DeviceEncryption;
        /// <summary>
        /// Gets the KSN list of routines impacted by the Secure mode (KSN rotation).
        /// </summary>
        /// <value>
        /// The device encryption.
        /// </value>
        public List<KeyValuePair<int, string>>          DeviceEncryptionKSN => _connection.DeviceEncryptionKSN;

        /// <summary>
        /// Gets a value indicating whether this instance is encryption on.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is encryption on; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsEncryptionOn => _connection.DeviceEncryption[6];

        /// <summary>
        /// Gets a value indicating whether this <see cref="CommandManager"/> is isc.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is isc; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsISC => _connection.IsISC;

        /// <summary>
        /// Gets a value indicating whether this instance is ipp.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is ipp; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsIPP => _connection.IsIPP;

        /// <summary>
        /// Gets a value indicating whether this instance is icm.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is icm; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsICM => _connection.IsICM;

        /// <summary>
        /// Gets a value indicating whether this instance is iup.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is iup; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsIUP => _connection.IsIUP;

        /// <summary>
        /// Gets a value indicating whether this instance is combined reader.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is combined reader; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsCombinedReader => _connection.IsCombinedReader;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is attended.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is attended; otherwise, <c>false</c>.
        /// </value>
        public bool IsAttended { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is actively running.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        public bool                                     IsRunning => _requestQueueThread  != null && _requestQueueThread.IsAlive &&
                                                                     _responseQueueThread != null && _responseQueueThread.IsAlive;

        /// <summary>
        /// Gets the write log.
        /// </summary>
        /// <value>
        /// The write log.
        /// </value>
        public Action<string>                           WriteLog { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandManager"/> class.
        /// </summary>
        /// <param name="clientLogCallback">Client Log Callback as (string message, bool includePrefix).</param>
        /// <param name="enableTraceLog">if set to <c>true</c> enable trace logging.</param>
        public CommandManager(Action<string, bool> clientLogCallback, bool enableTraceLog = false)
        {
            // The client callback takes (message, includePrefix); two adapters are built so each
            // log path fixes that flag once.
            if (clientLogCallback != null)
            {
                // WriteLog asks the client to add its own prefix, for short status messages.
                WriteLog = (msg) =>
                {
                    clientLogCallback(msg, true);
                };
                // Used for lines Log already formats with an instance, timestamp and direction
                // header, so no extra prefix is requested.
                _clientLogCallback = (msg) =>
                {
                    clientLogCallback(msg, false);
                };
            }
            else
            {
                // No-op delegates keep WriteLog and _clientLogCallback callable everywhere without
                // null checks when the client gives no callback.
                WriteLog = (msg) => { };
                _clientLogCallback = (msg) => { };
            }

            // The SDK's own log output goes to the prefix-free sink, like the lines built by Log.
            Ingenico.SetLogHandler(_clientLogCallback);
            Ingenico.EnableTraceLog(enableTraceLog);

            //RBA connnect and disconnect
            _rba = Ingenico.GetRBAInstance();
            // Connect and disconnect notifications from the SDK are only logged; connection state
            // itself is read through _connection.
            _rba.SetNotifyRbaConnected(() => WriteLog("RBA_SDK: Connected callback invoked."));
            _rba.disconnectHandler = () => WriteLog("RBA_SDK: Disconnected callback invoked.");

            // The "D2" format pads to at least two digits with the invariant culture: instance ID
            // 3 becomes "03", 12 stays "12".
            _rbaId = _rba.GetInstanceId().ToString("D2", System.Globalization.CultureInfo.InvariantCulture);
            _rbaName = _rba.GetInstanceName();

            //device callback on asynchronous response -> PED request and card read
            _rba.pinpadHandler = new PinPadMessageHandler(DeviceCallback);

            //Spawn Queues
            Ingenico.SaveCommandManager(_rbaId, this);
            // The manager is registered under _rbaId before Connection is built, and Connection
            // receives this manager and the prefixed log delegate.
            _connection = new Connection(this, WriteLog);

            // Each worker thread gets an object[] holding its queue at index 0 and its token at
            // index 1; the worker casts them back by position, so this order must match.
            _requestCancellationTokenSource = new CancellationTokenSource();
            _requestQueue = new BlockingCollection<Command>();
            _requestQueueThread = new Thread(ProcessRequestQueue);
            _requestQueueThread.Start(new object[] { _requestQueue, _requestCancellationTokenSource.Token });

            // Same setup for the response side; its thread runs independently and only stops when
            // its own token is cancelled or an unhandled exception ends its loop.
            _responseCancellationTokenSource = new CancellationTokenSource();
            _responseQueue = new BlockingCollection<Command>();
            _responseQueueThread = new Thread(ProcessResponseQueue);
            _responseQueueThread.Start(new object[] { _responseQueue, _responseCancellationTokenSource.Token });

            // Set only after both threads are running, so nothing can be enqueued before a
            // consumer exists.
            _queuesStarted = true;

            // GetCallingAssembly names the assembly whose code called this constructor; the prefix
            // test ignores case.
            _isIngenicoUpgrade = Assembly.GetCallingAssembly().FullName.StartsWith("IngenicoUpgrade", StringComparison.InvariantCultureIgnoreCase);

            WriteLog("CommandManager Instantiated.");
        }

        /// <inheritdoc />
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Logged before the flag check in Dispose(bool), so this line also appears when
            // Dispose is called a second time.
            WriteLog("CommandManager Disposed.");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to
        ///                         release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The device is disconnected first, while the SDK instance and the queues still exist.
            if (Connected)
            {
                _connection.Disconnect();
            }

            // Removes this manager's entry keyed by _rbaId from the Ingenico registry before the
            // threads stop.
            Ingenico.RemoveCommandManager(_rbaId);

            // Stop joins both worker threads, so the request thread is no longer inside Execute
            // when the SDK instance is disposed below.
            Stop();

            // Failures from SDK disposal are swallowed so the connection is still disposed and the
            // fields are still cleared.
            try
            {
                _rba.Dispose();
            }
            catch { /* Ignore */ }

            try
            {
                _connection.Dispose();
            }
            catch { /* Ignore */ }

            // After these nulls, properties such as Connected and IsConnected throw instead of
            // reaching a disposed object.
            _connection = null;
            _rba = null;
            _disposed = true;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="CommandManager"/> class.
        /// </summary>
        /// <remarks>
        /// Use C# destructor syntax for finalization code.
        /// This destructor will run only if the Dispose method does not get called.
        /// It gives your base class the opportunity to finalize.
        /// Do not provide destructors in types derived from this class.
        /// </remarks>
        ~CommandManager()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Connects to the specified comm settings.
        /// </summary>
        /// <param name="commSettings">The comm settings.</param>
        /// <param name="checkRBAVersion">if set to <c>true</c> check the RBA version.</param>
        /// <param name="identity">The service identity.</param>
        public void Connect(CommSettings commSettings, bool checkRBAVersion = true, string identity = null)
        {
            // A call while already connected is ignored; the new settings are not applied.
            if (!Connected)
            {
                _connection.Connect(commSettings, checkRBAVersion, identity);
            }
        }

        /// <summary>
        /// Reestablishes the connection.
        /// </summary>
        public void ReestablishConnection()
        {
            // Unlike Connect and Disconnect, this is forwarded without checking Connected.
            _connection.ReestablishConnection();
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            // A call while not connected does nothing.
            if (Connected)
            {
                _connection.Disconnect();
            }
        }

        /// <summary>
        /// Reboots this instance.
        /// </summary>
        public void Reboot()
        {
            // Reboot is only sent while connected; otherwise the call is silently ignored.
            if (Connected)
            {
                _connection.Reboot();
            }
        }

        /// <summary>
        /// Sets the callback.
        /// </summary>
        /// <param name="clientCallback">The client callback.</param>
        public void SetCallback(Action<Command> clientCallback)
        {
            // Takes effect for the next response the response thread handles; null stops delivery
            // to the client for commands without their own Callback.
            _clientCallback = clientCallback;
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            WriteLog("CommandManager.Stop: Starting.");

            try
            {
                // A repeat call returns here: either _queuesStarted is already false, or the
                // request token was already cancelled.
                if (!_queuesStarted || (_requestCancellationTokenSource != null && _requestCancellationTokenSource.IsCancellationRequested))
                {
                    WriteLog("CommandManager.Stop: Warning: Already stopped.");
                    return;
                }

                // Cleared before cancelling so EnqueueRequest and EnqueueResponse stop adding
                // while the threads wind down.
                _queuesStarted = false;

                if (_requestCancellationTokenSource != null)
                {
                    try
                    {
                        // Cancellation makes the request thread's blocking Take throw
                        // OperationCanceledException, which sends it into its drain-and-return
                        // path.
                        _requestCancellationTokenSource.Cancel();
                    }
                    catch { /* Ignore */ }

                    try
                    {
                        // Blocks until the request thread has drained its queue, slept and
                        // returned; only then is the response side cancelled.
                        _requestQueueThread.Join();
                    }
                    catch { /* Ignore */ }

                    try
                    {
                        _requestCancellationTokenSource.Dispose();
                    }
                    catch { /* Ignore */ }

                    _requestCancellationTokenSource = null;
                }

                // Cleared even when the token source was already null, so IsRunning reports false
                // from here on.
                _requestQueueThread = null;

                if (_requestQueue != null)
                {
                    try
                    {
                        // The queue is disposed only after the join, so the request thread no
                        // longer touches it.
                        _requestQueue.Dispose();
                    }
#pragma warning disable CC0004 // Catch block cannot be empty
                    catch { /* Ignore */ }
#pragma warning restore CC0004 // Catch block cannot be empty

                    _requestQueue = null;
                }

                if (_responseCancellationTokenSource != null)
                {
                    try
                    {
                        // The response thread drains and logs its remaining items after this
                        // cancellation, without running callbacks.
                        _responseCancellationTokenSource.Cancel();
                    }
#pragma warning disable CC0004 // Catch block cannot be empty
                    catch { /* Ignore */ }
#pragma warning restore CC0004 // Catch block cannot be empty
                    try
                    {
                        // Join waits for that drain to finish before the token source and queue
                        // are disposed.
                        _responseQueueThread.Join();
                    }
                    catch { /* Ignore */ }

                    try
                    {
                        _responseCancellationTokenSource.Dispose();
                    }
                    catch { /* Ignore */ }

                    _responseCancellationTokenSource = null;
                }

                _responseQueueThread = null;

                if (_responseQueue != null)
                {
                    try
                    {
                        _responseQueue.Dispose();
                    }
#pragma warning disable CC0004 // Catch block cannot be empty
                    catch { /* Ignore */ }
#pragma warning restore CC0004 // Catch block cannot be empty

                    _responseQueue = null;
                }
            }
            finally
            {
                WriteLog("CommandManager.Stop: Finished.");
            }
        }

        /// <summary>
        /// Enqueues the request.
        /// </summary>
        /// <param name="command">The command.</param>
        public void EnqueueRequest(Command command)
        {
            // A null command is logged as an error but still queued if the queues run; the request
            // loop then hits a NullReferenceException and reports it as ExceptionThrown with no
            // command.
            WriteLog(command != null ? $"CommandManager.EnqueueRequest: Command: '{command.Name ?? "[null]"}'" : $"CommandManager.EnqueueRequest: Error. Command is null");
            // Otherwise the command is dropped without telling the caller, for example after Stop.
            if (_queuesStarted && !_requestCancellationTokenSource.IsCancellationRequested)
            {
                _requestQueue.Add(command);
            }
        }

        /// <summary>
        /// Checks only _queuesStarted, not cancellation; once Stop has cleared that flag, responses
        /// are logged here and then dropped.
        /// </summary>
        private void EnqueueResponse(Command command)
        {
            WriteLog(command != null ? $"CommandManager.EnqueueResponse: Command: '{command.Name ?? "[null]"}'" : $"CommandManager.EnqueueResponse: Error. Command is null");
            if (_queuesStarted)
            {
                _responseQueue.Add(command);
            }
        }

        /// <summary>
        /// Body of the request thread; state is the object[] built in the constructor.
        /// </summary>
        private void ProcessRequestQueue(object state)
        {
            try
            {
                WriteLog("RaldaRio.ProcessRequestQueue: Starting.");

                BlockingCollection<Command> requestQueue = (BlockingCollection<Command>)((object[])state)[0];
                CancellationToken cancellationToken = (CancellationToken)((object[])state)[1];
                // The loop ends only through the return in the cancellation handler; any other
                // exception is reported and the loop continues.
                while (true)
                {
                    Command command = null;

                    try
                    {
                        // Blocks until a command arrives or the token is cancelled.
                        command = requestQueue.Take(cancellationToken);
                        WriteLog(command != null ? $"CommandManager.ProcessRequestQueue: Command taken: Name: '{command.Name ?? "[null]"}'; FromTo: {command.FromTo}; HasCallback: {command.Callback != null}" : $"CommandManager.ProcessRequestQueue: Error. The command that is taken is null.");

                        // LogOnly commands are written to the log and never reach the device or
                        // the response queue.
                        if (command.FromTo == CommandDirection.LogOnly)
                        {
                            Log(command);
                            continue;
                        }

                        if (command.FromTo == CommandDirection.ToService)
                        {
                            // ToService commands must be ServiceRequest instances. Any other type
                            // throws InvalidCastException, which the general handler reports
                            // before the loop goes on.
                            Log(new LogMessage("Spawning service request - '" + ((ServiceRequest)command).InvocationMethod.Method.Name + "'", false));
                            SpawnTask((ServiceRequest)command);
                            continue;
                        }

                        // FromService results go straight to the response queue; they are logged
                        // there by the response thread.
                        if (command.FromTo == CommandDirection.FromService)
                        {
                            EnqueueResponse(command);
                            continue;
                        }

                        // The outgoing command is logged before Execute, so its request parameters
                        // appear in the log even when Execute throws.
                        Log(command);

                        // Execute holds the shared lock and throws ApplicationException on SDK
                        // errors, which the general handler below turns into ExceptionThrown
                        // responses.
                        Execute(command);

                        // Commands without a synchronous response produce nothing here; their
                        // device results arrive later through DeviceCallback.
                        if (command.HasSynchronousResponse)
                        {
                            // Switching the direction makes Log on the response thread print "<=="
                            // and the response parameters that Execute just filled.
                            command.FromTo   = CommandDirection.FromDevice;

                            EnqueueResponse(command);
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Reached only when Take sees the cancelled token, which Stop triggers.
                        WriteLog($"RaldaRio.ProcessRequestQueue: OperationCanceledException: {ex}");

                        // The drain uses Take without a token, since the token is already
                        // cancelled; each leftover command goes through the same routing as in the
                        // main loop.
                        while (requestQueue.Count > 0)
                        {
                            command = requestQueue.Take();

                            try
                            {
                                if (command.FromTo == CommandDirection.LogOnly)
                                {
                                    Log(command);
                                    continue;
                                }

                                if (command.FromTo == CommandDirection.ToService)
                                {
                                    Log(new LogMessage("Spawning service request - '" + ((ServiceRequest)command).InvocationMethod.Method.Name + "'", false));
                                    SpawnTask((ServiceRequest)command);
                                    continue;
                                }

                                if (command.FromTo == CommandDirection.FromService)
                                {
                                    EnqueueResponse(command);
                                    continue;
                                }

                                Log(command);

                                Execute(command);

                                if (command.HasSynchronousResponse)
                                {
                                    command.FromTo = CommandDirection.FromDevice;

                                    EnqueueResponse(command);
                                }
                            }
                            catch (Exception drainEx)
                            {
                                // The taken item itself can be null, so it is checked before being
                                // marked failed.
                                if (command != null)
                                {
                                    command.IsFailed = true;
                                }
                                InvokeLogCallback($"RaldaRio.ProcessRequestQueue: Exception while draining: {drainEx}");
                            }
                        }

                        // The count is read after the drain loop has emptied the queue.
                        EnqueueResponse(new LogMessage("In ProcessRequestQueue()  (" + requestQueue.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " unprocessed command(s))  " + ex.Message, false));

                        Thread.Sleep(500);     // To wait for QueueResponse
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is reported, and the loop then goes on with the
                        // next request.
                        WriteLog($"RaldaRio.ProcessRequestQueue: Exception: {ex}");
                        EnqueueResponse(new LogMessage("In ProcessRequestQueue()  (" + requestQueue.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + " unprocessed command(s))", false));
                        // A null command here means the item taken was null, so the report carries
                        // no command.
                        if (command == null)
                        {
                            EnqueueResponse(new LogMessage("In ProcessRequestQueue()  (cmd is null)  " + ex.Message, false));
                            EnqueueResponse(new ExceptionThrown(ex, null));
                        }
                        else
                        {
                            // IsFailed is set before the ExceptionThrown is queued, so receivers
                            // holding this command see it as failed.
                            command.IsFailed = true;
                            EnqueueResponse(new LogMessage("In ProcessRequestQueue()  (" + command.Name + ")  " + ex.Message, false));
                            EnqueueResponse(new ExceptionThrown(ex, command));
                        }

                        continue;
                    }
                }
            }
            finally
            {
                WriteLog("RaldaRio.ProcessRequestQueue: Finished.");
            }
        }

        /// <summary>
        /// Body of the response thread, which consumes what the request thread and DeviceCallback
        /// produce.
        /// </summary>
        private void ProcessResponseQueue(object state)
        {
            try
            {
                WriteLog("RaldaRio.ProcessResponseQueue: Starting.");

                BlockingCollection<Command> responseQueue = (BlockingCollection<Command>)((object[])state)[0];
                CancellationToken cancellationToken = (CancellationToken)((object[])state)[1];
                while (true)
                {
                    Command command = null;

                    try
                    {
                        // Blocks until a response arrives or the response token is cancelled.
                        command = responseQueue.Take(cancellationToken);

                        WriteLog(command != null ? $"CommandManager.ProcessResponseQueue: Command taken: Name: '{command.Name ?? "[null]"}'; FromTo: {command.FromTo}; HasCallback: {command.Callback != null}" : $"CommandManager.ProcessResponseQueue: Error. The command that is taken is null.");

                        // DeviceCallback enqueues null for a message ID it does not recognise;
                        // such items are reported and skipped.
                        if (command == null)
                        {
                            InvokeLogCallback("RaldaRio.ProcessResponseQueue: Warning. Null command obtained, invalid behavior.");
                            continue;
                        }

                        // Each response is logged before any callback runs, so the log order
                        // matches the queue order.
                        Log(command);
                        // A command's own Callback takes precedence; _clientCallback is used only
                        // when it is null, and never both.
                        if (command.Callback != null)
                        {
                            try
                            {
                                command.Callback(command);
                            }
                            catch (Exception ex)
                            {
                                // A throwing callback is logged and the loop goes on with the next
                                // response.
                                InvokeLogCallback("RaldaRio.ProcessResponseQueue: cmd.Callback threw an exception: " + ex.ToString());
                            }
                        }
                        else
                        {
                            if (_clientCallback != null)
                            {
                                try
                                {
                                    _clientCallback(command);
                                }
                                catch (Exception ex)
                                {
                                    InvokeLogCallback("RaldaRio.ProcessResponseQueue: _clientCallback threw an exception: " + ex.ToString());
                                }
                            }
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        InvokeLogCallback($"RaldaRio.ProcessResponseQueue: OperationCanceledException: {ex}");

                        // Leftover responses are only logged during shutdown; no callback runs for
                        // them.
                        while (responseQueue.Count > 0)
                        {
                            command = responseQueue.Take();
                            Log(command);
                        }

                        // The count is read after the drain loop has emptied the queue.
                        Log(new LogMessage("In ProcessResponseQueue()  (" + responseQueue.Count + " unprocessed command(s))  " + ex.Message, false));

                        return;
                    }
                    catch (Exception ex)
                    {
                        // Unlike the request loop, this handler returns and ends the response
                        // thread, after which IsRunning reports false.
                        InvokeLogCallback($"RaldaRio.ProcessResponseQueue: Exception: {ex}");
                        Log(new LogMessage("In ProcessResponseQueue()  (" + responseQueue.Count + " unprocessed command(s))", false));
                        if (command == null)
                        {
                            Log(new LogMessage("In ProcessResponseQueue()  (cmd is null)  " + ex.Message, false));
                            Log(new ExceptionThrown(ex, null));
                        }
                        else
                        {
                            // The failure is written straight to the log because this thread
                            // consumes the response queue itself.
                            command.IsFailed = true;
                            Log(new LogMessage("In ProcessResponseQueue()  (" + command.Name + ")  " + ex.Message, false));
                            Log(new ExceptionThrown(ex, command));
                        }

                        return;
                    }
                }
            }
            finally
            {
                WriteLog("RaldaRio.ProcessResponseQueue: Finished.");
            }
        }

        /// <summary>
        /// Runs the request's InvocationMethod with Parameters as its state on a LongRunning task;
        /// the task is discarded, so nothing here waits for it or observes its exceptions.
        /// </summary>
        private void SpawnTask(ServiceRequest cmd)
        {
#pragma warning disable CC0022 // Should dispose object
            Task.Factory.StartNew(cmd.InvocationMethod, cmd.Parameters, TaskCreationOptions.LongRunning);
#pragma warning restore CC0022 // Should dispose object
        }

        internal void Execute(Command command)
        {
            // Held through parameter setup, ProcessMessage and response reading, so DeviceCallback
            // cannot read SDK parameters in the middle of this sequence.
            lock (_criticalSection)
            {
                //SetParam
                HashSet<PARAMETER_ID> configuredParameters = new HashSet<PARAMETER_ID>();
                // The first occurrence of a parameter ID uses SetParam and each repeat uses
                // AddParam; for IDs A, B, A the calls are SetParam(A), SetParam(B), AddParam(A).
                foreach (CommandParameter cp in command.RequestParameterList)
                {
                    ERROR_ID e;
                    if (!configuredParameters.Contains(cp.ParameterId))
                    {
                        configuredParameters.Add(cp.ParameterId);
                        // A non-null byte array takes precedence over the string Value.
                        if (cp.ValueAsByteArray == null)
                        {
                            e = _rba.SetParam(cp.ParameterId, cp.Value);
                        }
                        else
                        {
                            e = _rba.SetParam(cp.ParameterId, cp.ValueAsByteArray);
                        }

                        if (e != ERROR_ID.EID_SUCCESS)
                        {
                            // The first failing SDK call aborts the command before ProcessMessage;
                            // the exception reaches the request loop's general handler.
                            throw new ApplicationException($"SetParam call failed (RBA_SDK.DLL) - [{e}]");
                        }
                    }
                    else
                    {
                        if (cp.ValueAsByteArray == null)
                        {
                            e = _rba.AddParam(cp.ParameterId, cp.Value);
                        }
                        else
                        {
                            e = _rba.AddParam(cp.ParameterId, cp.ValueAsByteArray);
                        }

                        if (e != ERROR_ID.EID_SUCCESS)
                        {
                            throw new ApplicationException($"AddParam call failed (RBA_SDK.DLL) - [{e}]");
                        }
                    }
                }

                //AddTagParam
                if (command is CommandEMV)
                {
                    foreach (EMVTag et in ((CommandEMV)command).EMVTagList)
                    {
                        // TagId is hex text without a prefix: "5A" parses to 90 and "9F02" to
                        // 40706; text that is not hex throws FormatException and aborts the
                        // command.
                        int r = Int32.Parse(et.TagId, System.Globalization.NumberStyles.AllowHexSpecifier);
                        ERROR_ID e;
                        // ASCII-format tags pass their string value; all others pass the byte
                        // form.
                        if (et.ValueFormatIsASCII)
                        {
                            if ((e = _rba.AddTagParam(command.MessageID, r, et.Value)) != ERROR_ID.EID_SUCCESS)
                            {
                                throw new ApplicationException($"AddTagParam(string) call failed (RBA_SDK.DLL) - [{e}]");
                            }
                        }
                        else
                        {
                            if ((e = _rba.AddTagParam(command.MessageID, r, et.ValueAsByteArray)) != ERROR_ID.EID_SUCCESS)
                            {
                                throw new ApplicationException($"AddTagParam(byte[]) call failed (RBA_SDK.DLL) - [{e}]");
                            }
                        }
                    }
                }

                //ProcessMessage
                int retry = 0;
                ERROR_ID lastError;
                // ProcessMessage is repeated only while it returns EID_MAX_RETRIES, at most four
                // calls (retry 0 to 3); any other result ends the loop at once.
                do
                {
                    lastError = _rba.ProcessMessage(command.MessageID);

                    if(lastError != ERROR_ID.EID_MAX_RETRIES)
                        break;

                } while (++retry < 4);



                // Success, callback and timeout results are all accepted; if four EID_MAX_RETRIES
                // results in a row remain, the command fails unless _isIngenicoUpgrade is set.
                if (lastError != ERROR_ID.EID_SUCCESS && lastError != ERROR_ID.EID_CALLBACK && lastError != ERROR_ID.EID_TIMEOUT && !_isIngenicoUpgrade)
                {
                    throw new ApplicationException($"ProcessMessage call failed (RBA_SDK.DLL) - [{lastError}]");
                }

                //GetParam (synchronous responses only)
                if (command.HasSynchronousResponse)
                {
                    // Response parameters are read while the lock is still held, before any device
                    // callback can use the SDK.
                    GetCommandResponse(command);
                }
            }
        }

        /// <summary>
        /// Fills each response parameter from the SDK; used by Execute for synchronous commands and
        /// by DeviceCallback for unsolicited messages, both under the shared lock.
        /// </summary>
        internal void GetCommandResponse(Command command)
        {
            foreach (CommandParameter cp in command.ResponseParameterList)
            {
                ERROR_ID e;
                string value = _rba.GetParam(cp.ParameterId, out e);
                if (e != ERROR_ID.EID_SUCCESS)
                {
                    // A failed read is reported as a LogMessage response, but the returned value
                    // is still assigned, so the loop continues with the remaining parameters.
                    EnqueueResponse(new LogMessage($"GetCommandResponse({command.Name}):  GetParam({cp.ParameterId.ToString()}) call failed (RBA_SDK.DLL) - [{e}]", false));
                }
                cp.Value = value;
            }
        }
        /// <summary>
        /// Public and takes no lock of its own; DeviceCallback calls it while holding the shared
        /// lock.
        /// </summary>
        public void GetCommandTags(CommandEMV cmd)
        {
            int x;
            // Reads tags one after another until the SDK reports a length of zero or less.
            while ((x = _rba.GetTagParamLen(cmd.MessageID)) > 0)
            {
                byte[] pcValue = new byte[x];
                int tag = _rba.GetTagParam(cmd.MessageID, out pcValue);
                // Each tag found is appended, so tags already in the list are kept.
                cmd.EMVTagList.Add(new EMVTag(tag, pcValue));
            }
        }
        /// <summary>
        /// Formats one queued item into a single log line and sends it through InvokeLogCallback;
        /// any exception while building the line is logged instead of thrown.
        /// </summary>
        private void Log(object command)
        {
            try
            {
                StringBuilder msg = new StringBuilder();

                // Non-Command objects and null both take the error path below.
                Command cmd = command as Command;

                if (cmd == null)
                {
                    InvokeLogCallback($"<I={_rbaId} '{_rbaName}'> <{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}> [<OBBEBEX>]: Error. Trying to log a null command.");
                    return;
                }

                // Commands with HasLogHeader set supply their own header, so only their body is
                // appended.
                if (!cmd.HasLogHeader)
                {
                    // Direction marks: ToDevice "==>", FromDevice "<==", LogOnly none, and "SVC"
                    // for every other direction; the message ID is shown only for the two device
                    // directions.
                    msg.Append($"<I={_rbaId} '{_rbaName}'> <{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}> [<OBBEBEX>]: {(cmd.FromTo == CommandDirection.ToDevice ? "==>" : cmd.FromTo == CommandDirection.FromDevice ? "<==" : cmd.FromTo == CommandDirection.LogOnly ? "" : "SVC")} {cmd.Name} {(cmd.FromTo == CommandDirection.ToDevice || cmd.FromTo == CommandDirection.FromDevice ? cmd.MessageID.ToString() : "")}");
                }

                List<CommandParameter> parameters;
                // Outgoing device commands show request parameters; device and service results
                // show response parameters.
                switch (cmd.FromTo)
                {
                    case CommandDirection.ToDevice:
                        parameters = cmd.RequestParameterList;
                        break;
                    case CommandDirection.FromDevice:
                        parameters = cmd.ResponseParameterList;
                        break;
                    case CommandDirection.FromService:
                        parameters = cmd.ResponseParameterList;
                        // A service authorization result that carries an exception gets its type,
                        // message and stack trace appended.
                        if (cmd is MSRAuthorizationSvcResult)
                        {
                            MSRAuthorizationSvcResult mr = (MSRAuthorizationSvcResult)cmd;
                            if (mr.Ex != null)
                            {
                                Exception ex = mr.Ex;
                                msg.Append($" {ex.GetType().Name} - {ex.Message}{Environment.NewLine}{ex.StackTrace}");
                            }
                        }
                        break;
                    // LogOnly, ToService and any other direction land here; only LogMessage and
                    // ExceptionThrown have content to show.
                    default:
                        parameters = new List<CommandParameter>();
                        if (cmd is LogMessage)
                        {
                            msg.Append(((LogMessage)cmd).Message);
                        }
                        else
                        {
                            if (cmd is ExceptionThrown)
                            {
                                ExceptionThrown lg = (ExceptionThrown)cmd;
                                Exception ex = lg.Ex;
                                msg.Append($" {ex.GetType().Name} - {ex.Message}{Environment.NewLine}{ex.StackTrace}");

                                // The failed command's direction mark, name and both parameter
                                // lists are added so its values appear under the exception.
                                if (lg.Cmd != null)
                                {
                                    msg.Append($"{Environment.NewLine}{(lg.Cmd.FromTo == CommandDirection.ToDevice ? "==>" : lg.Cmd.FromTo == CommandDirection.FromDevice ? "<==" : lg.Cmd.FromTo == CommandDirection.FromService ? "SVC" : "")} {lg.Cmd.Name}");
                                    if (lg.Cmd.RequestParameterList != null)
                                    {
                                        parameters.AddRange(lg.Cmd.RequestParameterList);
                                    }
                                    if (lg.Cmd.ResponseParameterList != null)
                                    {
                                        parameters.AddRange(lg.Cmd.ResponseParameterList);
                                    }
                                }
                            }
                            else
                            {
                                msg.Append("Error. Log Message is not of the type LogMessage or ExceptionThrown.");
                            }
                        }
                        break;
                }

                // Carries across loop iterations: a matching PID_EPS_TAG_VALUE sets it, and the
                // next PID_CARD_INPUT is masked and clears it, so masking depends on parameter
                // order.
                bool setcvv2 = false;
                string pval;
                foreach (CommandParameter cp in parameters)
                {
                    if (cp == null)
                    {
                        msg.Append("[Error: Command parameter is null]");
                        continue;
                    }

                    string pid = cp.ParameterId.ToString();

                    switch (cp.ParameterId)
                    {
                        case PARAMETER_ID.PID_EPS_TAG_VALUE:
                            // When Ingenico.IsVS is true, none of the masking in this method
                            // applies.
                            if (!Ingenico.IsVS)
                            {
                                if (cp.Value.Equals("000401") || cp.Value.Equals("000810"))
                                {
                                    setcvv2 = true;
                                }
                            }
                            pval = cp.Value;
                            break;
                        case PARAMETER_ID.PID_CARD_INPUT:
                            if (setcvv2)
                            {
                                setcvv2 = false;
                                // Masking keeps the length: a four-character value is logged as
                                // "****".
                                pval = new string('*', cp.Value.Length);
                            }
                            else
                            {
                                pval = cp.Value;
                            }
                            break;
                        case PARAMETER_ID.PID_TRACK_1_CIPHERTEXT:
                        case PARAMETER_ID.PID_TRACK_2_CIPHERTEXT:
                        case PARAMETER_ID.PID_ENCRYPTED_TRACKDATA:
                        case PARAMETER_ID.PID_ENCRYPTED_TRACK2DATA:
                        case PARAMETER_ID.PID_EMV_EPB:
                            // Null values are passed through unchanged because the masking needs
                            // their Length.
                            if (Ingenico.IsVS || cp.Value == null)
                            {
                                pval = cp.Value;
                                break;
                            }
                            pval = new string('*', cp.Value.Length);
                            break;
                        // Values take the form name|value and are logged under that name instead
                        // of the parameter ID.
                        case PARAMETER_ID.PID_INPUT:
                            if (cp.Value == null)
                            {
                                msg.Append("[Error: Command parameter value is null for ServiceResultData]");
                                // Continue leaves the switch and skips this parameter's name=value
                                // append, so only the error text is logged for it.
                                continue;
                            }
                            // "Name|Value|Extra" gives pid "Name" and pval "Value"; any parts
                            // after the second are not logged.
                            string[] inputValues = cp.Value.Split('|');
                            if (inputValues.Length < 2)
                            {
                                msg.Append($"[Error: Command parameter value for ServiceResultData has an invalid format]");
                                continue;
                            }
                            pid = inputValues[0];
                            pval = inputValues[1];

                            if (Ingenico.IsVS)
                            {
                                break;
                            }

                            //Mask fields for OutputResultCollect and OutputResultCollectCriticalDataCapture services
                            if (cmd.MessageID == MESSAGE_ID.MSGID_SERVICE_RESULTS)
                            {
                                // Card Data PAN
                                int B = pval.IndexOf("%3ctrackdata%3e", StringComparison.Ordinal);
                                // Each span between a start marker and its end marker is replaced
                                // by asterisks of the same length; with the start marker at index
                                // 10, B becomes 25 after adding the marker's 15 characters, and an
                                // end marker at 40 yields 15 asterisks.
                                if (B > -1)
                                {
                                    B += "%3ctrackdata%3e".Length;
                                    int E = pval.IndexOf("%3c%2ftrackdata%3e", StringComparison.Ordinal);
                                    if (E > -1)
                                    {
                                        pval = pval.Substring(0, B) + new string('*', E - B) + pval.Substring(E);
                                    }
                                }

                                // PIN Data
                                B = pval.IndexOf("%3cpinblock%3e", StringComparison.Ordinal);
                                if (B > -1)
                                {
                                    B += "%3cpinblock%3e".Length;
                                    int E = pval.IndexOf("%3c%2fpinblock%3e", StringComparison.Ordinal);
                                    if (E > -1)
                                    {
                                        pval = pval.Substring(0, B) + new string('*', E - B) + pval.Substring(E);
                                    }
                                }

                                // KSN Data
                                B = pval.IndexOf("%3cksn%3e", StringComparison.Ordinal);
                                // From here a missing marker ends the switch at once, and only the
                                // spans already masked stay masked.
                                if (B <= -1)
                                {
                                    break; // switch
                                }

                                B += "%3cksn%3e".Length;
                                int E2 = pval.IndexOf("%3c%2fksn%3e", StringComparison.Ordinal);
                                if (E2 <= -1)
                                {
                                    break; // switch
                                }

                                pval = pval.Substring(0, B) + new string('*', E2 - B) + pval.Substring(E2);

                                break;
                            }

                            // Only the wait-for-results message gets the span masking below; other
                            // messages keep pval as split.
                            if (cmd.MessageID != MESSAGE_ID.MSGID_SERVICE_WAIT_FOR_RESULTS)
                            {
                                break;
                            }

                            //Mask fields for IccPositiveIdentificationIngenico and IccComplete services
                            int Beg = pval.IndexOf("%3cemvtags%3e", StringComparison.Ordinal);  // Encrypted chip data
                            // The span between the start and end markers is masked the same way as
                            // above.
                            if (Beg <= -1)
                            {
                                break; // switch
                            }

                            Beg += "%3cemvtags%3e".Length;
                            int End = pval.IndexOf("%3c%2femvtags%3e", StringComparison.Ordinal);
                            if (End <= -1)
                            {
                                break; // switch
                            }

                            pval = pval.Substring(0, Beg) + new string('*', End - Beg) + pval.Substring(End);
                            break;
                        default:
                            pval = cp.Value;
                            break;
                    }
                    // Every parameter entry, masked or not, is appended as two spaces then
                    // name=value.
                    msg.Append($"  {pid}={pval}");
                }

                //EMV TAGs
                if (cmd is CommandEMV)
                {
                    CommandEMV c = (CommandEMV)cmd;
                    if (c.EMVTagList != null)
                    {
                        foreach (EMVTag et in c.EMVTagList)
                        {
                            // Tag values are masked when the TagId matches one of the listed IDs
                            // exactly (case-sensitive) and IsVS is false.
                            bool mask = !Ingenico.IsVS && (et.TagId.Equals("57") || et.TagId.Equals("5A") || et.TagId.Equals("99") || et.TagId.Equals("FF1D") || et.TagId.Equals("FF1F") || et.TagId.Equals("FF21"));
                            msg.Append($"  {et.TagId}={(mask ? new string('*', et.ValueAsHex.Length) : et.ValueAsHex)}");
                            // The ASCII form is added in brackets only for unmasked tags, so
                            // masked values do not reappear in readable form.
                            if (et.ValueFormatIsASCII && !mask)
                            {
                                msg.Append($" [{et.Value}]");
                            }
                        }
                    }
                }

                InvokeLogCallback(msg.ToString());
            }
            catch (Exception ex)
            {
                // The fallback report is guarded too, so Log never throws back into the queue
                // threads.
                try
                {
                    InvokeLogCallback($"Log Exception: {ex}");
                }
                catch { /* Ignore */ }
            }
        }

        /// <summary>
        /// Swallows exceptions from the client's log callback so logging failures cannot stop
        /// either worker thread.
        /// </summary>
        private void InvokeLogCallback(string msg)
        {
            if (_clientLogCallback != null)
            {
                try
                {
                    _clientLogCallback(msg);
                }
                catch { /* Ignore */ }
            }
        }

        /// <summary>
        /// Called by the SDK through pinpadHandler; builds a command type from the message ID,
        /// reads its response data and passes it to the response thread.
        /// </summary>
        private void DeviceCallback(MESSAGE_ID msgID)
        {
            // Uses the lock that Execute holds, so these reads wait until a running Execute has
            // finished its whole sequence.
            lock(_criticalSection)
            {
                Command cmd = null;
                switch (msgID)
                {
                    case MESSAGE_ID.MSGID_OFFLINE:
                        // The offline notice is created with its direction set to FromDevice, so
                        // it logs with the device-result mark and shows its response parameters.
                        cmd = new Offline(CommandDirection.FromDevice);
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_CARD_STATUS:
                        cmd = new CardStatus();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_HARD_RESET:
                        cmd = new HardReset();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_SIGNATURE_CAPTURE:
                        cmd = new SignatureRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_REQUEST_USER_INPUT:
                        cmd = new NumericInputRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.M27_ALPHA_INPUT_REQUEST:
                        cmd = new AlphaInputRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.M25_TERMS_AND_CONDITIONS_REQUEST:
                        cmd = new TermsAndConditionsRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_MSR_READ:
                        cmd = new CardReadRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_INPUT_FORM:
                        cmd = new FormEntryRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_PINCAPTURE:
                        cmd = new PINEntry();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_EMV_STATUS:
                        cmd = new EMVStatus();
                        GetCommandResponse(cmd);
                        break;
                    // EMV messages read their tag data after the plain parameters, while the lock
                    // is still held.
                    case MESSAGE_ID.MSGID_EMV_TRACK2:
                        cmd = new EMVTrack2EquivalentData();
                        GetCommandResponse(cmd);
                        GetCommandTags(cmd as CommandEMV);
                        break;
                    case MESSAGE_ID.MSGID_EMV_REQUEST_APPROVAL:
                        cmd = new EMVAuthorizationRequest();
                        GetCommandResponse(cmd);
                        GetCommandTags(cmd as CommandEMV);
                        break;
                    case MESSAGE_ID.MSGID_EMV_APPLICATION_CONFIRMED:
                        cmd = new EMVAuthorizationConfirmationResponse();
                        GetCommandResponse(cmd);
                        GetCommandTags(cmd as CommandEMV);
                        break;
                    case MESSAGE_ID.MSGID_EMV_TERMINAL_VERIFICATION_RESULTS:
                        cmd = new EMVTerminalCapabilities();
                        GetCommandResponse(cmd);
                        GetCommandTags(cmd as CommandEMV);
                        break;
                    case MESSAGE_ID.MSGID_POSITIVE_ID_AUTHORIZE_REQUEST:
                        cmd = new AuthorizationRequest();
                        GetCommandResponse(cmd);
                        break;
                    case MESSAGE_ID.MSGID_FILE_WRITE:
                        cmd = new FileWrite();
                        GetCommandResponse(cmd);
                        break;
                }

                // For an unrecognised ID, cmd stays null; it is still enqueued below, and the
                // response thread reports it as a null command.
                WriteLog($"RaldaRio.DeviceCallback: msgID: '{msgID}'; Command: '{(cmd == null ? "ERROR. UNKNOWN RESPONSE MESSAGE ID!" : cmd.Name ?? "[null]")}'");
                //This gets around a Dll limitation, messages should be sent sequentially
                EnqueueResponse(cmd);
            }
        }

    }
}
