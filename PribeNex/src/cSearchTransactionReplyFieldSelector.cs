/*
 * Keeps the list of fields chosen for search-transaction replies. The list is stored in
 * configuration as one pipe-delimited string. Show_DialogBox lets the user edit it, saves it, and
 * reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeNex
{
    public class cSearchTransactionReplyFieldSelector
    {
        public List<String> SelectedFields = new List<string>();

        public cSearchTransactionReplyFieldSelector()
        {
            this.LoadFromConfig();
        }

        /// <summary>
        /// Splits the stored string on '|', so "A|B" becomes ["A","B"]. A blank or whitespace
        /// string gives an empty list.
        /// </summary>
        public void LoadFromConfig()
        {
            this.SelectedFields.Clear();
            String MultiFieldsString = cConfiguration.SearchTransactionReplySelectedFields;
            if (!String.IsNullOrWhiteSpace(MultiFieldsString))
            {
                this.SelectedFields = MultiFieldsString.Split('|').ToList<String>();
            }
        }

        /// <summary>
        /// Only an OK result changes anything. The new list is joined with '|', stored, and saved,
        /// then read back so SelectedFields matches the stored string. Cancel returns false and
        /// leaves the list as it was.
        /// </summary>
        public Boolean Show_DialogBox()
        {
            frmDialogFieldSelector d = new frmDialogFieldSelector(0,0,0.0);
            d.LoadCurrentFields(this.SelectedFields);
            if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.SelectedFields = d.SaveCurrentFields();
                cConfiguration.SearchTransactionReplySelectedFields =String.Join("|",this.SelectedFields.ToArray());
                cUtilities.SaveWithoutBackup("", true);
                this.LoadFromConfig();
                return true;
            }
            return false;
        }
    }
}
