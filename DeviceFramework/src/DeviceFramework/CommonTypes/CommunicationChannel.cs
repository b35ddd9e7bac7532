/*
 * Describes a communication channel by an identifier, name and description; the debugger shows it
 * by its Name, unquoted.
 */
using System.Diagnostics;

namespace DeviceFramework.CommonTypes
{
    [DebuggerDisplay("{Name,nq}")]
    public class CommunicationChannel
    {
        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
    }
}
