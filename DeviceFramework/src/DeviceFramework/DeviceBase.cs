/*
 * Runs device commands one at a time over a connection and waits until each one ends. Construction
 * wires the connection's events, builds a parser, protocol and command queue when none are passed,
 * and forwards unsolicited messages from the queue. ProcessCommandAsync creates a command from the
 * parser, reconnects if the link is down, hands the command to the queue, then waits on a one-slot
 * semaphore. That semaphore is released by command finalization, the timeout callback, a
 * connection error or a disconnect, and the error flags those handlers set decide the final status
 * and whether one reconnect-and-retry is made. Derived classes supply the abstract device API.
 */
namespace DeviceFramework
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using BinaryParser;
    using CommandProcessing;
    using CommonTypes;
    using Communications;
    using Logging;
    using NorlaZa;

    /// <summary>
    /// Disposal detaches the connection and queue handlers and disposes the timer, queue and
    /// protocol; the connection object itself is left open and is not disposed here.
    /// </summary>
    public abstract class DeviceBase : IDeviceApi, IDisposable
    {
        /// <summary>
        /// Never null after construction, because Initialize falls back to Loggers.Void when no
        /// logger is passed.
        /// </summary>
        protected ILogger Log { get; set; }

        // Device configuration
        protected Configuration Config { get; set; }

        /// <summary>
        /// Device communication module
        /// </summary>
        protected IDeviceComm Comm { get; set; }

        /// <summary>
        /// Device protocol module
        /// </summary>
        protected ICommandProtocol CommandProtocol { get; set; }

        /// <summary>
        /// Device binary parser
        /// </summary>
        protected IDeviceProtocolParser BinaryParser { get; set; }

        /// <summary>
        /// Queue to manage device commands
        /// </summary>
        protected ICommandQueue CmdQueue { get; set; }

        /// <summary>
        /// Command wait for device response timeout
        /// </summary>
        private EventTimer CommandTimeout { get; set; } = null;

        /// <summary>
        /// Raised with the queue's own sender and arguments, passed through unchanged by
        /// OnUnsolicitedMessage; derived classes subscribe to it.
        /// </summary>
        protected event ResponseMessageHandler UnsolicitedMessage;

        /// <summary>
        /// Holds at most one signal. A count of 1 means a command end was signalled and nobody has
        /// consumed it yet; ProcessCommandAsync consumes such a leftover signal before queueing, so
        /// it cannot end the next wait early.
        /// </summary>
        private SemaphoreSlim CommandFinalizedEvent { get; set; } = null;

        /// <summary>
        /// Set only by OnCommandTimeout while a wait may be pending. It is cleared before each
        /// attempt, on reconnect status, and after it has been turned into a NoResponse result.
        /// </summary>
        protected bool IsTimeout { get; set; }

        /// <summary>
        /// Set by the connection-error and disconnect handlers and cleared only when the connection
        /// reports connected. While it is set, ProcessCommandAsync reconnects before sending and
        /// finalizes the command as ConnectionLost.
        /// </summary>
        protected bool IsConnectionError { get; set; }

        /// <summary>
        /// Last connection error text. It is used as the ConnectionLost message and is cleared
        /// together with the flags when the connection reports connected.
        /// </summary>
        protected string ErrorMessage { get; set; }

        /// <summary>
        /// Raised synchronously by OnStatusUpdate for every status change, not only text shown on
        /// screen.
        /// </summary>
        public event MessageEventHandler StatusUpdate;
        /// <summary>
        /// Raised by OnUserConfirm on a thread-pool task; subscribers get the callback they must
        /// call with the user's choice.
        /// </summary>
        public event UserConfirmEventHandler UserConfirm;
        /// <summary>
        /// Raised by OnUserSignature on a thread-pool task, in the same way as UserConfirm.
        /// </summary>
        public event UserSignatureEventHandler UserSignature;

        /// <summary>
        /// Any of the parser, protocol or queue arguments may be null, and Initialize then builds a
        /// default for it.
        /// </summary>
        protected DeviceBase(IDeviceComm comm, Configuration config, List<BinaryParser.MessageTemplate> messageTemplates,
            IDeviceProtocolParser deviceProtocolParser, ICommandProtocol commandProtocol, ICommandQueue commandQueue, ILogger log)
        {
            // Config must be assigned before Initialize runs, because Initialize reads Config.Ini
            // when it builds the default protocol.
            this.Config = config;
            this.Initialize(comm, messageTemplates, deviceProtocolParser, commandProtocol, commandQueue, log);
        }

        /// <summary>
        /// Initialization tasks shared by multiple constructors
        /// </summary>
        private void Initialize(IDeviceComm comm, List<MessageTemplate> messageTemplates, IDeviceProtocolParser deviceProtocolParser, ICommandProtocol commandProtocol, ICommandQueue commandQueue, ILogger log)
        {
            this.Log = log ?? Loggers.Void;
            // Starts at 0 so the first wait blocks until some handler releases it. The maximum of
            // 1 makes a second release throw SemaphoreFullException, which
            // ReleaseCommandFinalizedEvent absorbs.
            this.CommandFinalizedEvent = new SemaphoreSlim(0, 1);

            // The timer calls OnCommandTimeout when it fires; OnDataReceivedProgress calls Start
            // again only while it is running, and OnCommandFinalized stops it.
            this.CommandTimeout = new EventTimer(1000, this.OnCommandTimeout);

            this.Comm = comm;
            // These three subscriptions are undone in Dispose(bool) using the same method
            // references.
            this.Comm.ConnectionError += this.OnConnectionError;
            this.Comm.DataReceivedProgress += this.OnDataReceivedProgress;
            this.Comm.ConnectionStatusChanged += this.OnConnectionStatusChanged;

            // The default protocol needs the buffered interface, and any connection without it is
            // rejected here, even when a protocol object is supplied.
            if (!(this.Comm is IBufferedComm bufferedComm))
            {
                throw new ArgumentException("Invalid comm object, it doesn't implement IBufferedComm");
            }

            // When no parser is supplied, one is built from the message templates. The parser
            // creates every command in ProcessCommandAsync.
            this.BinaryParser = deviceProtocolParser ?? new BinaryProtocolParser(new ParserTemplateBuilder(messageTemplates), log);

            // CommandProtocol depends on Comm in almost all scenarios so initialize here
            this.CommandProtocol = commandProtocol ?? new BisyncProtocol(bufferedComm, new BisyncConfig(this.Comm.ConnectionType, this.Config.Ini), log);

            // Command Queue depends on Protocol & Binary Parser
            this.CmdQueue = commandQueue ?? new CommandQueue(this.CommandProtocol, this.BinaryParser, log);
            // Unsolicited messages from the queue are re-raised through this class's own
            // UnsolicitedMessage event.
            this.CmdQueue.UnsolicitedMessage += this.OnUnsolicitedMessage;
        }

        private void OnUnsolicitedMessage(object sender, ResponseMessageEventArgs eventArgs)
        {
            this.UnsolicitedMessage?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// The finalizer runs the same cleanup as Dispose(), but passes false so that
        /// GC.SuppressFinalize is skipped.
        /// </summary>
        ~DeviceBase()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Releases all resource used by the DeviceBase instance
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Each step null-checks its target. The timer, a disposable queue and a disposable
        /// protocol are cleared after use, and removing handlers that are already removed does
        /// nothing, so a second call has no further effect on them.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (this.Comm != null)
            {
                this.Comm.ConnectionError -= this.OnConnectionError;
                this.Comm.DataReceivedProgress -= this.OnDataReceivedProgress;
                this.Comm.ConnectionStatusChanged -= this.OnConnectionStatusChanged;
            }

            // The queue is read once into a local, so the unsubscribe uses the same instance that
            // was checked.
            var cmdQueue = this.CmdQueue;
            if (cmdQueue != null)
            {
                cmdQueue.UnsolicitedMessage -= this.OnUnsolicitedMessage;
            }

            // Clearing the reference makes OnDataReceivedProgress and OnCommandFinalized skip the
            // timer if they run after disposal.
            var cmdTimeout = this.CommandTimeout;
            if (cmdTimeout != null)
            {
                cmdTimeout.Dispose();
                this.CommandTimeout = null;
            }

            // Errors from disposing the queue are swallowed so the protocol is still disposed, and
            // the reference is cleared either way.
            if (this.CmdQueue is IDisposable d)
            {
                try
                {
                    d.Dispose();
                }
                catch
                {
                }
                finally
                {
                    this.CmdQueue = null;
                }
            }

            // Errors from disposing the protocol are swallowed in the same way, and the reference
            // is cleared either way.
            if (this.CommandProtocol is IDisposable d1)
            {
                try
                {
                    d1.Dispose();
                }
                catch
                {
                }
                finally
                {
                    this.CommandProtocol = null;
                }
            }

            // Finalization is suppressed only on the Dispose() path, because the finalizer path is
            // already being finalized.
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        #region Comm Event Handlers

        /// <summary>
        /// A connect clears all error state. The first disconnect records an error, using
        /// "Disconnected" when the event carries no text, and wakes any waiting command so it can
        /// finish as ConnectionLost.
        /// </summary>
        private void OnConnectionStatusChanged(object sender, ConnectionStatusEventArgs ea)
        {
            try
            {
                if (ea.IsConnected)
                {
                    // clear last status
                    this.IsConnectionError = false;
                    this.IsTimeout = false;
                    this.ErrorMessage = null;
                    return;
                }

                // Further disconnects while the flag is already set keep the first message and do
                // not release the semaphore again.
                if (this.IsConnectionError)
                {
                    return;
                }

                this.IsConnectionError = true;
                this.ErrorMessage = !String.IsNullOrEmpty(ea.ErrorMessage) ? ea.ErrorMessage : "Disconnected";

                var commandFinalizedEvent = this.CommandFinalizedEvent;
                if (commandFinalizedEvent != null)
                {
                    // release blocked wait if any
                    if (commandFinalizedEvent.CurrentCount == 0)
                    {
                        // A release with no command waiting leaves the count at 1, and the next
                        // ProcessCommandAsync consumes it before queueing.
                        ReleaseCommandFinalizedEvent(commandFinalizedEvent);
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Unlike the disconnect handler, this overwrites ErrorMessage on every error, even when
        /// IsConnectionError is already set.
        /// </summary>
        private void OnConnectionError(object sender, ConnectionErrorEventArgs ea)
        {
            try
            {
                this.Log.Write($"OnConnectionError: Error '{ea.Error.ToString()}' detected. {ea.ErrorMessage}", LogLevel.Error);

                // connection error detected
                this.IsConnectionError = true;
                this.ErrorMessage = ea.ErrorMessage;

                var commandFinalizedEvent = this.CommandFinalizedEvent;
                if (commandFinalizedEvent != null)
                {
                    // release blocked wait if any
                    if (commandFinalizedEvent.CurrentCount == 0)
                    {
                        // Waking the wait lets ProcessCommandAsync see IsConnectionError and
                        // finalize the command as ConnectionLost with this message.
                        ReleaseCommandFinalizedEvent(commandFinalizedEvent);
                    }
                }
            }
            finally
            {
            }
        }

        // Two handlers can both see a count of 0 and release; the later one finds the
        // semaphore already signalled.
        private static void ReleaseCommandFinalizedEvent(SemaphoreSlim commandFinalizedEvent)
        {
            try
            {
                commandFinalizedEvent.Release();
            }
            catch (SemaphoreFullException)
            {
                // Another releaser signalled first.
            }
        }

        /// <summary>
        /// IsTimeout is set only when the count is 0, meaning no end has been signalled yet.
        /// Example: if the command finalized first, the count is 1, the tick is ignored and the
        /// command keeps its own result.
        /// </summary>
        private void OnCommandTimeout(DateTime obj)
        {
            try
            {
                var commandFinalizedEvent = this.CommandFinalizedEvent;
                if (commandFinalizedEvent != null)
                {
                    if (commandFinalizedEvent.CurrentCount == 0)
                    {
                        this.IsTimeout = true;
                        ReleaseCommandFinalizedEvent(commandFinalizedEvent);
                    }
                }
            }
            finally
            {
            }
        }

        // Update command timeout for fragmented data chunk
        private void OnDataReceivedProgress(object sender, DataReceivedProgressEventArgs e)
        {
            // Incoming data never starts a stopped timer; it only calls Start again on one that is
            // already running.
            if (this.CommandTimeout == null || !this.CommandTimeout.IsStarted)
            {
                return;
            }

            this.CommandTimeout.Start();
        }

        #endregion Comm Event Handlers

        // Virtual API implementation shared by Base class and derived classes

        public virtual Task<ResultType> CancelBeginAsync(Locale locale)
        {
            return CmdQueue.CancelBeginAsync();
        }

        public virtual Task CancelEndAsync(ResultType cancelBeginResult, Locale locale)
        {
            // CommandQueue -> CancelEnd
            return CmdQueue.CancelEndAsync(locale);
        }

        /// <summary>
        /// Private method to process commands
        /// </summary>
        /// <param name="commandName">Command to execute</param>
        /// <param name="responseEventHandler">Event handler for command response</param>
        /// <param name="isResponseOptional">true if response is optional</param>
        /// <param name="responseTimeout">Command response timeout</param>
        /// <param name="cancellationSequence">Optional cancellation sequence to cancel long running commands</param>
        /// <param name="cancellationToken">Optional cancellation token to cancel long running commands</param>
        /// <param name="parameters">Optional parameters for the command being executed</param>
        /// <returns>Command result</returns>
        protected async Task<ICommand> ProcessCommandAsync(string caller, string commandName, EventHandler responseEventHandler,
            bool isResponseOptional, int responseTimeout, IEnumerable<ICommand> cancellationSequence, CancellationToken cancellationToken, params Parameter[] parameters)
        {
            // Declared outside the try block so the cancellation handler can finalize and return
            // whichever attempt's command was current.
            ICommand command = null;

            try
            {
                var isReplaceCommand = false;   // Set to true if the command needs a higher queue priority, like on a reconnect
                // Set by either reconnect path. Once true, the loop breaks after the next
                // finalization, so a call makes at most one reconnect and one retry. Example: a
                // failed send, then a reconnect and retry, then a second failure ends the loop.
                var isReconnectAttempted = false;

                while (true) // after a reconnect, command is retried 1 time only
                {
                    // Each pass builds a fresh command, so a retry never reuses the already
                    // finalized command from the previous pass.
                    command = this.BinaryParser.CreateCommand(commandName, new CommandParams(parameters), isResponseOptional, responseTimeout, cancellationSequence);

                    // Reconnects before sending when the link is down or an error was recorded,
                    // waiting the configured delay first.
                    if (!this.Comm.IsConnected || this.IsConnectionError)
                    {
                        // Wait a little to allow the reader to establish a
                        // connection before attempting a command
                        await this.DelayBeforeReconnectAsync(cancellationToken, caller).ConfigureAwait(false);

                        var reconnected = await this.ReconnectAsync(caller).ConfigureAwait(false);

                        isReconnectAttempted = true;

                        // A failed reconnect finalizes the command as ConnectionLost, using the
                        // last handler message or the locale's default text.
                        if (!reconnected)
                        {
                            command.SetFinalized(CommandStatusType.ConnectionLost, this.ErrorMessage ?? Locale.Default().PosDeviceConnectionLost);
                            return command;
                        }
                    }

                    // Connection could be lost during the reconnect or not connected before
                    if (!this.Comm.IsConnected || this.IsConnectionError)
                    {
                        // Catches a connection lost during the reconnect, or an error raised right
                        // after connecting.
                        command.SetFinalized(CommandStatusType.ConnectionLost, Locale.Default().PosDeviceConnectionLost);
                        return command;
                    }

                    // If subscribed to be notified of the command's response...
                    if (responseEventHandler != null)
                    {
                        // This handler came from ProcessCommand level before executing command
                        command.ResponseReceived += responseEventHandler;
                    }
                    else if (!command.IsCommandWithResponse)
                    {
                        // Captures this pass's command for the lambda, since the outer variable
                        // changes on a retry.
                        var commandClosure = command;

                        // If the command doesn't have a response pattern define and it
                        // is not a NOP then consider the command done once it is sent to the device.
                        command.DeviceReceivedCommand += (s, args) => { commandClosure.SetFinalized(CommandStatusType.Completed); };
                    }

                    // Nullable so the finally block disposes a registration only when one was
                    // actually made.
                    CancellationTokenRegistration? cancellationTokenRegistration = null;

                    try
                    {
                        var commandFinalizedEvent = this.CommandFinalizedEvent;
                        // A count of 1 here means an earlier release happened with no waiter, for
                        // example a disconnect between commands. Without consuming it, the wait
                        // after queueing would return at once, before this command ends.
                        if (commandFinalizedEvent.CurrentCount != 0)
                        {
                            // Make sure no previous command is blocking
                            await commandFinalizedEvent.WaitAsync(cancellationToken).ConfigureAwait(false);
                        }

                        // CommandFinalizedEvent itself is a way used to catch unexpected Command Timeout or Connection Problem
                        command.Finalized += this.OnCommandFinalized;

                        // Cleared before queueing, so a timeout from an earlier command cannot
                        // mark this attempt.
                        this.IsTimeout = false;

                        // CancellationToken.None can never be cancelled, so no registration is
                        // made for it.
                        if (cancellationToken != CancellationToken.None)
                        {
                            // Cancel cancellation registration:
                            //   1- When command is finalized.
                            //   2- When overall timeout is reached.
                            var commandClosure = command;

                            Action doAction = () => this.CancelCommand(commandClosure, "DeviceBase.ProcessCommand: " + caller + ": command.SetFinalized. Cancelled. Cancellation token triggered.");

                            // An already cancelled token finalizes the command as Cancelled and
                            // returns without queueing it.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                doAction();
                                return command;
                            }

                            try
                            {
                                // Register throws ObjectDisposedException when the token's source
                                // was already disposed; that case is treated as a cancellation.
                                cancellationTokenRegistration = cancellationToken.Register(doAction);
                            }
                            catch (ObjectDisposedException)
                            {
                                doAction();
                                return command;
                            }
                        }

                        // On a retry, isReplaceCommand is true, so the queue is told the command
                        // needs higher priority.
                        await this.CmdQueue.ProcessCommandAsync(command, isReplaceCommand).ConfigureAwait(false);

                        // Wait ends by: Finalized, CommandTimeout, connection lost or cancellation token.
                        await this.CommandFinalizedEvent.WaitAsync(cancellationToken).ConfigureAwait(false);
                    }
                    finally
                    {
                        // Disposing the registration stops a later cancellation from finalizing
                        // this command once the method has moved on.
                        if (cancellationTokenRegistration != null)
                        {
                            cancellationTokenRegistration.Value.Dispose();
                        }

                        // Unsubscribing keeps a late finalization of this command from releasing
                        // the semaphore while the next command waits.
                        command.Finalized -= this.OnCommandFinalized;
                    }

                    // Command is Finalized

                    if (this.Config == null || !this.Config.CommConfig.IsAutomaticReconnect || isReconnectAttempted)
                    {
                        // No need to do reconnects/retries
                        break;
                    }

                    // Any connection lost error, or no response error or connection error or timeout error, will force a reconnect and retry of the command once.
                    if ((command.Result.Code != CommandStatusType.ConnectionLost) &&
                        (command.Result.Code != CommandStatusType.NoResponse) &&
                        !this.IsConnectionError && !this.IsTimeout)
                    {
                        // Command is successful
                        break;
                    }

                    // Marks this pass as the last one, so the loop exits after the retry whatever
                    // its result.
                    isReconnectAttempted = true;

                    // The delay swallows cancellation. If the token fires here, the reconnect
                    // still runs and the next wait then throws OperationCanceledException.
                    await this.DelayBeforeReconnectAsync(cancellationToken, caller).ConfigureAwait(false);

                    // When the reconnect fails, the command keeps its failed result and the flags
                    // below set the final status.
                    if (!await this.ReconnectAsync(caller).ConfigureAwait(false))
                    {
                        // Reconnect unsuccessful, command has failed
                        break;
                    }

                    // Need to reset command and queue the retry with a higher priority, likely present
                    isReplaceCommand = true;
                }

                // Flags override the command's own result, and a connection error takes precedence
                // over a timeout. Example: a timeout followed by a disconnect yields
                // ConnectionLost, not NoResponse.
                if (this.IsConnectionError)
                {
                    command.SetFinalized(CommandStatusType.ConnectionLost, this.ErrorMessage);
                }
                else if (this.IsTimeout)
                {
                    // The flag is cleared once it has been turned into a NoResponse result.
                    this.IsTimeout = false;
                    command.SetFinalized(CommandStatusType.NoResponse, "Command timed out");
                }
            }
            catch (OperationCanceledException)
            {
                // If CommandFinalizationEvent.WaitAsync is cancelled
                if (command != null && !command.IsFinalized)
                {
                    // A command that already finalized keeps its status. Otherwise it is marked
                    // Cancelled and returned to the caller rather than throwing.
                    command.SetFinalized(CommandStatusType.Cancelled, "Cancelled");
                }

                return command;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
            }

            return command;
        }

        private async Task DelayBeforeReconnectAsync(CancellationToken cancellationToken, string caller)
        {
            // No config or a delay of 0 skips waiting entirely.
            if (this.Config == null || this.Config.CommConfig.ReconnectDelay == 0)
            {
                return;
            }

            // ReconnectDelay is passed straight to Task.Delay, which takes milliseconds.
            var delayMs = this.Config.CommConfig.ReconnectDelay;

            try
            {
                // Cancellation or any other error ends the wait early without propagating, so the
                // reconnect still runs.
                using (var delayTask = Task.Delay(delayMs, cancellationToken))
                {
                    await delayTask.ConfigureAwait(false); // Wait some millisenconds before attempt to reconnect
                }
            }
            catch
            {
                // Ignore any errors or cancellations
            }
        }

        // Helper method to cancel command
        private void CancelCommand(ICommand command, string message)
        {
            // The status text is fixed; callers always see "Command cancelled".
            command.SetFinalized(CommandStatusType.Cancelled, "Command cancelled");
        }

        // Disconnect and make a brand-new connection
        private async Task<bool> ReconnectAsync(string caller)
        {
            try
            {
                if (this.CommandProtocol != null)
                {
                    // Protocol state is reset before the link is dropped and reopened.
                    this.CommandProtocol.Reset();
                }

                // Uses CancellationToken.None, so the caller's token cannot interrupt a disconnect
                // or connect that is already under way.
                await this.Comm.DisconnectAsync(CancellationToken.None).ConfigureAwait(false);
                var connectResult = await this.Comm.ConnectAsync(CancellationToken.None).ConfigureAwait(false);

                // Success also needs IsConnectionError to be clear. The connect status handler
                // clears it, but an error event that arrives after connecting makes the reconnect
                // count as failed.
                if (connectResult.IsSuccess && !this.IsConnectionError)
                {
                    return true;
                }

                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        //  Finalized Event Handler, unblocks the ProcessCommand waiting for command completion.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="ea">Event Args</param>
        private void OnCommandFinalized(object sender, EventArgs ea)
        {
            try
            {
                // Stop the command timeout
                if (this.CommandTimeout != null)
                {
                    // Stopping the timer first means it cannot fire for a command that has already
                    // ended.
                    this.CommandTimeout.Stop(true);
                }

                var commandFinalizedEvent = this.CommandFinalizedEvent;
                if (commandFinalizedEvent != null)
                {
                    // Releases only when unsignalled; a timeout or connection event may already
                    // have released for this command.
                    if (commandFinalizedEvent.CurrentCount == 0)
                    {
                        ReleaseCommandFinalizedEvent(commandFinalizedEvent);
                    }
                }
            }
            finally
            {
            }
        }

        // Invoke event to notify of all status updates (not only text display, i.e. led update)
        protected virtual void OnStatusUpdate(string message)
        {
            // Invoked synchronously on the caller's thread; does nothing when there are no
            // subscribers.
            this.StatusUpdate?.Invoke(this, new MessageEventArgs(message));
        }

        // Invoke event to notify a user confirmation event callback must be called asap
        protected virtual async Task OnUserConfirm(string title, string prompt, string acceptButtonName,
            string rejectButtonName, Func<ConfirmStatus, Task> onUserAction)
        {
            // The handler is copied once, so an unsubscribe between the null check and the call
            // cannot leave a null delegate.
            var handler = this.UserConfirm;

            if (handler != null)
            {
                // Subscribers run on a thread-pool task, and the returned task completes when they
                // return, not when onUserAction is called.
                await Task.Run(() => handler(this,
                        new UserConfirmEventArgs(title, prompt, acceptButtonName, rejectButtonName, onUserAction)));
            }
        }

        /// <summary>
        /// Invoke event to notify a user signature event
        /// </summary>
        /// <param name="title"></param>
        /// <param name="prompt"></param>
        /// <param name="submitButtonName"></param>
        /// <param name="onUserAction">callback must be called asap</param>
        /// <returns></returns>
        protected virtual async Task OnUserSignature(string title, string prompt, string submitButtonName,
            bool isSignatureRequired, Func<IResult, Task> onUserAction)
        {
            // The handler is copied once, for the same reason as in OnUserConfirm.
            var handler = this.UserSignature;

            if (handler != null)
            {
                // Subscribers run on a thread-pool task; whether a signature is required is passed
                // through in the event arguments.
                await Task.Run(() => handler(this,
                        new UserSignatureEventArgs(title, prompt, submitButtonName, isSignatureRequired, onUserAction)));
            }
        }

        //Device API Implementation

        public abstract CancellationTokenSource FormEntryResponseWaitCancel { get; protected set; }

        /// <summary>
        /// The members from here on are the device API. The base class gives no default for any of
        /// them, so each derived device implements them.
        /// </summary>
        public abstract Task<ResultType> RebootAsync();

        public abstract Task<ResultType> RestartAsync();

        public abstract Task<PassthroughResponse> PassthroughAsync(byte[] commandData, bool waitForResponse, bool isResponseOptional, int optionalResponseDelay);

        public abstract Task<ResultType> UploadFileAsync(string fileName, byte[] fileContent = null, object parameters = null, Func<int, int, Task> progressCallback = null);

        public abstract Task<ResultType> SoundToneAsync(ToneType tone, int interval = 0, int repetitions = 1);

        public abstract Task<InitDeviceResponse> InitDeviceAsync(CancellationToken ctx);

        public abstract Task<ResultType> OnTransactionEventAsync(TransactionStep step, HalInterface.TransactionData txnData = null, HalInterface.CardData cardData = null);

        public abstract Task<ResultType> OnTransactionResultAsync(TransactionStep step, ResultType txnResult, string deviceMessage, HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);

        public abstract Task<ResultType> OnUpdatedTotalAsync(TransactionStep step, HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);

        public abstract Task<CardEntryResult> ReadCardAsync(HalInterface.TransactionData txnData, FallbackType fallback, string posCardEntryMessage);

        public abstract Task<KeyedData> ReadKeyedCardAsync(HalInterface.TransactionData txnData);

        public abstract Task<EncryptedData> GetEncryptedDataAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData);

        public abstract Task<EncryptedPinData> EnterPinAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, int attemptNumber, bool pinBypassAllowed, string pinPrompt, string processingMessage, IReadOnlyCollection<Parameter> hostTags = null);

        public abstract Task<TagsResponse> GetTagsAsync(IEnumerable<int> tagsToGet, Locale locale);

        public abstract Task<TransactionInitiationResponse> TransactionInitiationAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, IEnumerable<int> emvTags = null);

        public abstract Task<TransactionCompletionResponse> TransactionCompletionAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, TransactionResult transactionResult, decimal approvedAmount, IReadOnlyCollection<Parameter> hostTags);

        public abstract Task<CardTypeResponse> GetCardTypeAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData);

        public abstract Task<AmountResponse> GetTipAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);

        public abstract Task<AmountResponse> GetCashbackAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);

        public abstract Task<EntryResponse> GetSignatureAsync(HalInterface.TransactionData txnData, CancellationToken ctx = default(CancellationToken));

        public abstract Task<EntryResponse> GetZipAsync(HalInterface.TransactionData txnData);

        public abstract Task<EntryResponse> GetAddressAsync(HalInterface.TransactionData txnData);

        public abstract Task<ResultType> RemoveCardAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData);

        public abstract Task<ResultType> ProcessTransactionResultAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, TransactionResult txnResult, string deviceMessage, bool emvFlowBypassedToCapturePin = false, DeviceTransactionReply serverResponse = null, IReadOnlyCollection<Parameter> hostTags = null);

        // Receipt

        public abstract Task<ResultType> PrintReceiptAsync(string receiptXml, bool printDouble, Locale locale);

        // Form

        public abstract Task<FormEventData> DisplayFormAsync(string formName, FormResponseType responseType, params FormProperty[] properties);

        public abstract Task<ResponseSession> CreateFormSessionAsync(Func<IResponse<DeviceFormReplyBase>, Task> deviceFormReplyCallback);

        public abstract Task<EntryResponse> FormUpdatePropertiesCaptureSignatureAsync(string formName, params FormProperty[] properties);

        public abstract Task<EntryResponse> UpdateFormPropertiesAsync(params FormProperty[] properties);

        public abstract Task<EntryResponse> AddFormListItemsAsync(bool isClearList, params FormListItem[] listItems);

        public abstract Task<ResultType> ClearScreenAsync();

        public abstract Task<ResultType> DevicePollingAsync();

        public abstract Task<ResultType> DownloadBytesAsync(string fileName, byte[] fileData, int attempts, CancellationToken ctx);
    }
}
