/*
 * Builds a command by taking the first command template for its id, and identifies an incoming
 * byte array by trying templates in turn. CommandQueue tries the response templates of the command
 * in process first, then the unsolicited templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;

namespace DeviceFramework.BinaryParser
{
    /// <summary>
    /// Builds commands from the message templates and parses device messages against them. A
    /// message matches the first template that parses all of its bytes.
    /// </summary>
    public class BinaryProtocolParser : IDeviceProtocolParser
    {
        private readonly IParserTemplateBuilder _templates;
        private readonly ILogger _log;

        public BinaryProtocolParser(IParserTemplateBuilder templates, ILogger log)
        {
            _templates = templates;
            // A null logger becomes Loggers.Void, so the rest of the class never checks _log for
            // null.
            _log = log ?? Loggers.Void;
        }

        public ICommand CreateCommand(string id, CommandParams cmdParams, bool isResponseOptional = false, int responseTimeout = 0, IEnumerable<ICommand> cancellationCallback = null)
        {
            // Only the first template for the id is built, and an unknown id throws instead of
            // returning an error result.
            var template = _templates.GetTemplates(TemplateType.Command, id).FirstOrDefault();
            if (template == null)
                throw new ArgumentException("Unknown command '" + id + "'", nameof(id));

            // A null cmdParams is built as an empty parameter set, so a template without
            // parameters needs nothing from the caller.
            var built = template.RootNode.Build(cmdParams ?? new CommandParams(null));
            if (built.IsError)
                throw new ArgumentException("Building command '" + id + "' failed. " + built.Message, nameof(cmdParams));

            // The processed-template text is produced only when the logger takes parsing output.
            if (_log.Supports(LogLevel.Parsing))
                _log.Write(template.ProcessedTemplateToString(), LogLevel.Parsing);

            return new Command(id, template, (byte[])built.Data, _templates.IsCommandWithResponse(id),
                isResponseOptional, responseTimeout, cancellationCallback);
        }

        /// <summary>
        /// Parses the data as a response of the command; Data is the parsed MessageTemplate.
        /// </summary>
        public ParsingResults TryParse(ICommand command, object dataToParse)
        {
            return TryParse(_templates.GetTemplates(TemplateType.Response, command.Name), dataToParse);
        }

        /// <summary>
        /// Parses the data as an unsolicited message; Data is the parsed MessageTemplate.
        /// </summary>
        public ParsingResults TryParse(object dataToParse)
        {
            return TryParse(_templates.GetTemplates(TemplateType.Unsolicited, null), dataToParse);
        }

        private ParsingResults TryParse(IEnumerable<MessageTemplate> templates, object dataToParse)
        {
            var data = dataToParse as byte[];
            if (data == null)
                return ParsingResults.Invalid("The data to parse is not a byte array.");

            var last = ParsingResults.Failed("No template matches the message.");
            foreach (var template in templates)
            {
                // Each template parses from offset 0 with new length counters, and on success Data
                // holds the bytes consumed, e.g. 5 when a 5-byte message matches to its end.
                var result = template.RootNode.Parse(data, 0, new LengthCounters());
                if (result.IsComplete && (int)result.Data == data.Length)
                {
                    if (_log.Supports(LogLevel.Parsing))
                        _log.Write(template.ProcessedTemplateToString(), LogLevel.Parsing);
                    return ParsingResults.Complete(template);
                }
                // A complete parse that stops short of the end also fails. Only the last
                // template's failure is returned, prefixed with its id; with no templates the
                // default message stays.
                last = result.IsComplete ? ParsingResults.Failed(template.Id + ": bytes left over.") : result.PrependMessage(template.Id + ":");
            }
            return last;
        }
    }
}
