/*
 * Pairs a command status code with an optional message and derives completion and cancellation
 * checks from the code. IsNotCompleted is true for every code except Completed, cancellations
 * included.
 */
using System;
using System.Diagnostics;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Status code and message of a device operation.
    /// </summary>
    [DebuggerDisplay("{Code,nq}: {Message,nq}")]
    public class ResultType
    {
        public CommandStatusType Code { get; set; }
        public string Message { get; set; }

        public ResultType()
        {
        }

        public ResultType(CommandStatusType code, string message)
        {
            Code = code;
            Message = message;
        }

        public bool IsCompleted => Code == CommandStatusType.Completed;
        public bool IsNotCompleted => !IsCompleted;
        /// <summary>
        /// Counts both cancellation codes, so a cancellation by the attendant is still a
        /// cancellation.
        /// </summary>
        public bool IsCancelled => Code == CommandStatusType.Cancelled || Code == CommandStatusType.CancelledByAttendant;

        /// <summary>
        /// Returns a new instance on each access, so a caller can set its Message without affecting
        /// other callers.
        /// </summary>
        public static ResultType Completed => new ResultType(CommandStatusType.Completed, null);

        public override string ToString()
        {
            // Prints just the code when there is no message, e.g. "Completed".
            return String.IsNullOrEmpty(Message) ? Code.ToString() : Code + ": " + Message;
        }
    }
}
