namespace PribeNex
{
    public partial class frmPointOfSale
    {
        private void InitializeComponent()
        {
            this.pnlWorkspace = new System.Windows.Forms.Panel();
            this.tabButtons = new System.Windows.Forms.TableLayoutPanel();
            this.btnEBT = new System.Windows.Forms.Button();
            this.btnTransType09 = new System.Windows.Forms.Button();
            this.btnTransType08 = new System.Windows.Forms.Button();
            this.btnTransType07 = new System.Windows.Forms.Button();
            this.btnTransType06 = new System.Windows.Forms.Button();
            this.btnTransType05 = new System.Windows.Forms.Button();
            this.btnTransType04 = new System.Windows.Forms.Button();
            this.btnTransType03 = new System.Windows.Forms.Button();
            this.btnTransType02 = new System.Windows.Forms.Button();
            this.btnTransType01 = new System.Windows.Forms.Button();
            this.btnGiftCards = new System.Windows.Forms.Button();
            this.btnLoyalty = new System.Windows.Forms.Button();
            this.btnChecks = new System.Windows.Forms.Button();
            this.btnCreditCards = new System.Windows.Forms.Button();
            this.pnlFields = new System.Windows.Forms.Panel();
            this.tabFields = new System.Windows.Forms.TableLayoutPanel();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.txtConvenienceFeeAmount = new System.Windows.Forms.TextBox();
            this.lblConvenienceFeePrompt = new System.Windows.Forms.Label();
            this.cmbAutoSurcharge = new System.Windows.Forms.ComboBox();
            this.lblAutoSurcharge = new System.Windows.Forms.Label();
            this.txtPurchaseOrder = new System.Windows.Forms.TextBox();
            this.txtTaxAmount = new System.Windows.Forms.TextBox();
            this.cmbTaxType = new System.Windows.Forms.ComboBox();
            this.lblTaxAmount = new System.Windows.Forms.Label();
            this.lblTaxType = new System.Windows.Forms.Label();
            this.lblPurchaseOrder = new System.Windows.Forms.Label();
            this.cmbCountry = new System.Windows.Forms.ComboBox();
            this.lblCountry = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.txtExtraTip = new System.Windows.Forms.TextBox();
            this.lblTotalAmount = new System.Windows.Forms.Label();
            this.lblExtraTip = new System.Windows.Forms.Label();
            this.txtReportDate = new System.Windows.Forms.TextBox();
            this.lblReportDate = new System.Windows.Forms.Label();
            this.txtSerialNo = new System.Windows.Forms.TextBox();
            this.lblSerialNo = new System.Windows.Forms.Label();
            this.pnlSurcharge = new System.Windows.Forms.Panel();
            this.lblSurchargeLimit = new System.Windows.Forms.Label();
            this.txtSurchargeAmount = new System.Windows.Forms.TextBox();
            this.lblSurcharge = new System.Windows.Forms.Label();
            this.lblCardPresent = new System.Windows.Forms.Label();
            this.cmbCardPresent = new System.Windows.Forms.ComboBox();
            this.txtAuthCode = new System.Windows.Forms.TextBox();
            this.lblAuthCode = new System.Windows.Forms.Label();
            this.lblDOB = new System.Windows.Forms.Label();
            this.pnlDOB = new System.Windows.Forms.Panel();
            this.txtDOByyyy = new System.Windows.Forms.TextBox();
            this.txtDOBmm = new System.Windows.Forms.TextBox();
            this.txtDOBdd = new System.Windows.Forms.TextBox();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.lblCity = new System.Windows.Forms.Label();
            this.txtSocialSecurity = new System.Windows.Forms.TextBox();
            this.lblSocialSecurity = new System.Windows.Forms.Label();
            this.txtCOD = new System.Windows.Forms.TextBox();
            this.lblCOD = new System.Windows.Forms.Label();
            this.txtMICR = new System.Windows.Forms.TextBox();
            this.lblMICR = new System.Windows.Forms.Label();
            this.txtMilitaryId = new System.Windows.Forms.TextBox();
            this.lblMilitaryId = new System.Windows.Forms.Label();
            this.txtDriversLicense = new System.Windows.Forms.TextBox();
            this.lblDriversLicense = new System.Windows.Forms.Label();
            this.cmbACHCode = new System.Windows.Forms.ComboBox();
            this.lblACHCode = new System.Windows.Forms.Label();
            this.cmbState = new System.Windows.Forms.ComboBox();
            this.lblState = new System.Windows.Forms.Label();
            this.txtSecCode = new System.Windows.Forms.TextBox();
            this.lblSecCode = new System.Windows.Forms.Label();
            this.cmbEBTType = new System.Windows.Forms.ComboBox();
            this.lblEBTType = new System.Windows.Forms.Label();
            this.txtCheckNumber = new System.Windows.Forms.TextBox();
            this.lblCheckNumber = new System.Windows.Forms.Label();
            this.pnlButtonZone = new System.Windows.Forms.Panel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.txtTip = new System.Windows.Forms.TextBox();
            this.lblTip = new System.Windows.Forms.Label();
            this.txtAmount = new System.Windows.Forms.TextBox();
            this.cmbAllowDups = new System.Windows.Forms.ComboBox();
            this.txtTicket = new System.Windows.Forms.TextBox();
            this.cmbBusinessCheck = new System.Windows.Forms.ComboBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.txtZipcode = new System.Windows.Forms.TextBox();
            this.txtStreet = new System.Windows.Forms.TextBox();
            this.txtAccount = new System.Windows.Forms.TextBox();
            this.txtRouting = new System.Windows.Forms.TextBox();
            this.txtCardNumber = new System.Windows.Forms.TextBox();
            this.txtInvoice = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblStreet = new System.Windows.Forms.Label();
            this.lblZipcode = new System.Windows.Forms.Label();
            this.lblPhone = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblBusinessCheck = new System.Windows.Forms.Label();
            this.lblTicket = new System.Windows.Forms.Label();
            this.lblAllowDuplicates = new System.Windows.Forms.Label();
            this.lblOldCardNumber = new System.Windows.Forms.Label();
            this.lblExpireDate = new System.Windows.Forms.Label();
            this.lblRouting = new System.Windows.Forms.Label();
            this.lblAccount = new System.Windows.Forms.Label();
            this.lblInvoice = new System.Windows.Forms.Label();
            this.lblCardNumber = new System.Windows.Forms.Label();
            this.lblPoints = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.lblAmount = new System.Windows.Forms.Label();
            this.txtPoint = new System.Windows.Forms.TextBox();
            this.pnlName = new System.Windows.Forms.Panel();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.pnlExpireDateCvv2 = new System.Windows.Forms.Panel();
            this.cmbExpMonth = new System.Windows.Forms.ComboBox();
            this.cmbExpYear = new System.Windows.Forms.ComboBox();
            this.lblCvv2 = new System.Windows.Forms.Label();
            this.txtCvv2 = new System.Windows.Forms.TextBox();
            this.pnlModeSelect = new System.Windows.Forms.Panel();
            this.tabModeSelect = new System.Windows.Forms.TableLayoutPanel();
            this.btnModeKeyed = new System.Windows.Forms.Button();
            this.btnModeSwipeChip = new System.Windows.Forms.Button();
            this.txtOldCardNumber = new System.Windows.Forms.TextBox();
            this.pnlSecCodes = new System.Windows.Forms.Panel();
            this.tabSecCodes = new System.Windows.Forms.TableLayoutPanel();
            this.btnSecCode06 = new System.Windows.Forms.Button();
            this.btnSecCode05 = new System.Windows.Forms.Button();
            this.btnSecCode04 = new System.Windows.Forms.Button();
            this.btnSecCode03 = new System.Windows.Forms.Button();
            this.btnSecCode02 = new System.Windows.Forms.Button();
            this.btnSecCode01 = new System.Windows.Forms.Button();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lblClerkname = new System.Windows.Forms.Label();
            this.picThumb = new System.Windows.Forms.PictureBox();
            this.lblFontLarger = new System.Windows.Forms.Label();
            this.lblFontSmaller = new System.Windows.Forms.Label();
            this.pnlWorkspace.SuspendLayout();
            this.tabButtons.SuspendLayout();
            this.pnlFields.SuspendLayout();
            this.tabFields.SuspendLayout();
            this.pnlSurcharge.SuspendLayout();
            this.pnlDOB.SuspendLayout();
            this.pnlButtonZone.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlName.SuspendLayout();
            this.pnlExpireDateCvv2.SuspendLayout();
            this.pnlModeSelect.SuspendLayout();
            this.tabModeSelect.SuspendLayout();
            this.pnlSecCodes.SuspendLayout();
            this.tabSecCodes.SuspendLayout();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlWorkspace
            // 
            this.pnlWorkspace.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlWorkspace.BackColor = System.Drawing.Color.White;
            this.pnlWorkspace.Controls.Add(this.tabButtons);
            this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorkspace.Location = new System.Drawing.Point(0, 0);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Padding = new System.Windows.Forms.Padding(5);
            this.pnlWorkspace.Size = new System.Drawing.Size(862, 832);
            this.pnlWorkspace.TabIndex = 38;
            // 
            // tabButtons
            // 
            this.tabButtons.AutoSize = true;
            this.tabButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tabButtons.BackColor = System.Drawing.Color.White;
            this.tabButtons.ColumnCount = 5;
            this.tabButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabButtons.Controls.Add(this.btnEBT, 0, 4);
            this.tabButtons.Controls.Add(this.btnTransType09, 1, 8);
            this.tabButtons.Controls.Add(this.btnTransType08, 1, 7);
            this.tabButtons.Controls.Add(this.btnTransType07, 1, 6);
            this.tabButtons.Controls.Add(this.btnTransType06, 1, 5);
            this.tabButtons.Controls.Add(this.btnTransType05, 1, 4);
            this.tabButtons.Controls.Add(this.btnTransType04, 1, 3);
            this.tabButtons.Controls.Add(this.btnTransType03, 1, 2);
            this.tabButtons.Controls.Add(this.btnTransType02, 1, 1);
            this.tabButtons.Controls.Add(this.btnTransType01, 1, 0);
            this.tabButtons.Controls.Add(this.btnGiftCards, 0, 2);
            this.tabButtons.Controls.Add(this.btnLoyalty, 0, 3);
            this.tabButtons.Controls.Add(this.btnChecks, 0, 1);
            this.tabButtons.Controls.Add(this.btnCreditCards, 0, 0);
            this.tabButtons.Controls.Add(this.pnlFields, 3, 0);
            this.tabButtons.Controls.Add(this.pnlSecCodes, 2, 0);
            this.tabButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabButtons.Location = new System.Drawing.Point(5, 5);
            this.tabButtons.Margin = new System.Windows.Forms.Padding(0);
            this.tabButtons.Name = "tabButtons";
            this.tabButtons.RowCount = 12;
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 121F));
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tabButtons.Size = new System.Drawing.Size(852, 822);
            this.tabButtons.TabIndex = 38;
            // 
            // btnEBT
            // 
            this.btnEBT.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEBT.Location = new System.Drawing.Point(3, 119);
            this.btnEBT.Name = "btnEBT";
            this.btnEBT.Size = new System.Drawing.Size(75, 23);
            this.btnEBT.TabIndex = 4;
            this.btnEBT.UseVisualStyleBackColor = true;
            this.btnEBT.Visible = false;
            // 
            // btnTransType09
            // 
            this.btnTransType09.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType09.Location = new System.Drawing.Point(84, 235);
            this.btnTransType09.Name = "btnTransType09";
            this.btnTransType09.Size = new System.Drawing.Size(75, 23);
            this.btnTransType09.TabIndex = 13;
            this.btnTransType09.UseVisualStyleBackColor = true;
            this.btnTransType09.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType08
            // 
            this.btnTransType08.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType08.Location = new System.Drawing.Point(84, 206);
            this.btnTransType08.Name = "btnTransType08";
            this.btnTransType08.Size = new System.Drawing.Size(75, 23);
            this.btnTransType08.TabIndex = 12;
            this.btnTransType08.UseVisualStyleBackColor = true;
            this.btnTransType08.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType07
            // 
            this.btnTransType07.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType07.Location = new System.Drawing.Point(84, 177);
            this.btnTransType07.Name = "btnTransType07";
            this.btnTransType07.Size = new System.Drawing.Size(75, 23);
            this.btnTransType07.TabIndex = 11;
            this.btnTransType07.UseVisualStyleBackColor = true;
            this.btnTransType07.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType06
            // 
            this.btnTransType06.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType06.Location = new System.Drawing.Point(84, 148);
            this.btnTransType06.Name = "btnTransType06";
            this.btnTransType06.Size = new System.Drawing.Size(75, 23);
            this.btnTransType06.TabIndex = 10;
            this.btnTransType06.UseVisualStyleBackColor = true;
            this.btnTransType06.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType05
            // 
            this.btnTransType05.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType05.Location = new System.Drawing.Point(84, 119);
            this.btnTransType05.Name = "btnTransType05";
            this.btnTransType05.Size = new System.Drawing.Size(75, 23);
            this.btnTransType05.TabIndex = 9;
            this.btnTransType05.UseVisualStyleBackColor = true;
            this.btnTransType05.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType04
            // 
            this.btnTransType04.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType04.Location = new System.Drawing.Point(84, 90);
            this.btnTransType04.Name = "btnTransType04";
            this.btnTransType04.Size = new System.Drawing.Size(75, 23);
            this.btnTransType04.TabIndex = 8;
            this.btnTransType04.UseVisualStyleBackColor = true;
            this.btnTransType04.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType03
            // 
            this.btnTransType03.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType03.Location = new System.Drawing.Point(84, 61);
            this.btnTransType03.Name = "btnTransType03";
            this.btnTransType03.Size = new System.Drawing.Size(75, 23);
            this.btnTransType03.TabIndex = 7;
            this.btnTransType03.UseVisualStyleBackColor = true;
            this.btnTransType03.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType02
            // 
            this.btnTransType02.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType02.Location = new System.Drawing.Point(84, 32);
            this.btnTransType02.Name = "btnTransType02";
            this.btnTransType02.Size = new System.Drawing.Size(75, 23);
            this.btnTransType02.TabIndex = 6;
            this.btnTransType02.UseVisualStyleBackColor = true;
            this.btnTransType02.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnTransType01
            // 
            this.btnTransType01.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransType01.Location = new System.Drawing.Point(84, 3);
            this.btnTransType01.Name = "btnTransType01";
            this.btnTransType01.Size = new System.Drawing.Size(75, 23);
            this.btnTransType01.TabIndex = 5;
            this.btnTransType01.UseVisualStyleBackColor = true;
            this.btnTransType01.Click += new System.EventHandler(this.btnTransType_Click);
            // 
            // btnGiftCards
            // 
            this.btnGiftCards.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGiftCards.Location = new System.Drawing.Point(3, 61);
            this.btnGiftCards.Name = "btnGiftCards";
            this.btnGiftCards.Size = new System.Drawing.Size(75, 23);
            this.btnGiftCards.TabIndex = 2;
            this.btnGiftCards.UseVisualStyleBackColor = true;
            this.btnGiftCards.Click += new System.EventHandler(this.btnGiftCards_Click);
            // 
            // btnLoyalty
            // 
            this.btnLoyalty.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLoyalty.Location = new System.Drawing.Point(3, 90);
            this.btnLoyalty.Name = "btnLoyalty";
            this.btnLoyalty.Size = new System.Drawing.Size(75, 23);
            this.btnLoyalty.TabIndex = 3;
            this.btnLoyalty.UseVisualStyleBackColor = true;
            this.btnLoyalty.Click += new System.EventHandler(this.btnLoyalty_Click);
            // 
            // btnChecks
            // 
            this.btnChecks.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChecks.Location = new System.Drawing.Point(3, 32);
            this.btnChecks.Name = "btnChecks";
            this.btnChecks.Size = new System.Drawing.Size(75, 23);
            this.btnChecks.TabIndex = 1;
            this.btnChecks.UseVisualStyleBackColor = true;
            this.btnChecks.Click += new System.EventHandler(this.btnChecks_Click);
            // 
            // btnCreditCards
            // 
            this.btnCreditCards.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCreditCards.Location = new System.Drawing.Point(3, 3);
            this.btnCreditCards.Name = "btnCreditCards";
            this.btnCreditCards.Size = new System.Drawing.Size(75, 23);
            this.btnCreditCards.TabIndex = 0;
            this.btnCreditCards.UseVisualStyleBackColor = true;
            this.btnCreditCards.Click += new System.EventHandler(this.btnCreditCards_Click);
            // 
            // pnlFields
            // 
            this.pnlFields.AutoScroll = true;
            this.pnlFields.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlFields.BackColor = System.Drawing.Color.White;
            this.pnlFields.Controls.Add(this.tabFields);
            this.pnlFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFields.Location = new System.Drawing.Point(240, 3);
            this.pnlFields.Name = "pnlFields";
            this.pnlFields.Padding = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.tabButtons.SetRowSpan(this.pnlFields, 13);
            this.pnlFields.Size = new System.Drawing.Size(609, 816);
            this.pnlFields.TabIndex = 14;
            // 
            // tabFields
            // 
            this.tabFields.AutoSize = true;
            this.tabFields.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tabFields.BackColor = System.Drawing.Color.White;
            this.tabFields.ColumnCount = 3;
            this.tabFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tabFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabFields.Controls.Add(this.txtComment, 2, 53);
            this.tabFields.Controls.Add(this.lblComment, 0, 53);
            this.tabFields.Controls.Add(this.lblCompany, 0, 36);
            this.tabFields.Controls.Add(this.txtCompany, 2, 36);
            this.tabFields.Controls.Add(this.txtConvenienceFeeAmount, 2, 9);
            this.tabFields.Controls.Add(this.lblConvenienceFeePrompt, 0, 9);
            this.tabFields.Controls.Add(this.cmbAutoSurcharge, 2, 7);
            this.tabFields.Controls.Add(this.lblAutoSurcharge, 0, 7);
            this.tabFields.Controls.Add(this.txtPurchaseOrder, 2, 13);
            this.tabFields.Controls.Add(this.txtTaxAmount, 2, 12);
            this.tabFields.Controls.Add(this.cmbTaxType, 2, 11);
            this.tabFields.Controls.Add(this.lblTaxAmount, 0, 12);
            this.tabFields.Controls.Add(this.lblTaxType, 0, 11);
            this.tabFields.Controls.Add(this.lblPurchaseOrder, 0, 13);
            this.tabFields.Controls.Add(this.cmbCountry, 2, 42);
            this.tabFields.Controls.Add(this.lblCountry, 0, 42);
            this.tabFields.Controls.Add(this.lblTotal, 2, 6);
            this.tabFields.Controls.Add(this.txtExtraTip, 3, 5);
            this.tabFields.Controls.Add(this.lblTotalAmount, 0, 6);
            this.tabFields.Controls.Add(this.lblExtraTip, 0, 5);
            this.tabFields.Controls.Add(this.txtReportDate, 2, 33);
            this.tabFields.Controls.Add(this.lblReportDate, 0, 33);
            this.tabFields.Controls.Add(this.txtSerialNo, 2, 21);
            this.tabFields.Controls.Add(this.lblSerialNo, 0, 21);
            this.tabFields.Controls.Add(this.pnlSurcharge, 2, 8);
            this.tabFields.Controls.Add(this.lblSurcharge, 0, 8);
            this.tabFields.Controls.Add(this.lblCardPresent, 0, 52);
            this.tabFields.Controls.Add(this.cmbCardPresent, 2, 52);
            this.tabFields.Controls.Add(this.txtAuthCode, 2, 34);
            this.tabFields.Controls.Add(this.lblAuthCode, 0, 34);
            this.tabFields.Controls.Add(this.lblDOB, 0, 32);
            this.tabFields.Controls.Add(this.pnlDOB, 2, 32);
            this.tabFields.Controls.Add(this.txtCity, 2, 39);
            this.tabFields.Controls.Add(this.lblCity, 0, 39);
            this.tabFields.Controls.Add(this.txtSocialSecurity, 3, 30);
            this.tabFields.Controls.Add(this.lblSocialSecurity, 0, 30);
            this.tabFields.Controls.Add(this.txtCOD, 2, 29);
            this.tabFields.Controls.Add(this.lblCOD, 0, 29);
            this.tabFields.Controls.Add(this.txtMICR, 2, 28);
            this.tabFields.Controls.Add(this.lblMICR, 0, 28);
            this.tabFields.Controls.Add(this.txtMilitaryId, 2, 27);
            this.tabFields.Controls.Add(this.lblMilitaryId, 0, 27);
            this.tabFields.Controls.Add(this.txtDriversLicense, 2, 26);
            this.tabFields.Controls.Add(this.lblDriversLicense, 0, 26);
            this.tabFields.Controls.Add(this.cmbACHCode, 2, 25);
            this.tabFields.Controls.Add(this.lblACHCode, 0, 25);
            this.tabFields.Controls.Add(this.cmbState, 2, 40);
            this.tabFields.Controls.Add(this.lblState, 0, 40);
            this.tabFields.Controls.Add(this.txtSecCode, 2, 23);
            this.tabFields.Controls.Add(this.lblSecCode, 0, 23);
            this.tabFields.Controls.Add(this.cmbEBTType, 2, 22);
            this.tabFields.Controls.Add(this.lblEBTType, 0, 22);
            this.tabFields.Controls.Add(this.txtCheckNumber, 2, 20);
            this.tabFields.Controls.Add(this.lblCheckNumber, 0, 20);
            this.tabFields.Controls.Add(this.pnlButtonZone, 0, 54);
            this.tabFields.Controls.Add(this.txtTip, 2, 4);
            this.tabFields.Controls.Add(this.lblTip, 0, 4);
            this.tabFields.Controls.Add(this.txtAmount, 2, 2);
            this.tabFields.Controls.Add(this.cmbAllowDups, 2, 51);
            this.tabFields.Controls.Add(this.txtTicket, 2, 50);
            this.tabFields.Controls.Add(this.cmbBusinessCheck, 2, 45);
            this.tabFields.Controls.Add(this.txtEmail, 2, 44);
            this.tabFields.Controls.Add(this.txtPhone, 2, 43);
            this.tabFields.Controls.Add(this.txtZipcode, 2, 41);
            this.tabFields.Controls.Add(this.txtStreet, 2, 38);
            this.tabFields.Controls.Add(this.txtAccount, 2, 19);
            this.tabFields.Controls.Add(this.txtRouting, 2, 18);
            this.tabFields.Controls.Add(this.txtCardNumber, 2, 15);
            this.tabFields.Controls.Add(this.txtInvoice, 2, 10);
            this.tabFields.Controls.Add(this.lblName, 0, 37);
            this.tabFields.Controls.Add(this.lblStreet, 0, 38);
            this.tabFields.Controls.Add(this.lblZipcode, 0, 41);
            this.tabFields.Controls.Add(this.lblPhone, 0, 43);
            this.tabFields.Controls.Add(this.lblEmail, 0, 44);
            this.tabFields.Controls.Add(this.lblBusinessCheck, 0, 45);
            this.tabFields.Controls.Add(this.lblTicket, 0, 50);
            this.tabFields.Controls.Add(this.lblAllowDuplicates, 0, 51);
            this.tabFields.Controls.Add(this.lblOldCardNumber, 0, 16);
            this.tabFields.Controls.Add(this.lblExpireDate, 0, 17);
            this.tabFields.Controls.Add(this.lblRouting, 0, 18);
            this.tabFields.Controls.Add(this.lblAccount, 0, 19);
            this.tabFields.Controls.Add(this.lblInvoice, 0, 10);
            this.tabFields.Controls.Add(this.lblCardNumber, 0, 15);
            this.tabFields.Controls.Add(this.lblPoints, 0, 3);
            this.tabFields.Controls.Add(this.lblError, 0, 1);
            this.tabFields.Controls.Add(this.lblAmount, 0, 2);
            this.tabFields.Controls.Add(this.txtPoint, 2, 3);
            this.tabFields.Controls.Add(this.pnlName, 2, 37);
            this.tabFields.Controls.Add(this.pnlExpireDateCvv2, 2, 17);
            this.tabFields.Controls.Add(this.pnlModeSelect, 0, 0);
            this.tabFields.Controls.Add(this.txtOldCardNumber, 2, 16);
            this.tabFields.Location = new System.Drawing.Point(133, 0);
            this.tabFields.Margin = new System.Windows.Forms.Padding(0);
            this.tabFields.Name = "tabFields";
            this.tabFields.RowCount = 55;
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tabFields.Size = new System.Drawing.Size(454, 1366);
            this.tabFields.TabIndex = 40;
            // 
            // txtComment
            // 
            this.txtComment.AcceptsReturn = true;
            this.txtComment.AcceptsTab = true;
            this.txtComment.Location = new System.Drawing.Point(115, 1213);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(204, 60);
            this.txtComment.TabIndex = 49;
            this.txtComment.Visible = false;
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(3, 1217);
            this.lblComment.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(51, 13);
            this.lblComment.TabIndex = 88;
            this.lblComment.Text = "Comment";
            this.lblComment.Visible = false;
            // 
            // lblCompany
            // 
            this.lblCompany.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new System.Drawing.Point(3, 863);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(51, 13);
            this.lblCompany.TabIndex = 87;
            this.lblCompany.Text = "Company";
            this.lblCompany.Visible = false;
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(115, 860);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(204, 20);
            this.txtCompany.TabIndex = 30;
            this.txtCompany.Visible = false;
            // 
            // txtConvenienceFeeAmount
            // 
            this.txtConvenienceFeeAmount.Location = new System.Drawing.Point(115, 238);
            this.txtConvenienceFeeAmount.Name = "txtConvenienceFeeAmount";
            this.txtConvenienceFeeAmount.ReadOnly = true;
            this.txtConvenienceFeeAmount.Size = new System.Drawing.Size(69, 20);
            this.txtConvenienceFeeAmount.TabIndex = 7;
            this.txtConvenienceFeeAmount.Visible = false;
            // 
            // lblConvenienceFeePrompt
            // 
            this.lblConvenienceFeePrompt.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblConvenienceFeePrompt.AutoSize = true;
            this.lblConvenienceFeePrompt.Location = new System.Drawing.Point(3, 241);
            this.lblConvenienceFeePrompt.Name = "lblConvenienceFeePrompt";
            this.lblConvenienceFeePrompt.Size = new System.Drawing.Size(91, 13);
            this.lblConvenienceFeePrompt.TabIndex = 84;
            this.lblConvenienceFeePrompt.Text = "Convenience Fee";
            this.lblConvenienceFeePrompt.Visible = false;
            // 
            // cmbAutoSurcharge
            // 
            this.cmbAutoSurcharge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAutoSurcharge.FormattingEnabled = true;
            this.cmbAutoSurcharge.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAutoSurcharge.Location = new System.Drawing.Point(115, 184);
            this.cmbAutoSurcharge.Name = "cmbAutoSurcharge";
            this.cmbAutoSurcharge.Size = new System.Drawing.Size(59, 21);
            this.cmbAutoSurcharge.TabIndex = 5;
            this.cmbAutoSurcharge.SelectedIndexChanged += new System.EventHandler(this.cmbAutoSurcharge_SelectedIndexChanged);
            this.cmbAutoSurcharge.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblAutoSurcharge
            // 
            this.lblAutoSurcharge.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAutoSurcharge.AutoSize = true;
            this.lblAutoSurcharge.Location = new System.Drawing.Point(3, 188);
            this.lblAutoSurcharge.Name = "lblAutoSurcharge";
            this.lblAutoSurcharge.Size = new System.Drawing.Size(81, 13);
            this.lblAutoSurcharge.TabIndex = 83;
            this.lblAutoSurcharge.Text = "Auto-Surcharge";
            this.lblAutoSurcharge.Visible = false;
            // 
            // txtPurchaseOrder
            // 
            this.txtPurchaseOrder.Location = new System.Drawing.Point(115, 343);
            this.txtPurchaseOrder.Name = "txtPurchaseOrder";
            this.txtPurchaseOrder.Size = new System.Drawing.Size(140, 20);
            this.txtPurchaseOrder.TabIndex = 11;
            this.txtPurchaseOrder.Visible = false;
            // 
            // txtTaxAmount
            // 
            this.txtTaxAmount.Location = new System.Drawing.Point(115, 317);
            this.txtTaxAmount.Name = "txtTaxAmount";
            this.txtTaxAmount.Size = new System.Drawing.Size(69, 20);
            this.txtTaxAmount.TabIndex = 10;
            this.txtTaxAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTaxAmount.Visible = false;
            // 
            // cmbTaxType
            // 
            this.cmbTaxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaxType.FormattingEnabled = true;
            this.cmbTaxType.Items.AddRange(new object[] {
            "N/A",
            "Tax Amount",
            "Tax Exempt"});
            this.cmbTaxType.Location = new System.Drawing.Point(115, 290);
            this.cmbTaxType.Name = "cmbTaxType";
            this.cmbTaxType.Size = new System.Drawing.Size(140, 21);
            this.cmbTaxType.TabIndex = 9;
            this.cmbTaxType.Visible = false;
            // 
            // lblTaxAmount
            // 
            this.lblTaxAmount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTaxAmount.AutoSize = true;
            this.lblTaxAmount.Location = new System.Drawing.Point(3, 320);
            this.lblTaxAmount.Name = "lblTaxAmount";
            this.lblTaxAmount.Size = new System.Drawing.Size(93, 13);
            this.lblTaxAmount.TabIndex = 16;
            this.lblTaxAmount.Text = "Sales Tax Amount";
            this.lblTaxAmount.Visible = false;
            // 
            // lblTaxType
            // 
            this.lblTaxType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTaxType.AutoSize = true;
            this.lblTaxType.Location = new System.Drawing.Point(3, 294);
            this.lblTaxType.Name = "lblTaxType";
            this.lblTaxType.Size = new System.Drawing.Size(81, 13);
            this.lblTaxType.TabIndex = 14;
            this.lblTaxType.Text = "Sales Tax Type";
            this.lblTaxType.Visible = false;
            // 
            // lblPurchaseOrder
            // 
            this.lblPurchaseOrder.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPurchaseOrder.AutoSize = true;
            this.lblPurchaseOrder.Location = new System.Drawing.Point(3, 346);
            this.lblPurchaseOrder.Name = "lblPurchaseOrder";
            this.lblPurchaseOrder.Size = new System.Drawing.Size(91, 13);
            this.lblPurchaseOrder.TabIndex = 18;
            this.lblPurchaseOrder.Text = "Purchase Order #";
            this.lblPurchaseOrder.Visible = false;
            // 
            // cmbCountry
            // 
            this.cmbCountry.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCountry.FormattingEnabled = true;
            this.cmbCountry.Location = new System.Drawing.Point(115, 1017);
            this.cmbCountry.Name = "cmbCountry";
            this.cmbCountry.Size = new System.Drawing.Size(151, 21);
            this.cmbCountry.TabIndex = 36;
            this.cmbCountry.Visible = false;
            this.cmbCountry.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbState_DrawItem);
            // 
            // lblCountry
            // 
            this.lblCountry.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCountry.AutoSize = true;
            this.lblCountry.Location = new System.Drawing.Point(3, 1021);
            this.lblCountry.Name = "lblCountry";
            this.lblCountry.Size = new System.Drawing.Size(73, 13);
            this.lblCountry.TabIndex = 63;
            this.lblCountry.Text = "Billing Country";
            this.lblCountry.Visible = false;
            // 
            // lblTotal
            // 
            this.lblTotal.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTotal.Location = new System.Drawing.Point(115, 163);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.lblTotal.Size = new System.Drawing.Size(70, 13);
            this.lblTotal.TabIndex = 5;
            this.lblTotal.Text = "0.00";
            this.lblTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblTotal.Visible = false;
            // 
            // txtExtraTip
            // 
            this.txtExtraTip.Location = new System.Drawing.Point(115, 135);
            this.txtExtraTip.Name = "txtExtraTip";
            this.txtExtraTip.Size = new System.Drawing.Size(69, 20);
            this.txtExtraTip.TabIndex = 4;
            this.txtExtraTip.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtExtraTip.Visible = false;
            this.txtExtraTip.TextChanged += new System.EventHandler(this.Update_TxtTotal);
            this.txtExtraTip.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblTotalAmount
            // 
            this.lblTotalAmount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTotalAmount.AutoSize = true;
            this.lblTotalAmount.Location = new System.Drawing.Point(3, 158);
            this.lblTotalAmount.Name = "lblTotalAmount";
            this.lblTotalAmount.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.lblTotalAmount.Size = new System.Drawing.Size(70, 23);
            this.lblTotalAmount.TabIndex = 9;
            this.lblTotalAmount.Text = "Total Amount";
            this.lblTotalAmount.Visible = false;
            // 
            // lblExtraTip
            // 
            this.lblExtraTip.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblExtraTip.AutoSize = true;
            this.lblExtraTip.Location = new System.Drawing.Point(3, 138);
            this.lblExtraTip.Name = "lblExtraTip";
            this.lblExtraTip.Size = new System.Drawing.Size(88, 13);
            this.lblExtraTip.TabIndex = 7;
            this.lblExtraTip.Text = "Extra Tip Amount";
            this.lblExtraTip.Visible = false;
            // 
            // txtReportDate
            // 
            this.txtReportDate.Location = new System.Drawing.Point(115, 798);
            this.txtReportDate.Name = "txtReportDate";
            this.txtReportDate.Size = new System.Drawing.Size(97, 20);
            this.txtReportDate.TabIndex = 28;
            this.txtReportDate.Visible = false;
            // 
            // lblReportDate
            // 
            this.lblReportDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblReportDate.AutoSize = true;
            this.lblReportDate.Location = new System.Drawing.Point(3, 801);
            this.lblReportDate.Name = "lblReportDate";
            this.lblReportDate.Size = new System.Drawing.Size(87, 13);
            this.lblReportDate.TabIndex = 50;
            this.lblReportDate.Text = "Date (yyyymmdd)";
            this.lblReportDate.Visible = false;
            // 
            // txtSerialNo
            // 
            this.txtSerialNo.Location = new System.Drawing.Point(115, 536);
            this.txtSerialNo.Name = "txtSerialNo";
            this.txtSerialNo.Size = new System.Drawing.Size(97, 20);
            this.txtSerialNo.TabIndex = 18;
            this.txtSerialNo.Visible = false;
            // 
            // lblSerialNo
            // 
            this.lblSerialNo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSerialNo.AutoSize = true;
            this.lblSerialNo.Location = new System.Drawing.Point(3, 539);
            this.lblSerialNo.Name = "lblSerialNo";
            this.lblSerialNo.Size = new System.Drawing.Size(73, 13);
            this.lblSerialNo.TabIndex = 31;
            this.lblSerialNo.Text = "Serial Number";
            this.lblSerialNo.Visible = false;
            // 
            // pnlSurcharge
            // 
            this.pnlSurcharge.Controls.Add(this.lblSurchargeLimit);
            this.pnlSurcharge.Controls.Add(this.txtSurchargeAmount);
            this.pnlSurcharge.Location = new System.Drawing.Point(112, 208);
            this.pnlSurcharge.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSurcharge.Name = "pnlSurcharge";
            this.pnlSurcharge.Size = new System.Drawing.Size(217, 27);
            this.pnlSurcharge.TabIndex = 6;
            this.pnlSurcharge.Visible = false;
            // 
            // lblSurchargeLimit
            // 
            this.lblSurchargeLimit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSurchargeLimit.AutoSize = true;
            this.lblSurchargeLimit.Location = new System.Drawing.Point(74, 7);
            this.lblSurchargeLimit.Name = "lblSurchargeLimit";
            this.lblSurchargeLimit.Size = new System.Drawing.Size(107, 13);
            this.lblSurchargeLimit.TabIndex = 2;
            this.lblSurchargeLimit.Text = "( cannot exceed 3% )";
            this.lblSurchargeLimit.Visible = false;
            // 
            // txtSurchargeAmount
            // 
            this.txtSurchargeAmount.Location = new System.Drawing.Point(3, 4);
            this.txtSurchargeAmount.Name = "txtSurchargeAmount";
            this.txtSurchargeAmount.Size = new System.Drawing.Size(69, 20);
            this.txtSurchargeAmount.TabIndex = 1;
            this.txtSurchargeAmount.Visible = false;
            this.txtSurchargeAmount.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblSurcharge
            // 
            this.lblSurcharge.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSurcharge.AutoSize = true;
            this.lblSurcharge.Location = new System.Drawing.Point(3, 215);
            this.lblSurcharge.Name = "lblSurcharge";
            this.lblSurcharge.Size = new System.Drawing.Size(56, 13);
            this.lblSurcharge.TabIndex = 11;
            this.lblSurcharge.Text = "Surcharge";
            this.lblSurcharge.Visible = false;
            // 
            // lblCardPresent
            // 
            this.lblCardPresent.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCardPresent.AutoSize = true;
            this.lblCardPresent.Location = new System.Drawing.Point(3, 1190);
            this.lblCardPresent.Name = "lblCardPresent";
            this.lblCardPresent.Size = new System.Drawing.Size(68, 13);
            this.lblCardPresent.TabIndex = 75;
            this.lblCardPresent.Text = "Card Present";
            this.lblCardPresent.Visible = false;
            // 
            // cmbCardPresent
            // 
            this.cmbCardPresent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCardPresent.FormattingEnabled = true;
            this.cmbCardPresent.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbCardPresent.Location = new System.Drawing.Point(115, 1186);
            this.cmbCardPresent.Name = "cmbCardPresent";
            this.cmbCardPresent.Size = new System.Drawing.Size(59, 21);
            this.cmbCardPresent.TabIndex = 48;
            this.cmbCardPresent.Visible = false;
            // 
            // txtAuthCode
            // 
            this.txtAuthCode.Location = new System.Drawing.Point(115, 824);
            this.txtAuthCode.Name = "txtAuthCode";
            this.txtAuthCode.Size = new System.Drawing.Size(97, 20);
            this.txtAuthCode.TabIndex = 29;
            this.txtAuthCode.Visible = false;
            this.txtAuthCode.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblAuthCode
            // 
            this.lblAuthCode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAuthCode.AutoSize = true;
            this.lblAuthCode.Location = new System.Drawing.Point(3, 827);
            this.lblAuthCode.Name = "lblAuthCode";
            this.lblAuthCode.Size = new System.Drawing.Size(57, 13);
            this.lblAuthCode.TabIndex = 52;
            this.lblAuthCode.Text = "Auth Code";
            this.lblAuthCode.Visible = false;
            // 
            // lblDOB
            // 
            this.lblDOB.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDOB.AutoSize = true;
            this.lblDOB.Location = new System.Drawing.Point(3, 775);
            this.lblDOB.Name = "lblDOB";
            this.lblDOB.Size = new System.Drawing.Size(96, 13);
            this.lblDOB.TabIndex = 49;
            this.lblDOB.Text = "D.O.B. mm dd yyyy";
            this.lblDOB.Visible = false;
            // 
            // pnlDOB
            // 
            this.pnlDOB.Controls.Add(this.txtDOByyyy);
            this.pnlDOB.Controls.Add(this.txtDOBmm);
            this.pnlDOB.Controls.Add(this.txtDOBdd);
            this.pnlDOB.Location = new System.Drawing.Point(112, 769);
            this.pnlDOB.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDOB.Name = "pnlDOB";
            this.pnlDOB.Size = new System.Drawing.Size(217, 26);
            this.pnlDOB.TabIndex = 27;
            // 
            // txtDOByyyy
            // 
            this.txtDOByyyy.Location = new System.Drawing.Point(107, 3);
            this.txtDOByyyy.Name = "txtDOByyyy";
            this.txtDOByyyy.Size = new System.Drawing.Size(69, 20);
            this.txtDOByyyy.TabIndex = 2;
            this.txtDOByyyy.Visible = false;
            this.txtDOByyyy.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtDOBmm
            // 
            this.txtDOBmm.Location = new System.Drawing.Point(3, 3);
            this.txtDOBmm.Name = "txtDOBmm";
            this.txtDOBmm.Size = new System.Drawing.Size(45, 20);
            this.txtDOBmm.TabIndex = 1;
            this.txtDOBmm.Visible = false;
            this.txtDOBmm.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtDOBdd
            // 
            this.txtDOBdd.Location = new System.Drawing.Point(54, 3);
            this.txtDOBdd.Name = "txtDOBdd";
            this.txtDOBdd.Size = new System.Drawing.Size(46, 20);
            this.txtDOBdd.TabIndex = 1;
            this.txtDOBdd.Visible = false;
            this.txtDOBdd.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point(115, 938);
            this.txtCity.Name = "txtCity";
            this.txtCity.Size = new System.Drawing.Size(204, 20);
            this.txtCity.TabIndex = 33;
            this.txtCity.Visible = false;
            this.txtCity.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblCity
            // 
            this.lblCity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCity.AutoSize = true;
            this.lblCity.Location = new System.Drawing.Point(3, 941);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(24, 13);
            this.lblCity.TabIndex = 57;
            this.lblCity.Text = "City";
            this.lblCity.Visible = false;
            // 
            // txtSocialSecurity
            // 
            this.txtSocialSecurity.Location = new System.Drawing.Point(115, 746);
            this.txtSocialSecurity.Name = "txtSocialSecurity";
            this.txtSocialSecurity.Size = new System.Drawing.Size(204, 20);
            this.txtSocialSecurity.TabIndex = 26;
            this.txtSocialSecurity.Visible = false;
            this.txtSocialSecurity.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblSocialSecurity
            // 
            this.lblSocialSecurity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSocialSecurity.AutoSize = true;
            this.lblSocialSecurity.Location = new System.Drawing.Point(3, 749);
            this.lblSocialSecurity.Name = "lblSocialSecurity";
            this.lblSocialSecurity.Size = new System.Drawing.Size(87, 13);
            this.lblSocialSecurity.TabIndex = 47;
            this.lblSocialSecurity.Text = "Social Security #";
            this.lblSocialSecurity.Visible = false;
            // 
            // txtCOD
            // 
            this.txtCOD.Location = new System.Drawing.Point(115, 720);
            this.txtCOD.Name = "txtCOD";
            this.txtCOD.Size = new System.Drawing.Size(204, 20);
            this.txtCOD.TabIndex = 25;
            this.txtCOD.Visible = false;
            this.txtCOD.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblCOD
            // 
            this.lblCOD.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCOD.AutoSize = true;
            this.lblCOD.Location = new System.Drawing.Point(3, 723);
            this.lblCOD.Name = "lblCOD";
            this.lblCOD.Size = new System.Drawing.Size(39, 13);
            this.lblCOD.TabIndex = 45;
            this.lblCOD.Text = "C.O.D.";
            this.lblCOD.Visible = false;
            // 
            // txtMICR
            // 
            this.txtMICR.Location = new System.Drawing.Point(115, 694);
            this.txtMICR.Name = "txtMICR";
            this.txtMICR.Size = new System.Drawing.Size(204, 20);
            this.txtMICR.TabIndex = 24;
            this.txtMICR.Visible = false;
            this.txtMICR.Leave += new System.EventHandler(this.txtMICR_Leave);
            // 
            // lblMICR
            // 
            this.lblMICR.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMICR.AutoSize = true;
            this.lblMICR.Location = new System.Drawing.Point(3, 697);
            this.lblMICR.Name = "lblMICR";
            this.lblMICR.Size = new System.Drawing.Size(76, 13);
            this.lblMICR.TabIndex = 43;
            this.lblMICR.Text = "Check Reader";
            this.lblMICR.Visible = false;
            // 
            // txtMilitaryId
            // 
            this.txtMilitaryId.Location = new System.Drawing.Point(115, 668);
            this.txtMilitaryId.Name = "txtMilitaryId";
            this.txtMilitaryId.Size = new System.Drawing.Size(204, 20);
            this.txtMilitaryId.TabIndex = 23;
            this.txtMilitaryId.Visible = false;
            this.txtMilitaryId.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblMilitaryId
            // 
            this.lblMilitaryId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMilitaryId.AutoSize = true;
            this.lblMilitaryId.Location = new System.Drawing.Point(3, 671);
            this.lblMilitaryId.Name = "lblMilitaryId";
            this.lblMilitaryId.Size = new System.Drawing.Size(51, 13);
            this.lblMilitaryId.TabIndex = 41;
            this.lblMilitaryId.Text = "Military Id";
            this.lblMilitaryId.Visible = false;
            // 
            // txtDriversLicense
            // 
            this.txtDriversLicense.Location = new System.Drawing.Point(115, 642);
            this.txtDriversLicense.Name = "txtDriversLicense";
            this.txtDriversLicense.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDriversLicense.Size = new System.Drawing.Size(204, 20);
            this.txtDriversLicense.TabIndex = 22;
            this.txtDriversLicense.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDriversLicense.Visible = false;
            this.txtDriversLicense.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblDriversLicense
            // 
            this.lblDriversLicense.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDriversLicense.AutoSize = true;
            this.lblDriversLicense.Location = new System.Drawing.Point(3, 645);
            this.lblDriversLicense.Name = "lblDriversLicense";
            this.lblDriversLicense.Size = new System.Drawing.Size(80, 13);
            this.lblDriversLicense.TabIndex = 39;
            this.lblDriversLicense.Text = "Drivers License";
            this.lblDriversLicense.Visible = false;
            // 
            // cmbACHCode
            // 
            this.cmbACHCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbACHCode.FormattingEnabled = true;
            this.cmbACHCode.Items.AddRange(new object[] {
            "ACH",
            "POP",
            "TEL",
            "WEB",
            "CCD",
            "PPD",
            "C21"});
            this.cmbACHCode.Location = new System.Drawing.Point(115, 615);
            this.cmbACHCode.Name = "cmbACHCode";
            this.cmbACHCode.Size = new System.Drawing.Size(69, 21);
            this.cmbACHCode.TabIndex = 21;
            this.cmbACHCode.Visible = false;
            this.cmbACHCode.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblACHCode
            // 
            this.lblACHCode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblACHCode.AutoSize = true;
            this.lblACHCode.Location = new System.Drawing.Point(3, 619);
            this.lblACHCode.Name = "lblACHCode";
            this.lblACHCode.Size = new System.Drawing.Size(44, 13);
            this.lblACHCode.TabIndex = 37;
            this.lblACHCode.Text = "Unused";
            this.lblACHCode.Visible = false;
            // 
            // cmbState
            // 
            this.cmbState.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbState.FormattingEnabled = true;
            this.cmbState.Location = new System.Drawing.Point(115, 964);
            this.cmbState.Name = "cmbState";
            this.cmbState.Size = new System.Drawing.Size(151, 21);
            this.cmbState.TabIndex = 34;
            this.cmbState.Visible = false;
            this.cmbState.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbState_DrawItem);
            this.cmbState.SelectedIndexChanged += new System.EventHandler(this.cmbState_SelectedIndexChanged);
            this.cmbState.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblState
            // 
            this.lblState.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblState.AutoSize = true;
            this.lblState.Location = new System.Drawing.Point(3, 968);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(32, 13);
            this.lblState.TabIndex = 59;
            this.lblState.Text = "State";
            this.lblState.Visible = false;
            // 
            // txtSecCode
            // 
            this.txtSecCode.Location = new System.Drawing.Point(115, 589);
            this.txtSecCode.Name = "txtSecCode";
            this.txtSecCode.Size = new System.Drawing.Size(97, 20);
            this.txtSecCode.TabIndex = 20;
            this.txtSecCode.Visible = false;
            this.txtSecCode.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblSecCode
            // 
            this.lblSecCode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSecCode.AutoSize = true;
            this.lblSecCode.Location = new System.Drawing.Point(3, 592);
            this.lblSecCode.Name = "lblSecCode";
            this.lblSecCode.Size = new System.Drawing.Size(73, 13);
            this.lblSecCode.TabIndex = 35;
            this.lblSecCode.Text = "Security Code";
            this.lblSecCode.Visible = false;
            // 
            // cmbEBTType
            // 
            this.cmbEBTType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEBTType.FormattingEnabled = true;
            this.cmbEBTType.Items.AddRange(new object[] {
            "Food Stamps",
            "CD Purchase",
            "Cash Benefits"});
            this.cmbEBTType.Location = new System.Drawing.Point(115, 562);
            this.cmbEBTType.Name = "cmbEBTType";
            this.cmbEBTType.Size = new System.Drawing.Size(151, 21);
            this.cmbEBTType.TabIndex = 19;
            this.cmbEBTType.Visible = false;
            this.cmbEBTType.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblEBTType
            // 
            this.lblEBTType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblEBTType.AutoSize = true;
            this.lblEBTType.Location = new System.Drawing.Point(3, 566);
            this.lblEBTType.Name = "lblEBTType";
            this.lblEBTType.Size = new System.Drawing.Size(55, 13);
            this.lblEBTType.TabIndex = 33;
            this.lblEBTType.Text = "EBT Type";
            this.lblEBTType.Visible = false;
            // 
            // txtCheckNumber
            // 
            this.txtCheckNumber.Location = new System.Drawing.Point(115, 510);
            this.txtCheckNumber.Name = "txtCheckNumber";
            this.txtCheckNumber.Size = new System.Drawing.Size(97, 20);
            this.txtCheckNumber.TabIndex = 17;
            this.txtCheckNumber.Visible = false;
            this.txtCheckNumber.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblCheckNumber
            // 
            this.lblCheckNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCheckNumber.AutoSize = true;
            this.lblCheckNumber.Location = new System.Drawing.Point(3, 513);
            this.lblCheckNumber.Name = "lblCheckNumber";
            this.lblCheckNumber.Size = new System.Drawing.Size(48, 13);
            this.lblCheckNumber.TabIndex = 29;
            this.lblCheckNumber.Text = "Check #";
            this.lblCheckNumber.Visible = false;
            // 
            // pnlButtonZone
            // 
            this.pnlButtonZone.AutoSize = true;
            this.pnlButtonZone.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tabFields.SetColumnSpan(this.pnlButtonZone, 3);
            this.pnlButtonZone.Controls.Add(this.pnlButtons);
            this.pnlButtonZone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtonZone.Location = new System.Drawing.Point(0, 1276);
            this.pnlButtonZone.Margin = new System.Windows.Forms.Padding(0);
            this.pnlButtonZone.Name = "pnlButtonZone";
            this.pnlButtonZone.Size = new System.Drawing.Size(454, 90);
            this.pnlButtonZone.TabIndex = 50;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnClear);
            this.pnlButtons.Controls.Add(this.btnSubmit);
            this.pnlButtons.Location = new System.Drawing.Point(106, 18);
            this.pnlButtons.Margin = new System.Windows.Forms.Padding(0);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(243, 80);
            this.pnlButtons.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(165, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(84, 0);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(3, 0);
            this.btnSubmit.Margin = new System.Windows.Forms.Padding(0);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 0;
            this.btnSubmit.Text = "Submit";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // txtTip
            // 
            this.txtTip.Location = new System.Drawing.Point(115, 109);
            this.txtTip.Name = "txtTip";
            this.txtTip.Size = new System.Drawing.Size(69, 20);
            this.txtTip.TabIndex = 3;
            this.txtTip.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTip.Visible = false;
            this.txtTip.TextChanged += new System.EventHandler(this.Update_TxtTotal);
            this.txtTip.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblTip
            // 
            this.lblTip.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new System.Drawing.Point(3, 112);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(61, 13);
            this.lblTip.TabIndex = 5;
            this.lblTip.Text = "Tip Amount";
            this.lblTip.Visible = false;
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new System.Drawing.Point(115, 57);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new System.Drawing.Size(69, 20);
            this.txtAmount.TabIndex = 1;
            this.txtAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtAmount.Visible = false;
            this.txtAmount.TextChanged += new System.EventHandler(this.Update_TxtTotal);
            this.txtAmount.Leave += new System.EventHandler(this.enforce_decimal);
            // 
            // cmbAllowDups
            // 
            this.cmbAllowDups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAllowDups.FormattingEnabled = true;
            this.cmbAllowDups.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.cmbAllowDups.Location = new System.Drawing.Point(115, 1159);
            this.cmbAllowDups.Name = "cmbAllowDups";
            this.cmbAllowDups.Size = new System.Drawing.Size(59, 21);
            this.cmbAllowDups.TabIndex = 47;
            this.cmbAllowDups.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtTicket
            // 
            this.txtTicket.Location = new System.Drawing.Point(115, 1133);
            this.txtTicket.Name = "txtTicket";
            this.txtTicket.Size = new System.Drawing.Size(97, 20);
            this.txtTicket.TabIndex = 46;
            this.txtTicket.Visible = false;
            this.txtTicket.TextChanged += new System.EventHandler(this.ComplicateCreditCardScreen);
            this.txtTicket.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // cmbBusinessCheck
            // 
            this.cmbBusinessCheck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBusinessCheck.FormattingEnabled = true;
            this.cmbBusinessCheck.Items.AddRange(new object[] {
            "Personal",
            "Business",
            "Savings"});
            this.cmbBusinessCheck.Location = new System.Drawing.Point(115, 1096);
            this.cmbBusinessCheck.Name = "cmbBusinessCheck";
            this.cmbBusinessCheck.Size = new System.Drawing.Size(59, 21);
            this.cmbBusinessCheck.TabIndex = 39;
            this.cmbBusinessCheck.Visible = false;
            this.cmbBusinessCheck.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(115, 1070);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(203, 20);
            this.txtEmail.TabIndex = 38;
            this.txtEmail.Visible = false;
            this.txtEmail.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new System.Drawing.Point(115, 1044);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(151, 20);
            this.txtPhone.TabIndex = 37;
            this.txtPhone.Visible = false;
            this.txtPhone.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtZipcode
            // 
            this.txtZipcode.Location = new System.Drawing.Point(115, 991);
            this.txtZipcode.Name = "txtZipcode";
            this.txtZipcode.Size = new System.Drawing.Size(97, 20);
            this.txtZipcode.TabIndex = 35;
            this.txtZipcode.Visible = false;
            this.txtZipcode.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtStreet
            // 
            this.txtStreet.Location = new System.Drawing.Point(115, 912);
            this.txtStreet.Name = "txtStreet";
            this.txtStreet.Size = new System.Drawing.Size(204, 20);
            this.txtStreet.TabIndex = 32;
            this.txtStreet.Visible = false;
            this.txtStreet.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtAccount
            // 
            this.txtAccount.Location = new System.Drawing.Point(115, 484);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new System.Drawing.Size(204, 20);
            this.txtAccount.TabIndex = 16;
            this.txtAccount.Visible = false;
            this.txtAccount.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtRouting
            // 
            this.txtRouting.Location = new System.Drawing.Point(115, 458);
            this.txtRouting.Name = "txtRouting";
            this.txtRouting.Size = new System.Drawing.Size(204, 20);
            this.txtRouting.TabIndex = 15;
            this.txtRouting.Visible = false;
            this.txtRouting.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtCardNumber
            // 
            this.txtCardNumber.Location = new System.Drawing.Point(115, 379);
            this.txtCardNumber.Name = "txtCardNumber";
            this.txtCardNumber.Size = new System.Drawing.Size(204, 20);
            this.txtCardNumber.TabIndex = 12;
            this.txtCardNumber.Visible = false;
            this.txtCardNumber.TextChanged += new System.EventHandler(this.ComplicateCreditCardScreen);
            this.txtCardNumber.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtInvoice
            // 
            this.txtInvoice.Location = new System.Drawing.Point(115, 264);
            this.txtInvoice.Name = "txtInvoice";
            this.txtInvoice.Size = new System.Drawing.Size(97, 20);
            this.txtInvoice.TabIndex = 8;
            this.txtInvoice.Visible = false;
            this.txtInvoice.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblName
            // 
            this.lblName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(3, 889);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(81, 13);
            this.lblName.TabIndex = 54;
            this.lblName.Text = "Name (first/last)";
            this.lblName.Visible = false;
            // 
            // lblStreet
            // 
            this.lblStreet.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblStreet.AutoSize = true;
            this.lblStreet.Location = new System.Drawing.Point(3, 915);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new System.Drawing.Size(65, 13);
            this.lblStreet.TabIndex = 55;
            this.lblStreet.Text = "Billing Street";
            this.lblStreet.Visible = false;
            // 
            // lblZipcode
            // 
            this.lblZipcode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblZipcode.AutoSize = true;
            this.lblZipcode.Location = new System.Drawing.Point(3, 994);
            this.lblZipcode.Name = "lblZipcode";
            this.lblZipcode.Size = new System.Drawing.Size(76, 13);
            this.lblZipcode.TabIndex = 61;
            this.lblZipcode.Text = "Billing Zipcode";
            this.lblZipcode.Visible = false;
            // 
            // lblPhone
            // 
            this.lblPhone.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPhone.AutoSize = true;
            this.lblPhone.Location = new System.Drawing.Point(3, 1047);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new System.Drawing.Size(78, 13);
            this.lblPhone.TabIndex = 65;
            this.lblPhone.Text = "Phone Number";
            this.lblPhone.Visible = false;
            // 
            // lblEmail
            // 
            this.lblEmail.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblEmail.AutoSize = true;
            this.lblEmail.Location = new System.Drawing.Point(3, 1073);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(73, 13);
            this.lblEmail.TabIndex = 67;
            this.lblEmail.Text = "Email Address";
            this.lblEmail.Visible = false;
            // 
            // lblBusinessCheck
            // 
            this.lblBusinessCheck.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblBusinessCheck.AutoSize = true;
            this.lblBusinessCheck.Location = new System.Drawing.Point(3, 1100);
            this.lblBusinessCheck.Name = "lblBusinessCheck";
            this.lblBusinessCheck.Size = new System.Drawing.Size(65, 13);
            this.lblBusinessCheck.TabIndex = 69;
            this.lblBusinessCheck.Text = "Check Type";
            this.lblBusinessCheck.Visible = false;
            // 
            // lblTicket
            // 
            this.lblTicket.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTicket.AutoSize = true;
            this.lblTicket.Location = new System.Drawing.Point(3, 1136);
            this.lblTicket.Name = "lblTicket";
            this.lblTicket.Size = new System.Drawing.Size(47, 13);
            this.lblTicket.TabIndex = 71;
            this.lblTicket.Text = "Ticket #";
            this.lblTicket.Visible = false;
            // 
            // lblAllowDuplicates
            // 
            this.lblAllowDuplicates.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAllowDuplicates.AutoSize = true;
            this.lblAllowDuplicates.Location = new System.Drawing.Point(3, 1163);
            this.lblAllowDuplicates.Name = "lblAllowDuplicates";
            this.lblAllowDuplicates.Size = new System.Drawing.Size(85, 13);
            this.lblAllowDuplicates.TabIndex = 73;
            this.lblAllowDuplicates.Text = "Allow Duplicates";
            this.lblAllowDuplicates.Visible = false;
            // 
            // lblOldCardNumber
            // 
            this.lblOldCardNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblOldCardNumber.AutoSize = true;
            this.lblOldCardNumber.Location = new System.Drawing.Point(3, 408);
            this.lblOldCardNumber.Name = "lblOldCardNumber";
            this.lblOldCardNumber.Size = new System.Drawing.Size(88, 13);
            this.lblOldCardNumber.TabIndex = 22;
            this.lblOldCardNumber.Text = "Old Card Number";
            this.lblOldCardNumber.Visible = false;
            // 
            // lblExpireDate
            // 
            this.lblExpireDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblExpireDate.AutoSize = true;
            this.lblExpireDate.Location = new System.Drawing.Point(3, 435);
            this.lblExpireDate.Name = "lblExpireDate";
            this.lblExpireDate.Size = new System.Drawing.Size(62, 13);
            this.lblExpireDate.TabIndex = 24;
            this.lblExpireDate.Text = "Expire Date";
            this.lblExpireDate.Visible = false;
            // 
            // lblRouting
            // 
            this.lblRouting.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblRouting.AutoSize = true;
            this.lblRouting.Location = new System.Drawing.Point(3, 461);
            this.lblRouting.Name = "lblRouting";
            this.lblRouting.Size = new System.Drawing.Size(54, 13);
            this.lblRouting.TabIndex = 25;
            this.lblRouting.Text = "Routing #";
            this.lblRouting.Visible = false;
            // 
            // lblAccount
            // 
            this.lblAccount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAccount.AutoSize = true;
            this.lblAccount.Location = new System.Drawing.Point(3, 487);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(57, 13);
            this.lblAccount.TabIndex = 27;
            this.lblAccount.Text = "Account #";
            this.lblAccount.Visible = false;
            // 
            // lblInvoice
            // 
            this.lblInvoice.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblInvoice.AutoSize = true;
            this.lblInvoice.Location = new System.Drawing.Point(3, 267);
            this.lblInvoice.Name = "lblInvoice";
            this.lblInvoice.Size = new System.Drawing.Size(52, 13);
            this.lblInvoice.TabIndex = 12;
            this.lblInvoice.Text = "Invoice #";
            this.lblInvoice.Visible = false;
            // 
            // lblCardNumber
            // 
            this.lblCardNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCardNumber.AutoSize = true;
            this.lblCardNumber.Location = new System.Drawing.Point(3, 382);
            this.lblCardNumber.Name = "lblCardNumber";
            this.lblCardNumber.Size = new System.Drawing.Size(69, 13);
            this.lblCardNumber.TabIndex = 20;
            this.lblCardNumber.Text = "Card Number";
            this.lblCardNumber.Visible = false;
            // 
            // lblPoints
            // 
            this.lblPoints.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPoints.AutoSize = true;
            this.lblPoints.Location = new System.Drawing.Point(3, 86);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.Size = new System.Drawing.Size(36, 13);
            this.lblPoints.TabIndex = 3;
            this.lblPoints.Text = "Points";
            this.lblPoints.Visible = false;
            // 
            // lblError
            // 
            this.lblError.AutoEllipsis = true;
            this.tabFields.SetColumnSpan(this.lblError, 3);
            this.lblError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(3, 30);
            this.lblError.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(448, 23);
            this.lblError.TabIndex = 0;
            this.lblError.Text = "...";
            this.lblError.Click += new System.EventHandler(this.lblError_Click);
            // 
            // lblAmount
            // 
            this.lblAmount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAmount.AutoSize = true;
            this.lblAmount.Location = new System.Drawing.Point(3, 60);
            this.lblAmount.Name = "lblAmount";
            this.lblAmount.Size = new System.Drawing.Size(43, 13);
            this.lblAmount.TabIndex = 1;
            this.lblAmount.Text = "Amount";
            this.lblAmount.Visible = false;
            // 
            // txtPoint
            // 
            this.txtPoint.Location = new System.Drawing.Point(115, 83);
            this.txtPoint.Name = "txtPoint";
            this.txtPoint.Size = new System.Drawing.Size(69, 20);
            this.txtPoint.TabIndex = 2;
            this.txtPoint.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPoint.Visible = false;
            this.txtPoint.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // pnlName
            // 
            this.pnlName.Controls.Add(this.txtFirstName);
            this.pnlName.Controls.Add(this.txtLastName);
            this.pnlName.Location = new System.Drawing.Point(112, 883);
            this.pnlName.Margin = new System.Windows.Forms.Padding(0);
            this.pnlName.Name = "pnlName";
            this.pnlName.Size = new System.Drawing.Size(217, 26);
            this.pnlName.TabIndex = 31;
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(3, 3);
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(97, 20);
            this.txtFirstName.TabIndex = 0;
            this.txtFirstName.Visible = false;
            this.txtFirstName.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(107, 3);
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(97, 20);
            this.txtLastName.TabIndex = 1;
            this.txtLastName.Visible = false;
            this.txtLastName.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // pnlExpireDateCvv2
            // 
            this.pnlExpireDateCvv2.Controls.Add(this.cmbExpMonth);
            this.pnlExpireDateCvv2.Controls.Add(this.cmbExpYear);
            this.pnlExpireDateCvv2.Controls.Add(this.lblCvv2);
            this.pnlExpireDateCvv2.Controls.Add(this.txtCvv2);
            this.pnlExpireDateCvv2.Location = new System.Drawing.Point(112, 428);
            this.pnlExpireDateCvv2.Margin = new System.Windows.Forms.Padding(0);
            this.pnlExpireDateCvv2.Name = "pnlExpireDateCvv2";
            this.pnlExpireDateCvv2.Size = new System.Drawing.Size(217, 27);
            this.pnlExpireDateCvv2.TabIndex = 14;
            this.pnlExpireDateCvv2.Visible = false;
            // 
            // cmbExpMonth
            // 
            this.cmbExpMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExpMonth.FormattingEnabled = true;
            this.cmbExpMonth.Location = new System.Drawing.Point(3, 3);
            this.cmbExpMonth.Name = "cmbExpMonth";
            this.cmbExpMonth.Size = new System.Drawing.Size(45, 21);
            this.cmbExpMonth.TabIndex = 0;
            this.cmbExpMonth.Visible = false;
            this.cmbExpMonth.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // cmbExpYear
            // 
            this.cmbExpYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExpYear.FormattingEnabled = true;
            this.cmbExpYear.Location = new System.Drawing.Point(54, 3);
            this.cmbExpYear.Name = "cmbExpYear";
            this.cmbExpYear.Size = new System.Drawing.Size(59, 21);
            this.cmbExpYear.TabIndex = 1;
            this.cmbExpYear.Visible = false;
            this.cmbExpYear.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // lblCvv2
            // 
            this.lblCvv2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCvv2.AutoSize = true;
            this.lblCvv2.Location = new System.Drawing.Point(119, 5);
            this.lblCvv2.Name = "lblCvv2";
            this.lblCvv2.Size = new System.Drawing.Size(32, 13);
            this.lblCvv2.TabIndex = 2;
            this.lblCvv2.Text = "Cvv2";
            this.lblCvv2.Visible = false;
            // 
            // txtCvv2
            // 
            this.txtCvv2.Location = new System.Drawing.Point(157, 3);
            this.txtCvv2.Name = "txtCvv2";
            this.txtCvv2.Size = new System.Drawing.Size(47, 20);
            this.txtCvv2.TabIndex = 3;
            this.txtCvv2.Visible = false;
            this.txtCvv2.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // pnlModeSelect
            // 
            this.pnlModeSelect.AutoSize = true;
            this.pnlModeSelect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tabFields.SetColumnSpan(this.pnlModeSelect, 3);
            this.pnlModeSelect.Controls.Add(this.tabModeSelect);
            this.pnlModeSelect.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlModeSelect.Location = new System.Drawing.Point(3, 3);
            this.pnlModeSelect.Name = "pnlModeSelect";
            this.pnlModeSelect.Size = new System.Drawing.Size(448, 23);
            this.pnlModeSelect.TabIndex = 82;
            // 
            // tabModeSelect
            // 
            this.tabModeSelect.AutoSize = true;
            this.tabModeSelect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tabModeSelect.ColumnCount = 4;
            this.tabModeSelect.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabModeSelect.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tabModeSelect.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabModeSelect.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tabModeSelect.Controls.Add(this.btnModeKeyed, 3, 0);
            this.tabModeSelect.Controls.Add(this.btnModeSwipeChip, 0, 0);
            this.tabModeSelect.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabModeSelect.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tabModeSelect.Location = new System.Drawing.Point(0, 0);
            this.tabModeSelect.Name = "tabModeSelect";
            this.tabModeSelect.RowCount = 1;
            this.tabModeSelect.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabModeSelect.Size = new System.Drawing.Size(448, 23);
            this.tabModeSelect.TabIndex = 0;
            // 
            // btnModeKeyed
            // 
            this.btnModeKeyed.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnModeKeyed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnModeKeyed.Location = new System.Drawing.Point(373, 0);
            this.btnModeKeyed.Margin = new System.Windows.Forms.Padding(0);
            this.btnModeKeyed.Name = "btnModeKeyed";
            this.btnModeKeyed.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnModeKeyed.Size = new System.Drawing.Size(75, 23);
            this.btnModeKeyed.TabIndex = 15;
            this.btnModeKeyed.Text = "Keyed";
            this.btnModeKeyed.UseVisualStyleBackColor = true;
            this.btnModeKeyed.Click += new System.EventHandler(this.btnModeKeyed_Click);
            // 
            // btnModeSwipeChip
            // 
            this.btnModeSwipeChip.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnModeSwipeChip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnModeSwipeChip.Location = new System.Drawing.Point(0, 0);
            this.btnModeSwipeChip.Margin = new System.Windows.Forms.Padding(0);
            this.btnModeSwipeChip.Name = "btnModeSwipeChip";
            this.btnModeSwipeChip.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnModeSwipeChip.Size = new System.Drawing.Size(96, 23);
            this.btnModeSwipeChip.TabIndex = 0;
            this.btnModeSwipeChip.Text = "Swipe / Chip";
            this.btnModeSwipeChip.UseVisualStyleBackColor = true;
            this.btnModeSwipeChip.Click += new System.EventHandler(this.btnModeSwipeChip_Click);
            // 
            // txtOldCardNumber
            // 
            this.txtOldCardNumber.Location = new System.Drawing.Point(115, 405);
            this.txtOldCardNumber.Name = "txtOldCardNumber";
            this.txtOldCardNumber.Size = new System.Drawing.Size(204, 20);
            this.txtOldCardNumber.TabIndex = 13;
            this.txtOldCardNumber.Visible = false;
            this.txtOldCardNumber.Leave += new System.EventHandler(this.clientside_validate);
            // 
            // pnlSecCodes
            // 
            this.pnlSecCodes.Controls.Add(this.tabSecCodes);
            this.pnlSecCodes.Location = new System.Drawing.Point(162, 0);
            this.pnlSecCodes.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSecCodes.Name = "pnlSecCodes";
            this.tabButtons.SetRowSpan(this.pnlSecCodes, 10);
            this.pnlSecCodes.Size = new System.Drawing.Size(75, 212);
            this.pnlSecCodes.TabIndex = 24;
            this.pnlSecCodes.Visible = false;
            // 
            // tabSecCodes
            // 
            this.tabSecCodes.ColumnCount = 1;
            this.tabSecCodes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabSecCodes.Controls.Add(this.btnSecCode06, 0, 5);
            this.tabSecCodes.Controls.Add(this.btnSecCode05, 0, 4);
            this.tabSecCodes.Controls.Add(this.btnSecCode04, 0, 3);
            this.tabSecCodes.Controls.Add(this.btnSecCode03, 0, 2);
            this.tabSecCodes.Controls.Add(this.btnSecCode02, 0, 1);
            this.tabSecCodes.Controls.Add(this.btnSecCode01, 0, 0);
            this.tabSecCodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSecCodes.Location = new System.Drawing.Point(0, 0);
            this.tabSecCodes.Margin = new System.Windows.Forms.Padding(0);
            this.tabSecCodes.Name = "tabSecCodes";
            this.tabSecCodes.RowCount = 7;
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tabSecCodes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabSecCodes.Size = new System.Drawing.Size(75, 212);
            this.tabSecCodes.TabIndex = 0;
            // 
            // btnSecCode06
            // 
            this.btnSecCode06.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSecCode06.Location = new System.Drawing.Point(3, 148);
            this.btnSecCode06.Name = "btnSecCode06";
            this.btnSecCode06.Size = new System.Drawing.Size(69, 23);
            this.btnSecCode06.TabIndex = 5;
            this.btnSecCode06.UseVisualStyleBackColor = true;
            this.btnSecCode06.Click += new System.EventHandler(this.SecCode_Button_Click);
            // 
            // btnSecCode05
            // 
            this.btnSecCode05.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSecCode05.Location = new System.Drawing.Point(3, 119);
            this.btnSecCode05.Name = "btnSecCode05";
            this.btnSecCode05.Size = new System.Drawing.Size(69, 23);
            this.btnSecCode05.TabIndex = 4;
            this.btnSecCode05.UseVisualStyleBackColor = true;
            this.btnSecCode05.Click += new System.EventHandler(this.SecCode_Button_Click);
            // 
            // btnSecCode04
            // 
            this.btnSecCode04.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSecCode04.Location = new System.Drawing.Point(3, 90);
            this.btnSecCode04.Name = "btnSecCode04";
            this.btnSecCode04.Size = new System.Drawing.Size(69, 23);
            this.btnSecCode04.TabIndex = 3;
            this.btnSecCode04.UseVisualStyleBackColor = true;
            this.btnSecCode04.Click += new System.EventHandler(this.SecCode_Button_Click);
            // 
            // btnSecCode03
            // 
            this.btnSecCode03.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSecCode03.Location = new System.Drawing.Point(3, 61);
            this.btnSecCode03.Name = "btnSecCode03";
            this.btnSecCode03.Size = new System.Drawing.Size(69, 23);
            this.btnSecCode03.TabIndex = 2;
            this.btnSecCode03.UseVisualStyleBackColor = true;
            this.btnSecCode03.Click += new System.EventHandler(this.SecCode_Button_Click);
            // 
            // btnSecCode02
            // 
            this.btnSecCode02.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSecCode02.Location = new System.Drawing.Point(3, 32);
            this.btnSecCode02.Name = "btnSecCode02";
            this.btnSecCode02.Size = new System.Drawing.Size(69, 23);
            this.btnSecCode02.TabIndex = 1;
            this.btnSecCode02.UseVisualStyleBackColor = true;
            this.btnSecCode02.Click += new System.EventHandler(this.SecCode_Button_Click);
            // 
            // btnSecCode01
            // 
            this.btnSecCode01.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSecCode01.Location = new System.Drawing.Point(3, 3);
            this.btnSecCode01.Name = "btnSecCode01";
            this.btnSecCode01.Size = new System.Drawing.Size(69, 23);
            this.btnSecCode01.TabIndex = 0;
            this.btnSecCode01.UseVisualStyleBackColor = true;
            this.btnSecCode01.Click += new System.EventHandler(this.SecCode_Button_Click);
            // 
            // pnlControls
            // 
            this.pnlControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.pnlControls.Controls.Add(this.lblClerkname);
            this.pnlControls.Controls.Add(this.picThumb);
            this.pnlControls.Controls.Add(this.lblFontLarger);
            this.pnlControls.Controls.Add(this.lblFontSmaller);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlControls.Location = new System.Drawing.Point(0, 832);
            this.pnlControls.Margin = new System.Windows.Forms.Padding(0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(862, 20);
            this.pnlControls.TabIndex = 36;
            // 
            // lblClerkname
            // 
            this.lblClerkname.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClerkname.Location = new System.Drawing.Point(692, 0);
            this.lblClerkname.Name = "lblClerkname";
            this.lblClerkname.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.lblClerkname.Size = new System.Drawing.Size(150, 20);
            this.lblClerkname.TabIndex = 2;
            this.lblClerkname.Text = "...";
            this.lblClerkname.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picThumb
            // 
            this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
            this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
            this.picThumb.Location = new System.Drawing.Point(842, 0);
            this.picThumb.Margin = new System.Windows.Forms.Padding(0);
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
            this.lblFontLarger.TabIndex = 1;
            this.lblFontLarger.Text = "A";
            // 
            // lblFontSmaller
            // 
            this.lblFontSmaller.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFontSmaller.Location = new System.Drawing.Point(2, 4);
            this.lblFontSmaller.Margin = new System.Windows.Forms.Padding(0);
            this.lblFontSmaller.Name = "lblFontSmaller";
            this.lblFontSmaller.Size = new System.Drawing.Size(14, 14);
            this.lblFontSmaller.TabIndex = 0;
            this.lblFontSmaller.Text = "A";
            this.lblFontSmaller.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // frmPointOfSale
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(862, 852);
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlControls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "frmPointOfSale";
            this.Text = "frmPointOfSale";
            this.Resize += new System.EventHandler(this.frmPointOfSale_Resize);
            this.pnlWorkspace.ResumeLayout(false);
            this.pnlWorkspace.PerformLayout();
            this.tabButtons.ResumeLayout(false);
            this.pnlFields.ResumeLayout(false);
            this.pnlFields.PerformLayout();
            this.tabFields.ResumeLayout(false);
            this.tabFields.PerformLayout();
            this.pnlSurcharge.ResumeLayout(false);
            this.pnlSurcharge.PerformLayout();
            this.pnlDOB.ResumeLayout(false);
            this.pnlDOB.PerformLayout();
            this.pnlButtonZone.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlName.ResumeLayout(false);
            this.pnlName.PerformLayout();
            this.pnlExpireDateCvv2.ResumeLayout(false);
            this.pnlExpireDateCvv2.PerformLayout();
            this.pnlModeSelect.ResumeLayout(false);
            this.pnlModeSelect.PerformLayout();
            this.tabModeSelect.ResumeLayout(false);
            this.pnlSecCodes.ResumeLayout(false);
            this.tabSecCodes.ResumeLayout(false);
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
