namespace PribeNex {
	partial class frmSetupPOSVPN {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.pnlTitle = new System.Windows.Forms.Panel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.picThumb = new System.Windows.Forms.PictureBox();
			this.lblFontLarger = new System.Windows.Forms.Label();
			this.lblFontSmaller = new System.Windows.Forms.Label();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.tabControls = new System.Windows.Forms.TableLayoutPanel();
			this.btnTest = new System.Windows.Forms.Button();
			this.btnReboot = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.txtPOSVPNPassword = new System.Windows.Forms.TextBox();
			this.txtPOSVPNUsername = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtPOSVPNDeviceID = new System.Windows.Forms.TextBox();
			this.lblDeviceID = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.cmbPOSVPNUrl = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.pnlTitle.SuspendLayout();
			this.pnlControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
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
			this.pnlTitle.Size = new System.Drawing.Size(746, 26);
			this.pnlTitle.TabIndex = 34;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.lblTitle.Location = new System.Drawing.Point(4, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(123, 13);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "POSVPN SETTINGS";
			// 
			// pnlControls
			// 
			this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
			this.pnlControls.Controls.Add(this.picThumb);
			this.pnlControls.Controls.Add(this.lblFontLarger);
			this.pnlControls.Controls.Add(this.lblFontSmaller);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlControls.Location = new System.Drawing.Point(0, 597);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(746, 20);
			this.pnlControls.TabIndex = 35;
			// 
			// picThumb
			// 
			this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
			this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
			this.picThumb.Location = new System.Drawing.Point(726, 0);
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
			// pnlHeader
			// 
			this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHeader.Location = new System.Drawing.Point(0, 26);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(746, 10);
			this.pnlHeader.TabIndex = 36;
			// 
			// tabControls
			// 
			this.tabControls.ColumnCount = 4;
			this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls.Controls.Add(this.btnTest, 1, 5);
			this.tabControls.Controls.Add(this.btnReboot, 1, 9);
			this.tabControls.Controls.Add(this.btnReset, 1, 7);
			this.tabControls.Controls.Add(this.txtPOSVPNPassword, 1, 2);
			this.tabControls.Controls.Add(this.txtPOSVPNUsername, 1, 1);
			this.tabControls.Controls.Add(this.label2, 0, 2);
			this.tabControls.Controls.Add(this.label1, 0, 1);
			this.tabControls.Controls.Add(this.txtPOSVPNDeviceID, 1, 0);
			this.tabControls.Controls.Add(this.lblDeviceID, 0, 0);
			this.tabControls.Controls.Add(this.btnCancel, 3, 10);
			this.tabControls.Controls.Add(this.btnSave, 0, 10);
			this.tabControls.Controls.Add(this.cmbPOSVPNUrl, 1, 3);
			this.tabControls.Controls.Add(this.label3, 0, 3);
			this.tabControls.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControls.Location = new System.Drawing.Point(0, 36);
			this.tabControls.Name = "tabControls";
			this.tabControls.RowCount = 12;
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls.Size = new System.Drawing.Size(746, 561);
			this.tabControls.TabIndex = 37;
			// 
			// btnTest
			// 
			this.btnTest.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnTest.Location = new System.Drawing.Point(168, 135);
			this.btnTest.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(122, 20);
			this.btnTest.TabIndex = 78;
			this.btnTest.Text = "Test Connection";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// btnReboot
			// 
			this.btnReboot.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnReboot.Location = new System.Drawing.Point(168, 205);
			this.btnReboot.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnReboot.Name = "btnReboot";
			this.btnReboot.Size = new System.Drawing.Size(122, 20);
			this.btnReboot.TabIndex = 77;
			this.btnReboot.Text = "Reboot Pin Pad";
			this.btnReboot.UseVisualStyleBackColor = true;
			this.btnReboot.Click += new System.EventHandler(this.btnReboot_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnReset.Location = new System.Drawing.Point(168, 170);
			this.btnReset.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(122, 20);
			this.btnReset.TabIndex = 76;
			this.btnReset.Text = "Reset Pin Pad";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// txtPOSVPNPassword
			// 
			this.txtPOSVPNPassword.Location = new System.Drawing.Point(168, 63);
			this.txtPOSVPNPassword.MaxLength = 0;
			this.txtPOSVPNPassword.Name = "txtPOSVPNPassword";
			this.txtPOSVPNPassword.Size = new System.Drawing.Size(122, 20);
			this.txtPOSVPNPassword.TabIndex = 2;
			this.txtPOSVPNPassword.Visible = false;
			this.txtPOSVPNPassword.TextChanged += new System.EventHandler(this.TextChanged);
			// 
			// txtPOSVPNUsername
			// 
			this.txtPOSVPNUsername.Location = new System.Drawing.Point(168, 33);
			this.txtPOSVPNUsername.MaxLength = 0;
			this.txtPOSVPNUsername.Name = "txtPOSVPNUsername";
			this.txtPOSVPNUsername.Size = new System.Drawing.Size(122, 20);
			this.txtPOSVPNUsername.TabIndex = 1;
			this.txtPOSVPNUsername.Visible = false;
			this.txtPOSVPNUsername.TextChanged += new System.EventHandler(this.TextChanged);
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(3, 63);
			this.label2.Name = "label2";
			this.label2.Padding = new System.Windows.Forms.Padding(3);
			this.label2.Size = new System.Drawing.Size(159, 23);
			this.label2.TabIndex = 74;
			this.label2.Text = "POSVPN Password";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label2.Visible = false;
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(3, 33);
			this.label1.Name = "label1";
			this.label1.Padding = new System.Windows.Forms.Padding(3);
			this.label1.Size = new System.Drawing.Size(159, 23);
			this.label1.TabIndex = 73;
			this.label1.Text = "POSVPN Username";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label1.Visible = false;
			// 
			// txtPOSVPNDeviceID
			// 
			this.txtPOSVPNDeviceID.Location = new System.Drawing.Point(168, 3);
			this.txtPOSVPNDeviceID.MaxLength = 0;
			this.txtPOSVPNDeviceID.Name = "txtPOSVPNDeviceID";
			this.txtPOSVPNDeviceID.Size = new System.Drawing.Size(202, 20);
			this.txtPOSVPNDeviceID.TabIndex = 0;
			this.txtPOSVPNDeviceID.TextChanged += new System.EventHandler(this.TextChanged);
			// 
			// lblDeviceID
			// 
			this.lblDeviceID.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblDeviceID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDeviceID.Location = new System.Drawing.Point(3, 3);
			this.lblDeviceID.Name = "lblDeviceID";
			this.lblDeviceID.Padding = new System.Windows.Forms.Padding(3);
			this.lblDeviceID.Size = new System.Drawing.Size(159, 23);
			this.lblDeviceID.TabIndex = 72;
			this.lblDeviceID.Text = "POSVPN Device ID";
			this.lblDeviceID.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(645, 536);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 20);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnSave.Location = new System.Drawing.Point(5, 536);
			this.btnSave.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(96, 20);
			this.btnSave.TabIndex = 4;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// cmbPOSVPNUrl
			// 
			this.cmbPOSVPNUrl.FormattingEnabled = true;
			this.cmbPOSVPNUrl.Location = new System.Drawing.Point(168, 93);
			this.cmbPOSVPNUrl.Name = "cmbPOSVPNUrl";
			this.cmbPOSVPNUrl.Size = new System.Drawing.Size(319, 21);
			this.cmbPOSVPNUrl.TabIndex = 3;
			this.cmbPOSVPNUrl.Visible = false;
			this.cmbPOSVPNUrl.TextChanged += new System.EventHandler(this.TextChanged);
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(3, 93);
			this.label3.Name = "label3";
			this.label3.Padding = new System.Windows.Forms.Padding(3);
			this.label3.Size = new System.Drawing.Size(159, 23);
			this.label3.TabIndex = 75;
			this.label3.Text = "POSVPN URL";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label3.Visible = false;
			// 
			// frmSetupPOSVPN
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(746, 617);
			this.Controls.Add(this.tabControls);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.pnlTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSetupPOSVPN";
			this.Text = "frmSetupPOSVPN";
			this.Resize += new System.EventHandler(this.frmSetup_Resize);
			this.pnlTitle.ResumeLayout(false);
			this.pnlTitle.PerformLayout();
			this.pnlControls.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
			this.tabControls.ResumeLayout(false);
			this.tabControls.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private System.Windows.Forms.Panel pnlTitle;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Panel pnlControls;
		private System.Windows.Forms.PictureBox picThumb;
		private System.Windows.Forms.Label lblFontLarger;
		private System.Windows.Forms.Label lblFontSmaller;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.TableLayoutPanel tabControls;
		private System.Windows.Forms.TextBox txtPOSVPNDeviceID;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtPOSVPNPassword;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblDeviceID;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.ComboBox cmbPOSVPNUrl;
		private System.Windows.Forms.TextBox txtPOSVPNUsername;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnReboot;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.Button btnTest;
	}
}
