using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PribeNex
{
    public partial class frmSelectConfigFile
        : frmEmbeddableForm
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlControls = new Panel();
            this.picThumb = new PictureBox();
            this.lblFontLarger = new Label();
            this.lblFontSmaller = new Label();
            this.pnlWorkspace = new Panel();
            this.tabControls = new TableLayoutPanel();
            this.btnBrowse = new Button();
            this.btnCancel = new Button();
            this.btnSave = new Button();
            this.lblSelectConfigMethod = new Label();
            this.radDefault = new RadioButton();
            this.radUserSpecific = new RadioButton();
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtUserSpecificFilename = new TextBox();
            this.pnlTitle = new Panel();
            this.lblTitle = new Label();
            this.opnDlg = new OpenFileDialog();
            this.savDlg = new SaveFileDialog();
            this.pnlControls.SuspendLayout();
            ((ISupportInitialize)(this.picThumb)).BeginInit();
            this.pnlWorkspace.SuspendLayout();
            this.tabControls.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlControls
            // 
            this.pnlControls.BackColor = Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.pnlControls.Controls.Add(this.picThumb);
            this.pnlControls.Controls.Add(this.lblFontLarger);
            this.pnlControls.Controls.Add(this.lblFontSmaller);
            this.pnlControls.Dock = DockStyle.Bottom;
            this.pnlControls.Location = new Point(0, 846);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new Size(762, 20);
            this.pnlControls.TabIndex = 35;
            // 
            // picThumb
            // 
            this.picThumb.Dock = DockStyle.Right;
            this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
            this.picThumb.Location = new Point(742, 0);
            this.picThumb.Name = "picThumb";
            this.picThumb.Size = new Size(20, 20);
            this.picThumb.TabIndex = 9;
            this.picThumb.TabStop = false;
            // 
            // lblFontLarger
            // 
            this.lblFontLarger.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblFontLarger.Location = new Point(19, 3);
            this.lblFontLarger.Name = "lblFontLarger";
            this.lblFontLarger.Size = new Size(14, 14);
            this.lblFontLarger.TabIndex = 8;
            this.lblFontLarger.Text = "A";
            // 
            // lblFontSmaller
            // 
            this.lblFontSmaller.Font = new Font("Segoe UI", 6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblFontSmaller.Location = new Point(2, 4);
            this.lblFontSmaller.Margin = new Padding(0);
            this.lblFontSmaller.Name = "lblFontSmaller";
            this.lblFontSmaller.Size = new Size(14, 14);
            this.lblFontSmaller.TabIndex = 7;
            this.lblFontSmaller.Text = "A";
            this.lblFontSmaller.TextAlign = ContentAlignment.TopRight;
            // 
            // pnlWorkspace
            // 
            this.pnlWorkspace.Controls.Add(this.tabControls);
            this.pnlWorkspace.Controls.Add(this.pnlTitle);
            this.pnlWorkspace.Dock = DockStyle.Fill;
            this.pnlWorkspace.Location = new Point(0, 0);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Padding = new Padding(3, 0, 3, 0);
            this.pnlWorkspace.Size = new Size(762, 846);
            this.pnlWorkspace.TabIndex = 36;
            // 
            // tabControls
            // 
            this.tabControls.ColumnCount = 4;
            this.tabControls.ColumnStyles.Add(new ColumnStyle());
            this.tabControls.ColumnStyles.Add(new ColumnStyle());
            this.tabControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tabControls.ColumnStyles.Add(new ColumnStyle());
            this.tabControls.Controls.Add(this.btnBrowse, 3, 6);
            this.tabControls.Controls.Add(this.btnCancel, 3, 9);
            this.tabControls.Controls.Add(this.btnSave, 0, 9);
            this.tabControls.Controls.Add(this.lblSelectConfigMethod, 0, 1);
            this.tabControls.Controls.Add(this.radDefault, 1, 3);
            this.tabControls.Controls.Add(this.radUserSpecific, 1, 5);
            this.tabControls.Controls.Add(this.label1, 2, 3);
            this.tabControls.Controls.Add(this.label2, 2, 5);
            this.tabControls.Controls.Add(this.txtUserSpecificFilename, 2, 6);
            this.tabControls.Dock = DockStyle.Fill;
            this.tabControls.Location = new Point(3, 23);
            this.tabControls.Name = "tabControls";
            this.tabControls.RowCount = 10;
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.tabControls.RowStyles.Add(new RowStyle());
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.tabControls.RowStyles.Add(new RowStyle());
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.tabControls.RowStyles.Add(new RowStyle());
            this.tabControls.RowStyles.Add(new RowStyle());
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.tabControls.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tabControls.RowStyles.Add(new RowStyle());
            this.tabControls.Size = new Size(756, 823);
            this.tabControls.TabIndex = 35;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AutoSize = true;
            this.btnBrowse.Location = new Point(678, 134);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Padding = new Padding(0x05);
            this.btnBrowse.Size = new Size(0x4B, 0x21);
            this.btnBrowse.TabIndex = 22;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += btnBrowse_Click;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnCancel.AutoSize = true;
            this.btnCancel.Location = new Point(678, 787);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(0x05);
            this.btnCancel.Size = new Size(0x4B, 0x21);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += btnCancel_Click;
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new Point(3, 787);
            this.btnSave.Name = "btnSave";
            this.btnSave.Padding = new Padding(0x05);
            this.btnSave.Size = new Size(0x4B, 0x21);
            this.btnSave.TabIndex = 13;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += btnSave_Click;
            // 
            // lblSelectConfigMethod
            // 
            this.lblSelectConfigMethod.AutoSize = true;
            this.tabControls.SetColumnSpan(this.lblSelectConfigMethod, 3);
            this.lblSelectConfigMethod.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblSelectConfigMethod.Location = new Point(3, 10);
            this.lblSelectConfigMethod.Name = "lblSelectConfigMethod";
            this.lblSelectConfigMethod.Padding = new Padding(10, 0, 0, 0);
            this.lblSelectConfigMethod.Size = new Size(0xE9, 0x10);
            this.lblSelectConfigMethod.TabIndex = 0x10;
            this.lblSelectConfigMethod.Text = "Configuration Selection Method";
            // 
            // radDefault
            // 
            this.radDefault.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.radDefault.AutoSize = true;
            this.radDefault.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.radDefault.Location = new Point(84, 42);
            this.radDefault.Name = "radDefault";
            this.radDefault.Size = new Size(0x4E, 0x15);
            this.radDefault.TabIndex = 0x11;
            this.radDefault.TabStop = true;
            this.radDefault.Text = "Default";
            this.radDefault.UseVisualStyleBackColor = true;
            this.radDefault.CheckedChanged += ManageTextboxVisibility;
            // 
            // radUserSpecific
            // 
            this.radUserSpecific.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.radUserSpecific.AutoSize = true;
            this.radUserSpecific.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.radUserSpecific.Location = new Point(84, 95);
            this.radUserSpecific.Name = "radUserSpecific";
            this.radUserSpecific.Size = new Size(0x7A, 0x15);
            this.radUserSpecific.TabIndex = 0x12;
            this.radUserSpecific.TabStop = true;
            this.radUserSpecific.Text = "User Specific";
            this.radUserSpecific.UseVisualStyleBackColor = true;
            this.radUserSpecific.CheckedChanged += ManageTextboxVisibility;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(212, 36);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x1C9, 0x22);
            this.label1.TabIndex = 0x13;
            this.label1.Text = "The configuration file is always called TaldeTo.cfg and always located in the same folder as the executable.";
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(212, 80);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x1BC, 0x33);
            this.label2.TabIndex = 20;
            this.label2.Text = "The configuration file can be called anything you want and located anywhere you want, and separate uniquely named configuration files can be selected for each logged-in Windows User.";
            // 
            // txtUserSpecificFilename
            // 
            this.txtUserSpecificFilename.Dock = DockStyle.Top;
            this.txtUserSpecificFilename.Location = new Point(0xdb, 0x8d);
            this.txtUserSpecificFilename.Margin = new Padding(10, 10, 3, 3);
            this.txtUserSpecificFilename.Name = "txtUserSpecificFilename";
            this.txtUserSpecificFilename.Size = new Size(0x1c5, 20);
            this.txtUserSpecificFilename.TabIndex = 0x15;
            // 
            // pnlTitle
            // 
            this.pnlTitle.AutoSize = true;
            this.pnlTitle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlTitle.BackColor = Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = DockStyle.Top;
            this.pnlTitle.Location = new Point(3, 0);
            this.pnlTitle.Margin = new Padding(0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new Padding(5);
            this.pnlTitle.Size = new Size(756, 23);
            this.pnlTitle.TabIndex = 34;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTitle.ForeColor = SystemColors.ButtonShadow;
            this.lblTitle.Location = new Point(4, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(0x86, 13);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "SELECT CONFIG FILE";
            // 
            // opnDlg
            // 
            this.opnDlg.DefaultExt = "cfg";
            this.opnDlg.Filter = "Config Files|*.cfg|All Files|*.*";
            this.opnDlg.Title = "Select Configuration File";
            // 
            // savDlg
            // 
            this.savDlg.DefaultExt = "cfg";
            this.savDlg.Filter = "Configuration Files|*.cfg|All Files|*.*";
            this.savDlg.Title = "Save Current Config As...";
            // 
            // frmSelectConfigFile
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(762, 866);
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlControls);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmSelectConfigFile";
            this.Text = "frmSetupGeneral";
            this.Resize += new EventHandler(frmSetup_Resize);
            this.pnlControls.ResumeLayout(false);
            ((ISupportInitialize)(this.picThumb)).EndInit();
            this.pnlWorkspace.ResumeLayout(false);
            this.pnlWorkspace.PerformLayout();
            this.tabControls.ResumeLayout(false);
            this.tabControls.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel pnlControls;
        private PictureBox picThumb;
        private Label lblFontLarger;
        private Label lblFontSmaller;
        private Panel pnlWorkspace;
        private Panel pnlTitle;
        private TableLayoutPanel tabControls;
        private Button btnSave;
        private Label lblTitle;
        private Button btnCancel;
        private Label lblSelectConfigMethod;
        private RadioButton radDefault;
        private RadioButton radUserSpecific;
        private Label label1;
        private Label label2;
        private Button btnBrowse;
        private TextBox txtUserSpecificFilename;
        private OpenFileDialog opnDlg;
        private SaveFileDialog savDlg;
    }
}
