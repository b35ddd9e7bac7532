/*
 * Builds and drives an embeddable setup screen for a card pin pad: how it connects (none,
 * INI-defined, serial, USB HID, TCP/IP or POSVPN), which device and INI-based pad type it uses,
 * and which card and prompt features are on. The constructor fills the fixed choice lists, and
 * OnEmbed copies the stored cConfiguration values into the controls. For POSVPN, the VPN IDs and
 * their pin pad definitions are fetched through ElleLio, or reused from the cache in
 * Global.VPNIDPinPads, and shown in two linked combos. Choosing a VPN ID refills the definitions
 * combo and reselects the stored definition. Flags such as loadingmode2 and old_vpnid_index keep
 * the handlers from reacting while the lists are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VeldaTo;
using VelriDor;
using LanbeNix;
using NorlaZa;

namespace PribeNex
{
    public partial class frmSetupPinpad2 : frmEmbeddableForm
    {
        private System.ComponentModel.IContainer components;
        private Panel pnlTitle;
        private Label lblTitle;
        private Panel pnlWorkspace;
        private TableLayoutPanel tabControls_1;
        private ComboBox cmbPinPadType;
        private Label lblPinPadType;
        private Label lblPinPadConnection;
        private TableLayoutPanel tabControls_2;
        private TextBox txtPinPadConfigFile;
        private Button btnViewINI;
        private Label lblPinPadConfigFile;
        private Label lblIniComPort;
        private Label lblIniComPortValue;
        private TableLayoutPanel tabControls_3;
        private Label lblSerialConfig;
        private Label lbl_pinpad_port;
        private Label lbl_pinpad_baud;
        private Label lbl_pinpad_databits;
        private Label lbl_pinpad_stopbits;
        private Label lbl_pinpad_parity;
        private ComboBox cmbPinPadComPort;
        private ComboBox cmbPinPadBaudRate;
        private ComboBox cmbPinPadDataBits;
        private ComboBox cmbPinPadStopBits;
        private TableLayoutPanel tabControls_4;
        private ComboBox cmbPinPadParity;
        private TextBox txtUSBVendorID;
        private TextBox txtUSBProductID;
        private ComboBox cmbUSBAutoDetect;
        private Label lblUSBConfig;
        private Label lblUSBVendorID;
        private Label lblUSBProductID;
        private Label lblUSBAutoDetect;
        private TableLayoutPanel tabControls_5;
        private Label lblTCPConfig;
        private TextBox txtPinPadIPAddress;
        private TextBox txtPinPadIPPort;
        private CheckBox chkSSL;
        private Label lblTCPIP;
        private Label lblPort;
        private TableLayoutPanel tabControls_6;
        private Label lblConnectionLifespan;
        private ComboBox cmbConnectionLifespan;
        private TableLayoutPanel tabControls_7;
        private Label lblVPNUsername;
        private TextBox txtVPNUsername;
        private Label lblVPNPassword;
        private TextBox txtVPNPassword;
        private Button btnReloadVPNIdsPinpads;
        private Label lblVPNIDs;
        private ComboBox cmbVPNIDs;
        private Label lblPinPadDefinitions;
        private ComboBox cmbPinPadDefinitions;
        private TableLayoutPanel tabControls_8;
        private Label lblPinPadTypeView;
        private Label lblPinPadTypeViewValue;
        private TableLayoutPanel tabControls_9;
        private ComboBox cmbRequireEncryption;
        private Label lblPinPadReqireEncryption;
        private ComboBox cmbCVV2Prompt;
        private Label lblCVV2Prompt;
        private ComboBox cmbZipPrompt;
        private Label lblZipPrompt;
        private ComboBox cmbAddressPrompt;
        private Label lblAddressPrompt;
        private ComboBox cmbPinPadSignature;
        private Label lblPinPadSignature;
        private ComboBox cmbConfirmTotals;
        private Label lblConfirmTotals;
        private ComboBox cmbTipPrompt;
        private Label lblTipPrompt;
        private ComboBox cmbCashback;
        private Label lblCashback;
        private ComboBox cmbContactless;
        private ComboBox cmbReceipt;
        private Label lblSurchargeWeb;
        private ComboBox cmbGiftCards;
        private ComboBox cmbPinDebit;
        private ComboBox cmbCredit;
        private ComboBox cmbSwipeEnabled;
        private ComboBox cmbEMVOnRefund;
        private ComboBox cmbEMVEnabled;
        private Label lblContactless;
        private Label lblReceipt;
        private Label lblSurcharge;
        private Label lblGiftCards;
        private Label lblPinDebit;
        private Label lblCredit;
        private Label lblSwipeEnabled;
        private Label lblEMVonRefund;
        private Label lblEMVEnabled;
        private Label lblEMVEnabledValue;
        private Label lblEMVOnRefund2;
        private Label lblSwipeEnabledValue;
        private Label lblCreditValue;
        private Label lblPINDebitValue;
        private Label lblGiftCardsValue;
        private Label lblSurchargeValue;
        private Label lblReceiptValue;
        private Label lblContactlessValue;
        private Label lblCashbackValue;
        private Label lblTipPromptValue;
        private Label lblComfirmTotalsValue;
        private Label lblGetSignatureValue;
        private Label lblAddressPromptValue;
        private Label lblZipPromptValue;
        private Label lblCVV2PromptValue;
        private Label lblRequireEncryptionValue;
        private Panel pnlControls;
        private PictureBox picThumb;
        private Label lblFontLarger;
        private Label lblFontSmaller;
        private Panel pnlFooter;
        private Button btnCancel;
        private Button btnReboot;
        private Button btnReset;
        private Button btnComTest;
        private Button btnSave;
        private Label lblDevice;
        private ComboBox cmbPinPadConnection;
        private Panel pnlDeviceCombo;
        private ComboBox cmbDevice;
        private Button btnDeviceClear;
        private Button btnAutoRebootSettings;
        private Label lblQuickChip;
        private ComboBox cmbQuickChip;
        private Label lblQuickChipValue;
        private Label lblEBTValue;
        private ComboBox cmbEBT;
        private Label lblWIC;
        private Label lblFoodStamps;
        private Label lblEbt;
        private Label lblWICValue;
        private Label lblFoodStampsValue;
        private ComboBox cmbFoodStamps;
        private Label lblConvenienceFee;
        private Label lblConvenienceFeeWeb;
        private Label lblConvenienceFeeValue;
        private ComboBox cmbWIC;

        /// <summary>
        /// Names of edited fields; OnEmbed empties it after all controls are filled, so anything
        /// recorded while values were loaded is discarded.
        /// </summary>
        List<string> ChangedFields = new List<string>();
        /// <summary>
        /// Starts true and stays true from construction until OnEmbed has copied every stored
        /// setting into the controls.
        /// </summary>
        bool loadingmode = true;
        DeviceConnectRequest connectReq = new DeviceConnectRequest();
        DeviceConnectReply connectReply;

        public frmSetupPinpad2(cGlobal global)
        {
            InitializeComponent();
            Global = global;
            cUtilities.Log("frmSetupPinpad (start of constructor)");

            Initialize_Form_Resizing_Controls(this.Controls);
            Install_SelectAll_Handlers();

            // Set again here so that the list filling below happens in loading mode.
            loadingmode = true;

            cmbPinPadConnection.Items.Clear();

            // Each item pairs a display text with a value, and OnEmbed selects by value: a stored
            // pinpad_connection of "TCPIP" selects the "TCP/IP" entry.
            cmbPinPadConnection.Items.Add(new cComboboxItem("None", "NONE"));
            cmbPinPadConnection.Items.Add(new cComboboxItem("As Defined in INI", "INI"));
            cmbPinPadConnection.Items.Add(new cComboboxItem("Serial/USB", "Serial"));
            cmbPinPadConnection.Items.Add(new cComboboxItem("USB HID", "USB"));
            cmbPinPadConnection.Items.Add(new cComboboxItem("TCP/IP", "TCPIP"));
            cmbPinPadConnection.Items.Add(new cComboboxItem("POSVPN", "POSVPN"));

            cmbEBT.Items.Clear();
            cmbEBT.Items.Add(new cComboboxItem("None", "NONE"));
            cmbEBT.Items.Add(new cComboboxItem("Cash Benefits", "CB"));
            cmbEBT.Items.Add(new cComboboxItem("Cash Disbursement", "CD"));

            // The outer catch reports a failure to reach DeviceAssembly at all. The inner catch
            // ignores errors while the names are listed, so the device combo may be left empty or
            // partly filled without a message.
            try
            {
                if (IxlaLor.DeviceAssembly.DeviceNameList != null)
                {
                    try
                    {
                        string[] deviceNames = IxlaLor.DeviceAssembly.DeviceNameList.ToArray();
                        cmbDevice.Items.Clear();
                        foreach (string deviceName in deviceNames)
                        {
                            cmbDevice.Items.Add(new cComboboxItem(deviceName, deviceName));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Cannot load DeviceAssembly\r\n" + ex.Message;
                // The inner exception's full text is added after a blank line, because the outer
                // message alone often hides the real cause.
                if (ex.InnerException != null)
                {
                    message += "\r\n\r\n" + ex.InnerException.ToString();
                }
                FlatDialog.Announcement(message, "Error", 300, 600, 0);
            }

            // Only "None" is offered until a device is chosen, because
            // cmbDevice_SelectedIndexChanged replaces this list with the chosen device's INI
            // entries.
            cmbPinPadType.Items.Clear();
            cmbPinPadType.Items.Add(new cComboboxItem("None", "NONE"));

            cmbPinPadComPort.Items.Clear();
            // j runs from 0 to 255 and adds COM1 through COM256, 256 plain strings. OnEmbed
            // matches them by display text against emv_device_comport.
            for (int j = 0; j <= 255; j++)
            {
                string text = "COM" + (j + 1).ToString();
                cmbPinPadComPort.Items.Add(text);
            }

            // The values N, E and O are matched against
            // Convert.ToString(cConfiguration.pinpad_parity) in OnEmbed.
            cmbPinPadParity.Items.Clear();
            cmbPinPadParity.Items.Add(new cComboboxItem("None", "N"));
            cmbPinPadParity.Items.Add(new cComboboxItem("Even", "E"));
            cmbPinPadParity.Items.Add(new cComboboxItem("Odd", "O"));

            FixBottomButtons();

            SetupScrollBars(pnlWorkspace, tabControls_9, 10, 10);

            cUtilities.Log("frmSetupPinpad (end of constructor)");
        }

        /// <summary>
        /// Returns true when the configured transaction URL, lowercased, contains either of the two
        /// test host names, so the check ignores case. Load_POSVPN_ComboBoxes uses the result to
        /// set ElleLio.Test.
        /// </summary>
        public bool In_Test_Mode()
        {
            bool res = false;
            if (cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.payments.example") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.payments.example"))
                res = true;
            return res;
        }

        public override void OnEmbed()
        {
            base.OnEmbed();
            try
            {
                // Layout stays frozen while dozens of controls change, and the finally block
                // unfreezes it even if a step throws.
                pushFreezeLayout();
                cUtilities.Log("frmSetupPinpad (start of OnEmbed)");
                // The last argument is an index into the combo's own items. For baud rate, data
                // bits and stop bits it is the position of "9600", "8" or "1".
                cUtilities.ComboBox_Select_By_Value(cmbPinPadConnection, cConfiguration.pinpad_connection, 0);
                cUtilities.ComboBox_Select_By_Value(cmbDevice, cConfiguration.pinpad_device, 0);
                cUtilities.ComboBox_Select_By_Value(cmbPinPadType, cConfiguration.pinpad_type, 0);
                txtPinPadConfigFile.Text = cConfiguration.emv_device_ini_filename;
                cUtilities.ComboBox_Select_By_DisplayText(cmbPinPadComPort, cConfiguration.emv_device_comport, 0);
                cUtilities.ComboBox_Select_By_DisplayText(cmbPinPadBaudRate, cConfiguration.pinpad_baud, cmbPinPadBaudRate.Items.IndexOf("9600"));
                cUtilities.ComboBox_Select_By_DisplayText(cmbPinPadDataBits, cConfiguration.pinpad_databits.ToString(), cmbPinPadDataBits.Items.IndexOf("8"));
                cUtilities.ComboBox_Select_By_DisplayText(cmbPinPadStopBits, cConfiguration.pinpad_stopbits.ToString(), cmbPinPadStopBits.Items.IndexOf("1"));
                cUtilities.ComboBox_Select_By_Value(cmbPinPadParity, Convert.ToString(cConfiguration.pinpad_parity), 0);
                txtUSBVendorID.Text = cConfiguration.usb_vendorid;
                txtUSBProductID.Text = cConfiguration.usb_productid;
                // For each Yes/No combo, true selects index 0 and false selects index 1, so index
                // 0 must hold the "yes" choice in every such combo.
                cmbUSBAutoDetect.SelectedIndex = cConfiguration.usb_autodetect ? 0 : 1;
                txtPinPadIPAddress.Text = cConfiguration.pinpad_ipaddress;
                txtPinPadIPPort.Text = cConfiguration.pinpad_ipport;
                chkSSL.Checked = cConfiguration.pinpad_ssl;
                // A blank username clears both boxes, so a password stored without a username is
                // never shown.
                if (string.IsNullOrWhiteSpace(cConfiguration.posvpn_username))
                {
                    txtVPNUsername.Text = "";
                    txtVPNPassword.Text = "";
                }
                else
                {
                    txtVPNUsername.Text = cConfiguration.posvpn_username;
                    txtVPNPassword.Text = cConfiguration.posvpn_password;
                }
                cmbEMVEnabled.SelectedIndex = cConfiguration.emv_enabled ? 0 : 1;
                cmbEMVOnRefund.SelectedIndex = cConfiguration.emv_on_refund ? 0 : 1;
                cmbSwipeEnabled.SelectedIndex = cConfiguration.swipe_enabled ? 0 : 1;
                cUtilities.ComboBox_Select_By_DisplayText(cmbContactless, cConfiguration.contactless_mode, 0);
                cmbCredit.SelectedIndex = cConfiguration.accept_credit ? 0 : 1;
                cmbPinDebit.SelectedIndex = cConfiguration.pin_debit ? 0 : 1;
                cmbCashback.SelectedIndex = cConfiguration.offer_cashback ? 0 : 1;
                cmbConfirmTotals.SelectedIndex = cConfiguration.confirm_totals ? 0 : 1;
                cmbPinPadSignature.SelectedIndex = cConfiguration.collect_signature ? 0 : 1;
                cmbTipPrompt.SelectedIndex = cConfiguration.tip_prompt ? 0 : 1;
                cmbRequireEncryption.SelectedIndex = cConfiguration.require_encryption ? 0 : 1;
                cmbQuickChip.SelectedIndex = cConfiguration.quickchip ? 0 : 1;
                cmbGiftCards.SelectedIndex = cConfiguration.giftcards ? 0 : 1;
                // Passes -1 instead of 0, so the EBT combo has no default item at that position.
                cUtilities.ComboBox_Select_By_Value(cmbEBT, cConfiguration.cfg_ebt, -1);
                cmbFoodStamps.SelectedIndex = cConfiguration.cfg_foodstamps ? 0 : 1;
                cmbWIC.SelectedIndex = cConfiguration.cfg_wic ? 0 : 1;
                // Without a current site, the two website-driven labels keep whatever text they
                // already had.
                if (Global.Current_Site != null)
                {
                    lblSurchargeWeb.Text = Global.Current_Site.surcharge_active ? "Yes (set from website)" : "No (set from website)";
                    lblConvenienceFeeWeb.Text = Global.Current_Site.conveniencefee_enabled ? "Yes (set from website)" : "No (set from website)";
                }
                // The stored integer is used directly as the item index, so it must lie within
                // cmbReceipt's item range.
                cmbReceipt.SelectedIndex = cConfiguration.receipt;
                cmbAddressPrompt.SelectedIndex = cConfiguration.address_prompt ? 0 : 1;
                cmbZipPrompt.SelectedIndex = cConfiguration.zip_prompt ? 0 : 1;
                cmbCVV2Prompt.SelectedIndex = cConfiguration.cvv2_prompt ? 0 : 1;
                cUtilities.ComboBox_Select_By_DisplayText(cmbConnectionLifespan, cConfiguration.emv_connection_lifespan, 0);

                // Loading mode ends before the POSVPN lists are loaded and the device combo is
                // refreshed, so the steps below run as normal interactive changes.
                loadingmode = false;

                // The match is case-insensitive, because the stored value is uppercased before
                // "POSVPN" is searched for.
                if (cConfiguration.pinpad_connection.ToUpper().Contains("POSVPN"))
                {
                    cPOSVPNCredentials credentials = Global.GetPOSVPNCredentialsPlus(txtVPNUsername.Text, txtVPNPassword.Text);
                    Fast_Load_POSVPN_ComboBoxes(credentials.Username, credentials.Password);
                }

                UpdateDeviceCombo();

                // Cleared last, after the POSVPN and device refreshes, so the form opens with no
                // fields marked as changed.
                ChangedFields.Clear();
            }
            finally
            {
                cUtilities.Log("frmSetupPinpad (end of OnEmbed)");
                popFreezeLayout();
            }
        }

        /// <summary>
        /// Makes the chosen device the assembly's selected device, then rebuilds the pad type list
        /// from that device's INI entries (key shown, value stored) and selects the first one.
        /// </summary>
        private void cmbDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                IxlaLor.DeviceAssembly.SelectedDeviceName = ((cComboboxItem)cmbDevice.SelectedItem).Value;
                cmbPinPadType.Items.Clear();
                foreach (KeyValuePair<string, string> item in IxlaLor.DeviceAssembly.IniFileListWithMenuNames)
                {
                    cmbPinPadType.Items.Add(new cComboboxItem(item.Key, item.Value));
                }
                cmbPinPadType.Width = 262;
                cmbPinPadType.Invalidate();
                cmbPinPadType.SelectedIndex = 0;
            }
            catch (InvalidOperationException)
            {
                // When any step above throws InvalidOperationException, the loop stops at the
                // first item whose value equals the device name the assembly still holds. Setting
                // that index puts the combo back on that device, and if the index changes, this
                // handler runs again.
                int j;
                for (j = 0; j < cmbDevice.Items.Count && !((cComboboxItem)cmbDevice.Items[j]).Value.Equals(IxlaLor.DeviceAssembly.SelectedDeviceName); j++)
                {
                }
                cmbDevice.SelectedIndex = j;
            }
        }

        /// <summary>
        /// True while the VPN ID and definition combos are being rebuilt, so
        /// cmbVPNIDs_SelectedIndexChanged returns without acting.
        /// </summary>
        private bool loadingmode2 = false;
        /// <summary>
        /// Rebuilds the VPN ID combo from the cached Global.VPNIDPinPads when it has entries. A
        /// null or empty cache falls back to Load_POSVPN_ComboBoxes, which fetches the lists again.
        /// </summary>
        private void Fast_Load_POSVPN_ComboBoxes(string username, string password)
        {
            loadingmode2 = true;

            pushFreezeLayout();
            // Tracks whether the layout was already unfrozen in the try block, so the finally
            // block pops only once.
            bool layoutPopped = false;

            try
            {
                if (Global.VPNIDPinPads != null)
                {
                    // An empty cache means nothing was found last time, so the fetch is tried
                    // again rather than showing an empty list.
                    if (Global.VPNIDPinPads.Count == 0)
                    {
                        Load_POSVPN_ComboBoxes(username, password);
                    }
                    else
                    {
                        cmbVPNIDs.Items.Clear();
                        cmbVPNIDs.SelectedIndex = -1;
                        cmbPinPadDefinitions.Items.Clear();
                        cmbPinPadDefinitions.SelectedIndex = -1;

                        int reselectIndex = 0;
                        int j = 0;
                        foreach (KeyValuePair<string, System.Collections.Generic.List<LanbeNix.VPNPinpad>> keyValue in Global.VPNIDPinPads)
                        {
                            // Only non-empty lists are shown, and j counts only those, so j always
                            // equals the item's index in cmbVPNIDs.
                            if (keyValue.Value.Count > 0)
                            {
                                string vpnid = keyValue.Value[0].vpn_id;
                                string vpnid_value = keyValue.Value[0].vpn_id;

                                int siteid = 0;
                                // A siteid that is missing or not a number counts as 0, and 0
                                // passes the site test below.
                                if (!Int32.TryParse(keyValue.Value[0].siteid, out siteid))
                                {
                                    siteid = 0;
                                }

                                // The display text is cut at the first dot, but the stored value
                                // keeps the full id. For "abc.def" under key "k1" the item shows
                                // "abc (k1)" and keeps "abc.def" as its value.
                                if (vpnid.Contains('.'))
                                {
                                    vpnid = vpnid.Substring(0, vpnid.IndexOf('.'));
                                }
                                if (keyValue.Key != keyValue.Value[0].vpn_id)
                                {
                                    vpnid = vpnid + " (" + keyValue.Key + ")";
                                }
                                cmbVPNIDs.Items.Add(new cComboboxItem(vpnid, vpnid_value));

                                // A VPN ID becomes the default choice when it belongs to the
                                // current site or to no site, and its owner is the configured
                                // gateway user. With several matches, the last one wins.
                                if ((siteid == 0)  || (Global != null && Global.Current_Site != null && siteid == Global.Current_Site.siteid))
                                {
                                    if (keyValue.Value[0].owners_username == cConfiguration.TaldeTo_Gateway_Username)
                                    {
                                        reselectIndex = j;
                                    }
                                }

                                j++;
                            }
                        }

                        if (cmbVPNIDs.Items.Count > 0)
                        {
                            // Cleared before selecting so that the selection is not ignored.
                            // Resetting old_vpnid_index to -1 then makes the explicit handler call
                            // pass its index check, so the definitions list is refilled even when
                            // the index did not change.
                            loadingmode2 = false;
                            cUtilities.ComboBox_Select_By_Value(cmbVPNIDs, cConfiguration.posvpn_vpnid, reselectIndex);
                            old_vpnid_index = -1;
                            cmbVPNIDs_SelectedIndexChanged(cmbVPNIDs, null);
                        }
                    }
                }
                else
                {
                    Load_POSVPN_ComboBoxes(username, password);
                }

                SetWidth(cmbVPNIDs);
                SetWidth(cmbPinPadDefinitions);

                // Unfrozen before DoEvents, so the repaints that DoEvents runs show the new combo
                // contents.
                popFreezeLayout();
                layoutPopped = true;
                Application.DoEvents();
            }
            finally
            {
                loadingmode2 = false;
                if (!layoutPopped)
                {
                    popFreezeLayout();
                }
            }
        }

        /// <summary>
        /// Measures every item's text with the control's font, adds 20 pixels of margin, and widens
        /// both the drop-down and the combo only when that needs more room. For example, items of
        /// 150 and 230 pixels in a 200-pixel combo give 250, and both become 250 wide. The combo is
        /// never made narrower.
        /// </summary>
        private void SetWidth(ComboBox c)
        {
            int maxWidth = 0;
            Graphics g = CreateGraphics();
            for (int j = 0; j < c.Items.Count; j++)
            {
                string item = c.Items[j].ToString();
                SizeF itemSize = g.MeasureString(item, c.Font);
                if (maxWidth < (int)itemSize.Width)
                {
                    maxWidth = (int)itemSize.Width;
                }
            }
            maxWidth += 20;
            c.DropDownWidth = c.Width;
            if (c.DropDownWidth < maxWidth)
            {
                c.DropDownWidth = maxWidth;
                c.Width = maxWidth;
            }
            // Clears any highlighted text left after the items and width change.
            c.SelectionStart = 0;
            c.SelectionLength = 0;
        }

        /// <summary>
        /// Fetches the VPN IDs and pin pads for the given credentials through ElleLio, replaces the
        /// Global.VPNIDPinPads cache with the non-empty lists, then fills the VPN ID combo and
        /// selects an item as Fast_Load_POSVPN_ComboBoxes does.
        /// </summary>
        private void Load_POSVPN_ComboBoxes(string username, string password)
        {
            loadingmode2 = true;

            pushFreezeLayout();

            try
            {
                cUtilities.Log("frmSetupPinpad (start of Load_POSVPN_ComboBoxes)");

                // The cache is replaced before the request. If the request fails, it is left
                // empty, so the next Fast_Load_POSVPN_ComboBoxes call fetches again.
                Global.VPNIDPinPads = new Dictionary<string, System.Collections.Generic.List<LanbeNix.VPNPinpad>>();

                cmbVPNIDs.Items.Clear();
                cmbVPNIDs.SelectedIndex = -1;
                cmbPinPadDefinitions.Items.Clear();
                cmbPinPadDefinitions.SelectedIndex = -1;

                ElleLio ElleLio = new ElleLio();
                ElleLio.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;

                cPOSVPNCredentials c = Global.GetPOSVPNCredentialsPlus(username, password);

                POSVPNGetClientVPNIDsRequest Request = new POSVPNGetClientVPNIDsRequest(c.Username, c.Password);
                ElleLio.Test = In_Test_Mode();
                ElleLio.VPNURLOverride = cConfiguration.posvpn_url;
                GetClientVPNIDsAndPinPadsReply Reply = ElleLio.GetClientVPNIDsAndPinPads(Request, 0);
                // Any response other than SUCCESS is shown to the user. The one exception is an
                // ERROR whose description contains "NO RECORD FOUND" (in any case), which is
                // treated quietly as having no VPN IDs.
                if (Reply.response.ToUpper() != "SUCCESS")
                {
                    if (!(Reply.response.ToUpper() == "ERROR" && Reply.description.ToUpper().Contains("NO RECORD FOUND")))
                    {
                        FlatDialog.Announcement(Reply.description, "POSVPN : " + Reply.response);
                    }
                }
                if (Reply.vpnids_pinpads != null)
                {
                    Global.VPNIDPinPads.Clear();
                    foreach (KeyValuePair<string, System.Collections.Generic.List<LanbeNix.VPNPinpad>> keyValue in Reply.vpnids_pinpads)
                    {
                        // Empty lists are left out of the cache. Because of that, a later
                        // Fast_Load_POSVPN_ComboBoxes call lists the same entries in the same
                        // order as the loop below.
                        if (keyValue.Value.Count > 0)
                        {
                            Global.VPNIDPinPads.Add(keyValue.Key, keyValue.Value);
                        }
                    }
                }

                if (Global.VPNIDPinPads != null && Reply.vpnids_pinpads != null)
                {
                    int reselectIndex = 0;
                    int j = 0;
                    // Walks the reply rather than the cache. The same empty-list filter keeps the
                    // combo indexes the same as those a cached reload produces.
                    foreach (KeyValuePair<string, System.Collections.Generic.List<LanbeNix.VPNPinpad>> keyValue in Reply.vpnids_pinpads)
                    {
                        if (keyValue.Value.Count > 0)
                        {
                            string vpnid = keyValue.Value[0].vpn_id;
                            string vpnid_value = keyValue.Value[0].vpn_id;

                            int siteid = 0;
                            if (!Int32.TryParse(keyValue.Value[0].siteid, out siteid))
                            {
                                siteid = 0;
                            }

                            if (vpnid.Contains('.'))
                            {
                                vpnid = vpnid.Substring(0, vpnid.IndexOf('.'));
                            }
                            if (keyValue.Key != keyValue.Value[0].vpn_id)
                            {
                                vpnid = vpnid + " (" + keyValue.Key + ")";
                            }
                            cmbVPNIDs.Items.Add(new cComboboxItem(vpnid, vpnid_value));

                            if ((siteid == 0) || (Global != null && Global.Current_Site != null && siteid == Global.Current_Site.siteid))
                            {
                                if (keyValue.Value[0].owners_username == cConfiguration.TaldeTo_Gateway_Username)
                                {
                                    reselectIndex = j;
                                }
                            }

                            j++;
                        }
                    }

                    if (cmbVPNIDs.Items.Count > 0)
                    {
                        loadingmode2 = false;
                        cUtilities.ComboBox_Select_By_Value(cmbVPNIDs, cConfiguration.posvpn_vpnid, reselectIndex);
                        old_vpnid_index = -1;
                        cmbVPNIDs_SelectedIndexChanged(cmbVPNIDs, null);
                    }
                }

                SetWidth(cmbVPNIDs);
                SetWidth(cmbPinPadDefinitions);
                
                cUtilities.Log("frmSetupPinpad (end of Load_POSVPN_ComboBoxes)");
            }
            finally
            {
                loadingmode2 = false;
                popFreezeLayout();
            }
        }

        /// <summary>
        /// Last VPN ID index the handler acted on. A value of -1 forces the next call to refill the
        /// definitions.
        /// </summary>
        public int old_vpnid_index = -1;
        /// <summary>
        /// Reset to -1 whenever the VPN ID changes, so the definitions handler treats its next
        /// selection as new.
        /// </summary>
        public int old_pinpaddefinition_index = -1;

        public string nextFormName = "FRMPOINTOFSALE";

        private void cmbVPNIDs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loadingmode2)
                return;

            // Reacts only to a real change of index. The reload paths set old_vpnid_index to -1 to
            // force a refresh.
            if (cmbVPNIDs.SelectedIndex != old_vpnid_index)
            {
                cUtilities.Log("frmSetupPinpad (start of cmbVPNIDs_SelectedIndexChanged)");
                old_vpnid_index = cmbVPNIDs.SelectedIndex;
                old_pinpaddefinition_index = -1;

                if (cmbVPNIDs.SelectedIndex > -1)
                {
                    string original_vpnid = ((cComboboxItem)cmbVPNIDs.SelectedItem).Value;

                    cmbPinPadDefinitions.Items.Clear();

                    if ((Global.VPNIDPinPads != null) && (Global.VPNIDPinPads.Count > 0))
                    {
                        // fill cmbPinPadDefinitions
                        foreach (KeyValuePair<string, System.Collections.Generic.List<LanbeNix.VPNPinpad>> keyValue in Global.VPNIDPinPads)
                        {
                            // A group matches when its key or its first entry's vpn_id equals the
                            // selected value. The combo stores that first vpn_id, so groups whose
                            // key differs from it still match.
                            if ((keyValue.Key == original_vpnid) || (keyValue.Value[0].vpn_id == original_vpnid))
                            {
                                foreach (LanbeNix.VPNPinpad vpn_pinpad in keyValue.Value)
                                {
                                    if (String.IsNullOrWhiteSpace(vpn_pinpad.pinpad_aliasname))
                                    {
                                        // Display text is "id: DLLclass", plus " - alias" when an
                                        // alias is set. The value is "vpn_id|id", and the stored
                                        // definition is matched against that value.
                                        cmbPinPadDefinitions.Items.Add(new cComboboxItem(vpn_pinpad.id + ": " + vpn_pinpad.DLLclass, vpn_pinpad.vpn_id + "|" + vpn_pinpad.id));
                                    }
                                    else
                                    {
                                        cmbPinPadDefinitions.Items.Add(new cComboboxItem(vpn_pinpad.id + ": " + vpn_pinpad.DLLclass + " - " + vpn_pinpad.pinpad_aliasname, vpn_pinpad.vpn_id + "|" + vpn_pinpad.id));
                                    }
                                }
                            }
                        }
                    }

                    if (cmbPinPadDefinitions.Items.Count > 0)
                    {
                        try
                        {
                            // Looks for the value built from the selected VPN ID and the stored
                            // definition, such as "abc.def|7", then runs the definitions handler
                            // directly so its labels load even if the selection event did not
                            // fire.
                            cUtilities.ComboBox_Select_By_Value(cmbPinPadDefinitions, original_vpnid + "|" + cConfiguration.posvpn_pinpaddefinition, 0);
                            cmbPinPadDefinitions_SelectedIndexChanged(cmbPinPadDefinitions, null);
                        }
                        catch (Exception)
                        {
                            // If selecting or loading the definition throws, the selection is
                            // cleared and the definition labels are reloaded with nothing
                            // selected.
                            cmbPinPadDefinitions.SelectedIndex = -1;
                            cmbPinPadDefinitions.Text = "";

                            pushFreezeLayout();
                            load_PinPadDefinition_Labels();
                            popFreezeLayout();
                        }
                    }
                    else
                    {
                        // No definitions for this VPN ID: the combo is emptied and the labels are
                        // refreshed, as when no VPN ID is selected.
                        cmbPinPadDefinitions.Items.Clear();
                        cmbPinPadDefinitions.SelectedIndex = -1;
                        cmbPinPadDefinitions.Text = "";

                        pushFreezeLayout();
                        load_PinPadDefinition_Labels();
                        popFreezeLayout();
                    }
                }
                else
                {
                    cmbPinPadDefinitions.Items.Clear();
                    cmbPinPadDefinitions.SelectedIndex = -1;
                    cmbPinPadDefinitions.Text = "";

                    pushFreezeLayout();
                    load_PinPadDefinition_Labels();
                    popFreezeLayout();
                }
                cUtilities.Log("frmSetupPinpad (end of cmbVPNIDs_SelectedIndexChanged)");
            }
        }
    }
}
