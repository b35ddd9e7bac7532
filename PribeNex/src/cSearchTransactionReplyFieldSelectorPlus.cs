/*
 * Does the same job as cSearchTransactionReplyFieldSelector but with the
 * frmDialogFieldSelectorPlus dialog. It reads and writes the same
 * SearchTransactionReplySelectedFields setting, so the two selectors share one stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeNex
{
    public class cSearchTransactionReplyFieldSelectorPlus
    {
        public List<String> SelectedFields = new List<string>();

        public cSearchTransactionReplyFieldSelectorPlus()
        {
            this.LoadFromConfig();
        }

        /// <summary>
        /// Splits the stored value on '|'. An empty or whitespace setting leaves SelectedFields
        /// empty.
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
        /// On OK, the edited list overwrites the shared setting and is saved. It is then reloaded,
        /// so SelectedFields holds exactly what was stored. Any other dialog result returns false
        /// and changes nothing.
        /// </summary>
        public Boolean Show_DialogBox()
        {
            frmDialogFieldSelectorPlus d = new frmDialogFieldSelectorPlus();
            d.LoadCurrentFields(this.SelectedFields);
            if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.SelectedFields = d.SaveCurrentFields();
                cConfiguration.SearchTransactionReplySelectedFields = String.Join("|", this.SelectedFields.ToArray());
                cUtilities.SaveWithoutBackup("", true);
                this.LoadFromConfig();
                return true;
            }
            return false;
        }
    }
}
