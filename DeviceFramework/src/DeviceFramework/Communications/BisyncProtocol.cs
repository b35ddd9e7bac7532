#define TRACE_BISYNC
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using TaldeTo;
using DataReceivedEventArgs = DeviceFramework.CommonTypes.DataReceivedEventArgs;

namespace DeviceFramework.Communications
{
    /// <summary>
    /// Encapsulates a BISYNC communication.
    /// </summary>
    public class BisyncProtocol : ICommandProtocol, IDisposable
    {
        #region Private properties

        /// <summary>
        /// Backing field for ProcessedMessageIsFinal. Read and write it only through the locked
        /// property, because the evaluation handler sets it and the command processor task reads
        /// it.
        /// </summary>
        private bool _processedMessageIsFinal;

        private ILogger Log                                  { get; set; }
        private IBufferedComm Comm                           { get; set; }
        private bool IsConnectionError                       { get; set; }
        private string ConnectionErrorMessage                { get; set; }

        private Stopwatch TimeSinceDataReceived              { get; set; }

        /// <summary>
        /// Commands from SendCommand wait here until the command processor task takes them. Adds go
        /// under _currentCommandQueueAddLock so that ReinsertCommandToQueue can rebuild the order
        /// without other adds slipping in between.
        /// </summary>
        private BlockingCollection<ICommand> CurrentCommandQueue      { get; set; }
        /// <summary>
        /// Unpacked messages, plus synthetic failure or limit-exceeded entries, that the command
        /// processor consumes. Control bytes (ACK/NAK) and responses share this one queue.
        /// </summary>
        private BlockingCollection<MessageData> DeviceResponseBlockingQueue     { get; set; }
        /// <summary>
        /// Raw split messages from OnDataReceived. Only the device message processor task drains
        /// this queue, so ACK/NAK replies to the device go out in arrival order.
        /// </summary>
        private BlockingCollection<MessageData> DeviceRawMessagesBlockingQueue  { get; set; }

        private AutoResetEvent MessageAccepted               { get; set; }
        private AutoResetEvent MessageRejected               { get; set; }
        private AutoResetEvent MessageProcessed              { get; set; }

        private CancellationTokenSource CommandProcessorCts  { get; set; }
        private CancellationTokenSource DeviceMessageProcessorCts { get; set; }
        private Task CommandProcessorTask                    { get; set; }
        private Task DeviceMessageProcessorTask              { get; set; }

        private readonly object _connectionErrorLock;
        private readonly object _timeSinceDataReceivedLock;
        private readonly object _currentCommandQueueAddLock;

        private readonly object _processedMessageIsFinalLock;
        
