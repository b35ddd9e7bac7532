/*
 * Builds an XRTT command carrying a control ID and text as separate fields.
 */
namespace GalreRo
{
    public class ReplaceTextboxText : FormCommandBase
    {
        public ReplaceTextboxText(string ControlID, string text) : base("XRTT", ControlID, text)
        {
        }
    }
}
