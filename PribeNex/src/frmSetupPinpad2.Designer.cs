using System.Windows.Forms;

namespace PribeNex
{
    partial class frmSetupPinpad2
    {
        void InitializeComponent()
        {
			this.pnlTitle = new System.Windows.Forms.Panel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlWorkspace = new System.Windows.Forms.Panel();
			this.tabControls_9 = new System.Windows.Forms.TableLayoutPanel();
			this.cmbWIC = new System.Windows.Forms.ComboBox();
			this.lblWICValue = new System.Windows.Forms.Label();
			this.lblFoodStampsValue = new System.Windows.Forms.Label();
			this.cmbFoodStamps = new System.Windows.Forms.ComboBox();
			this.lblEBTValue = new System.Windows.Forms.Label();
			this.cmbEBT = new System.Windows.Forms.ComboBox();
			this.lblWIC = new System.Windows.Forms.Label();
			this.lblFoodStamps = new System.Windows.Forms.Label();
			this.lblEbt = new System.Windows.Forms.Label();
			this.lblQuickChip = new System.Windows.Forms.Label();
			this.lblRequireEncryptionValue = new System.Windows.Forms.Label();
			this.lblCVV2PromptValue = new System.Windows.Forms.Label();
			this.lblZipPromptValue = new System.Windows.Forms.Label();
			this.lblAddressPromptValue = new System.Windows.Forms.Label();
			this.lblGetSignatureValue = new System.Windows.Forms.Label();
			this.lblComfirmTotalsValue = new System.Windows.Forms.Label();
			this.lblTipPromptValue = new System.Windows.Forms.Label();
			this.lblCashbackValue = new System.Windows.Forms.Label();
			this.lblContactlessValue = new System.Windows.Forms.Label();
			this.lblReceiptValue = new System.Windows.Forms.Label();
			this.lblSurchargeValue = new System.Windows.Forms.Label();
			this.lblGiftCardsValue = new System.Windows.Forms.Label();
			this.lblPINDebitValue = new System.Windows.Forms.Label();
			this.lblCreditValue = new System.Windows.Forms.Label();
			this.lblSwipeEnabledValue = new System.Windows.Forms.Label();
			this.lblEMVOnRefund2 = new System.Windows.Forms.Label();
			this.lblEMVEnabledValue = new System.Windows.Forms.Label();
			this.cmbRequireEncryption = new System.Windows.Forms.ComboBox();
			this.lblPinPadReqireEncryption = new System.Windows.Forms.Label();
			this.cmbCVV2Prompt = new System.Windows.Forms.ComboBox();
			this.lblCVV2Prompt = new System.Windows.Forms.Label();
			this.cmbZipPrompt = new System.Windows.Forms.ComboBox();
			this.lblZipPrompt = new System.Windows.Forms.Label();
			this.cmbAddressPrompt = new System.Windows.Forms.ComboBox();
			this.lblAddressPrompt = new System.Windows.Forms.Label();
			this.cmbPinPadSignature = new System.Windows.Forms.ComboBox();
			this.lblPinPadSignature = new System.Windows.Forms.Label();
			this.cmbConfirmTotals = new System.Windows.Forms.ComboBox();
			this.lblConfirmTotals = new System.Windows.Forms.Label();
			this.cmbTipPrompt = new System.Windows.Forms.ComboBox();
			this.lblTipPrompt = new System.Windows.Forms.Label();
			this.cmbCashback = new System.Windows.Forms.ComboBox();
			this.lblCashback = new System.Windows.Forms.Label();
			this.cmbContactless = new System.Windows.Forms.ComboBox();
			this.cmbReceipt = new System.Windows.Forms.ComboBox();
			this.lblSurchargeWeb = new System.Windows.Forms.Label();
			this.cmbGiftCards = new System.Windows.Forms.ComboBox();
			this.cmbPinDebit = new System.Windows.Forms.ComboBox();
			this.cmbCredit = new System.Windows.Forms.ComboBox();
			this.cmbSwipeEnabled = new System.Windows.Forms.ComboBox();
			this.cmbEMVOnRefund = new System.Windows.Forms.ComboBox();
			this.cmbEMVEnabled = new System.Windows.Forms.ComboBox();
			this.lblContactless = new System.Windows.Forms.Label();
			this.lblReceipt = new System.Windows.Forms.Label();
			this.lblSurcharge = new System.Windows.Forms.Label();
			this.lblGiftCards = new System.Windows.Forms.Label();
			this.lblPinDebit = new System.Windows.Forms.Label();
			this.lblCredit = new System.Windows.Forms.Label();
			this.lblSwipeEnabled = new System.Windows.Forms.Label();
			this.lblEMVonRefund = new System.Windows.Forms.Label();
			this.lblEMVEnabled = new System.Windows.Forms.Label();
			this.cmbQuickChip = new System.Windows.Forms.ComboBox();
			this.lblQuickChipValue = new System.Windows.Forms.Label();
			this.lblConvenienceFee = new System.Windows.Forms.Label();
			this.lblConvenienceFeeWeb = new System.Windows.Forms.Label();
			this.lblConvenienceFeeValue = new System.Windows.Forms.Label();
			this.tabControls_8 = new System.Windows.Forms.TableLayoutPanel();
			this.lblPinPadTypeViewValue = new System.Windows.Forms.Label();
			this.lblPinPadTypeView = new System.Windows.Forms.Label();
			this.tabControls_7 = new System.Windows.Forms.TableLayoutPanel();
			this.cmbPinPadDefinitions = new System.Windows.Forms.ComboBox();
			this.lblPinPadDefinitions = new System.Windows.Forms.Label();
			this.cmbVPNIDs = new System.Windows.Forms.ComboBox();
			this.lblVPNIDs = new System.Windows.Forms.Label();
			this.btnReloadVPNIdsPinpads = new System.Windows.Forms.Button();
			this.txtVPNPassword = new System.Windows.Forms.TextBox();
			this.lblVPNPassword = new System.Windows.Forms.Label();
			this.txtVPNUsername = new System.Windows.Forms.TextBox();
			this.lblVPNUsername = new System.Windows.Forms.Label();
			this.tabControls_6 = new System.Windows.Forms.TableLayoutPanel();
			this.cmbConnectionLifespan = new System.Windows.Forms.ComboBox();
			this.lblConnectionLifespan = new System.Windows.Forms.Label();
			this.tabControls_5 = new System.Windows.Forms.TableLayoutPanel();
			this.lblPort = new System.Windows.Forms.Label();
			this.lblTCPIP = new System.Windows.Forms.Label();
			this.chkSSL = new System.Windows.Forms.CheckBox();
			this.txtPinPadIPPort = new System.Windows.Forms.TextBox();
			this.txtPinPadIPAddress = new System.Windows.Forms.TextBox();
			this.lblTCPConfig = new System.Windows.Forms.Label();
			this.tabControls_4 = new System.Windows.Forms.TableLayoutPanel();
			this.lblUSBAutoDetect = new System.Windows.Forms.Label();
			this.lblUSBProductID = new System.Windows.Forms.Label();
			this.lblUSBVendorID = new System.Windows.Forms.Label();
			this.lblUSBConfig = new System.Windows.Forms.Label();
			this.cmbUSBAutoDetect = new System.Windows.Forms.ComboBox();
			this.txtUSBProductID = new System.Windows.Forms.TextBox();
			this.txtUSBVendorID = new System.Windows.Forms.TextBox();
			this.tabControls_3 = new System.Windows.Forms.TableLayoutPanel();
			this.cmbPinPadParity = new System.Windows.Forms.ComboBox();
			this.cmbPinPadStopBits = new System.Windows.Forms.ComboBox();
			this.cmbPinPadDataBits = new System.Windows.Forms.ComboBox();
			this.cmbPinPadBaudRate = new System.Windows.Forms.ComboBox();
			this.cmbPinPadComPort = new System.Windows.Forms.ComboBox();
			this.lbl_pinpad_parity = new System.Windows.Forms.Label();
			this.lbl_pinpad_stopbits = new System.Windows.Forms.Label();
			this.lbl_pinpad_databits = new System.Windows.Forms.Label();
			this.lbl_pinpad_baud = new System.Windows.Forms.Label();
			this.lbl_pinpad_port = new System.Windows.Forms.Label();
			this.lblSerialConfig = new System.Windows.Forms.Label();
			this.tabControls_2 = new System.Windows.Forms.TableLayoutPanel();
			this.lblIniComPort = new System.Windows.Forms.Label();
			this.lblIniComPortValue = new System.Windows.Forms.Label();
			this.lblPinPadConfigFile = new System.Windows.Forms.Label();
			this.btnViewINI = new System.Windows.Forms.Button();
			this.txtPinPadConfigFile = new System.Windows.Forms.TextBox();
			this.tabControls_1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblDevice = new System.Windows.Forms.Label();
			this.cmbPinPadType = new System.Windows.Forms.ComboBox();
			this.lblPinPadType = new System.Windows.Forms.Label();
			this.cmbPinPadConnection = new System.Windows.Forms.ComboBox();
			this.lblPinPadConnection = new System.Windows.Forms.Label();
			this.pnlDeviceCombo = new System.Windows.Forms.Panel();
			this.cmbDevice = new System.Windows.Forms.ComboBox();
			this.btnDeviceClear = new System.Windows.Forms.Button();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.picThumb = new System.Windows.Forms.PictureBox();
			this.lblFontLarger = new System.Windows.Forms.Label();
			this.lblFontSmaller = new System.Windows.Forms.Label();
			this.pnlFooter = new System.Windows.Forms.Panel();
			this.btnAutoRebootSettings = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnReboot = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.btnComTest = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.pnlTitle.SuspendLayout();
			this.pnlWorkspace.SuspendLayout();
			this.tabControls_9.SuspendLayout();
			this.tabControls_8.SuspendLayout();
			this.tabControls_7.SuspendLayout();
			this.tabControls_6.SuspendLayout();
			this.tabControls_5.SuspendLayout();
			this.tabControls_4.SuspendLayout();
			this.tabControls_3.SuspendLayout();
			this.tabControls_2.SuspendLayout();
			this.tabControls_1.SuspendLayout();
			this.pnlDeviceCombo.SuspendLayout();
			this.pnlControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
			this.pnlFooter.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTitle
			// 
			this.pnlTitle.AutoScroll = true;
			this.pnlTitle.AutoSize = true;
			this.pnlTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
			this.pnlTitle.Controls.Add(this.lblTitle);
			this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTitle.Location = new System.Drawing.Point(0, 0);
			this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
			this.pnlTitle.Name = "pnlTitle";
			this.pnlTitle.Padding = new System.Windows.Forms.Padding(5);
			this.pnlTitle.Size = new System.Drawing.Size(823, 23);
			this.pnlTitle.TabIndex = 35;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.lblTitle.Location = new System.Drawing.Point(4, 5);
			this.lblTitle.Margin = new System.Windows.Forms.Padding(0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(112, 13);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "PINPAD OPTIONS";
			// 
			// pnlWorkspace
			// 
			this.pnlWorkspace.AutoScroll = true;
			this.pnlWorkspace.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.pnlWorkspace.Controls.Add(this.tabControls_9);
			this.pnlWorkspace.Controls.Add(this.tabControls_8);
			this.pnlWorkspace.Controls.Add(this.tabControls_7);
			this.pnlWorkspace.Controls.Add(this.tabControls_6);
			this.pnlWorkspace.Controls.Add(this.tabControls_5);
			this.pnlWorkspace.Controls.Add(this.tabControls_4);
			this.pnlWorkspace.Controls.Add(this.tabControls_3);
			this.pnlWorkspace.Controls.Add(this.tabControls_2);
			this.pnlWorkspace.Controls.Add(this.tabControls_1);
			this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlWorkspace.Location = new System.Drawing.Point(0, 23);
			this.pnlWorkspace.Name = "pnlWorkspace";
			this.pnlWorkspace.Size = new System.Drawing.Size(823, 927);
			this.pnlWorkspace.TabIndex = 109;
			// 
			// tabControls_9
			// 
			this.tabControls_9.AutoSize = true;
			this.tabControls_9.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_9.ColumnCount = 8;
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls_9.Controls.Add(this.cmbWIC, 5, 11);
			this.tabControls_9.Controls.Add(this.lblWICValue, 6, 11);
			this.tabControls_9.Controls.Add(this.lblFoodStampsValue, 6, 10);
			this.tabControls_9.Controls.Add(this.cmbFoodStamps, 5, 10);
			this.tabControls_9.Controls.Add(this.lblEBTValue, 6, 9);
			this.tabControls_9.Controls.Add(this.cmbEBT, 5, 9);
			this.tabControls_9.Controls.Add(this.lblWIC, 4, 11);
			this.tabControls_9.Controls.Add(this.lblFoodStamps, 4, 10);
			this.tabControls_9.Controls.Add(this.lblEbt, 4, 9);
			this.tabControls_9.Controls.Add(this.lblQuickChip, 4, 8);
			this.tabControls_9.Controls.Add(this.lblRequireEncryptionValue, 6, 7);
			this.tabControls_9.Controls.Add(this.lblCVV2PromptValue, 6, 6);
			this.tabControls_9.Controls.Add(this.lblZipPromptValue, 6, 5);
			this.tabControls_9.Controls.Add(this.lblAddressPromptValue, 6, 4);
			this.tabControls_9.Controls.Add(this.lblGetSignatureValue, 6, 3);
			this.tabControls_9.Controls.Add(this.lblComfirmTotalsValue, 6, 2);
			this.tabControls_9.Controls.Add(this.lblTipPromptValue, 6, 1);
			this.tabControls_9.Controls.Add(this.lblCashbackValue, 6, 0);
			this.tabControls_9.Controls.Add(this.lblContactlessValue, 2, 9);
			this.tabControls_9.Controls.Add(this.lblReceiptValue, 2, 8);
			this.tabControls_9.Controls.Add(this.lblSurchargeValue, 2, 6);
			this.tabControls_9.Controls.Add(this.lblGiftCardsValue, 2, 5);
			this.tabControls_9.Controls.Add(this.lblPINDebitValue, 2, 4);
			this.tabControls_9.Controls.Add(this.lblCreditValue, 2, 3);
			this.tabControls_9.Controls.Add(this.lblSwipeEnabledValue, 2, 2);
			this.tabControls_9.Controls.Add(this.lblEMVOnRefund2, 2, 1);
			this.tabControls_9.Controls.Add(this.lblEMVEnabledValue, 2, 0);
			this.tabControls_9.Controls.Add(this.cmbRequireEncryption, 5, 7);
			this.tabControls_9.Controls.Add(this.lblPinPadReqireEncryption, 4, 7);
			this.tabControls_9.Controls.Add(this.cmbCVV2Prompt, 5, 6);
			this.tabControls_9.Controls.Add(this.lblCVV2Prompt, 4, 6);
			this.tabControls_9.Controls.Add(this.cmbZipPrompt, 5, 5);
			this.tabControls_9.Controls.Add(this.lblZipPrompt, 4, 5);
			this.tabControls_9.Controls.Add(this.cmbAddressPrompt, 5, 4);
			this.tabControls_9.Controls.Add(this.lblAddressPrompt, 4, 4);
			this.tabControls_9.Controls.Add(this.cmbPinPadSignature, 5, 3);
			this.tabControls_9.Controls.Add(this.lblPinPadSignature, 4, 3);
			this.tabControls_9.Controls.Add(this.cmbConfirmTotals, 5, 2);
			this.tabControls_9.Controls.Add(this.lblConfirmTotals, 4, 2);
			this.tabControls_9.Controls.Add(this.cmbTipPrompt, 5, 1);
			this.tabControls_9.Controls.Add(this.lblTipPrompt, 4, 1);
			this.tabControls_9.Controls.Add(this.cmbCashback, 5, 0);
			this.tabControls_9.Controls.Add(this.lblCashback, 4, 0);
			this.tabControls_9.Controls.Add(this.cmbContactless, 1, 9);
			this.tabControls_9.Controls.Add(this.cmbReceipt, 1, 8);
			this.tabControls_9.Controls.Add(this.lblSurchargeWeb, 1, 6);
			this.tabControls_9.Controls.Add(this.cmbGiftCards, 1, 5);
			this.tabControls_9.Controls.Add(this.cmbPinDebit, 1, 4);
			this.tabControls_9.Controls.Add(this.cmbCredit, 1, 3);
			this.tabControls_9.Controls.Add(this.cmbSwipeEnabled, 1, 2);
			this.tabControls_9.Controls.Add(this.cmbEMVOnRefund, 1, 1);
			this.tabControls_9.Controls.Add(this.cmbEMVEnabled, 1, 0);
			this.tabControls_9.Controls.Add(this.lblContactless, 0, 9);
			this.tabControls_9.Controls.Add(this.lblReceipt, 0, 8);
			this.tabControls_9.Controls.Add(this.lblSurcharge, 0, 6);
			this.tabControls_9.Controls.Add(this.lblGiftCards, 0, 5);
			this.tabControls_9.Controls.Add(this.lblPinDebit, 0, 4);
			this.tabControls_9.Controls.Add(this.lblCredit, 0, 3);
			this.tabControls_9.Controls.Add(this.lblSwipeEnabled, 0, 2);
			this.tabControls_9.Controls.Add(this.lblEMVonRefund, 0, 1);
			this.tabControls_9.Controls.Add(this.lblEMVEnabled, 0, 0);
			this.tabControls_9.Controls.Add(this.cmbQuickChip, 5, 8);
			this.tabControls_9.Controls.Add(this.lblQuickChipValue, 6, 8);
			this.tabControls_9.Controls.Add(this.lblConvenienceFee, 0, 7);
			this.tabControls_9.Controls.Add(this.lblConvenienceFeeWeb, 1, 7);
			this.tabControls_9.Controls.Add(this.lblConvenienceFeeValue, 2, 7);
			this.tabControls_9.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_9.Location = new System.Drawing.Point(0, 460);
			this.tabControls_9.Name = "tabControls_9";
			this.tabControls_9.RowCount = 12;
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_9.Size = new System.Drawing.Size(823, 360);
			this.tabControls_9.TabIndex = 132;
			// 
			// cmbWIC
			// 
			this.cmbWIC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbWIC.Enabled = false;
			this.cmbWIC.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbWIC.ForeColor = System.Drawing.SystemColors.GrayText;
			this.cmbWIC.FormattingEnabled = true;
			this.cmbWIC.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbWIC.Location = new System.Drawing.Point(529, 333);
			this.cmbWIC.Name = "cmbWIC";
			this.cmbWIC.Size = new System.Drawing.Size(68, 24);
			this.cmbWIC.TabIndex = 201;
			this.cmbWIC.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbWIC.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblWICValue
			// 
			this.lblWICValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblWICValue.AutoSize = true;
			this.lblWICValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblWICValue.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblWICValue.Location = new System.Drawing.Point(622, 331);
			this.lblWICValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblWICValue.Name = "lblWICValue";
			this.lblWICValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblWICValue.Size = new System.Drawing.Size(23, 27);
			this.lblWICValue.TabIndex = 55;
			this.lblWICValue.Text = "...";
			// 
			// lblFoodStampsValue
			// 
			this.lblFoodStampsValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblFoodStampsValue.AutoSize = true;
			this.lblFoodStampsValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblFoodStampsValue.Location = new System.Drawing.Point(622, 301);
			this.lblFoodStampsValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblFoodStampsValue.Name = "lblFoodStampsValue";
			this.lblFoodStampsValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblFoodStampsValue.Size = new System.Drawing.Size(23, 27);
			this.lblFoodStampsValue.TabIndex = 52;
			this.lblFoodStampsValue.Text = "...";
			// 
			// cmbFoodStamps
			// 
			this.cmbFoodStamps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFoodStamps.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbFoodStamps.FormattingEnabled = true;
			this.cmbFoodStamps.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbFoodStamps.Location = new System.Drawing.Point(529, 303);
			this.cmbFoodStamps.Name = "cmbFoodStamps";
			this.cmbFoodStamps.Size = new System.Drawing.Size(68, 24);
			this.cmbFoodStamps.TabIndex = 51;
			this.cmbFoodStamps.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbFoodStamps.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblEBTValue
			// 
			this.lblEBTValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblEBTValue.AutoSize = true;
			this.lblEBTValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEBTValue.Location = new System.Drawing.Point(622, 271);
			this.lblEBTValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblEBTValue.Name = "lblEBTValue";
			this.lblEBTValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblEBTValue.Size = new System.Drawing.Size(23, 27);
			this.lblEBTValue.TabIndex = 49;
			this.lblEBTValue.Text = "...";
			// 
			// cmbEBT
			// 
			this.cmbEBT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEBT.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbEBT.FormattingEnabled = true;
			this.cmbEBT.Location = new System.Drawing.Point(529, 273);
			this.cmbEBT.Name = "cmbEBT";
			this.cmbEBT.Size = new System.Drawing.Size(90, 24);
			this.cmbEBT.TabIndex = 48;
			this.cmbEBT.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbEBT.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblWIC
			// 
			this.lblWIC.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblWIC.AutoSize = true;
			this.lblWIC.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblWIC.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblWIC.Location = new System.Drawing.Point(490, 336);
			this.lblWIC.Margin = new System.Windows.Forms.Padding(0);
			this.lblWIC.Name = "lblWIC";
			this.lblWIC.Size = new System.Drawing.Size(36, 17);
			this.lblWIC.TabIndex = 53;
			this.lblWIC.Text = "WIC";
			this.lblWIC.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblFoodStamps
			// 
			this.lblFoodStamps.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblFoodStamps.AutoSize = true;
			this.lblFoodStamps.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblFoodStamps.Location = new System.Drawing.Point(424, 306);
			this.lblFoodStamps.Margin = new System.Windows.Forms.Padding(0);
			this.lblFoodStamps.Name = "lblFoodStamps";
			this.lblFoodStamps.Size = new System.Drawing.Size(102, 17);
			this.lblFoodStamps.TabIndex = 50;
			this.lblFoodStamps.Text = "Food Stamps";
			this.lblFoodStamps.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblEbt
			// 
			this.lblEbt.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblEbt.AutoSize = true;
			this.lblEbt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEbt.Location = new System.Drawing.Point(488, 276);
			this.lblEbt.Margin = new System.Windows.Forms.Padding(0);
			this.lblEbt.Name = "lblEbt";
			this.lblEbt.Size = new System.Drawing.Size(38, 17);
			this.lblEbt.TabIndex = 47;
			this.lblEbt.Text = "EBT";
			this.lblEbt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblQuickChip
			// 
			this.lblQuickChip.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblQuickChip.AutoSize = true;
			this.lblQuickChip.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblQuickChip.Location = new System.Drawing.Point(412, 246);
			this.lblQuickChip.Margin = new System.Windows.Forms.Padding(0);
			this.lblQuickChip.Name = "lblQuickChip";
			this.lblQuickChip.Size = new System.Drawing.Size(114, 17);
			this.lblQuickChip.TabIndex = 42;
			this.lblQuickChip.Text = "Use QuickChip";
			this.lblQuickChip.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblRequireEncryptionValue
			// 
			this.lblRequireEncryptionValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblRequireEncryptionValue.AutoSize = true;
			this.lblRequireEncryptionValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblRequireEncryptionValue.Location = new System.Drawing.Point(622, 211);
			this.lblRequireEncryptionValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblRequireEncryptionValue.Name = "lblRequireEncryptionValue";
			this.lblRequireEncryptionValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblRequireEncryptionValue.Size = new System.Drawing.Size(23, 27);
			this.lblRequireEncryptionValue.TabIndex = 39;
			this.lblRequireEncryptionValue.Text = "...";
			// 
			// lblCVV2PromptValue
			// 
			this.lblCVV2PromptValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblCVV2PromptValue.AutoSize = true;
			this.lblCVV2PromptValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCVV2PromptValue.Location = new System.Drawing.Point(622, 181);
			this.lblCVV2PromptValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblCVV2PromptValue.Name = "lblCVV2PromptValue";
			this.lblCVV2PromptValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblCVV2PromptValue.Size = new System.Drawing.Size(23, 27);
			this.lblCVV2PromptValue.TabIndex = 34;
			this.lblCVV2PromptValue.Text = "...";
			// 
			// lblZipPromptValue
			// 
			this.lblZipPromptValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblZipPromptValue.AutoSize = true;
			this.lblZipPromptValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblZipPromptValue.Location = new System.Drawing.Point(622, 151);
			this.lblZipPromptValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblZipPromptValue.Name = "lblZipPromptValue";
			this.lblZipPromptValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblZipPromptValue.Size = new System.Drawing.Size(23, 27);
			this.lblZipPromptValue.TabIndex = 29;
			this.lblZipPromptValue.Text = "...";
			// 
			// lblAddressPromptValue
			// 
			this.lblAddressPromptValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblAddressPromptValue.AutoSize = true;
			this.lblAddressPromptValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAddressPromptValue.Location = new System.Drawing.Point(622, 121);
			this.lblAddressPromptValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblAddressPromptValue.Name = "lblAddressPromptValue";
			this.lblAddressPromptValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblAddressPromptValue.Size = new System.Drawing.Size(23, 27);
			this.lblAddressPromptValue.TabIndex = 24;
			this.lblAddressPromptValue.Text = "...";
			// 
			// lblGetSignatureValue
			// 
			this.lblGetSignatureValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblGetSignatureValue.AutoSize = true;
			this.lblGetSignatureValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGetSignatureValue.Location = new System.Drawing.Point(622, 91);
			this.lblGetSignatureValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblGetSignatureValue.Name = "lblGetSignatureValue";
			this.lblGetSignatureValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblGetSignatureValue.Size = new System.Drawing.Size(23, 27);
			this.lblGetSignatureValue.TabIndex = 19;
			this.lblGetSignatureValue.Text = "...";
			// 
			// lblComfirmTotalsValue
			// 
			this.lblComfirmTotalsValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblComfirmTotalsValue.AutoSize = true;
			this.lblComfirmTotalsValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblComfirmTotalsValue.Location = new System.Drawing.Point(622, 61);
			this.lblComfirmTotalsValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblComfirmTotalsValue.Name = "lblComfirmTotalsValue";
			this.lblComfirmTotalsValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblComfirmTotalsValue.Size = new System.Drawing.Size(23, 27);
			this.lblComfirmTotalsValue.TabIndex = 14;
			this.lblComfirmTotalsValue.Text = "...";
			// 
			// lblTipPromptValue
			// 
			this.lblTipPromptValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTipPromptValue.AutoSize = true;
			this.lblTipPromptValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTipPromptValue.Location = new System.Drawing.Point(622, 31);
			this.lblTipPromptValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblTipPromptValue.Name = "lblTipPromptValue";
			this.lblTipPromptValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblTipPromptValue.Size = new System.Drawing.Size(23, 27);
			this.lblTipPromptValue.TabIndex = 9;
			this.lblTipPromptValue.Text = "...";
			// 
			// lblCashbackValue
			// 
			this.lblCashbackValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblCashbackValue.AutoSize = true;
			this.lblCashbackValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCashbackValue.Location = new System.Drawing.Point(622, 1);
			this.lblCashbackValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblCashbackValue.Name = "lblCashbackValue";
			this.lblCashbackValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblCashbackValue.Size = new System.Drawing.Size(23, 27);
			this.lblCashbackValue.TabIndex = 4;
			this.lblCashbackValue.Text = "...";
			// 
			// lblContactlessValue
			// 
			this.lblContactlessValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblContactlessValue.AutoSize = true;
			this.lblContactlessValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblContactlessValue.Location = new System.Drawing.Point(326, 271);
			this.lblContactlessValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblContactlessValue.Name = "lblContactlessValue";
			this.lblContactlessValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblContactlessValue.Size = new System.Drawing.Size(23, 27);
			this.lblContactlessValue.TabIndex = 46;
			this.lblContactlessValue.Text = "...";
			// 
			// lblReceiptValue
			// 
			this.lblReceiptValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblReceiptValue.AutoSize = true;
			this.lblReceiptValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReceiptValue.Location = new System.Drawing.Point(326, 241);
			this.lblReceiptValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblReceiptValue.Name = "lblReceiptValue";
			this.lblReceiptValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblReceiptValue.Size = new System.Drawing.Size(23, 27);
			this.lblReceiptValue.TabIndex = 41;
			this.lblReceiptValue.Text = "...";
			// 
			// lblSurchargeValue
			// 
			this.lblSurchargeValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblSurchargeValue.AutoSize = true;
			this.lblSurchargeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSurchargeValue.Location = new System.Drawing.Point(326, 181);
			this.lblSurchargeValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblSurchargeValue.Name = "lblSurchargeValue";
			this.lblSurchargeValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblSurchargeValue.Size = new System.Drawing.Size(23, 27);
			this.lblSurchargeValue.TabIndex = 31;
			this.lblSurchargeValue.Text = "...";
			// 
			// lblGiftCardsValue
			// 
			this.lblGiftCardsValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblGiftCardsValue.AutoSize = true;
			this.lblGiftCardsValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGiftCardsValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGiftCardsValue.Location = new System.Drawing.Point(326, 151);
			this.lblGiftCardsValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblGiftCardsValue.Name = "lblGiftCardsValue";
			this.lblGiftCardsValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblGiftCardsValue.Size = new System.Drawing.Size(23, 27);
			this.lblGiftCardsValue.TabIndex = 26;
			this.lblGiftCardsValue.Text = "...";
			// 
			// lblPINDebitValue
			// 
			this.lblPINDebitValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblPINDebitValue.AutoSize = true;
			this.lblPINDebitValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPINDebitValue.Location = new System.Drawing.Point(326, 121);
			this.lblPINDebitValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblPINDebitValue.Name = "lblPINDebitValue";
			this.lblPINDebitValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblPINDebitValue.Size = new System.Drawing.Size(23, 27);
			this.lblPINDebitValue.TabIndex = 21;
			this.lblPINDebitValue.Text = "...";
			// 
			// lblCreditValue
			// 
			this.lblCreditValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblCreditValue.AutoSize = true;
			this.lblCreditValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCreditValue.Location = new System.Drawing.Point(326, 91);
			this.lblCreditValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblCreditValue.Name = "lblCreditValue";
			this.lblCreditValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblCreditValue.Size = new System.Drawing.Size(23, 27);
			this.lblCreditValue.TabIndex = 16;
			this.lblCreditValue.Text = "...";
			// 
			// lblSwipeEnabledValue
			// 
			this.lblSwipeEnabledValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblSwipeEnabledValue.AutoSize = true;
			this.lblSwipeEnabledValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSwipeEnabledValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSwipeEnabledValue.Location = new System.Drawing.Point(326, 61);
			this.lblSwipeEnabledValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblSwipeEnabledValue.Name = "lblSwipeEnabledValue";
			this.lblSwipeEnabledValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblSwipeEnabledValue.Size = new System.Drawing.Size(23, 27);
			this.lblSwipeEnabledValue.TabIndex = 11;
			this.lblSwipeEnabledValue.Text = "...";
			// 
			// lblEMVOnRefund2
			// 
			this.lblEMVOnRefund2.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblEMVOnRefund2.AutoSize = true;
			this.lblEMVOnRefund2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEMVOnRefund2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblEMVOnRefund2.Location = new System.Drawing.Point(326, 31);
			this.lblEMVOnRefund2.Margin = new System.Windows.Forms.Padding(0);
			this.lblEMVOnRefund2.Name = "lblEMVOnRefund2";
			this.lblEMVOnRefund2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblEMVOnRefund2.Size = new System.Drawing.Size(23, 27);
			this.lblEMVOnRefund2.TabIndex = 6;
			this.lblEMVOnRefund2.Text = "...";
			// 
			// lblEMVEnabledValue
			// 
			this.lblEMVEnabledValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblEMVEnabledValue.AutoSize = true;
			this.lblEMVEnabledValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEMVEnabledValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblEMVEnabledValue.Location = new System.Drawing.Point(326, 1);
			this.lblEMVEnabledValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblEMVEnabledValue.Name = "lblEMVEnabledValue";
			this.lblEMVEnabledValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblEMVEnabledValue.Size = new System.Drawing.Size(23, 27);
			this.lblEMVEnabledValue.TabIndex = 1;
			this.lblEMVEnabledValue.Text = "...";
			// 
			// cmbRequireEncryption
			// 
			this.cmbRequireEncryption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRequireEncryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbRequireEncryption.FormattingEnabled = true;
			this.cmbRequireEncryption.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbRequireEncryption.Location = new System.Drawing.Point(529, 213);
			this.cmbRequireEncryption.Name = "cmbRequireEncryption";
			this.cmbRequireEncryption.Size = new System.Drawing.Size(68, 24);
			this.cmbRequireEncryption.TabIndex = 38;
			this.cmbRequireEncryption.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbRequireEncryption.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblPinPadReqireEncryption
			// 
			this.lblPinPadReqireEncryption.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadReqireEncryption.AutoSize = true;
			this.lblPinPadReqireEncryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadReqireEncryption.Location = new System.Drawing.Point(379, 216);
			this.lblPinPadReqireEncryption.Margin = new System.Windows.Forms.Padding(0);
			this.lblPinPadReqireEncryption.Name = "lblPinPadReqireEncryption";
			this.lblPinPadReqireEncryption.Size = new System.Drawing.Size(147, 17);
			this.lblPinPadReqireEncryption.TabIndex = 37;
			this.lblPinPadReqireEncryption.Text = "Require Encryption";
			this.lblPinPadReqireEncryption.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbCVV2Prompt
			// 
			this.cmbCVV2Prompt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCVV2Prompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbCVV2Prompt.FormattingEnabled = true;
			this.cmbCVV2Prompt.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbCVV2Prompt.Location = new System.Drawing.Point(529, 183);
			this.cmbCVV2Prompt.Name = "cmbCVV2Prompt";
			this.cmbCVV2Prompt.Size = new System.Drawing.Size(68, 24);
			this.cmbCVV2Prompt.TabIndex = 33;
			this.cmbCVV2Prompt.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbCVV2Prompt.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblCVV2Prompt
			// 
			this.lblCVV2Prompt.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblCVV2Prompt.AutoSize = true;
			this.lblCVV2Prompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCVV2Prompt.Location = new System.Drawing.Point(423, 186);
			this.lblCVV2Prompt.Margin = new System.Windows.Forms.Padding(0);
			this.lblCVV2Prompt.Name = "lblCVV2Prompt";
			this.lblCVV2Prompt.Size = new System.Drawing.Size(103, 17);
			this.lblCVV2Prompt.TabIndex = 32;
			this.lblCVV2Prompt.Text = "CVV2 Prompt";
			this.lblCVV2Prompt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbZipPrompt
			// 
			this.cmbZipPrompt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbZipPrompt.Enabled = false;
			this.cmbZipPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbZipPrompt.ForeColor = System.Drawing.SystemColors.GrayText;
			this.cmbZipPrompt.FormattingEnabled = true;
			this.cmbZipPrompt.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbZipPrompt.Location = new System.Drawing.Point(529, 153);
			this.cmbZipPrompt.Name = "cmbZipPrompt";
			this.cmbZipPrompt.Size = new System.Drawing.Size(68, 24);
			this.cmbZipPrompt.TabIndex = 28;
			this.cmbZipPrompt.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbZipPrompt.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblZipPrompt
			// 
			this.lblZipPrompt.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblZipPrompt.AutoSize = true;
			this.lblZipPrompt.Enabled = false;
			this.lblZipPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblZipPrompt.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblZipPrompt.Location = new System.Drawing.Point(439, 156);
			this.lblZipPrompt.Margin = new System.Windows.Forms.Padding(0);
			this.lblZipPrompt.Name = "lblZipPrompt";
			this.lblZipPrompt.Size = new System.Drawing.Size(87, 17);
			this.lblZipPrompt.TabIndex = 27;
			this.lblZipPrompt.Text = "Zip Prompt";
			this.lblZipPrompt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbAddressPrompt
			// 
			this.cmbAddressPrompt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAddressPrompt.Enabled = false;
			this.cmbAddressPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbAddressPrompt.ForeColor = System.Drawing.SystemColors.GrayText;
			this.cmbAddressPrompt.FormattingEnabled = true;
			this.cmbAddressPrompt.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbAddressPrompt.Location = new System.Drawing.Point(529, 123);
			this.cmbAddressPrompt.Name = "cmbAddressPrompt";
			this.cmbAddressPrompt.Size = new System.Drawing.Size(68, 24);
			this.cmbAddressPrompt.TabIndex = 23;
			this.cmbAddressPrompt.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbAddressPrompt.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblAddressPrompt
			// 
			this.lblAddressPrompt.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblAddressPrompt.AutoSize = true;
			this.lblAddressPrompt.Enabled = false;
			this.lblAddressPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAddressPrompt.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblAddressPrompt.Location = new System.Drawing.Point(403, 126);
			this.lblAddressPrompt.Margin = new System.Windows.Forms.Padding(0);
			this.lblAddressPrompt.Name = "lblAddressPrompt";
			this.lblAddressPrompt.Size = new System.Drawing.Size(123, 17);
			this.lblAddressPrompt.TabIndex = 22;
			this.lblAddressPrompt.Text = "Address Prompt";
			this.lblAddressPrompt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbPinPadSignature
			// 
			this.cmbPinPadSignature.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadSignature.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadSignature.FormattingEnabled = true;
			this.cmbPinPadSignature.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbPinPadSignature.Location = new System.Drawing.Point(529, 93);
			this.cmbPinPadSignature.Name = "cmbPinPadSignature";
			this.cmbPinPadSignature.Size = new System.Drawing.Size(68, 24);
			this.cmbPinPadSignature.TabIndex = 18;
			this.cmbPinPadSignature.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinPadSignature.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblPinPadSignature
			// 
			this.lblPinPadSignature.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadSignature.AutoSize = true;
			this.lblPinPadSignature.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadSignature.Location = new System.Drawing.Point(417, 96);
			this.lblPinPadSignature.Margin = new System.Windows.Forms.Padding(0);
			this.lblPinPadSignature.Name = "lblPinPadSignature";
			this.lblPinPadSignature.Size = new System.Drawing.Size(109, 17);
			this.lblPinPadSignature.TabIndex = 17;
			this.lblPinPadSignature.Text = "Get Signature";
			this.lblPinPadSignature.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbConfirmTotals
			// 
			this.cmbConfirmTotals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbConfirmTotals.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbConfirmTotals.FormattingEnabled = true;
			this.cmbConfirmTotals.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbConfirmTotals.Location = new System.Drawing.Point(529, 63);
			this.cmbConfirmTotals.Name = "cmbConfirmTotals";
			this.cmbConfirmTotals.Size = new System.Drawing.Size(68, 24);
			this.cmbConfirmTotals.TabIndex = 13;
			this.cmbConfirmTotals.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbConfirmTotals.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblConfirmTotals
			// 
			this.lblConfirmTotals.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblConfirmTotals.AutoSize = true;
			this.lblConfirmTotals.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConfirmTotals.Location = new System.Drawing.Point(413, 66);
			this.lblConfirmTotals.Margin = new System.Windows.Forms.Padding(0);
			this.lblConfirmTotals.Name = "lblConfirmTotals";
			this.lblConfirmTotals.Size = new System.Drawing.Size(113, 17);
			this.lblConfirmTotals.TabIndex = 12;
			this.lblConfirmTotals.Text = "Confirm Totals";
			this.lblConfirmTotals.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbTipPrompt
			// 
			this.cmbTipPrompt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTipPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbTipPrompt.FormattingEnabled = true;
			this.cmbTipPrompt.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbTipPrompt.Location = new System.Drawing.Point(529, 33);
			this.cmbTipPrompt.Name = "cmbTipPrompt";
			this.cmbTipPrompt.Size = new System.Drawing.Size(68, 24);
			this.cmbTipPrompt.TabIndex = 8;
			this.cmbTipPrompt.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbTipPrompt.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblTipPrompt
			// 
			this.lblTipPrompt.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblTipPrompt.AutoSize = true;
			this.lblTipPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTipPrompt.Location = new System.Drawing.Point(439, 36);
			this.lblTipPrompt.Margin = new System.Windows.Forms.Padding(0);
			this.lblTipPrompt.Name = "lblTipPrompt";
			this.lblTipPrompt.Size = new System.Drawing.Size(87, 17);
			this.lblTipPrompt.TabIndex = 7;
			this.lblTipPrompt.Text = "Tip Prompt";
			this.lblTipPrompt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbCashback
			// 
			this.cmbCashback.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCashback.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbCashback.FormattingEnabled = true;
			this.cmbCashback.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbCashback.Location = new System.Drawing.Point(529, 3);
			this.cmbCashback.Name = "cmbCashback";
			this.cmbCashback.Size = new System.Drawing.Size(68, 24);
			this.cmbCashback.TabIndex = 3;
			this.cmbCashback.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbCashback.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblCashback
			// 
			this.lblCashback.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblCashback.AutoSize = true;
			this.lblCashback.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCashback.Location = new System.Drawing.Point(448, 6);
			this.lblCashback.Margin = new System.Windows.Forms.Padding(0);
			this.lblCashback.Name = "lblCashback";
			this.lblCashback.Size = new System.Drawing.Size(78, 17);
			this.lblCashback.TabIndex = 2;
			this.lblCashback.Text = "Cashback";
			this.lblCashback.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbContactless
			// 
			this.cmbContactless.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbContactless.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbContactless.FormattingEnabled = true;
			this.cmbContactless.Items.AddRange(new object[] {
            "None",
            "MSR",
            "EMV"});
			this.cmbContactless.Location = new System.Drawing.Point(203, 273);
			this.cmbContactless.Name = "cmbContactless";
			this.cmbContactless.Size = new System.Drawing.Size(90, 24);
			this.cmbContactless.TabIndex = 45;
			this.cmbContactless.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbContactless.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbReceipt
			// 
			this.cmbReceipt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbReceipt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbReceipt.FormattingEnabled = true;
			this.cmbReceipt.Items.AddRange(new object[] {
            "None",
            "One Copy",
            "Two Copies"});
			this.cmbReceipt.Location = new System.Drawing.Point(203, 243);
			this.cmbReceipt.Name = "cmbReceipt";
			this.cmbReceipt.Size = new System.Drawing.Size(90, 24);
			this.cmbReceipt.TabIndex = 40;
			this.cmbReceipt.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbReceipt.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblSurchargeWeb
			// 
			this.lblSurchargeWeb.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblSurchargeWeb.AutoSize = true;
			this.lblSurchargeWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSurchargeWeb.Location = new System.Drawing.Point(203, 186);
			this.lblSurchargeWeb.Name = "lblSurchargeWeb";
			this.lblSurchargeWeb.Size = new System.Drawing.Size(120, 17);
			this.lblSurchargeWeb.TabIndex = 30;
			this.lblSurchargeWeb.Text = "No (set from web)";
			// 
			// cmbGiftCards
			// 
			this.cmbGiftCards.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbGiftCards.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbGiftCards.FormattingEnabled = true;
			this.cmbGiftCards.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbGiftCards.Location = new System.Drawing.Point(203, 153);
			this.cmbGiftCards.Name = "cmbGiftCards";
			this.cmbGiftCards.Size = new System.Drawing.Size(68, 24);
			this.cmbGiftCards.TabIndex = 25;
			this.cmbGiftCards.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbGiftCards.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbPinDebit
			// 
			this.cmbPinDebit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinDebit.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinDebit.FormattingEnabled = true;
			this.cmbPinDebit.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbPinDebit.Location = new System.Drawing.Point(203, 123);
			this.cmbPinDebit.Name = "cmbPinDebit";
			this.cmbPinDebit.Size = new System.Drawing.Size(68, 24);
			this.cmbPinDebit.TabIndex = 20;
			this.cmbPinDebit.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinDebit.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbCredit
			// 
			this.cmbCredit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCredit.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbCredit.FormattingEnabled = true;
			this.cmbCredit.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbCredit.Location = new System.Drawing.Point(203, 93);
			this.cmbCredit.Name = "cmbCredit";
			this.cmbCredit.Size = new System.Drawing.Size(68, 24);
			this.cmbCredit.TabIndex = 15;
			this.cmbCredit.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbCredit.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbSwipeEnabled
			// 
			this.cmbSwipeEnabled.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSwipeEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbSwipeEnabled.FormattingEnabled = true;
			this.cmbSwipeEnabled.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbSwipeEnabled.Location = new System.Drawing.Point(203, 63);
			this.cmbSwipeEnabled.Name = "cmbSwipeEnabled";
			this.cmbSwipeEnabled.Size = new System.Drawing.Size(68, 24);
			this.cmbSwipeEnabled.TabIndex = 10;
			this.cmbSwipeEnabled.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbSwipeEnabled.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbEMVOnRefund
			// 
			this.cmbEMVOnRefund.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEMVOnRefund.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbEMVOnRefund.FormattingEnabled = true;
			this.cmbEMVOnRefund.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbEMVOnRefund.Location = new System.Drawing.Point(203, 33);
			this.cmbEMVOnRefund.Name = "cmbEMVOnRefund";
			this.cmbEMVOnRefund.Size = new System.Drawing.Size(68, 24);
			this.cmbEMVOnRefund.TabIndex = 5;
			this.cmbEMVOnRefund.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbEMVOnRefund.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbEMVEnabled
			// 
			this.cmbEMVEnabled.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEMVEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbEMVEnabled.FormattingEnabled = true;
			this.cmbEMVEnabled.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbEMVEnabled.Location = new System.Drawing.Point(203, 3);
			this.cmbEMVEnabled.Name = "cmbEMVEnabled";
			this.cmbEMVEnabled.Size = new System.Drawing.Size(68, 24);
			this.cmbEMVEnabled.TabIndex = 0;
			this.cmbEMVEnabled.SelectedIndexChanged += new System.EventHandler(this.cmbEMVEnabled_SelectedIndexChanged);
			this.cmbEMVEnabled.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblContactless
			// 
			this.lblContactless.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblContactless.AutoSize = true;
			this.lblContactless.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblContactless.Location = new System.Drawing.Point(108, 276);
			this.lblContactless.Margin = new System.Windows.Forms.Padding(0);
			this.lblContactless.Name = "lblContactless";
			this.lblContactless.Size = new System.Drawing.Size(92, 17);
			this.lblContactless.TabIndex = 133;
			this.lblContactless.Text = "Contactless";
			this.lblContactless.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblReceipt
			// 
			this.lblReceipt.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblReceipt.AutoSize = true;
			this.lblReceipt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReceipt.Location = new System.Drawing.Point(137, 246);
			this.lblReceipt.Margin = new System.Windows.Forms.Padding(0);
			this.lblReceipt.Name = "lblReceipt";
			this.lblReceipt.Size = new System.Drawing.Size(63, 17);
			this.lblReceipt.TabIndex = 132;
			this.lblReceipt.Text = "Receipt";
			this.lblReceipt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblSurcharge
			// 
			this.lblSurcharge.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblSurcharge.AutoSize = true;
			this.lblSurcharge.Enabled = false;
			this.lblSurcharge.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSurcharge.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblSurcharge.Location = new System.Drawing.Point(117, 186);
			this.lblSurcharge.Margin = new System.Windows.Forms.Padding(0);
			this.lblSurcharge.Name = "lblSurcharge";
			this.lblSurcharge.Size = new System.Drawing.Size(83, 17);
			this.lblSurcharge.TabIndex = 131;
			this.lblSurcharge.Text = "Surcharge";
			this.lblSurcharge.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblGiftCards
			// 
			this.lblGiftCards.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblGiftCards.AutoSize = true;
			this.lblGiftCards.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGiftCards.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGiftCards.Location = new System.Drawing.Point(119, 156);
			this.lblGiftCards.Margin = new System.Windows.Forms.Padding(0);
			this.lblGiftCards.Name = "lblGiftCards";
			this.lblGiftCards.Size = new System.Drawing.Size(81, 17);
			this.lblGiftCards.TabIndex = 130;
			this.lblGiftCards.Text = "Gift Cards";
			this.lblGiftCards.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblPinDebit
			// 
			this.lblPinDebit.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinDebit.AutoSize = true;
			this.lblPinDebit.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinDebit.Location = new System.Drawing.Point(77, 126);
			this.lblPinDebit.Margin = new System.Windows.Forms.Padding(0);
			this.lblPinDebit.Name = "lblPinDebit";
			this.lblPinDebit.Size = new System.Drawing.Size(123, 17);
			this.lblPinDebit.TabIndex = 129;
			this.lblPinDebit.Text = "PIN Debit Cards";
			this.lblPinDebit.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblCredit
			// 
			this.lblCredit.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblCredit.AutoSize = true;
			this.lblCredit.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCredit.Location = new System.Drawing.Point(102, 96);
			this.lblCredit.Margin = new System.Windows.Forms.Padding(0);
			this.lblCredit.Name = "lblCredit";
			this.lblCredit.Size = new System.Drawing.Size(98, 17);
			this.lblCredit.TabIndex = 128;
			this.lblCredit.Text = "Credit Cards";
			this.lblCredit.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblSwipeEnabled
			// 
			this.lblSwipeEnabled.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblSwipeEnabled.AutoSize = true;
			this.lblSwipeEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSwipeEnabled.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSwipeEnabled.Location = new System.Drawing.Point(86, 66);
			this.lblSwipeEnabled.Margin = new System.Windows.Forms.Padding(0);
			this.lblSwipeEnabled.Name = "lblSwipeEnabled";
			this.lblSwipeEnabled.Size = new System.Drawing.Size(114, 17);
			this.lblSwipeEnabled.TabIndex = 127;
			this.lblSwipeEnabled.Text = "Swipe Enabled";
			this.lblSwipeEnabled.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblEMVonRefund
			// 
			this.lblEMVonRefund.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblEMVonRefund.AutoSize = true;
			this.lblEMVonRefund.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEMVonRefund.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblEMVonRefund.Location = new System.Drawing.Point(80, 36);
			this.lblEMVonRefund.Margin = new System.Windows.Forms.Padding(0);
			this.lblEMVonRefund.Name = "lblEMVonRefund";
			this.lblEMVonRefund.Size = new System.Drawing.Size(120, 17);
			this.lblEMVonRefund.TabIndex = 126;
			this.lblEMVonRefund.Text = "EMV on Refund";
			this.lblEMVonRefund.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblEMVEnabled
			// 
			this.lblEMVEnabled.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblEMVEnabled.AutoSize = true;
			this.lblEMVEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEMVEnabled.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblEMVEnabled.Location = new System.Drawing.Point(96, 6);
			this.lblEMVEnabled.Margin = new System.Windows.Forms.Padding(0);
			this.lblEMVEnabled.Name = "lblEMVEnabled";
			this.lblEMVEnabled.Size = new System.Drawing.Size(104, 17);
			this.lblEMVEnabled.TabIndex = 91;
			this.lblEMVEnabled.Text = "EMV Enabled";
			this.lblEMVEnabled.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbQuickChip
			// 
			this.cmbQuickChip.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbQuickChip.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbQuickChip.FormattingEnabled = true;
			this.cmbQuickChip.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbQuickChip.Location = new System.Drawing.Point(529, 243);
			this.cmbQuickChip.Name = "cmbQuickChip";
			this.cmbQuickChip.Size = new System.Drawing.Size(68, 24);
			this.cmbQuickChip.TabIndex = 43;
			this.cmbQuickChip.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblQuickChipValue
			// 
			this.lblQuickChipValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblQuickChipValue.AutoSize = true;
			this.lblQuickChipValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblQuickChipValue.Location = new System.Drawing.Point(622, 241);
			this.lblQuickChipValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblQuickChipValue.Name = "lblQuickChipValue";
			this.lblQuickChipValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblQuickChipValue.Size = new System.Drawing.Size(23, 27);
			this.lblQuickChipValue.TabIndex = 44;
			this.lblQuickChipValue.Text = "...";
			// 
			// lblConvenienceFee
			// 
			this.lblConvenienceFee.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblConvenienceFee.AutoSize = true;
			this.lblConvenienceFee.Enabled = false;
			this.lblConvenienceFee.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConvenienceFee.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblConvenienceFee.Location = new System.Drawing.Point(67, 216);
			this.lblConvenienceFee.Margin = new System.Windows.Forms.Padding(0);
			this.lblConvenienceFee.Name = "lblConvenienceFee";
			this.lblConvenienceFee.Size = new System.Drawing.Size(133, 17);
			this.lblConvenienceFee.TabIndex = 200;
			this.lblConvenienceFee.Text = "Convenience Fee";
			this.lblConvenienceFee.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblConvenienceFeeWeb
			// 
			this.lblConvenienceFeeWeb.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblConvenienceFeeWeb.AutoSize = true;
			this.lblConvenienceFeeWeb.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConvenienceFeeWeb.Location = new System.Drawing.Point(203, 216);
			this.lblConvenienceFeeWeb.Name = "lblConvenienceFeeWeb";
			this.lblConvenienceFeeWeb.Size = new System.Drawing.Size(120, 17);
			this.lblConvenienceFeeWeb.TabIndex = 35;
			this.lblConvenienceFeeWeb.Text = "No (set from web)";
			// 
			// lblConvenienceFeeValue
			// 
			this.lblConvenienceFeeValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblConvenienceFeeValue.AutoSize = true;
			this.lblConvenienceFeeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConvenienceFeeValue.Location = new System.Drawing.Point(326, 211);
			this.lblConvenienceFeeValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblConvenienceFeeValue.Name = "lblConvenienceFeeValue";
			this.lblConvenienceFeeValue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblConvenienceFeeValue.Size = new System.Drawing.Size(23, 27);
			this.lblConvenienceFeeValue.TabIndex = 36;
			this.lblConvenienceFeeValue.Text = "...";
			// 
			// tabControls_8
			// 
			this.tabControls_8.AutoSize = true;
			this.tabControls_8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_8.ColumnCount = 2;
			this.tabControls_8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_8.Controls.Add(this.lblPinPadTypeViewValue, 1, 0);
			this.tabControls_8.Controls.Add(this.lblPinPadTypeView, 0, 0);
			this.tabControls_8.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_8.Location = new System.Drawing.Point(0, 433);
			this.tabControls_8.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_8.Name = "tabControls_8";
			this.tabControls_8.RowCount = 1;
			this.tabControls_8.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_8.Size = new System.Drawing.Size(823, 27);
			this.tabControls_8.TabIndex = 112;
			this.tabControls_8.Visible = false;
			// 
			// lblPinPadTypeViewValue
			// 
			this.lblPinPadTypeViewValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblPinPadTypeViewValue.AutoSize = true;
			this.lblPinPadTypeViewValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadTypeViewValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblPinPadTypeViewValue.Location = new System.Drawing.Point(200, 5);
			this.lblPinPadTypeViewValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblPinPadTypeViewValue.Name = "lblPinPadTypeViewValue";
			this.lblPinPadTypeViewValue.Size = new System.Drawing.Size(23, 17);
			this.lblPinPadTypeViewValue.TabIndex = 0;
			this.lblPinPadTypeViewValue.Text = "...";
			// 
			// lblPinPadTypeView
			// 
			this.lblPinPadTypeView.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadTypeView.AutoSize = true;
			this.lblPinPadTypeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadTypeView.Location = new System.Drawing.Point(100, 0);
			this.lblPinPadTypeView.Margin = new System.Windows.Forms.Padding(0);
			this.lblPinPadTypeView.Name = "lblPinPadTypeView";
			this.lblPinPadTypeView.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.lblPinPadTypeView.Size = new System.Drawing.Size(100, 27);
			this.lblPinPadTypeView.TabIndex = 132;
			this.lblPinPadTypeView.Text = "PinPad Type";
			this.lblPinPadTypeView.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tabControls_7
			// 
			this.tabControls_7.AutoSize = true;
			this.tabControls_7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_7.ColumnCount = 3;
			this.tabControls_7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls_7.Controls.Add(this.cmbPinPadDefinitions, 1, 3);
			this.tabControls_7.Controls.Add(this.lblPinPadDefinitions, 0, 3);
			this.tabControls_7.Controls.Add(this.cmbVPNIDs, 1, 2);
			this.tabControls_7.Controls.Add(this.lblVPNIDs, 0, 2);
			this.tabControls_7.Controls.Add(this.btnReloadVPNIdsPinpads, 3, 1);
			this.tabControls_7.Controls.Add(this.txtVPNPassword, 1, 1);
			this.tabControls_7.Controls.Add(this.lblVPNPassword, 0, 1);
			this.tabControls_7.Controls.Add(this.txtVPNUsername, 1, 0);
			this.tabControls_7.Controls.Add(this.lblVPNUsername, 0, 0);
			this.tabControls_7.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_7.Location = new System.Drawing.Point(0, 311);
			this.tabControls_7.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_7.Name = "tabControls_7";
			this.tabControls_7.RowCount = 4;
			this.tabControls_7.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_7.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_7.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_7.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_7.Size = new System.Drawing.Size(823, 122);
			this.tabControls_7.TabIndex = 111;
			this.tabControls_7.Visible = false;
			// 
			// cmbPinPadDefinitions
			// 
			this.cmbPinPadDefinitions.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.tabControls_7.SetColumnSpan(this.cmbPinPadDefinitions, 2);
			this.cmbPinPadDefinitions.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadDefinitions.FormattingEnabled = true;
			this.cmbPinPadDefinitions.Location = new System.Drawing.Point(203, 95);
			this.cmbPinPadDefinitions.Name = "cmbPinPadDefinitions";
			this.cmbPinPadDefinitions.Size = new System.Drawing.Size(371, 24);
			this.cmbPinPadDefinitions.TabIndex = 4;
			this.cmbPinPadDefinitions.SelectedIndexChanged += new System.EventHandler(this.cmbPinPadDefinitions_SelectedIndexChanged);
			this.cmbPinPadDefinitions.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblPinPadDefinitions
			// 
			this.lblPinPadDefinitions.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadDefinitions.AutoSize = true;
			this.lblPinPadDefinitions.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadDefinitions.Location = new System.Drawing.Point(142, 98);
			this.lblPinPadDefinitions.Margin = new System.Windows.Forms.Padding(0);
			this.lblPinPadDefinitions.Name = "lblPinPadDefinitions";
			this.lblPinPadDefinitions.Size = new System.Drawing.Size(58, 17);
			this.lblPinPadDefinitions.TabIndex = 130;
			this.lblPinPadDefinitions.Text = "Pinpad";
			this.lblPinPadDefinitions.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbVPNIDs
			// 
			this.cmbVPNIDs.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.tabControls_7.SetColumnSpan(this.cmbVPNIDs, 2);
			this.cmbVPNIDs.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbVPNIDs.Location = new System.Drawing.Point(203, 65);
			this.cmbVPNIDs.Name = "cmbVPNIDs";
			this.cmbVPNIDs.Size = new System.Drawing.Size(371, 24);
			this.cmbVPNIDs.TabIndex = 3;
			this.cmbVPNIDs.SelectedIndexChanged += new System.EventHandler(this.cmbVPNIDs_SelectedIndexChanged);
			this.cmbVPNIDs.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblVPNIDs
			// 
			this.lblVPNIDs.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblVPNIDs.AutoSize = true;
			this.lblVPNIDs.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVPNIDs.Location = new System.Drawing.Point(141, 68);
			this.lblVPNIDs.Margin = new System.Windows.Forms.Padding(0);
			this.lblVPNIDs.Name = "lblVPNIDs";
			this.lblVPNIDs.Size = new System.Drawing.Size(59, 17);
			this.lblVPNIDs.TabIndex = 128;
			this.lblVPNIDs.Text = "VPN ID";
			this.lblVPNIDs.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnReloadVPNIdsPinpads
			// 
			this.btnReloadVPNIdsPinpads.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnReloadVPNIdsPinpads.AutoSize = true;
			this.btnReloadVPNIdsPinpads.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnReloadVPNIdsPinpads.Location = new System.Drawing.Point(358, 32);
			this.btnReloadVPNIdsPinpads.Name = "btnReloadVPNIdsPinpads";
			this.btnReloadVPNIdsPinpads.Size = new System.Drawing.Size(166, 27);
			this.btnReloadVPNIdsPinpads.TabIndex = 2;
			this.btnReloadVPNIdsPinpads.Text = "Reload VPN-Id/Pinpads";
			this.btnReloadVPNIdsPinpads.UseVisualStyleBackColor = true;
			this.btnReloadVPNIdsPinpads.Click += new System.EventHandler(this.btnReloadVPNIdsPinpads_Click);
			// 
			// txtVPNPassword
			// 
			this.txtVPNPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtVPNPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtVPNPassword.Location = new System.Drawing.Point(203, 34);
			this.txtVPNPassword.Name = "txtVPNPassword";
			this.txtVPNPassword.PasswordChar = '*';
			this.txtVPNPassword.Size = new System.Drawing.Size(149, 23);
			this.txtVPNPassword.TabIndex = 1;
			this.txtVPNPassword.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblVPNPassword
			// 
			this.lblVPNPassword.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblVPNPassword.AutoSize = true;
			this.lblVPNPassword.BackColor = System.Drawing.Color.White;
			this.lblVPNPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVPNPassword.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblVPNPassword.Location = new System.Drawing.Point(87, 37);
			this.lblVPNPassword.Margin = new System.Windows.Forms.Padding(0);
			this.lblVPNPassword.Name = "lblVPNPassword";
			this.lblVPNPassword.Size = new System.Drawing.Size(113, 17);
			this.lblVPNPassword.TabIndex = 125;
			this.lblVPNPassword.Text = "VPN Password";
			this.lblVPNPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtVPNUsername
			// 
			this.txtVPNUsername.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtVPNUsername.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtVPNUsername.Location = new System.Drawing.Point(203, 3);
			this.txtVPNUsername.Name = "txtVPNUsername";
			this.txtVPNUsername.Size = new System.Drawing.Size(149, 23);
			this.txtVPNUsername.TabIndex = 0;
			this.txtVPNUsername.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblVPNUsername
			// 
			this.lblVPNUsername.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblVPNUsername.AutoSize = true;
			this.lblVPNUsername.BackColor = System.Drawing.Color.White;
			this.lblVPNUsername.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVPNUsername.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblVPNUsername.Location = new System.Drawing.Point(83, 6);
			this.lblVPNUsername.Margin = new System.Windows.Forms.Padding(0);
			this.lblVPNUsername.Name = "lblVPNUsername";
			this.lblVPNUsername.Size = new System.Drawing.Size(117, 17);
			this.lblVPNUsername.TabIndex = 122;
			this.lblVPNUsername.Text = "VPN Username";
			this.lblVPNUsername.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tabControls_6
			// 
			this.tabControls_6.AutoSize = true;
			this.tabControls_6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_6.ColumnCount = 2;
			this.tabControls_6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls_6.Controls.Add(this.cmbConnectionLifespan, 1, 0);
			this.tabControls_6.Controls.Add(this.lblConnectionLifespan, 0, 0);
			this.tabControls_6.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_6.Location = new System.Drawing.Point(0, 281);
			this.tabControls_6.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_6.Name = "tabControls_6";
			this.tabControls_6.RowCount = 1;
			this.tabControls_6.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_6.Size = new System.Drawing.Size(823, 30);
			this.tabControls_6.TabIndex = 110;
			this.tabControls_6.Visible = false;
			// 
			// cmbConnectionLifespan
			// 
			this.cmbConnectionLifespan.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.cmbConnectionLifespan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbConnectionLifespan.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbConnectionLifespan.FormattingEnabled = true;
			this.cmbConnectionLifespan.Items.AddRange(new object[] {
            "Execution",
            "Transactional",
            "Shared Pinpad"});
			this.cmbConnectionLifespan.Location = new System.Drawing.Point(203, 3);
			this.cmbConnectionLifespan.Name = "cmbConnectionLifespan";
			this.cmbConnectionLifespan.Size = new System.Drawing.Size(264, 24);
			this.cmbConnectionLifespan.TabIndex = 0;
			this.cmbConnectionLifespan.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbConnectionLifespan.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblConnectionLifespan
			// 
			this.lblConnectionLifespan.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblConnectionLifespan.AutoSize = true;
			this.lblConnectionLifespan.BackColor = System.Drawing.Color.White;
			this.lblConnectionLifespan.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConnectionLifespan.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblConnectionLifespan.Location = new System.Drawing.Point(41, 6);
			this.lblConnectionLifespan.Margin = new System.Windows.Forms.Padding(3);
			this.lblConnectionLifespan.Name = "lblConnectionLifespan";
			this.lblConnectionLifespan.Size = new System.Drawing.Size(156, 17);
			this.lblConnectionLifespan.TabIndex = 120;
			this.lblConnectionLifespan.Text = "Connection Lifespan";
			this.lblConnectionLifespan.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tabControls_5
			// 
			this.tabControls_5.AutoSize = true;
			this.tabControls_5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_5.ColumnCount = 5;
			this.tabControls_5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls_5.Controls.Add(this.lblPort, 2, 0);
			this.tabControls_5.Controls.Add(this.lblTCPIP, 1, 0);
			this.tabControls_5.Controls.Add(this.chkSSL, 3, 1);
			this.tabControls_5.Controls.Add(this.txtPinPadIPPort, 2, 1);
			this.tabControls_5.Controls.Add(this.txtPinPadIPAddress, 1, 1);
			this.tabControls_5.Controls.Add(this.lblTCPConfig, 0, 1);
			this.tabControls_5.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_5.Location = new System.Drawing.Point(0, 238);
			this.tabControls_5.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_5.Name = "tabControls_5";
			this.tabControls_5.RowCount = 2;
			this.tabControls_5.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_5.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tabControls_5.Size = new System.Drawing.Size(823, 43);
			this.tabControls_5.TabIndex = 109;
			this.tabControls_5.Visible = false;
			// 
			// lblPort
			// 
			this.lblPort.AutoSize = true;
			this.lblPort.BackColor = System.Drawing.Color.White;
			this.lblPort.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPort.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblPort.Location = new System.Drawing.Point(406, 0);
			this.lblPort.Margin = new System.Windows.Forms.Padding(0);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(22, 14);
			this.lblPort.TabIndex = 126;
			this.lblPort.Text = "Port";
			this.lblPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblTCPIP
			// 
			this.lblTCPIP.AutoSize = true;
			this.lblTCPIP.BackColor = System.Drawing.Color.White;
			this.lblTCPIP.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTCPIP.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTCPIP.Location = new System.Drawing.Point(200, 0);
			this.lblTCPIP.Margin = new System.Windows.Forms.Padding(0);
			this.lblTCPIP.Name = "lblTCPIP";
			this.lblTCPIP.Size = new System.Drawing.Size(47, 14);
			this.lblTCPIP.TabIndex = 125;
			this.lblTCPIP.Text = "IP Address";
			this.lblTCPIP.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// chkSSL
			// 
			this.chkSSL.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.chkSSL.AutoSize = true;
			this.chkSSL.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkSSL.Location = new System.Drawing.Point(471, 19);
			this.chkSSL.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.chkSSL.Name = "chkSSL";
			this.chkSSL.Size = new System.Drawing.Size(53, 21);
			this.chkSSL.TabIndex = 2;
			this.chkSSL.Text = "SSL";
			this.chkSSL.UseVisualStyleBackColor = true;
			this.chkSSL.Visible = false;
			this.chkSSL.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// txtPinPadIPPort
			// 
			this.txtPinPadIPPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtPinPadIPPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPinPadIPPort.Location = new System.Drawing.Point(409, 17);
			this.txtPinPadIPPort.Name = "txtPinPadIPPort";
			this.txtPinPadIPPort.Size = new System.Drawing.Size(56, 23);
			this.txtPinPadIPPort.TabIndex = 1;
			this.txtPinPadIPPort.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// txtPinPadIPAddress
			// 
			this.txtPinPadIPAddress.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtPinPadIPAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPinPadIPAddress.Location = new System.Drawing.Point(203, 17);
			this.txtPinPadIPAddress.Name = "txtPinPadIPAddress";
			this.txtPinPadIPAddress.Size = new System.Drawing.Size(200, 23);
			this.txtPinPadIPAddress.TabIndex = 0;
			this.txtPinPadIPAddress.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblTCPConfig
			// 
			this.lblTCPConfig.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblTCPConfig.AutoSize = true;
			this.lblTCPConfig.BackColor = System.Drawing.Color.White;
			this.lblTCPConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTCPConfig.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTCPConfig.Location = new System.Drawing.Point(94, 20);
			this.lblTCPConfig.Margin = new System.Windows.Forms.Padding(3);
			this.lblTCPConfig.Name = "lblTCPConfig";
			this.lblTCPConfig.Size = new System.Drawing.Size(103, 17);
			this.lblTCPConfig.TabIndex = 121;
			this.lblTCPConfig.Text = "TCPIP Config";
			this.lblTCPConfig.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tabControls_4
			// 
			this.tabControls_4.AutoSize = true;
			this.tabControls_4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_4.ColumnCount = 5;
			this.tabControls_4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls_4.Controls.Add(this.lblUSBAutoDetect, 3, 0);
			this.tabControls_4.Controls.Add(this.lblUSBProductID, 2, 0);
			this.tabControls_4.Controls.Add(this.lblUSBVendorID, 1, 0);
			this.tabControls_4.Controls.Add(this.lblUSBConfig, 0, 1);
			this.tabControls_4.Controls.Add(this.cmbUSBAutoDetect, 3, 1);
			this.tabControls_4.Controls.Add(this.txtUSBProductID, 2, 1);
			this.tabControls_4.Controls.Add(this.txtUSBVendorID, 1, 1);
			this.tabControls_4.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_4.Location = new System.Drawing.Point(0, 194);
			this.tabControls_4.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_4.Name = "tabControls_4";
			this.tabControls_4.RowCount = 2;
			this.tabControls_4.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_4.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_4.Size = new System.Drawing.Size(823, 44);
			this.tabControls_4.TabIndex = 108;
			this.tabControls_4.Visible = false;
			// 
			// lblUSBAutoDetect
			// 
			this.lblUSBAutoDetect.AutoSize = true;
			this.lblUSBAutoDetect.BackColor = System.Drawing.Color.White;
			this.lblUSBAutoDetect.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUSBAutoDetect.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblUSBAutoDetect.Location = new System.Drawing.Point(510, 0);
			this.lblUSBAutoDetect.Margin = new System.Windows.Forms.Padding(0);
			this.lblUSBAutoDetect.Name = "lblUSBAutoDetect";
			this.lblUSBAutoDetect.Size = new System.Drawing.Size(50, 14);
			this.lblUSBAutoDetect.TabIndex = 120;
			this.lblUSBAutoDetect.Text = "Auto Detect";
			this.lblUSBAutoDetect.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblUSBProductID
			// 
			this.lblUSBProductID.AutoSize = true;
			this.lblUSBProductID.BackColor = System.Drawing.Color.White;
			this.lblUSBProductID.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUSBProductID.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblUSBProductID.Location = new System.Drawing.Point(355, 0);
			this.lblUSBProductID.Margin = new System.Windows.Forms.Padding(0);
			this.lblUSBProductID.Name = "lblUSBProductID";
			this.lblUSBProductID.Size = new System.Drawing.Size(46, 14);
			this.lblUSBProductID.TabIndex = 119;
			this.lblUSBProductID.Text = "Product ID";
			this.lblUSBProductID.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblUSBVendorID
			// 
			this.lblUSBVendorID.AutoSize = true;
			this.lblUSBVendorID.BackColor = System.Drawing.Color.White;
			this.lblUSBVendorID.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUSBVendorID.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblUSBVendorID.Location = new System.Drawing.Point(200, 0);
			this.lblUSBVendorID.Margin = new System.Windows.Forms.Padding(0);
			this.lblUSBVendorID.Name = "lblUSBVendorID";
			this.lblUSBVendorID.Size = new System.Drawing.Size(45, 14);
			this.lblUSBVendorID.TabIndex = 118;
			this.lblUSBVendorID.Text = "Vendor ID";
			this.lblUSBVendorID.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblUSBConfig
			// 
			this.lblUSBConfig.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblUSBConfig.AutoSize = true;
			this.lblUSBConfig.BackColor = System.Drawing.Color.White;
			this.lblUSBConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUSBConfig.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblUSBConfig.Location = new System.Drawing.Point(107, 20);
			this.lblUSBConfig.Margin = new System.Windows.Forms.Padding(3);
			this.lblUSBConfig.Name = "lblUSBConfig";
			this.lblUSBConfig.Size = new System.Drawing.Size(90, 17);
			this.lblUSBConfig.TabIndex = 117;
			this.lblUSBConfig.Text = "USB Config";
			this.lblUSBConfig.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbUSBAutoDetect
			// 
			this.cmbUSBAutoDetect.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.cmbUSBAutoDetect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbUSBAutoDetect.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbUSBAutoDetect.FormattingEnabled = true;
			this.cmbUSBAutoDetect.Items.AddRange(new object[] {
            "Yes",
            "No"});
			this.cmbUSBAutoDetect.Location = new System.Drawing.Point(513, 17);
			this.cmbUSBAutoDetect.Name = "cmbUSBAutoDetect";
			this.cmbUSBAutoDetect.Size = new System.Drawing.Size(56, 24);
			this.cmbUSBAutoDetect.TabIndex = 2;
			this.cmbUSBAutoDetect.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbUSBAutoDetect.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// txtUSBProductID
			// 
			this.txtUSBProductID.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtUSBProductID.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtUSBProductID.Location = new System.Drawing.Point(358, 17);
			this.txtUSBProductID.Name = "txtUSBProductID";
			this.txtUSBProductID.Size = new System.Drawing.Size(149, 23);
			this.txtUSBProductID.TabIndex = 1;
			this.txtUSBProductID.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// txtUSBVendorID
			// 
			this.txtUSBVendorID.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtUSBVendorID.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtUSBVendorID.Location = new System.Drawing.Point(203, 17);
			this.txtUSBVendorID.Name = "txtUSBVendorID";
			this.txtUSBVendorID.Size = new System.Drawing.Size(149, 23);
			this.txtUSBVendorID.TabIndex = 0;
			this.txtUSBVendorID.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// tabControls_3
			// 
			this.tabControls_3.AutoSize = true;
			this.tabControls_3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_3.ColumnCount = 7;
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls_3.Controls.Add(this.cmbPinPadParity, 5, 1);
			this.tabControls_3.Controls.Add(this.cmbPinPadStopBits, 4, 1);
			this.tabControls_3.Controls.Add(this.cmbPinPadDataBits, 3, 1);
			this.tabControls_3.Controls.Add(this.cmbPinPadBaudRate, 2, 1);
			this.tabControls_3.Controls.Add(this.cmbPinPadComPort, 1, 1);
			this.tabControls_3.Controls.Add(this.lbl_pinpad_parity, 5, 0);
			this.tabControls_3.Controls.Add(this.lbl_pinpad_stopbits, 4, 0);
			this.tabControls_3.Controls.Add(this.lbl_pinpad_databits, 3, 0);
			this.tabControls_3.Controls.Add(this.lbl_pinpad_baud, 2, 0);
			this.tabControls_3.Controls.Add(this.lbl_pinpad_port, 1, 0);
			this.tabControls_3.Controls.Add(this.lblSerialConfig, 0, 1);
			this.tabControls_3.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_3.Location = new System.Drawing.Point(0, 150);
			this.tabControls_3.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_3.Name = "tabControls_3";
			this.tabControls_3.RowCount = 2;
			this.tabControls_3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_3.Size = new System.Drawing.Size(823, 44);
			this.tabControls_3.TabIndex = 107;
			this.tabControls_3.Visible = false;
			// 
			// cmbPinPadParity
			// 
			this.cmbPinPadParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadParity.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadParity.FormattingEnabled = true;
			this.cmbPinPadParity.Location = new System.Drawing.Point(501, 17);
			this.cmbPinPadParity.Name = "cmbPinPadParity";
			this.cmbPinPadParity.Size = new System.Drawing.Size(67, 24);
			this.cmbPinPadParity.TabIndex = 4;
			this.cmbPinPadParity.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinPadParity.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbPinPadStopBits
			// 
			this.cmbPinPadStopBits.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbPinPadStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadStopBits.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadStopBits.FormattingEnabled = true;
			this.cmbPinPadStopBits.Items.AddRange(new object[] {
            "3",
            "2",
            "1",
            "0"});
			this.cmbPinPadStopBits.Location = new System.Drawing.Point(450, 17);
			this.cmbPinPadStopBits.Name = "cmbPinPadStopBits";
			this.cmbPinPadStopBits.Size = new System.Drawing.Size(45, 24);
			this.cmbPinPadStopBits.TabIndex = 3;
			this.cmbPinPadStopBits.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.RightJustify_DrawItem);
			this.cmbPinPadStopBits.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinPadStopBits.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbPinPadDataBits
			// 
			this.cmbPinPadDataBits.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbPinPadDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadDataBits.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadDataBits.FormattingEnabled = true;
			this.cmbPinPadDataBits.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
			this.cmbPinPadDataBits.Location = new System.Drawing.Point(399, 17);
			this.cmbPinPadDataBits.Name = "cmbPinPadDataBits";
			this.cmbPinPadDataBits.Size = new System.Drawing.Size(45, 24);
			this.cmbPinPadDataBits.TabIndex = 2;
			this.cmbPinPadDataBits.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.RightJustify_DrawItem);
			this.cmbPinPadDataBits.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinPadDataBits.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbPinPadBaudRate
			// 
			this.cmbPinPadBaudRate.BackColor = System.Drawing.SystemColors.Window;
			this.cmbPinPadBaudRate.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbPinPadBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadBaudRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadBaudRate.Items.AddRange(new object[] {
            "110",
            "150",
            "300",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "230400",
            "460800",
            "921600"});
			this.cmbPinPadBaudRate.Location = new System.Drawing.Point(302, 17);
			this.cmbPinPadBaudRate.Name = "cmbPinPadBaudRate";
			this.cmbPinPadBaudRate.Size = new System.Drawing.Size(91, 24);
			this.cmbPinPadBaudRate.TabIndex = 1;
			this.cmbPinPadBaudRate.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.RightJustify_DrawItem);
			this.cmbPinPadBaudRate.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinPadBaudRate.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// cmbPinPadComPort
			// 
			this.cmbPinPadComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadComPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadComPort.FormattingEnabled = true;
			this.cmbPinPadComPort.Location = new System.Drawing.Point(203, 17);
			this.cmbPinPadComPort.Name = "cmbPinPadComPort";
			this.cmbPinPadComPort.Size = new System.Drawing.Size(93, 24);
			this.cmbPinPadComPort.TabIndex = 0;
			this.cmbPinPadComPort.SelectedIndexChanged += new System.EventHandler(this.IndexChanged);
			this.cmbPinPadComPort.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lbl_pinpad_parity
			// 
			this.lbl_pinpad_parity.AutoSize = true;
			this.lbl_pinpad_parity.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbl_pinpad_parity.Location = new System.Drawing.Point(501, 0);
			this.lbl_pinpad_parity.Name = "lbl_pinpad_parity";
			this.lbl_pinpad_parity.Size = new System.Drawing.Size(28, 14);
			this.lbl_pinpad_parity.TabIndex = 102;
			this.lbl_pinpad_parity.Text = "Parity";
			this.lbl_pinpad_parity.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lbl_pinpad_stopbits
			// 
			this.lbl_pinpad_stopbits.AutoSize = true;
			this.lbl_pinpad_stopbits.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbl_pinpad_stopbits.Location = new System.Drawing.Point(450, 0);
			this.lbl_pinpad_stopbits.Name = "lbl_pinpad_stopbits";
			this.lbl_pinpad_stopbits.Size = new System.Drawing.Size(39, 14);
			this.lbl_pinpad_stopbits.TabIndex = 101;
			this.lbl_pinpad_stopbits.Text = "Stop Bits";
			this.lbl_pinpad_stopbits.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lbl_pinpad_databits
			// 
			this.lbl_pinpad_databits.AutoSize = true;
			this.lbl_pinpad_databits.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbl_pinpad_databits.Location = new System.Drawing.Point(399, 0);
			this.lbl_pinpad_databits.Name = "lbl_pinpad_databits";
			this.lbl_pinpad_databits.Size = new System.Drawing.Size(40, 14);
			this.lbl_pinpad_databits.TabIndex = 100;
			this.lbl_pinpad_databits.Text = "Data Bits";
			this.lbl_pinpad_databits.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lbl_pinpad_baud
			// 
			this.lbl_pinpad_baud.AutoSize = true;
			this.lbl_pinpad_baud.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbl_pinpad_baud.Location = new System.Drawing.Point(302, 0);
			this.lbl_pinpad_baud.Name = "lbl_pinpad_baud";
			this.lbl_pinpad_baud.Size = new System.Drawing.Size(47, 14);
			this.lbl_pinpad_baud.TabIndex = 99;
			this.lbl_pinpad_baud.Text = "Baud Rate";
			this.lbl_pinpad_baud.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lbl_pinpad_port
			// 
			this.lbl_pinpad_port.AutoSize = true;
			this.lbl_pinpad_port.Font = new System.Drawing.Font("Arial Narrow", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbl_pinpad_port.Location = new System.Drawing.Point(203, 0);
			this.lbl_pinpad_port.Name = "lbl_pinpad_port";
			this.lbl_pinpad_port.Size = new System.Drawing.Size(46, 14);
			this.lbl_pinpad_port.TabIndex = 98;
			this.lbl_pinpad_port.Text = "Port Name";
			this.lbl_pinpad_port.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lblSerialConfig
			// 
			this.lblSerialConfig.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblSerialConfig.AutoSize = true;
			this.lblSerialConfig.BackColor = System.Drawing.Color.White;
			this.lblSerialConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSerialConfig.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSerialConfig.Location = new System.Drawing.Point(112, 20);
			this.lblSerialConfig.Margin = new System.Windows.Forms.Padding(3);
			this.lblSerialConfig.Name = "lblSerialConfig";
			this.lblSerialConfig.Size = new System.Drawing.Size(85, 17);
			this.lblSerialConfig.TabIndex = 97;
			this.lblSerialConfig.Text = "Serial Port";
			this.lblSerialConfig.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tabControls_2
			// 
			this.tabControls_2.AutoSize = true;
			this.tabControls_2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_2.ColumnCount = 3;
			this.tabControls_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tabControls_2.Controls.Add(this.lblIniComPort, 0, 1);
			this.tabControls_2.Controls.Add(this.lblIniComPortValue, 1, 1);
			this.tabControls_2.Controls.Add(this.lblPinPadConfigFile, 0, 0);
			this.tabControls_2.Controls.Add(this.btnViewINI, 2, 0);
			this.tabControls_2.Controls.Add(this.txtPinPadConfigFile, 1, 0);
			this.tabControls_2.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_2.Location = new System.Drawing.Point(0, 98);
			this.tabControls_2.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_2.Name = "tabControls_2";
			this.tabControls_2.RowCount = 2;
			this.tabControls_2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_2.Size = new System.Drawing.Size(823, 52);
			this.tabControls_2.TabIndex = 106;
			this.tabControls_2.Visible = false;
			// 
			// lblIniComPort
			// 
			this.lblIniComPort.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblIniComPort.AutoSize = true;
			this.lblIniComPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblIniComPort.Location = new System.Drawing.Point(112, 32);
			this.lblIniComPort.Margin = new System.Windows.Forms.Padding(3);
			this.lblIniComPort.Name = "lblIniComPort";
			this.lblIniComPort.Size = new System.Drawing.Size(85, 17);
			this.lblIniComPort.TabIndex = 80;
			this.lblIniComPort.Text = "Serial Port";
			this.lblIniComPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblIniComPortValue
			// 
			this.lblIniComPortValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblIniComPortValue.AutoSize = true;
			this.lblIniComPortValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblIniComPortValue.Location = new System.Drawing.Point(203, 32);
			this.lblIniComPortValue.Margin = new System.Windows.Forms.Padding(3);
			this.lblIniComPortValue.Name = "lblIniComPortValue";
			this.lblIniComPortValue.Size = new System.Drawing.Size(23, 17);
			this.lblIniComPortValue.TabIndex = 1;
			this.lblIniComPortValue.Text = "...";
			this.lblIniComPortValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblPinPadConfigFile
			// 
			this.lblPinPadConfigFile.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadConfigFile.AutoSize = true;
			this.lblPinPadConfigFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadConfigFile.Location = new System.Drawing.Point(61, 6);
			this.lblPinPadConfigFile.Margin = new System.Windows.Forms.Padding(3);
			this.lblPinPadConfigFile.Name = "lblPinPadConfigFile";
			this.lblPinPadConfigFile.Size = new System.Drawing.Size(136, 17);
			this.lblPinPadConfigFile.TabIndex = 78;
			this.lblPinPadConfigFile.Text = "Configuration File";
			this.lblPinPadConfigFile.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnViewINI
			// 
			this.btnViewINI.AutoSize = true;
			this.btnViewINI.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnViewINI.Location = new System.Drawing.Point(468, 0);
			this.btnViewINI.Margin = new System.Windows.Forms.Padding(0);
			this.btnViewINI.Name = "btnViewINI";
			this.btnViewINI.Size = new System.Drawing.Size(54, 27);
			this.btnViewINI.TabIndex = 1;
			this.btnViewINI.Text = "Edit";
			this.btnViewINI.UseVisualStyleBackColor = true;
			this.btnViewINI.Click += new System.EventHandler(this.btnViewINI_Click);
			// 
			// txtPinPadConfigFile
			// 
			this.txtPinPadConfigFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.txtPinPadConfigFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPinPadConfigFile.Location = new System.Drawing.Point(203, 3);
			this.txtPinPadConfigFile.Name = "txtPinPadConfigFile";
			this.txtPinPadConfigFile.Size = new System.Drawing.Size(262, 23);
			this.txtPinPadConfigFile.TabIndex = 0;
			this.txtPinPadConfigFile.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// tabControls_1
			// 
			this.tabControls_1.AutoSize = true;
			this.tabControls_1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_1.ColumnCount = 3;
			this.tabControls_1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tabControls_1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabControls_1.Controls.Add(this.lblDevice, 0, 2);
			this.tabControls_1.Controls.Add(this.cmbPinPadType, 1, 3);
			this.tabControls_1.Controls.Add(this.lblPinPadType, 0, 3);
			this.tabControls_1.Controls.Add(this.cmbPinPadConnection, 1, 1);
			this.tabControls_1.Controls.Add(this.lblPinPadConnection, 0, 1);
			this.tabControls_1.Controls.Add(this.pnlDeviceCombo, 1, 2);
			this.tabControls_1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControls_1.Location = new System.Drawing.Point(0, 0);
			this.tabControls_1.Margin = new System.Windows.Forms.Padding(0);
			this.tabControls_1.Name = "tabControls_1";
			this.tabControls_1.RowCount = 4;
			this.tabControls_1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tabControls_1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabControls_1.Size = new System.Drawing.Size(823, 98);
			this.tabControls_1.TabIndex = 105;
			// 
			// lblDevice
			// 
			this.lblDevice.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblDevice.AutoSize = true;
			this.lblDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDevice.Location = new System.Drawing.Point(140, 44);
			this.lblDevice.Margin = new System.Windows.Forms.Padding(3);
			this.lblDevice.Name = "lblDevice";
			this.lblDevice.Size = new System.Drawing.Size(57, 17);
			this.lblDevice.TabIndex = 69;
			this.lblDevice.Text = "Device";
			this.lblDevice.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbPinPadType
			// 
			this.cmbPinPadType.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.tabControls_1.SetColumnSpan(this.cmbPinPadType, 2);
			this.cmbPinPadType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadType.FormattingEnabled = true;
			this.cmbPinPadType.Location = new System.Drawing.Point(203, 71);
			this.cmbPinPadType.Name = "cmbPinPadType";
			this.cmbPinPadType.Size = new System.Drawing.Size(262, 24);
			this.cmbPinPadType.TabIndex = 1;
			this.cmbPinPadType.SelectedIndexChanged += new System.EventHandler(this.cmbPinPadType_SelectedIndexChanged);
			this.cmbPinPadType.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblPinPadType
			// 
			this.lblPinPadType.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadType.AutoSize = true;
			this.lblPinPadType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadType.Location = new System.Drawing.Point(97, 74);
			this.lblPinPadType.Margin = new System.Windows.Forms.Padding(3);
			this.lblPinPadType.Name = "lblPinPadType";
			this.lblPinPadType.Size = new System.Drawing.Size(100, 17);
			this.lblPinPadType.TabIndex = 68;
			this.lblPinPadType.Text = "PinPad Type";
			this.lblPinPadType.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbPinPadConnection
			// 
			this.cmbPinPadConnection.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.tabControls_1.SetColumnSpan(this.cmbPinPadConnection, 2);
			this.cmbPinPadConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPinPadConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPinPadConnection.FormattingEnabled = true;
			this.cmbPinPadConnection.Location = new System.Drawing.Point(203, 11);
			this.cmbPinPadConnection.Name = "cmbPinPadConnection";
			this.cmbPinPadConnection.Size = new System.Drawing.Size(264, 24);
			this.cmbPinPadConnection.TabIndex = 0;
			this.cmbPinPadConnection.SelectedIndexChanged += new System.EventHandler(this.cmbPinPadConnection_SelectedIndexChanged);
			this.cmbPinPadConnection.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// lblPinPadConnection
			// 
			this.lblPinPadConnection.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblPinPadConnection.AutoSize = true;
			this.lblPinPadConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPinPadConnection.Location = new System.Drawing.Point(52, 14);
			this.lblPinPadConnection.Margin = new System.Windows.Forms.Padding(3);
			this.lblPinPadConnection.Name = "lblPinPadConnection";
			this.lblPinPadConnection.Size = new System.Drawing.Size(145, 17);
			this.lblPinPadConnection.TabIndex = 63;
			this.lblPinPadConnection.Text = "PinPad Connection";
			this.lblPinPadConnection.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlDeviceCombo
			// 
			this.pnlDeviceCombo.AutoSize = true;
			this.pnlDeviceCombo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabControls_1.SetColumnSpan(this.pnlDeviceCombo, 2);
			this.pnlDeviceCombo.Controls.Add(this.cmbDevice);
			this.pnlDeviceCombo.Controls.Add(this.btnDeviceClear);
			this.pnlDeviceCombo.Location = new System.Drawing.Point(200, 38);
			this.pnlDeviceCombo.Margin = new System.Windows.Forms.Padding(0);
			this.pnlDeviceCombo.Name = "pnlDeviceCombo";
			this.pnlDeviceCombo.Size = new System.Drawing.Size(325, 30);
			this.pnlDeviceCombo.TabIndex = 70;
			// 
			// cmbDevice
			// 
			this.cmbDevice.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.cmbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbDevice.FormattingEnabled = true;
			this.cmbDevice.Location = new System.Drawing.Point(3, 3);
			this.cmbDevice.Name = "cmbDevice";
			this.cmbDevice.Size = new System.Drawing.Size(264, 24);
			this.cmbDevice.TabIndex = 0;
			this.cmbDevice.SelectedIndexChanged += new System.EventHandler(this.cmbDevice_SelectedIndexChanged);
			this.cmbDevice.TextChanged += new System.EventHandler(this.Text_Changed);
			// 
			// btnDeviceClear
			// 
			this.btnDeviceClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnDeviceClear.Location = new System.Drawing.Point(268, 2);
			this.btnDeviceClear.Name = "btnDeviceClear";
			this.btnDeviceClear.Size = new System.Drawing.Size(54, 25);
			this.btnDeviceClear.TabIndex = 72;
			this.btnDeviceClear.Text = "Clear";
			this.btnDeviceClear.UseVisualStyleBackColor = true;
			this.btnDeviceClear.Visible = false;
			this.btnDeviceClear.Click += new System.EventHandler(this.btnDeviceClear_Click);
			// 
			// pnlControls
			// 
			this.pnlControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
			this.pnlControls.Controls.Add(this.picThumb);
			this.pnlControls.Controls.Add(this.lblFontLarger);
			this.pnlControls.Controls.Add(this.lblFontSmaller);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlControls.Location = new System.Drawing.Point(0, 930);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(823, 20);
			this.pnlControls.TabIndex = 110;
			// 
			// picThumb
			// 
			this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
			this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
			this.picThumb.Location = new System.Drawing.Point(803, 0);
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
			// pnlFooter
			// 
			this.pnlFooter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.pnlFooter.Controls.Add(this.btnAutoRebootSettings);
			this.pnlFooter.Controls.Add(this.btnCancel);
			this.pnlFooter.Controls.Add(this.btnReboot);
			this.pnlFooter.Controls.Add(this.btnReset);
			this.pnlFooter.Controls.Add(this.btnComTest);
			this.pnlFooter.Controls.Add(this.btnSave);
			this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlFooter.Location = new System.Drawing.Point(0, 879);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(823, 51);
			this.pnlFooter.TabIndex = 111;
			// 
			// btnAutoRebootSettings
			// 
			this.btnAutoRebootSettings.AutoSize = true;
			this.btnAutoRebootSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnAutoRebootSettings.Location = new System.Drawing.Point(347, 2);
			this.btnAutoRebootSettings.Margin = new System.Windows.Forms.Padding(5);
			this.btnAutoRebootSettings.Name = "btnAutoRebootSettings";
			this.btnAutoRebootSettings.Padding = new System.Windows.Forms.Padding(5);
			this.btnAutoRebootSettings.Size = new System.Drawing.Size(223, 43);
			this.btnAutoRebootSettings.TabIndex = 4;
			this.btnAutoRebootSettings.Text = "Automatic Reboot Settings";
			this.btnAutoRebootSettings.UseVisualStyleBackColor = true;
			this.btnAutoRebootSettings.Click += new System.EventHandler(this.btnAutoRebootSettings_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AutoSize = true;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(746, 2);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(5);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Padding = new System.Windows.Forms.Padding(5);
			this.btnCancel.Size = new System.Drawing.Size(75, 43);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnReboot
			// 
			this.btnReboot.AutoSize = true;
			this.btnReboot.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnReboot.Location = new System.Drawing.Point(273, 2);
			this.btnReboot.Margin = new System.Windows.Forms.Padding(5);
			this.btnReboot.Name = "btnReboot";
			this.btnReboot.Padding = new System.Windows.Forms.Padding(5);
			this.btnReboot.Size = new System.Drawing.Size(74, 43);
			this.btnReboot.TabIndex = 3;
			this.btnReboot.Text = "Reboot";
			this.btnReboot.UseVisualStyleBackColor = true;
			this.btnReboot.Click += new System.EventHandler(this.btnReboot_Click);
			// 
			// btnReset
			// 
			this.btnReset.AutoSize = true;
			this.btnReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnReset.Location = new System.Drawing.Point(208, 2);
			this.btnReset.Margin = new System.Windows.Forms.Padding(5);
			this.btnReset.Name = "btnReset";
			this.btnReset.Padding = new System.Windows.Forms.Padding(5);
			this.btnReset.Size = new System.Drawing.Size(65, 43);
			this.btnReset.TabIndex = 2;
			this.btnReset.Text = "Reset";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnComTest
			// 
			this.btnComTest.AutoSize = true;
			this.btnComTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnComTest.Location = new System.Drawing.Point(77, 2);
			this.btnComTest.Margin = new System.Windows.Forms.Padding(5);
			this.btnComTest.Name = "btnComTest";
			this.btnComTest.Padding = new System.Windows.Forms.Padding(5);
			this.btnComTest.Size = new System.Drawing.Size(131, 43);
			this.btnComTest.TabIndex = 1;
			this.btnComTest.Text = "Test Connection";
			this.btnComTest.UseVisualStyleBackColor = true;
			this.btnComTest.Click += new System.EventHandler(this.btnComTest_Click);
			// 
			// btnSave
			// 
			this.btnSave.AutoSize = true;
			this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnSave.Location = new System.Drawing.Point(2, 2);
			this.btnSave.Margin = new System.Windows.Forms.Padding(5);
			this.btnSave.Name = "btnSave";
			this.btnSave.Padding = new System.Windows.Forms.Padding(5);
			this.btnSave.Size = new System.Drawing.Size(75, 43);
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// frmSetupPinpad2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(823, 950);
			this.Controls.Add(this.pnlFooter);
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.pnlWorkspace);
			this.Controls.Add(this.pnlTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSetupPinpad2";
			this.Text = "frmSetupPinpad2";
			this.pnlTitle.ResumeLayout(false);
			this.pnlTitle.PerformLayout();
			this.pnlWorkspace.ResumeLayout(false);
			this.pnlWorkspace.PerformLayout();
			this.tabControls_9.ResumeLayout(false);
			this.tabControls_9.PerformLayout();
			this.tabControls_8.ResumeLayout(false);
			this.tabControls_8.PerformLayout();
			this.tabControls_7.ResumeLayout(false);
			this.tabControls_7.PerformLayout();
			this.tabControls_6.ResumeLayout(false);
			this.tabControls_6.PerformLayout();
			this.tabControls_5.ResumeLayout(false);
			this.tabControls_5.PerformLayout();
			this.tabControls_4.ResumeLayout(false);
			this.tabControls_4.PerformLayout();
			this.tabControls_3.ResumeLayout(false);
			this.tabControls_3.PerformLayout();
			this.tabControls_2.ResumeLayout(false);
			this.tabControls_2.PerformLayout();
			this.tabControls_1.ResumeLayout(false);
			this.tabControls_1.PerformLayout();
			this.pnlDeviceCombo.ResumeLayout(false);
			this.pnlControls.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
			this.pnlFooter.ResumeLayout(false);
			this.pnlFooter.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region User Defined Def
		#endregion
    }
}
