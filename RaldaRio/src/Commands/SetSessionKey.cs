/*
 * Subclass built through Command's parameterless constructor, which assigns no message ID,
 * direction or lists.
 */
using RBA_SDK;
using System;

namespace RaldaRio.Commands
{
    public class SetSessionKey : Command
    {
        public SetSessionKey()
        {
            throw new NotImplementedException("'SetSessionKey' [MESSAGE_ID.M03_SET_SESSION_KEY].");
        }
    }
}
