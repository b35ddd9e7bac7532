using System;
using System.Text;
using System.Windows.Forms;

namespace PribeNex
{
    /// <summary>
    /// Watches the point-of-sale screen's keystrokes for a keyboard-wedge card swipe: a track
    /// begins with '%' (track 1) or ';' (track 2), arrives faster than typing and ends with '?'
    /// and Enter. A swipe is kept out of the focused box and handed to the screen's card number,
    /// where the submit path takes it as MagStripe; anything else is given back as typed.
    /// </summary>
    public class cCapture
    {
        private readonly cGlobal global;
        private frmPointOfSale pos;
        private readonly StringBuilder buffer = new StringBuilder();
        private readonly Timer timeout = new Timer();
        private DateTime lastKey;

        /// <summary>"1", "2" or "" for either track.</summary>
        public string TrackType = "";
        public bool Capturing = false;

        public cCapture(cGlobal global)
        {
            this.global = global;
            timeout.Tick += (s, e) => Finish();
        }

        /// <summary>Framed track data of the given type ("1", "2", or either), long enough to be a swipe.</summary>
        public bool IsValid(string track, string tracktype)
        {
            if (string.IsNullOrEmpty(track)) return false;
            string t = track.Trim().ToUpper();
            if (t.Length < Math.Max(cConfiguration.magswipe_swipe_length_threshold, 3) || !t.EndsWith("?")) return false;
            bool track1 = t.StartsWith("%B"), track2 = t.StartsWith(";");
            if (tracktype == "1") return track1;
            if (tracktype == "2") return track2;
            return track1 || track2;
        }

        /// <summary>Whether text in the card number box can be reader data rather than a typed number.</summary>
        public bool IsValid2(string text)
        {
            string t = (text ?? "").Trim().ToUpper();
            return t.StartsWith("%") || t.StartsWith(";") || IsValid(t, "");
        }

        /// <summary>Hands a finished swipe to the point-of-sale screen.</summary>
        public void Submit(string track)
        {
            Capturing = false;
            if (pos == null || pos.IsDisposed) return;
            Action put = () => { pos.txtCardNumber.Text = track.Trim(); };
            if (pos.InvokeRequired) pos.BeginInvoke(put); else put();
        }

        /// <summary>
        /// Starts watching the screen (again, after the reader settings change). A reader type of
        /// NONE watches nothing.
        /// </summary>
        public void Initialize_MagSwipe_Watchers(frmPointOfSale form, bool first_time = true)
        {
            if (pos != null) pos.KeyPress -= OnKeyPress;
            pos = form;
            Capturing = false;
            buffer.Clear();
            string type = (cConfiguration.magswipe_type ?? "NONE").ToUpper();
            TrackType = type.Contains("TRACK1") ? "1" : type.Contains("TRACK2") ? "2" : "";
            timeout.Interval = Math.Max(cConfiguration.magswipe_keyboard_timeout, 50);
            if (type == "NONE" || type == "") return;
            pos.KeyPreview = true;
            pos.KeyPress += OnKeyPress;
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            DateTime now = DateTime.Now;
            if (!Capturing)
            {
                if (e.KeyChar != '%' && e.KeyChar != ';') return;
                Capturing = true;
                buffer.Clear();
            }
            else if ((now - lastKey).TotalMilliseconds > Math.Max(cConfiguration.magswipe_keyboard_sampling_rate, 1) * 10)
            {
                // Slower than a reader sends: a person is typing.
                Finish();
                return;
            }
            lastKey = now;
            e.Handled = true;
            if (e.KeyChar == '\r') { Finish(); return; }
            buffer.Append(e.KeyChar);
            timeout.Stop();
            timeout.Start();
        }

        private void Finish()
        {
            timeout.Stop();
            string data = buffer.ToString();
            buffer.Clear();
            Capturing = false;
            if (data.Length == 0) return;
            if (IsValid(data, TrackType)) { Submit(data); return; }
            if (cConfiguration.magswipe_discard_invalid_swipes && (data.StartsWith("%") || data.StartsWith(";")) && data.EndsWith("?")) return;
            TextBox box = pos == null ? null : pos.ActiveControl as TextBox;
            if (box != null) box.SelectedText = data;
        }
    }
}
