/*
 * Builds an XGPV command from control ID, property name and property type fields.
 */
namespace GalreRo
{
    public class GetPropValue : FormCommandBase
    {
        public GetPropValue(string controlID, string propName, string propType) : base("XGPV", controlID, propName, propType)
        {
        }
    }
}
