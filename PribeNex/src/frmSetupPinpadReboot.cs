/*
 * Loads the pinpad reboot settings from cConfiguration into the form's controls each time it is
 * embedded, and writes every one of them back when Save is chosen. OnEmbed fills the controls,
 * clears the change list, then applies per-device floors to both reconnect delays. From then on,
 * every ValueChanged, TextChanged or SelectedValueChanged event records its control's Name in
 * ChangedFields. When the form is left, OnUnEmbed uses that list to decide whether to ask about
 * saving. The Yes/No combos also show or hide their dependent rows through the two
 * update…FieldVisibility methods.
 */
using System;
using System.Windows.Forms;
using NorlaZa;
using TaldeTo;
using System.Collections.Generic;
using System.Linq;

namespace PribeNex
{
    public partial class frmSetupPinpadReboot : frmEmbeddableForm
    {
        /// <summary>
        /// Holds the Name of each control edited since the last load, save or cancel, with no
        /// duplicates. A non-empty list means there are unsaved edits.
        /// </summary>
        List<string> ChangedFields = new List<string>();
        /// <summary>
        /// Target form passed to Global.ShowForm after Save or Cancel. OnUnEmbed overwrites it, so
        /// clicking Save directly returns to the default.
        /// </summary>
        public string nextFormName = "FRMPOINTOFSALE";

        public frmSetupPinpadReboot(cGlobal global)//Constructor, set up the form
        {
            // Must run first, so that this.Controls holds the designer's controls when it is
            // handed to the resizing setup.
            InitializeComponent();

            Global = global;
            Initialize_Form_Resizing_Controls(this.Controls);
            Install_SelectAll_Handlers();
        }

        private void frmSetupPinpadReboot_Resize(object sender, EventArgs e)
        {
            Resize_Form_Controls(false);
        }