        private bool ProcessedMessageIsFinal
        {
            get
            {
                lock (_processedMessageIsFinalLock)
                {
                    return _processedMessageIsFinal;
                }
            }
            set
            {
                lock (_processedMessageIsFinalLock)
                {
                    _processedMessageIsFinal = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BisyncProtocol" /> class.
        /// </summary>
        /// <param name="comm">An instance of a buffered communication channel.</param>
        /// <param name="config">The <see cref="BisyncProtocolConfig">BISYNC protocol configuration</see>.</param>
        /// <param name="loggerObj">The logger object.</param>
        public BisyncProtocol(IBufferedComm comm, IBisyncProtocolConfig config, ILogger loggerObj = null)
        {
            Log = loggerObj ?? Loggers.Void;

            Comm = comm;
            // This callback lets the comm layer treat a lone ACK/NAK frame as a complete reply
            // without waiting for more bytes.
            Comm.IsImmediateResponse = IsImmediateResponse;

            Config = config;

            TimeSinceDataReceived = new Stopwatch();

            _connectionErrorLock = new object();
            _timeSinceDataReceivedLock = new object();
            _currentCommandQueueAddLock = new object();
            _processedMessageIsFinalLock = new object();

            // Starts signalled so a caller can send its first command before the processor task
            // has run.
            ReadyForCommand = new ManualResetEvent(true);
            MessageAccepted = new AutoResetEvent(false);
            MessageRejected = new AutoResetEvent(false);
            MessageProcessed = new AutoResetEvent(false);
            CurrentCommandQueue = new BlockingCollection<ICommand>(new ConcurrentQueue<ICommand>());
            DeviceResponseBlockingQueue = new BlockingCollection<MessageData>(new ConcurrentQueue<MessageData>());
            DeviceRawMessagesBlockingQueue = new BlockingCollection<MessageData>(new ConcurrentQueue<MessageData>());

            // The tasks start before the comm events are wired, so queues and tasks already exist
            // when the first DataReceived arrives.
            InstantiateProcessingTasks();

            Comm.DataReceived += OnDataReceived;
            Comm.DataReceivedProgress += OnDataReceivedProgress;
            Comm.ConnectionStatusChanged += OnConnectionStatusChanged;
            Comm.ConnectionError += OnConnectionError;
        }

        private void OnDataReceivedProgress(object sender, DataReceivedProgressEventArgs args)
        {
            lock (_timeSinceDataReceivedLock)
            {
                // DelayAsync measures its delays from the last received byte, not from when a send
                // was requested.
                TimeSinceDataReceived.Restart();
            }
        }

        private void OnConnectionError(object sender, ConnectionErrorEventArgs evenArgs)
        {
            lock (_connectionErrorLock)
            {
                IsConnectionError = true;
                ConnectionErrorMessage = evenArgs.ErrorMessage;
            }
        }

        private void OnConnectionStatusChanged(object sender, ConnectionStatusEventArgs evenArgs)
        {
            lock (_connectionErrorLock)
            {
                if (evenArgs.IsConnected)
                {
                    IsConnectionError = false;
                    ConnectionErrorMessage = null;
                }
                else if (!IsConnectionError)
                {
                    IsConnectionError = true;
                    // Falls back to the localized connection-lost text when the event carries no
                    // message.
                    ConnectionErrorMessage = !string.IsNullOrEmpty(evenArgs.ErrorMessage) ? evenArgs.ErrorMessage : Locale.Default().PosDeviceConnectionLost;
                }
            }
        }

        private void InstantiateProcessingTasks()
        {
            CommandProcessorCts = new CancellationTokenSource();
            var commandProcessorCt = CommandProcessorCts.Token;
            // Each task gets its own token source so DisposeProcessingTasksAsync can cancel and
            // await them one at a time.
            CommandProcessorTask = Task.Run(() => CommandProcessorAsync(commandProcessorCt), commandProcessorCt);

            DeviceMessageProcessorCts = new CancellationTokenSource();
            var deviceMessageProcessorCt = DeviceMessageProcessorCts.Token;
            DeviceMessageProcessorTask = Task.Run(() => DeviceMessageProcessorAsync(deviceMessageProcessorCt), deviceMessageProcessorCt);
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribe first so no new data or status events reach the queues while they are
            // being disposed.
            Comm.DataReceived -= OnDataReceived;
            Comm.DataReceivedProgress -= OnDataReceivedProgress;
            Comm.ConnectionStatusChanged -= OnConnectionStatusChanged;
            Comm.ConnectionError -= OnConnectionError;

            // Task can throw exceptions, which always should be suppressed during dispose...
            try { AsyncTask.RunSync(DisposeProcessingTasksAsync); }
            catch { }

            try
            {
                DeviceRawMessagesBlockingQueue?.Dispose();
            }
            catch
            {
            }
            finally
            {
                DeviceRawMessagesBlockingQueue = null;
            }

            try
            {
                DeviceResponseBlockingQueue?.Dispose();
            }
            catch
            {
            }
            finally
            {
                DeviceResponseBlockingQueue = null;
            }

            try
            {
                CurrentCommandQueue?.Dispose();
            }
            catch
            {
            }
            finally
            {
                CurrentCommandQueue = null;
            }

            try
            {
                // Set before Dispose so any thread blocked on this event wakes up instead of
                // waiting on a disposed handle.
                MessageRejected?.Set();
            }
            catch
            {
            }


            try
            {
                MessageRejected?.Dispose();
            }
            catch
            {
            }
            finally
            {
                MessageRejected = null;
            }

            try
            {
                MessageAccepted?.Set();
            }
            catch
            {
            }

            try
            {
                MessageAccepted?.Dispose();
            }
            catch
            {
            }
            finally
            {
                MessageAccepted = null;
            }

            try
            {
                // Set before Dispose so a caller waiting to send is released.
                ReadyForCommand?.Set();
            }
            catch
            {
                
            }

            try
            {
                ReadyForCommand?.Dispose();
            }
            catch
            {
            }
            finally
            {
                ReadyForCommand = null;
            }
        }

        private async Task DisposeProcessingTasksAsync()
        { 
            try
            {
                var commandProcessorCts = CommandProcessorCts;
                if (commandProcessorCts != null)
                {
                    // Cancel, then await, then dispose. The command task must have finished before
                    // its token source is disposed.
                    commandProcessorCts.Cancel();

                    var commandProcessorTask = CommandProcessorTask;
                    if (commandProcessorTask != null)
                    {
                        try { await commandProcessorTask; }
                        catch { }

                        try { commandProcessorTask.Dispose(); }
                        catch { }

                        CommandProcessorTask = null;
                    }

                    commandProcessorCts.Dispose();
                    CommandProcessorCts = null;
                }
            }
            catch
            {
                throw;
            }

            // The device message processor is stopped second, after the command processor that
            // consumes its output.
            DeviceMessageProcessorCts.Cancel();

            try { await DeviceMessageProcessorTask; }
            catch { }

            try { DeviceMessageProcessorTask.Dispose(); }
            catch { }

            DeviceMessageProcessorTask = null;

            DeviceMessageProcessorCts.Dispose();
            DeviceMessageProcessorCts = null;
        }

        #region ICommandProtocol implementation

        /// <summary>
        /// Occurs when data should be evaluated to check that it is what was expected. If this event is not handled, then
        /// the evaluation will be skipped and the method OnResponseAccepted should be called after evaluating
        /// the response to indicate that it was not rejected by the device.
        /// </summary>
        public event EvaluateResponseEventHandler EvaluateResponse;

        /// <summary>
        /// Sends a command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void SendCommand(ICommand command)
        {
            try
            {
                lock (_currentCommandQueueAddLock)
                {
                    CurrentCommandQueue.Add(command);
                }
            }
            finally
            {
            }
        }

        #endregion

        #region Command/response processing

        /// <summary>
        /// Gets the <see cref="ManualResetEvent" /> that indicates when a new command can be sent.
        /// </summary>
        public ManualResetEvent ReadyForCommand { get; private set; }

        private async Task CommandProcessorAsync(CancellationToken taskCancellationToken)
        {
            try
            {
                do
                {
                    // Callers may only enqueue while the processor is idle, waiting for a command
                    // or an unsolicited response. It is reset as soon as work is picked up.
                    ReadyForCommand.Set();
                    var result = await WaitCommandOrResponseAsync(taskCancellationToken)
                                    .ConfigureAwait(false);
                    ReadyForCommand.Reset();

                    var responseData = result as MessageData;
                    if (responseData != null)
                    {
                        // Unsolicited responses that failed to unpack are dropped here. The
                        // message processor has already sent NAK or ACK for them.
                        if (responseData.UnpackResult == UnpackResult.Success)
                        {
                            OnEvaluateResponse(responseData.Data);
                        }
                    }
                    else
                    {
                        var command = result as ICommand;
                        if (command == null)
                        {
                            Log.Write("BisyncProtocol.CommandProcessor: Warning. The received event is not a command or response. Possible logic failure.", LogLevel.Warning);
                            continue;
                        }

                        var ackReceived = false;
                        // Retry sending up to NakReceivedCountToError times. Each pass that is not
                        // answered with ACK counts as one attempt. For example, with a limit of 3
                        // the frame is sent at most 3 times.
                        for (var attempt = 0; attempt < Config.NakReceivedCountToError; attempt++)
                        {
                            // CommandDelay is counted from the last received byte, so after a
                            // quiet line no wait happens.
                            await DelayAsync(Config.CommandDelay)
                                    .ConfigureAwait(false);

                            await Comm.SendAsync(PackMessage((byte[])command.CommandData))
                                    .ConfigureAwait(false);

                            lock (_connectionErrorLock)
                            {
                                // Stop retrying once the link reported an error. The finalization
                                // below then reports ConnectionLost instead of NoResponse.
                                if (IsConnectionError)
                                {
                                    break;
                                }
                            }

                            if (WaitForAckProcessUnsolicited(taskCancellationToken))
                            {
                                ackReceived = true;
                                break;
                            }

                            // The command may have been finalized from elsewhere, for example
                            // cancelled, while waiting for ACK, so no further resends are made.
                            if (command.IsFinalized)
                            {
                                break;
                            }
                        }

                        if (!ackReceived)
                        {
                            if (!command.IsFinalized)
                            {
                                // SetFinalized runs on a separate task so that handlers on the
                                // command's Finalized event cannot block this loop.
                                Task.Run(() =>
                                        {
                                            lock (_connectionErrorLock)
                                            {
                                                if (IsConnectionError)
                                                {
                                                    command.SetFinalized(CommandStatusType.ConnectionLost, Locale.Default().PosDeviceConnectionLost);
                                                    return;
                                                }
                                            }
                                            command.SetFinalized(CommandStatusType.NoResponse, "The device did not return a valid response");
                                        });
                            }
                            continue;
                        }

                        command.OnDeviceReceivedCommand();
                        // Commands without a response are done once the device has ACKed them.
                        if (!command.IsCommandWithResponse)
                        {
                            continue;
                        }

                        using (var cmdCts = new CancellationTokenSource())
                        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(taskCancellationToken, cmdCts.Token))
                        {
                            var linkedCtx = linkedCts.Token;

                            // When the command is finalized from outside, cancelling cmdCts wakes
                            // the blocking TryTake below through the linked token.
                            EventHandler onFinalized = (sender, args) =>
                                                        {
                                                            try 
                                                            { 
                                                                cmdCts.Cancel(); 
                                                            }
                                                            catch { }
                                                        };
                            try
                            {
                                command.Finalized += onFinalized;

                                ProcessedMessageIsFinal = false;

                                // A non-positive ResponseTimeout means wait without limit, ended
                                // only by finalization or task cancellation.
                                var timeout = command.ResponseTimeout > 0 ? command.ResponseTimeout : Timeout.Infinite;
                                do
                                {
                                    var nakCount = 0;
                                    bool responseReceived;
                                    while (true)
                                    {
                                        if (command.IsFinalized)
                                        {
                                            // This can occur when IsResponseOptional set to true and SetFinalized is implicitly called on command
                                            cmdCts.Cancel();
                                        }

                                        try
                                        {
                                            responseReceived = DeviceResponseBlockingQueue.TryTake(out responseData, timeout, linkedCtx);
                                        }
                                        catch (OperationCanceledException)
                                        {
                                            if (taskCancellationToken.IsCancellationRequested)
                                            {
                                                // Rethrow on application cancellation
                                                throw;
                                            }
                                            // Treat linked token cacellation as timeout (no response)
                                            responseReceived = false;
                                        }

                                        if (responseReceived || command.IsResponseOptional)
                                        {
                                            break;
                                        }

                                        // No response received within the timeout
                                        if (command.IsFinalized)
                                        {
                                            break;
                                        }

                                        // Each empty wait sends a NAK to ask the device to resend.
                                        // Once NakSentCountToError is reached, SendNakAsync sends
                                        // ACK instead and returns false.
                                        if (!await SendNakAsync(++nakCount, Config.NakSentCountToError).ConfigureAwait(false))
                                        {
                                            // NAK send limit exceeded
                                            break;
                                        }
                                    }

                                    // A missing reply or a reply that failed to unpack ends the
                                    // command. Optional responses count as completed, all others
                                    // as NoResponse.
                                    if (!responseReceived || responseData.UnpackResult != UnpackResult.Success)
                                    {
                                        if (command.IsFinalized)
                                        {
                                            break;
                                        }
                                        
                                        if (command.IsResponseOptional)
                                        {
                                            Task.Run(() => command.SetFinalized(CommandStatusType.Completed, null));
                                            break;
                                        }

                                        Task.Run(() => command.SetFinalized(CommandStatusType.NoResponse, "The device did not return a valid response"));
                                        break;
                                    }

                                    // Synthetic entry from DeviceMessageProcessorAsync meaning the
                                    // evaluation handler kept rejecting until the NAK limit was
                                    // hit.
                                    if (responseData.MessageType == MessageType.ResponseNakSentLimitExceeded)
                                    {
                                        if (command.IsFinalized)
                                        {
                                            break;
                                        }

                                        Task.Run(() => command.SetFinalized(CommandStatusType.InvalidResponse, "The device response is not valid"));
                                        break;
                                    }

                                    // A stray ACK/NAK between response packets is skipped and the
                                    // wait continues for the real response.
                                    if (responseData.MessageType == MessageType.Control)
                                    {
                                        if (command.IsFinalized)
                                        {
                                            break;
                                        }
                                        continue;
                                    }

                                    OnEvaluateResponse(responseData.Data);

                                    // Break if the command was finalized in OnEvaluateResonse, and response was not received,
                                    // otherwise wait until the response will be processed
                                    if (!command.IsResponseReceived && command.IsFinalized)
                                    {
                                        break;
                                    }

                                    // Blocks until the device message processor has sent ACK or
                                    // NAK for this response. Without this, the next TryTake could
                                    // read ahead of that reply.
                                    MessageProcessed.WaitOne();

                                    // Cleared so the next pass cannot reuse the previous response
                                    // if nothing new arrives.
                                    responseData = null;
                                }
                                while (!ProcessedMessageIsFinal);
                            }
                            finally
                            {
                                command.Finalized -= onFinalized;
                            }
                        }
                    }
                }
                while (!taskCancellationToken.IsCancellationRequested);

                taskCancellationToken.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // This is expected on a task cancellation, so rethrow to force task state to become 'cancelled'
                throw;
            }
            catch (Exception ex)
            {
                var errorMessage = "BisyncProtocol.CommandProcessor: The command processing task terminated due to an exception. " + ex.Message;
                Log.Write(errorMessage, LogLevel.Error);
            }
        }

        private bool WaitForAckProcessUnsolicited(CancellationToken taskCancellationToken)
        {
            try
            {
                // AckWaitTimeout in milliseconds bounds the whole wait, including any unsolicited
                // responses handled along the way.
                var timeout = Config.AckWaitTimeout;
                var timeoutWatch = Stopwatch.StartNew();

                do
                {
                    MessageData responseData;
                    try
                    {
                        // TryTake returns false on timeout. Cancellation is handled below and also
                        // counts as no ACK.
                        if (!DeviceResponseBlockingQueue.TryTake(out responseData, timeout, taskCancellationToken))
                        {
                            return false;
                        }
                    }
                    catch(OperationCanceledException)
                    {
                        return false;
                    }

                    if (responseData.UnpackResult != UnpackResult.Success)
                    {
                        return false;
                    }

                    if (responseData.MessageType == MessageType.Control)
                    {
                        // A Control message holds one byte, ACK or NAK. Only ACK counts as
                        // success.
                        return responseData.Data[0] == ControlByte.ACK;
                    }

                    // A full response arriving while an ACK is expected is handed to the
                    // evaluation handler, and the wait then continues.
                    OnEvaluateResponse(responseData.Data);

                    timeout -= (int)timeoutWatch.ElapsedMilliseconds;
                }
                while (timeout > 0);

                return false;
            }
            finally
            {
            }
        }

        private async Task<object> WaitCommandOrResponseAsync(CancellationToken taskCancellationToken)
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
            using (var takeCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token, taskCancellationToken))
            {
                ICommand command = null;
                MessageData response = null;

                var takeCancellationToken = takeCancellationTokenSource.Token;

                // BlockingCollection.TryTake doesn't respond to timeout value of -1 (Infinite) so create task for each test for event
                var takeCommandTask = Task.Run(() =>
                                        {
                                            // Both takes race. Whichever finishes first wins, and
                                            // the other is cancelled through the shared source
                                            // below.
                                            return CurrentCommandQueue.TryTake(out command, -1, takeCancellationToken);
                                        }, takeCancellationToken);

                var takeResponseTask = Task.Run(() =>
                                        {
                                            return DeviceResponseBlockingQueue.TryTake(out response, -1, takeCancellationToken);
                                        }, takeCancellationToken);

                try
                {
                    await Task.WhenAny(takeCommandTask, takeResponseTask)
                            .ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                }
                
                // Cancel to force the take events to signal (TryTake doesn't respond to token)
                cancellationTokenSource.Cancel();

                if (!takeCommandTask.IsCompleted)
                {

                    try { await takeCommandTask.ConfigureAwait(false); }
                    catch { }
                }

                if (!takeResponseTask.IsCompleted)
                {
                    try { await takeResponseTask.ConfigureAwait(false); }
                    catch { }
                }

                try
                {
                    taskCancellationToken.ThrowIfCancellationRequested();
                }
                catch(OperationCanceledException)
                {
                    // This is expected on a task cancellation, so rethrow to force task state to become 'cancelled'
                    throw;
                }

                // Both takes can succeed in the same pass. The response is then returned first and
                // the command is put back at the head of the queue, so it is not lost.
                if (takeCommandTask.Status == TaskStatus.RanToCompletion &&
                    await takeCommandTask.ConfigureAwait(false))
                {
                    if (takeResponseTask.Status == TaskStatus.RanToCompletion &&
                        await takeResponseTask.ConfigureAwait(false))
                    {
                        // Response has been received before the outstanding command send - reinsert a command to the queue
                        ReinsertCommandToQueue(command);
                        return response;
                    }
                    return command;
                }

                if (takeResponseTask.Status == TaskStatus.RanToCompletion &&
                    await takeResponseTask.ConfigureAwait(false))
                {
                    return response;
                }

                // Reached when neither take produced an item, for example when both were
                // cancelled. The caller logs and loops.
                return null;
            }
        }

