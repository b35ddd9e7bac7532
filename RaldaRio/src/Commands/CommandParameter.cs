using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// One message parameter. A ValueAsByteArray, when set, is what is sent instead of Value.
    /// </summary>
    public class CommandParameter
    {
        public PARAMETER_ID ParameterId { get; set; }
        public string Value { get; set; }
        public byte[] ValueAsByteArray { get; set; }
    }
}
