using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace VeldaTo
{
    /// <summary>
    /// The members the point-of-sale program (022) calls: its log, its settings file, number and
    /// text helpers, and combo box helpers.
    /// </summary>
    public static partial class cUtilities
    {
        #region Log

        /// <summary>The program turns the log on or off from its settings (General/log).</summary>
        public static bool LogEnabled = true;
        /// <summary>Beside the settings file unless the program names another.</summary>
        public static string LogFilename = "";
        public static string HardwareLogFilename = "";
        private static readonly object logLock = new object();

        private static string DefaultLogFile(string name)
        {
            string dir = string.IsNullOrEmpty(CurrentConfigFilename) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(Path.GetFullPath(CurrentConfigFilename));
            return Path.Combine(dir, name);
        }

        private static string WriteLog(string filename, string message, bool clear)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message;
            if (!LogEnabled) return line;
            try
            {
                lock (logLock)
                {
                    if (clear) File.WriteAllText(filename, line + Environment.NewLine);
                    else File.AppendAllText(filename, line + Environment.NewLine);
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return line;
        }

        /// <summary>
        /// Appends a time-stamped line to the program log (clear starts the file anew; hardware
        /// also copies it to the hardware log) and returns the line.
        /// </summary>
        public static string Log(string message, bool clear = false, bool hardware = false)
        {
            string line = WriteLog(string.IsNullOrEmpty(LogFilename) ? DefaultLogFile("TaldeTo.log") : LogFilename, message, clear);
            if (hardware) WriteLog(string.IsNullOrEmpty(HardwareLogFilename) ? DefaultLogFile("TaldeToHardware.log") : HardwareLogFilename, message, clear);
            return line;
        }

        public static void Log_with_no_return_value(string message)
        {
            Log(message);
        }

        public static void Log_with_no_return_value(string message, bool clear)
        {
            Log(message, clear);
        }

        /// <summary>The device log; main also copies the line to the program log.</summary>
        public static string HardwareLog(string message, bool clear = false, bool main = false)
        {
            string line = WriteLog(string.IsNullOrEmpty(HardwareLogFilename) ? DefaultLogFile("TaldeToHardware.log") : HardwareLogFilename, message, clear);
            if (main) Log(message);
            return line;
        }

        #endregion

        #region Settings file

        /// <summary>The settings file in use (TaldeTo.cfg beside the exe unless the registry names another).</summary>
        public static string CurrentConfigFilename = "";
        /// <summary>The program's settings as one XML document (cConfiguration.ToXML).</summary>
        public static Func<string> ConfigurationXML;

        /// <summary>
        /// Writes the settings to filename (blank: the current file), keeping the previous file as
        /// .bak. quiet keeps a failure off the screen. Returns whether the file was written.
        /// </summary>
        public static bool Save(string filename = "", bool quiet = false)
        {
            return SaveSettings(filename, quiet, true);
        }

        public static bool SaveWithoutBackup(string filename = "", bool quiet = false)
        {
            return SaveSettings(filename, quiet, false);
        }

        private static bool SaveSettings(string filename, bool quiet, bool backup)
        {
            if (string.IsNullOrWhiteSpace(filename)) filename = CurrentConfigFilename;
            if (string.IsNullOrWhiteSpace(filename) || ConfigurationXML == null) return false;
            try
            {
                if (backup && File.Exists(filename)) File.Copy(filename, filename + ".bak", true);
                File.WriteAllText(filename, ConfigurationXML());
                return true;
            }
            catch (Exception ex)
            {
                Log("Unable to save settings to " + filename + " : " + ex.Message);
                if (!quiet) MessageBox.Show("Unable to save settings to " + filename + Environment.NewLine + ex.Message, "Settings");
                return false;
            }
        }

        #endregion

        #region Conversions

        public static int safe_str_to_int(string s)
        {
            return safe_str_to_int(s, 0);
        }

        public static double safe_str_to_double(string s)
        {
            return safe_str_to_double(s, 0);
        }

        /// <summary>Parses and rounds to decimals places (away from zero); blank or unparsable gives dflt.</summary>
        public static double safe_str_to_double(string s, double dflt, int decimals)
        {
            double d;
            if (!string.IsNullOrWhiteSpace(s) && double.TryParse(s.Trim(), out d)) return Math.Round(d, decimals, MidpointRounding.AwayFromZero);
            return dflt;
        }

        /// <summary>An amount as gateway text with two decimals ("12.50"); blank or unparsable gives dflt.</summary>
        public static string safe_str_to_amount(string s, string dflt)
        {
            double d;
            if (!string.IsNullOrWhiteSpace(s) && double.TryParse(s.Trim(), out d)) return d.ToString("0.00", CultureInfo.InvariantCulture);
            return dflt;
        }

        /// <summary>The first character of the text; blank gives dflt.</summary>
        public static char safe_str_to_char(string s, char dflt)
        {
            return string.IsNullOrEmpty(s) ? dflt : s[0];
        }

        /// <summary>Like safe_str_to_bool, for settings that may be left unset.</summary>
        public static bool? safe_str_to_nullable_bool(string s, bool? dflt)
        {
            if (string.IsNullOrWhiteSpace(s)) return dflt;
            string b = "|" + s.Trim().ToUpper() + "|";
            if ("|Y|YES|T|TRUE|1|".Contains(b)) return true;
            if ("|N|NO|F|FALSE|0|".Contains(b)) return false;
            return dflt;
        }

        public static double ToDoubleRound(string s, double dflt, int decimals)
        {
            return safe_str_to_double(s, dflt, decimals);
        }

        public static string TrimNullable(string s)
        {
            return s == null ? null : s.Trim();
        }

        // Amount comparisons within a tolerance (e.g. 0.01 for cents).
        public static bool IsEqual(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) < tolerance;
        }

        public static bool IsLess(double a, double b, double tolerance)
        {
            return a < b && !IsEqual(a, b, tolerance);
        }

        public static bool IsGreater(double a, double b, double tolerance)
        {
            return a > b && !IsEqual(a, b, tolerance);
        }

        /// <summary>"20240131" as "01/31/2024"; other text is returned as it is.</summary>
        public static string CCYYMMDD2MMDDYYYY(string s)
        {
            s = (s ?? "").Trim();
            if (s.Length != 8 || !s.All(char.IsDigit)) return s;
            return s.Substring(4, 2) + "/" + s.Substring(6, 2) + "/" + s.Substring(0, 4);
        }

        #endregion

        #region Text

        /// <summary>Substring that stops at the end of the text instead of throwing.</summary>
        public static string SafeSubString(string s, int start, int length)
        {
            if (string.IsNullOrEmpty(s) || start >= s.Length) return "";
            return s.Substring(start, Math.Min(length, s.Length - start));
        }

        /// <summary>The text before the first separator; all of it when there is none.</summary>
        public static string SubstringBefore(string s, string separator)
        {
            if (s == null) return null;
            int i = s.IndexOf(separator, StringComparison.Ordinal);
            return i >= 0 ? s.Substring(0, i) : s;
        }

        public static string remove_nonnumeric_chars(string s)
        {
            return new string((s ?? "").Where(char.IsDigit).ToArray());
        }

        /// <summary>The inner text of every &lt;token&gt; element, in order.</summary>
        public static List<string> XMLMulti(string raw_xml, string token)
        {
            List<string> result = new List<string>();
            string open = "<" + token + ">", close = "</" + token + ">";
            int at = 0;
            while (raw_xml != null)
            {
                int start = raw_xml.IndexOf(open, at, StringComparison.OrdinalIgnoreCase);
                if (start < 0) break;
                int end = raw_xml.IndexOf(close, start + open.Length, StringComparison.OrdinalIgnoreCase);
                if (end < 0) break;
                result.Add(raw_xml.Substring(start + open.Length, end - start - open.Length));
                at = end + close.Length;
            }
            return result;
        }

        /// <summary>Downloads a page as text; "" when it cannot be had.</summary>
        public static string HttpDownloadString(string url, int timeout_seconds, IWebProxy proxy = null)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 1000 * (timeout_seconds <= 0 ? 30 : timeout_seconds);
                request.Proxy = proxy;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log("HttpDownloadString(" + url + ") : " + ex.Message);
                return "";
            }
        }

        #endregion

        #region Controls

        /// <summary>Selects the item whose Value (or, for plain items, text) equals value; none found selects dflt.</summary>
        public static void ComboBox_Select_By_Value(ComboBox cmb, string value, int dflt = -1)
        {
            cmb.SelectedIndex = FindItem(cmb, value, true, dflt);
        }

        public static void ComboBox_Select_By_DisplayText(ComboBox cmb, string text, int dflt = -1)
        {
            cmb.SelectedIndex = FindItem(cmb, text, false, dflt);
        }

        /// <summary>For two-part items (code and name): either part may match, in any case.</summary>
        public static void ComboBox2_Select_By_Value(ComboBox cmb, string value, int dflt = -1)
        {
            value = (value ?? "").Trim();
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                object item = cmb.Items[i];
                var text = item.GetType().GetProperty("Text");
                var val = item.GetType().GetProperty("Value");
                if ((text != null && string.Equals((string)text.GetValue(item), value, StringComparison.OrdinalIgnoreCase)) ||
                    (val != null && string.Equals((string)val.GetValue(item), value, StringComparison.OrdinalIgnoreCase)))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            cmb.SelectedIndex = dflt < cmb.Items.Count ? dflt : -1;
        }

        private static int FindItem(ComboBox cmb, string wanted, bool by_value, int dflt)
        {
            wanted = wanted ?? "";
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                object item = cmb.Items[i];
                var val = by_value ? item.GetType().GetProperty("Value") : null;
                string s = val != null ? (string)val.GetValue(item) : cmb.GetItemText(item);
                if (string.Equals(s, wanted, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return dflt < cmb.Items.Count ? dflt : -1;
        }

        public static void EnableControl(Control control)
        {
            control.Enabled = true;
            control.BackColor = Color.White;
            control.ForeColor = Color.Black;
        }

        public static void DisableControl(Control control)
        {
            control.Enabled = false;
            control.BackColor = Color.WhiteSmoke;
            control.ForeColor = Color.Gray;
        }

        /// <summary>Moves a window that lies off every screen back onto the primary one.</summary>
        public static void ValidateFormCoordinates(Form form)
        {
            Rectangle bounds = form.Bounds;
            if (Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds))) return;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Left + Math.Max((area.Width - form.Width) / 2, 0), area.Top + Math.Max((area.Height - form.Height) / 2, 0));
        }

        /// <summary>Whether the configured receipt printer is one this machine has ("DEFAULT" is the default printer).</summary>
        public static bool validate_printer(string printer)
        {
            if (string.IsNullOrWhiteSpace(printer) || printer.ToUpper() == "NONE") return false;
            try
            {
                if (printer.ToUpper() == "DEFAULT") return new PrinterSettings().IsValid;
                return PrinterSettings.InstalledPrinters.Cast<string>().Any(p => string.Equals(p, printer, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private class CodeItem
        {
            public string Text { get; set; }
            public string Value { get; set; }
            public override string ToString() { return Text + " " + Value; }
        }

        private static readonly string[] us_states = {
            "AL", "Alabama", "AK", "Alaska", "AZ", "Arizona", "AR", "Arkansas", "CA", "California", "CO", "Colorado", "CT", "Connecticut",
            "DE", "Delaware", "DC", "District of Columbia", "FL", "Florida", "GA", "Georgia", "HI", "Hawaii", "ID", "Idaho", "IL", "Illinois",
            "IN", "Indiana", "IA", "Iowa", "KS", "Kansas", "KY", "Kentucky", "LA", "Louisiana", "ME", "Maine", "MD", "Maryland",
            "MA", "Massachusetts", "MI", "Michigan", "MN", "Minnesota", "MS", "Mississippi", "MO", "Missouri", "MT", "Montana",
            "NE", "Nebraska", "NV", "Nevada", "NH", "New Hampshire", "NJ", "New Jersey", "NM", "New Mexico", "NY", "New York",
            "NC", "North Carolina", "ND", "North Dakota", "OH", "Ohio", "OK", "Oklahoma", "OR", "Oregon", "PA", "Pennsylvania",
            "RI", "Rhode Island", "SC", "South Carolina", "SD", "South Dakota", "TN", "Tennessee", "TX", "Texas", "UT", "Utah",
            "VT", "Vermont", "VA", "Virginia", "WA", "Washington", "WV", "West Virginia", "WI", "Wisconsin", "WY", "Wyoming" };
        private static readonly string[] us_territories = {
            "AS", "American Samoa", "GU", "Guam", "MP", "Northern Mariana Islands", "PR", "Puerto Rico", "VI", "Virgin Islands",
            "AA", "Armed Forces Americas", "AE", "Armed Forces Europe", "AP", "Armed Forces Pacific" };
        private static readonly string[] provinces = {
            "AB", "Alberta", "BC", "British Columbia", "MB", "Manitoba", "NB", "New Brunswick", "NL", "Newfoundland and Labrador",
            "NS", "Nova Scotia", "NT", "Northwest Territories", "NU", "Nunavut", "ON", "Ontario", "PE", "Prince Edward Island",
            "QC", "Quebec", "SK", "Saskatchewan", "YT", "Yukon" };
        private static readonly string[] countries = {
            "US", "United States", "CA", "Canada", "MX", "Mexico", "GB", "United Kingdom", "IE", "Ireland", "FR", "France", "DE", "Germany",
            "IT", "Italy", "ES", "Spain", "NL", "Netherlands", "BE", "Belgium", "CH", "Switzerland", "AT", "Austria", "SE", "Sweden",
            "NO", "Norway", "DK", "Denmark", "FI", "Finland", "PT", "Portugal", "PL", "Poland", "AU", "Australia", "NZ", "New Zealand",
            "JP", "Japan", "CN", "China", "IN", "India", "BR", "Brazil", "AR", "Argentina", "ZA", "South Africa" };

        private static void AddCodes(ComboBox cmb, string[] code_name)
        {
            for (int i = 0; i < code_name.Length; i += 2) cmb.Items.Add(MakeItem(cmb, code_name[i], code_name[i + 1]));
        }

        /// <summary>Makes the program's own two-part item (code, name); CodeItem when it sets none.</summary>
        public static Func<string, string, object> CodeItemFactory;

        private static object MakeItem(ComboBox cmb, string code, string name)
        {
            return CodeItemFactory != null ? CodeItemFactory(code, name) : new CodeItem { Text = code, Value = name };
        }

        /// <summary>
        /// Fills a state box with two-part items (code, name): with not_applicable first an "N/A"
        /// entry; the check routes ECC and CER take the states alone, others also the territories;
        /// with_provinces adds Canada's provinces.
        /// </summary>
        public static void load_states_into_combobox(ComboBox cmb, bool not_applicable, bool states_only, bool with_provinces = false)
        {
            cmb.BeginUpdate();
            cmb.Items.Clear();
            if (not_applicable) cmb.Items.Add(MakeItem(cmb, "N/A", "Not Applicable"));
            AddCodes(cmb, us_states);
            if (!states_only) AddCodes(cmb, us_territories);
            if (with_provinces) AddCodes(cmb, provinces);
            cmb.EndUpdate();
            cmb.SelectedIndex = cmb.Items.Count > 0 ? 0 : -1;
        }

        /// <summary>Fills a country box with two-part items (ISO code, name), the United States first.</summary>
        public static void load_countries_into_combobox(ComboBox cmb)
        {
            cmb.BeginUpdate();
            cmb.Items.Clear();
            AddCodes(cmb, countries);
            cmb.EndUpdate();
            cmb.SelectedIndex = 0;
        }

        #endregion
    }
}
