/*
 * Declares a command that carries data, records its progress from sent to device receipt to
 * response, and keeps every response in ResponseData. It ends through SetFinalized with a
 * CommandStatusType, and four events are named for these stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Threading = System.Threading;

namespace DeviceFramework.CommonTypes
{
    public interface ICommand
    {
        Guid Id { get; }

        string Name { get; }
        object CommandData { get; }
        bool IsCommandWithResponse { get; }

        bool IsFinalized { get; }

        ResultType Result { get; }

        bool IsCommandSent { get; }
        bool IsDeviceReceivedCommand { get; }
        bool IsResponseReceived { get; }

        // List of all responses received
        List<ResponseDataType> ResponseData { get; }

        // If response is optional
        bool IsResponseOptional { get; }

        // Response timeout for optional commands
        int ResponseTimeout { get; }

        // Command/RepsonseData sequence to back off from the command
        IEnumerable<ICommand> CancellationSequence { get; }

        event EventHandler ResponseReceived;
        event EventHandler Finalized;
        event EventHandler CommandSent;
        event EventHandler DeviceReceivedCommand;

        void AddResponse(object response, bool noEvent = false);
        /// <summary>
        /// The class constraint on T lets the result be null.
        /// </summary>
        T GetLastResponse<T>() where T : class;
        void SetFinalized(CommandStatusType finalStatus, string errorMessage = null);

        void OnCommandSent();
        void OnDeviceReceivedCommand();
    }
}
