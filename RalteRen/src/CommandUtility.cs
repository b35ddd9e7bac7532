using System;
using System.Diagnostics;
using DeviceFramework;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;

namespace RalteRen
{
    /// <summary>
    /// Helpers for command response handlers.
    /// </summary>
    internal static class CommandUtility
    {
        /// <summary>
        /// The command that raised the event.
        /// </summary>
        public static ICommand UnboxCommand(object sender)
        {
            var command = sender as ICommand;
            if (command == null)
                throw new ArgumentException("The event sender is not a command", nameof(sender));
            return command;
        }

        /// <summary>
        /// The last message the terminal sent for the command.
        /// </summary>
        public static MessageTemplate GetLastResponseMessageTemplate(ICommand command)
        {
            var response = command.GetLastResponse<MessageTemplate>();
            if (response == null)
                throw new ResultException(CommandStatusType.InvalidResponse, "The command " + command.Name + " has no response message");
            return response;
        }
    }

    /// <summary>
    /// Measures how long an operation took.
    /// </summary>
    internal sealed class ExecutionTime
    {
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public long ElapsedMilliseconds => _stopwatch.ElapsedMilliseconds;

        public override string ToString()
        {
            return _stopwatch.ElapsedMilliseconds + " ms";
        }
    }
}
