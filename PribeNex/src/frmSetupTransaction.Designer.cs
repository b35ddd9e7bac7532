namespace PribeNex
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    public class frmSetupTransaction : PribeNex.frmEmbeddableForm
    {
        private System.ComponentModel.IContainer components = null;
        private Panel pnlControls;
        private PictureBox picThumb;
        private Label lblFontLarger;
        private Label lblFontSmaller;
        private Panel pnlWorkspace;
        private TableLayoutPanel tabControls;
        private ComboBox cmbRequireZip;
        private ComboBox cmbRequireStreet;
        private Label lblRequireZipcode;
        private Label lblRequireStreet;
        private ComboBox cmbDefaultCardPresent;
        private Label lblDefaultCardPresent;
        private Label lblAllowPartial;
        private ComboBox cmbAllowPartial;
        private ComboBox cmbSurcharge;
        private Label lblSurcharge;
        private TextBox txtSwipeSignatureThreshold;
        private Label lblSwipeSignatureThreshold;
        private ComboBox cmbProcessingStatusMode;
        private Label lblProcessingStatusMode;
        private ComboBox cmbAmountEntryMode;
        private Label lblAmountEntryMode;
        private ComboBox cmbAllowMagSwipe;
        private Label lblAllowMagswipe;
        private ComboBox cmbAllowKeyed;
        private Label lblAllowKeyed;
        private Label lblAllowDuplicates;
        private ComboBox cmbAllowDuplicates;
        private Panel pnlTitle;
        private ComboBox cmbDeclineDisplayPopups;
        private Label lblDrawStrikeThrough;
        private Label lblTitle;
        private Panel pnlFooter;
        private Button btnSave;
        private Button btnCancel;

        private System.Collections.Generic.List<string> ChangedFields = new System.Collections.Generic.List<string>();        
        public string nextFormName = "FRMPOINTOFSALE";
        public frmSetupTransaction(cGlobal global)
        {
            this.InitializeComponent();
            this.Global = global;
	        this.Initialize_Form_Resizing_Controls(this.Controls);
			this.Install_SelectAll_Handlers();
			            
            this.cmbAllowKeyed.Items.Add(new cComboboxItem("Allow Keyed Transactions", "A"));
            this.cmbAllowKeyed.Items.Add(new cComboboxItem("Allow Pinpad Keyed Transactions", "P"));
            this.cmbAllowKeyed.Items.Add(new cComboboxItem("Forbid All Keyed Transactions", "F"));

            this.cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Swiped Transactions", "A"));
            this.cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Encryped Swiped Transactions", "E"));
            this.cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Pinpad Swiped Transactions", "P"));
            this.cmbAllowMagSwipe.Items.Add(new cComboboxItem("Allow Encypted or Pinpad Swiped Transactions", "B"));
            this.cmbAllowMagSwipe.Items.Add(new cComboboxItem("Forbid All Swiped Transactions", "F"));
            
            this.cmbAmountEntryMode.Items.Add(new cComboboxItem("Windows Standard Mode", "W"));
            this.cmbAmountEntryMode.Items.Add(new cComboboxItem("Adding Machine Mode", "A"));
            
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("Automatic", "A"));
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("Embedded Label", "L"));
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("Floating Dialog Box", "D"));
            this.cmbProcessingStatusMode.Items.Add(new cComboboxItem("No Status Updates", "N"));

            this.cmbDefaultCardPresent.Items.Add(new cComboboxItem("Yes", "Y"));
            this.cmbDefaultCardPresent.Items.Add(new cComboboxItem("No", "N"));            

            SetupScrollBars(tabControls, this.cmbUseCardholderName, 10, 10);

        }    

        private void frmSetup_Resize(object sender, System.EventArgs e)
        {

        }
        
        public override void OnEmbed()
        {
            base.OnEmbed();
            cUtilities.ComboBox_Select_By_Value(cmbAllowKeyed, cConfiguration.AllowKeyed, -1);
            cUtilities.ComboBox_Select_By_Value(cmbAllowMagSwipe, cConfiguration.AllowSwiped, -1);
            cUtilities.ComboBox_Select_By_Value(cmbAmountEntryMode, cConfiguration.amountEntryMode, -1);
            cUtilities.ComboBox_Select_By_Value(cmbProcessingStatusMode, cConfiguration.update_status_mode.ToString(), -1);                        
            txtSwipeSignatureThreshold.Text = cConfiguration.signatureLimit.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            if (cConfiguration.allowDuplicates.Equals(true)) 
            { 
                cmbAllowDuplicates.SelectedIndex = 0; 
            }
			else
            {
                cmbAllowDuplicates.SelectedIndex = 1;
            }
            if (cConfiguration.allowPartial.Equals(true))
            {
                cmbAllowPartial.SelectedIndex = 0;
            }
            else
            {
                cmbAllowPartial.SelectedIndex = 1;
            }
            if (cConfiguration.displayPopupOnDecline.Equals(true))
            {
                this.cmbDeclineDisplayPopups.SelectedIndex = 0;
            }
            else
            {
                this.cmbDeclineDisplayPopups.SelectedIndex = 1;
            }
            if (cConfiguration.DefaultCardPresent)
            {
                this.cmbDefaultCardPresent.SelectedIndex = 0;
            }
            else
            {
                this.cmbDefaultCardPresent.SelectedIndex = 1;
            }           
            if (cConfiguration.RequireStreet)
            {
                this.cmbRequireStreet.SelectedIndex = 0;
            }
            else
            {
                this.cmbRequireStreet.SelectedIndex = 1;
            }
            if (cConfiguration.RequireZip)
            {
                this.cmbRequireZip.SelectedIndex = 0;
            }
            else
            {
                this.cmbRequireZip.SelectedIndex = 1;
            }
            if (cConfiguration.UseCardholderName.Equals(true))
            {
                this.cmbUseCardholderName.SelectedIndex = 0;
            }
            else
            {
                this.cmbUseCardholderName.SelectedIndex = 1;
            }
            ChangedFields.Clear();
            cmbProcessingStatusMode.Focus();
        }

        private void TextChanged(object sender, System.EventArgs e)
        {
            var name = ((Control)sender).Name;
            var control = (Control)sender;
            if (!ChangedFields.Contains(name))
            {
                ChangedFields.Add(name);
            }
        }

		public bool anything_changed() { 
			return (this.ChangedFields.Count > 0);
		}
		public override bool OnUnEmbed(string next_embedded_formname)
        {
            bool can_leave = true;
            if (anything_changed())
            {                
                var choices = new List<string>();
                choices.Add("Yes");
                choices.Add("No");
                choices.Add("Cancel");
                switch (FlatDialog.Choice("Save your changes?", choices, "Confirmation", 0, 0, 0d))
                {
                    case 0: 
                        Global.Previous_Embedded_Form_Name = next_embedded_formname;
                        this.nextFormName = next_embedded_formname;
                        this.btnSave_Click(this.btnSave, null);
                        ChangedFields.Clear();
                        break;
                    case 1: 
                        this.nextFormName = next_embedded_formname;
                        break;
                    default: 
                        this.nextFormName = "FRMPOINTOFSALE";
                        can_leave = false;
                        break;
                }
            }
            return (can_leave);
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            cConfiguration.AllowKeyed = ((cComboboxItem)cmbAllowKeyed.SelectedItem).Value;
            cConfiguration.AllowSwiped = ((cComboboxItem)cmbAllowMagSwipe.SelectedItem).Value;
            cConfiguration.amountEntryMode = ((cComboboxItem)cmbAmountEntryMode.SelectedItem).Value;
            cConfiguration.skip_registry_update = cmbAllowMagSwipe.SelectedIndex > 0;
            cConfiguration.update_status_mode = Convert.ToChar(((cComboboxItem)cmbProcessingStatusMode.SelectedItem).Value);
            cConfiguration.signatureLimit = cUtilities.safe_str_to_double(txtSwipeSignatureThreshold.Text, 0d, 2);
            cConfiguration.allowDuplicates = (cmbAllowDuplicates.Text.ToUpper() == "YES");            
            cConfiguration.allowPartial = (cmbAllowPartial.Text.ToUpper() == "YES");
            cConfiguration.displayPopupOnDecline = cmbDeclineDisplayPopups.Text.ToUpper() == "YES";
            if (cmbDefaultCardPresent.SelectedIndex == 0)
            {
                cConfiguration.DefaultCardPresent = true;
            }
            else
            {
                cConfiguration.DefaultCardPresent = false;
            }
            cConfiguration.RequireStreet = (cmbRequireStreet.Text.ToUpper() == "YES");
            cConfiguration.RequireZip = (cmbRequireZip.Text.ToUpper() == "YES");
            cConfiguration.UseCardholderName = (cmbUseCardholderName.Text.ToUpper() == "YES");

            cUtilities.Save("",true);
            ChangedFields.Clear();
            Global.ShowForm(SCD_FORM.GEST_SAVE, nextFormName);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            ChangedFields.Clear();
            Global.ShowForm(SCD_FORM.GEST_CANCEL, nextFormName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlControls = new System.Windows.Forms.Panel();
            this.picThumb = new System.Windows.Forms.PictureBox();
            this.lblFontLarger = new System.Windows.Forms.Label();
            this.lblFontSmaller = new System.Windows.Forms.Label();
            this.pnlWorkspace = new System.Windows.Forms.Panel();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.tabControls = new System.Windows.Forms.TableLayoutPanel();
            this.btnSave = new System.Windows.Forms.Button();
            this.cmbDeclineDisplayPopups = new System.Windows.Forms.ComboBox();
            this.lblDrawStrikeThrough = new System.Windows.Forms.Label();
            this.cmbRequireZip = new System.Windows.Forms.ComboBox();
            this.cmbRequireStreet = new System.Windows.Forms.ComboBox();
            this.lblRequireZipcode = new System.Windows.Forms.Label();
            this.lblRequireStreet = new System.Windows.Forms.Label();
            this.cmbDefaultCardPresent = new System.Windows.Forms.ComboBox();
            this.lblDefaultCardPresent = new System.Windows.Forms.Label();
            this.lblAllowPartial = new System.Windows.Forms.Label();
            this.cmbAllowPartial = new System.Windows.Forms.ComboBox();
            this.cmbSurcharge = new System.Windows.Forms.ComboBox();
            this.lblSurcharge = new System.Windows.Forms.Label();
            this.txtSwipeSignatureThreshold = new System.Windows.Forms.TextBox();
            this.lblSwipeSignatureThreshold = new System.Windows.Forms.Label();
            this.lblProcessingStatusMode = new System.Windows.Forms.Label();
            this.cmbAmountEntryMode = new System.Windows.Forms.ComboBox();
            this.lblAmountEntryMode = new System.Windows.Forms.Label();
            this.cmbAllowMagSwipe = new System.Windows.Forms.ComboBox();
            this.lblAllowMagswipe = new System.Windows.Forms.Label();
            this.cmbAllowKeyed = new System.Windows.Forms.ComboBox();
            this.lblAllowKeyed = new System.Windows.Forms.Label();
            this.lblAllowDuplicates = new System.Windows.Forms.Label();
            this.cmbAllowDuplicates = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbProcessingStatusMode = new System.Windows.Forms.ComboBox();
            this.lblUseCardholderName = new System.Windows.Forms.Label();
            this.cmbUseCardholderName = new System.Windows.Forms.ComboBox();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
            this.pnlWorkspace.SuspendLayout();
            this.tabControls.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlControls
            // 
            this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.pnlControls.Controls.Add(this.picThumb);
            this.pnlControls.Controls.Add(this.lblFontLarger);
            this.pnlControls.Controls.Add(this.lblFontSmaller);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlControls.Location = new System.Drawing.Point(0, 508);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(762, 20);
            this.pnlControls.TabIndex = 35;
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
            this.pnlWorkspace.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlWorkspace.Controls.Add(this.pnlFooter);
            this.pnlWorkspace.Controls.Add(this.tabControls);
            this.pnlWorkspace.Controls.Add(this.pnlTitle);
            this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorkspace.Location = new System.Drawing.Point(0, 0);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pnlWorkspace.Size = new System.Drawing.Size(762, 508);
            this.pnlWorkspace.TabIndex = 36;
            // 
            // pnlFooter
            // 
            this.pnlFooter.AutoSize = true;
            this.pnlFooter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(3, 508);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(756, 0);
            this.pnlFooter.TabIndex = 36;
            // 
            // tabControls
            // 
            this.tabControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tabControls.ColumnCount = 2;
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.Controls.Add(this.btnSave, 0, 15);
            this.tabControls.Controls.Add(this.cmbDeclineDisplayPopups, 1, 8);
            this.tabControls.Controls.Add(this.lblDrawStrikeThrough, 0, 8);
            this.tabControls.Controls.Add(this.cmbRequireZip, 1, 7);
            this.tabControls.Controls.Add(this.cmbRequireStreet, 1, 6);
            this.tabControls.Controls.Add(this.lblRequireZipcode, 0, 7);
            this.tabControls.Controls.Add(this.lblRequireStreet, 0, 6);
            this.tabControls.Controls.Add(this.cmbDefaultCardPresent, 1, 4);
            this.tabControls.Controls.Add(this.lblDefaultCardPresent, 0, 4);
            this.tabControls.Controls.Add(this.lblAllowPartial, 0, 5);
            this.tabControls.Controls.Add(this.cmbAllowPartial, 1, 5);
            this.tabControls.Controls.Add(this.cmbSurcharge, 1, 12);
            this.tabControls.Controls.Add(this.lblSurcharge, 0, 12);
            this.tabControls.Controls.Add(this.txtSwipeSignatureThreshold, 1, 2);
            this.tabControls.Controls.Add(this.lblSwipeSignatureThreshold, 0, 2);
            this.tabControls.Controls.Add(this.lblProcessingStatusMode, 0, 1);
            this.tabControls.Controls.Add(this.cmbAmountEntryMode, 1, 11);
            this.tabControls.Controls.Add(this.lblAmountEntryMode, 0, 11);
            this.tabControls.Controls.Add(this.cmbAllowMagSwipe, 1, 10);
            this.tabControls.Controls.Add(this.lblAllowMagswipe, 0, 10);
            this.tabControls.Controls.Add(this.cmbAllowKeyed, 1, 9);
            this.tabControls.Controls.Add(this.lblAllowKeyed, 0, 9);
            this.tabControls.Controls.Add(this.lblAllowDuplicates, 0, 3);
            this.tabControls.Controls.Add(this.cmbAllowDuplicates, 1, 3);
            this.tabControls.Controls.Add(this.btnCancel, 1, 15);
            this.tabControls.Controls.Add(this.cmbProcessingStatusMode, 1, 1);
            this.tabControls.Controls.Add(this.lblUseCardholderName, 0, 13);
            this.tabControls.Controls.Add(this.cmbUseCardholderName, 1, 13);
            this.tabControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControls.Location = new System.Drawing.Point(3, 23);
            this.tabControls.Name = "tabControls";
            this.tabControls.RowCount = 16;
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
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
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.Size = new System.Drawing.Size(756, 485);
            this.tabControls.TabIndex = 35;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnSave.AutoSize = true;
            this.btnSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(3, 445);
            this.btnSave.Name = "btnSave";
            this.btnSave.Padding = new System.Windows.Forms.Padding(5);
            this.btnSave.Size = new System.Drawing.Size(60, 37);
            this.btnSave.TabIndex = 104;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(btnSave_Click);
            // 
            // cmbDeclineDisplayPopups
            // 
            this.cmbDeclineDisplayPopups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeclineDisplayPopups.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbDeclineDisplayPopups.FormattingEnabled = true;
            this.cmbDeclineDisplayPopups.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbDeclineDisplayPopups.Location = new System.Drawing.Point(311, 231);
            this.cmbDeclineDisplayPopups.Name = "cmbDeclineDisplayPopups";
            this.cmbDeclineDisplayPopups.Size = new System.Drawing.Size(60, 24);
            this.cmbDeclineDisplayPopups.TabIndex = 7;
            this.cmbDeclineDisplayPopups.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbDeclineDisplayPopups.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblDrawStrikeThrough
            // 
            this.lblDrawStrikeThrough.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDrawStrikeThrough.AutoSize = true;
            this.lblDrawStrikeThrough.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDrawStrikeThrough.Location = new System.Drawing.Point(3, 231);
            this.lblDrawStrikeThrough.Margin = new System.Windows.Forms.Padding(3);
            this.lblDrawStrikeThrough.Name = "lblDrawStrikeThrough";
            this.lblDrawStrikeThrough.Size = new System.Drawing.Size(302, 17);
            this.lblDrawStrikeThrough.TabIndex = 101;
            this.lblDrawStrikeThrough.Text = "Display Popup on Declined Transactions";
            // 
            // cmbRequireZip
            // 
            this.cmbRequireZip.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRequireZip.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbRequireZip.FormattingEnabled = true;
            this.cmbRequireZip.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbRequireZip.Location = new System.Drawing.Point(311, 201);
            this.cmbRequireZip.Name = "cmbRequireZip";
            this.cmbRequireZip.Size = new System.Drawing.Size(60, 24);
            this.cmbRequireZip.TabIndex = 6;
            this.cmbRequireZip.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbRequireZip.TextChanged += new System.EventHandler(TextChanged);
            // 
            // cmbRequireStreet
            // 
            this.cmbRequireStreet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRequireStreet.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbRequireStreet.FormattingEnabled = true;
            this.cmbRequireStreet.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbRequireStreet.Location = new System.Drawing.Point(311, 171);
            this.cmbRequireStreet.Name = "cmbRequireStreet";
            this.cmbRequireStreet.Size = new System.Drawing.Size(60, 24);
            this.cmbRequireStreet.TabIndex = 5;
            this.cmbRequireStreet.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbRequireStreet.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblRequireZipcode
            // 
            this.lblRequireZipcode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRequireZipcode.AutoSize = true;
            this.lblRequireZipcode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRequireZipcode.Location = new System.Drawing.Point(10, 201);
            this.lblRequireZipcode.Margin = new System.Windows.Forms.Padding(3);
            this.lblRequireZipcode.Name = "lblRequireZipcode";
            this.lblRequireZipcode.Size = new System.Drawing.Size(295, 17);
            this.lblRequireZipcode.TabIndex = 98;
            this.lblRequireZipcode.Text = "Require Zipcode in Keyed Transactions";
            // 
            // lblRequireStreet
            // 
            this.lblRequireStreet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRequireStreet.AutoSize = true;
            this.lblRequireStreet.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRequireStreet.Location = new System.Drawing.Point(24, 171);
            this.lblRequireStreet.Margin = new System.Windows.Forms.Padding(3);
            this.lblRequireStreet.Name = "lblRequireStreet";
            this.lblRequireStreet.Size = new System.Drawing.Size(281, 17);
            this.lblRequireStreet.TabIndex = 97;
            this.lblRequireStreet.Text = "Require Street in Keyed Transactions";
            // 
            // cmbDefaultCardPresent
            // 
            this.cmbDefaultCardPresent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultCardPresent.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbDefaultCardPresent.FormattingEnabled = true;
            this.cmbDefaultCardPresent.Location = new System.Drawing.Point(311, 111);
            this.cmbDefaultCardPresent.Name = "cmbDefaultCardPresent";
            this.cmbDefaultCardPresent.Size = new System.Drawing.Size(60, 24);
            this.cmbDefaultCardPresent.TabIndex = 3;
            this.cmbDefaultCardPresent.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbDefaultCardPresent.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblDefaultCardPresent
            // 
            this.lblDefaultCardPresent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultCardPresent.AutoSize = true;
            this.lblDefaultCardPresent.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDefaultCardPresent.Location = new System.Drawing.Point(120, 111);
            this.lblDefaultCardPresent.Margin = new System.Windows.Forms.Padding(3);
            this.lblDefaultCardPresent.Name = "lblDefaultCardPresent";
            this.lblDefaultCardPresent.Size = new System.Drawing.Size(185, 17);
            this.lblDefaultCardPresent.TabIndex = 95;
            this.lblDefaultCardPresent.Text = "Default for Card Present";
            // 
            // lblAllowPartial
            // 
            this.lblAllowPartial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowPartial.AutoSize = true;
            this.lblAllowPartial.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowPartial.Location = new System.Drawing.Point(131, 141);
            this.lblAllowPartial.Margin = new System.Windows.Forms.Padding(3);
            this.lblAllowPartial.Name = "lblAllowPartial";
            this.lblAllowPartial.Size = new System.Drawing.Size(174, 17);
            this.lblAllowPartial.TabIndex = 93;
            this.lblAllowPartial.Text = "Allow Partial Approvals";
            // 
            // cmbAllowPartial
            // 
            this.cmbAllowPartial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowPartial.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbAllowPartial.FormattingEnabled = true;
            this.cmbAllowPartial.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAllowPartial.Location = new System.Drawing.Point(311, 141);
            this.cmbAllowPartial.Name = "cmbAllowPartial";
            this.cmbAllowPartial.Size = new System.Drawing.Size(60, 24);
            this.cmbAllowPartial.TabIndex = 4;
            this.cmbAllowPartial.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbAllowPartial.TextChanged += new System.EventHandler(TextChanged);
            // 
            // cmbSurcharge
            // 
            this.cmbSurcharge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSurcharge.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbSurcharge.FormattingEnabled = true;
            this.cmbSurcharge.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbSurcharge.Location = new System.Drawing.Point(311, 351);
            this.cmbSurcharge.Name = "cmbSurcharge";
            this.cmbSurcharge.Size = new System.Drawing.Size(60, 24);
            this.cmbSurcharge.TabIndex = 11;
            this.cmbSurcharge.Visible = false;
            this.cmbSurcharge.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbSurcharge.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblSurcharge
            // 
            this.lblSurcharge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSurcharge.AutoSize = true;
            this.lblSurcharge.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSurcharge.Location = new System.Drawing.Point(131, 351);
            this.lblSurcharge.Margin = new System.Windows.Forms.Padding(3);
            this.lblSurcharge.Name = "lblSurcharge";
            this.lblSurcharge.Size = new System.Drawing.Size(174, 17);
            this.lblSurcharge.TabIndex = 86;
            this.lblSurcharge.Text = "Transaction Surcharge";
            this.lblSurcharge.Visible = false;
            // 
            // txtSwipeSignatureThreshold
            // 
            this.txtSwipeSignatureThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSwipeSignatureThreshold.Location = new System.Drawing.Point(311, 43);
            this.txtSwipeSignatureThreshold.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.txtSwipeSignatureThreshold.MaxLength = 8;
            this.txtSwipeSignatureThreshold.Name = "txtSwipeSignatureThreshold";
            this.txtSwipeSignatureThreshold.Size = new System.Drawing.Size(122, 23);
            this.txtSwipeSignatureThreshold.TabIndex = 1;
            this.txtSwipeSignatureThreshold.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSwipeSignatureThreshold.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblSwipeSignatureThreshold
            // 
            this.lblSwipeSignatureThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSwipeSignatureThreshold.AutoSize = true;
            this.lblSwipeSignatureThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSwipeSignatureThreshold.Location = new System.Drawing.Point(102, 43);
            this.lblSwipeSignatureThreshold.Margin = new System.Windows.Forms.Padding(3);
            this.lblSwipeSignatureThreshold.Name = "lblSwipeSignatureThreshold";
            this.lblSwipeSignatureThreshold.Size = new System.Drawing.Size(203, 17);
            this.lblSwipeSignatureThreshold.TabIndex = 85;
            this.lblSwipeSignatureThreshold.Text = "Swipe Signature Threshold";
            // 
            // lblProcessingStatusMode
            // 
            this.lblProcessingStatusMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProcessingStatusMode.AutoSize = true;
            this.lblProcessingStatusMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProcessingStatusMode.Location = new System.Drawing.Point(122, 13);
            this.lblProcessingStatusMode.Margin = new System.Windows.Forms.Padding(3);
            this.lblProcessingStatusMode.Name = "lblProcessingStatusMode";
            this.lblProcessingStatusMode.Size = new System.Drawing.Size(183, 17);
            this.lblProcessingStatusMode.TabIndex = 75;
            this.lblProcessingStatusMode.Text = "Processing Status Mode";
            // 
            // cmbAmountEntryMode
            // 
            this.cmbAmountEntryMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAmountEntryMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbAmountEntryMode.FormattingEnabled = true;
            this.cmbAmountEntryMode.Location = new System.Drawing.Point(311, 321);
            this.cmbAmountEntryMode.Name = "cmbAmountEntryMode";
            this.cmbAmountEntryMode.Size = new System.Drawing.Size(200, 24);
            this.cmbAmountEntryMode.TabIndex = 10;
            this.cmbAmountEntryMode.Visible = false;
            this.cmbAmountEntryMode.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbAmountEntryMode.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblAmountEntryMode
            // 
            this.lblAmountEntryMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAmountEntryMode.AutoSize = true;
            this.lblAmountEntryMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAmountEntryMode.Location = new System.Drawing.Point(156, 321);
            this.lblAmountEntryMode.Margin = new System.Windows.Forms.Padding(3);
            this.lblAmountEntryMode.Name = "lblAmountEntryMode";
            this.lblAmountEntryMode.Size = new System.Drawing.Size(149, 17);
            this.lblAmountEntryMode.TabIndex = 73;
            this.lblAmountEntryMode.Text = "Amount Entry Mode";
            this.lblAmountEntryMode.Visible = false;
            // 
            // cmbAllowMagSwipe
            // 
            this.cmbAllowMagSwipe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowMagSwipe.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbAllowMagSwipe.FormattingEnabled = true;
            this.cmbAllowMagSwipe.Location = new System.Drawing.Point(311, 291);
            this.cmbAllowMagSwipe.Name = "cmbAllowMagSwipe";
            this.cmbAllowMagSwipe.Size = new System.Drawing.Size(200, 24);
            this.cmbAllowMagSwipe.TabIndex = 9;
            this.cmbAllowMagSwipe.Visible = false;
            this.cmbAllowMagSwipe.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbAllowMagSwipe.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblAllowMagswipe
            // 
            this.lblAllowMagswipe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowMagswipe.AutoSize = true;
            this.lblAllowMagswipe.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowMagswipe.Location = new System.Drawing.Point(105, 291);
            this.lblAllowMagswipe.Margin = new System.Windows.Forms.Padding(3);
            this.lblAllowMagswipe.Name = "lblAllowMagswipe";
            this.lblAllowMagswipe.Size = new System.Drawing.Size(200, 17);
            this.lblAllowMagswipe.TabIndex = 70;
            this.lblAllowMagswipe.Text = "Allow Swiped Transactions";
            this.lblAllowMagswipe.Visible = false;
            // 
            // cmbAllowKeyed
            // 
            this.cmbAllowKeyed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowKeyed.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbAllowKeyed.FormattingEnabled = true;
            this.cmbAllowKeyed.Location = new System.Drawing.Point(311, 261);
            this.cmbAllowKeyed.Name = "cmbAllowKeyed";
            this.cmbAllowKeyed.Size = new System.Drawing.Size(200, 24);
            this.cmbAllowKeyed.TabIndex = 8;
            this.cmbAllowKeyed.Visible = false;
            this.cmbAllowKeyed.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbAllowKeyed.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblAllowKeyed
            // 
            this.lblAllowKeyed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowKeyed.AutoSize = true;
            this.lblAllowKeyed.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowKeyed.Location = new System.Drawing.Point(111, 261);
            this.lblAllowKeyed.Margin = new System.Windows.Forms.Padding(3);
            this.lblAllowKeyed.Name = "lblAllowKeyed";
            this.lblAllowKeyed.Size = new System.Drawing.Size(194, 17);
            this.lblAllowKeyed.TabIndex = 69;
            this.lblAllowKeyed.Text = "Allow Keyed Transactions";
            this.lblAllowKeyed.Visible = false;
            // 
            // lblAllowDuplicates
            // 
            this.lblAllowDuplicates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAllowDuplicates.AutoSize = true;
            this.lblAllowDuplicates.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowDuplicates.Location = new System.Drawing.Point(97, 81);
            this.lblAllowDuplicates.Margin = new System.Windows.Forms.Padding(3);
            this.lblAllowDuplicates.Name = "lblAllowDuplicates";
            this.lblAllowDuplicates.Size = new System.Drawing.Size(208, 17);
            this.lblAllowDuplicates.TabIndex = 87;
            this.lblAllowDuplicates.Text = "Default for Allow Duplicates";
            // 
            // cmbAllowDuplicates
            // 
            this.cmbAllowDuplicates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowDuplicates.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbAllowDuplicates.FormattingEnabled = true;
            this.cmbAllowDuplicates.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAllowDuplicates.Location = new System.Drawing.Point(311, 81);
            this.cmbAllowDuplicates.Name = "cmbAllowDuplicates";
            this.cmbAllowDuplicates.Size = new System.Drawing.Size(60, 24);
            this.cmbAllowDuplicates.TabIndex = 2;
            this.cmbAllowDuplicates.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbAllowDuplicates.TextChanged += new System.EventHandler(TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.AutoSize = true;
            this.btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(682, 445);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new System.Windows.Forms.Padding(5);
            this.btnCancel.Size = new System.Drawing.Size(71, 37);
            this.btnCancel.TabIndex = 105;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // cmbProcessingStatusMode
            // 
            this.cmbProcessingStatusMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProcessingStatusMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbProcessingStatusMode.FormattingEnabled = true;
            this.cmbProcessingStatusMode.Location = new System.Drawing.Point(311, 13);
            this.cmbProcessingStatusMode.Name = "cmbProcessingStatusMode";
            this.cmbProcessingStatusMode.Size = new System.Drawing.Size(200, 24);
            this.cmbProcessingStatusMode.TabIndex = 0;
            this.cmbProcessingStatusMode.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbProcessingStatusMode.TextChanged += new System.EventHandler(TextChanged);
            // 
            // lblUseCardholderName
            // 
            this.lblUseCardholderName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUseCardholderName.AutoSize = true;
            this.lblUseCardholderName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblUseCardholderName.Location = new System.Drawing.Point(73, 381);
            this.lblUseCardholderName.Margin = new System.Windows.Forms.Padding(3);
            this.lblUseCardholderName.Name = "lblUseCardholderName";
            this.lblUseCardholderName.Size = new System.Drawing.Size(232, 17);
            this.lblUseCardholderName.TabIndex = 106;
            this.lblUseCardholderName.Text = "Use Name On Card if Available";
            // 
            // cmbUseCardholderName
            // 
            this.cmbUseCardholderName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUseCardholderName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbUseCardholderName.FormattingEnabled = true;
            this.cmbUseCardholderName.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbUseCardholderName.Location = new System.Drawing.Point(311, 381);
            this.cmbUseCardholderName.Name = "cmbUseCardholderName";
            this.cmbUseCardholderName.Size = new System.Drawing.Size(60, 24);
            this.cmbUseCardholderName.TabIndex = 12;
            this.cmbUseCardholderName.SelectedIndexChanged += new System.EventHandler(TextChanged);
            this.cmbUseCardholderName.TextChanged += new System.EventHandler(TextChanged);
            // 
            // pnlTitle
            // 
            this.pnlTitle.AutoSize = true;
            this.pnlTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(3, 0);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new System.Windows.Forms.Padding(5);
            this.pnlTitle.Size = new System.Drawing.Size(756, 23);
            this.pnlTitle.TabIndex = 34;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblTitle.Location = new System.Drawing.Point(4, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(207, 13);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "TRANSACTION ENTRY SETTINGS";
            // 
            // frmSetupTransaction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 528);
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlControls);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSetupTransaction";
            this.Text = "frmSetupTransaction";
            this.Resize += new System.EventHandler(frmSetup_Resize);
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
            this.pnlWorkspace.ResumeLayout(false);
            this.pnlWorkspace.PerformLayout();
            this.tabControls.ResumeLayout(false);
            this.tabControls.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);

        }
        
        private Label lblUseCardholderName;
        private ComboBox cmbUseCardholderName;
    }
}
