/*
 * A settings screen, embedded in the host shell, that edits the static cConfiguration values. The
 * constructor fills the coded drop-downs, and OnEmbed copies the current configuration into the
 * controls and then resets the change list. Every edit handler records the name of the control
 * that changed, and OnUnEmbed uses that list to decide whether to prompt before leaving. Save
 * writes every control back into cConfiguration, persists it through cUtilities.Save and returns
 * to the point-of-sale form. Cancel only forgets the edits; the next OnEmbed reloads the controls
 * from cConfiguration.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Augusta;
using Microsoft.Win32;
using System.Linq;
using System.Collections.Generic;
namespace PribeNex
{
    /// <summary>
    /// Plugs into the embedding shell through the OnEmbed and OnUnEmbed overrides, and reaches the
    /// shell's form switching through Global.
    /// </summary>
    public class frmDepricatedSetup : frmEmbeddableForm
    {

        /// <summary>
        /// Owned by the designer and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel pnlTitle;
        private Label lblTitle;
        private Panel pnlControls;
        private PictureBox picThumb;
        private Label lblFontLarger;
        private Label lblFontSmaller;
        private Panel pnlWorkspace;
        private TableLayoutPanel tabControls;
        private ComboBox cmbAllowKeyed;
        private Label lblAllowKeyed;
        private ComboBox cmbStatsUrl;
        private Label lblStatsUrl;
        private ComboBox cmbTransUrl;
        private Label lblTransURL;
        private Panel pnlHeader;
        private ComboBox cmbAllowMagSwipe;
        private Label lblAllowMagswipe;
        private Label lblDeviceID;
        private TextBox txtDeviceID;
        private Label lblAmountEntryMode;
        private ComboBox cmbAmountEntryMode;
        private ComboBox cmbProcessingStatusMode;
        private Label lblProcessingStatusMode;
        private ComboBox cmbLog;
        private ComboBox cmbAutoSubmit;
        private Label lblLog;
        private Label lblAutoSubmit;
        private ComboBox cmbFileProcessingDeleteXMLLogon;
        private Label lblFileProcessingDeleteXMLLogon;
        
        private TextBox txtSwipeSignatureThreshold;
        private Label lblSwipeSignatureThreshold;
        private ComboBox cmbSurcharge;
        private Label lblSurcharge;
        private Label lblAllowDuplicates;
        private ComboBox cmbAllowDuplicates;
        private Label lblDeclineDisplayPopups;
        private ComboBox cmbDeclineDisplayPopups;
        private Label lblDrawStrikeThrough;
        private ComboBox cmbDrawStrikeThrough;
        private Label lblAllowPartial;
        private ComboBox cmbAllowPartial;
        private ComboBox cmbRequireZip;
        private ComboBox cmbRequireStreet;
        private Label lblRequireZipcode;
        private Label lblRequireStreet;
        private ComboBox cmbDefaultCardPresent;
        private Label lblDefaultCardPresent;
        private Button btnSave;
        private Button btnCancel;

        /// <summary>
        /// The coded items are added after InitializeComponent, because the combo boxes must exist
        /// first. Each cComboboxItem pairs display text with a one-letter code. OnEmbed selects an
        /// item by that code and btnSave_Click stores the code back.
        /// </summary>
        public frmDepricatedSetup(cGlobal global)
        {
            InitializeComponent();

            this.Global = global;
            Initialize_Form_Resizing_Controls(this.Controls);
            this.Install_SelectAll_Handlers();
            //--
            cmbAllowKeyed.Items.Add(new cComboboxItem("Allow Keyed Transactions", "A"));
            cmbAllowKeyed.Items.Add(new cComboboxItem("Allow Pinpad Keyed Transactions", "P"));
            cmbAllowKeyed.Items.Add(new cComboboxItem("Forbid All Keyed Transactions", "F"));
            //--
            cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Swiped Transactions", "A"));
            cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Encryped Swiped Transactions", "E"));
            cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Pinpad Swiped Transactions", "P"));
            cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Encypted or Pinpad Swiped Transactions", "B"));
            cmbAllowMagSwipe.Items.Add(new cComboboxItem("Forbid All Swiped Transactions", "F"));
            //--
            cmbAmountEntryMode.Items.Add(new cComboboxItem("Windows Standard Mode", "W"));
            cmbAmountEntryMode.Items.Add(new cComboboxItem("Adding Machine Mode", "A"));

            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("Automatic", "A"));
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("Embedded Label", "L"));
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("Floating Dialog Box", "D"));
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("No Status Updates", "N"));

            this.cmbDefaultCardPresent.Items.Add(new cComboboxItem("Yes","Y"));
            this.cmbDefaultCardPresent.Items.Add(new cComboboxItem("No","N"));
            // "Undefined" sits at index 2. OnEmbed never selects it, and btnSave_Click saves any
            // index other than 0 as false.
            this.cmbDefaultCardPresent.Items.Add(new cComboboxItem("Undefined","?"));
    }
        //==
        //==
        /// <summary>
        /// RESIZE the controls when this form is resized by user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmSetup_Resize(object sender, EventArgs e)
        {
			Resize_Form_Controls(false);
		}

    public override void OnEmbed()
    {
        base.OnEmbed();
        // Loads each setting into its control. Every assignment here fires the TextChanged handler
        // wired to that control.
        this.txtDeviceID.Text                                       = cConfiguration.device_id;
        this.cmbTransUrl.Text                                       = cConfiguration.TaldeTo_Trans_URL;
        this.cmbStatsUrl.Text                                       = cConfiguration.TaldeTo_Stats_URL;
        cUtilities.ComboBox_Select_By_Value(this.cmbAllowKeyed,     cConfiguration.AllowKeyed);
        cUtilities.ComboBox_Select_By_Value(this.cmbAllowMagSwipe,  cConfiguration.AllowSwiped);
        cUtilities.ComboBox_Select_By_Value(this.cmbAmountEntryMode,cConfiguration.amountEntryMode);
        // update_status_mode is turned into a string so it can match the one-letter codes "A",
        // "L", "D" and "N" given in the constructor.
        cUtilities.ComboBox_Select_By_Value(this.cmbProcessingStatusMode, cConfiguration.update_status_mode.ToString());

        // The designer fills each Yes/No combo as "Yes" at index 0 and "No" at index 1, so true
        // maps to 0 and false to 1.
        this.cmbFileProcessingDeleteXMLLogon.SelectedIndex          = cConfiguration.DeleteXMLLogonAfterLoad == true ? 0 : 1;
        // Always shown with two decimals and a period, whatever the machine's culture; for example
        // 25 is shown as "25.00".
        this.txtSwipeSignatureThreshold.Text                        = cConfiguration.signatureLimit.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        this.cmbAutoSubmit.SelectedIndex                            = cConfiguration.autosubmit == true ? 0 : 1;

        this.cmbAllowDuplicates.SelectedIndex                       = cConfiguration.allowDuplicates.Equals(true) ? 0 : 1;
        this.cmbAllowPartial.SelectedIndex                          = cConfiguration.allowPartial.Equals(true) ? 0 : 1;
        this.cmbDeclineDisplayPopups.SelectedIndex                  = cConfiguration.displayPopupOnDecline.Equals(true) ? 0 : 1;
        this.cmbDrawStrikeThrough.SelectedIndex                     = cConfiguration.displayStrikeThroughOnVOID.Equals(true) ? 0 : 1;
        this.cmbDefaultCardPresent.SelectedIndex                    = cConfiguration.DefaultCardPresent == true ? 0 : 1;
        this.cmbRequireStreet.SelectedIndex                         = cConfiguration.RequireStreet == true ? 0 : 1;
        this.cmbRequireZip.SelectedIndex                            = cConfiguration.RequireZip == true ? 0 : 1;

        this.cmbLog.SelectedIndex                                   = cConfiguration.log == true ? 0 : 1;
        // The assignments above have already recorded every field as changed, so the list is
        // cleared here to make the loaded values the unchanged baseline.
        this.ChangedFields.Clear();
        this.txtDeviceID.Focus();
        }
        //==
        /// <summary>
        /// Someone has changed something that changes the ability of the form to save is settings
        /// This function is registered to respond to all "textchanged" events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private List<string> ChangedFields = new List<string>();
        /// <summary>
        /// Wired to both TextChanged and SelectedIndexChanged, so one edit can call it twice; the
        /// Contains check keeps one entry per control name. Only names are kept, not values, so
        /// setting a field back to its old value still counts as a change.
        /// </summary>
        private void TextChanged(object sender, EventArgs e)
        {
            string tmpfieldname = ((Control)sender).Name;
            var tmpfield = ((Control)sender);
            if (ChangedFields.Contains(tmpfieldname) == false)
                ChangedFields.Add(tmpfieldname);
        }
        //==
        //==
        /// <summary>
        /// Check and see if user has changed anything that could change
        /// the processing of the transaction database
        /// </summary>
        /// <returns></returns>
        public bool anything_changed()
        {
            // True once any control has fired a change event since the last OnEmbed, save or
            // cancel.
            return (ChangedFields.Count > 0);
        }
        /// <summary>
        /// User is leaving this form.  Ask him if he'd like to save his changes.
        /// </summary>
        public override bool OnUnEmbed(string next_embedded_formname)
        {
            // Stays true when nothing changed, or when the user picks Yes or No.
            bool result = true;
            if (anything_changed())
            {
                var tmpchoices = new List<string>() { "Yes", "No", "Cancel" };
                // Choice returns the index of the picked button: 0 for Yes, 1 for No, 2 for
                // Cancel. No leaves the edits unsaved, while Cancel and any other value return
                // false.
                var tmpAns = PribeNex.FlatDialog.Choice("Save your changes?", tmpchoices, "Confirmation");
                //--
                if (tmpAns == 0)
                { this.Global.Previous_Embedded_Form_Name = next_embedded_formname; btnSave_Click(btnSave, null); ChangedFields.Clear(); }
                else if (tmpAns != 1)
                    result = false;
            }
            //----
            return result;
        }
        //==
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Copies every control back into cConfiguration. The SelectedItem casts below expect
            // each coded combo to hold a selected cComboboxItem.
            cConfiguration.device_id                                = txtDeviceID.Text;
            cConfiguration.TaldeTo_Trans_URL                         = this.cmbTransUrl.Text;
            cConfiguration.TaldeTo_Stats_URL                         = this.cmbStatsUrl.Text;
            cConfiguration.AllowKeyed                               = ((cComboboxItem)this.cmbAllowKeyed.SelectedItem).Value;
            cConfiguration.AllowSwiped                              = ((cComboboxItem)this.cmbAllowMagSwipe.SelectedItem).Value;
            cConfiguration.amountEntryMode                          = ((cComboboxItem)this.cmbAmountEntryMode.SelectedItem).Value;
            // True for every swipe choice except the first; for example "E" at index 1 gives true
            // and "A" at index 0 gives false.
            cConfiguration.skip_registry_update                     = cmbAllowMagSwipe.SelectedIndex > 0;
            // Each status code is one letter, so Convert.ToChar accepts it; for example "D"
            // becomes 'D'. Convert.ToChar throws on a string that is not exactly one character.
            cConfiguration.update_status_mode                       = Convert.ToChar(((cComboboxItem)this.cmbProcessingStatusMode.SelectedItem).Value);
            // With DropDownList style, Text is the selected item's text, so only "Yes" gives true.
            cConfiguration.autosubmit                               = this.cmbAutoSubmit.Text.ToUpper() == "YES";
            cConfiguration.log                                      = this.cmbLog.Text.ToUpper()        == "YES";
            // The same Diagnostic Logging choice sets both log and TaldeTo_Debug.
            cConfiguration.TaldeTo_Debug                             = this.cmbLog.Text.ToUpper()        == "YES";

            // New Admin Settings..
            cConfiguration.DeleteXMLLogonAfterLoad                  = cmbFileProcessingDeleteXMLLogon.Text.ToUpper() == "YES";
            // Reads the threshold text through safe_str_to_double rather than a direct parse.
            cConfiguration.signatureLimit                           = cUtilities.safe_str_to_double(txtSwipeSignatureThreshold.Text);
            //--
            cConfiguration.allowDuplicates                          = cmbAllowDuplicates.Text.ToUpper()              == "YES" ? true : false;
            cConfiguration.allowPartial                             = cmbAllowPartial.Text.ToUpper()                 == "YES" ? true : false;
            cConfiguration.displayPopupOnDecline                    = cmbDeclineDisplayPopups.Text.ToUpper()         == "YES" ? true : false;
            cConfiguration.displayStrikeThroughOnVOID               = cmbDrawStrikeThrough.Text.ToUpper()            == "YES" ? true : false;
            // Reads by index instead of text, so both "No" and "Undefined" save as false.
            cConfiguration.DefaultCardPresent                       = cmbDefaultCardPresent.SelectedIndex == 0;
            cConfiguration.RequireStreet                            = cmbRequireStreet.Text.ToUpper()                == "YES" ? true : false;
            cConfiguration.RequireZip                               = cmbRequireZip.Text.ToUpper()                   == "YES" ? true : false;
            //----
            cUtilities.Save("");
            // Clearing before the switch keeps OnUnEmbed from asking to save the same edits again.
            ChangedFields.Clear();
            this.Global.ShowForm(SCD_FORM.GEST_SAVE, "FRMPOINTOFSALE");
        }
        //==
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The controls are left as edited. The next OnEmbed replaces their contents from
            // cConfiguration, so the discarded values are never written.
            this.ChangedFields.Clear();
            this.Global.ShowForm(SCD_FORM.GEST_CANCEL, "FRMPOINTOFSALE");
        }
        //==
        //==
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal; components is only disposed when it was created and
            // disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //==
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.picThumb = new System.Windows.Forms.PictureBox();
            this.lblFontLarger = new System.Windows.Forms.Label();
            this.lblFontSmaller = new System.Windows.Forms.Label();
            this.pnlWorkspace = new System.Windows.Forms.Panel();
            this.tabControls = new System.Windows.Forms.TableLayoutPanel();
            this.cmbRequireZip = new System.Windows.Forms.ComboBox();
            this.cmbRequireStreet = new System.Windows.Forms.ComboBox();
            this.lblRequireZipcode = new System.Windows.Forms.Label();
            this.lblRequireStreet = new System.Windows.Forms.Label();
            this.cmbDefaultCardPresent = new System.Windows.Forms.ComboBox();
            this.lblDefaultCardPresent = new System.Windows.Forms.Label();
            this.lblAllowPartial = new System.Windows.Forms.Label();
            this.cmbAllowPartial = new System.Windows.Forms.ComboBox();
            this.lblDrawStrikeThrough = new System.Windows.Forms.Label();
            this.cmbDrawStrikeThrough = new System.Windows.Forms.ComboBox();
            this.lblDeclineDisplayPopups = new System.Windows.Forms.Label();
            this.cmbDeclineDisplayPopups = new System.Windows.Forms.ComboBox();
            this.cmbSurcharge = new System.Windows.Forms.ComboBox();
            this.lblSurcharge = new System.Windows.Forms.Label();
            this.txtSwipeSignatureThreshold = new System.Windows.Forms.TextBox();
            this.lblSwipeSignatureThreshold = new System.Windows.Forms.Label();
            this.cmbLog = new System.Windows.Forms.ComboBox();
            this.cmbAutoSubmit = new System.Windows.Forms.ComboBox();
            this.lblLog = new System.Windows.Forms.Label();
            this.lblAutoSubmit = new System.Windows.Forms.Label();
            this.cmbProcessingStatusMode = new System.Windows.Forms.ComboBox();
            this.lblProcessingStatusMode = new System.Windows.Forms.Label();
            this.cmbAmountEntryMode = new System.Windows.Forms.ComboBox();
            this.lblAmountEntryMode = new System.Windows.Forms.Label();
            this.txtDeviceID = new System.Windows.Forms.TextBox();
            this.lblDeviceID = new System.Windows.Forms.Label();
            this.cmbAllowMagSwipe = new System.Windows.Forms.ComboBox();
            this.lblAllowMagswipe = new System.Windows.Forms.Label();
            this.cmbAllowKeyed = new System.Windows.Forms.ComboBox();
            this.lblAllowKeyed = new System.Windows.Forms.Label();
            this.cmbStatsUrl = new System.Windows.Forms.ComboBox();
            this.lblStatsUrl = new System.Windows.Forms.Label();
            this.cmbTransUrl = new System.Windows.Forms.ComboBox();
            this.lblTransURL = new System.Windows.Forms.Label();
            this.cmbFileProcessingDeleteXMLLogon = new System.Windows.Forms.ComboBox();
            this.lblFileProcessingDeleteXMLLogon = new System.Windows.Forms.Label();
            this.lblAllowDuplicates = new System.Windows.Forms.Label();
            this.cmbAllowDuplicates = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.pnlTitle.SuspendLayout();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
            this.pnlWorkspace.SuspendLayout();
            this.tabControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.AutoSize = true;
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.pnlTitle.Size = new System.Drawing.Size(762, 26);
            this.pnlTitle.TabIndex = 33;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblTitle.Location = new System.Drawing.Point(4, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(69, 13);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "SETTINGS";
            // 
            // pnlControls
            // 
            this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.pnlControls.Controls.Add(this.picThumb);
            this.pnlControls.Controls.Add(this.lblFontLarger);
            this.pnlControls.Controls.Add(this.lblFontSmaller);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlControls.Location = new System.Drawing.Point(0, 846);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(762, 20);
            this.pnlControls.TabIndex = 34;
            // 
            // picThumb
            // 
            this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
            this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
            this.picThumb.Location = new System.Drawing.Point(742, 0);
            this.picThumb.Name = "picThumb";
            this.picThumb.Size = new System.Drawing.Size(20, 20);
            this.picThumb.TabIndex = 9;
            this.picThumb.TabStop = false;
            // 
            // lblFontLarger
            // 
            this.lblFontLarger.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFontLarger.Location = new System.Drawing.Point(19, 3);
            this.lblFontLarger.Name = "lblFontLarger";
            this.lblFontLarger.Size = new System.Drawing.Size(14, 14);
            this.lblFontLarger.TabIndex = 8;
            this.lblFontLarger.Text = "A";
            // 
            // lblFontSmaller
            // 
            this.lblFontSmaller.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFontSmaller.Location = new System.Drawing.Point(2, 4);
            this.lblFontSmaller.Margin = new System.Windows.Forms.Padding(0);
            this.lblFontSmaller.Name = "lblFontSmaller";
            this.lblFontSmaller.Size = new System.Drawing.Size(14, 14);
            this.lblFontSmaller.TabIndex = 7;
            this.lblFontSmaller.Text = "A";
            this.lblFontSmaller.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pnlWorkspace
            // 
            this.pnlWorkspace.Controls.Add(this.tabControls);
            this.pnlWorkspace.Controls.Add(this.pnlHeader);
            this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorkspace.Location = new System.Drawing.Point(0, 26);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pnlWorkspace.Size = new System.Drawing.Size(762, 820);
            this.pnlWorkspace.TabIndex = 35;
            // 
            // tabControls
            // 
            this.tabControls.ColumnCount = 4;
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.Controls.Add(this.cmbRequireZip, 1, 16);
            this.tabControls.Controls.Add(this.cmbRequireStreet, 1, 15);
            this.tabControls.Controls.Add(this.lblRequireZipcode, 0, 16);
            this.tabControls.Controls.Add(this.lblRequireStreet, 0, 15);
            this.tabControls.Controls.Add(this.cmbDefaultCardPresent, 1, 13);
            this.tabControls.Controls.Add(this.lblDefaultCardPresent, 0, 13);
            this.tabControls.Controls.Add(this.lblAllowPartial, 0, 14);
            this.tabControls.Controls.Add(this.cmbAllowPartial, 1, 14);
            this.tabControls.Controls.Add(this.lblDrawStrikeThrough, 0, 18);
            this.tabControls.Controls.Add(this.cmbDrawStrikeThrough, 1, 18);
            this.tabControls.Controls.Add(this.lblDeclineDisplayPopups, 0, 17);
            this.tabControls.Controls.Add(this.cmbDeclineDisplayPopups, 1, 17);
            this.tabControls.Controls.Add(this.cmbSurcharge, 1, 7);
            this.tabControls.Controls.Add(this.lblSurcharge, 0, 7);
            this.tabControls.Controls.Add(this.txtSwipeSignatureThreshold, 1, 8);
            this.tabControls.Controls.Add(this.lblSwipeSignatureThreshold, 0, 8);
            this.tabControls.Controls.Add(this.cmbLog, 1, 11);
            this.tabControls.Controls.Add(this.cmbAutoSubmit, 1, 9);
            this.tabControls.Controls.Add(this.lblLog, 0, 11);
            this.tabControls.Controls.Add(this.lblAutoSubmit, 0, 9);
            this.tabControls.Controls.Add(this.cmbProcessingStatusMode, 1, 6);
            this.tabControls.Controls.Add(this.lblProcessingStatusMode, 0, 6);
            this.tabControls.Controls.Add(this.cmbAmountEntryMode, 1, 5);
            this.tabControls.Controls.Add(this.lblAmountEntryMode, 0, 5);
            this.tabControls.Controls.Add(this.txtDeviceID, 1, 0);
            this.tabControls.Controls.Add(this.lblDeviceID, 0, 0);
            this.tabControls.Controls.Add(this.cmbAllowMagSwipe, 1, 4);
            this.tabControls.Controls.Add(this.lblAllowMagswipe, 0, 4);
            this.tabControls.Controls.Add(this.cmbAllowKeyed, 1, 3);
            this.tabControls.Controls.Add(this.lblAllowKeyed, 0, 3);
            this.tabControls.Controls.Add(this.cmbStatsUrl, 1, 2);
            this.tabControls.Controls.Add(this.lblStatsUrl, 0, 2);
            this.tabControls.Controls.Add(this.cmbTransUrl, 1, 1);
            this.tabControls.Controls.Add(this.lblTransURL, 0, 1);
            this.tabControls.Controls.Add(this.cmbFileProcessingDeleteXMLLogon, 1, 10);
            this.tabControls.Controls.Add(this.lblFileProcessingDeleteXMLLogon, 0, 10);
            this.tabControls.Controls.Add(this.lblAllowDuplicates, 0, 12);
            this.tabControls.Controls.Add(this.cmbAllowDuplicates, 1, 12);
            this.tabControls.Controls.Add(this.btnSave, 0, 20);
            this.tabControls.Controls.Add(this.btnCancel, 3, 20);
            this.tabControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControls.Location = new System.Drawing.Point(3, 10);
            this.tabControls.Name = "tabControls";
            this.tabControls.RowCount = 21;
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tabControls.Size = new System.Drawing.Size(756, 810);
            this.tabControls.TabIndex = 35;
            // 
            // cmbRequireZip
            // 
            this.tabControls.SetColumnSpan(this.cmbRequireZip, 3);
            this.cmbRequireZip.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRequireZip.FormattingEnabled = true;
            this.cmbRequireZip.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbRequireZip.Location = new System.Drawing.Point(260, 448);
            this.cmbRequireZip.Name = "cmbRequireZip";
            this.cmbRequireZip.Size = new System.Drawing.Size(60, 21);
            this.cmbRequireZip.TabIndex = 16;
            this.cmbRequireZip.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbRequireZip.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // cmbRequireStreet
            // 
            this.tabControls.SetColumnSpan(this.cmbRequireStreet, 3);
            this.cmbRequireStreet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRequireStreet.FormattingEnabled = true;
            this.cmbRequireStreet.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbRequireStreet.Location = new System.Drawing.Point(260, 418);
            this.cmbRequireStreet.Name = "cmbRequireStreet";
            this.cmbRequireStreet.Size = new System.Drawing.Size(60, 21);
            this.cmbRequireStreet.TabIndex = 15;
            this.cmbRequireStreet.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbRequireStreet.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblRequireZipcode
            // 
            this.lblRequireZipcode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRequireZipcode.AutoSize = true;
            this.lblRequireZipcode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRequireZipcode.Location = new System.Drawing.Point(13, 446);
            this.lblRequireZipcode.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblRequireZipcode.Name = "lblRequireZipcode";
            this.lblRequireZipcode.Padding = new System.Windows.Forms.Padding(5);
            this.lblRequireZipcode.Size = new System.Drawing.Size(241, 23);
            this.lblRequireZipcode.TabIndex = 98;
            this.lblRequireZipcode.Text = "Require Zipcode in Keyed Transactions";
            // 
            // lblRequireStreet
            // 
            this.lblRequireStreet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRequireStreet.AutoSize = true;
            this.lblRequireStreet.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRequireStreet.Location = new System.Drawing.Point(25, 416);
            this.lblRequireStreet.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblRequireStreet.Name = "lblRequireStreet";
            this.lblRequireStreet.Padding = new System.Windows.Forms.Padding(5);
            this.lblRequireStreet.Size = new System.Drawing.Size(229, 23);
            this.lblRequireStreet.TabIndex = 97;
            this.lblRequireStreet.Text = "Require Street in Keyed Transactions";
            // 
            // cmbDefaultCardPresent
            // 
            this.tabControls.SetColumnSpan(this.cmbDefaultCardPresent, 3);
            this.cmbDefaultCardPresent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultCardPresent.FormattingEnabled = true;
            this.cmbDefaultCardPresent.Location = new System.Drawing.Point(260, 358);
            this.cmbDefaultCardPresent.Name = "cmbDefaultCardPresent";
            this.cmbDefaultCardPresent.Size = new System.Drawing.Size(91, 21);
            this.cmbDefaultCardPresent.TabIndex = 13;
            this.cmbDefaultCardPresent.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbDefaultCardPresent.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblDefaultCardPresent
            // 
            this.lblDefaultCardPresent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultCardPresent.AutoSize = true;
            this.lblDefaultCardPresent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDefaultCardPresent.Location = new System.Drawing.Point(100, 356);
            this.lblDefaultCardPresent.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblDefaultCardPresent.Name = "lblDefaultCardPresent";
            this.lblDefaultCardPresent.Padding = new System.Windows.Forms.Padding(5);
            this.lblDefaultCardPresent.Size = new System.Drawing.Size(154, 23);
            this.lblDefaultCardPresent.TabIndex = 95;
            this.lblDefaultCardPresent.Text = "Default for Card Present";
            // 
            // lblAllowPartial
            // 
            this.lblAllowPartial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowPartial.AutoSize = true;
            this.lblAllowPartial.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowPartial.Location = new System.Drawing.Point(107, 386);
            this.lblAllowPartial.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblAllowPartial.Name = "lblAllowPartial";
            this.lblAllowPartial.Padding = new System.Windows.Forms.Padding(5);
            this.lblAllowPartial.Size = new System.Drawing.Size(147, 23);
            this.lblAllowPartial.TabIndex = 93;
            this.lblAllowPartial.Text = "Allow Partial Approvals";
            // 
            // cmbAllowPartial
            // 
            this.tabControls.SetColumnSpan(this.cmbAllowPartial, 3);
            this.cmbAllowPartial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowPartial.FormattingEnabled = true;
            this.cmbAllowPartial.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAllowPartial.Location = new System.Drawing.Point(260, 388);
            this.cmbAllowPartial.Name = "cmbAllowPartial";
            this.cmbAllowPartial.Size = new System.Drawing.Size(60, 21);
            this.cmbAllowPartial.TabIndex = 14;
            this.cmbAllowPartial.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbAllowPartial.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblDrawStrikeThrough
            // 
            this.lblDrawStrikeThrough.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDrawStrikeThrough.AutoSize = true;
            this.lblDrawStrikeThrough.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDrawStrikeThrough.Location = new System.Drawing.Point(66, 506);
            this.lblDrawStrikeThrough.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblDrawStrikeThrough.Name = "lblDrawStrikeThrough";
            this.lblDrawStrikeThrough.Padding = new System.Windows.Forms.Padding(5);
            this.lblDrawStrikeThrough.Size = new System.Drawing.Size(188, 23);
            this.lblDrawStrikeThrough.TabIndex = 91;
            this.lblDrawStrikeThrough.Text = "Draw StrikeThrough on VOIDs";
            // 
            // cmbDrawStrikeThrough
            // 
            this.tabControls.SetColumnSpan(this.cmbDrawStrikeThrough, 3);
            this.cmbDrawStrikeThrough.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDrawStrikeThrough.FormattingEnabled = true;
            this.cmbDrawStrikeThrough.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbDrawStrikeThrough.Location = new System.Drawing.Point(260, 508);
            this.cmbDrawStrikeThrough.Name = "cmbDrawStrikeThrough";
            this.cmbDrawStrikeThrough.Size = new System.Drawing.Size(60, 21);
            this.cmbDrawStrikeThrough.TabIndex = 18;
            this.cmbDrawStrikeThrough.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbDrawStrikeThrough.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblDeclineDisplayPopups
            // 
            this.lblDeclineDisplayPopups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDeclineDisplayPopups.AutoSize = true;
            this.lblDeclineDisplayPopups.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeclineDisplayPopups.Location = new System.Drawing.Point(3, 476);
            this.lblDeclineDisplayPopups.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblDeclineDisplayPopups.Name = "lblDeclineDisplayPopups";
            this.lblDeclineDisplayPopups.Padding = new System.Windows.Forms.Padding(5);
            this.lblDeclineDisplayPopups.Size = new System.Drawing.Size(251, 23);
            this.lblDeclineDisplayPopups.TabIndex = 89;
            this.lblDeclineDisplayPopups.Text = "Display Popup on  Declined Transactions";
            // 
            // cmbDeclineDisplayPopups
            // 
            this.tabControls.SetColumnSpan(this.cmbDeclineDisplayPopups, 3);
            this.cmbDeclineDisplayPopups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeclineDisplayPopups.FormattingEnabled = true;
            this.cmbDeclineDisplayPopups.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbDeclineDisplayPopups.Location = new System.Drawing.Point(260, 478);
            this.cmbDeclineDisplayPopups.Name = "cmbDeclineDisplayPopups";
            this.cmbDeclineDisplayPopups.Size = new System.Drawing.Size(60, 21);
            this.cmbDeclineDisplayPopups.TabIndex = 17;
            this.cmbDeclineDisplayPopups.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbDeclineDisplayPopups.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // cmbSurcharge
            // 
            this.tabControls.SetColumnSpan(this.cmbSurcharge, 3);
            this.cmbSurcharge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSurcharge.FormattingEnabled = true;
            this.cmbSurcharge.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbSurcharge.Location = new System.Drawing.Point(260, 191);
            this.cmbSurcharge.Name = "cmbSurcharge";
            this.cmbSurcharge.Size = new System.Drawing.Size(60, 21);
            this.cmbSurcharge.TabIndex = 7;
            this.cmbSurcharge.Visible = false;
            this.cmbSurcharge.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblSurcharge
            // 
            this.lblSurcharge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSurcharge.AutoSize = true;
            this.lblSurcharge.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSurcharge.Location = new System.Drawing.Point(108, 189);
            this.lblSurcharge.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblSurcharge.Name = "lblSurcharge";
            this.lblSurcharge.Padding = new System.Windows.Forms.Padding(5);
            this.lblSurcharge.Size = new System.Drawing.Size(146, 23);
            this.lblSurcharge.TabIndex = 86;
            this.lblSurcharge.Text = "Transaction Surcharge";
            this.lblSurcharge.Visible = false;
            // 
            // txtSwipeSignatureThreshold
            // 
            this.txtSwipeSignatureThreshold.Location = new System.Drawing.Point(260, 218);
            this.txtSwipeSignatureThreshold.MaxLength = 8;
            this.txtSwipeSignatureThreshold.Name = "txtSwipeSignatureThreshold";
            this.txtSwipeSignatureThreshold.Size = new System.Drawing.Size(122, 20);
            this.txtSwipeSignatureThreshold.TabIndex = 8;
            this.txtSwipeSignatureThreshold.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSwipeSignatureThreshold.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblSwipeSignatureThreshold
            // 
            this.lblSwipeSignatureThreshold.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSwipeSignatureThreshold.AutoSize = true;
            this.lblSwipeSignatureThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSwipeSignatureThreshold.Location = new System.Drawing.Point(85, 216);
            this.lblSwipeSignatureThreshold.Name = "lblSwipeSignatureThreshold";
            this.lblSwipeSignatureThreshold.Padding = new System.Windows.Forms.Padding(5);
            this.lblSwipeSignatureThreshold.Size = new System.Drawing.Size(169, 23);
            this.lblSwipeSignatureThreshold.TabIndex = 85;
            this.lblSwipeSignatureThreshold.Text = "Swipe Signature Threshold";
            // 
            // cmbLog
            // 
            this.tabControls.SetColumnSpan(this.cmbLog, 3);
            this.cmbLog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLog.FormattingEnabled = true;
            this.cmbLog.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbLog.Location = new System.Drawing.Point(260, 298);
            this.cmbLog.Name = "cmbLog";
            this.cmbLog.Size = new System.Drawing.Size(60, 21);
            this.cmbLog.TabIndex = 11;
            this.cmbLog.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbLog.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // cmbAutoSubmit
            // 
            this.tabControls.SetColumnSpan(this.cmbAutoSubmit, 3);
            this.cmbAutoSubmit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAutoSubmit.FormattingEnabled = true;
            this.cmbAutoSubmit.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAutoSubmit.Location = new System.Drawing.Point(260, 244);
            this.cmbAutoSubmit.Name = "cmbAutoSubmit";
            this.cmbAutoSubmit.Size = new System.Drawing.Size(60, 21);
            this.cmbAutoSubmit.TabIndex = 9;
            this.cmbAutoSubmit.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbAutoSubmit.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblLog
            // 
            this.lblLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLog.AutoSize = true;
            this.lblLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLog.Location = new System.Drawing.Point(128, 296);
            this.lblLog.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblLog.Name = "lblLog";
            this.lblLog.Padding = new System.Windows.Forms.Padding(5);
            this.lblLog.Size = new System.Drawing.Size(126, 23);
            this.lblLog.TabIndex = 78;
            this.lblLog.Text = "Diagnostic Logging";
            // 
            // lblAutoSubmit
            // 
            this.lblAutoSubmit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAutoSubmit.AutoSize = true;
            this.lblAutoSubmit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAutoSubmit.Location = new System.Drawing.Point(83, 242);
            this.lblAutoSubmit.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblAutoSubmit.Name = "lblAutoSubmit";
            this.lblAutoSubmit.Padding = new System.Windows.Forms.Padding(5);
            this.lblAutoSubmit.Size = new System.Drawing.Size(171, 23);
            this.lblAutoSubmit.TabIndex = 77;
            this.lblAutoSubmit.Text = "File Processing AutoSubmit";
            // 
            // cmbProcessingStatusMode
            // 
            this.tabControls.SetColumnSpan(this.cmbProcessingStatusMode, 3);
            this.cmbProcessingStatusMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProcessingStatusMode.FormattingEnabled = true;
            this.cmbProcessingStatusMode.Location = new System.Drawing.Point(260, 164);
            this.cmbProcessingStatusMode.Name = "cmbProcessingStatusMode";
            this.cmbProcessingStatusMode.Size = new System.Drawing.Size(200, 21);
            this.cmbProcessingStatusMode.TabIndex = 6;
            this.cmbProcessingStatusMode.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbProcessingStatusMode.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblProcessingStatusMode
            // 
            this.lblProcessingStatusMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProcessingStatusMode.AutoSize = true;
            this.lblProcessingStatusMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProcessingStatusMode.Location = new System.Drawing.Point(100, 162);
            this.lblProcessingStatusMode.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblProcessingStatusMode.Name = "lblProcessingStatusMode";
            this.lblProcessingStatusMode.Padding = new System.Windows.Forms.Padding(5);
            this.lblProcessingStatusMode.Size = new System.Drawing.Size(154, 23);
            this.lblProcessingStatusMode.TabIndex = 75;
            this.lblProcessingStatusMode.Text = "Processing Status Mode";
            // 
            // cmbAmountEntryMode
            // 
            this.tabControls.SetColumnSpan(this.cmbAmountEntryMode, 3);
            this.cmbAmountEntryMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAmountEntryMode.FormattingEnabled = true;
            this.cmbAmountEntryMode.Location = new System.Drawing.Point(260, 137);
            this.cmbAmountEntryMode.Name = "cmbAmountEntryMode";
            this.cmbAmountEntryMode.Size = new System.Drawing.Size(200, 21);
            this.cmbAmountEntryMode.TabIndex = 5;
            this.cmbAmountEntryMode.Visible = false;
            this.cmbAmountEntryMode.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblAmountEntryMode
            // 
            this.lblAmountEntryMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAmountEntryMode.AutoSize = true;
            this.lblAmountEntryMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAmountEntryMode.Location = new System.Drawing.Point(127, 135);
            this.lblAmountEntryMode.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblAmountEntryMode.Name = "lblAmountEntryMode";
            this.lblAmountEntryMode.Padding = new System.Windows.Forms.Padding(5);
            this.lblAmountEntryMode.Size = new System.Drawing.Size(127, 23);
            this.lblAmountEntryMode.TabIndex = 73;
            this.lblAmountEntryMode.Text = "Amount Entry Mode";
            this.lblAmountEntryMode.Visible = false;
            // 
            // txtDeviceID
            // 
            this.txtDeviceID.Location = new System.Drawing.Point(260, 3);
            this.txtDeviceID.MaxLength = 8;
            this.txtDeviceID.Name = "txtDeviceID";
            this.txtDeviceID.Size = new System.Drawing.Size(122, 20);
            this.txtDeviceID.TabIndex = 0;
            this.txtDeviceID.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblDeviceID
            // 
            this.lblDeviceID.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblDeviceID.AutoSize = true;
            this.lblDeviceID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceID.Location = new System.Drawing.Point(180, 1);
            this.lblDeviceID.Name = "lblDeviceID";
            this.lblDeviceID.Padding = new System.Windows.Forms.Padding(5);
            this.lblDeviceID.Size = new System.Drawing.Size(74, 23);
            this.lblDeviceID.TabIndex = 72;
            this.lblDeviceID.Text = "Device ID";
            // 
            // cmbAllowMagSwipe
            // 
            this.tabControls.SetColumnSpan(this.cmbAllowMagSwipe, 3);
            this.cmbAllowMagSwipe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowMagSwipe.FormattingEnabled = true;
            this.cmbAllowMagSwipe.Location = new System.Drawing.Point(260, 110);
            this.cmbAllowMagSwipe.Name = "cmbAllowMagSwipe";
            this.cmbAllowMagSwipe.Size = new System.Drawing.Size(200, 21);
            this.cmbAllowMagSwipe.TabIndex = 4;
            this.cmbAllowMagSwipe.Visible = false;
            this.cmbAllowMagSwipe.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblAllowMagswipe
            // 
            this.lblAllowMagswipe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowMagswipe.AutoSize = true;
            this.lblAllowMagswipe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowMagswipe.Location = new System.Drawing.Point(85, 108);
            this.lblAllowMagswipe.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblAllowMagswipe.Name = "lblAllowMagswipe";
            this.lblAllowMagswipe.Padding = new System.Windows.Forms.Padding(5);
            this.lblAllowMagswipe.Size = new System.Drawing.Size(169, 23);
            this.lblAllowMagswipe.TabIndex = 70;
            this.lblAllowMagswipe.Text = "Allow Swiped Transactions";
            this.lblAllowMagswipe.Visible = false;
            // 
            // cmbAllowKeyed
            // 
            this.tabControls.SetColumnSpan(this.cmbAllowKeyed, 3);
            this.cmbAllowKeyed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowKeyed.FormattingEnabled = true;
            this.cmbAllowKeyed.Location = new System.Drawing.Point(260, 83);
            this.cmbAllowKeyed.Name = "cmbAllowKeyed";
            this.cmbAllowKeyed.Size = new System.Drawing.Size(200, 21);
            this.cmbAllowKeyed.TabIndex = 3;
            this.cmbAllowKeyed.Visible = false;
            this.cmbAllowKeyed.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblAllowKeyed
            // 
            this.lblAllowKeyed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowKeyed.AutoSize = true;
            this.lblAllowKeyed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowKeyed.Location = new System.Drawing.Point(91, 81);
            this.lblAllowKeyed.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblAllowKeyed.Name = "lblAllowKeyed";
            this.lblAllowKeyed.Padding = new System.Windows.Forms.Padding(5);
            this.lblAllowKeyed.Size = new System.Drawing.Size(163, 23);
            this.lblAllowKeyed.TabIndex = 69;
            this.lblAllowKeyed.Text = "Allow Keyed Transactions";
            this.lblAllowKeyed.Visible = false;
            // 
            // cmbStatsUrl
            // 
            this.tabControls.SetColumnSpan(this.cmbStatsUrl, 3);
            this.cmbStatsUrl.FormattingEnabled = true;
            this.cmbStatsUrl.Items.AddRange(new object[] {
            "https://stats.paygateway.example",
            "https://trans.paygateway.example"});
            this.cmbStatsUrl.Location = new System.Drawing.Point(260, 56);
            this.cmbStatsUrl.Name = "cmbStatsUrl";
            this.cmbStatsUrl.Size = new System.Drawing.Size(200, 21);
            this.cmbStatsUrl.TabIndex = 2;
            this.cmbStatsUrl.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblStatsUrl
            // 
            this.lblStatsUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatsUrl.AutoSize = true;
            this.lblStatsUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatsUrl.Location = new System.Drawing.Point(156, 54);
            this.lblStatsUrl.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblStatsUrl.Name = "lblStatsUrl";
            this.lblStatsUrl.Padding = new System.Windows.Forms.Padding(5);
            this.lblStatsUrl.Size = new System.Drawing.Size(98, 23);
            this.lblStatsUrl.TabIndex = 61;
            this.lblStatsUrl.Text = "Statistics URL";
            // 
            // cmbTransUrl
            // 
            this.cmbTransUrl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabControls.SetColumnSpan(this.cmbTransUrl, 3);
            this.cmbTransUrl.FormattingEnabled = true;
            this.cmbTransUrl.Items.AddRange(new object[] {
            "https://trans.paygateway.example",
            "https://stats.paygateway.example"});
            this.cmbTransUrl.Location = new System.Drawing.Point(260, 29);
            this.cmbTransUrl.Name = "cmbTransUrl";
            this.cmbTransUrl.Size = new System.Drawing.Size(200, 21);
            this.cmbTransUrl.TabIndex = 1;
            this.cmbTransUrl.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblTransURL
            // 
            this.lblTransURL.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblTransURL.AutoSize = true;
            this.lblTransURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTransURL.Location = new System.Drawing.Point(141, 28);
            this.lblTransURL.Name = "lblTransURL";
            this.lblTransURL.Padding = new System.Windows.Forms.Padding(5);
            this.lblTransURL.Size = new System.Drawing.Size(113, 23);
            this.lblTransURL.TabIndex = 48;
            this.lblTransURL.Text = "Transaction URL";
            // 
            // cmbFileProcessingDeleteXMLLogon
            // 
            this.tabControls.SetColumnSpan(this.cmbFileProcessingDeleteXMLLogon, 3);
            this.cmbFileProcessingDeleteXMLLogon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFileProcessingDeleteXMLLogon.FormattingEnabled = true;
            this.cmbFileProcessingDeleteXMLLogon.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbFileProcessingDeleteXMLLogon.Location = new System.Drawing.Point(260, 271);
            this.cmbFileProcessingDeleteXMLLogon.Name = "cmbFileProcessingDeleteXMLLogon";
            this.cmbFileProcessingDeleteXMLLogon.Size = new System.Drawing.Size(60, 21);
            this.cmbFileProcessingDeleteXMLLogon.TabIndex = 10;
            this.cmbFileProcessingDeleteXMLLogon.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbFileProcessingDeleteXMLLogon.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // lblFileProcessingDeleteXMLLogon
            // 
            this.lblFileProcessingDeleteXMLLogon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileProcessingDeleteXMLLogon.AutoSize = true;
            this.lblFileProcessingDeleteXMLLogon.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileProcessingDeleteXMLLogon.Location = new System.Drawing.Point(17, 269);
            this.lblFileProcessingDeleteXMLLogon.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblFileProcessingDeleteXMLLogon.Name = "lblFileProcessingDeleteXMLLogon";
            this.lblFileProcessingDeleteXMLLogon.Padding = new System.Windows.Forms.Padding(5);
            this.lblFileProcessingDeleteXMLLogon.Size = new System.Drawing.Size(237, 23);
            this.lblFileProcessingDeleteXMLLogon.TabIndex = 84;
            this.lblFileProcessingDeleteXMLLogon.Text = "File Processing Delete XMLLogon.XML";
            // 
            // lblAllowDuplicates
            // 
            this.lblAllowDuplicates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowDuplicates.AutoSize = true;
            this.lblAllowDuplicates.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowDuplicates.Location = new System.Drawing.Point(79, 326);
            this.lblAllowDuplicates.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
            this.lblAllowDuplicates.Name = "lblAllowDuplicates";
            this.lblAllowDuplicates.Padding = new System.Windows.Forms.Padding(5);
            this.lblAllowDuplicates.Size = new System.Drawing.Size(175, 23);
            this.lblAllowDuplicates.TabIndex = 87;
            this.lblAllowDuplicates.Text = "Default for Allow Duplicates";
            // 
            // cmbAllowDuplicates
            // 
            this.tabControls.SetColumnSpan(this.cmbAllowDuplicates, 3);
            this.cmbAllowDuplicates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowDuplicates.FormattingEnabled = true;
            this.cmbAllowDuplicates.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAllowDuplicates.Location = new System.Drawing.Point(260, 328);
            this.cmbAllowDuplicates.Name = "cmbAllowDuplicates";
            this.cmbAllowDuplicates.Size = new System.Drawing.Size(60, 21);
            this.cmbAllowDuplicates.TabIndex = 12;
            this.cmbAllowDuplicates.SelectedIndexChanged += new System.EventHandler(this.TextChanged);
            this.cmbAllowDuplicates.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(3, 783);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 99;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(678, 783);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 100;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(3, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(756, 10);
            this.pnlHeader.TabIndex = 34;
            // 
            // frmSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 866);
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.pnlTitle);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSetup";
            this.Text = "frmSetup";
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
            this.pnlWorkspace.ResumeLayout(false);
            this.tabControls.ResumeLayout(false);
            this.tabControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
