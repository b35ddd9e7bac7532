/*
 * Builds the bare XCLS command, which has no parameters or separators.
 */
namespace GalreRo
{
    public class ClearScreen : FormCommandBase
    {
        public ClearScreen() : base("XCLS")
        {
        }
    }
}
