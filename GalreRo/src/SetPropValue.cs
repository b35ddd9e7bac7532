/*
 * Builds an XSPV command from control ID, property name, property type and value fields.
 */
namespace GalreRo
{
    public class SetPropValue : FormCommandBase
    {
        public SetPropValue(string controlID, string propName, string propType, string propValue) : base("XSPV", controlID, propName, propType, propValue)
        {
        }
    }
}