        private void ReinsertCommandToQueue(ICommand command)
        {
            // This method is a 'kludge' for a rare event but required because order matters, a
            // command must be processed before than a response
            lock (_currentCommandQueueAddLock)
            {
                // Fast path: an empty queue only needs the command added back.
                if (CurrentCommandQueue.Count == 0)
                {
                    CurrentCommandQueue.Add(command);
                }
                else
                {
                    // Snapshot of the pending commands, so the reinserted command can be placed
                    // ahead of them.
                    var pendingCommands = new List<ICommand>();
                    ICommand pendingCommand;
                    while (CurrentCommandQueue.TryTake(out pendingCommand))
                    {
                        pendingCommands.Add(pendingCommand);
                    }
                    var commandArray = pendingCommands.ToArray();
                    CurrentCommandQueue.Add(command);
                    foreach (var tempCommand in commandArray)
                    {
                        CurrentCommandQueue.Add(tempCommand);
                    }
                }
            }
        }

        #endregion

        #region Response evaluation

        /// <summary>
        /// Accepts the response. This should be called when the response is evaluated to be valid.
        /// Typically, this is called in the EvaluateResponse event handler.
        /// </summary>
        /// <param name="isFinal">
        /// If set to <c>true</c> then the current command will be forced to conclude and notify the command/message sender 
        /// that the command has been completed.
        /// </param>
        public void OnResponseAccepted(bool isFinal)
        {
            // The flag must be stored before the event is set, because the command processor reads
            // it right after MessageProcessed is signalled.
            ProcessedMessageIsFinal = isFinal;

            MessageAccepted.Set();
        }

