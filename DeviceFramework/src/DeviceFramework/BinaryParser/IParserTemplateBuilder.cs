/*
 * Supplies templates by type and parent command, and says whether a command has a response.
 */
using System.Collections.Generic;

namespace DeviceFramework.BinaryParser
{
    public interface IParserTemplateBuilder
    {
        IReadOnlyList<MessageTemplate> GetTemplates(TemplateType tempType, string parentCommandId);
        bool IsCommandWithResponse(string commandId);
    }
}
