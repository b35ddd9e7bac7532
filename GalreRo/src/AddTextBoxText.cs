/*
 * Builds an XATT command carrying a control ID and text as separate fields.
 */
namespace GalreRo
{
    public class AddTextboxText : FormCommandBase
    {
        public AddTextboxText(string ControlID, string text) : base("XATT", ControlID, text)
        {
        }
    }
}
