/*
 * Builds an XSLT command from a control ID and an item index field.
 */
namespace GalreRo
{
    public class SetListboxTopItem : FormCommandBase
    {
        public SetListboxTopItem(string controlID, string itemIndex) : base("XSLT", controlID, itemIndex)
        {
        }
    }
}
