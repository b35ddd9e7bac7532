/*
 * Picks message templates from a fixed list by type and parent command id, and hands out copies
 * made by MessageTemplate.Create so each caller gets its own lazily built node tree. Commands
 * match by their own id, and responses match when the command id is among their parent ids.
 * Unsolicited templates are all returned whatever id is passed. IsCommandWithResponse applies the
 * same response rule without making copies.
 */
using System.Collections.Generic;
using System.Linq;

namespace DeviceFramework.BinaryParser
{
    public class ParserTemplateBuilder : IParserTemplateBuilder
    {
        /// <summary>
        /// The list is kept by reference, not copied, so later changes to it show up in every
        /// lookup.
        /// </summary>
        public ParserTemplateBuilder(List<MessageTemplate> protocolMessages)
        {
            TemplatesInfo = protocolMessages;
        }

        /// <summary>
        /// Returns a cloned list of messages of a given type(Command, Response, Unsolicitied).
        /// </summary>
        /// <param name="tempType"></param>
        /// <param name="parentCommandId">if given only responses to the given command are returned</param>
        /// <returns></returns>
        public IReadOnlyList<MessageTemplate> GetTemplates(TemplateType tempType, string parentCommandId)
        {
            var templateMessages = new List<MessageTemplate>();
            // Any other template type returns an empty list; the result order follows the order of
            // the stored list.
            switch (tempType)
            {
                case TemplateType.Command:
                    foreach (var template in TemplatesInfo)
                    {
                        if (template.Type == TemplateType.Command && template.Id == parentCommandId)
                        {
                            templateMessages.Add(template.Create());
                        }
                    }
                    break;
                case TemplateType.Response:
                    foreach (var template in TemplatesInfo)
                    {
                        // Templates with a null ParentId never match, and a parent id must equal
                        // parentCommandId exactly.
                        if (template.Type == TemplateType.Response &&
                            template.ParentId != null &&
                            template.ParentId.Contains(parentCommandId))
                        {
                            templateMessages.Add(template.Create());
                        }
                    }
                    break;
                case TemplateType.Unsolicited:
                    foreach (var template in TemplatesInfo)
                    {
                        if (template.Type == TemplateType.Unsolicited)
                        {
                            templateMessages.Add(template.Create());
                        }
                    }
                    break;
            }
            return templateMessages;
        }

        public bool IsCommandWithResponse(string commandId)
        {
            // True as soon as one response template lists commandId among its parent ids; the list
            // is not copied or changed.
            return TemplatesInfo.Any(template => template.Type == TemplateType.Response &&
                                         template.ParentId != null &&
                                         template.ParentId.Contains(commandId));
        }

        private List<MessageTemplate> TemplatesInfo { get; set; }
    }
}
