using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;

namespace DeviceFramework.CommandProcessing
{
    /// <summary>
    /// Sends one command at a time through the protocol and matches what the device sends back:
    /// a message that parses as a response of the command in process is added to it, anything else
    /// that parses as an unsolicited message is raised as UnsolicitedMessage.
    /// </summary>
    public class CommandQueue : ICommandQueue, IDisposable
    {
        private readonly ICommandProtocol _protocol;
        private readonly IDeviceProtocolParser _parser;
        private readonly ILogger _log;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private ICommand _current;

        public event ResponseMessageHandler UnsolicitedMessage;

        public CommandQueue(ICommandProtocol protocol, IDeviceProtocolParser parser, ILogger log)
        {
            _protocol = protocol;
            _parser = parser;
            _log = log ?? Loggers.Void;
            _protocol.EvaluateResponse += OnEvaluateResponse;
        }

        public bool IsCommandInProcess
        {
            get
            {
                var current = _current;
                return current != null && !current.IsFinalized;
            }
        }

        /// <summary>
        /// Hands the command to the protocol and returns; the command's own events tell the rest.
        /// The command in process is waited for, unless insteadOfCurrent finalizes it first.
        /// </summary>
        public async Task ProcessCommandAsync(ICommand command, bool insteadOfCurrent = false)
        {
            var current = _current;
            if (insteadOfCurrent && current != null && !current.IsFinalized)
                current.SetFinalized(CommandStatusType.Cancelled, "Replaced by " + command.Name);

            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                current = _current;
                if (current != null && !current.IsFinalized)
                {
                    var done = new TaskCompletionSource<bool>();
                    EventHandler onFinalized = (s, e) => done.TrySetResult(true);
                    current.Finalized += onFinalized;
                    if (!current.IsFinalized)
                        await done.Task.ConfigureAwait(false);
                    current.Finalized -= onFinalized;
                }

                _current = command;
                if (command.IsResponseOptional && command.ResponseTimeout > 0)
                {
                    command.DeviceReceivedCommand += (s, e) =>
                        Task.Delay(command.ResponseTimeout).ContinueWith(t =>
                        {
                            if (!command.IsFinalized)
                                command.SetFinalized(CommandStatusType.Completed);
                        });
                }
                _log.Write("CommandQueue: Sending " + command.Name, LogLevel.Trace);
                _protocol.SendCommand(command);
                command.OnCommandSent();
            }
            finally
            {
                _sendLock.Release();
            }
        }

        private void OnEvaluateResponse(object sender, EvaluateResponseEventArgs e)
        {
            var isFinal = false;
            try
            {
                var current = _current;
                if (current != null && !current.IsFinalized)
                {
                    var parsed = _parser.TryParse(current, e.Response);
                    if (parsed.IsComplete)
                    {
                        current.AddResponse(parsed.Data);
                        isFinal = current.IsFinalized;
                        return;
                    }
                }

                var unsolicited = _parser.TryParse(e.Response);
                if (unsolicited.IsComplete)
                {
                    UnsolicitedMessage?.Invoke(this, new ResponseMessageEventArgs(unsolicited.Data));
                    return;
                }

                _log.Write("CommandQueue: Warning. Message not recognized: " + unsolicited.Message, LogLevel.Warning);
            }
            catch (Exception ex)
            {
                _log.Write("CommandQueue: Error. Response processing failed. " + ex.Message, LogLevel.Error);
            }
            finally
            {
                _protocol.OnResponseAccepted(isFinal);
            }
        }

        /// <summary>
        /// Finalizes the command in process as cancelled and sends the commands its cancellation
        /// sequence names. Rejected when there is nothing to cancel with.
        /// </summary>
        public async Task<ResultType> CancelBeginAsync()
        {
            var current = _current;
            if (current == null || current.IsFinalized)
                return ResultType.Completed;

            current.SetFinalized(CommandStatusType.Cancelled, "Cancelled");
            if (current.CancellationSequence != null)
            {
                foreach (var cancelCommand in current.CancellationSequence)
                    await ProcessCommandAsync(cancelCommand).ConfigureAwait(false);
            }
            return ResultType.Completed;
        }

        /// <summary>
        /// Waits until the last command sent, e.g. a cancellation sequence, is done.
        /// </summary>
        public async Task CancelEndAsync(Locale locale)
        {
            var current = _current;
            for (var waited = 0; current != null && !current.IsFinalized && waited < 5000; waited += 50)
                await Task.Delay(50).ConfigureAwait(false);
        }

        public void Dispose()
        {
            _protocol.EvaluateResponse -= OnEvaluateResponse;
            var current = _current;
            if (current != null && !current.IsFinalized)
                current.SetFinalized(CommandStatusType.Cancelled, "Disposed");
        }
    }
}