        /// <summary>
        /// Rejects the response, causing the <see cref="BisyncProtocol">protocol handler</see> to retry the command if 
        /// the retry count has not been reached. This should be called in the EvaluateResponse callback. 
        /// Typically, this is called in the EvaluateResponse event handler when not using the LRC.
        /// </summary>
        /// <param name="isFinal">
        /// If set to <c>true</c> then the current message will only be retried once and 
        /// notify the device that the message has been completed.
        /// </param>
        public void OnResponseRejected(bool isFinal)
        {
            // A final rejection is treated as a final acceptance, so the device gets ACK and the
            // command loop ends.
            if (isFinal)
            {
                OnResponseAccepted(true);
                return;
            }

            ProcessedMessageIsFinal = false;

            MessageRejected.Set();
        }
        #endregion

        #region Data received processing

        private async void OnDataReceived(object sender, DataReceivedEventArgs eventArgs)
        {
            try
            {
                // Only IReadOnlyList<byte> payloads are parsed. Anything else is logged and left
                // in the comm buffer.
                var data = eventArgs.ReceivedData as IReadOnlyList<byte>;

                if (data == null)
                {
                    Log.Write("BisyncProtocol.OnDataReceived: The received data is not IReadOnlyList<byte>.", LogLevel.Error);
                    return;
                }

                // Framing is chosen by configuration: STX/ETX scanning when PacketLengthSize is 0,
                // otherwise length-prefixed packets.
                var messages = Config.PacketLengthSize == 0 ? SplitMessages(data) : SplitPacketsUsingLength(data);

                for (var messageIndex = 0; messageIndex < messages.Length; messageIndex++)
                {
                    var message = messages[messageIndex];

                    // If data is incomplete then leave it in the buffer to retry later
                    if (message.UnpackResult == UnpackResult.DataTooShort)
                    {
                        // Leave the incomplete data in the buffer for next time the method is called
                        break;
                    }

                    DeviceRawMessagesBlockingQueue.Add(message);

                    // Consumed bytes are cleared one message at a time, after the message is
                    // queued. A later incomplete message therefore keeps its bytes.
                    await Comm.ClearReceivedDataAsync(message.BytesUsed)
                            .ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Log.Write("BisyncProtocol.OnDataReceived: Exception: " + ex, LogLevel.Error);
            }
        }

        private MessageData[] SplitMessages(IReadOnlyList<byte> data)
        {
            // Do not return null
            if (data.Count == 0)
            {
                // Returns an empty array, never null, so callers can loop over the result without
                // a null check.
                return new MessageData[0];
            }

            if (Config.PacketLengthSize != 0)
            {
                return SplitPacketsUsingLength(data).ToArray();
            }

            return SplitPackets(data).ToArray();
        }

        private MessageData[] SplitPackets(IReadOnlyList<byte> data)
        {
            var dataCount = data.Count;

            // A lone byte can only be a control reply, ACK or NAK. A lone STX reports
            // DataTooShort.
            if (dataCount == 1)
            {
                return new[] { ParseAckNak(data[0], 0) };
            }

            // Two bytes cannot hold a frame: a frame needs at least STX, ETX and LRC.
            if (dataCount < 3)
            {
                return new[] { new MessageData { UnpackResult = UnpackResult.DataTooShort } };   
            }

            Tuple<int, MessageData> completePacketData;

            // Fast path for a buffer holding exactly one frame: STX at 0, ETX second to last, LRC
            // last.
            var singlePacket = GetMessageData(data, 0, dataCount - 2);
            if (singlePacket.UnpackResult == UnpackResult.Success || singlePacket.UnpackResult == UnpackResult.DataTooShort)
            {
                return new[] { singlePacket };
            }

            var offset = 0;
            var complete = new List<Tuple<int, MessageData>>();

            // Collects every valid frame in order. Each search restarts after the bytes of the
            // previous frame.
            while ((completePacketData = FindResponsePacket(data, offset)).Item1 != -1)
            {
                complete.Add(completePacketData);
                offset = completePacketData.Item1 + completePacketData.Item2.BytesUsed;
            }

            if (complete.Count == 0)
            {
                // No frame was found, so the buffer must consist only of ACK/NAK bytes. Otherwise
                // the whole buffer is reported invalid.
                return GetAckNakPackets(data, 0, data.Count);
            }

            var lastIndex = 0;
            var messages = new List<MessageData>();

            foreach (var item in complete)
            {
                var completePacketIndex = item.Item1;
                var length = completePacketIndex - lastIndex;
                var ackNakPackets = GetAckNakPackets(data, lastIndex, length);
                // Bytes between frames must be ACK/NAK. Garbage before the first frame is marked
                // invalid with its exact length so only that part is cleared. Garbage later causes
                // the whole buffer to be discarded.
                if (ackNakPackets.Any(packet => packet.UnpackResult != UnpackResult.Success))
                {
                    if (lastIndex != 0)
                    {
                        return new[]
                               {
                                   new MessageData { UnpackResult = UnpackResult.InvalidPacket, BytesUsed = dataCount }
                               };
                    }

                    messages.Add(new MessageData { UnpackResult = UnpackResult.InvalidPacket, BytesUsed = length });
                }
                else
                {
                    messages.AddRange(ackNakPackets);
                }

                var completePacket = item.Item2;
                messages.Add(completePacket);

                // The next gap starts right after this frame's LRC.
                lastIndex = completePacketIndex + completePacket.BytesUsed;
            }

            if (lastIndex < dataCount)
            {
                var tailLength = dataCount - lastIndex;
                var tailPackets = GetAckNakPackets(data, lastIndex, tailLength);
                if (tailPackets.Any(packet => packet.UnpackResult != UnpackResult.Success))
                {
                    // An incomplete packet may follow, so keep the tail for later
                    messages.Add(new MessageData { UnpackResult = UnpackResult.DataTooShort, BytesUsed = tailLength });
                }
                else
                {
                    messages.AddRange(tailPackets);
                }
            }

            return messages.ToArray();
        }

        /// <summary>
        /// Finds a response packet.
        /// </summary>
        /// <returns>
        /// A tuple that includes an index and a packet.
        /// The index indicates the beginning of a found packet. If no packet was found, the index is -1.
        /// The packet contains the found packet (if any) or the packet with an error code indicating what problems were 
        /// encountered when handling it.
        /// </returns>
        private Tuple<int, MessageData> FindResponsePacket(IReadOnlyList<byte> data, int offset)
        {
            var length = data.Count;

            var i = offset;
            // The last byte can never start a frame that is followed by an ETX and an LRC, so the
            // STX scan stops before it.
            var o = length - 1;

            do
            {
                i = data.IndexOf(ControlByte.STX, i);
                if (i == -1)
                {
                    return new Tuple<int, MessageData>(-1, new MessageData { UnpackResult = UnpackResult.StxIsAbsent });
                }

                var j = i + 1;
                do
                {
                    // Every ETX after this STX is tried in turn. A 0x03 byte inside the data or
                    // the LRC would otherwise end the frame too early.
                    j = data.IndexOf(ControlByte.ETX, j);
                    if (j == -1)
                    {
                        return new Tuple<int, MessageData>(-1, new MessageData {UnpackResult = UnpackResult.EtxIsAbsent});
                    }

                    var itemData = GetMessageData(data, i, j);
                    if (itemData.UnpackResult == UnpackResult.Success)
                    {
                        return new Tuple<int, MessageData>(i, itemData);
                    }
                    j++;
                }
                while (j < data.Count);

                i++;
            }
            while (i < o);

            // Every STX was tried without a frame passing the checks, including the LRC check.
            return new Tuple<int, MessageData>(-1, new MessageData { UnpackResult = UnpackResult.InvalidPacket });
        }

        private MessageData[] GetAckNakPackets(IReadOnlyList<byte> data, int offset, int length)
        {
            // Parse the incomplete data as control characters or invalid
            // NOTE: Occasionally there maybe a race condition when sending NAK where the packets arrive overlapping data that 
            // technically should have arrived after a response. This may cause this really horrible problem.
            var items = new List<MessageData>();
            // Bounded by both length and the buffer end, so a gap running past the data cannot
            // index out of range.
            for (int i = 0, j = offset; i < length && j < data.Count; i++, j++) 
            {
                var item = data[j];
                var packet = ParseAckNak(item, 0);
                if (packet.UnpackResult != UnpackResult.Success)
                {
                    // One non-control byte invalidates the whole range. BytesUsed covers the full
                    // buffer so that all of it gets cleared.
                    return new[]
                           {
                               new MessageData { UnpackResult = UnpackResult.InvalidPacket, BytesUsed = data.Count }
                           };
                }
                items.Add(packet);
            }

            return items.ToArray();
        }

        private MessageData ParseAckNak(byte bt, int packetLengthBytes)
        {
            switch (bt)
            {
                case ControlByte.ACK:
                case ControlByte.NAK:
                    return new MessageData
                           {
                               UnpackResult = UnpackResult.Success,
                               MessageType = MessageType.Control,
                               BytesUsed = packetLengthBytes + 1,
                               Data = new[] { bt }
                           };
            }

            return new MessageData
                   {
                       UnpackResult = (bt == ControlByte.STX) ? UnpackResult.DataTooShort : UnpackResult.InvalidPacket
                   };
        }

        private MessageData[] SplitPacketsUsingLength(IReadOnlyList<byte> data)
        {
            // packet length includes packetLengthSize + 1 for data (STX/ETX/LRC excluded)
            var lengthPreambleSize = Config.PacketLengthSize + 1;
            if (data.Count < lengthPreambleSize)
            {
                return new[]
                       {
                           new MessageData
                           {
                               UnpackResult = UnpackResult.DataTooShort
                           }
                       };
            }

            var dataCount = data.Count;

            var result = new List<MessageData>();
            // Cannot use for/foreach because the startIndex must be updated based on the packet size
            var startIndex = 0;
            while (startIndex < dataCount)
            {
                // Returns null when the length field itself is cut off.
                var packetLength = GetPacketLength(data, startIndex, Config.PacketLengthSize);
                if (packetLength == null)
                {
                    result.Add(new MessageData { UnpackResult = UnpackResult.DataTooShort });
                    break;
                }

                MessageData messageData;
                // A length of 1 means a lone ACK/NAK follows the prefix.
                if (packetLength == 1) // ACK/NAK
                {
                    messageData = ParseAckNak(data[startIndex + Config.PacketLengthSize], Config.PacketLengthSize);
                    result.Add(messageData);

                    if (messageData.UnpackResult != UnpackResult.Success)
                    {
                        break;
                    }
                }
                else
                {
                    // parse packet
                    messageData = GetMessageData(data, startIndex + Config.PacketLengthSize, startIndex + Config.PacketLengthSize + packetLength.Value - 2, Config.PacketLengthSize);
                    result.Add(messageData);

                    if (messageData.UnpackResult != UnpackResult.Success)
                    {
                        // Parsing stops at the first bad frame. Later bytes cannot be located
                        // without a valid length.
                        break;
                    }
                }

                // update the start index for next loop
                startIndex += messageData.BytesUsed;
            }

            return result.ToArray();
        }

        private MessageData GetMessageData(IReadOnlyList<byte> data, int offsetStx, int offsetEtx, int packetLengthSize = 0)
        {
            var length = data.Count;

            // check for out of range
            if (offsetStx >= length)
            {
                return new MessageData { UnpackResult = UnpackResult.DataTooShort };
            }

            // check byte at index is equal ControlByte.STX
            if (data[offsetStx] != ControlByte.STX)
            {
                return new MessageData { UnpackResult = UnpackResult.StxIsAbsent };
            }

            // check for out of range
            if (offsetEtx >= length)
            {
                return new MessageData { UnpackResult = UnpackResult.DataTooShort };
            }

            // check byte at index is equal ControlByte.ETX
            if (data[offsetEtx] != ControlByte.ETX)
            {
                return new MessageData { UnpackResult = UnpackResult.EtxIsAbsent };
            }

            // check for out of range
            var offsetLrc = offsetEtx + 1;
            if (offsetLrc >= length)
            {
                return new MessageData { UnpackResult = UnpackResult.DataTooShort };
            }

            // LRC includes STX and ETX only when configured to
            var offsetLrcBase = Config.LrcBaseIncludeStx ? offsetStx : offsetStx + 1;
            var lrcCount = Config.LrcBaseIncludeEtx ? offsetEtx - offsetLrcBase + 1 : offsetEtx - offsetLrcBase;

            var receivedLrc = data[offsetLrc];
            var computedLrc = data.ComputeLrc(offsetLrcBase, lrcCount);
            if (receivedLrc != computedLrc)
            {
                return new MessageData { UnpackResult = UnpackResult.LrcMismatch };
            }

            var dataOffset = offsetStx + 1;
            var dataCount = offsetEtx - offsetStx - 1;

            var messageData = data.SubArray(dataOffset, dataCount);
            // For example, 5 data bytes with no length prefix use 8 bytes.
            var bytesUsed = packetLengthSize + dataCount + 3; // packetLengthSize + data + stx + etx + lrc

            // LengthValidated is true only when the frame was found through a length prefix.
            return new MessageData { UnpackResult = UnpackResult.Success, Data = messageData , BytesUsed = bytesUsed, LengthValidated = packetLengthSize != 0 };
        }

        /// <summary>
        /// Gets the packet length.
        /// </summary>
        /// <returns>
        /// The length of the packet.
        /// </returns>
        private static int? GetPacketLength(IReadOnlyList<byte> data, int offset, int packetLengthSize)
        {
            // Null signals that the length bytes have not all arrived yet.
            if (data.Count - offset < packetLengthSize)
            {
                return null;
            }

            var packetLength = 0;
            for (var idx = 0; idx < packetLengthSize; idx++)
            {
                // Big-endian: the bytes 0x01 0x02 give 258.
                packetLength = (packetLength << 8) | data[offset + idx];
            }

            return packetLength;
        }

        /// <summary>
        /// Represents a message received from a POS.
        /// </summary>
        public class MessageData
        {
            /// <summary>
            /// Determines how the data was unpacked from the byte stream.
            /// </summary>
            public UnpackResult UnpackResult { get; set; }

            /// <summary>
            /// Defines the type of response.
            /// </summary>
            public MessageType MessageType { get; set; }

            /// <summary>
            /// Gets or sets the data.
            /// </summary>
            public byte[] Data { get; set; }

            /// <summary>
            /// Gets or sets the number of bytes from the received data that was used to unpack this message.
            /// </summary>
            public int BytesUsed { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the packet length was present and validated the message.
            /// </summary>
            public bool LengthValidated { get; set; }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="MessageData"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return  "UnpackResult: " + UnpackResult + 
                        ", BytesUsed: " + BytesUsed.ToString("N0", CultureInfo.InvariantCulture) +
                        ", LengthValidated: " + LengthValidated + 
                        ", Unpacked Data: " + (Data != null ? Data.ToHex(' ') : "null");
            }
        }

        #endregion

        #region Data Processing task

        private async Task DeviceMessageProcessorAsync(CancellationToken taskCancellationToken)
        {
            try
            {
                // One counter covers NAKs for unreadable frames and for rejected responses. It is
                // cleared only when a response is accepted.
                var nakCount = 0;

                while (true)
                {
                    taskCancellationToken.ThrowIfCancellationRequested();

                    var message = DeviceRawMessagesBlockingQueue.Take(taskCancellationToken);
                    if (message.UnpackResult != UnpackResult.Success)
                    {
                        // Bad framing or a bad LRC is NAKed until the limit is reached. After that
                        // an ACK goes out and a failure entry wakes the command processor.
                        if (await SendNakAsync(nakCount, Config.NakSentCountToError).ConfigureAwait(false))
                        {
                            nakCount++;
                            continue;
                        }
                        DeviceResponseBlockingQueue.Add(new MessageData { UnpackResult = message.UnpackResult, MessageType = MessageType.Response});
                        continue;
                    }

                    // Reset accepted/rejected event. If a command wait is occurring,
                    // then an event set will be retrieved. This allows ACK/NAK to be send in sequence
                    // preventing an out-of-sequence blocking read on the port that would time-out
                    MessageAccepted.Reset();
                    MessageRejected.Reset();

                    // Same lock as SendCommand, so a response and a command reinsert cannot
                    // interleave.
                    lock (_currentCommandQueueAddLock)
                    {
                        DeviceResponseBlockingQueue.Add(message);
                    }

                    // ACK/NAK bytes are only forwarded and never answered.
                    if (message.MessageType == MessageType.Control)
                    {
                        continue;
                    }

                    var evaluationResult = WaitResponseEvaluationResult(taskCancellationToken);
                    if (evaluationResult == EvaluationResult.Cancelled)
                    {
                        // Cancelled here means the task token fired. The loop top then throws
                        // OperationCanceledException.
                        continue;
                    }

                    var result = await ProcessResponseEvaluationResultAsync(evaluationResult, nakCount).ConfigureAwait(false);

                    // Enable the command processor to the next response message
                    MessageProcessed.Set();

                    if (result == EvaluationResult.Accepted)
                    {
                        nakCount = 0;
                        continue;
                    }

                    if (result == EvaluationResult.Rejected)
                    {
                        nakCount++;
                        continue;
                    }

                    if (result == EvaluationResult.NakSendLimitExceeded)
                    {
                        DeviceResponseBlockingQueue.Add(new MessageData { UnpackResult = UnpackResult.Success, MessageType = MessageType.ResponseNakSentLimitExceeded });
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // This is expected on a task cancellation,so rethrow to force task state to become 'cancelled'
                throw;
            }
            catch (Exception ex)
            {
                var errorMessage = "BisyncProtocol.DeviceMessageProcessor: The processing task terminated due to an exception. " + ex.Message;
                Log.Write(errorMessage, LogLevel.Error);
            }
        }

        private enum EvaluationResult { Accepted, Rejected, Cancelled, NakSendLimitExceeded }

        private EvaluationResult WaitResponseEvaluationResult(CancellationToken cancellationToken)
        {
            try
            {
                // The order of the handles must match the enum order Accepted, Rejected,
                // Cancelled, because the index from WaitAny is cast straight to EvaluationResult.
                var eventHandles = new WaitHandle[] { MessageAccepted, MessageRejected, cancellationToken.WaitHandle };
                return (EvaluationResult)WaitHandle.WaitAny(eventHandles);
            }
            finally
            {
            }
        }

        private async Task<EvaluationResult> ProcessResponseEvaluationResultAsync(EvaluationResult evaluationResult, int nakCount)
        {
            switch (evaluationResult)
            {
                case EvaluationResult.Accepted:
                    await SendAckAsync()
                            .ConfigureAwait(false);
                    return EvaluationResult.Accepted;

                case EvaluationResult.Rejected:
                    return await SendNakAsync(nakCount, Config.NakSentCountToError)
                            .ConfigureAwait(false)
                        ? EvaluationResult.Rejected
                        : EvaluationResult.NakSendLimitExceeded;
            }

            return EvaluationResult.Cancelled;
        }

        private async Task SendAckAsync()
        {
            try
            {
                // The ACK delay is also counted from the last received byte.
                if (Config.AckSendDelay > 0)
                {
                    await DelayAsync(Config.AckSendDelay)
                            .ConfigureAwait(false);
                }

                // Check for disposed - if disposed for some reason (POS config swap) then just exit without sending
                try
                {
                    await Comm.SendAsync(PrependPacketLength(new[] { ControlByte.ACK }))
                            .ConfigureAwait(false);
                }
                catch(ObjectDisposedException)
                {
                }
            }
            finally
            {
            }
        }

        private async Task<bool> SendNakAsync(int nakCount, int nakLimit)
        {
            // With a limit of 3, counts 0, 1 and 2 send NAK. Count 3 sends ACK and returns false.
            if (nakCount < nakLimit)
            {
                await DelayAsync(Config.NakSendDelay)
                        .ConfigureAwait(false);

                await Comm.SendAsync(PrependPacketLength(new[] { ControlByte.NAK }))
                        .ConfigureAwait(false);

                return true;
            }
            
            // If NAK limit exceeded, then send ACK to force POS to continue
            await SendAckAsync().ConfigureAwait(false);
            return false;
        }

        /// <summary>
        /// Returns immediately if time between now and most recent packet containing data received exceeds the passed value.
        /// </summary>
        /// <param name="desiredTotalDelay">Requested delay in milliseconds from most recent data received</param>
        private async Task DelayAsync(int desiredTotalDelay)
        {
            var elapsed = GetElapsedSinceLastData();

            // No delay desired or no data received recently
            if (desiredTotalDelay == 0 || elapsed == -1)
            {
                return;
            }

            // Additional delay needed can be calculated trivially because both numbers are integers
            var additionalDelay = desiredTotalDelay - elapsed;

            // Delay has been honored
            if (additionalDelay <= 0)
            {
                return;
            }

            using (var delay = Task.Delay(additionalDelay))
            {
                await delay.ConfigureAwait(false);
            }
        }

        private int GetElapsedSinceLastData()
        {
            lock (_timeSinceDataReceivedLock)
            {
                // -1 means no data has been received since this instance was created.
                return !TimeSinceDataReceived.IsRunning 
                            ? -1 
                            : (int)TimeSinceDataReceived.ElapsedMilliseconds;
            }
        }

        #endregion

        private bool IsImmediateResponse(object dataObj)
        {
            var packetLengthSize = Config.PacketLengthSize;
            var lengthPreambleSize = packetLengthSize + 1;

            // Check for completed data only
            var bytes = (IReadOnlyList<byte>)dataObj;
            // Only a buffer that holds exactly the length prefix plus one byte can be an immediate
            // ACK/NAK.
            if (bytes.Count != lengthPreambleSize)
            {
                return false;
            }

            // Check for packet length if needed
            if (packetLengthSize != 0)
            {
                var packetLength = GetPacketLength(bytes, 0, packetLengthSize);
                if (packetLength == null || packetLength.Value != 1)
                {
                    return false;
                }
            }

            // Check for control ACK/NAK
            var value = bytes[packetLengthSize];
            return value == ControlByte.ACK || value == ControlByte.NAK;
        }

        /// <summary>
        /// Resets this instance. Disposes of the current command and response processing task, clears all queues, and restarts
        /// command and response processing.
        /// </summary>
        public void Reset()
        {
            try
            {
                // The tasks are stopped before the queues are cleared, so nothing refills them
                // during the clear.
                AsyncTask.RunSync(DisposeProcessingTasksAsync);
            }
            catch { }

            CurrentCommandQueue.Clear();
            DeviceResponseBlockingQueue.Clear();
            DeviceRawMessagesBlockingQueue.Clear();

            MessageRejected.Reset();
            MessageAccepted.Reset();
            // A command that was in progress is abandoned, and callers may send again.
            ReadyForCommand.Set();

            InstantiateProcessingTasks();
        }

        #region Data packing

        private byte[] PackMessage(byte[] data)
        {
            if (data == null)
            {
                data = new byte[0];
                Log.Write("PackMessage.PackMessage: Warning. The data to pack is null, an empty array will be used instead.", LogLevel.Warning);
            }

            var dataToPack = data;
            if (!Config.IsExcludeSendingStxEtx)
            {
                // STX and ETX are added before the LRC is computed only when they are part of the
                // LRC base. Otherwise they are added afterwards, outside the checksum.
                dataToPack = Config.LrcBaseIncludeStx ? new byte[] {ControlByte.STX}.Concat(data).ToArray() : data;
                dataToPack = Config.LrcBaseIncludeEtx ? dataToPack.Concat(new byte[] {ControlByte.ETX}).ToArray() : dataToPack;
            }

            var lrc = (byte) 0;
            if (!Config.IsExcludeSendingLrc)
            {
                // The LRC is computed over exactly the bytes framed so far, matching the
                // receive-side range in GetMessageData.
                lrc = dataToPack.ComputeLrc();
            }

            if (!Config.IsExcludeSendingStxEtx)
            {
                if (!Config.LrcBaseIncludeStx)
                {
                    dataToPack = new byte[] {ControlByte.STX}.Concat(dataToPack).ToArray();
                }

                if (!Config.LrcBaseIncludeEtx)
                {
                    dataToPack = dataToPack.Concat(new byte[] {ControlByte.ETX}).ToArray();
                }
            }

            if (!Config.IsExcludeSendingLrc)
            {
                dataToPack = dataToPack.Concat(new[] {lrc}).ToArray();
            }

            if (Config.PacketLengthSize != 0)
            {
                dataToPack = PrependPacketLength(dataToPack);
            }

            return dataToPack;
        }

        private byte[] PrependPacketLength(byte[] data)
        {
            if (Config.PacketLengthSize == 0)
            {
                return data;
            }

            // get the raw packet length bytes
            var packetLength = BitConverter.GetBytes(data.Length)
                                    .Reverse()
                                    .SkipWhile(bt => bt == 0) // remove unused leading bytes
                                    .ToArray();

            // A length that needs more bytes than the field holds cannot be encoded. For example,
            // 300 needs 2 bytes, which does not fit a 1-byte field.
            if (packetLength.Length > Config.PacketLengthSize)
            {
                throw new OverflowException("The packet length is '0x" + packetLength.ToHex() + "' that is " + packetLength.Length + " bytes, this value does not fit in the length field of " + Config.PacketLengthSize + " bytes");
            }

            // get the port assigned up to 4 bytes limited by Config.PacketLengthSize
            if (packetLength.Length < Config.PacketLengthSize)
            {
                // Left-pads with zeros to the field width, so 0x05 in a 2-byte field becomes 0x00
                // 0x05.
                packetLength = Enumerable.Repeat((byte)0, Config.PacketLengthSize - packetLength.Length).Concat(packetLength).ToArray();
            }

            // prepend bytes to data and return
            return packetLength.Concat(data).ToArray();
        }

        #endregion

        #region Protocol configuration properties

        /// <summary>
        /// Gets the <see cref="IBisyncProtocolConfig">protocol configuration</see> settings.
        /// </summary>
        public IBisyncProtocolConfig Config { get; set; }        

        #endregion

        /// <summary>
        /// Raises the <see cref="EvaluateResponse"/> event. This should not be called by external or derived classes.
        /// Derived classes should override the event and use this to invoke the base event handler.
        /// </summary>
        /// <param name="response">The response bytes to be evaluated.</param>
        protected virtual void OnEvaluateResponse(object response)
        {
            // The event is copied to a local so that a handler unsubscribing during the call
            // cannot null it between the check and the invoke.
            var eventHandler = EvaluateResponse;
            if (eventHandler != null)
            {
                eventHandler(this, new EvaluateResponseEventArgs(response));
            }
        }

        #region Serial port communication constants

        private static class ControlByte
        {
            public const byte STX = 0x02;
            public const byte ETX = 0x03;
            public const byte ACK = 0x06;
            public const byte NAK = 0x15;
        }

        #endregion

        /// <summary>
        /// Defines the possible results after attempting to unpack a message from data received from a device.
        /// </summary>
        public enum UnpackResult
        {
            /// <summary>
            /// The data was successfully unpacked.
            /// </summary>
            Success, 
            /// <summary>
            /// There is not sufficient data received yet to unpack a complete message.
            /// </summary>
            DataTooShort,
            /// <summary>
            /// The received data did not contain the STX start character.
            /// </summary>
            StxIsAbsent,
            /// <summary>
            /// The received data did not contain an ETX character.
            /// </summary>
            EtxIsAbsent,
            /// <summary>
            /// The checksum for the received packet does not match the expected value.
            /// </summary>
            LrcMismatch,
            /// <summary>
            /// The received packet is not valid.
            /// </summary>
            InvalidPacket
        }

        /// <summary>
        /// Defines the type of received data.
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// Response data is all data, or the packet length if length prefix specified, not including STX, ETX or LRC
            /// </summary>
            Response,
            /// <summary>
            /// Control data is a single control character and may include the packet length if length prefix specified
            /// </summary>
            Control,
            /// <summary>
            /// Response is a replacement data used when NAK count (receive error count) has been exceeded
            /// </summary>
            ResponseNakSentLimitExceeded
        }

        [Conditional("TRACE_BISYNC")]
        private void WriteTrace(string message)
        {
        }
    }
}
