/*
 * Edits the file-processing options held in the static cConfiguration class. OnEmbed copies each
 * setting into a Yes/No drop-down or a text box and then empties ChangedFields. Every edit handler
 * adds the edited control's name to ChangedFields, and anything_changed reads that list.
 * btnSave_Click parses the controls back into cConfiguration, persists them with cUtilities.Save,
 * and asks Global to show nextFormName. OnUnEmbed uses the same list to offer saving before
 * another form replaces this one.
 */
using NorlaZa;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PribeNex
{
    /// <summary>
    /// An embeddable setup page. The base class supplies Global, resizing, select-all and
    /// scroll-bar helpers.
    /// </summary>
    public class frmSetupFileProc : frmEmbeddableForm
    {
        private IContainer components;

        private Panel pnlControls;

        private PictureBox picThumb;

        private Label lblFontLarger;

        private Label lblFontSmaller;

        private Panel pnlWorkspace;

        private Panel pnlTitle;

        private TableLayoutPanel tabControls;

        private Label lblAutoSubmit;

        private ComboBox cmbFileProcessingDeleteXMLLogon;

        private Label lblFileProcessingDeleteXMLLogon;

        private Button btnSave;

        private Label lblTitle;

        private Button btnCancel;

        private ComboBox cmbFileProcessingOverwriteSettings;

        private Label label2;

        private ComboBox cmbAutoSubmit;

        private ComboBox cmbAutoClose;

        private Label label3;

        private TextBox txtAutoCloseDelay;

        private Label lblAutoCloseDelay;

        private ComboBox cmbFileProcessingDeleteReqFiles;

        private Label label5;

        private TextBox txtDyingDelay;

        private Label label6;

        private TextBox txtQueueDepth;

        private Label label7;

        private ComboBox cmbFileProcessingOverwriteReceiptCount;

        private Label label1;

        private ComboBox cmbFileProcessingCreateAnswerFiles;

        private Label label4;

        /// <summary>
        /// Holds the name of each control edited since the last load, save or cancel, each name at
        /// most once. A non-empty list means there are unsaved edits.
        /// </summary>
        private List<string> ChangedFields = new List<string>();

        private ComboBox cmbFileProcessingCleanupOldAnswerFiles;

        private ComboBox cmbFileProcessingCleanupOldRequestFiles;

        private Label label9;

        private Label label8;

        private TextBox txtMaximumAnswerFileAge;

        private TextBox txtMaximumRequestFileAge;

        private Label label12;

        private Label lblMaximumReqFileAge;

        private ComboBox cmbOverwriteAutoMinimizeValue;

        private Label lblOverwriteAutoMinimizeValue;

        private ComboBox cmbFileProcessingOverwriteAutoMinimize;

        private Label label10;

        /// <summary>
        /// The form that Save and Cancel hand to Global.ShowForm. OnUnEmbed sets it to the
        /// requested target, or back to "FRMPOINTOFSALE" when leaving is cancelled.
        /// </summary>
        public string nextFormName = "FRMPOINTOFSALE";

        public frmSetupFileProc(cGlobal global)
        {
            // InitializeComponent must run first, so that the controls exist before the base
            // helpers walk base.Controls and hook them.
            this.InitializeComponent();
            base.Global = global;
            base.Initialize_Form_Resizing_Controls(base.Controls);
            base.Install_SelectAll_Handlers();
            base.SetupScrollBars(this.tabControls, this.txtQueueDepth, 10, 10);
        }

        /// <summary>
        /// Reflows the controls through the base class whenever the form size changes.
        /// </summary>
        private void frmSetup_Resize(object sender, EventArgs e)
        {
            base.Resize_Form_Controls(false);
        }

        public override void OnEmbed()
        {
            base.OnEmbed();
            // Each drop-down lists "Yes" at index 0 and "No" at index 1. A true setting therefore
            // selects 0 and a false one selects 1; for example, DeleteXMLLogonAfterLoad = false
            // shows "No".
            this.cmbFileProcessingDeleteXMLLogon.SelectedIndex = ((!cConfiguration.DeleteXMLLogonAfterLoad) ? 1 : 0);
            this.cmbFileProcessingDeleteReqFiles.SelectedIndex = ((!cConfiguration.DeleteXMLRequestOnExit) ? 1 : 0);
            this.cmbAutoSubmit.SelectedIndex = ((!cConfiguration.autosubmit) ? 1 : 0);
            this.cmbAutoClose.SelectedIndex = ((!cConfiguration.TerminateTaldeToAfterEachRequest) ? 1 : 0);
            this.txtAutoCloseDelay.Text = cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds.ToString();
            this.txtDyingDelay.Text = cConfiguration.WaitForOtherInstanceDeath.ToString();
            this.txtQueueDepth.Text = cConfiguration.MaximumRequestsInQueueSimultaneously.ToString();
            // The .Equals(true) form follows the same mapping: true gives index 0, anything else
            // gives 1.
            this.cmbFileProcessingOverwriteSettings.SelectedIndex = ((!cConfiguration.FileProcessingIgnorePinpadSettings.Equals(true)) ? 1 : 0);
            this.cmbFileProcessingOverwriteReceiptCount.SelectedIndex = ((!cConfiguration.IgnoreFileProcessingReceiptCounts.Equals(true)) ? 1 : 0);
            this.cmbFileProcessingOverwriteAutoMinimize.SelectedIndex = ((!cConfiguration.IgnoreFileProcessingAutoMinimize.Equals(true)) ? 1 : 0);
            this.cmbOverwriteAutoMinimizeValue.SelectedIndex = ((!cConfiguration.IgnoreFileProcessingAutoMinimizeOverwriteValue.Equals(true)) ? 1 : 0);
            this.cmbFileProcessingCreateAnswerFiles.SelectedIndex = ((!cConfiguration.CreateAnswerFiles.Equals(true)) ? 1 : 0);
            this.cmbFileProcessingCleanupOldRequestFiles.SelectedIndex = ((!cConfiguration.CleanupOldYYYFiles.Equals(true)) ? 1 : 0);
            this.txtMaximumRequestFileAge.Text = cConfiguration.MaximumOldYYYFileAge.ToString();
            this.txtMaximumAnswerFileAge.Text = cConfiguration.MaximumOldAnswerFileAge.ToString();
            this.cmbFileProcessingCleanupOldAnswerFiles.SelectedIndex = ((!cConfiguration.CleanupOldAnswerFiles.Equals(true)) ? 1 : 0);
            // The assignments above can raise SelectedIndexChanged and TextChanged, which add
            // names to the list. Clearing it afterwards keeps a freshly loaded form from counting
            // as edited and prompting on exit.
            this.ChangedFields.Clear();
            this.cmbAutoSubmit.Focus();
        }

        /// <summary>
        /// A shared handler for text boxes and drop-downs. Several drop-downs raise both
        /// SelectedIndexChanged and TextChanged for one selection, and the Contains check keeps the
        /// name from being added twice.
        /// </summary>
        private void TextChanged(object sender, EventArgs e)
        {
            string name = ((Control)sender).Name;
            if (!this.ChangedFields.Contains(name))
            {
                this.ChangedFields.Add(name);
            }
        }

        public bool anything_changed()
        {
            return this.ChangedFields.Count > 0;
        }

        /// <summary>
        /// Returns true when nothing changed or the user answers Yes or No. Any other answer, such
        /// as Cancel, returns false and points nextFormName back to "FRMPOINTOFSALE".
        /// </summary>
        public override bool OnUnEmbed(string next_embedded_formname)
        {
            bool result = true;
            if (this.anything_changed())
            {
                List<string> choices = new List<string> { "Yes", "No", "Cancel" };
                switch (FlatDialog.Choice("Save your changes?", choices, "Confirmation", 0, 0, 0d))
                {
                    case 0:
                        // The target is stored before btnSave_Click runs, because the save ends by
                        // calling ShowForm with nextFormName. The save therefore navigates to the
                        // requested form.
                        base.Global.Previous_Embedded_Form_Name = next_embedded_formname;
                        this.nextFormName = next_embedded_formname;
                        this.btnSave_Click(this.btnSave, null);
                        this.ChangedFields.Clear();
                        break;
                    case 1:
                        this.nextFormName = next_embedded_formname;
                        break;
                    default:
                        this.nextFormName = "FRMPOINTOFSALE";
                        result = false;
                        break;
                }
            }
            return result;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A drop-down's text becomes true only if it reads "Yes", compared case-insensitively.
            // "No", or an empty text when nothing is selected, gives false.
            cConfiguration.autosubmit = this.cmbAutoSubmit.Text.ToUpper() == "YES";
            cConfiguration.TerminateTaldeToAfterEachRequest = this.cmbAutoClose.Text.ToUpper() == "YES";
            // The fallback argument to safe_str_to_int differs per field: 0 here, 1500 for the
            // dying delay, and 24 hours for each file age.
            cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds = cUtilities.safe_str_to_int(this.txtAutoCloseDelay.Text, 0);
            cConfiguration.WaitForOtherInstanceDeath = cUtilities.safe_str_to_int(this.txtDyingDelay.Text, 1500);
            // Auto-close with a zero delay is not accepted. For example, choosing "Yes" and
            // entering "0" stores 10 and tells the user so.
            if (cConfiguration.TerminateTaldeToAfterEachRequest == true && cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds == 0)
            {
                cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds = 10;
                MessageBox.Show("When [File Processing - AutoSubmit] option is active," + Environment.NewLine + "then the [AutoClose Delay In Seconds] must be greater than zero." + Environment.NewLine + "[AutoClose Delay In Seconds] set to its default value of 10.");
            }
            cConfiguration.DeleteXMLLogonAfterLoad = this.cmbFileProcessingDeleteXMLLogon.Text.ToUpper() == "YES";
            cConfiguration.DeleteXMLRequestOnExit = this.cmbFileProcessingDeleteReqFiles.Text.ToUpper() == "YES";
            cConfiguration.FileProcessingIgnorePinpadSettings = this.cmbFileProcessingOverwriteSettings.Text.ToUpper() == "YES";
            cConfiguration.IgnoreFileProcessingReceiptCounts = this.cmbFileProcessingOverwriteReceiptCount.Text.ToUpper() == "YES";
            cConfiguration.IgnoreFileProcessingAutoMinimize = this.cmbFileProcessingOverwriteAutoMinimize.Text.ToUpper() == "YES";
            cConfiguration.IgnoreFileProcessingAutoMinimizeOverwriteValue = this.cmbOverwriteAutoMinimizeValue.Text.ToUpper() == "YES";
            short queueDepth;
            // A short that fails to parse keeps the current value. For example, "abc" fails, and
            // so does "40000" because it exceeds 32767.
            cConfiguration.MaximumRequestsInQueueSimultaneously = short.TryParse(this.txtQueueDepth.Text, out queueDepth) ? queueDepth : cConfiguration.MaximumRequestsInQueueSimultaneously;
            cConfiguration.CreateAnswerFiles = this.cmbFileProcessingCreateAnswerFiles.Text.ToUpper() == "YES";
            cConfiguration.CleanupOldYYYFiles = this.cmbFileProcessingCleanupOldRequestFiles.Text.ToUpper() == "YES";
            cConfiguration.MaximumOldYYYFileAge = cUtilities.safe_str_to_int(this.txtMaximumRequestFileAge.Text, 24);
            cConfiguration.CleanupOldAnswerFiles = this.cmbFileProcessingCleanupOldAnswerFiles.Text.ToUpper() == "YES";
            cConfiguration.MaximumOldAnswerFileAge = cUtilities.safe_str_to_int(this.txtMaximumAnswerFileAge.Text, 24);
            // Runs only after every field is assigned. Clearing the list afterwards stops
            // OnUnEmbed from prompting again for values that are already saved.
            cUtilities.Save("", true);
            this.ChangedFields.Clear();
            base.Global.ShowForm(SCD_FORM.GEST_SAVE, this.nextFormName);
        }

        /// <summary>
        /// Discards edits by forgetting them only; the controls are not reset here. The next
        /// OnEmbed reloads them from cConfiguration.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.ChangedFields.Clear();
            base.Global.ShowForm(SCD_FORM.GEST_CANCEL, this.nextFormName);
        }

        /// <summary>
        /// Records the change, then shows the delay label and box only while auto-close reads
        /// "Yes".
        /// </summary>
        private void cmbAutoClose_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.TextChanged(sender, e);
            this.lblAutoCloseDelay.Visible = (this.txtAutoCloseDelay.Visible = this.cmbAutoClose.Text.ToUpper() == "YES");
        }

        /// <summary>
        /// Disposes the designer container when one exists, then lets the base form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-column table in which each label sits in column 0 and its control in column
        /// 1, on the row passed to Controls.Add. All the drop-downs use DropDownList style, so
        /// their text is always "Yes", "No" or empty. The "Delete Request Files On Exit" row is
        /// created hidden, yet OnEmbed and btnSave_Click still load and save it. The cmbAutoClose
        /// drop-down routes SelectedIndexChanged to its own handler, which also toggles the delay
        /// row.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlControls = new Panel();
            this.picThumb = new PictureBox();
            this.lblFontLarger = new Label();
            this.lblFontSmaller = new Label();
            this.pnlWorkspace = new Panel();
            this.tabControls = new TableLayoutPanel();
            this.cmbFileProcessingCleanupOldAnswerFiles = new ComboBox();
            this.cmbFileProcessingCleanupOldRequestFiles = new ComboBox();
            this.label9 = new Label();
            this.label8 = new Label();
            this.cmbFileProcessingCreateAnswerFiles = new ComboBox();
            this.label4 = new Label();
            this.cmbFileProcessingOverwriteReceiptCount = new ComboBox();
            this.label1 = new Label();
            this.txtQueueDepth = new TextBox();
            this.label7 = new Label();
            this.txtDyingDelay = new TextBox();
            this.label6 = new Label();
            this.cmbFileProcessingDeleteReqFiles = new ComboBox();
            this.label5 = new Label();
            this.txtAutoCloseDelay = new TextBox();
            this.lblAutoCloseDelay = new Label();
            this.cmbAutoSubmit = new ComboBox();
            this.cmbAutoClose = new ComboBox();
            this.label3 = new Label();
            this.cmbFileProcessingOverwriteSettings = new ComboBox();
            this.btnCancel = new Button();
            this.lblAutoSubmit = new Label();
            this.cmbFileProcessingDeleteXMLLogon = new ComboBox();
            this.lblFileProcessingDeleteXMLLogon = new Label();
            this.btnSave = new Button();
            this.label2 = new Label();
            this.pnlTitle = new Panel();
            this.lblTitle = new Label();
            this.label10 = new Label();
            this.cmbFileProcessingOverwriteAutoMinimize = new ComboBox();
            this.lblOverwriteAutoMinimizeValue = new Label();
            this.cmbOverwriteAutoMinimizeValue = new ComboBox();
            this.lblMaximumReqFileAge = new Label();
            this.label12 = new Label();
            this.txtMaximumRequestFileAge = new TextBox();
            this.txtMaximumAnswerFileAge = new TextBox();
            this.pnlControls.SuspendLayout();
            ((ISupportInitialize)this.picThumb).BeginInit();
            this.pnlWorkspace.SuspendLayout();
            this.tabControls.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            base.SuspendLayout();
            this.pnlControls.BackColor = System.Drawing.Color.FromArgb(203, 231, 248);
            this.pnlControls.Controls.Add(this.picThumb);
            this.pnlControls.Controls.Add(this.lblFontLarger);
            this.pnlControls.Controls.Add(this.lblFontSmaller);
            this.pnlControls.Dock = DockStyle.Bottom;
            this.pnlControls.Location = new System.Drawing.Point(0, 846);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(762, 20);
            this.pnlControls.TabIndex = 35;
            this.picThumb.Dock = DockStyle.Right;
            this.picThumb.Image = Properties.Resources.resize;
            this.picThumb.Location = new System.Drawing.Point(742, 0);
            this.picThumb.Name = "picThumb";
            this.picThumb.Size = new System.Drawing.Size(20, 20);
            this.picThumb.TabIndex = 9;
            this.picThumb.TabStop = false;
            this.lblFontLarger.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblFontLarger.Location = new System.Drawing.Point(19, 3);
            this.lblFontLarger.Name = "lblFontLarger";
            this.lblFontLarger.Size = new System.Drawing.Size(14, 14);
            this.lblFontLarger.TabIndex = 8;
            this.lblFontLarger.Text = "A";
            this.lblFontSmaller.Font = new System.Drawing.Font("Segoe UI", 6f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblFontSmaller.Location = new System.Drawing.Point(2, 4);
            this.lblFontSmaller.Margin = new Padding(0);
            this.lblFontSmaller.Name = "lblFontSmaller";
            this.lblFontSmaller.Size = new System.Drawing.Size(14, 14);
            this.lblFontSmaller.TabIndex = 7;
            this.lblFontSmaller.Text = "A";
            this.lblFontSmaller.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.pnlWorkspace.Controls.Add(this.tabControls);
            this.pnlWorkspace.Controls.Add(this.pnlTitle);
            this.pnlWorkspace.Dock = DockStyle.Fill;
            this.pnlWorkspace.Location = new System.Drawing.Point(0, 0);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Padding = new Padding(3, 0, 3, 0);
            this.pnlWorkspace.Size = new System.Drawing.Size(762, 846);
            this.pnlWorkspace.TabIndex = 36;
            this.tabControls.AutoScroll = true;
            this.tabControls.ColumnCount = 2;
            this.tabControls.ColumnStyles.Add(new ColumnStyle());
            this.tabControls.ColumnStyles.Add(new ColumnStyle());
            this.tabControls.Controls.Add(this.txtMaximumAnswerFileAge, 1, 19);
            this.tabControls.Controls.Add(this.txtMaximumRequestFileAge, 1, 17);
            this.tabControls.Controls.Add(this.label12, 0, 19);
            this.tabControls.Controls.Add(this.lblMaximumReqFileAge, 0, 17);
            this.tabControls.Controls.Add(this.cmbOverwriteAutoMinimizeValue, 1, 10);
            this.tabControls.Controls.Add(this.lblOverwriteAutoMinimizeValue, 0, 10);
            this.tabControls.Controls.Add(this.cmbFileProcessingOverwriteAutoMinimize, 1, 9);
            this.tabControls.Controls.Add(this.label10, 0, 9);
            this.tabControls.Controls.Add(this.cmbFileProcessingCleanupOldAnswerFiles, 1, 18);
            this.tabControls.Controls.Add(this.cmbFileProcessingCleanupOldRequestFiles, 1, 16);
            this.tabControls.Controls.Add(this.label9, 0, 18);
            this.tabControls.Controls.Add(this.label8, 0, 16);
            this.tabControls.Controls.Add(this.cmbFileProcessingCreateAnswerFiles, 1, 15);
            this.tabControls.Controls.Add(this.label4, 0, 15);
            this.tabControls.Controls.Add(this.cmbFileProcessingOverwriteReceiptCount, 1, 8);
            this.tabControls.Controls.Add(this.label1, 0, 8);
            this.tabControls.Controls.Add(this.txtQueueDepth, 1, 13);
            this.tabControls.Controls.Add(this.label7, 0, 13);
            this.tabControls.Controls.Add(this.txtDyingDelay, 1, 12);
            this.tabControls.Controls.Add(this.label6, 0, 12);
            this.tabControls.Controls.Add(this.cmbFileProcessingDeleteReqFiles, 1, 5);
            this.tabControls.Controls.Add(this.label5, 0, 5);
            this.tabControls.Controls.Add(this.txtAutoCloseDelay, 1, 3);
            this.tabControls.Controls.Add(this.lblAutoCloseDelay, 0, 3);
            this.tabControls.Controls.Add(this.cmbAutoSubmit, 1, 1);
            this.tabControls.Controls.Add(this.cmbAutoClose, 1, 2);
            this.tabControls.Controls.Add(this.label3, 0, 2);
            this.tabControls.Controls.Add(this.cmbFileProcessingOverwriteSettings, 1, 7);
            this.tabControls.Controls.Add(this.btnCancel, 1, 24);
            this.tabControls.Controls.Add(this.lblAutoSubmit, 0, 1);
            this.tabControls.Controls.Add(this.cmbFileProcessingDeleteXMLLogon, 1, 4);
            this.tabControls.Controls.Add(this.lblFileProcessingDeleteXMLLogon, 0, 4);
            this.tabControls.Controls.Add(this.btnSave, 0, 24);
            this.tabControls.Controls.Add(this.label2, 0, 7);
            this.tabControls.Dock = DockStyle.Fill;
            this.tabControls.Location = new System.Drawing.Point(3, 23);
            this.tabControls.Name = "tabControls";
            this.tabControls.RowCount = 26;
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tabControls.RowStyles.Add(new RowStyle());
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
            this.tabControls.Size = new System.Drawing.Size(756, 823);
            this.tabControls.TabIndex = 35;
            this.cmbFileProcessingCleanupOldAnswerFiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingCleanupOldAnswerFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingCleanupOldAnswerFiles.FormattingEnabled = true;
            this.cmbFileProcessingCleanupOldAnswerFiles.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingCleanupOldAnswerFiles.Location = new System.Drawing.Point(388, 463);
            this.cmbFileProcessingCleanupOldAnswerFiles.Name = "cmbFileProcessingCleanupOldAnswerFiles";
            this.cmbFileProcessingCleanupOldAnswerFiles.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingCleanupOldAnswerFiles.TabIndex = 130;
            this.cmbFileProcessingCleanupOldAnswerFiles.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.cmbFileProcessingCleanupOldRequestFiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingCleanupOldRequestFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingCleanupOldRequestFiles.FormattingEnabled = true;
            this.cmbFileProcessingCleanupOldRequestFiles.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingCleanupOldRequestFiles.Location = new System.Drawing.Point(388, 403);
            this.cmbFileProcessingCleanupOldRequestFiles.Name = "cmbFileProcessingCleanupOldRequestFiles";
            this.cmbFileProcessingCleanupOldRequestFiles.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingCleanupOldRequestFiles.TabIndex = 129;
            this.cmbFileProcessingCleanupOldRequestFiles.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.label9.Anchor = AnchorStyles.Right;
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label9.Location = new System.Drawing.Point(154, 466);
            this.label9.Name = "label9";
            this.label9.Padding = new Padding(0, 2, 0, 0);
            this.label9.Size = new System.Drawing.Size(228, 18);
            this.label9.TabIndex = 128;
            this.label9.Text = "Cleanup Old Answer (.ans) Files";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label8.Anchor = AnchorStyles.Right;
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label8.Location = new System.Drawing.Point(115, 406);
            this.label8.Name = "label8";
            this.label8.Padding = new Padding(0, 2, 0, 0);
            this.label8.Size = new System.Drawing.Size(267, 18);
            this.label8.TabIndex = 127;
            this.label8.Text = "Cleanup Old Request (.req/.yyy) Files";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cmbFileProcessingCreateAnswerFiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingCreateAnswerFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingCreateAnswerFiles.FormattingEnabled = true;
            this.cmbFileProcessingCreateAnswerFiles.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingCreateAnswerFiles.Location = new System.Drawing.Point(388, 373);
            this.cmbFileProcessingCreateAnswerFiles.Name = "cmbFileProcessingCreateAnswerFiles";
            this.cmbFileProcessingCreateAnswerFiles.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingCreateAnswerFiles.TabIndex = 126;
            this.cmbFileProcessingCreateAnswerFiles.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.label4.Anchor = AnchorStyles.Right;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label4.Location = new System.Drawing.Point(236, 376);
            this.label4.Name = "label4";
            this.label4.Padding = new Padding(0, 2, 0, 0);
            this.label4.Size = new System.Drawing.Size(146, 18);
            this.label4.TabIndex = 125;
            this.label4.Text = "Create Answer Files";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.cmbFileProcessingOverwriteReceiptCount.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingOverwriteReceiptCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingOverwriteReceiptCount.FormattingEnabled = true;
            this.cmbFileProcessingOverwriteReceiptCount.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingOverwriteReceiptCount.Location = new System.Drawing.Point(388, 203);
            this.cmbFileProcessingOverwriteReceiptCount.Name = "cmbFileProcessingOverwriteReceiptCount";
            this.cmbFileProcessingOverwriteReceiptCount.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingOverwriteReceiptCount.TabIndex = 123;
            this.cmbFileProcessingOverwriteReceiptCount.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.label1.Anchor = AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(3, 206);
            this.label1.Margin = new Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(379, 17);
            this.label1.TabIndex = 122;
            this.label1.Text = "Ignore Receipt Count in XMLLogon && Request Files";
            this.txtQueueDepth.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtQueueDepth.Location = new System.Drawing.Point(388, 333);
            this.txtQueueDepth.MaxLength = 0;
            this.txtQueueDepth.Name = "txtQueueDepth";
            this.txtQueueDepth.Size = new System.Drawing.Size(60, 23);
            this.txtQueueDepth.TabIndex = 121;
            this.txtQueueDepth.TextChanged += new EventHandler(this.TextChanged);
            this.label7.Anchor = AnchorStyles.Right;
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label7.Location = new System.Drawing.Point(134, 336);
            this.label7.Margin = new Padding(3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(248, 17);
            this.label7.TabIndex = 120;
            this.label7.Text = "Maximum Simultaneous Requests";
            this.txtDyingDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtDyingDelay.Location = new System.Drawing.Point(388, 303);
            this.txtDyingDelay.MaxLength = 0;
            this.txtDyingDelay.Name = "txtDyingDelay";
            this.txtDyingDelay.Size = new System.Drawing.Size(60, 23);
            this.txtDyingDelay.TabIndex = 119;
            this.txtDyingDelay.TextChanged += new EventHandler(this.TextChanged);
            this.label6.Anchor = AnchorStyles.Right;
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label6.Location = new System.Drawing.Point(175, 306);
            this.label6.Margin = new Padding(3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(207, 17);
            this.label6.TabIndex = 118;
            this.label6.Text = "Other Instance Dying Delay";
            this.cmbFileProcessingDeleteReqFiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingDeleteReqFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingDeleteReqFiles.FormattingEnabled = true;
            this.cmbFileProcessingDeleteReqFiles.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingDeleteReqFiles.Location = new System.Drawing.Point(388, 133);
            this.cmbFileProcessingDeleteReqFiles.Name = "cmbFileProcessingDeleteReqFiles";
            this.cmbFileProcessingDeleteReqFiles.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingDeleteReqFiles.TabIndex = 7;
            this.cmbFileProcessingDeleteReqFiles.Visible = false;
            this.cmbFileProcessingDeleteReqFiles.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.cmbFileProcessingDeleteReqFiles.TextChanged += new EventHandler(this.TextChanged);
            this.label5.Anchor = AnchorStyles.Right;
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label5.Location = new System.Drawing.Point(166, 136);
            this.label5.Margin = new Padding(3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(216, 17);
            this.label5.TabIndex = 117;
            this.label5.Text = "Delete Request Files On Exit";
            this.label5.Visible = false;
            this.txtAutoCloseDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtAutoCloseDelay.Location = new System.Drawing.Point(388, 73);
            this.txtAutoCloseDelay.MaxLength = 0;
            this.txtAutoCloseDelay.Name = "txtAutoCloseDelay";
            this.txtAutoCloseDelay.Size = new System.Drawing.Size(60, 23);
            this.txtAutoCloseDelay.TabIndex = 5;
            this.txtAutoCloseDelay.TextChanged += new EventHandler(this.TextChanged);
            this.lblAutoCloseDelay.Anchor = AnchorStyles.Right;
            this.lblAutoCloseDelay.AutoSize = true;
            this.lblAutoCloseDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblAutoCloseDelay.Location = new System.Drawing.Point(127, 76);
            this.lblAutoCloseDelay.Margin = new Padding(3);
            this.lblAutoCloseDelay.Name = "lblAutoCloseDelay";
            this.lblAutoCloseDelay.Size = new System.Drawing.Size(255, 17);
            this.lblAutoCloseDelay.TabIndex = 115;
            this.lblAutoCloseDelay.Text = "Automatic Close Delay In Seconds";
            this.cmbAutoSubmit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAutoSubmit.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbAutoSubmit.FormattingEnabled = true;
            this.cmbAutoSubmit.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbAutoSubmit.Location = new System.Drawing.Point(388, 13);
            this.cmbAutoSubmit.Name = "cmbAutoSubmit";
            this.cmbAutoSubmit.Size = new System.Drawing.Size(60, 24);
            this.cmbAutoSubmit.TabIndex = 3;
            this.cmbAutoSubmit.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.cmbAutoSubmit.TextChanged += new EventHandler(this.TextChanged);
            this.cmbAutoClose.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAutoClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbAutoClose.FormattingEnabled = true;
            this.cmbAutoClose.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbAutoClose.Location = new System.Drawing.Point(388, 43);
            this.cmbAutoClose.Name = "cmbAutoClose";
            this.cmbAutoClose.Size = new System.Drawing.Size(60, 24);
            this.cmbAutoClose.TabIndex = 4;
            this.cmbAutoClose.SelectedIndexChanged += new EventHandler(this.cmbAutoClose_SelectedIndexChanged);
            this.cmbAutoClose.TextChanged += new EventHandler(this.TextChanged);
            this.label3.Anchor = AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label3.Location = new System.Drawing.Point(61, 46);
            this.label3.Margin = new Padding(3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(321, 17);
            this.label3.TabIndex = 113;
            this.label3.Text = "Automatically Close After Each Transaction";
            this.cmbFileProcessingOverwriteSettings.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingOverwriteSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingOverwriteSettings.FormattingEnabled = true;
            this.cmbFileProcessingOverwriteSettings.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingOverwriteSettings.Location = new System.Drawing.Point(388, 173);
            this.cmbFileProcessingOverwriteSettings.Name = "cmbFileProcessingOverwriteSettings";
            this.cmbFileProcessingOverwriteSettings.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingOverwriteSettings.TabIndex = 8;
            this.cmbFileProcessingOverwriteSettings.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.cmbFileProcessingOverwriteSettings.TextChanged += new EventHandler(this.TextChanged);
            this.btnCancel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.btnCancel.AutoSize = true;
            this.btnCancel.Location = new System.Drawing.Point(678, 777);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(5);
            this.btnCancel.Size = new System.Drawing.Size(75, 33);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.lblAutoSubmit.Anchor = AnchorStyles.Right;
            this.lblAutoSubmit.AutoSize = true;
            this.lblAutoSubmit.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblAutoSubmit.Location = new System.Drawing.Point(105, 16);
            this.lblAutoSubmit.Margin = new Padding(3);
            this.lblAutoSubmit.Name = "lblAutoSubmit";
            this.lblAutoSubmit.Size = new System.Drawing.Size(277, 17);
            this.lblAutoSubmit.TabIndex = 77;
            this.lblAutoSubmit.Text = "Automatically Click the Submit Button";
            this.cmbFileProcessingDeleteXMLLogon.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingDeleteXMLLogon.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingDeleteXMLLogon.FormattingEnabled = true;
            this.cmbFileProcessingDeleteXMLLogon.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingDeleteXMLLogon.Location = new System.Drawing.Point(388, 103);
            this.cmbFileProcessingDeleteXMLLogon.Name = "cmbFileProcessingDeleteXMLLogon";
            this.cmbFileProcessingDeleteXMLLogon.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingDeleteXMLLogon.TabIndex = 6;
            this.cmbFileProcessingDeleteXMLLogon.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.cmbFileProcessingDeleteXMLLogon.TextChanged += new EventHandler(this.TextChanged);
            this.lblFileProcessingDeleteXMLLogon.Anchor = AnchorStyles.Right;
            this.lblFileProcessingDeleteXMLLogon.AutoSize = true;
            this.lblFileProcessingDeleteXMLLogon.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblFileProcessingDeleteXMLLogon.Location = new System.Drawing.Point(38, 106);
            this.lblFileProcessingDeleteXMLLogon.Margin = new Padding(3);
            this.lblFileProcessingDeleteXMLLogon.Name = "lblFileProcessingDeleteXMLLogon";
            this.lblFileProcessingDeleteXMLLogon.Size = new System.Drawing.Size(344, 17);
            this.lblFileProcessingDeleteXMLLogon.TabIndex = 84;
            this.lblFileProcessingDeleteXMLLogon.Text = "Delete XMLLogon.XML After Each Transaction";
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new System.Drawing.Point(3, 777);
            this.btnSave.Name = "btnSave";
            this.btnSave.Padding = new Padding(5);
            this.btnSave.Size = new System.Drawing.Size(75, 33);
            this.btnSave.TabIndex = 16;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.label2.Anchor = AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label2.Location = new System.Drawing.Point(11, 176);
            this.label2.Name = "label2";
            this.label2.Padding = new Padding(0, 2, 0, 0);
            this.label2.Size = new System.Drawing.Size(371, 18);
            this.label2.TabIndex = 111;
            this.label2.Text = "Ignore Pinpad Settings in XMLLogon && Request Files";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.pnlTitle.AutoSize = true;
            this.pnlTitle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(222, 233, 241);
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(3, 0);
            this.pnlTitle.Margin = new Padding(0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new Padding(5);
            this.pnlTitle.Size = new System.Drawing.Size(756, 23);
            this.pnlTitle.TabIndex = 34;
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblTitle.Location = new System.Drawing.Point(4, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(183, 13);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "FILE PROCESSING SETTINGS";
            this.label10.Anchor = AnchorStyles.Right;
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label10.Location = new System.Drawing.Point(10, 236);
            this.label10.Margin = new Padding(3);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(372, 17);
            this.label10.TabIndex = 131;
            this.label10.Text = "Ignore AutoMinimize in XMLLogon && Request Files";
            this.cmbFileProcessingOverwriteAutoMinimize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileProcessingOverwriteAutoMinimize.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbFileProcessingOverwriteAutoMinimize.FormattingEnabled = true;
            this.cmbFileProcessingOverwriteAutoMinimize.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbFileProcessingOverwriteAutoMinimize.Location = new System.Drawing.Point(388, 233);
            this.cmbFileProcessingOverwriteAutoMinimize.Name = "cmbFileProcessingOverwriteAutoMinimize";
            this.cmbFileProcessingOverwriteAutoMinimize.Size = new System.Drawing.Size(60, 24);
            this.cmbFileProcessingOverwriteAutoMinimize.TabIndex = 132;
            this.cmbFileProcessingOverwriteAutoMinimize.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.lblOverwriteAutoMinimizeValue.Anchor = AnchorStyles.Right;
            this.lblOverwriteAutoMinimizeValue.AutoSize = true;
            this.lblOverwriteAutoMinimizeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblOverwriteAutoMinimizeValue.Location = new System.Drawing.Point(87, 266);
            this.lblOverwriteAutoMinimizeValue.Margin = new Padding(3);
            this.lblOverwriteAutoMinimizeValue.Name = "lblOverwriteAutoMinimizeValue";
            this.lblOverwriteAutoMinimizeValue.Size = new System.Drawing.Size(295, 17);
            this.lblOverwriteAutoMinimizeValue.TabIndex = 133;
            this.lblOverwriteAutoMinimizeValue.Text = "Overwrite XMLLogon AutoMinimize With";
            this.cmbOverwriteAutoMinimizeValue.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOverwriteAutoMinimizeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cmbOverwriteAutoMinimizeValue.FormattingEnabled = true;
            this.cmbOverwriteAutoMinimizeValue.Items.AddRange(new object[]
            {
                "Yes",
                "No"
            });
            this.cmbOverwriteAutoMinimizeValue.Location = new System.Drawing.Point(388, 263);
            this.cmbOverwriteAutoMinimizeValue.Name = "cmbOverwriteAutoMinimizeValue";
            this.cmbOverwriteAutoMinimizeValue.Size = new System.Drawing.Size(60, 24);
            this.cmbOverwriteAutoMinimizeValue.TabIndex = 134;
            this.cmbOverwriteAutoMinimizeValue.SelectedIndexChanged += new EventHandler(this.TextChanged);
            this.lblMaximumReqFileAge.Anchor = AnchorStyles.Right;
            this.lblMaximumReqFileAge.AutoSize = true;
            this.lblMaximumReqFileAge.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblMaximumReqFileAge.Location = new System.Drawing.Point(102, 436);
            this.lblMaximumReqFileAge.Name = "lblMaximumReqFileAge";
            this.lblMaximumReqFileAge.Padding = new Padding(0, 2, 0, 0);
            this.lblMaximumReqFileAge.Size = new System.Drawing.Size(280, 18);
            this.lblMaximumReqFileAge.TabIndex = 135;
            this.lblMaximumReqFileAge.Text = "Keep Request Files for how many hours";
            this.lblMaximumReqFileAge.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label12.Anchor = AnchorStyles.Right;
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label12.Location = new System.Drawing.Point(110, 496);
            this.label12.Name = "label12";
            this.label12.Padding = new Padding(0, 2, 0, 0);
            this.label12.Size = new System.Drawing.Size(272, 18);
            this.label12.TabIndex = 136;
            this.label12.Text = "Keep Answer Files for how many hours";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.txtMaximumRequestFileAge.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtMaximumRequestFileAge.Location = new System.Drawing.Point(388, 433);
            this.txtMaximumRequestFileAge.MaxLength = 0;
            this.txtMaximumRequestFileAge.Name = "txtMaximumRequestFileAge";
            this.txtMaximumRequestFileAge.Size = new System.Drawing.Size(60, 23);
            this.txtMaximumRequestFileAge.TabIndex = 137;
            this.txtMaximumRequestFileAge.TextChanged += new EventHandler(this.TextChanged);
            this.txtMaximumAnswerFileAge.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtMaximumAnswerFileAge.Location = new System.Drawing.Point(388, 493);
            this.txtMaximumAnswerFileAge.MaxLength = 0;
            this.txtMaximumAnswerFileAge.Name = "txtMaximumAnswerFileAge";
            this.txtMaximumAnswerFileAge.Size = new System.Drawing.Size(60, 23);
            this.txtMaximumAnswerFileAge.TabIndex = 138;
            this.txtMaximumAnswerFileAge.TextChanged += new EventHandler(this.TextChanged);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            base.ClientSize = new System.Drawing.Size(762, 866);
            base.Controls.Add(this.pnlWorkspace);
            base.Controls.Add(this.pnlControls);
            base.DoubleBuffered = true;
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "frmSetupFileProc";
            this.Text = "frmSetupFileProc";
            base.Resize += new EventHandler(this.frmSetup_Resize);
            this.pnlControls.ResumeLayout(false);
            ((ISupportInitialize)this.picThumb).EndInit();
            this.pnlWorkspace.ResumeLayout(false);
            this.pnlWorkspace.PerformLayout();
            this.tabControls.ResumeLayout(false);
            this.tabControls.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
