/*
 * Builds the bare XSFM command, with no parameters.
 */
namespace GalreRo
{
    public class ShowForm : FormCommandBase
    {
        public ShowForm() : base("XSFM")
        {
        }
    }
}
