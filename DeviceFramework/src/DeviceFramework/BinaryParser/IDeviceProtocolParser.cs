/*
 * Declares parse outcomes, message template kinds and a parser contract. The parser parses raw
 * data either against a known command or on its own, and builds commands from an id and
 * parameters.
 */
using System.Collections.Generic;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.BinaryParser
{
    public enum ParsingResult
    {
        Complete,
        Incomplete,
        Invalid,
        Failed
    }

    public enum TemplateType
    {
        Command,
        Response,
        Unsolicited
    }

    public interface IDeviceProtocolParser
    {
        /// <summary>
        /// TryParse returns ParsingResults, a type distinct from the ParsingResult enum declared
        /// above.
        /// </summary>
        ParsingResults TryParse(ICommand command, object dataToParse);
        ParsingResults TryParse(object dataToParse);
        ICommand CreateCommand(string id, CommandParams cmdParams, bool isResponseOptional = false, int responseTimeout = 0, IEnumerable<ICommand> cancellationCallback = null);
    }
}
