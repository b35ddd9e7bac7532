namespace PribeNex {
  partial class frmRecentTrx {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
      this.bwSearch = new System.ComponentModel.BackgroundWorker();
      this.pnlWorkspace = new System.Windows.Forms.Panel();
      this.pnlRecentTrx = new System.Windows.Forms.Panel();
      this.dgvSearchResults = new System.Windows.Forms.DataGridView();
      this.transactiondateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.gateidDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.approvedDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.transtypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.amountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cardtypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cardnumberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.accountnumberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clienttransrefDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.processorDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.proc_responseDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.avsreplyDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cvv2replyDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.firstnameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lastnameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Company = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.addressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cityDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.stateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.zipDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.emailDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.phoneDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.poDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.salestax = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Surcharge = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ConvenienceFee = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clerknameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.tipDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.siteidDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Comment = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.pnlDivider = new System.Windows.Forms.Panel();
      this.tabSearch = new System.Windows.Forms.TableLayoutPanel();
      this.cmbResult = new System.Windows.Forms.ComboBox();
      this.cmbPaymentType = new System.Windows.Forms.ComboBox();
      this.lblResult = new System.Windows.Forms.Label();
      this.lblPaymentTypes = new System.Windows.Forms.Label();
      this.lblTransTypes = new System.Windows.Forms.Label();
      this.buExportToCsv = new System.Windows.Forms.Button();
      this.lblLastFour = new System.Windows.Forms.Label();
      this.txtLastFourDigits = new System.Windows.Forms.TextBox();
      this.btnSearch = new System.Windows.Forms.Button();
      this.txtAmount = new System.Windows.Forms.TextBox();
      this.lblAmountSearch = new System.Windows.Forms.Label();
      this.txtInvoice = new System.Windows.Forms.TextBox();
      this.lblInvoice = new System.Windows.Forms.Label();
      this.lblStartDate = new System.Windows.Forms.Label();
      this.lblEndDate = new System.Windows.Forms.Label();
      this.dtEndDate = new System.Windows.Forms.DateTimePicker();
      this.dtStartDate = new System.Windows.Forms.DateTimePicker();
      this.txtLastName = new System.Windows.Forms.TextBox();
      this.lblLastName = new System.Windows.Forms.Label();
      this.lblFirstName = new System.Windows.Forms.Label();
      this.txtFirstName = new System.Windows.Forms.TextBox();
      this.lblTicket = new System.Windows.Forms.Label();
      this.txtTicket = new System.Windows.Forms.TextBox();
      this.lblFiller02 = new System.Windows.Forms.Label();
      this.lblProgress = new System.Windows.Forms.Label();
      this.cbkAll = new System.Windows.Forms.CheckBox();
      this.cmbTransType = new System.Windows.Forms.ComboBox();
      this.cbkHideVoids = new System.Windows.Forms.CheckBox();
      this.pnlTitle = new System.Windows.Forms.Panel();
      this.lblTitle = new System.Windows.Forms.Label();
      this.pnlControls = new System.Windows.Forms.Panel();
      this.tblControls = new System.Windows.Forms.TableLayoutPanel();
      this.lblCredits = new System.Windows.Forms.Label();
      this.lblForces = new System.Windows.Forms.Label();
      this.lblTips = new System.Windows.Forms.Label();
      this.lblVoids = new System.Windows.Forms.Label();
      this.lblSales = new System.Windows.Forms.Label();
      this.pnlControlsLeft = new System.Windows.Forms.Panel();
      this.lblFontLarger = new System.Windows.Forms.Label();
      this.lblFontSmaller = new System.Windows.Forms.Label();
      this.picThumb = new System.Windows.Forms.PictureBox();
      this.pnlWorkspace.SuspendLayout();
      this.pnlRecentTrx.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvSearchResults)).BeginInit();
      this.tabSearch.SuspendLayout();
      this.pnlTitle.SuspendLayout();
      this.pnlControls.SuspendLayout();
      this.tblControls.SuspendLayout();
      this.pnlControlsLeft.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
      this.SuspendLayout();
      // 
      // bwSearch
      // 
      this.bwSearch.WorkerReportsProgress = true;
      this.bwSearch.WorkerSupportsCancellation = true;
      this.bwSearch.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwSearch_DoWork);
      this.bwSearch.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwSearch_ProgressChanged);
      this.bwSearch.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwSearch_RunWorkerCompleted);
      // 
      // pnlWorkspace
      // 
      this.pnlWorkspace.Controls.Add(this.pnlRecentTrx);
      this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlWorkspace.Location = new System.Drawing.Point(0, 0);
      this.pnlWorkspace.Name = "pnlWorkspace";
      this.pnlWorkspace.Size = new System.Drawing.Size(997, 513);
      this.pnlWorkspace.TabIndex = 31;
      // 
      // pnlRecentTrx
      // 
      this.pnlRecentTrx.Controls.Add(this.dgvSearchResults);
      this.pnlRecentTrx.Controls.Add(this.pnlDivider);
      this.pnlRecentTrx.Controls.Add(this.tabSearch);
      this.pnlRecentTrx.Controls.Add(this.pnlTitle);
      this.pnlRecentTrx.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlRecentTrx.Location = new System.Drawing.Point(0, 0);
      this.pnlRecentTrx.Name = "pnlRecentTrx";
      this.pnlRecentTrx.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
      this.pnlRecentTrx.Size = new System.Drawing.Size(997, 513);
      this.pnlRecentTrx.TabIndex = 2;
      this.pnlRecentTrx.Visible = false;
      // 
      // dgvSearchResults
      // 
      this.dgvSearchResults.AllowUserToAddRows = false;
      this.dgvSearchResults.AllowUserToDeleteRows = false;
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
      this.dgvSearchResults.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
      this.dgvSearchResults.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
      this.dgvSearchResults.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.dgvSearchResults.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgvSearchResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dgvSearchResults.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
      this.dgvSearchResults.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
      this.dgvSearchResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvSearchResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.transactiondateDataGridViewTextBoxColumn,
            this.gateidDataGridViewTextBoxColumn,
            this.approvedDataGridViewTextBoxColumn,
            this.transtypeDataGridViewTextBoxColumn,
            this.amountDataGridViewTextBoxColumn,
            this.cardtypeDataGridViewTextBoxColumn,
            this.cardnumberDataGridViewTextBoxColumn,
            this.accountnumberDataGridViewTextBoxColumn,
            this.clienttransrefDataGridViewTextBoxColumn,
            this.processorDataGridViewTextBoxColumn,
            this.proc_responseDataGridViewTextBoxColumn,
            this.avsreplyDataGridViewTextBoxColumn,
            this.cvv2replyDataGridViewTextBoxColumn,
            this.firstnameDataGridViewTextBoxColumn,
            this.lastnameDataGridViewTextBoxColumn,
            this.Company,
            this.addressDataGridViewTextBoxColumn,
            this.cityDataGridViewTextBoxColumn,
            this.stateDataGridViewTextBoxColumn,
            this.zipDataGridViewTextBoxColumn,
            this.emailDataGridViewTextBoxColumn,
            this.phoneDataGridViewTextBoxColumn,
            this.poDataGridViewTextBoxColumn,
            this.salestax,
            this.Surcharge,
            this.ConvenienceFee,
            this.clerknameDataGridViewTextBoxColumn,
            this.tipDataGridViewTextBoxColumn,
            this.siteidDataGridViewTextBoxColumn,
            this.Comment});
      this.dgvSearchResults.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgvSearchResults.Location = new System.Drawing.Point(3, 201);
      this.dgvSearchResults.MultiSelect = false;
      this.dgvSearchResults.Name = "dgvSearchResults";
      this.dgvSearchResults.ReadOnly = true;
      this.dgvSearchResults.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
      this.dgvSearchResults.RowHeadersVisible = false;
      this.dgvSearchResults.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.dgvSearchResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvSearchResults.Size = new System.Drawing.Size(991, 312);
      this.dgvSearchResults.TabIndex = 0;
      this.dgvSearchResults.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvSearchResults_CellFormatting);
      this.dgvSearchResults.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvSearchResults_CellMouseDoubleClick);
      // 
      // transactiondateDataGridViewTextBoxColumn
      // 
      this.transactiondateDataGridViewTextBoxColumn.DataPropertyName = "transDateTime";
      dataGridViewCellStyle2.Format = "MM/dd/yyyy hh:mm tt";
      dataGridViewCellStyle2.NullValue = null;
      this.transactiondateDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle2;
      this.transactiondateDataGridViewTextBoxColumn.HeaderText = "Date/Time";
      this.transactiondateDataGridViewTextBoxColumn.Name = "transactiondateDataGridViewTextBoxColumn";
      this.transactiondateDataGridViewTextBoxColumn.ReadOnly = true;
      this.transactiondateDataGridViewTextBoxColumn.Width = 83;
      // 
      // gateidDataGridViewTextBoxColumn
      // 
      this.gateidDataGridViewTextBoxColumn.DataPropertyName = "gateid";
      this.gateidDataGridViewTextBoxColumn.HeaderText = "Ticket#";
      this.gateidDataGridViewTextBoxColumn.Name = "gateidDataGridViewTextBoxColumn";
      this.gateidDataGridViewTextBoxColumn.ReadOnly = true;
      this.gateidDataGridViewTextBoxColumn.Width = 69;
      // 
      // approvedDataGridViewTextBoxColumn
      // 
      this.approvedDataGridViewTextBoxColumn.DataPropertyName = "approved";
      this.approvedDataGridViewTextBoxColumn.HeaderText = "Approved";
      this.approvedDataGridViewTextBoxColumn.Name = "approvedDataGridViewTextBoxColumn";
      this.approvedDataGridViewTextBoxColumn.ReadOnly = true;
      this.approvedDataGridViewTextBoxColumn.Width = 78;
      // 
      // transtypeDataGridViewTextBoxColumn
      // 
      this.transtypeDataGridViewTextBoxColumn.DataPropertyName = "transtype";
      this.transtypeDataGridViewTextBoxColumn.HeaderText = "Trans Type";
      this.transtypeDataGridViewTextBoxColumn.Name = "transtypeDataGridViewTextBoxColumn";
      this.transtypeDataGridViewTextBoxColumn.ReadOnly = true;
      this.transtypeDataGridViewTextBoxColumn.Width = 79;
      // 
      // amountDataGridViewTextBoxColumn
      // 
      this.amountDataGridViewTextBoxColumn.DataPropertyName = "amountValue";
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle3.Format = "C2";
      dataGridViewCellStyle3.NullValue = "0.00";
      this.amountDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
      this.amountDataGridViewTextBoxColumn.HeaderText = "Amount";
      this.amountDataGridViewTextBoxColumn.Name = "amountDataGridViewTextBoxColumn";
      this.amountDataGridViewTextBoxColumn.ReadOnly = true;
      this.amountDataGridViewTextBoxColumn.Width = 68;
      // 
      // cardtypeDataGridViewTextBoxColumn
      // 
      this.cardtypeDataGridViewTextBoxColumn.DataPropertyName = "cardtype";
      this.cardtypeDataGridViewTextBoxColumn.HeaderText = "Card Type";
      this.cardtypeDataGridViewTextBoxColumn.Name = "cardtypeDataGridViewTextBoxColumn";
      this.cardtypeDataGridViewTextBoxColumn.ReadOnly = true;
      this.cardtypeDataGridViewTextBoxColumn.Width = 75;
      // 
      // cardnumberDataGridViewTextBoxColumn
      // 
      this.cardnumberDataGridViewTextBoxColumn.DataPropertyName = "cardnumber";
      this.cardnumberDataGridViewTextBoxColumn.HeaderText = "Card#";
      this.cardnumberDataGridViewTextBoxColumn.Name = "cardnumberDataGridViewTextBoxColumn";
      this.cardnumberDataGridViewTextBoxColumn.ReadOnly = true;
      this.cardnumberDataGridViewTextBoxColumn.Width = 61;
      // 
      // accountnumberDataGridViewTextBoxColumn
      // 
      this.accountnumberDataGridViewTextBoxColumn.DataPropertyName = "accountnumber";
      this.accountnumberDataGridViewTextBoxColumn.HeaderText = "Account#";
      this.accountnumberDataGridViewTextBoxColumn.Name = "accountnumberDataGridViewTextBoxColumn";
      this.accountnumberDataGridViewTextBoxColumn.ReadOnly = true;
      this.accountnumberDataGridViewTextBoxColumn.Width = 79;
      // 
      // clienttransrefDataGridViewTextBoxColumn
      // 
      this.clienttransrefDataGridViewTextBoxColumn.DataPropertyName = "clienttransref";
      this.clienttransrefDataGridViewTextBoxColumn.HeaderText = "Invoice#";
      this.clienttransrefDataGridViewTextBoxColumn.Name = "clienttransrefDataGridViewTextBoxColumn";
      this.clienttransrefDataGridViewTextBoxColumn.ReadOnly = true;
      this.clienttransrefDataGridViewTextBoxColumn.Width = 74;
      // 
      // processorDataGridViewTextBoxColumn
      // 
      this.processorDataGridViewTextBoxColumn.DataPropertyName = "processor";
      this.processorDataGridViewTextBoxColumn.HeaderText = "Processor";
      this.processorDataGridViewTextBoxColumn.Name = "processorDataGridViewTextBoxColumn";
      this.processorDataGridViewTextBoxColumn.ReadOnly = true;
      this.processorDataGridViewTextBoxColumn.Width = 79;
      // 
      // proc_responseDataGridViewTextBoxColumn
      // 
      this.proc_responseDataGridViewTextBoxColumn.DataPropertyName = "proc_response";
      this.proc_responseDataGridViewTextBoxColumn.HeaderText = "Proc Response";
      this.proc_responseDataGridViewTextBoxColumn.Name = "proc_responseDataGridViewTextBoxColumn";
      this.proc_responseDataGridViewTextBoxColumn.ReadOnly = true;
      this.proc_responseDataGridViewTextBoxColumn.Width = 96;
      // 
      // avsreplyDataGridViewTextBoxColumn
      // 
      this.avsreplyDataGridViewTextBoxColumn.DataPropertyName = "avsreply";
      this.avsreplyDataGridViewTextBoxColumn.HeaderText = "AVS Reply";
      this.avsreplyDataGridViewTextBoxColumn.Name = "avsreplyDataGridViewTextBoxColumn";
      this.avsreplyDataGridViewTextBoxColumn.ReadOnly = true;
      this.avsreplyDataGridViewTextBoxColumn.Width = 77;
      // 
      // cvv2replyDataGridViewTextBoxColumn
      // 
      this.cvv2replyDataGridViewTextBoxColumn.DataPropertyName = "cvv2reply";
      this.cvv2replyDataGridViewTextBoxColumn.HeaderText = "CVV2 Reply";
      this.cvv2replyDataGridViewTextBoxColumn.Name = "cvv2replyDataGridViewTextBoxColumn";
      this.cvv2replyDataGridViewTextBoxColumn.ReadOnly = true;
      this.cvv2replyDataGridViewTextBoxColumn.Width = 82;
      // 
      // firstnameDataGridViewTextBoxColumn
      // 
      this.firstnameDataGridViewTextBoxColumn.DataPropertyName = "firstname";
      this.firstnameDataGridViewTextBoxColumn.HeaderText = "First";
      this.firstnameDataGridViewTextBoxColumn.Name = "firstnameDataGridViewTextBoxColumn";
      this.firstnameDataGridViewTextBoxColumn.ReadOnly = true;
      this.firstnameDataGridViewTextBoxColumn.Width = 51;
      // 
      // lastnameDataGridViewTextBoxColumn
      // 
      this.lastnameDataGridViewTextBoxColumn.DataPropertyName = "lastname";
      this.lastnameDataGridViewTextBoxColumn.HeaderText = "Last";
      this.lastnameDataGridViewTextBoxColumn.Name = "lastnameDataGridViewTextBoxColumn";
      this.lastnameDataGridViewTextBoxColumn.ReadOnly = true;
      this.lastnameDataGridViewTextBoxColumn.Width = 52;
      // 
      // Company
      // 
      this.Company.DataPropertyName = "company";
      this.Company.HeaderText = "Company";
      this.Company.Name = "Company";
      this.Company.ReadOnly = true;
      this.Company.Width = 76;
      // 
      // addressDataGridViewTextBoxColumn
      // 
      this.addressDataGridViewTextBoxColumn.DataPropertyName = "address";
      this.addressDataGridViewTextBoxColumn.HeaderText = "Address";
      this.addressDataGridViewTextBoxColumn.Name = "addressDataGridViewTextBoxColumn";
      this.addressDataGridViewTextBoxColumn.ReadOnly = true;
      this.addressDataGridViewTextBoxColumn.Width = 70;
      // 
      // cityDataGridViewTextBoxColumn
      // 
      this.cityDataGridViewTextBoxColumn.DataPropertyName = "city";
      this.cityDataGridViewTextBoxColumn.HeaderText = "City";
      this.cityDataGridViewTextBoxColumn.Name = "cityDataGridViewTextBoxColumn";
      this.cityDataGridViewTextBoxColumn.ReadOnly = true;
      this.cityDataGridViewTextBoxColumn.Width = 49;
      // 
      // stateDataGridViewTextBoxColumn
      // 
      this.stateDataGridViewTextBoxColumn.DataPropertyName = "state";
      this.stateDataGridViewTextBoxColumn.HeaderText = "State";
      this.stateDataGridViewTextBoxColumn.Name = "stateDataGridViewTextBoxColumn";
      this.stateDataGridViewTextBoxColumn.ReadOnly = true;
      this.stateDataGridViewTextBoxColumn.Width = 57;
      // 
      // zipDataGridViewTextBoxColumn
      // 
      this.zipDataGridViewTextBoxColumn.DataPropertyName = "zip";
      this.zipDataGridViewTextBoxColumn.HeaderText = "Zip";
      this.zipDataGridViewTextBoxColumn.Name = "zipDataGridViewTextBoxColumn";
      this.zipDataGridViewTextBoxColumn.ReadOnly = true;
      this.zipDataGridViewTextBoxColumn.Width = 47;
      // 
      // emailDataGridViewTextBoxColumn
      // 
      this.emailDataGridViewTextBoxColumn.DataPropertyName = "email";
      this.emailDataGridViewTextBoxColumn.HeaderText = "Email";
      this.emailDataGridViewTextBoxColumn.Name = "emailDataGridViewTextBoxColumn";
      this.emailDataGridViewTextBoxColumn.ReadOnly = true;
      this.emailDataGridViewTextBoxColumn.Width = 57;
      // 
      // phoneDataGridViewTextBoxColumn
      // 
      this.phoneDataGridViewTextBoxColumn.DataPropertyName = "phone";
      this.phoneDataGridViewTextBoxColumn.HeaderText = "Phone";
      this.phoneDataGridViewTextBoxColumn.Name = "phoneDataGridViewTextBoxColumn";
      this.phoneDataGridViewTextBoxColumn.ReadOnly = true;
      this.phoneDataGridViewTextBoxColumn.Width = 63;
      // 
      // poDataGridViewTextBoxColumn
      // 
      this.poDataGridViewTextBoxColumn.DataPropertyName = "po";
      this.poDataGridViewTextBoxColumn.HeaderText = "PO";
      this.poDataGridViewTextBoxColumn.Name = "poDataGridViewTextBoxColumn";
      this.poDataGridViewTextBoxColumn.ReadOnly = true;
      this.poDataGridViewTextBoxColumn.Width = 47;
      // 
      // salestax
      // 
      this.salestax.DataPropertyName = "salestax";
      dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle4.Format = "C2";
      dataGridViewCellStyle4.NullValue = "0.00";
      this.salestax.DefaultCellStyle = dataGridViewCellStyle4;
      this.salestax.HeaderText = "Sales Tax";
      this.salestax.Name = "salestax";
      this.salestax.ReadOnly = true;
      this.salestax.Width = 73;
      // 
      // Surcharge
      // 
      this.Surcharge.DataPropertyName = "surcharge";
      dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle5.Format = "C2";
      dataGridViewCellStyle5.NullValue = "0.00";
      this.Surcharge.DefaultCellStyle = dataGridViewCellStyle5;
      this.Surcharge.HeaderText = "Surcharge";
      this.Surcharge.Name = "Surcharge";
      this.Surcharge.ReadOnly = true;
      this.Surcharge.Width = 81;
      // 
      // ConvenienceFee
      // 
      this.ConvenienceFee.DataPropertyName = "conveniencefee";
      dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle6.Format = "C2";
      dataGridViewCellStyle6.NullValue = "0.00";
      this.ConvenienceFee.DefaultCellStyle = dataGridViewCellStyle6;
      this.ConvenienceFee.HeaderText = "Convenience Fee";
      this.ConvenienceFee.Name = "ConvenienceFee";
      this.ConvenienceFee.ReadOnly = true;
      this.ConvenienceFee.Width = 106;
      // 
      // clerknameDataGridViewTextBoxColumn
      // 
      this.clerknameDataGridViewTextBoxColumn.DataPropertyName = "clerkname";
      this.clerknameDataGridViewTextBoxColumn.HeaderText = "Clerk";
      this.clerknameDataGridViewTextBoxColumn.Name = "clerknameDataGridViewTextBoxColumn";
      this.clerknameDataGridViewTextBoxColumn.ReadOnly = true;
      this.clerknameDataGridViewTextBoxColumn.Width = 56;
      // 
      // tipDataGridViewTextBoxColumn
      // 
      this.tipDataGridViewTextBoxColumn.DataPropertyName = "tip";
      this.tipDataGridViewTextBoxColumn.HeaderText = "Tip";
      this.tipDataGridViewTextBoxColumn.Name = "tipDataGridViewTextBoxColumn";
      this.tipDataGridViewTextBoxColumn.ReadOnly = true;
      this.tipDataGridViewTextBoxColumn.Width = 47;
      // 
      // siteidDataGridViewTextBoxColumn
      // 
      this.siteidDataGridViewTextBoxColumn.DataPropertyName = "sitename";
      this.siteidDataGridViewTextBoxColumn.HeaderText = "Site";
      this.siteidDataGridViewTextBoxColumn.Name = "siteidDataGridViewTextBoxColumn";
      this.siteidDataGridViewTextBoxColumn.ReadOnly = true;
      this.siteidDataGridViewTextBoxColumn.Width = 50;
      // 
      // Comment
      // 
      this.Comment.DataPropertyName = "comment";
      this.Comment.HeaderText = "Comment";
      this.Comment.Name = "Comment";
      this.Comment.ReadOnly = true;
      this.Comment.Width = 76;
      // 
      // pnlDivider
      // 
      this.pnlDivider.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlDivider.Location = new System.Drawing.Point(3, 200);
      this.pnlDivider.Name = "pnlDivider";
      this.pnlDivider.Size = new System.Drawing.Size(991, 1);
      this.pnlDivider.TabIndex = 40;
      // 
      // tabSearch
      // 
      this.tabSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(241)))), ((int)(((byte)(252)))));
      this.tabSearch.ColumnCount = 9;
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tabSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tabSearch.Controls.Add(this.cmbResult, 7, 3);
      this.tabSearch.Controls.Add(this.cmbPaymentType, 7, 1);
      this.tabSearch.Controls.Add(this.lblResult, 5, 3);
      this.tabSearch.Controls.Add(this.lblPaymentTypes, 5, 1);
      this.tabSearch.Controls.Add(this.lblTransTypes, 5, 2);
      this.tabSearch.Controls.Add(this.buExportToCsv, 2, 7);
      this.tabSearch.Controls.Add(this.lblLastFour, 3, 4);
      this.tabSearch.Controls.Add(this.txtLastFourDigits, 4, 4);
      this.tabSearch.Controls.Add(this.btnSearch, 1, 7);
      this.tabSearch.Controls.Add(this.txtAmount, 2, 4);
      this.tabSearch.Controls.Add(this.lblAmountSearch, 1, 4);
      this.tabSearch.Controls.Add(this.txtInvoice, 4, 2);
      this.tabSearch.Controls.Add(this.lblInvoice, 3, 2);
      this.tabSearch.Controls.Add(this.lblStartDate, 1, 1);
      this.tabSearch.Controls.Add(this.lblEndDate, 3, 1);
      this.tabSearch.Controls.Add(this.dtEndDate, 4, 1);
      this.tabSearch.Controls.Add(this.dtStartDate, 2, 1);
      this.tabSearch.Controls.Add(this.txtLastName, 4, 3);
      this.tabSearch.Controls.Add(this.lblLastName, 3, 3);
      this.tabSearch.Controls.Add(this.lblFirstName, 1, 3);
      this.tabSearch.Controls.Add(this.txtFirstName, 2, 3);
      this.tabSearch.Controls.Add(this.lblTicket, 1, 2);
      this.tabSearch.Controls.Add(this.txtTicket, 2, 2);
      this.tabSearch.Controls.Add(this.lblFiller02, 0, 7);
      this.tabSearch.Controls.Add(this.lblProgress, 3, 7);
      this.tabSearch.Controls.Add(this.cbkAll, 4, 7);
      this.tabSearch.Controls.Add(this.cmbTransType, 7, 2);
      this.tabSearch.Controls.Add(this.cbkHideVoids, 7, 4);
      this.tabSearch.Dock = System.Windows.Forms.DockStyle.Top;
      this.tabSearch.Location = new System.Drawing.Point(3, 26);
      this.tabSearch.Name = "tabSearch";
      this.tabSearch.RowCount = 9;
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tabSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tabSearch.Size = new System.Drawing.Size(991, 174);
      this.tabSearch.TabIndex = 38;
      // 
      // cmbResult
      // 
      this.cmbResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbResult.FormattingEnabled = true;
      this.cmbResult.Location = new System.Drawing.Point(722, 67);
      this.cmbResult.Name = "cmbResult";
      this.cmbResult.Size = new System.Drawing.Size(121, 21);
      this.cmbResult.TabIndex = 71;
      this.cmbResult.SelectedIndexChanged += new System.EventHandler(this.cmbResult_SelectedIndexChanged);
      this.cmbResult.SelectedValueChanged += new System.EventHandler(this.cmbResult_SelectedIndexChanged);
      // 
      // cmbPaymentType
      // 
      this.cmbPaymentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbPaymentType.FormattingEnabled = true;
      this.cmbPaymentType.Location = new System.Drawing.Point(722, 13);
      this.cmbPaymentType.Name = "cmbPaymentType";
      this.cmbPaymentType.Size = new System.Drawing.Size(121, 21);
      this.cmbPaymentType.TabIndex = 70;
      this.cmbPaymentType.SelectedIndexChanged += new System.EventHandler(this.cmbPaymentType_SelectedIndexChanged);
      this.cmbPaymentType.SelectedValueChanged += new System.EventHandler(this.cmbPaymentType_SelectedIndexChanged);
      // 
      // lblResult
      // 
      this.lblResult.AutoSize = true;
      this.lblResult.Location = new System.Drawing.Point(637, 64);
      this.lblResult.Name = "lblResult";
      this.lblResult.Padding = new System.Windows.Forms.Padding(5);
      this.lblResult.Size = new System.Drawing.Size(47, 23);
      this.lblResult.TabIndex = 69;
      this.lblResult.Text = "Result";
      // 
      // lblPaymentTypes
      // 
      this.lblPaymentTypes.AutoSize = true;
      this.lblPaymentTypes.Location = new System.Drawing.Point(637, 10);
      this.lblPaymentTypes.Name = "lblPaymentTypes";
      this.lblPaymentTypes.Padding = new System.Windows.Forms.Padding(5);
      this.lblPaymentTypes.Size = new System.Drawing.Size(79, 23);
      this.lblPaymentTypes.TabIndex = 68;
      this.lblPaymentTypes.Text = "Payment Typ";
      // 
      // lblTransTypes
      // 
      this.lblTransTypes.AutoSize = true;
      this.lblTransTypes.Location = new System.Drawing.Point(637, 37);
      this.lblTransTypes.Name = "lblTransTypes";
      this.lblTransTypes.Padding = new System.Windows.Forms.Padding(5);
      this.lblTransTypes.Size = new System.Drawing.Size(71, 23);
      this.lblTransTypes.TabIndex = 66;
      this.lblTransTypes.Text = "Trans Type";
      // 
      // buExportToCsv
      // 
      this.buExportToCsv.Location = new System.Drawing.Point(229, 120);
      this.buExportToCsv.Name = "buExportToCsv";
      this.buExportToCsv.Size = new System.Drawing.Size(75, 23);
      this.buExportToCsv.TabIndex = 14;
      this.buExportToCsv.Text = "Export";
      this.buExportToCsv.UseVisualStyleBackColor = true;
      this.buExportToCsv.Visible = false;
      this.buExportToCsv.Click += new System.EventHandler(this.buExportToCsv_Click);
      // 
      // lblLastFour
      // 
      this.lblLastFour.AutoSize = true;
      this.lblLastFour.Location = new System.Drawing.Point(382, 91);
      this.lblLastFour.Name = "lblLastFour";
      this.lblLastFour.Padding = new System.Windows.Forms.Padding(5);
      this.lblLastFour.Size = new System.Drawing.Size(90, 23);
      this.lblLastFour.TabIndex = 60;
      this.lblLastFour.Text = "Last Four Digits";
      // 
      // txtLastFourDigits
      // 
      this.txtLastFourDigits.Location = new System.Drawing.Point(478, 94);
      this.txtLastFourDigits.Name = "txtLastFourDigits";
      this.txtLastFourDigits.Size = new System.Drawing.Size(153, 20);
      this.txtLastFourDigits.TabIndex = 7;
      // 
      // btnSearch
      // 
      this.btnSearch.Location = new System.Drawing.Point(148, 120);
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.Size = new System.Drawing.Size(75, 23);
      this.btnSearch.TabIndex = 13;
      this.btnSearch.Text = "Search";
      this.btnSearch.UseVisualStyleBackColor = true;
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      // 
      // txtAmount
      // 
      this.txtAmount.Location = new System.Drawing.Point(229, 94);
      this.txtAmount.Name = "txtAmount";
      this.txtAmount.Size = new System.Drawing.Size(147, 20);
      this.txtAmount.TabIndex = 6;
      // 
      // lblAmountSearch
      // 
      this.lblAmountSearch.AutoSize = true;
      this.lblAmountSearch.Location = new System.Drawing.Point(148, 91);
      this.lblAmountSearch.Name = "lblAmountSearch";
      this.lblAmountSearch.Padding = new System.Windows.Forms.Padding(5);
      this.lblAmountSearch.Size = new System.Drawing.Size(53, 23);
      this.lblAmountSearch.TabIndex = 54;
      this.lblAmountSearch.Text = "Amount";
      // 
      // txtInvoice
      // 
      this.txtInvoice.Location = new System.Drawing.Point(478, 40);
      this.txtInvoice.Name = "txtInvoice";
      this.txtInvoice.Size = new System.Drawing.Size(153, 20);
      this.txtInvoice.TabIndex = 3;
      // 
      // lblInvoice
      // 
      this.lblInvoice.AutoSize = true;
      this.lblInvoice.Location = new System.Drawing.Point(382, 37);
      this.lblInvoice.Name = "lblInvoice";
      this.lblInvoice.Padding = new System.Windows.Forms.Padding(5);
      this.lblInvoice.Size = new System.Drawing.Size(52, 23);
      this.lblInvoice.TabIndex = 52;
      this.lblInvoice.Text = "Invoice";
      // 
      // lblStartDate
      // 
      this.lblStartDate.AutoSize = true;
      this.lblStartDate.Location = new System.Drawing.Point(148, 10);
      this.lblStartDate.Name = "lblStartDate";
      this.lblStartDate.Padding = new System.Windows.Forms.Padding(5);
      this.lblStartDate.Size = new System.Drawing.Size(65, 23);
      this.lblStartDate.TabIndex = 0;
      this.lblStartDate.Text = "Start Date";
      // 
      // lblEndDate
      // 
      this.lblEndDate.AutoSize = true;
      this.lblEndDate.Location = new System.Drawing.Point(382, 10);
      this.lblEndDate.Name = "lblEndDate";
      this.lblEndDate.Padding = new System.Windows.Forms.Padding(5);
      this.lblEndDate.Size = new System.Drawing.Size(62, 23);
      this.lblEndDate.TabIndex = 45;
      this.lblEndDate.Text = "End Date";
      // 
      // dtEndDate
      // 
      this.dtEndDate.CustomFormat = "";
      this.dtEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtEndDate.Location = new System.Drawing.Point(478, 13);
      this.dtEndDate.Name = "dtEndDate";
      this.dtEndDate.Size = new System.Drawing.Size(153, 20);
      this.dtEndDate.TabIndex = 1;
      // 
      // dtStartDate
      // 
      this.dtStartDate.CustomFormat = "";
      this.dtStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtStartDate.Location = new System.Drawing.Point(229, 13);
      this.dtStartDate.Name = "dtStartDate";
      this.dtStartDate.Size = new System.Drawing.Size(147, 20);
      this.dtStartDate.TabIndex = 0;
      // 
      // txtLastName
      // 
      this.txtLastName.Location = new System.Drawing.Point(478, 67);
      this.txtLastName.Name = "txtLastName";
      this.txtLastName.Size = new System.Drawing.Size(153, 20);
      this.txtLastName.TabIndex = 5;
      // 
      // lblLastName
      // 
      this.lblLastName.AutoSize = true;
      this.lblLastName.Location = new System.Drawing.Point(382, 64);
      this.lblLastName.Name = "lblLastName";
      this.lblLastName.Padding = new System.Windows.Forms.Padding(5);
      this.lblLastName.Size = new System.Drawing.Size(68, 23);
      this.lblLastName.TabIndex = 48;
      this.lblLastName.Text = "Last Name";
      // 
      // lblFirstName
      // 
      this.lblFirstName.AutoSize = true;
      this.lblFirstName.Location = new System.Drawing.Point(148, 64);
      this.lblFirstName.Name = "lblFirstName";
      this.lblFirstName.Padding = new System.Windows.Forms.Padding(5);
      this.lblFirstName.Size = new System.Drawing.Size(67, 23);
      this.lblFirstName.TabIndex = 2;
      this.lblFirstName.Text = "First Name";
      // 
      // txtFirstName
      // 
      this.txtFirstName.Location = new System.Drawing.Point(229, 67);
      this.txtFirstName.Name = "txtFirstName";
      this.txtFirstName.Size = new System.Drawing.Size(147, 20);
      this.txtFirstName.TabIndex = 4;
      // 
      // lblTicket
      // 
      this.lblTicket.AutoSize = true;
      this.lblTicket.Location = new System.Drawing.Point(148, 37);
      this.lblTicket.Name = "lblTicket";
      this.lblTicket.Padding = new System.Windows.Forms.Padding(5);
      this.lblTicket.Size = new System.Drawing.Size(47, 23);
      this.lblTicket.TabIndex = 4;
      this.lblTicket.Text = "Ticket";
      // 
      // txtTicket
      // 
      this.txtTicket.Location = new System.Drawing.Point(229, 40);
      this.txtTicket.Name = "txtTicket";
      this.txtTicket.Size = new System.Drawing.Size(147, 20);
      this.txtTicket.TabIndex = 2;
      // 
      // lblFiller02
      // 
      this.lblFiller02.AutoSize = true;
      this.lblFiller02.Location = new System.Drawing.Point(3, 117);
      this.lblFiller02.Name = "lblFiller02";
      this.lblFiller02.Size = new System.Drawing.Size(0, 13);
      this.lblFiller02.TabIndex = 13;
      // 
      // lblProgress
      // 
      this.lblProgress.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblProgress.ForeColor = System.Drawing.Color.Green;
      this.lblProgress.Location = new System.Drawing.Point(382, 117);
      this.lblProgress.Name = "lblProgress";
      this.lblProgress.Padding = new System.Windows.Forms.Padding(5);
      this.lblProgress.Size = new System.Drawing.Size(90, 29);
      this.lblProgress.TabIndex = 61;
      this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // cbkAll
      // 
      this.cbkAll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbkAll.AutoSize = true;
      this.cbkAll.Location = new System.Drawing.Point(478, 120);
      this.cbkAll.Name = "cbkAll";
      this.cbkAll.Size = new System.Drawing.Size(153, 23);
      this.cbkAll.TabIndex = 15;
      this.cbkAll.Text = "All Users";
      this.cbkAll.UseVisualStyleBackColor = true;
      // 
      // cmbTransType
      // 
      this.cmbTransType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbTransType.FormattingEnabled = true;
      this.cmbTransType.Location = new System.Drawing.Point(722, 40);
      this.cmbTransType.Name = "cmbTransType";
      this.cmbTransType.Size = new System.Drawing.Size(121, 21);
      this.cmbTransType.TabIndex = 67;
      this.cmbTransType.SelectedIndexChanged += new System.EventHandler(this.cmbTransType_SelectedIndexChanged);
      this.cmbTransType.SelectedValueChanged += new System.EventHandler(this.cmbTransType_SelectedIndexChanged);
      // 
      // cbkHideVoids
      // 
      this.cbkHideVoids.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbkHideVoids.AutoSize = true;
      this.cbkHideVoids.Location = new System.Drawing.Point(722, 94);
      this.cbkHideVoids.Name = "cbkHideVoids";
      this.cbkHideVoids.Size = new System.Drawing.Size(121, 20);
      this.cbkHideVoids.TabIndex = 72;
      this.cbkHideVoids.Text = "Hide Voids";
      this.cbkHideVoids.UseVisualStyleBackColor = true;
      // 
      // pnlTitle
      // 
      this.pnlTitle.AutoSize = true;
      this.pnlTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
      this.pnlTitle.Controls.Add(this.lblTitle);
      this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlTitle.Location = new System.Drawing.Point(3, 0);
      this.pnlTitle.Name = "pnlTitle";
      this.pnlTitle.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.pnlTitle.Size = new System.Drawing.Size(991, 26);
      this.pnlTitle.TabIndex = 2;
      // 
      // lblTitle
      // 
      this.lblTitle.AutoSize = true;
      this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.lblTitle.Location = new System.Drawing.Point(4, 8);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(157, 13);
      this.lblTitle.TabIndex = 1;
      this.lblTitle.Text = "RECENT TRANSACTIONS";
      // 
      // pnlControls
      // 
      this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
      this.pnlControls.Controls.Add(this.tblControls);
      this.pnlControls.Controls.Add(this.pnlControlsLeft);
      this.pnlControls.Controls.Add(this.picThumb);
      this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlControls.Location = new System.Drawing.Point(0, 513);
      this.pnlControls.Name = "pnlControls";
      this.pnlControls.Size = new System.Drawing.Size(997, 18);
      this.pnlControls.TabIndex = 30;
      // 
      // tblControls
      // 
      this.tblControls.ColumnCount = 5;
      this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblControls.Controls.Add(this.lblCredits, 2, 0);
      this.tblControls.Controls.Add(this.lblForces, 1, 0);
      this.tblControls.Controls.Add(this.lblTips, 4, 0);
      this.tblControls.Controls.Add(this.lblVoids, 3, 0);
      this.tblControls.Controls.Add(this.lblSales, 0, 0);
      this.tblControls.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tblControls.Location = new System.Drawing.Point(45, 0);
      this.tblControls.Name = "tblControls";
      this.tblControls.RowCount = 1;
      this.tblControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tblControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
      this.tblControls.Size = new System.Drawing.Size(932, 18);
      this.tblControls.TabIndex = 11;
      // 
      // lblCredits
      // 
      this.lblCredits.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCredits.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCredits.ForeColor = System.Drawing.Color.Green;
      this.lblCredits.Location = new System.Drawing.Point(375, 0);
      this.lblCredits.Name = "lblCredits";
      this.lblCredits.Size = new System.Drawing.Size(180, 18);
      this.lblCredits.TabIndex = 49;
      this.lblCredits.Text = "Credits";
      this.lblCredits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblCredits.Visible = false;
      // 
      // lblForces
      // 
      this.lblForces.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblForces.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblForces.ForeColor = System.Drawing.Color.Green;
      this.lblForces.Location = new System.Drawing.Point(189, 0);
      this.lblForces.Name = "lblForces";
      this.lblForces.Size = new System.Drawing.Size(180, 18);
      this.lblForces.TabIndex = 48;
      this.lblForces.Text = "Forces";
      this.lblForces.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblForces.Visible = false;
      // 
      // lblTips
      // 
      this.lblTips.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblTips.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblTips.ForeColor = System.Drawing.Color.Green;
      this.lblTips.Location = new System.Drawing.Point(747, 0);
      this.lblTips.Name = "lblTips";
      this.lblTips.Size = new System.Drawing.Size(182, 18);
      this.lblTips.TabIndex = 47;
      this.lblTips.Text = "Tips";
      this.lblTips.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblTips.Visible = false;
      // 
      // lblVoids
      // 
      this.lblVoids.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblVoids.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblVoids.ForeColor = System.Drawing.Color.Green;
      this.lblVoids.Location = new System.Drawing.Point(561, 0);
      this.lblVoids.Name = "lblVoids";
      this.lblVoids.Size = new System.Drawing.Size(180, 18);
      this.lblVoids.TabIndex = 45;
      this.lblVoids.Text = "Voids";
      this.lblVoids.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblVoids.Visible = false;
      // 
      // lblSales
      // 
      this.lblSales.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblSales.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblSales.ForeColor = System.Drawing.Color.Green;
      this.lblSales.Location = new System.Drawing.Point(3, 0);
      this.lblSales.Name = "lblSales";
      this.lblSales.Size = new System.Drawing.Size(180, 18);
      this.lblSales.TabIndex = 43;
      this.lblSales.Text = "Sales";
      this.lblSales.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblSales.Visible = false;
      // 
      // pnlControlsLeft
      // 
      this.pnlControlsLeft.Controls.Add(this.lblFontLarger);
      this.pnlControlsLeft.Controls.Add(this.lblFontSmaller);
      this.pnlControlsLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.pnlControlsLeft.Location = new System.Drawing.Point(0, 0);
      this.pnlControlsLeft.Name = "pnlControlsLeft";
      this.pnlControlsLeft.Size = new System.Drawing.Size(45, 18);
      this.pnlControlsLeft.TabIndex = 10;
      // 
      // lblFontLarger
      // 
      this.lblFontLarger.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblFontLarger.Location = new System.Drawing.Point(19, 2);
      this.lblFontLarger.Name = "lblFontLarger";
      this.lblFontLarger.Size = new System.Drawing.Size(14, 14);
      this.lblFontLarger.TabIndex = 50;
      this.lblFontLarger.Text = "A";
      // 
      // lblFontSmaller
      // 
      this.lblFontSmaller.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblFontSmaller.Location = new System.Drawing.Point(2, 3);
      this.lblFontSmaller.Margin = new System.Windows.Forms.Padding(0);
      this.lblFontSmaller.Name = "lblFontSmaller";
      this.lblFontSmaller.Size = new System.Drawing.Size(14, 14);
      this.lblFontSmaller.TabIndex = 49;
      this.lblFontSmaller.Text = "A";
      this.lblFontSmaller.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // picThumb
      // 
      this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
      this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
      this.picThumb.Location = new System.Drawing.Point(977, 0);
      this.picThumb.Name = "picThumb";
      this.picThumb.Size = new System.Drawing.Size(20, 18);
      this.picThumb.TabIndex = 9;
      this.picThumb.TabStop = false;
      // 
      // frmRecentTrx
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(997, 531);
      this.Controls.Add(this.pnlWorkspace);
      this.Controls.Add(this.pnlControls);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "frmRecentTrx";
      this.Text = "frmRecentTrx";
      this.Resize += new System.EventHandler(this.frmRecentTrx_Resize);
      this.pnlWorkspace.ResumeLayout(false);
      this.pnlRecentTrx.ResumeLayout(false);
      this.pnlRecentTrx.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvSearchResults)).EndInit();
      this.tabSearch.ResumeLayout(false);
      this.tabSearch.PerformLayout();
      this.pnlTitle.ResumeLayout(false);
      this.pnlTitle.PerformLayout();
      this.pnlControls.ResumeLayout(false);
      this.tblControls.ResumeLayout(false);
      this.pnlControlsLeft.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Panel pnlControls;
    private System.Windows.Forms.PictureBox picThumb;
    private System.Windows.Forms.Panel pnlWorkspace;
    private System.Windows.Forms.Panel pnlRecentTrx;
    private System.Windows.Forms.Panel pnlTitle;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.TableLayoutPanel tabSearch;
    private System.Windows.Forms.Button btnSearch;
    private System.Windows.Forms.TextBox txtAmount;
    private System.Windows.Forms.Label lblAmountSearch;
    private System.Windows.Forms.TextBox txtInvoice;
    private System.Windows.Forms.Label lblInvoice;
    private System.Windows.Forms.Label lblStartDate;
    private System.Windows.Forms.Label lblEndDate;
    private System.Windows.Forms.DateTimePicker dtEndDate;
    private System.Windows.Forms.DateTimePicker dtStartDate;
    private System.Windows.Forms.TextBox txtLastName;
    private System.Windows.Forms.Label lblLastName;
    private System.Windows.Forms.Label lblFirstName;
    private System.Windows.Forms.TextBox txtFirstName;
    private System.Windows.Forms.Label lblTicket;
    private System.Windows.Forms.TextBox txtTicket;
    private System.Windows.Forms.Label lblFiller02;
    private System.Windows.Forms.Label lblLastFour;
    private System.Windows.Forms.TextBox txtLastFourDigits;
    private System.ComponentModel.BackgroundWorker bwSearch;
    private System.Windows.Forms.Label lblProgress;
    private System.Windows.Forms.DataGridView dgvSearchResults;
    private System.Windows.Forms.Panel pnlDivider;
    private System.Windows.Forms.TableLayoutPanel tblControls;
    private System.Windows.Forms.Label lblCredits;
    private System.Windows.Forms.Label lblForces;
    private System.Windows.Forms.Label lblTips;
    private System.Windows.Forms.Label lblVoids;
    private System.Windows.Forms.Label lblSales;
    private System.Windows.Forms.Panel pnlControlsLeft;
    private System.Windows.Forms.Label lblFontLarger;
    private System.Windows.Forms.Label lblFontSmaller;
    private System.Windows.Forms.CheckBox cbkAll;
    private System.Windows.Forms.Button buExportToCsv;
    private System.Windows.Forms.Label lblTransTypes;
    private System.Windows.Forms.ComboBox cmbResult;
    private System.Windows.Forms.ComboBox cmbPaymentType;
    private System.Windows.Forms.Label lblResult;
    private System.Windows.Forms.Label lblPaymentTypes;
    private System.Windows.Forms.ComboBox cmbTransType;
    private System.Windows.Forms.CheckBox cbkHideVoids;
    private System.Windows.Forms.DataGridViewTextBoxColumn transactiondateDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn gateidDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn approvedDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn transtypeDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn amountDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cardtypeDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cardnumberDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn accountnumberDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn clienttransrefDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn processorDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn proc_responseDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn avsreplyDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cvv2replyDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn firstnameDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn lastnameDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn Company;
    private System.Windows.Forms.DataGridViewTextBoxColumn addressDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn cityDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn stateDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn zipDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn emailDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn phoneDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn poDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn salestax;
    private System.Windows.Forms.DataGridViewTextBoxColumn Surcharge;
    private System.Windows.Forms.DataGridViewTextBoxColumn ConvenienceFee;
    private System.Windows.Forms.DataGridViewTextBoxColumn clerknameDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn tipDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn siteidDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn Comment;
  }
}
