/*
 * Each tick of the 50 ms timer walks the open forms, skips hidden ones and those already given a
 * DialogResult, so every dialog is answered only once, and notes each answer in Seen in the order
 * met. Choose can be changed between steps; Dispose stops the answering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PribeNex.Tests
{
    /// <summary>
    /// Answers the program's modal dialogs from a UI timer: notes each one ("title: message") and
    /// presses the button named Choose (else OK / the first). A reboot countdown is skipped ahead to
    /// its connection tests.
    /// </summary>
    internal sealed class DialogAnswers : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        public string Choose;
        /// <summary>
        /// This is the Windows Forms timer, so its ticks run on the UI thread and only fire while
        /// that thread pumps messages.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };

        public DialogAnswers(string choose = null)
        {
            Choose = choose;
            // The private seconds field is looked up once and reused on each tick.
            FieldInfo seconds = typeof(frmDialogCountdown).GetField("seconds", BindingFlags.Instance | BindingFlags.NonPublic);
            timer.Tick += (s, e) =>
            {
                // Copied with ToList because closing a dialog changes OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Visible || f.DialogResult != DialogResult.None) continue;
                    if (f is frmDialog d)
                    {
                        Seen.Add(d.Controls.Find("lblTitle", true)[0].Text + ": " + d.lblMessage.Text);
                        // The first visible Yes, OK or No button whose text equals Choose wins;
                        // otherwise OK if visible, else Yes. With Choose "No" and No shown, No is
                        // pressed.
                        Button b = new[] { d.btnYes, d.btnOk, d.btnNo }.FirstOrDefault(x => x.Visible && x.Text == Choose) ?? (d.btnOk.Visible ? d.btnOk : d.btnYes);
                        d.DialogResult = b.DialogResult;
                    }
                    else if (f is frmDialogCountdown c)
                    {
                        if (!Seen.Contains("countdown")) Seen.Add("countdown");
                        // Any countdown above one second is cut to one, and "countdown" is noted
                        // only once.
                        if ((int)seconds.GetValue(c) > 1) seconds.SetValue(c, 1);
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        // A message box is noted by its title alone.
                        Seen.Add(f.Text);
                        f.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
