/*
 * Edits the POSVPN device ID stored in cConfiguration and keeps the form from being left with
 * unsaved edits. OnEmbed loads the stored ID and empties ChangedFields, the designer-wired
 * TextChanged handler records each edited input, and OnUnEmbed asks whether to save when anything
 * was recorded. Save and Cancel clear the record and switch forms through Global.ShowForm. The
 * Test, Reset and Reboot buttons build the same DeviceConnectRequest from the typed ID and gateway
 * credentials, send it through one shared ElleLio client, and show the reply in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using NorlaZa;
using LanbeNix;

namespace PribeNex {
    public partial class frmSetupPOSVPN : frmEmbeddableForm {
        /// <summary>
        /// Created by whichever device button is clicked first and reused afterwards;
        /// IllegalCharacters and Proxy are set only at creation, while Test and VPNURLOverride are
        /// reassigned on every click.
        /// </summary>
        public ElleLio POSVPN;
        /// <summary>
        /// Names of inputs edited since the last load, save or cancel; each name is stored once, so
        /// the count is the number of distinct edited inputs.
        /// </summary>
        List<string> ChangedFields = new List<string>();
        /// <summary>
        /// Form name handed to ShowForm after Save or Cancel; OnUnEmbed overwrites it with the
        /// requested destination.
        /// </summary>
        public string nextFormName = "FRMPOINTOFSALE";

        /// <summary>
        /// InitializeComponent must run first so the controls exist before the resizing and
        /// scroll-bar helpers walk them.
        /// </summary>
        public frmSetupPOSVPN(cGlobal global) {
            InitializeComponent();
            Global = global;
            DisableResizing(this);
            Initialize_Form_Resizing_Controls(this.Controls);
            Install_SelectAll_Handlers();
            SetupScrollBars(tabControls, btnReboot, 50, 10);
        }

        private void frmSetup_Resize(object sender, EventArgs e) {
            Resize_Form_Controls(false);
        }

        public override void OnEmbed() {
            base.OnEmbed();
            // Assigning Text raises TextChanged and records the field, so ChangedFields is cleared
            // afterwards to keep a fresh load from counting as an edit.
            txtPOSVPNDeviceID.Text = cConfiguration.posvpn_vpnid;
            ChangedFields.Clear();
            txtPOSVPNDeviceID.Focus();
            int width = btnTest.Width;
            if (btnReset.Width > width) width = btnReset.Width;
            if (btnReboot.Width > width) width = btnReboot.Width;
        }

        private void TextChanged(object sender, EventArgs e) {
            // Keyed on the control's Name, so one handler serves the device ID, username, password
            // and URL inputs.
            string fieldname = ((Control)sender).Name;
            Control ctl = (Control)sender;
            if (!ChangedFields.Contains(fieldname))
                ChangedFields.Add(fieldname);

        }

        public bool anything_changed() {
            return (ChangedFields.Count > 0);
        }

        /// <summary>
        /// Returns false only when the user picks Cancel or closes the dialog, which keeps this
        /// form embedded; with no recorded edits it returns true without asking.
        /// </summary>
        public override bool OnUnEmbed(string next_embedded_formname) {
            bool result = true;
            if (anything_changed()) {
                List<string> ls_button_names = new List<string>();
                ls_button_names.Add("Yes");
                ls_button_names.Add("No");
                ls_button_names.Add("Cancel");
                // Choice returns the index of the chosen button: 0 is Yes, 1 is No, and any other
                // value is handled as Cancel.
                switch (FlatDialog.Choice("Save your changes?",
                                           ls_button_names,
                                           "Confirmation", 0, 0)) {
                    case 0:
                        Global.Previous_Embedded_Form_Name = next_embedded_formname;
                        // Set before btnSave_Click so the save navigates to the requested form;
                        // leaving for "FRMMAIN" saves and then calls ShowForm with the POINTOFSALE
                        // id and "FRMMAIN".
                        nextFormName = next_embedded_formname;
                        btnSave_Click(btnSave, null);
                        ChangedFields.Clear();
                        break;
                    case 1: // No
                        nextFormName = next_embedded_formname;
                        break;
                    default: // cancel
                        nextFormName = "FRMPOINTOFSALE";
                        result = false;
                        break;
                }
            }
            return result;
        }

        private void btnSave_Click(object sender, EventArgs e) {
            // Only the device ID is written back; the username, password and URL inputs are hidden
            // and their text is never read.
            cConfiguration.posvpn_vpnid = txtPOSVPNDeviceID.Text;

            cUtilities.Save("", true);

            ChangedFields.Clear();
            Global.ShowForm((int)cGlobal.FormID.POINTOFSALE, nextFormName);
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            // Discards the record of edits without restoring the boxes; OnEmbed reloads the stored
            // ID next time.
            ChangedFields.Clear();
            Global.ShowForm((int)cGlobal.FormID.MAIN, nextFormName);
        }

        private void btnTest_Click(object sender, EventArgs e) {
            if (POSVPN == null) {
                POSVPN = new ElleLio();
                POSVPN.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                POSVPN.Proxy = Global.GetProxy();
                POSVPN.UsePreconfigProxy = false; 
            }
            DeviceConnectRequest request = new DeviceConnectRequest();
            request.vpn_id = txtPOSVPNDeviceID.Text;
            request.vpn_username = cConfiguration.TaldeTo_Gateway_Username;
            request.vpn_password = cConfiguration.TaldeTo_Gateway_Password;
            request.DLLclass = "INGENICO";
            request.port = 12000;
            POSVPN.Test = (cConfiguration.TaldeTo_Trans_URL.ToUpper() != "HTTPS://TRANS.PAYGATEWAY.EXAMPLE");
            POSVPN.VPNURLOverride = cConfiguration.posvpn_url;
            var reply = POSVPN.ConnectTest(request);
            MessageBox.Show(reply.description, reply.response);
        }

        /// <summary>
        /// Same request and client setup as btnTest_Click, but sends a Reset.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e) {
            if (POSVPN == null) {
                POSVPN = new ElleLio();
                POSVPN.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                POSVPN.Proxy = Global.GetProxy();
                POSVPN.UsePreconfigProxy = false; 
            }
            DeviceConnectRequest request = new DeviceConnectRequest();
            request.vpn_id = txtPOSVPNDeviceID.Text;
            request.vpn_username = cConfiguration.TaldeTo_Gateway_Username;
            request.vpn_password = cConfiguration.TaldeTo_Gateway_Password;
            request.DLLclass = "INGENICO";
            request.port = 12000;
            POSVPN.Test = (cConfiguration.TaldeTo_Trans_URL.ToUpper() != "HTTPS://TRANS.PAYGATEWAY.EXAMPLE");
            POSVPN.VPNURLOverride = cConfiguration.posvpn_url;
            var reply = POSVPN.Reset(request);
            MessageBox.Show(reply.description, reply.response);
        }

        /// <summary>
        /// Same request and client setup as btnTest_Click, but sends a Reboot.
        /// </summary>
        private void btnReboot_Click(object sender, EventArgs e) {
            if (POSVPN == null) {
                POSVPN = new ElleLio();
                POSVPN.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                POSVPN.Proxy = Global.GetProxy();
                POSVPN.UsePreconfigProxy = false; 
            }
            DeviceConnectRequest request = new DeviceConnectRequest();
            request.vpn_id = txtPOSVPNDeviceID.Text;
            request.vpn_username = cConfiguration.TaldeTo_Gateway_Username;
            request.vpn_password = cConfiguration.TaldeTo_Gateway_Password;
            request.DLLclass = "INGENICO";
            request.port = 12000;
            POSVPN.Test = (cConfiguration.TaldeTo_Trans_URL.ToUpper() != "HTTPS://TRANS.PAYGATEWAY.EXAMPLE");
            POSVPN.VPNURLOverride = cConfiguration.posvpn_url;
            var reply = POSVPN.Reboot(request);
            MessageBox.Show(reply.description, reply.response);
        }
    }
}
