/*
 * Base for device messages. Each subclass fixes a MESSAGE_ID, whether a synchronous reply is
 * expected, and a direction. It then fills the request list, the response list, or both.
 */
using System;
using RBA_SDK;
using System.Collections.Generic;

namespace RaldaRio.Commands
{
    public abstract class Command
    {
        internal Action<Object> Callback { get; set; }

        public virtual String Name { get; protected set; }
        public MESSAGE_ID MessageID { get; protected set; }
        public Boolean HasSynchronousResponse { get; protected set; }
        public Boolean HasLogHeader { get; protected set; }

        public CommandDirection FromTo { get; internal set; }

        public List<CommandParameter> RequestParameterList { get; set; }
        public List<CommandParameter> ResponseParameterList { get; internal set; }

        public Boolean IsFailed { get; set; }

        /// <summary>
        /// Leaves Name null, MessageID at its default and both lists null, because nothing is
        /// assigned through the base here.
        /// </summary>
        protected Command()
        {

        }

        /// <summary>
        /// low level command.
        /// you cannot use directly. use to override
        /// </summary>
        /// <param name="messageID"></param>
        /// <param name="hasSynchronousResponse"></param>
        /// <param name="fromTo"></param>
        protected Command(MESSAGE_ID messageID, Boolean hasSynchronousResponse, CommandDirection fromTo)
        {
            // GetType returns the runtime subclass even while the base constructor runs, so a
            // HardReset instance gets Name "HardReset".
            this.Name = this.GetType().Name;

            MessageID = messageID;

            HasSynchronousResponse = hasSynchronousResponse;
            FromTo = fromTo;
        }
    }
}
