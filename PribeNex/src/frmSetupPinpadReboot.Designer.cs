namespace PribeNex
{
    partial class frmSetupPinpadReboot
    {
        private System.ComponentModel.IContainer components = null;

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
            this.tabControls = new System.Windows.Forms.TableLayoutPanel();
            this.cmbStartupRebootFileProcessingRule = new System.Windows.Forms.ComboBox();
            this.lblStartupRebootFileProcessingRule = new System.Windows.Forms.Label();
            this.tabScheduledRebootTestDelay = new System.Windows.Forms.TableLayoutPanel();
            this.label10 = new System.Windows.Forms.Label();
            this.numScheduledRebootTestDelay = new System.Windows.Forms.NumericUpDown();
            this.numScheduledRebootTestCount = new System.Windows.Forms.NumericUpDown();
            this.cmbScheduledRebootTest = new System.Windows.Forms.ComboBox();
            this.tabScheduledRebootDelay = new System.Windows.Forms.TableLayoutPanel();
            this.label9 = new System.Windows.Forms.Label();
            this.numScheduledRebootDelay = new System.Windows.Forms.NumericUpDown();
            this.tabScheduledRebootPeriod = new System.Windows.Forms.TableLayoutPanel();
            this.numScheduledRebootPeriodMinute = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.numScheduledRebootPeriod = new System.Windows.Forms.NumericUpDown();
            this.tabScheduledRebootTime = new System.Windows.Forms.TableLayoutPanel();
            this.numScheduledRebootMinute = new System.Windows.Forms.NumericUpDown();
            this.numScheduledRebootHour = new System.Windows.Forms.NumericUpDown();
            this.lblScheduledRebootTimeColon = new System.Windows.Forms.Label();
            this.cmbScheduledRebootAMPM = new System.Windows.Forms.ComboBox();
            this.lblScheduledRebootTestDelay = new System.Windows.Forms.Label();
            this.lblScheduledRebootTestCount = new System.Windows.Forms.Label();
            this.lblScheduledRebootTest = new System.Windows.Forms.Label();
            this.tabStartupRebootTestDelay = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.numStartupRebootTestDelay = new System.Windows.Forms.NumericUpDown();
            this.numStartupRebootTestCount = new System.Windows.Forms.NumericUpDown();
            this.tabStartupRebootDelay = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.numStartupRebootDelay = new System.Windows.Forms.NumericUpDown();
            this.cmbRebootOnStartup = new System.Windows.Forms.ComboBox();
            this.cmbRebootOnSchedule = new System.Windows.Forms.ComboBox();
            this.lblScheduledRebootDelay = new System.Windows.Forms.Label();
            this.lblScheduledRebootPeriod = new System.Windows.Forms.Label();
            this.lblScheduledRebootTime = new System.Windows.Forms.Label();
            this.lblRebootOnScheduled = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbStartupRebootTest = new System.Windows.Forms.ComboBox();
            this.lblStartupRebootTestDelay = new System.Windows.Forms.Label();
            this.lblStartupRebootTest = new System.Windows.Forms.Label();
            this.lblRebootOnStartup = new System.Windows.Forms.Label();
            this.lblStartupRebootDelay = new System.Windows.Forms.Label();
            this.lblStartupRebootPeriod = new System.Windows.Forms.Label();
            this.lblStartupRebootTestCount = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.tabStartupRebootPeriod = new System.Windows.Forms.TableLayoutPanel();
            this.numStartupRebootPeriodMinute = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.numStartupRebootPeriod = new System.Windows.Forms.NumericUpDown();
            this.lblLastRebootPrompt = new System.Windows.Forms.Label();
            this.lblLastRebootValue = new System.Windows.Forms.Label();
            this.tabControls.SuspendLayout();
            this.tabScheduledRebootTestDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootTestDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootTestCount)).BeginInit();
            this.tabScheduledRebootDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootDelay)).BeginInit();
            this.tabScheduledRebootPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootPeriodMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootPeriod)).BeginInit();
            this.tabScheduledRebootTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootHour)).BeginInit();
            this.tabStartupRebootTestDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootTestDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootTestCount)).BeginInit();
            this.tabStartupRebootDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootDelay)).BeginInit();
            this.tabStartupRebootPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootPeriodMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootPeriod)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControls
            // 
            this.tabControls.AutoScroll = true;
            this.tabControls.ColumnCount = 2;
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabControls.Controls.Add(this.cmbStartupRebootFileProcessingRule, 1, 7);
            this.tabControls.Controls.Add(this.lblStartupRebootFileProcessingRule, 0, 7);
            this.tabControls.Controls.Add(this.tabScheduledRebootTestDelay, 1, 16);
            this.tabControls.Controls.Add(this.numScheduledRebootTestCount, 1, 15);
            this.tabControls.Controls.Add(this.cmbScheduledRebootTest, 1, 14);
            this.tabControls.Controls.Add(this.tabScheduledRebootDelay, 1, 13);
            this.tabControls.Controls.Add(this.tabScheduledRebootPeriod, 1, 12);
            this.tabControls.Controls.Add(this.tabScheduledRebootTime, 1, 11);
            this.tabControls.Controls.Add(this.lblScheduledRebootTestDelay, 0, 16);
            this.tabControls.Controls.Add(this.lblScheduledRebootTestCount, 0, 15);
            this.tabControls.Controls.Add(this.lblScheduledRebootTest, 0, 14);
            this.tabControls.Controls.Add(this.tabStartupRebootTestDelay, 1, 6);
            this.tabControls.Controls.Add(this.numStartupRebootTestCount, 1, 5);
            this.tabControls.Controls.Add(this.tabStartupRebootDelay, 1, 3);
            this.tabControls.Controls.Add(this.cmbRebootOnStartup, 1, 1);
            this.tabControls.Controls.Add(this.cmbRebootOnSchedule, 1, 10);
            this.tabControls.Controls.Add(this.lblScheduledRebootDelay, 0, 13);
            this.tabControls.Controls.Add(this.lblScheduledRebootPeriod, 0, 12);
            this.tabControls.Controls.Add(this.lblScheduledRebootTime, 0, 11);
            this.tabControls.Controls.Add(this.lblRebootOnScheduled, 0, 10);
            this.tabControls.Controls.Add(this.btnCancel, 1, 19);
            this.tabControls.Controls.Add(this.cmbStartupRebootTest, 1, 4);
            this.tabControls.Controls.Add(this.lblStartupRebootTestDelay, 0, 6);
            this.tabControls.Controls.Add(this.lblStartupRebootTest, 0, 4);
            this.tabControls.Controls.Add(this.lblRebootOnStartup, 0, 1);
            this.tabControls.Controls.Add(this.lblStartupRebootDelay, 0, 3);
            this.tabControls.Controls.Add(this.lblStartupRebootPeriod, 0, 2);
            this.tabControls.Controls.Add(this.lblStartupRebootTestCount, 0, 5);
            this.tabControls.Controls.Add(this.btnSave, 0, 19);
            this.tabControls.Controls.Add(this.tabStartupRebootPeriod, 1, 2);
            this.tabControls.Controls.Add(this.lblLastRebootPrompt, 0, 17);
            this.tabControls.Controls.Add(this.lblLastRebootValue, 1, 17);
            this.tabControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControls.Location = new System.Drawing.Point(0, 0);
            this.tabControls.Name = "tabControls";
            this.tabControls.RowCount = 20;
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabControls.Size = new System.Drawing.Size(778, 800);
            this.tabControls.TabIndex = 0;
            // 
            // cmbStartupRebootFileProcessingRule
            // 
            this.cmbStartupRebootFileProcessingRule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStartupRebootFileProcessingRule.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbStartupRebootFileProcessingRule.FormattingEnabled = true;
            this.cmbStartupRebootFileProcessingRule.Items.AddRange(new object[] {
            "Dont Reboot Pinpad On File Processing Software Startups",
            "If needed, Reboot Pinpad On File Processing Startups After Transaction"});
            this.cmbStartupRebootFileProcessingRule.Location = new System.Drawing.Point(357, 203);
            this.cmbStartupRebootFileProcessingRule.Name = "cmbStartupRebootFileProcessingRule";
            this.cmbStartupRebootFileProcessingRule.Size = new System.Drawing.Size(333, 24);
            this.cmbStartupRebootFileProcessingRule.TabIndex = 3;
            this.cmbStartupRebootFileProcessingRule.SelectedValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // lblStartupRebootFileProcessingRule
            // 
            this.lblStartupRebootFileProcessingRule.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblStartupRebootFileProcessingRule.AutoSize = true;
            this.lblStartupRebootFileProcessingRule.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupRebootFileProcessingRule.Location = new System.Drawing.Point(82, 206);
            this.lblStartupRebootFileProcessingRule.Margin = new System.Windows.Forms.Padding(3);
            this.lblStartupRebootFileProcessingRule.Name = "lblStartupRebootFileProcessingRule";
            this.lblStartupRebootFileProcessingRule.Size = new System.Drawing.Size(269, 17);
            this.lblStartupRebootFileProcessingRule.TabIndex = 124;
            this.lblStartupRebootFileProcessingRule.Text = "File Processing Pinpad Reboot Rule";
            // 
            // tabScheduledRebootTestDelay
            // 
            this.tabScheduledRebootTestDelay.AutoSize = true;
            this.tabScheduledRebootTestDelay.ColumnCount = 2;
            this.tabScheduledRebootTestDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootTestDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootTestDelay.Controls.Add(this.label10, 0, 0);
            this.tabScheduledRebootTestDelay.Controls.Add(this.numScheduledRebootTestDelay, 0, 0);
            this.tabScheduledRebootTestDelay.Location = new System.Drawing.Point(357, 445);
            this.tabScheduledRebootTestDelay.Name = "tabScheduledRebootTestDelay";
            this.tabScheduledRebootTestDelay.RowCount = 1;
            this.tabScheduledRebootTestDelay.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabScheduledRebootTestDelay.Size = new System.Drawing.Size(165, 28);
            this.tabScheduledRebootTestDelay.TabIndex = 20;
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(94, 5);
            this.label10.Margin = new System.Windows.Forms.Padding(3);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(68, 17);
            this.label10.TabIndex = 113;
            this.label10.Text = "seconds";
            // 
            // numScheduledRebootTestDelay
            // 
            this.numScheduledRebootTestDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootTestDelay.Location = new System.Drawing.Point(3, 3);
            this.numScheduledRebootTestDelay.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numScheduledRebootTestDelay.Name = "numScheduledRebootTestDelay";
            this.numScheduledRebootTestDelay.Size = new System.Drawing.Size(85, 22);
            this.numScheduledRebootTestDelay.TabIndex = 0;
            this.numScheduledRebootTestDelay.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // numScheduledRebootTestCount
            // 
            this.numScheduledRebootTestCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootTestCount.Location = new System.Drawing.Point(357, 417);
            this.numScheduledRebootTestCount.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numScheduledRebootTestCount.Name = "numScheduledRebootTestCount";
            this.numScheduledRebootTestCount.Size = new System.Drawing.Size(85, 22);
            this.numScheduledRebootTestCount.TabIndex = 6;
            this.numScheduledRebootTestCount.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // cmbScheduledRebootTest
            // 
            this.cmbScheduledRebootTest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScheduledRebootTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbScheduledRebootTest.FormattingEnabled = true;
            this.cmbScheduledRebootTest.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbScheduledRebootTest.Location = new System.Drawing.Point(357, 387);
            this.cmbScheduledRebootTest.Name = "cmbScheduledRebootTest";
            this.cmbScheduledRebootTest.Size = new System.Drawing.Size(60, 24);
            this.cmbScheduledRebootTest.TabIndex = 5;
            this.cmbScheduledRebootTest.SelectedValueChanged += new System.EventHandler(this.cmbScheduledRebootTest_SelectedValueChanged);
            this.cmbScheduledRebootTest.TextChanged += new System.EventHandler(this._TextChanged);
            // 
            // tabScheduledRebootDelay
            // 
            this.tabScheduledRebootDelay.AutoSize = true;
            this.tabScheduledRebootDelay.ColumnCount = 2;
            this.tabScheduledRebootDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootDelay.Controls.Add(this.label9, 0, 0);
            this.tabScheduledRebootDelay.Controls.Add(this.numScheduledRebootDelay, 0, 0);
            this.tabScheduledRebootDelay.Location = new System.Drawing.Point(357, 353);
            this.tabScheduledRebootDelay.Name = "tabScheduledRebootDelay";
            this.tabScheduledRebootDelay.RowCount = 1;
            this.tabScheduledRebootDelay.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabScheduledRebootDelay.Size = new System.Drawing.Size(165, 28);
            this.tabScheduledRebootDelay.TabIndex = 16;
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(94, 5);
            this.label9.Margin = new System.Windows.Forms.Padding(3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(68, 17);
            this.label9.TabIndex = 113;
            this.label9.Text = "seconds";
            // 
            // numScheduledRebootDelay
            // 
            this.numScheduledRebootDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootDelay.Location = new System.Drawing.Point(3, 3);
            this.numScheduledRebootDelay.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numScheduledRebootDelay.Name = "numScheduledRebootDelay";
            this.numScheduledRebootDelay.Size = new System.Drawing.Size(85, 22);
            this.numScheduledRebootDelay.TabIndex = 0;
            this.numScheduledRebootDelay.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // tabScheduledRebootPeriod
            // 
            this.tabScheduledRebootPeriod.AutoSize = true;
            this.tabScheduledRebootPeriod.ColumnCount = 3;
            this.tabScheduledRebootPeriod.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootPeriod.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootPeriod.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootPeriod.Controls.Add(this.numScheduledRebootPeriodMinute, 1, 0);
            this.tabScheduledRebootPeriod.Controls.Add(this.label8, 2, 0);
            this.tabScheduledRebootPeriod.Controls.Add(this.numScheduledRebootPeriod, 0, 0);
            this.tabScheduledRebootPeriod.Location = new System.Drawing.Point(357, 319);
            this.tabScheduledRebootPeriod.Name = "tabScheduledRebootPeriod";
            this.tabScheduledRebootPeriod.RowCount = 1;
            this.tabScheduledRebootPeriod.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabScheduledRebootPeriod.Size = new System.Drawing.Size(238, 28);
            this.tabScheduledRebootPeriod.TabIndex = 14;
            // 
            // numScheduledRebootPeriodMinute
            // 
            this.numScheduledRebootPeriodMinute.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootPeriodMinute.Location = new System.Drawing.Point(48, 3);
            this.numScheduledRebootPeriodMinute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numScheduledRebootPeriodMinute.Name = "numScheduledRebootPeriodMinute";
            this.numScheduledRebootPeriodMinute.Size = new System.Drawing.Size(39, 22);
            this.numScheduledRebootPeriodMinute.TabIndex = 1;
            this.numScheduledRebootPeriodMinute.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(93, 5);
            this.label8.Margin = new System.Windows.Forms.Padding(3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(142, 17);
            this.label8.TabIndex = 113;
            this.label8.Text = "hours/minutes ago";
            // 
            // numScheduledRebootPeriod
            // 
            this.numScheduledRebootPeriod.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootPeriod.Location = new System.Drawing.Point(3, 3);
            this.numScheduledRebootPeriod.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numScheduledRebootPeriod.Name = "numScheduledRebootPeriod";
            this.numScheduledRebootPeriod.Size = new System.Drawing.Size(39, 22);
            this.numScheduledRebootPeriod.TabIndex = 0;
            this.numScheduledRebootPeriod.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // tabScheduledRebootTime
            // 
            this.tabScheduledRebootTime.AutoSize = true;
            this.tabScheduledRebootTime.ColumnCount = 4;
            this.tabScheduledRebootTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tabScheduledRebootTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tabScheduledRebootTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabScheduledRebootTime.Controls.Add(this.numScheduledRebootMinute, 2, 0);
            this.tabScheduledRebootTime.Controls.Add(this.numScheduledRebootHour, 0, 0);
            this.tabScheduledRebootTime.Controls.Add(this.lblScheduledRebootTimeColon, 1, 0);
            this.tabScheduledRebootTime.Controls.Add(this.cmbScheduledRebootAMPM, 3, 0);
            this.tabScheduledRebootTime.Location = new System.Drawing.Point(357, 283);
            this.tabScheduledRebootTime.Name = "tabScheduledRebootTime";
            this.tabScheduledRebootTime.RowCount = 1;
            this.tabScheduledRebootTime.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabScheduledRebootTime.Size = new System.Drawing.Size(179, 30);
            this.tabScheduledRebootTime.TabIndex = 10;
            // 
            // numScheduledRebootMinute
            // 
            this.numScheduledRebootMinute.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootMinute.Location = new System.Drawing.Point(66, 3);
            this.numScheduledRebootMinute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numScheduledRebootMinute.Name = "numScheduledRebootMinute";
            this.numScheduledRebootMinute.Size = new System.Drawing.Size(44, 22);
            this.numScheduledRebootMinute.TabIndex = 1;
            this.numScheduledRebootMinute.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // numScheduledRebootHour
            // 
            this.numScheduledRebootHour.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numScheduledRebootHour.Location = new System.Drawing.Point(3, 3);
            this.numScheduledRebootHour.Maximum = new decimal(new int[] { 24, 0, 0, 0 });
            this.numScheduledRebootHour.Name = "numScheduledRebootHour";
            this.numScheduledRebootHour.Size = new System.Drawing.Size(44, 22);
            this.numScheduledRebootHour.TabIndex = 0;
            this.numScheduledRebootHour.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // lblScheduledRebootTimeColon
            // 
            this.lblScheduledRebootTimeColon.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblScheduledRebootTimeColon.AutoSize = true;
            this.lblScheduledRebootTimeColon.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootTimeColon.Location = new System.Drawing.Point(50, 3);
            this.lblScheduledRebootTimeColon.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblScheduledRebootTimeColon.Name = "lblScheduledRebootTimeColon";
            this.lblScheduledRebootTimeColon.Size = new System.Drawing.Size(13, 17);
            this.lblScheduledRebootTimeColon.TabIndex = 116;
            this.lblScheduledRebootTimeColon.Text = ":";
            this.lblScheduledRebootTimeColon.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // cmbScheduledRebootAMPM
            // 
            this.cmbScheduledRebootAMPM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScheduledRebootAMPM.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbScheduledRebootAMPM.FormattingEnabled = true;
            this.cmbScheduledRebootAMPM.Items.AddRange(new object[] {
            "am",
            "pm"});
            this.cmbScheduledRebootAMPM.Location = new System.Drawing.Point(116, 3);
            this.cmbScheduledRebootAMPM.Name = "cmbScheduledRebootAMPM";
            this.cmbScheduledRebootAMPM.Size = new System.Drawing.Size(60, 24);
            this.cmbScheduledRebootAMPM.TabIndex = 2;
            this.cmbScheduledRebootAMPM.SelectedValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // lblScheduledRebootTestDelay
            // 
            this.lblScheduledRebootTestDelay.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblScheduledRebootTestDelay.AutoSize = true;
            this.lblScheduledRebootTestDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootTestDelay.Location = new System.Drawing.Point(191, 450);
            this.lblScheduledRebootTestDelay.Margin = new System.Windows.Forms.Padding(3);
            this.lblScheduledRebootTestDelay.Name = "lblScheduledRebootTestDelay";
            this.lblScheduledRebootTestDelay.Size = new System.Drawing.Size(160, 17);
            this.lblScheduledRebootTestDelay.TabIndex = 117;
            this.lblScheduledRebootTestDelay.Text = "Delay Between Tests";
            // 
            // lblScheduledRebootTestCount
            // 
            this.lblScheduledRebootTestCount.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblScheduledRebootTestCount.AutoSize = true;
            this.lblScheduledRebootTestCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootTestCount.Location = new System.Drawing.Point(264, 419);
            this.lblScheduledRebootTestCount.Margin = new System.Windows.Forms.Padding(3);
            this.lblScheduledRebootTestCount.Name = "lblScheduledRebootTestCount";
            this.lblScheduledRebootTestCount.Size = new System.Drawing.Size(87, 17);
            this.lblScheduledRebootTestCount.TabIndex = 116;
            this.lblScheduledRebootTestCount.Text = "Test Count";
            // 
            // lblScheduledRebootTest
            // 
            this.lblScheduledRebootTest.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblScheduledRebootTest.AutoSize = true;
            this.lblScheduledRebootTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootTest.Location = new System.Drawing.Point(82, 390);
            this.lblScheduledRebootTest.Margin = new System.Windows.Forms.Padding(3);
            this.lblScheduledRebootTest.Name = "lblScheduledRebootTest";
            this.lblScheduledRebootTest.Size = new System.Drawing.Size(269, 17);
            this.lblScheduledRebootTest.TabIndex = 115;
            this.lblScheduledRebootTest.Text = "Test Connection After Reboot Delay";
            // 
            // tabStartupRebootTestDelay
            // 
            this.tabStartupRebootTestDelay.AutoSize = true;
            this.tabStartupRebootTestDelay.ColumnCount = 2;
            this.tabStartupRebootTestDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootTestDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootTestDelay.Controls.Add(this.label3, 0, 0);
            this.tabStartupRebootTestDelay.Controls.Add(this.numStartupRebootTestDelay, 0, 0);
            this.tabStartupRebootTestDelay.Location = new System.Drawing.Point(357, 169);
            this.tabStartupRebootTestDelay.Name = "tabStartupRebootTestDelay";
            this.tabStartupRebootTestDelay.RowCount = 1;
            this.tabStartupRebootTestDelay.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabStartupRebootTestDelay.Size = new System.Drawing.Size(165, 28);
            this.tabStartupRebootTestDelay.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(94, 5);
            this.label3.Margin = new System.Windows.Forms.Padding(3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 17);
            this.label3.TabIndex = 113;
            this.label3.Text = "seconds";
            // 
            // numStartupRebootTestDelay
            // 
            this.numStartupRebootTestDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartupRebootTestDelay.Location = new System.Drawing.Point(3, 3);
            this.numStartupRebootTestDelay.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numStartupRebootTestDelay.Name = "numStartupRebootTestDelay";
            this.numStartupRebootTestDelay.Size = new System.Drawing.Size(85, 22);
            this.numStartupRebootTestDelay.TabIndex = 0;
            this.numStartupRebootTestDelay.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // numStartupRebootTestCount
            // 
            this.numStartupRebootTestCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartupRebootTestCount.Location = new System.Drawing.Point(357, 141);
            this.numStartupRebootTestCount.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numStartupRebootTestCount.Name = "numStartupRebootTestCount";
            this.numStartupRebootTestCount.Size = new System.Drawing.Size(85, 22);
            this.numStartupRebootTestCount.TabIndex = 2;
            this.numStartupRebootTestCount.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // tabStartupRebootDelay
            // 
            this.tabStartupRebootDelay.AutoSize = true;
            this.tabStartupRebootDelay.ColumnCount = 2;
            this.tabStartupRebootDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootDelay.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootDelay.Controls.Add(this.label2, 0, 0);
            this.tabStartupRebootDelay.Controls.Add(this.numStartupRebootDelay, 0, 0);
            this.tabStartupRebootDelay.Location = new System.Drawing.Point(357, 77);
            this.tabStartupRebootDelay.Name = "tabStartupRebootDelay";
            this.tabStartupRebootDelay.RowCount = 1;
            this.tabStartupRebootDelay.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabStartupRebootDelay.Size = new System.Drawing.Size(165, 28);
            this.tabStartupRebootDelay.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(94, 5);
            this.label2.Margin = new System.Windows.Forms.Padding(3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 17);
            this.label2.TabIndex = 113;
            this.label2.Text = "seconds";
            // 
            // numStartupRebootDelay
            // 
            this.numStartupRebootDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartupRebootDelay.Location = new System.Drawing.Point(3, 3);
            this.numStartupRebootDelay.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numStartupRebootDelay.Name = "numStartupRebootDelay";
            this.numStartupRebootDelay.Size = new System.Drawing.Size(85, 22);
            this.numStartupRebootDelay.TabIndex = 0;
            this.numStartupRebootDelay.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // cmbRebootOnStartup
            // 
            this.cmbRebootOnStartup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRebootOnStartup.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbRebootOnStartup.FormattingEnabled = true;
            this.cmbRebootOnStartup.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbRebootOnStartup.Location = new System.Drawing.Point(357, 13);
            this.cmbRebootOnStartup.Name = "cmbRebootOnStartup";
            this.cmbRebootOnStartup.Size = new System.Drawing.Size(60, 24);
            this.cmbRebootOnStartup.TabIndex = 0;
            this.cmbRebootOnStartup.SelectedValueChanged += new System.EventHandler(this.cmbRebootOnStartup_SelectedValueChanged);
            this.cmbRebootOnStartup.TextChanged += new System.EventHandler(this._TextChanged);
            // 
            // cmbRebootOnSchedule
            // 
            this.cmbRebootOnSchedule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRebootOnSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbRebootOnSchedule.FormattingEnabled = true;
            this.cmbRebootOnSchedule.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbRebootOnSchedule.Location = new System.Drawing.Point(357, 253);
            this.cmbRebootOnSchedule.Name = "cmbRebootOnSchedule";
            this.cmbRebootOnSchedule.Size = new System.Drawing.Size(60, 24);
            this.cmbRebootOnSchedule.TabIndex = 4;
            this.cmbRebootOnSchedule.SelectedValueChanged += new System.EventHandler(this.cmbRebootOnSchedule_SelectedValueChanged);
            this.cmbRebootOnSchedule.TextChanged += new System.EventHandler(this._TextChanged);
            // 
            // lblScheduledRebootDelay
            // 
            this.lblScheduledRebootDelay.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblScheduledRebootDelay.AutoSize = true;
            this.lblScheduledRebootDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootDelay.Location = new System.Drawing.Point(3, 358);
            this.lblScheduledRebootDelay.Margin = new System.Windows.Forms.Padding(3);
            this.lblScheduledRebootDelay.Name = "lblScheduledRebootDelay";
            this.lblScheduledRebootDelay.Size = new System.Drawing.Size(348, 17);
            this.lblScheduledRebootDelay.TabIndex = 107;
            this.lblScheduledRebootDelay.Text = "Minimum Delay Before Reconnect After Reboot";
            // 
            // lblScheduledRebootPeriod
            // 
            this.lblScheduledRebootPeriod.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblScheduledRebootPeriod.AutoSize = true;
            this.lblScheduledRebootPeriod.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootPeriod.Location = new System.Drawing.Point(93, 324);
            this.lblScheduledRebootPeriod.Margin = new System.Windows.Forms.Padding(3);
            this.lblScheduledRebootPeriod.Name = "lblScheduledRebootPeriod";
            this.lblScheduledRebootPeriod.Size = new System.Drawing.Size(258, 17);
            this.lblScheduledRebootPeriod.TabIndex = 106;
            this.lblScheduledRebootPeriod.Text = "Suppress Reboot if Last Rebooted";
            // 
            // lblScheduledRebootTime
            // 
            this.lblScheduledRebootTime.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblScheduledRebootTime.AutoSize = true;
            this.lblScheduledRebootTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScheduledRebootTime.Location = new System.Drawing.Point(232, 289);
            this.lblScheduledRebootTime.Margin = new System.Windows.Forms.Padding(3);
            this.lblScheduledRebootTime.Name = "lblScheduledRebootTime";
            this.lblScheduledRebootTime.Size = new System.Drawing.Size(119, 17);
            this.lblScheduledRebootTime.TabIndex = 105;
            this.lblScheduledRebootTime.Text = "Time of Reboot";
            // 
            // lblRebootOnScheduled
            // 
            this.lblRebootOnScheduled.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblRebootOnScheduled.AutoSize = true;
            this.lblRebootOnScheduled.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRebootOnScheduled.Location = new System.Drawing.Point(147, 256);
            this.lblRebootOnScheduled.Margin = new System.Windows.Forms.Padding(3);
            this.lblRebootOnScheduled.Name = "lblRebootOnScheduled";
            this.lblRebootOnScheduled.Size = new System.Drawing.Size(204, 17);
            this.lblRebootOnScheduled.TabIndex = 104;
            this.lblRebootOnScheduled.Text = "Reboot Pinpad Periodically";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.AutoSize = true;
            this.btnCancel.Location = new System.Drawing.Point(700, 764);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new System.Windows.Forms.Padding(5);
            this.btnCancel.Size = new System.Drawing.Size(75, 33);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cmbStartupRebootTest
            // 
            this.cmbStartupRebootTest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStartupRebootTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbStartupRebootTest.FormattingEnabled = true;
            this.cmbStartupRebootTest.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbStartupRebootTest.Location = new System.Drawing.Point(357, 111);
            this.cmbStartupRebootTest.Name = "cmbStartupRebootTest";
            this.cmbStartupRebootTest.Size = new System.Drawing.Size(60, 24);
            this.cmbStartupRebootTest.TabIndex = 1;
            this.cmbStartupRebootTest.SelectedValueChanged += new System.EventHandler(this.cmbStartupRebootTest_SelectedValueChanged);
            this.cmbStartupRebootTest.TextChanged += new System.EventHandler(this._TextChanged);
            // 
            // lblStartupRebootTestDelay
            // 
            this.lblStartupRebootTestDelay.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblStartupRebootTestDelay.AutoSize = true;
            this.lblStartupRebootTestDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupRebootTestDelay.Location = new System.Drawing.Point(191, 174);
            this.lblStartupRebootTestDelay.Margin = new System.Windows.Forms.Padding(3);
            this.lblStartupRebootTestDelay.Name = "lblStartupRebootTestDelay";
            this.lblStartupRebootTestDelay.Size = new System.Drawing.Size(160, 17);
            this.lblStartupRebootTestDelay.TabIndex = 78;
            this.lblStartupRebootTestDelay.Text = "Delay Between Tests";
            // 
            // lblStartupRebootTest
            // 
            this.lblStartupRebootTest.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblStartupRebootTest.AutoSize = true;
            this.lblStartupRebootTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupRebootTest.Location = new System.Drawing.Point(82, 114);
            this.lblStartupRebootTest.Margin = new System.Windows.Forms.Padding(3);
            this.lblStartupRebootTest.Name = "lblStartupRebootTest";
            this.lblStartupRebootTest.Size = new System.Drawing.Size(269, 17);
            this.lblStartupRebootTest.TabIndex = 77;
            this.lblStartupRebootTest.Text = "Test Connection After Reboot Delay";
            // 
            // lblRebootOnStartup
            // 
            this.lblRebootOnStartup.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblRebootOnStartup.AutoSize = true;
            this.lblRebootOnStartup.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRebootOnStartup.Location = new System.Drawing.Point(87, 16);
            this.lblRebootOnStartup.Margin = new System.Windows.Forms.Padding(3);
            this.lblRebootOnStartup.Name = "lblRebootOnStartup";
            this.lblRebootOnStartup.Size = new System.Drawing.Size(264, 17);
            this.lblRebootOnStartup.TabIndex = 72;
            this.lblRebootOnStartup.Text = "Reboot Pinpad on Software Startup";
            // 
            // lblStartupRebootDelay
            // 
            this.lblStartupRebootDelay.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblStartupRebootDelay.AutoSize = true;
            this.lblStartupRebootDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupRebootDelay.Location = new System.Drawing.Point(3, 82);
            this.lblStartupRebootDelay.Margin = new System.Windows.Forms.Padding(3);
            this.lblStartupRebootDelay.Name = "lblStartupRebootDelay";
            this.lblStartupRebootDelay.Size = new System.Drawing.Size(348, 17);
            this.lblStartupRebootDelay.TabIndex = 61;
            this.lblStartupRebootDelay.Text = "Minimum Delay Before Reconnect After Reboot";
            // 
            // lblStartupRebootPeriod
            // 
            this.lblStartupRebootPeriod.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblStartupRebootPeriod.AutoSize = true;
            this.lblStartupRebootPeriod.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupRebootPeriod.Location = new System.Drawing.Point(93, 48);
            this.lblStartupRebootPeriod.Margin = new System.Windows.Forms.Padding(3);
            this.lblStartupRebootPeriod.Name = "lblStartupRebootPeriod";
            this.lblStartupRebootPeriod.Size = new System.Drawing.Size(258, 17);
            this.lblStartupRebootPeriod.TabIndex = 48;
            this.lblStartupRebootPeriod.Text = "Suppress Reboot if Last Rebooted";
            // 
            // lblStartupRebootTestCount
            // 
            this.lblStartupRebootTestCount.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblStartupRebootTestCount.AutoSize = true;
            this.lblStartupRebootTestCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupRebootTestCount.Location = new System.Drawing.Point(264, 143);
            this.lblStartupRebootTestCount.Margin = new System.Windows.Forms.Padding(3);
            this.lblStartupRebootTestCount.Name = "lblStartupRebootTestCount";
            this.lblStartupRebootTestCount.Size = new System.Drawing.Size(87, 17);
            this.lblStartupRebootTestCount.TabIndex = 84;
            this.lblStartupRebootTestCount.Text = "Test Count";
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new System.Drawing.Point(3, 764);
            this.btnSave.Name = "btnSave";
            this.btnSave.Padding = new System.Windows.Forms.Padding(5);
            this.btnSave.Size = new System.Drawing.Size(75, 33);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabStartupRebootPeriod
            // 
            this.tabStartupRebootPeriod.AutoSize = true;
            this.tabStartupRebootPeriod.ColumnCount = 3;
            this.tabStartupRebootPeriod.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootPeriod.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootPeriod.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabStartupRebootPeriod.Controls.Add(this.numStartupRebootPeriodMinute, 1, 0);
            this.tabStartupRebootPeriod.Controls.Add(this.label1, 2, 0);
            this.tabStartupRebootPeriod.Controls.Add(this.numStartupRebootPeriod, 0, 0);
            this.tabStartupRebootPeriod.Location = new System.Drawing.Point(357, 43);
            this.tabStartupRebootPeriod.Name = "tabStartupRebootPeriod";
            this.tabStartupRebootPeriod.RowCount = 1;
            this.tabStartupRebootPeriod.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabStartupRebootPeriod.Size = new System.Drawing.Size(238, 28);
            this.tabStartupRebootPeriod.TabIndex = 1;
            // 
            // numStartupRebootPeriodMinute
            // 
            this.numStartupRebootPeriodMinute.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartupRebootPeriodMinute.Location = new System.Drawing.Point(48, 3);
            this.numStartupRebootPeriodMinute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numStartupRebootPeriodMinute.Name = "numStartupRebootPeriodMinute";
            this.numStartupRebootPeriodMinute.Size = new System.Drawing.Size(39, 22);
            this.numStartupRebootPeriodMinute.TabIndex = 1;
            this.numStartupRebootPeriodMinute.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(93, 5);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(142, 17);
            this.label1.TabIndex = 113;
            this.label1.Text = "hours/minutes ago";
            // 
            // numStartupRebootPeriod
            // 
            this.numStartupRebootPeriod.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numStartupRebootPeriod.Location = new System.Drawing.Point(3, 3);
            this.numStartupRebootPeriod.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numStartupRebootPeriod.Name = "numStartupRebootPeriod";
            this.numStartupRebootPeriod.Size = new System.Drawing.Size(39, 22);
            this.numStartupRebootPeriod.TabIndex = 0;
            this.numStartupRebootPeriod.ValueChanged += new System.EventHandler(this._TextChanged);
            // 
            // lblLastRebootPrompt
            // 
            this.lblLastRebootPrompt.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblLastRebootPrompt.AutoSize = true;
            this.lblLastRebootPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastRebootPrompt.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblLastRebootPrompt.Location = new System.Drawing.Point(206, 488);
            this.lblLastRebootPrompt.Name = "lblLastRebootPrompt";
            this.lblLastRebootPrompt.Size = new System.Drawing.Size(145, 16);
            this.lblLastRebootPrompt.TabIndex = 125;
            this.lblLastRebootPrompt.Text = "Last Pinpad Reboot";
            // 
            // lblLastRebootValue
            // 
            this.lblLastRebootValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLastRebootValue.AutoSize = true;
            this.lblLastRebootValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastRebootValue.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblLastRebootValue.Location = new System.Drawing.Point(357, 488);
            this.lblLastRebootValue.Name = "lblLastRebootValue";
            this.lblLastRebootValue.Size = new System.Drawing.Size(64, 16);
            this.lblLastRebootValue.TabIndex = 126;
            this.lblLastRebootValue.Text = "00:00:00";
            // 
            // frmSetupPinpadReboot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(778, 800);
            this.Controls.Add(this.tabControls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSetupPinpadReboot";
            this.Text = "frmSetupPinpadReboot";
            this.Resize += new System.EventHandler(this.frmSetupPinpadReboot_Resize);
            this.tabControls.ResumeLayout(false);
            this.tabControls.PerformLayout();
            this.tabScheduledRebootTestDelay.ResumeLayout(false);
            this.tabScheduledRebootTestDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootTestDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootTestCount)).EndInit();
            this.tabScheduledRebootDelay.ResumeLayout(false);
            this.tabScheduledRebootDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootDelay)).EndInit();
            this.tabScheduledRebootPeriod.ResumeLayout(false);
            this.tabScheduledRebootPeriod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootPeriodMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootPeriod)).EndInit();
            this.tabScheduledRebootTime.ResumeLayout(false);
            this.tabScheduledRebootTime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScheduledRebootHour)).EndInit();
            this.tabStartupRebootTestDelay.ResumeLayout(false);
            this.tabStartupRebootTestDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootTestDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootTestCount)).EndInit();
            this.tabStartupRebootDelay.ResumeLayout(false);
            this.tabStartupRebootDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootDelay)).EndInit();
            this.tabStartupRebootPeriod.ResumeLayout(false);
            this.tabStartupRebootPeriod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootPeriodMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupRebootPeriod)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tabControls;
        private System.Windows.Forms.ComboBox cmbRebootOnSchedule;
        private System.Windows.Forms.Label lblScheduledRebootDelay;
        private System.Windows.Forms.Label lblScheduledRebootPeriod;
        private System.Windows.Forms.Label lblScheduledRebootTime;
        private System.Windows.Forms.Label lblRebootOnScheduled;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cmbStartupRebootTest;
        private System.Windows.Forms.Label lblStartupRebootTestDelay;
        private System.Windows.Forms.Label lblStartupRebootTest;
        private System.Windows.Forms.Label lblRebootOnStartup;
        private System.Windows.Forms.Label lblStartupRebootDelay;
        private System.Windows.Forms.Label lblStartupRebootPeriod;
        private System.Windows.Forms.Label lblStartupRebootTestCount;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.ComboBox cmbRebootOnStartup;
        private System.Windows.Forms.TableLayoutPanel tabStartupRebootPeriod;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numStartupRebootPeriod;
        private System.Windows.Forms.TableLayoutPanel tabStartupRebootDelay;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numStartupRebootDelay;
        private System.Windows.Forms.ComboBox cmbStartupRebootFileProcessingRule;
        private System.Windows.Forms.Label lblStartupRebootFileProcessingRule;
        private System.Windows.Forms.TableLayoutPanel tabScheduledRebootTestDelay;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown numScheduledRebootTestDelay;
        private System.Windows.Forms.NumericUpDown numScheduledRebootTestCount;
        private System.Windows.Forms.ComboBox cmbScheduledRebootTest;
        private System.Windows.Forms.TableLayoutPanel tabScheduledRebootDelay;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown numScheduledRebootDelay;
        private System.Windows.Forms.TableLayoutPanel tabScheduledRebootPeriod;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown numScheduledRebootPeriod;
        private System.Windows.Forms.TableLayoutPanel tabScheduledRebootTime;
        private System.Windows.Forms.Label lblScheduledRebootTimeColon;
        private System.Windows.Forms.ComboBox cmbScheduledRebootAMPM;
        private System.Windows.Forms.Label lblScheduledRebootTestDelay;
        private System.Windows.Forms.Label lblScheduledRebootTestCount;
        private System.Windows.Forms.Label lblScheduledRebootTest;
        private System.Windows.Forms.TableLayoutPanel tabStartupRebootTestDelay;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numStartupRebootTestDelay;
        private System.Windows.Forms.NumericUpDown numStartupRebootTestCount;
        private System.Windows.Forms.NumericUpDown numScheduledRebootMinute;
        private System.Windows.Forms.NumericUpDown numScheduledRebootHour;
        private System.Windows.Forms.Label lblLastRebootPrompt;
        private System.Windows.Forms.Label lblLastRebootValue;
        private System.Windows.Forms.NumericUpDown numScheduledRebootPeriodMinute;
        private System.Windows.Forms.NumericUpDown numStartupRebootPeriodMinute;
    }
}
