using System.Diagnostics;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// A named value: a command parameter, or a tag and its value read from the device.
    /// </summary>
    [DebuggerDisplay("{Id,nq}: {Value}")]
    public struct Parameter
    {
        public string Id { get; private set; }
        public object Value { get; private set; }

        public Parameter(string id) : this(id, null)
        {
        }

        public Parameter(string id, object value) : this()
        {
            Id = id;
            Value = value;
        }
    }
}
