using System;

namespace DeviceFramework.BinaryParser
{
    /// <summary>
    /// Outcome of a parse or build step: its status, the data it produced (bytes parsed, built
    /// bytes or a converted value) and a message that callers prepend context to on the way up.
    /// </summary>
    public class ParsingResults
    {
        public ParsingResult Result { get; private set; }
        public object Data { get; private set; }
        public string Message { get; private set; }

        public bool IsComplete => Result == ParsingResult.Complete;
        public bool IsError => Result != ParsingResult.Complete;

        private ParsingResults(ParsingResult result, object data, string message)
        {
            Result = result;
            Data = data;
            Message = message;
        }

        public static ParsingResults Complete(object data = null) => new ParsingResults(ParsingResult.Complete, data, null);
        public static ParsingResults Incomplete(string message) => new ParsingResults(ParsingResult.Incomplete, null, message);
        public static ParsingResults Invalid(string message) => new ParsingResults(ParsingResult.Invalid, null, message);
        public static ParsingResults Failed(string message) => new ParsingResults(ParsingResult.Failed, null, message);

        /// <summary>
        /// Same status and data, with the caller's context in front of the message.
        /// </summary>
        public ParsingResults PrependMessage(string message)
        {
            return new ParsingResults(Result, Data, String.IsNullOrEmpty(Message) ? message : message + " " + Message);
        }

        public override string ToString()
        {
            return Result + (String.IsNullOrEmpty(Message) ? "" : ": " + Message);
        }
    }
}
