/*
 * Builds an XCLB command whose only field is the control ID.
 */
namespace GalreRo
{
    public class ClearListbox : FormCommandBase
    {
        public ClearListbox(string controlID) : base("XCLB", controlID)
        {
        }
    }
}
