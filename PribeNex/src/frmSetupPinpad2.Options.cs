/*
 * Drives the pinpad setup screen's options area. Choosing a connection type shows that type's
 * group of tab controls and switches each option row between an editable combo box and a read-only
 * value label. It then re-runs the pinpad type handler, so the config file box, the INI port
 * summary and the reboot delay defaults follow the new choice. Options are editable for serial,
 * USB, TCP/IP and INI. For POSVPN they are read-only, and its combo boxes are loaded from the
 * gateway using the typed or the configured credentials. A clear button resets the stored device
 * and connection to "NONE", saves, starts a relauncher and exits the application.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

namespace PribeNex {
    public partial class frmSetupPinpad2 : frmEmbeddableForm {

        /// <summary>
        /// Flips every option row between its combo box and its read-only label in two chained
        /// assignments, so each pair shows exactly one control. The surcharge and convenience fee
        /// web labels belong to the editable set. They therefore appear only when editable is true.
        /// </summary>
        private void SetOptionsMode(bool editable) {
            // Paired with the popFreezeLayout at the end of this method. These calls nest: the
            // connection handler already holds one when it calls here.
            this.pushFreezeLayout();

            lblRequireEncryptionValue.Visible
                = lblQuickChipValue.Visible
                = lblCVV2PromptValue.Visible
                = lblZipPromptValue.Visible
                = lblAddressPromptValue.Visible
                = lblGetSignatureValue.Visible
                = lblComfirmTotalsValue.Visible
                = lblTipPromptValue.Visible
                = lblCashbackValue.Visible
                = lblContactlessValue.Visible
                = lblReceiptValue.Visible
                = lblConvenienceFeeValue.Visible
                = lblSurchargeValue.Visible
                = lblGiftCardsValue.Visible
                = lblPINDebitValue.Visible
                = lblCreditValue.Visible
                = lblSwipeEnabledValue.Visible
                = lblEMVOnRefund2.Visible
                = lblEMVEnabledValue.Visible
                = !editable;

            this.cmbEMVEnabled.Visible
            = this.cmbEMVOnRefund.Visible
            = this.cmbSwipeEnabled.Visible
            = this.cmbCredit.Visible
            = this.cmbPinDebit.Visible
            = this.cmbGiftCards.Visible
            = this.lblSurchargeWeb.Visible
            = this.lblConvenienceFeeWeb.Visible
            = this.cmbReceipt.Visible
            = this.cmbContactless.Visible
            = this.cmbCashback.Visible
            = this.cmbTipPrompt.Visible
            = this.cmbConfirmTotals.Visible
            = this.cmbPinPadSignature.Visible
            = this.cmbAddressPrompt.Visible
            = this.cmbZipPrompt.Visible
            = this.cmbCVV2Prompt.Visible
            = this.cmbRequireEncryption.Visible
            = this.cmbQuickChip.Visible
            = this.cmbEBT.Visible
            = this.cmbFoodStamps.Visible
            = this.cmbWIC.Visible
            = editable;

            // Group 9 is shown in both modes. Only the default branch of the connection handler
            // hides it.
            this.tabControls_9.Visible = true;
            // Must come after the two chained assignments, so this label follows whichever
            // EMV-on-refund control the chosen mode left visible.
            this.lblEMVonRefund.Visible = cmbEMVOnRefund.Visible || lblEMVOnRefund2.Visible;

            this.popFreezeLayout();
        }

        private void cmbPinPadConnection_SelectedIndexChanged(object sender, EventArgs e) {
            // The branch is picked by the item's Value, not by the text shown in the combo.
            string connection_text = ((cComboboxItem)cmbPinPadConnection.SelectedItem).Value;
            this.pushFreezeLayout();
            this.lblIniComPort.Text = "";
            this.lblIniComPortValue.Text = "";

            // Shown up front for every connection type; only the default branch hides them again.
            this.btnComTest.Visible = this.btnReboot.Visible = this.btnReset.Visible = this.btnAutoRebootSettings.Visible = true;

            // Compared upper-cased, so "Usb" or "usb" also match. Any other value, including an
            // empty one, falls to default, which hides every tab group.
            switch (connection_text.ToUpper()) {
                case "SERIAL":
                    this.lblDevice.Visible = this.cmbDevice.Visible = true;
                    this.UpdateDeviceCombo();
                    this.tabControls_8.Visible = false;
                    this.tabControls_7.Visible = false;
                    this.tabControls_5.Visible = false;
                    this.tabControls_4.Visible = false;
                    this.tabControls_2.Visible = false;
                    this.tabControls_6.Visible = false;
                    // Each branch hides the other groups and shows its own: serial 3, USB 4,
                    // TCP/IP 5 and 6, POSVPN 7 and 8, INI 2.
                    this.tabControls_3.Visible = true;
                    this.lblPinPadType.Visible = this.cmbPinPadType.Visible = true;
                    this.SetOptionsMode(true);
                    break;
                case "USB":
                    this.lblDevice.Visible = this.cmbDevice.Visible = true;
                    this.UpdateDeviceCombo();
                    this.tabControls_8.Visible = false;
                    this.tabControls_7.Visible = false;
                    this.tabControls_5.Visible = false;
                    this.tabControls_3.Visible = false;
                    this.tabControls_2.Visible = false;
                    this.tabControls_6.Visible = false;
                    this.tabControls_4.Visible = true;
                    this.lblPinPadType.Visible = this.cmbPinPadType.Visible = true;
                    this.SetOptionsMode(true);
                    break;
                case "TCPIP":
                    this.lblDevice.Visible = this.cmbDevice.Visible = true;
                    this.UpdateDeviceCombo();
                    this.tabControls_8.Visible = false;
                    this.tabControls_7.Visible = false;
                    this.tabControls_4.Visible = false;
                    this.tabControls_3.Visible = false;
                    this.tabControls_2.Visible = false;
                    this.lblPinPadType.Visible = this.cmbPinPadType.Visible = true;
                    this.tabControls_6.Visible = true;
                    this.tabControls_5.Visible = true;
                    this.SetOptionsMode(true);
                    break;
                case "POSVPN":
                    this.lblDevice.Visible = this.cmbDevice.Visible = false;
                    this.UpdateDeviceCombo();
                    // Gateway loading is skipped while loadingmode is set, so filling the form
                    // does not fetch POSVPN lists.
                    if (!this.loadingmode) {
                        try {
                            Cursor.Current = Cursors.WaitCursor;
                            this.pushFreezeLayout();
                            // Each credential falls back on its own: a blank username uses the
                            // configured gateway username even when a password was typed.
                            this.Fast_Load_POSVPN_ComboBoxes(
                                string.IsNullOrWhiteSpace(this.txtVPNUsername.Text) ? cConfiguration.TaldeTo_Gateway_Username : this.txtVPNUsername.Text,
                                string.IsNullOrWhiteSpace(this.txtVPNPassword.Text) ? cConfiguration.TaldeTo_Gateway_Password : this.txtVPNPassword.Text
                            );
                        } finally {
                            this.popFreezeLayout();
                            Cursor.Current = Cursors.Default;
                        }
                    }
                    this.tabControls_6.Visible = false;
                    this.tabControls_5.Visible = false;
                    this.tabControls_4.Visible = false;
                    this.tabControls_3.Visible = false;
                    this.tabControls_2.Visible = false;
                    this.tabControls_8.Visible = true;
                    this.tabControls_7.Visible = true;
                    this.lblPinPadType.Visible = this.cmbPinPadType.Visible = false;
                    // POSVPN options are shown as read-only labels, not combo boxes.
                    this.SetOptionsMode(false);
                    break;
                case "INI":
                    this.lblDevice.Visible = this.cmbDevice.Visible = true;
                    this.UpdateDeviceCombo();
                    this.tabControls_8.Visible = false;
                    this.tabControls_7.Visible = false;
                    this.tabControls_6.Visible = false;
                    this.tabControls_5.Visible = false;
                    this.tabControls_4.Visible = false;
                    this.tabControls_3.Visible = false;
                    this.lblPinPadType.Visible = this.cmbPinPadType.Visible = true;
                    this.tabControls_2.Visible = true;
                    this.SetOptionsMode(true);
                    // Reads the file named in the config file box at the time of the switch; the
                    // type handler that runs next may replace the box's text.
                    this.Load_PinPad_Values_From_INI(this.txtPinPadConfigFile.Text);
                    break;
                default:
                    this.lblDevice.Visible = this.cmbDevice.Visible = false;
                    this.UpdateDeviceCombo();
                    this.tabControls_9.Visible = false;
                    this.tabControls_8.Visible = false;
                    this.tabControls_7.Visible = false;
                    this.tabControls_6.Visible = false;
                    this.tabControls_5.Visible = false;
                    this.tabControls_4.Visible = false;
                    this.tabControls_3.Visible = false;
                    this.lblPinPadType.Visible = this.cmbPinPadType.Visible = false;
                    this.tabControls_2.Visible = false;
                    this.btnComTest.Visible = this.btnReboot.Visible = this.btnReset.Visible = this.btnAutoRebootSettings.Visible = false;
                    break;
            }

            // Passes null sender and args, which that handler never reads. This refreshes the
            // config file box, the INI labels and the reboot defaults for the new connection.
            this.cmbPinPadType_SelectedIndexChanged(null, null);
            this.popFreezeLayout();
        }

        private void Load_PinPad_Values_From_INI(string config_filename) {
            this.lblIniComPort.Text = "";
            this.lblIniComPortValue.Text = "";

            TalsaNex.IniFile ini = new TalsaNex.IniFile(config_filename);

            switch (ini.GetProfileString("[Device]", "connectiontype", "Serial").ToLower()) {
                case "serial":
                    this.lblIniComPort.Text = "Serial : ";
                    this.lblIniComPortValue.Text = ini.GetProfileString("[Serial]", "port", "Unknown");
                    break;
                case "usb":
                    this.lblIniComPort.Text = "Usb : ";
                    // Product id comes first, then vendor id, separated by two spaces.
                    this.lblIniComPortValue.Text = ini.GetProfileString("[USB]", "productid", "Unknown") + "  " + ini.GetProfileString("[USB]", "vendorid", "Unknown");
                    break;
                case "tcpip":
                case "tcp/ip":
                    this.lblIniComPort.Text = "TCP/IP : ";
                    this.lblIniComPortValue.Text = ini.GetProfileString("[TCPIP]", "ip", "Unknown") + ":" + ini.GetProfileString("[TCPIP]", "port", "Unknown");
                    break;
            }
        }

        /// <summary>
        /// A null selection changes nothing. Otherwise the config file box takes the item's Value.
        /// The INI labels are filled only when the connection combo's index is 1 and are cleared
        /// for any other index.
        /// </summary>
        private void cmbPinPadType_SelectedIndexChanged(object sender, EventArgs e) {
            cComboboxItem item = (cComboboxItem)this.cmbPinPadType.SelectedItem;
            if (item != null) {
                this.txtPinPadConfigFile.Text = item.Value;
                if (this.cmbPinPadConnection.SelectedIndex == 1) {
                    this.Load_PinPad_Values_From_INI(this.txtPinPadConfigFile.Text);
                } else {
                    this.lblIniComPort.Text = "";
                    this.lblIniComPortValue.Text = "";
                }
                ApplyPinpadRebootDefaults(txtPinPadConfigFile.Text);
            }
        }

        /// <summary>
        /// Both delays are parsed with 0 given as the fallback. Only the values 0, 60 and 120 may
        /// be replaced; any other delay is kept. Verifone types set 60 and Ingenico types set 120,
        /// and each delay is checked on its own. Example: startup 120, scheduled 300 and a Verifone
        /// type leave startup at "60" and scheduled at 300.
        /// </summary>
        public static void ApplyPinpadRebootDefaults(string pinpad_type) {
            int startup = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootDelay, 0);
            int scheduled = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootDelay, 0);

            // If neither delay is 0, 60 or 120, the type lists are not searched at all.
            if (startup == 0 || startup == 60 || startup == 120 || scheduled == 0 || scheduled == 60 || scheduled == 120) {

                // Whole names only, from cConfiguration's type lists: a model name or its INI file,
                // which is what the config file box holds. A fragment such as "MX9", or an empty
                // type, matches neither family.
                if (Array.IndexOf(cConfiguration.verifone_types, pinpad_type.ToUpper()) >= 0) {
                    // Repeats the guard per delay, because the outer test passes when only one of
                    // the two qualifies.
                    if (startup == 0 || startup == 60 || startup == 120) {
                        cConfiguration.PinpadStartupRebootDelay = 60.ToString();
                    }
                    if (scheduled == 0 || scheduled == 60 || scheduled == 120) {
                        cConfiguration.PinpadScheduledRebootDelay = 60.ToString();
                    }
                } else

                if (Array.IndexOf(cConfiguration.ingenico_types, pinpad_type.ToUpper()) >= 0) {
                    if (startup == 0 || startup == 60 || startup == 120) {
                        cConfiguration.PinpadStartupRebootDelay = 120.ToString();
                    }
                    if (scheduled == 0 || scheduled == 60 || scheduled == 120) {
                        cConfiguration.PinpadScheduledRebootDelay = 120.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// The typed values are put into cConfiguration before the credentials lookup. The saved
        /// values are restored in finally, so stored settings stay unchanged even if loading
        /// throws.
        /// </summary>
        private void btnReloadVPNIdsPinpads_Click(object sender, EventArgs e) {
            string saved_user = cConfiguration.posvpn_username;
            string saved_pass = cConfiguration.posvpn_password;
            try {
                this.pushFreezeLayout();
                //-> The 'Save' button has NOT been clicked so all config settings are reverted.
                cConfiguration.posvpn_username = this.txtVPNUsername.Text;
                cConfiguration.posvpn_password = this.txtVPNPassword.Text;
                cPOSVPNCredentials p = Global.GetPOSVPNCredentials();
                this.old_vpnid_index = -1;
                this.old_pinpaddefinition_index = -1;
                this.Load_POSVPN_ComboBoxes(p.Username, p.Password);
            } finally {
                //-> Revert back
                cConfiguration.posvpn_username = saved_user;
                cConfiguration.posvpn_password = saved_pass;
                this.popFreezeLayout();
            }
        }

        /// <summary>
        /// Shown only when EMV is "Yes" and the EMV combo itself is visible. In read-only mode this
        /// handler hides the combo and both labels.
        /// </summary>
        private void cmbEMVEnabled_SelectedIndexChanged(object sender, EventArgs e) {
            cmbEMVOnRefund.Visible = lblEMVonRefund.Visible = lblEMVOnRefund2.Visible = ((string)this.cmbEMVEnabled.SelectedItem == "Yes" && this.cmbEMVEnabled.Visible);
        }

        /// <summary>
        /// When pinpad DLLs are active the device combo is locked, and the clear button sits 3
        /// pixels to its right. The button is visible only if the combo is, so callers set the
        /// combo's visibility before calling, as each connection branch does.
        /// </summary>
        private void UpdateDeviceCombo() {
            if (Global.PinpadDLLsActive) {
                this.cmbDevice.Enabled = false;
                this.btnDeviceClear.Visible = this.cmbDevice.Visible;
                this.btnDeviceClear.Left = this.cmbDevice.Right + 3;
            } else {
                this.btnDeviceClear.Visible = false;
            }
        }

        private void btnDeviceClear_Click(object sender, EventArgs e) {
            // Enabled briefly so the selection can be changed, then disabled again below.
            this.cmbDevice.Enabled = true;
            this.cmbDevice.SelectedIndex = 0;
            cConfiguration.pinpad_device = "NONE";
            // Changing the index raises the connection handler if the index differs from the
            // current one.
            this.cmbPinPadConnection.SelectedIndex = 0;
            cConfiguration.pinpad_connection = "NONE";
            this.cmbDevice.Enabled = false;
            this.btnDeviceClear.Visible = false;
            FlatDialog.Announcement("SAVING Configuration and RESTARTING the PribeNex Software", "Pinpad Configuration Cleared", 0, 0, 0);
            // Saves before relaunching, so the new instance starts with device and connection set
            // to "NONE".
            this.btnSave_Click(this.btnSave, null);
            // The full path is rooted, so Path.Combine in LaunchRelauncher returns it unchanged as
            // the program to restart.
            this.LaunchRelauncher(Path.GetFullPath(Assembly.GetEntryAssembly().Location), null);
            // Exits even when Relauncher.exe is missing; in that case nothing restarts.
            Application.Exit(); //-> Close the existing instance
        }

        /// <summary>
        /// Looks for Relauncher.exe beside the entry assembly and passes the quoted program path,
        /// then any args after a space. With args null, the arguments are just the quoted path.
        /// Quoting keeps paths with spaces whole. If the file is absent, nothing is started and no
        /// error is raised.
        /// </summary>
        public void LaunchRelauncher(string exename, string args) {
            string app_path = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location));
            string relauncher_path = Path.Combine(app_path, "Relauncher.exe");
            string cmd = Path.Combine(app_path, exename);
            string exe_with_args;
            if (!string.IsNullOrEmpty(args)) {
                exe_with_args = "\"" + cmd + "\" " + args;
            } else {
                exe_with_args = "\"" + cmd + "\"";
            }
            if (File.Exists(relauncher_path)) {
                Process.Start(new ProcessStartInfo("\"" + relauncher_path + "\"") { Arguments = exe_with_args });
            }
        }

        private void btnAutoRebootSettings_Click(object sender, EventArgs e) {
            // Records the current form name before switching to the reboot settings form.
            Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
            Global.ShowForm(63, "frmSetupPinpadReboot");
        }

        /// <summary>
        /// Disposes the designer-created components when disposing is true, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
