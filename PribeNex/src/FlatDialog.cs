using System.Collections.Generic;
using System.Windows.Forms;

namespace PribeNex
{
    /// <summary>
    /// This came from a bunch of shopping list of functions for unified dialog
    /// style that's easier to read and modify than the MS' function zoo
    /// </summary>
    public static class FlatDialog
    {
        /// <summary>
        /// modeless yes/no choice popup
        /// </summary>
        /// <param name="message">a long message needing a message box because the status line is too short</param>
        /// <param name="title">goes in the message box title</param>
        /// <returns>true for yes, false for no</returns>
        public static bool Confirmation(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            // The prompt is logged before the dialog opens, so the log shows it even if the dialog
            // never returns normally.
            cUtilities.Log("Flat Dialog Confirmation (" + title + ") " + message);

            frmDialog d = new frmDialog(message, title, height, width, fontsize);
            // With OK hidden, Escape maps to No and Enter to Yes. Any result other than Yes counts
            // as not confirmed.
            d.btnOk.Visible = false;
            DialogResult result = d.ShowDialog();
            if (result == DialogResult.Yes) cUtilities.Log("Confirmed"); else cUtilities.Log("Not Confirmed");
            return (result == DialogResult.Yes);
        }


        /// <summary>
        /// modeless message that provides its own ok button to exit
        /// </summary>
        public static void Announcement(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            cUtilities.Log("Flat Dialog Announcement (" + title + ") " + message);

            frmDialog d = new frmDialog(message, title, height, width, fontsize);
            // With OK as the only visible button, both Enter and Escape close the dialog through
            // it.
            d.btnYes.Visible = false;
            d.btnNo.Visible = false;
            d.ShowDialog();
        }

        /// <summary>
        /// modeless message that provides its own ok button to exit and uses the multi-line text box
        /// for more complex data that needs the whitespace formatting to be read properly
        /// </summary>
        public static void MultiLineMessageText(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            cUtilities.Log("Flat Dialog Announcement (" + title + ") " + message);

            // The label is left empty so that only the fixed-pitch text box shows, which keeps the
            // column alignment of the message.
            frmDialog d = new frmDialog("", title, height, width, fontsize);
            d.btnYes.Visible = false;
            d.btnNo.Visible = false;
            d.btnOk.Visible = true;
            d.tbMultiLineMessage.Text = message;
            d.tbMultiLineMessage.Visible = true;
            d.ShowDialog();
        }

        /// <summary>
        /// returns the number of the button in the array i. yes/ok are numbered left to right (0-2)
        /// </summary>
        public static int Choice(string message, List<string> choices, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            // Bad arguments show a notice and return -1, the same value as an unrecognised close,
            // so callers must treat -1 as no choice made.
            if (choices == null)
            {
                Announcement("Choice() must be provided an options list as its choices parameter", "Programming Error");
                return -1;
            }
            if (choices.Count == 0 || choices.Count > 3)
            {
                Announcement("Choice() must be provided 1 to 3 options in its choices parameter", "Programming Error");
                return -1;
            }

            cUtilities.Log("Flat Dialog Choice (" + title + ") " + message);

            frmDialog d = new frmDialog(message, title, height, width, fontsize);

            switch (choices.Count)
            {
                case 1:
                    // A single choice is logged before the dialog is shown and always returns 0,
                    // however the dialog is closed.
                    cUtilities.Log(choices[0] + " chosen");
                    d.btnYes.Visible = false;
                    d.btnNo.Visible = false;
                    d.btnOk.Text = choices[0];
                    d.ShowDialog();
                    return 0;
                case 2:
                    // Two choices map to Yes (0) and No (1), and any result other than Yes returns
                    // 1.
                    d.btnOk.Visible = false;
                    d.btnYes.Text = choices[0];
                    d.btnNo.Text = choices[1];
                    DialogResult result2 = d.ShowDialog();
                    if (result2 == DialogResult.Yes) cUtilities.Log(choices[0] + " chosen"); else cUtilities.Log(choices[1] + " chosen");
                    return (result2 == DialogResult.Yes) ? 0 : 1;
                default:
                    // Yes, OK and No sit left to right at x = 2, 122 and 242, so the returned
                    // index matches the on-screen order.
                    d.btnYes.Text = choices[0];
                    d.btnOk.Text = choices[1];
                    d.btnNo.Text = choices[2];
                    DialogResult result3 = d.ShowDialog();
                    switch (result3)
                    {
                        case DialogResult.Yes:
                            cUtilities.Log(choices[0] + " chosen");
                            return 0;
                        case DialogResult.OK:
                            cUtilities.Log(choices[1] + " chosen");
                            return 1;
                        case DialogResult.No:
                            cUtilities.Log(choices[2] + " chosen");
                            return 2;
                        default:
                            // This is reached when the dialog closes without any of the three
                            // button results.
                            return -1;
                    }
            }
        }



        /// <summary>
        /// returns the number of the button in the array i. yes/ok are numbered left to right (0-2)
        /// </summary>
        public static int ChoiceWithGrid(string message, List<string> choices, Dictionary<string, string> gridfields, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            if (choices == null)
            {
                Announcement("Choice() must be provided an options list as its choices parameter", "Programming Error");
                return -1;
            }
            if (choices.Count == 0 || choices.Count > 3)
            {
                Announcement("Choice() must be provided 1 to 3 options in its choices parameter", "Programming Error");
                return -1;
            }

            frmDialog d = new frmDialog(message, title, height, width, fontsize);
            // The grid is only shown when there are fields, and otherwise the message label fills
            // the dialog as in Choice.
            if (gridfields != null && gridfields.Count >0)
            {
                // Rows.Add is not allowed on a data-bound grid, so any binding is cleared first.
                d.dgvDetails.DataSource = null;

                foreach (KeyValuePair<string, string> kvp in gridfields)
                {
                    d.dgvDetails.Rows.Add(kvp.Key, kvp.Value);
                }
                // The message shrinks to a 30-pixel strip at the top, and the grid takes the
                // remaining space above the buttons.
                d.lblMessage.Dock = DockStyle.Top;
                d.lblMessage.Height = 30;
                d.dgvDetails.Dock=DockStyle.Fill;
                d.dgvDetails.Visible = true;
            }


            if (choices.Count == 1)
            {
                d.btnYes.Visible = false;
                d.btnNo.Visible = false;
                d.btnOk.Text = choices[0];
                d.ShowDialog();
                return 0;
            }
            if (choices.Count == 2)
            {
                d.btnOk.Visible = false;
                d.btnYes.Text = choices[0];
                d.btnNo.Text = choices[1];
                return (d.ShowDialog() == DialogResult.Yes) ? 0 : 1;
            }

            d.btnYes.Text = choices[0];
            d.btnOk.Text = choices[1];
            d.btnNo.Text = choices[2];
            DialogResult result3 = d.ShowDialog();
            switch (result3)
            {
                case DialogResult.Yes:
                    return 0;
                case DialogResult.OK:
                    return 1;
                case DialogResult.No:
                    return 2;
                default:
                    return -1;
            }
        }
    }
}