        public override void OnEmbed()
        {
            base.OnEmbed();

            // Load all config values
            numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 0m; // an earlier opening raised it; EnforcePinpadDeviceMinimums sets it again
            this.cmbRebootOnStartup.SelectedIndex = cConfiguration.PinpadStartupReboot ? 0 : 1;
            // NumericUpDown throws if Value is set outside Minimum..Maximum, which is 0–999 here,
            // 0–59 for the minute boxes and 0–24 for the hour.
            this.numStartupRebootPeriod.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootPeriod, 0);
            this.numStartupRebootPeriodMinute.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootPeriodMinute, 0);
            this.numStartupRebootDelay.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootDelay, 0);
            this.cmbStartupRebootTest.SelectedIndex = cConfiguration.PinpadStartupRebootTest ? 0 : 1;
            this.numStartupRebootTestCount.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootTestCount, 0);
            this.numStartupRebootTestDelay.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootTestDelay, 0);
            // Only the exact stored text "AFTERTRX" selects the second item. Any other value shows
            // the first item and is saved back as "NONE".
            this.cmbStartupRebootFileProcessingRule.SelectedIndex = cConfiguration.PinpadStartupRebootFileProcessingRule == "AFTERTRX" ? 1 : 0;
            this.cmbRebootOnSchedule.SelectedIndex = cConfiguration.PinpadScheduledReboot ? 0 : 1;
            this.numScheduledRebootHour.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootHour, 0);
            this.numScheduledRebootMinute.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootMinute, 0);
            // The comparison is case-sensitive, so "pm" loads as the first item. Save always
            // writes "AM" or "PM" in upper case.
            this.cmbScheduledRebootAMPM.SelectedIndex = cConfiguration.PinpadScheduledRebootAMPM == "PM" ? 1 : 0;
            this.numScheduledRebootPeriod.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootPeriod, 0);
            this.numScheduledRebootPeriodMinute.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootPeriodMinute, 0);
            this.numScheduledRebootDelay.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootDelay, 0);
            this.cmbScheduledRebootTest.SelectedIndex = cConfiguration.PinpadScheduledRebootTest ? 0 : 1;
            this.numScheduledRebootTestCount.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootTestCount, 0);
            this.numScheduledRebootTestDelay.Value = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootTestDelay, 0);
            // Shown for information only; btnSave_Click never writes it back.
            this.lblLastRebootValue.Text = cConfiguration.LastPinpadReboot.ToString("G");

            // Every assignment above fired a change handler, so this clear stops a freshly loaded
            // form from counting as edited.
            ChangedFields.Clear();

            // This runs after the clear, so a delay raised here to meet its floor fires
            // ValueChanged and counts as an unsaved change.
            this.EnforcePinpadDeviceMinimums();

            cmbRebootOnStartup.Focus();
        }

        /// <summary>
        /// Enforces minimum delays for Verifone and Ingenico devices.
        /// </summary>
        private void EnforcePinpadDeviceMinimums()
        {
            // Verifone requires a bare minimum delay of 120s for safety
            if (this.Global.DeviceMake.ToUpper().Contains("VERIFONE"))
            {
                // The make test upper-cases first, so it ignores case. The first branch that
                // matches wins, and both reconnect delays always share one floor.
                numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 120m;
            }
            // Ingenico sets the minimum delays according to device model
            else if (this.Global.DeviceMake.ToUpper().Contains("INGNAR"))
            {
                switch (this.Global.DeviceModel.ToUpper())
                {
                    case "IUP250":
                        // Every case but the second gives the same 60 s as the default. Only that
                        // one lowers the floor, to 45 s.
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m; // I Type 60s
                        break;
                    case "IPP320":
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 45m; // H, L and T Type 45s
                        break;
                    case "IPP350":
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m; // I Type 60s
                        break;
                    case "ISC250":
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m; // I Type 60s
                        break;
                    case "ISC350":
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m; // I Type 60s
                        break;
                    case "ISC480":
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m; // I Type 60s
                        break;
                    default:
                        numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m; // Default to I Type Delay
                        break;
                }
            }
            // All other devices set the minimum delays to 60s for safety
            else
            {
                // A make that matches neither marker string gets this 60 s floor.
                numStartupRebootDelay.Minimum = numScheduledRebootDelay.Minimum = 60m;
            }

            // Bring the user's values in line with minimums
            if (numStartupRebootDelay.Value < numStartupRebootDelay.Minimum)
            {
                // Example: a stored delay of 30 with a 45 s floor becomes 45. A value already at
                // or above the floor is left alone.
                numStartupRebootDelay.Value = numStartupRebootDelay.Minimum;
            }
            if (numScheduledRebootDelay.Value < numScheduledRebootDelay.Minimum)
            {
                numScheduledRebootDelay.Value = numScheduledRebootDelay.Minimum;
            }
        }

        private void _TextChanged(object sender, EventArgs e)
        {
            // Tracking uses the designer Name, so a combo that fires both TextChanged and
            // SelectedValueChanged is listed only once.
            var s = ((Control)sender).Name;
            if (!ChangedFields.Contains(s)) ChangedFields.Add(s);
        }

        public bool anything_changed()
        {
            return (ChangedFields.Count > 0);
        }

        /// <summary>
        /// Returning false keeps this form embedded. Returning true lets navigation go ahead.
        /// </summary>
        public override bool OnUnEmbed(string next_embedded_formname)
        {
            bool retval = true;

            if (anything_changed())
            {
                var choices = new List<string>();
                choices.Add("Yes");
                choices.Add("No");
                choices.Add("Cancel");

                // The returned index matches the choices list: 0 is Yes, 1 is No, 2 is Cancel.
                switch (FlatDialog.Choice("Save your changes?", choices, "Confirmation", 0, 0, 0))
                {
                    // nextFormName must be set before btnSave_Click, because the save's ShowForm
                    // call navigates to it.
                    case 0: Global.Previous_Embedded_Form_Name = next_embedded_formname; nextFormName = next_embedded_formname; btnSave_Click(this.btnSave, null); ChangedFields.Clear(); break;
                    // The edits are dropped only in effect: the controls keep them, but the next
                    // OnEmbed reloads from cConfiguration.
                    case 1: nextFormName = next_embedded_formname; break;
                    // Covers Cancel and any other return, sending later Save or Cancel clicks back
                    // to the default form.
                    default: nextFormName = "FRMPOINTOFSALE"; retval = false; break;
                }
            }

            return (retval);
        }

        /// <summary>
        /// Writes every field, whatever its visibility or change state. Numeric values go out as
        /// decimal text, for example 120 becomes "120". The combos are read by Text or index, to
        /// match what OnEmbed reads.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)//Save button clicked
        {
            // Save all config values
            cConfiguration.PinpadStartupReboot = this.cmbRebootOnStartup.Text.ToUpper() == "YES" ? true : false;
            cConfiguration.PinpadStartupRebootPeriod = this.numStartupRebootPeriod.Value.ToString();
            cConfiguration.PinpadStartupRebootPeriodMinute = this.numStartupRebootPeriodMinute.Value.ToString();
            cConfiguration.PinpadStartupRebootDelay = this.numStartupRebootDelay.Value.ToString();
            cConfiguration.PinpadStartupRebootTest = this.cmbStartupRebootTest.Text.ToUpper() == "YES" ? true : false;
            cConfiguration.PinpadStartupRebootTestCount = this.numStartupRebootTestCount.Value.ToString();
            cConfiguration.PinpadStartupRebootTestDelay = this.numStartupRebootTestDelay.Value.ToString();
            cConfiguration.PinpadStartupRebootFileProcessingRule = this.cmbStartupRebootFileProcessingRule.SelectedIndex==0 ? "NONE" : "AFTERTRX";
            cConfiguration.PinpadScheduledReboot = this.cmbRebootOnSchedule.Text.ToUpper() == "YES" ? true : false;
            cConfiguration.PinpadScheduledRebootHour = this.numScheduledRebootHour.Value.ToString();
            cConfiguration.PinpadScheduledRebootMinute = this.numScheduledRebootMinute.Value.ToString();
            cConfiguration.PinpadScheduledRebootAMPM = this.cmbScheduledRebootAMPM.SelectedIndex == 0 ? "AM" : "PM";
            cConfiguration.PinpadScheduledRebootPeriod = this.numScheduledRebootPeriod.Value.ToString();
            cConfiguration.PinpadScheduledRebootPeriodMinute = numScheduledRebootPeriodMinute.Value.ToString();
            cConfiguration.PinpadScheduledRebootDelay = this.numScheduledRebootDelay.Value.ToString();
            cConfiguration.PinpadScheduledRebootTest = this.cmbScheduledRebootTest.Text.ToUpper() == "YES" ? true : false;
            cConfiguration.PinpadScheduledRebootTestCount = this.numScheduledRebootTestCount.Value.ToString();
            cConfiguration.PinpadScheduledRebootTestDelay = this.numScheduledRebootTestDelay.Value.ToString();

            cUtilities.Save("", true);

            // Cleared before ShowForm, so the navigation that follows does not prompt to save
            // again.
            ChangedFields.Clear();

            Global.ShowForm(SCD_FORM.GEST_SAVE, nextFormName);

        }

        private void btnCancel_Click(object sender, EventArgs e)//Cancel button clicked
        {
            // Only the change list is cleared. cConfiguration is untouched, and the next OnEmbed
            // restores the stored values.
            ChangedFields.Clear();
            Global.ShowForm(SCD_FORM.GEST_CANCEL, nextFormName);
        }

        /// <summary>
        /// The startup rows show only when startup reboot is Yes. Test count and delay also need
        /// the startup test to be Yes, so with startup No every row is hidden, including the test
        /// combo.
        /// </summary>
        private void updateStartupFieldVisibility()
        {
            var isStartupRebootEnabled = cmbRebootOnStartup.Text.ToUpper() == "YES";
            var isStartupRebootTestEnabled = cmbStartupRebootTest.Text.ToUpper() == "YES";

            // Startup Options
            lblStartupRebootPeriod.Visible = tabStartupRebootPeriod.Visible =
            numStartupRebootPeriod.Visible = numStartupRebootPeriodMinute.Visible =
            lblStartupRebootTest.Visible = cmbStartupRebootTest.Visible =
            lblStartupRebootFileProcessingRule.Visible = cmbStartupRebootFileProcessingRule.Visible =
            lblStartupRebootDelay.Visible = tabStartupRebootDelay.Visible = numStartupRebootDelay.Visible =
            isStartupRebootEnabled;

            // Startup Test Options
            lblStartupRebootTestCount.Visible = tabStartupRebootTestDelay.Visible =
            numStartupRebootTestCount.Visible = lblStartupRebootTestDelay.Visible =
            numStartupRebootTestDelay.Visible =
            isStartupRebootEnabled && isStartupRebootTestEnabled;
        }

        /// <summary>
        /// Works like the startup version. Here the test combo belongs to the scheduled group, so
        /// it hides whenever scheduled reboot is No.
        /// </summary>
        private void updateScheduledFieldVisibility()
        {
            var isScheduledRebootEnabled = cmbRebootOnSchedule.Text.ToUpper() == "YES";
            var isScheduledRebootTestEnabled = cmbScheduledRebootTest.Text.ToUpper() == "YES";

            // Scheduled Options
            lblScheduledRebootTime.Visible = numScheduledRebootHour.Visible =
            lblScheduledRebootTimeColon.Visible = numScheduledRebootMinute.Visible =
            cmbScheduledRebootAMPM.Visible = 
            lblScheduledRebootPeriod.Visible = tabScheduledRebootPeriod.Visible =
            numScheduledRebootPeriod.Visible = numScheduledRebootPeriodMinute.Visible =
            lblScheduledRebootDelay.Visible = tabScheduledRebootDelay.Visible = numScheduledRebootDelay.Visible =
            lblScheduledRebootTest.Visible = cmbScheduledRebootTest.Visible =
            isScheduledRebootEnabled;

            // Scheduled Test Options
            lblScheduledRebootTestCount.Visible = tabScheduledRebootTestDelay.Visible =
            numScheduledRebootTestCount.Visible = lblScheduledRebootTestDelay.Visible =
            numScheduledRebootTestDelay.Visible =
            isScheduledRebootEnabled && isScheduledRebootTestEnabled;
        }

        private void cmbRebootOnStartup_SelectedValueChanged(object sender, EventArgs e)
        {
            updateStartupFieldVisibility();
            // The combo is passed as sender so that its Name is what gets recorded.
            _TextChanged(this.cmbRebootOnStartup, null);
        }

        private void cmbRebootOnSchedule_SelectedValueChanged(object sender, EventArgs e)
        {
            updateScheduledFieldVisibility();
            _TextChanged(this.cmbRebootOnSchedule, null);
        }

        private void cmbStartupRebootTest_SelectedValueChanged(object sender, EventArgs e)
        {
            updateStartupFieldVisibility();
            _TextChanged(this.cmbStartupRebootTest, null);
        }

        private void cmbScheduledRebootTest_SelectedValueChanged(object sender, EventArgs e)
        {
            updateScheduledFieldVisibility();
            _TextChanged(this.cmbScheduledRebootTest, null);
        }
    }
}
