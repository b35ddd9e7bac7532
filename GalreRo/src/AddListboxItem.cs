/*
 * Builds an XALI command from control ID, item index, item text and keep-copy flag fields.
 */
namespace GalreRo
{
    public class AddListboxItem : FormCommandBase
    {
        public AddListboxItem(string controlID, string itemIndex, string itemText, string keepCopyFlag) : base("XALI", controlID, itemIndex, itemText, keepCopyFlag)
        {
        }
    }
}
