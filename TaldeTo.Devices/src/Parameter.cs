/*
 * Carries a string Value in two forms: keyed by a ParameterId, or located by name, group and
 * index.
 */
namespace TaldeTo.Devices
{
    public abstract class Parameter
    {
        public string Value;
    }

    public class ValueParameter : Parameter
    {
        public ParameterId ParameterId;
    }

    public class DFSParameter : Parameter
    {
        public string Name;
        public string Group;
        public string Index;
    }
}
