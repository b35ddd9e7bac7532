using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// A terminal message that also carries EMV tags; the tag list is never null.
    /// </summary>
    public abstract class CommandEMV : Command
    {
        public List<EMVTag> EMVTagList { get; set; }

        protected CommandEMV(MESSAGE_ID messageID, bool hasSynchronousResponse, CommandDirection fromTo)
            : this(messageID, null, hasSynchronousResponse, fromTo)
        {
        }

        protected CommandEMV(MESSAGE_ID messageID, List<EMVTag> emvTags, bool hasSynchronousResponse, CommandDirection fromTo)
            : base(messageID, hasSynchronousResponse, fromTo)
        {
            EMVTagList = emvTags ?? new List<EMVTag>();
        }
    }
}
