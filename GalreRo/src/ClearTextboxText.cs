/*
 * Builds an XCTT command whose only field is the control ID.
 */
namespace GalreRo
{
    public class ClearTextboxText : FormCommandBase
    {
        public ClearTextboxText(string ControlID) : base("XCTT", ControlID)
        {
        }
    }
}
