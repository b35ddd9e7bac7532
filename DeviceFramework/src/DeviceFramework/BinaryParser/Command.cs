/*
 * Holds one command's built bytes, template and settings, collects the responses parsed for it,
 * and records a final result that is set only once. CommandQueue adds the responses, calls
 * OnCommandSent after sending, and finalizes the command on cancel or replacement. The events let
 * waiters follow each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.BinaryParser
{
    /// <summary>
    /// A built command: its bytes, the responses received for it and its final result, set once.
    /// </summary>
    public class Command : ICommand
    {
        /// <summary>
        /// Guards the response list, IsResponseReceived, Result and IsFinalized; the sent and
        /// received flags are set outside it.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// A new Guid for each instance keeps two commands with the same Name distinct.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; private set; }
        public object CommandData { get; private set; }
        public MessageTemplate Template { get; private set; }
        public bool IsCommandWithResponse { get; private set; }
        public bool IsFinalized { get; private set; }
        /// <summary>
        /// Starts as Processing with no message until SetFinalized replaces it.
        /// </summary>
        public ResultType Result { get; private set; } = new ResultType(CommandStatusType.Processing, null);
        public bool IsCommandSent { get; private set; }
        public bool IsDeviceReceivedCommand { get; private set; }
        public bool IsResponseReceived { get; private set; }
        public List<ResponseDataType> ResponseData { get; } = new List<ResponseDataType>();
        public bool IsResponseOptional { get; private set; }
        public int ResponseTimeout { get; private set; }
        public IEnumerable<ICommand> CancellationSequence { get; private set; }

        public event EventHandler ResponseReceived;
        public event EventHandler Finalized;
        public event EventHandler CommandSent;
        public event EventHandler DeviceReceivedCommand;

        public Command(string name, MessageTemplate template, byte[] commandData, bool isCommandWithResponse,
            bool isResponseOptional, int responseTimeout, IEnumerable<ICommand> cancellationSequence)
        {
            Name = name;
            Template = template;
            CommandData = commandData;
            IsCommandWithResponse = isCommandWithResponse;
            IsResponseOptional = isResponseOptional;
            ResponseTimeout = responseTimeout;
            CancellationSequence = cancellationSequence;
        }

        public void AddResponse(object response, bool noEvent = false)
        {
            lock (_sync)
            {
                // Each response is stamped with the local time it was added.
                ResponseData.Add(new ResponseDataType { Time = DateTime.Now, Response = response });
                IsResponseReceived = true;
            }
            // noEvent stores a response without raising ResponseReceived; when the event is
            // raised, it comes after the lock is released.
            if (!noEvent)
                ResponseReceived?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The latest response of the given type, or null.
        /// </summary>
        public T GetLastResponse<T>() where T : class
        {
            lock (_sync)
            {
                // Responses of other types are skipped, e.g. after a MessageTemplate and then a
                // byte[] were added, GetLastResponse<MessageTemplate> still returns the template.
                return ResponseData.Select(r => r.Response).OfType<T>().LastOrDefault();
            }
        }

        public void SetFinalized(CommandStatusType finalStatus, string errorMessage = null)
        {
            lock (_sync)
            {
                // The first call wins: later calls keep the earlier status and message and do not
                // raise Finalized again.
                if (IsFinalized)
                    return;
                Result = new ResultType(finalStatus, errorMessage);
                IsFinalized = true;
            }
            Finalized?.Invoke(this, EventArgs.Empty);
        }

        public void OnCommandSent()
        {
            IsCommandSent = true;
            CommandSent?.Invoke(this, EventArgs.Empty);
        }

        public void OnDeviceReceivedCommand()
        {
            IsDeviceReceivedCommand = true;
            DeviceReceivedCommand?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Name + ": " + Result;
        }
    }
}
