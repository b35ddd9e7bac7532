using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PribeNex
{
    partial class frmReceipt
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlWorkspace = new System.Windows.Forms.Panel();
            this.pnlReceipt = new System.Windows.Forms.Panel();
            this.lbxReceipt = new System.Windows.Forms.ListBox();
            this.pnlUserInput = new System.Windows.Forms.Panel();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.pnlEmailClient = new System.Windows.Forms.Panel();
            this.chkUseEmailClient = new System.Windows.Forms.CheckBox();
            this.pnlCopyTo = new System.Windows.Forms.Panel();
            this.chkCC = new System.Windows.Forms.CheckBox();
            this.pnlCC = new System.Windows.Forms.Panel();
            this.txtCC = new System.Windows.Forms.TextBox();
            this.pnlCCPrompts = new System.Windows.Forms.Panel();
            this.lblFrom = new System.Windows.Forms.Label();
            this.pnlEmail = new System.Windows.Forms.Panel();
            this.txtTo = new System.Windows.Forms.TextBox();
            this.pnlToPrompt = new System.Windows.Forms.Panel();
            this.lblTo = new System.Windows.Forms.Label();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.picThumb = new System.Windows.Forms.PictureBox();
            this.lblFontLarger = new System.Windows.Forms.Label();
            this.lblFontSmaller = new System.Windows.Forms.Label();
            this.pnlLeftFiller = new System.Windows.Forms.Panel();
            this.pnlWorkspace.SuspendLayout();
            this.pnlReceipt.SuspendLayout();
            this.pnlUserInput.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlEmailClient.SuspendLayout();
            this.pnlCopyTo.SuspendLayout();
            this.pnlCC.SuspendLayout();
            this.pnlCCPrompts.SuspendLayout();
            this.pnlEmail.SuspendLayout();
            this.pnlToPrompt.SuspendLayout();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlWorkspace
            // 
            this.pnlWorkspace.Controls.Add(this.pnlReceipt);
            this.pnlWorkspace.Controls.Add(this.pnlUserInput);
            this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlWorkspace.Location = new System.Drawing.Point(15, 0);
            this.pnlWorkspace.MaximumSize = new System.Drawing.Size(300, 2000);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Size = new System.Drawing.Size(300, 584);
            this.pnlWorkspace.TabIndex = 95;
            // 
            // pnlReceipt
            // 
            this.pnlReceipt.BackColor = System.Drawing.Color.Transparent;
            this.pnlReceipt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlReceipt.CausesValidation = false;
            this.pnlReceipt.Controls.Add(this.lbxReceipt);
            this.pnlReceipt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlReceipt.Location = new System.Drawing.Point(0, 0);
            this.pnlReceipt.Name = "pnlReceipt";
            this.pnlReceipt.Padding = new System.Windows.Forms.Padding(10);
            this.pnlReceipt.Size = new System.Drawing.Size(300, 434);
            this.pnlReceipt.TabIndex = 97;
            // 
            // lbxReceipt
            // 
            this.lbxReceipt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbxReceipt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbxReceipt.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbxReceipt.FormattingEnabled = true;
            this.lbxReceipt.ItemHeight = 18;
            this.lbxReceipt.Location = new System.Drawing.Point(10, 10);
            this.lbxReceipt.Name = "lbxReceipt";
            this.lbxReceipt.Size = new System.Drawing.Size(278, 412);
            this.lbxReceipt.TabIndex = 84;
            // 
            // pnlUserInput
            // 
            this.pnlUserInput.Controls.Add(this.pnlFooter);
            this.pnlUserInput.Controls.Add(this.pnlButtons);
            this.pnlUserInput.Controls.Add(this.pnlEmailClient);
            this.pnlUserInput.Controls.Add(this.pnlCopyTo);
            this.pnlUserInput.Controls.Add(this.pnlCC);
            this.pnlUserInput.Controls.Add(this.pnlEmail);
            this.pnlUserInput.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlUserInput.Location = new System.Drawing.Point(0, 434);
            this.pnlUserInput.Name = "pnlUserInput";
            this.pnlUserInput.Size = new System.Drawing.Size(300, 150);
            this.pnlUserInput.TabIndex = 96;
            // 
            // pnlFooter
            // 
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 138);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(300, 12);
            this.pnlFooter.TabIndex = 8;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.tableLayoutPanel1);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlButtons.Location = new System.Drawing.Point(0, 106);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Padding = new System.Windows.Forms.Padding(3);
            this.pnlButtons.Size = new System.Drawing.Size(300, 38);
            this.pnlButtons.TabIndex = 7;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.Controls.Add(this.btnClose, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnPrint, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnSend, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(294, 35);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(208, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(83, 29);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrint.Location = new System.Drawing.Point(120, 3);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(82, 29);
            this.btnPrint.TabIndex = 7;
            this.btnPrint.Text = "Print";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnSend
            // 
            this.btnSend.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSend.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSend.Location = new System.Drawing.Point(3, 3);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(111, 29);
            this.btnSend.TabIndex = 6;
            this.btnSend.Text = "Send Email";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // pnlEmailClient
            // 
            this.pnlEmailClient.Controls.Add(this.chkUseEmailClient);
            this.pnlEmailClient.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEmailClient.Location = new System.Drawing.Point(0, 84);
            this.pnlEmailClient.Name = "pnlEmailClient";
            this.pnlEmailClient.Size = new System.Drawing.Size(300, 22);
            this.pnlEmailClient.TabIndex = 9;
            // 
            // chkUseEmailClient
            // 
            this.chkUseEmailClient.AutoSize = true;
            this.chkUseEmailClient.Location = new System.Drawing.Point(11, 3);
            this.chkUseEmailClient.Name = "chkUseEmailClient";
            this.chkUseEmailClient.Size = new System.Drawing.Size(125, 17);
            this.chkUseEmailClient.TabIndex = 97;
            this.chkUseEmailClient.Text = "Use your Email Client";
            this.chkUseEmailClient.UseVisualStyleBackColor = true;
            // 
            // pnlCopyTo
            // 
            this.pnlCopyTo.Controls.Add(this.chkCC);
            this.pnlCopyTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCopyTo.Location = new System.Drawing.Point(0, 62);
            this.pnlCopyTo.Name = "pnlCopyTo";
            this.pnlCopyTo.Size = new System.Drawing.Size(300, 22);
            this.pnlCopyTo.TabIndex = 6;
            // 
            // chkCC
            // 
            this.chkCC.AutoSize = true;
            this.chkCC.Checked = true;
            this.chkCC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCC.Location = new System.Drawing.Point(11, 3);
            this.chkCC.Name = "chkCC";
            this.chkCC.Size = new System.Drawing.Size(199, 17);
            this.chkCC.TabIndex = 97;
            this.chkCC.Text = "Copy the receipt to the From address";
            this.chkCC.UseVisualStyleBackColor = true;
            this.chkCC.Click += new System.EventHandler(this.chkCC_CheckedChanged);
            // 
            // pnlCC
            // 
            this.pnlCC.Controls.Add(this.txtCC);
            this.pnlCC.Controls.Add(this.pnlCCPrompts);
            this.pnlCC.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCC.Location = new System.Drawing.Point(0, 31);
            this.pnlCC.Name = "pnlCC";
            this.pnlCC.Padding = new System.Windows.Forms.Padding(5, 7, 5, 2);
            this.pnlCC.Size = new System.Drawing.Size(300, 31);
            this.pnlCC.TabIndex = 4;
            // 
            // txtCC
            // 
            this.txtCC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCC.Location = new System.Drawing.Point(55, 7);
            this.txtCC.Name = "txtCC";
            this.txtCC.Size = new System.Drawing.Size(240, 20);
            this.txtCC.TabIndex = 3;
            // 
            // pnlCCPrompts
            // 
            this.pnlCCPrompts.Controls.Add(this.lblFrom);
            this.pnlCCPrompts.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlCCPrompts.Location = new System.Drawing.Point(5, 7);
            this.pnlCCPrompts.Name = "pnlCCPrompts";
            this.pnlCCPrompts.Size = new System.Drawing.Size(50, 22);
            this.pnlCCPrompts.TabIndex = 2;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Location = new System.Drawing.Point(3, 3);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(30, 13);
            this.lblFrom.TabIndex = 1;
            this.lblFrom.Text = "From";
            // 
            // pnlEmail
            // 
            this.pnlEmail.Controls.Add(this.txtTo);
            this.pnlEmail.Controls.Add(this.pnlToPrompt);
            this.pnlEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEmail.Location = new System.Drawing.Point(0, 0);
            this.pnlEmail.Name = "pnlEmail";
            this.pnlEmail.Padding = new System.Windows.Forms.Padding(5, 7, 5, 2);
            this.pnlEmail.Size = new System.Drawing.Size(300, 31);
            this.pnlEmail.TabIndex = 3;
            // 
            // txtTo
            // 
            this.txtTo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTo.Location = new System.Drawing.Point(55, 7);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(240, 20);
            this.txtTo.TabIndex = 2;
            // 
            // pnlToPrompt
            // 
            this.pnlToPrompt.Controls.Add(this.lblTo);
            this.pnlToPrompt.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlToPrompt.Location = new System.Drawing.Point(5, 7);
            this.pnlToPrompt.Name = "pnlToPrompt";
            this.pnlToPrompt.Size = new System.Drawing.Size(50, 22);
            this.pnlToPrompt.TabIndex = 1;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(3, 3);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(20, 13);
            this.lblTo.TabIndex = 0;
            this.lblTo.Text = "To";
            // 
            // pnlLeft
            // 
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Margin = new System.Windows.Forms.Padding(0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(15, 584);
            this.pnlLeft.TabIndex = 89;
            // 
            // pnlControls
            // 
            this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.pnlControls.Controls.Add(this.picThumb);
            this.pnlControls.Controls.Add(this.lblFontLarger);
            this.pnlControls.Controls.Add(this.lblFontSmaller);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlControls.Location = new System.Drawing.Point(0, 584);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(778, 20);
            this.pnlControls.TabIndex = 13;
            // 
            // picThumb
            // 
            this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
            this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
            this.picThumb.Location = new System.Drawing.Point(758, 0);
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
            // pnlLeftFiller
            // 
            this.pnlLeftFiller.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlLeftFiller.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLeftFiller.Location = new System.Drawing.Point(315, 0);
            this.pnlLeftFiller.Name = "pnlLeftFiller";
            this.pnlLeftFiller.Size = new System.Drawing.Size(463, 584);
            this.pnlLeftFiller.TabIndex = 96;
            // 
            // frmReceipt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(778, 604);
            this.Controls.Add(this.pnlLeftFiller);
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlControls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmReceipt";
            this.Text = "frmReceipt";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmReceipt_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmReceipt_KeyDown);
            this.Resize += new System.EventHandler(this.frmReceipt_Resize);
            this.pnlWorkspace.ResumeLayout(false);
            this.pnlReceipt.ResumeLayout(false);
            this.pnlUserInput.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlEmailClient.ResumeLayout(false);
            this.pnlEmailClient.PerformLayout();
            this.pnlCopyTo.ResumeLayout(false);
            this.pnlCopyTo.PerformLayout();
            this.pnlCC.ResumeLayout(false);
            this.pnlCC.PerformLayout();
            this.pnlCCPrompts.ResumeLayout(false);
            this.pnlCCPrompts.PerformLayout();
            this.pnlEmail.ResumeLayout(false);
            this.pnlEmail.PerformLayout();
            this.pnlToPrompt.ResumeLayout(false);
            this.pnlToPrompt.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.PictureBox picThumb;
        private System.Windows.Forms.Label lblFontLarger;
        private System.Windows.Forms.Label lblFontSmaller;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlWorkspace;
        private System.Windows.Forms.Panel pnlReceipt;
        private System.Windows.Forms.ListBox lbxReceipt;
        private System.Windows.Forms.Panel pnlUserInput;
        private System.Windows.Forms.Panel pnlCC;
        private System.Windows.Forms.TextBox txtCC;
        private System.Windows.Forms.Panel pnlCCPrompts;
        private System.Windows.Forms.Panel pnlEmail;
        private System.Windows.Forms.TextBox txtTo;
        private System.Windows.Forms.Panel pnlToPrompt;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Panel pnlCopyTo;
        private System.Windows.Forms.CheckBox chkCC;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.Panel pnlFooter;
        public System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Panel pnlLeftFiller;
        private System.Windows.Forms.Panel pnlEmailClient;
        private System.Windows.Forms.CheckBox chkUseEmailClient;
    }
}
