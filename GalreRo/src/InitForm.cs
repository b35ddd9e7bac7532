/*
 * Builds XIFM from the form name and "1" or "0" for the disable flag.
 */
namespace GalreRo
{
    public class InitForm : FormCommandBase
    {
        public InitForm(string formName, bool disbleFormAfterEvent) : base("XIFM", formName, disbleFormAfterEvent ? "1" : "0")
        {
        }
    }
}
