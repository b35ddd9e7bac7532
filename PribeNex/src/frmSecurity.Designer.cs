namespace PribeNex {
    partial class frmSecurity {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.PictureBox picThumb;
        private System.Windows.Forms.Label lblFontLarger;
        private System.Windows.Forms.Label lblFontSmaller;
        private System.Windows.Forms.Panel pnlWorkspace;
        private System.Windows.Forms.Panel pnlScroller;
        private System.Windows.Forms.TabControl Pages;
        private System.Windows.Forms.TabPage pgPOS;
        private System.Windows.Forms.CheckBox chkAcceptEBTCards;
        private System.Windows.Forms.CheckBox chkAcceptLoyaltyCards;
        private System.Windows.Forms.CheckBox chkAcceptGiftCards;
        private System.Windows.Forms.CheckBox chkAcceptChecks;
        private System.Windows.Forms.Label lblPOSOptions;
        private System.Windows.Forms.TabPage pgCreditCard;
        private System.Windows.Forms.CheckBox chkPCICollectEmail;
        private System.Windows.Forms.CheckBox chkPCICollectPhone;
        private System.Windows.Forms.CheckBox chkPCICollectCountry;
        private System.Windows.Forms.CheckBox chkPCICollectZip;
        private System.Windows.Forms.CheckBox chkPCICollectState;
        private System.Windows.Forms.CheckBox chkPCICollectCity;
        private System.Windows.Forms.CheckBox chkPCICollectAddress;
        private System.Windows.Forms.CheckBox chkPCICollectLastName;
        private System.Windows.Forms.CheckBox chkPCICollectFirstName;
        private System.Windows.Forms.CheckBox chkPCIAllowTwoReceipt;
        private System.Windows.Forms.CheckBox chkPCIAllowOneReceipt;
        private System.Windows.Forms.CheckBox chkPCIAllowNoReceipt;
        private System.Windows.Forms.CheckBox chkPCICollectDefaultCardPresent;
        private System.Windows.Forms.CheckBox chkPCICollectAllowDuplicates;
        private System.Windows.Forms.CheckBox chkPCICollectBusinessCard;
        private System.Windows.Forms.CheckBox chkPCIDefaultCardPresent;
        private System.Windows.Forms.CheckBox chkPCICollectCardPresent;
        private System.Windows.Forms.CheckBox chkPCICollectInvoice;
        private System.Windows.Forms.CheckBox chkPCICollectAuthCode;
        private System.Windows.Forms.CheckBox chkPCICollectTicket;
        private System.Windows.Forms.CheckBox chkPCICollectCVV2Inelligible;
        private System.Windows.Forms.CheckBox chkPCICollectCVV2;
        private System.Windows.Forms.CheckBox chkPCIAllowBalance;
        private System.Windows.Forms.CheckBox chkPCIAllowVoid;
        private System.Windows.Forms.CheckBox chkPCIAllowCredit;
        private System.Windows.Forms.CheckBox chkPCIAllowForce;
        private System.Windows.Forms.CheckBox chkPCIAllowSale;
        private System.Windows.Forms.CheckBox chkPCIAllowLoad;
        private System.Windows.Forms.CheckBox chkPCIAllowAuth;
        private System.Windows.Forms.Label lblPCIOptions;
        private System.Windows.Forms.TabPage pgChecks;
        private System.Windows.Forms.CheckBox chkCheckCollectEmail;
        private System.Windows.Forms.CheckBox chkCheckCollectPhone;
        private System.Windows.Forms.CheckBox chkCheckCollectCountry;
        private System.Windows.Forms.CheckBox chkCheckCollectZip;
        private System.Windows.Forms.CheckBox chkCheckCollectState;
        private System.Windows.Forms.CheckBox chkCheckCollectCity;
        private System.Windows.Forms.CheckBox chkCheckCollectStreetAddress;
        private System.Windows.Forms.CheckBox chkCheckCollectLastName;
        private System.Windows.Forms.CheckBox chkCheckCollectFirstName;
        private System.Windows.Forms.CheckBox chkCheckAllowTwoReceipt;
        private System.Windows.Forms.CheckBox chkCheckAllowOneReceipt;
        private System.Windows.Forms.CheckBox chkCheckAllowNoReceipt;
        private System.Windows.Forms.CheckBox chkCheckDefaultAllowDuplicates;
        private System.Windows.Forms.CheckBox chkCheckCollectAllowDuplicates;
        private System.Windows.Forms.CheckBox chkCheckCollectBusinessCheck;
        private System.Windows.Forms.CheckBox chkCheckCollectInvoice;
        private System.Windows.Forms.CheckBox chkCheckCollectTicket;
        private System.Windows.Forms.CheckBox chkCheckCollectAccount;
        private System.Windows.Forms.CheckBox chkCheckCollectRoute;
        private System.Windows.Forms.CheckBox chkCheckCollectTip;
        private System.Windows.Forms.CheckBox chkCheckCollectAmount;
        private System.Windows.Forms.CheckBox chkCheckAllowCheckVer;
        private System.Windows.Forms.CheckBox chkCheckAllowVoid;
        private System.Windows.Forms.CheckBox chkCheckAllowSales;
        private System.Windows.Forms.Label lblCheckOptions;
        private System.Windows.Forms.TabPage pgGiftcards;
        private System.Windows.Forms.CheckBox chkGiftCollectEmail;
        private System.Windows.Forms.CheckBox chkGiftCollectPhone;
        private System.Windows.Forms.CheckBox chkGiftCollectCountry;
        private System.Windows.Forms.CheckBox chkGiftCollectZip;
        private System.Windows.Forms.CheckBox chkGiftCollectState;
        private System.Windows.Forms.CheckBox chkGiftCollectCity;
        private System.Windows.Forms.CheckBox chkGiftCollectAddress;
        private System.Windows.Forms.CheckBox chkGiftCollectLastName;
        private System.Windows.Forms.CheckBox chkGiftCollectFirstName;
        private System.Windows.Forms.CheckBox chkGiftAllowTwoReceipt;
        private System.Windows.Forms.CheckBox chkGiftAllowOneReceipt;
        private System.Windows.Forms.CheckBox chkGiftAllowNoReceipt;
        private System.Windows.Forms.CheckBox chkGiftDefaultAllowDuplicates;
        private System.Windows.Forms.CheckBox chkGiftCollectAllowDuplicates;
        private System.Windows.Forms.CheckBox chkGiftCollectOldCardNumber;
        private System.Windows.Forms.CheckBox chkGiftCollectCashBack;
        private System.Windows.Forms.CheckBox chkGiftCollectInvoice;
        private System.Windows.Forms.CheckBox chkGiftCollectTicket;
        private System.Windows.Forms.CheckBox chkGiftCollectGiftCardNumber;
        private System.Windows.Forms.CheckBox chkGiftCollectTip;
        private System.Windows.Forms.CheckBox chkGiftCollectAmount;
        private System.Windows.Forms.CheckBox chkGiftAllowVoid;
        private System.Windows.Forms.CheckBox chkGiftAllowReplace;
        private System.Windows.Forms.CheckBox chkGiftAllowDeactivate;
        private System.Windows.Forms.CheckBox chkGiftAllowBalance;
        private System.Windows.Forms.CheckBox chkGiftAllowLoad;
        private System.Windows.Forms.CheckBox chkGiftAllowForce;
        private System.Windows.Forms.CheckBox chkGiftAllowAuth;
        private System.Windows.Forms.CheckBox chkGiftAllowAdd;
        private System.Windows.Forms.CheckBox chkGiftAllowActivate;
        private System.Windows.Forms.CheckBox chkGiftAllowSale;
        private System.Windows.Forms.Label lblGiftOptions;
        private System.Windows.Forms.TabPage pgLoyalty;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectEmail;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectPhone;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectCountry;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectZip;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectState;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectCity;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectAddress;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectLastName;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectFirstName;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowTwoReceipts;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowOneReceipt;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowNoReceipt;
        private System.Windows.Forms.CheckBox chkLoyaltyDefaultAllowDuplicates;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectAllowDuplicates;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectOldCardNumber;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectInvoice;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectTicket;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectCardNumber;
        private System.Windows.Forms.CheckBox chkLoyaltyCollectPoints;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowVoid;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowReplace;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowRedeem;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowDeactivate;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowBalance;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowAdd;
        private System.Windows.Forms.CheckBox chkLoyaltyAllowActivate;
        private System.Windows.Forms.Label lblLoyaltyOptions;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.pnlControls = new System.Windows.Forms.Panel();
            this.picThumb = new System.Windows.Forms.PictureBox();
            this.lblFontLarger = new System.Windows.Forms.Label();
            this.lblFontSmaller = new System.Windows.Forms.Label();
            this.pnlWorkspace = new System.Windows.Forms.Panel();
            this.pnlScroller = new System.Windows.Forms.Panel();
            this.Pages = new System.Windows.Forms.TabControl();
            this.pgPOS = new System.Windows.Forms.TabPage();
            this.chkAcceptEBTCards = new System.Windows.Forms.CheckBox();
            this.chkAcceptLoyaltyCards = new System.Windows.Forms.CheckBox();
            this.chkAcceptGiftCards = new System.Windows.Forms.CheckBox();
            this.chkAcceptChecks = new System.Windows.Forms.CheckBox();
            this.lblPOSOptions = new System.Windows.Forms.Label();
            this.pgCreditCard = new System.Windows.Forms.TabPage();
            this.chkPCICollectEmail = new System.Windows.Forms.CheckBox();
            this.chkPCICollectPhone = new System.Windows.Forms.CheckBox();
            this.chkPCICollectCountry = new System.Windows.Forms.CheckBox();
            this.chkPCICollectZip = new System.Windows.Forms.CheckBox();
            this.chkPCICollectState = new System.Windows.Forms.CheckBox();
            this.chkPCICollectCity = new System.Windows.Forms.CheckBox();
            this.chkPCICollectAddress = new System.Windows.Forms.CheckBox();
            this.chkPCICollectLastName = new System.Windows.Forms.CheckBox();
            this.chkPCICollectFirstName = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowTwoReceipt = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowOneReceipt = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowNoReceipt = new System.Windows.Forms.CheckBox();
            this.chkPCICollectDefaultCardPresent = new System.Windows.Forms.CheckBox();
            this.chkPCICollectAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkPCICollectBusinessCard = new System.Windows.Forms.CheckBox();
            this.chkPCIDefaultCardPresent = new System.Windows.Forms.CheckBox();
            this.chkPCICollectCardPresent = new System.Windows.Forms.CheckBox();
            this.chkPCICollectInvoice = new System.Windows.Forms.CheckBox();
            this.chkPCICollectAuthCode = new System.Windows.Forms.CheckBox();
            this.chkPCICollectTicket = new System.Windows.Forms.CheckBox();
            this.chkPCICollectCVV2Inelligible = new System.Windows.Forms.CheckBox();
            this.chkPCICollectCVV2 = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowBalance = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowVoid = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowCredit = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowForce = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowSale = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowLoad = new System.Windows.Forms.CheckBox();
            this.chkPCIAllowAuth = new System.Windows.Forms.CheckBox();
            this.lblPCIOptions = new System.Windows.Forms.Label();
            this.pgChecks = new System.Windows.Forms.TabPage();
            this.chkCheckCollectEmail = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectPhone = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectCountry = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectZip = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectState = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectCity = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectStreetAddress = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectLastName = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectFirstName = new System.Windows.Forms.CheckBox();
            this.chkCheckAllowTwoReceipt = new System.Windows.Forms.CheckBox();
            this.chkCheckAllowOneReceipt = new System.Windows.Forms.CheckBox();
            this.chkCheckAllowNoReceipt = new System.Windows.Forms.CheckBox();
            this.chkCheckDefaultAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectBusinessCheck = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectInvoice = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectTicket = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectAccount = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectRoute = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectTip = new System.Windows.Forms.CheckBox();
            this.chkCheckCollectAmount = new System.Windows.Forms.CheckBox();
            this.chkCheckAllowCheckVer = new System.Windows.Forms.CheckBox();
            this.chkCheckAllowVoid = new System.Windows.Forms.CheckBox();
            this.chkCheckAllowSales = new System.Windows.Forms.CheckBox();
            this.lblCheckOptions = new System.Windows.Forms.Label();
            this.pgGiftcards = new System.Windows.Forms.TabPage();
            this.chkGiftCollectEmail = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectPhone = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectCountry = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectZip = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectState = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectCity = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectAddress = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectLastName = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectFirstName = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowTwoReceipt = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowOneReceipt = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowNoReceipt = new System.Windows.Forms.CheckBox();
            this.chkGiftDefaultAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectOldCardNumber = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectCashBack = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectInvoice = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectTicket = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectGiftCardNumber = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectTip = new System.Windows.Forms.CheckBox();
            this.chkGiftCollectAmount = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowVoid = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowReplace = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowDeactivate = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowBalance = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowLoad = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowForce = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowAuth = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowAdd = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowActivate = new System.Windows.Forms.CheckBox();
            this.chkGiftAllowSale = new System.Windows.Forms.CheckBox();
            this.lblGiftOptions = new System.Windows.Forms.Label();
            this.pgLoyalty = new System.Windows.Forms.TabPage();
            this.chkLoyaltyCollectEmail = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectPhone = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectCountry = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectZip = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectState = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectCity = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectAddress = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectLastName = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectFirstName = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowTwoReceipts = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowOneReceipt = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowNoReceipt = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyDefaultAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectAllowDuplicates = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectOldCardNumber = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectInvoice = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectTicket = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectCardNumber = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyCollectPoints = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowVoid = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowReplace = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowRedeem = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowDeactivate = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowBalance = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowAdd = new System.Windows.Forms.CheckBox();
            this.chkLoyaltyAllowActivate = new System.Windows.Forms.CheckBox();
            this.lblLoyaltyOptions = new System.Windows.Forms.Label();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).BeginInit();
            this.pnlWorkspace.SuspendLayout();
            this.pnlScroller.SuspendLayout();
            this.Pages.SuspendLayout();
            this.pgPOS.SuspendLayout();
            this.pgCreditCard.SuspendLayout();
            this.pgChecks.SuspendLayout();
            this.pgGiftcards.SuspendLayout();
            this.pgLoyalty.SuspendLayout();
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
            this.pnlControls.Location = new System.Drawing.Point(0, 899);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(1125, 20);
            this.pnlControls.TabIndex = 32;
            // 
            // picThumb
            // 
            this.picThumb.Dock = System.Windows.Forms.DockStyle.Right;
            this.picThumb.Image = global::PribeNex.Properties.Resources.resize;
            this.picThumb.Location = new System.Drawing.Point(1105, 0);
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
            this.pnlWorkspace.Controls.Add(this.pnlScroller);
            this.pnlWorkspace.Controls.Add(this.pnlTitle);
            this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorkspace.Location = new System.Drawing.Point(0, 0);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Padding = new System.Windows.Forms.Padding(10);
            this.pnlWorkspace.Size = new System.Drawing.Size(1125, 899);
            this.pnlWorkspace.TabIndex = 33;
            // 
            // pnlScroller
            // 
            this.pnlScroller.AutoScroll = true;
            this.pnlScroller.AutoScrollMinSize = new System.Drawing.Size(0, 630);
            this.pnlScroller.AutoSize = true;
            this.pnlScroller.Controls.Add(this.Pages);
            this.pnlScroller.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlScroller.Location = new System.Drawing.Point(10, 29);
            this.pnlScroller.Name = "pnlScroller";
            this.pnlScroller.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.pnlScroller.Size = new System.Drawing.Size(1105, 860);
            this.pnlScroller.TabIndex = 37;
            // 
            // Pages
            // 
            this.Pages.Controls.Add(this.pgPOS);
            this.Pages.Controls.Add(this.pgCreditCard);
            this.Pages.Controls.Add(this.pgChecks);
            this.Pages.Controls.Add(this.pgGiftcards);
            this.Pages.Controls.Add(this.pgLoyalty);
            this.Pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pages.Location = new System.Drawing.Point(10, 0);
            this.Pages.Name = "Pages";
            this.Pages.SelectedIndex = 0;
            this.Pages.Size = new System.Drawing.Size(1085, 860);
            this.Pages.TabIndex = 35;
            // 
            // pgPOS
            // 
            this.pgPOS.Controls.Add(this.chkAcceptEBTCards);
            this.pgPOS.Controls.Add(this.chkAcceptLoyaltyCards);
            this.pgPOS.Controls.Add(this.chkAcceptGiftCards);
            this.pgPOS.Controls.Add(this.chkAcceptChecks);
            this.pgPOS.Controls.Add(this.lblPOSOptions);
            this.pgPOS.Location = new System.Drawing.Point(4, 22);
            this.pgPOS.Name = "pgPOS";
            this.pgPOS.Padding = new System.Windows.Forms.Padding(3);
            this.pgPOS.Size = new System.Drawing.Size(1077, 834);
            this.pgPOS.TabIndex = 0;
            this.pgPOS.Text = "POS";
            this.pgPOS.UseVisualStyleBackColor = true;
            // 
            // chkAcceptEBTCards
            // 
            this.chkAcceptEBTCards.AutoSize = true;
            this.chkAcceptEBTCards.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkAcceptEBTCards.Location = new System.Drawing.Point(3, 79);
            this.chkAcceptEBTCards.Name = "chkAcceptEBTCards";
            this.chkAcceptEBTCards.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkAcceptEBTCards.Size = new System.Drawing.Size(1071, 17);
            this.chkAcceptEBTCards.TabIndex = 12;
            this.chkAcceptEBTCards.Text = "Accept EBT / Food Stamp Cards";
            this.chkAcceptEBTCards.UseVisualStyleBackColor = true;
            // 
            // chkAcceptLoyaltyCards
            // 
            this.chkAcceptLoyaltyCards.AutoSize = true;
            this.chkAcceptLoyaltyCards.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkAcceptLoyaltyCards.Location = new System.Drawing.Point(3, 62);
            this.chkAcceptLoyaltyCards.Name = "chkAcceptLoyaltyCards";
            this.chkAcceptLoyaltyCards.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkAcceptLoyaltyCards.Size = new System.Drawing.Size(1071, 17);
            this.chkAcceptLoyaltyCards.TabIndex = 11;
            this.chkAcceptLoyaltyCards.Text = "Accept Loyalty Cards";
            this.chkAcceptLoyaltyCards.UseVisualStyleBackColor = true;
            // 
            // chkAcceptGiftCards
            // 
            this.chkAcceptGiftCards.AutoSize = true;
            this.chkAcceptGiftCards.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkAcceptGiftCards.Location = new System.Drawing.Point(3, 45);
            this.chkAcceptGiftCards.Name = "chkAcceptGiftCards";
            this.chkAcceptGiftCards.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkAcceptGiftCards.Size = new System.Drawing.Size(1071, 17);
            this.chkAcceptGiftCards.TabIndex = 10;
            this.chkAcceptGiftCards.Text = "Accept Gift Cards";
            this.chkAcceptGiftCards.UseVisualStyleBackColor = true;
            // 
            // chkAcceptChecks
            // 
            this.chkAcceptChecks.AutoSize = true;
            this.chkAcceptChecks.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkAcceptChecks.Location = new System.Drawing.Point(3, 28);
            this.chkAcceptChecks.Name = "chkAcceptChecks";
            this.chkAcceptChecks.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkAcceptChecks.Size = new System.Drawing.Size(1071, 17);
            this.chkAcceptChecks.TabIndex = 9;
            this.chkAcceptChecks.Text = "Accept Business and Personal Checks";
            this.chkAcceptChecks.UseVisualStyleBackColor = true;
            // 
            // lblPOSOptions
            // 
            this.lblPOSOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPOSOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPOSOptions.Location = new System.Drawing.Point(3, 3);
            this.lblPOSOptions.Name = "lblPOSOptions";
            this.lblPOSOptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblPOSOptions.Size = new System.Drawing.Size(1071, 25);
            this.lblPOSOptions.TabIndex = 8;
            this.lblPOSOptions.Text = "POS Options";
            this.lblPOSOptions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pgCreditCard
            // 
            this.pgCreditCard.Controls.Add(this.chkPCICollectEmail);
            this.pgCreditCard.Controls.Add(this.chkPCICollectPhone);
            this.pgCreditCard.Controls.Add(this.chkPCICollectCountry);
            this.pgCreditCard.Controls.Add(this.chkPCICollectZip);
            this.pgCreditCard.Controls.Add(this.chkPCICollectState);
            this.pgCreditCard.Controls.Add(this.chkPCICollectCity);
            this.pgCreditCard.Controls.Add(this.chkPCICollectAddress);
            this.pgCreditCard.Controls.Add(this.chkPCICollectLastName);
            this.pgCreditCard.Controls.Add(this.chkPCICollectFirstName);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowTwoReceipt);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowOneReceipt);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowNoReceipt);
            this.pgCreditCard.Controls.Add(this.chkPCICollectDefaultCardPresent);
            this.pgCreditCard.Controls.Add(this.chkPCICollectAllowDuplicates);
            this.pgCreditCard.Controls.Add(this.chkPCICollectBusinessCard);
            this.pgCreditCard.Controls.Add(this.chkPCIDefaultCardPresent);
            this.pgCreditCard.Controls.Add(this.chkPCICollectCardPresent);
            this.pgCreditCard.Controls.Add(this.chkPCICollectInvoice);
            this.pgCreditCard.Controls.Add(this.chkPCICollectAuthCode);
            this.pgCreditCard.Controls.Add(this.chkPCICollectTicket);
            this.pgCreditCard.Controls.Add(this.chkPCICollectCVV2Inelligible);
            this.pgCreditCard.Controls.Add(this.chkPCICollectCVV2);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowBalance);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowVoid);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowCredit);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowForce);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowSale);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowLoad);
            this.pgCreditCard.Controls.Add(this.chkPCIAllowAuth);
            this.pgCreditCard.Controls.Add(this.lblPCIOptions);
            this.pgCreditCard.Location = new System.Drawing.Point(4, 22);
            this.pgCreditCard.Name = "pgCreditCard";
            this.pgCreditCard.Padding = new System.Windows.Forms.Padding(3);
            this.pgCreditCard.Size = new System.Drawing.Size(1077, 834);
            this.pgCreditCard.TabIndex = 1;
            this.pgCreditCard.Text = "Credit Cards";
            this.pgCreditCard.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectEmail
            // 
            this.chkPCICollectEmail.AutoSize = true;
            this.chkPCICollectEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectEmail.Location = new System.Drawing.Point(3, 509);
            this.chkPCICollectEmail.Name = "chkPCICollectEmail";
            this.chkPCICollectEmail.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectEmail.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectEmail.TabIndex = 71;
            this.chkPCICollectEmail.Text = "Collect Card Holder Email Address";
            this.chkPCICollectEmail.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectPhone
            // 
            this.chkPCICollectPhone.AutoSize = true;
            this.chkPCICollectPhone.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectPhone.Location = new System.Drawing.Point(3, 492);
            this.chkPCICollectPhone.Name = "chkPCICollectPhone";
            this.chkPCICollectPhone.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectPhone.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectPhone.TabIndex = 70;
            this.chkPCICollectPhone.Text = "Collect Card Holder Phone Number";
            this.chkPCICollectPhone.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectCountry
            // 
            this.chkPCICollectCountry.AutoSize = true;
            this.chkPCICollectCountry.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectCountry.Location = new System.Drawing.Point(3, 475);
            this.chkPCICollectCountry.Name = "chkPCICollectCountry";
            this.chkPCICollectCountry.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectCountry.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectCountry.TabIndex = 69;
            this.chkPCICollectCountry.Text = "Collect Card Holder Country";
            this.chkPCICollectCountry.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectZip
            // 
            this.chkPCICollectZip.AutoSize = true;
            this.chkPCICollectZip.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectZip.Location = new System.Drawing.Point(3, 458);
            this.chkPCICollectZip.Name = "chkPCICollectZip";
            this.chkPCICollectZip.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectZip.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectZip.TabIndex = 68;
            this.chkPCICollectZip.Text = "Collect Card Holder Zip Code / Postal Code";
            this.chkPCICollectZip.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectState
            // 
            this.chkPCICollectState.AutoSize = true;
            this.chkPCICollectState.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectState.Location = new System.Drawing.Point(3, 441);
            this.chkPCICollectState.Name = "chkPCICollectState";
            this.chkPCICollectState.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectState.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectState.TabIndex = 67;
            this.chkPCICollectState.Text = "Collect Card Holder State";
            this.chkPCICollectState.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectCity
            // 
            this.chkPCICollectCity.AutoSize = true;
            this.chkPCICollectCity.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectCity.Location = new System.Drawing.Point(3, 424);
            this.chkPCICollectCity.Name = "chkPCICollectCity";
            this.chkPCICollectCity.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectCity.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectCity.TabIndex = 66;
            this.chkPCICollectCity.Text = "Collect Card Holder City";
            this.chkPCICollectCity.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectAddress
            // 
            this.chkPCICollectAddress.AutoSize = true;
            this.chkPCICollectAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectAddress.Location = new System.Drawing.Point(3, 407);
            this.chkPCICollectAddress.Name = "chkPCICollectAddress";
            this.chkPCICollectAddress.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectAddress.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectAddress.TabIndex = 65;
            this.chkPCICollectAddress.Text = "Collect Card Holder Street Address";
            this.chkPCICollectAddress.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectLastName
            // 
            this.chkPCICollectLastName.AutoSize = true;
            this.chkPCICollectLastName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectLastName.Location = new System.Drawing.Point(3, 390);
            this.chkPCICollectLastName.Name = "chkPCICollectLastName";
            this.chkPCICollectLastName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectLastName.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectLastName.TabIndex = 64;
            this.chkPCICollectLastName.Text = "Collect Card Holder Last Name";
            this.chkPCICollectLastName.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectFirstName
            // 
            this.chkPCICollectFirstName.AutoSize = true;
            this.chkPCICollectFirstName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectFirstName.Location = new System.Drawing.Point(3, 373);
            this.chkPCICollectFirstName.Name = "chkPCICollectFirstName";
            this.chkPCICollectFirstName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectFirstName.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectFirstName.TabIndex = 63;
            this.chkPCICollectFirstName.Text = "Collect Card Holder First Name";
            this.chkPCICollectFirstName.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowTwoReceipt
            // 
            this.chkPCIAllowTwoReceipt.AutoSize = true;
            this.chkPCIAllowTwoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowTwoReceipt.Location = new System.Drawing.Point(3, 356);
            this.chkPCIAllowTwoReceipt.Name = "chkPCIAllowTwoReceipt";
            this.chkPCIAllowTwoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowTwoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowTwoReceipt.TabIndex = 61;
            this.chkPCIAllowTwoReceipt.Text = "Allow Transactions with Two Receipts";
            this.chkPCIAllowTwoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowOneReceipt
            // 
            this.chkPCIAllowOneReceipt.AutoSize = true;
            this.chkPCIAllowOneReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowOneReceipt.Location = new System.Drawing.Point(3, 339);
            this.chkPCIAllowOneReceipt.Name = "chkPCIAllowOneReceipt";
            this.chkPCIAllowOneReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowOneReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowOneReceipt.TabIndex = 60;
            this.chkPCIAllowOneReceipt.Text = "Allow Transactions with only One Receipt";
            this.chkPCIAllowOneReceipt.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowNoReceipt
            // 
            this.chkPCIAllowNoReceipt.AutoSize = true;
            this.chkPCIAllowNoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowNoReceipt.Location = new System.Drawing.Point(3, 322);
            this.chkPCIAllowNoReceipt.Name = "chkPCIAllowNoReceipt";
            this.chkPCIAllowNoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowNoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowNoReceipt.TabIndex = 59;
            this.chkPCIAllowNoReceipt.Text = "Allow Unprinted Transactions";
            this.chkPCIAllowNoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectDefaultCardPresent
            // 
            this.chkPCICollectDefaultCardPresent.AutoSize = true;
            this.chkPCICollectDefaultCardPresent.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectDefaultCardPresent.Location = new System.Drawing.Point(3, 305);
            this.chkPCICollectDefaultCardPresent.Name = "chkPCICollectDefaultCardPresent";
            this.chkPCICollectDefaultCardPresent.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectDefaultCardPresent.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectDefaultCardPresent.TabIndex = 58;
            this.chkPCICollectDefaultCardPresent.Text = "Default the Allow Duplicates CheckBox to Checked";
            this.chkPCICollectDefaultCardPresent.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectAllowDuplicates
            // 
            this.chkPCICollectAllowDuplicates.AutoSize = true;
            this.chkPCICollectAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectAllowDuplicates.Location = new System.Drawing.Point(3, 288);
            this.chkPCICollectAllowDuplicates.Name = "chkPCICollectAllowDuplicates";
            this.chkPCICollectAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectAllowDuplicates.TabIndex = 57;
            this.chkPCICollectAllowDuplicates.Text = "Show the Allow Duplicates CheckBox";
            this.chkPCICollectAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectBusinessCard
            // 
            this.chkPCICollectBusinessCard.AutoSize = true;
            this.chkPCICollectBusinessCard.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectBusinessCard.Location = new System.Drawing.Point(3, 271);
            this.chkPCICollectBusinessCard.Name = "chkPCICollectBusinessCard";
            this.chkPCICollectBusinessCard.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectBusinessCard.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectBusinessCard.TabIndex = 56;
            this.chkPCICollectBusinessCard.Text = "Show The Business Card CheckBox";
            this.chkPCICollectBusinessCard.UseVisualStyleBackColor = true;
            // 
            // chkPCIDefaultCardPresent
            // 
            this.chkPCIDefaultCardPresent.AutoSize = true;
            this.chkPCIDefaultCardPresent.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIDefaultCardPresent.Location = new System.Drawing.Point(3, 254);
            this.chkPCIDefaultCardPresent.Name = "chkPCIDefaultCardPresent";
            this.chkPCIDefaultCardPresent.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIDefaultCardPresent.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIDefaultCardPresent.TabIndex = 55;
            this.chkPCIDefaultCardPresent.Text = "Default the Card Present CheckBox to Checked";
            this.chkPCIDefaultCardPresent.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectCardPresent
            // 
            this.chkPCICollectCardPresent.AutoSize = true;
            this.chkPCICollectCardPresent.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectCardPresent.Location = new System.Drawing.Point(3, 237);
            this.chkPCICollectCardPresent.Name = "chkPCICollectCardPresent";
            this.chkPCICollectCardPresent.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectCardPresent.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectCardPresent.TabIndex = 54;
            this.chkPCICollectCardPresent.Text = "Show The Card Present CheckBox";
            this.chkPCICollectCardPresent.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectInvoice
            // 
            this.chkPCICollectInvoice.AutoSize = true;
            this.chkPCICollectInvoice.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectInvoice.Location = new System.Drawing.Point(3, 220);
            this.chkPCICollectInvoice.Name = "chkPCICollectInvoice";
            this.chkPCICollectInvoice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectInvoice.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectInvoice.TabIndex = 53;
            this.chkPCICollectInvoice.Text = "Collect Invoice / Order Number";
            this.chkPCICollectInvoice.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectAuthCode
            // 
            this.chkPCICollectAuthCode.AutoSize = true;
            this.chkPCICollectAuthCode.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectAuthCode.Location = new System.Drawing.Point(3, 203);
            this.chkPCICollectAuthCode.Name = "chkPCICollectAuthCode";
            this.chkPCICollectAuthCode.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectAuthCode.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectAuthCode.TabIndex = 52;
            this.chkPCICollectAuthCode.Text = "Allow Auth Code Entry";
            this.chkPCICollectAuthCode.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectTicket
            // 
            this.chkPCICollectTicket.AutoSize = true;
            this.chkPCICollectTicket.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectTicket.Location = new System.Drawing.Point(3, 186);
            this.chkPCICollectTicket.Name = "chkPCICollectTicket";
            this.chkPCICollectTicket.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectTicket.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectTicket.TabIndex = 51;
            this.chkPCICollectTicket.Text = "Collect Ticket Number";
            this.chkPCICollectTicket.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectCVV2Inelligible
            // 
            this.chkPCICollectCVV2Inelligible.AutoSize = true;
            this.chkPCICollectCVV2Inelligible.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectCVV2Inelligible.Location = new System.Drawing.Point(3, 169);
            this.chkPCICollectCVV2Inelligible.Name = "chkPCICollectCVV2Inelligible";
            this.chkPCICollectCVV2Inelligible.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectCVV2Inelligible.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectCVV2Inelligible.TabIndex = 50;
            this.chkPCICollectCVV2Inelligible.Text = "Collect CVV2 Inelligible";
            this.chkPCICollectCVV2Inelligible.UseVisualStyleBackColor = true;
            // 
            // chkPCICollectCVV2
            // 
            this.chkPCICollectCVV2.AutoSize = true;
            this.chkPCICollectCVV2.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCICollectCVV2.Location = new System.Drawing.Point(3, 152);
            this.chkPCICollectCVV2.Name = "chkPCICollectCVV2";
            this.chkPCICollectCVV2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCICollectCVV2.Size = new System.Drawing.Size(1071, 17);
            this.chkPCICollectCVV2.TabIndex = 49;
            this.chkPCICollectCVV2.Text = "Collect CVV2 ";
            this.chkPCICollectCVV2.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowBalance
            // 
            this.chkPCIAllowBalance.AutoSize = true;
            this.chkPCIAllowBalance.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowBalance.Location = new System.Drawing.Point(3, 135);
            this.chkPCIAllowBalance.Name = "chkPCIAllowBalance";
            this.chkPCIAllowBalance.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowBalance.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowBalance.TabIndex = 48;
            this.chkPCIAllowBalance.Text = "Offer to Fetch Balances";
            this.chkPCIAllowBalance.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowVoid
            // 
            this.chkPCIAllowVoid.AutoSize = true;
            this.chkPCIAllowVoid.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowVoid.Location = new System.Drawing.Point(3, 118);
            this.chkPCIAllowVoid.Name = "chkPCIAllowVoid";
            this.chkPCIAllowVoid.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowVoid.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowVoid.TabIndex = 47;
            this.chkPCIAllowVoid.Text = "Offer to Perform Voids";
            this.chkPCIAllowVoid.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowCredit
            // 
            this.chkPCIAllowCredit.AutoSize = true;
            this.chkPCIAllowCredit.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowCredit.Location = new System.Drawing.Point(3, 101);
            this.chkPCIAllowCredit.Name = "chkPCIAllowCredit";
            this.chkPCIAllowCredit.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowCredit.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowCredit.TabIndex = 46;
            this.chkPCIAllowCredit.Text = "Offer to Perform Credits";
            this.chkPCIAllowCredit.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowForce
            // 
            this.chkPCIAllowForce.AutoSize = true;
            this.chkPCIAllowForce.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowForce.Location = new System.Drawing.Point(3, 84);
            this.chkPCIAllowForce.Name = "chkPCIAllowForce";
            this.chkPCIAllowForce.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowForce.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowForce.TabIndex = 45;
            this.chkPCIAllowForce.Text = "Offer to Perform Forces";
            this.chkPCIAllowForce.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowSale
            // 
            this.chkPCIAllowSale.AutoSize = true;
            this.chkPCIAllowSale.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowSale.Location = new System.Drawing.Point(3, 67);
            this.chkPCIAllowSale.Name = "chkPCIAllowSale";
            this.chkPCIAllowSale.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowSale.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowSale.TabIndex = 44;
            this.chkPCIAllowSale.Text = "Offer to Perform Sales";
            this.chkPCIAllowSale.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowLoad
            // 
            this.chkPCIAllowLoad.AutoSize = true;
            this.chkPCIAllowLoad.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowLoad.Location = new System.Drawing.Point(3, 50);
            this.chkPCIAllowLoad.Name = "chkPCIAllowLoad";
            this.chkPCIAllowLoad.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowLoad.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowLoad.TabIndex = 43;
            this.chkPCIAllowLoad.Text = "Offer to Perform Loads";
            this.chkPCIAllowLoad.UseVisualStyleBackColor = true;
            // 
            // chkPCIAllowAuth
            // 
            this.chkPCIAllowAuth.AutoSize = true;
            this.chkPCIAllowAuth.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkPCIAllowAuth.Location = new System.Drawing.Point(3, 33);
            this.chkPCIAllowAuth.Name = "chkPCIAllowAuth";
            this.chkPCIAllowAuth.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkPCIAllowAuth.Size = new System.Drawing.Size(1071, 17);
            this.chkPCIAllowAuth.TabIndex = 42;
            this.chkPCIAllowAuth.Text = "Offer to Perform Authorizations";
            this.chkPCIAllowAuth.UseVisualStyleBackColor = true;
            // 
            // lblPCIOptions
            // 
            this.lblPCIOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPCIOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPCIOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPCIOptions.Location = new System.Drawing.Point(3, 3);
            this.lblPCIOptions.Name = "lblPCIOptions";
            this.lblPCIOptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblPCIOptions.Size = new System.Drawing.Size(1071, 30);
            this.lblPCIOptions.TabIndex = 41;
            this.lblPCIOptions.Text = "Credit Card Options";
            this.lblPCIOptions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pgChecks
            // 
            this.pgChecks.Controls.Add(this.chkCheckCollectEmail);
            this.pgChecks.Controls.Add(this.chkCheckCollectPhone);
            this.pgChecks.Controls.Add(this.chkCheckCollectCountry);
            this.pgChecks.Controls.Add(this.chkCheckCollectZip);
            this.pgChecks.Controls.Add(this.chkCheckCollectState);
            this.pgChecks.Controls.Add(this.chkCheckCollectCity);
            this.pgChecks.Controls.Add(this.chkCheckCollectStreetAddress);
            this.pgChecks.Controls.Add(this.chkCheckCollectLastName);
            this.pgChecks.Controls.Add(this.chkCheckCollectFirstName);
            this.pgChecks.Controls.Add(this.chkCheckAllowTwoReceipt);
            this.pgChecks.Controls.Add(this.chkCheckAllowOneReceipt);
            this.pgChecks.Controls.Add(this.chkCheckAllowNoReceipt);
            this.pgChecks.Controls.Add(this.chkCheckDefaultAllowDuplicates);
            this.pgChecks.Controls.Add(this.chkCheckCollectAllowDuplicates);
            this.pgChecks.Controls.Add(this.chkCheckCollectBusinessCheck);
            this.pgChecks.Controls.Add(this.chkCheckCollectInvoice);
            this.pgChecks.Controls.Add(this.chkCheckCollectTicket);
            this.pgChecks.Controls.Add(this.chkCheckCollectAccount);
            this.pgChecks.Controls.Add(this.chkCheckCollectRoute);
            this.pgChecks.Controls.Add(this.chkCheckCollectTip);
            this.pgChecks.Controls.Add(this.chkCheckCollectAmount);
            this.pgChecks.Controls.Add(this.chkCheckAllowCheckVer);
            this.pgChecks.Controls.Add(this.chkCheckAllowVoid);
            this.pgChecks.Controls.Add(this.chkCheckAllowSales);
            this.pgChecks.Controls.Add(this.lblCheckOptions);
            this.pgChecks.Location = new System.Drawing.Point(4, 22);
            this.pgChecks.Name = "pgChecks";
            this.pgChecks.Padding = new System.Windows.Forms.Padding(3);
            this.pgChecks.Size = new System.Drawing.Size(1077, 834);
            this.pgChecks.TabIndex = 2;
            this.pgChecks.Text = "Checks";
            this.pgChecks.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectEmail
            // 
            this.chkCheckCollectEmail.AutoSize = true;
            this.chkCheckCollectEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectEmail.Location = new System.Drawing.Point(3, 424);
            this.chkCheckCollectEmail.Name = "chkCheckCollectEmail";
            this.chkCheckCollectEmail.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectEmail.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectEmail.TabIndex = 79;
            this.chkCheckCollectEmail.Text = "Collect Card Holder Email Address";
            this.chkCheckCollectEmail.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectPhone
            // 
            this.chkCheckCollectPhone.AutoSize = true;
            this.chkCheckCollectPhone.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectPhone.Location = new System.Drawing.Point(3, 407);
            this.chkCheckCollectPhone.Name = "chkCheckCollectPhone";
            this.chkCheckCollectPhone.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectPhone.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectPhone.TabIndex = 78;
            this.chkCheckCollectPhone.Text = "Collect Card Holder Phone Number";
            this.chkCheckCollectPhone.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectCountry
            // 
            this.chkCheckCollectCountry.AutoSize = true;
            this.chkCheckCollectCountry.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectCountry.Location = new System.Drawing.Point(3, 390);
            this.chkCheckCollectCountry.Name = "chkCheckCollectCountry";
            this.chkCheckCollectCountry.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectCountry.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectCountry.TabIndex = 77;
            this.chkCheckCollectCountry.Text = "Collect Card Holder Country";
            this.chkCheckCollectCountry.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectZip
            // 
            this.chkCheckCollectZip.AutoSize = true;
            this.chkCheckCollectZip.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectZip.Location = new System.Drawing.Point(3, 373);
            this.chkCheckCollectZip.Name = "chkCheckCollectZip";
            this.chkCheckCollectZip.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectZip.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectZip.TabIndex = 76;
            this.chkCheckCollectZip.Text = "Collect Card Holder Zip Code / Postal Code";
            this.chkCheckCollectZip.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectState
            // 
            this.chkCheckCollectState.AutoSize = true;
            this.chkCheckCollectState.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectState.Location = new System.Drawing.Point(3, 356);
            this.chkCheckCollectState.Name = "chkCheckCollectState";
            this.chkCheckCollectState.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectState.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectState.TabIndex = 75;
            this.chkCheckCollectState.Text = "Collect Card Holder State";
            this.chkCheckCollectState.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectCity
            // 
            this.chkCheckCollectCity.AutoSize = true;
            this.chkCheckCollectCity.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectCity.Location = new System.Drawing.Point(3, 339);
            this.chkCheckCollectCity.Name = "chkCheckCollectCity";
            this.chkCheckCollectCity.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectCity.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectCity.TabIndex = 74;
            this.chkCheckCollectCity.Text = "Collect Card Holder City";
            this.chkCheckCollectCity.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectStreetAddress
            // 
            this.chkCheckCollectStreetAddress.AutoSize = true;
            this.chkCheckCollectStreetAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectStreetAddress.Location = new System.Drawing.Point(3, 322);
            this.chkCheckCollectStreetAddress.Name = "chkCheckCollectStreetAddress";
            this.chkCheckCollectStreetAddress.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectStreetAddress.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectStreetAddress.TabIndex = 73;
            this.chkCheckCollectStreetAddress.Text = "Collect Card Holder Street Address";
            this.chkCheckCollectStreetAddress.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectLastName
            // 
            this.chkCheckCollectLastName.AutoSize = true;
            this.chkCheckCollectLastName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectLastName.Location = new System.Drawing.Point(3, 305);
            this.chkCheckCollectLastName.Name = "chkCheckCollectLastName";
            this.chkCheckCollectLastName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectLastName.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectLastName.TabIndex = 72;
            this.chkCheckCollectLastName.Text = "Collect Card Holder Last Name";
            this.chkCheckCollectLastName.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectFirstName
            // 
            this.chkCheckCollectFirstName.AutoSize = true;
            this.chkCheckCollectFirstName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectFirstName.Location = new System.Drawing.Point(3, 288);
            this.chkCheckCollectFirstName.Name = "chkCheckCollectFirstName";
            this.chkCheckCollectFirstName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectFirstName.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectFirstName.TabIndex = 71;
            this.chkCheckCollectFirstName.Text = "Collect Card Holder First Name";
            this.chkCheckCollectFirstName.UseVisualStyleBackColor = true;
            // 
            // chkCheckAllowTwoReceipt
            // 
            this.chkCheckAllowTwoReceipt.AutoSize = true;
            this.chkCheckAllowTwoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckAllowTwoReceipt.Location = new System.Drawing.Point(3, 271);
            this.chkCheckAllowTwoReceipt.Name = "chkCheckAllowTwoReceipt";
            this.chkCheckAllowTwoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckAllowTwoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckAllowTwoReceipt.TabIndex = 69;
            this.chkCheckAllowTwoReceipt.Text = "Allow Transactions with Two Receipts";
            this.chkCheckAllowTwoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkCheckAllowOneReceipt
            // 
            this.chkCheckAllowOneReceipt.AutoSize = true;
            this.chkCheckAllowOneReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckAllowOneReceipt.Location = new System.Drawing.Point(3, 254);
            this.chkCheckAllowOneReceipt.Name = "chkCheckAllowOneReceipt";
            this.chkCheckAllowOneReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckAllowOneReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckAllowOneReceipt.TabIndex = 68;
            this.chkCheckAllowOneReceipt.Text = "Allow Transactions with only One Receipt";
            this.chkCheckAllowOneReceipt.UseVisualStyleBackColor = true;
            // 
            // chkCheckAllowNoReceipt
            // 
            this.chkCheckAllowNoReceipt.AutoSize = true;
            this.chkCheckAllowNoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckAllowNoReceipt.Location = new System.Drawing.Point(3, 237);
            this.chkCheckAllowNoReceipt.Name = "chkCheckAllowNoReceipt";
            this.chkCheckAllowNoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckAllowNoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckAllowNoReceipt.TabIndex = 67;
            this.chkCheckAllowNoReceipt.Text = "Allow Unprinted Transactions";
            this.chkCheckAllowNoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkCheckDefaultAllowDuplicates
            // 
            this.chkCheckDefaultAllowDuplicates.AutoSize = true;
            this.chkCheckDefaultAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckDefaultAllowDuplicates.Location = new System.Drawing.Point(3, 220);
            this.chkCheckDefaultAllowDuplicates.Name = "chkCheckDefaultAllowDuplicates";
            this.chkCheckDefaultAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckDefaultAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckDefaultAllowDuplicates.TabIndex = 66;
            this.chkCheckDefaultAllowDuplicates.Text = "Default Allow Duplicates Checkbox to Checked";
            this.chkCheckDefaultAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectAllowDuplicates
            // 
            this.chkCheckCollectAllowDuplicates.AutoSize = true;
            this.chkCheckCollectAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectAllowDuplicates.Location = new System.Drawing.Point(3, 203);
            this.chkCheckCollectAllowDuplicates.Name = "chkCheckCollectAllowDuplicates";
            this.chkCheckCollectAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectAllowDuplicates.TabIndex = 65;
            this.chkCheckCollectAllowDuplicates.Text = "Show Allow Duplicates Checkbox";
            this.chkCheckCollectAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectBusinessCheck
            // 
            this.chkCheckCollectBusinessCheck.AutoSize = true;
            this.chkCheckCollectBusinessCheck.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectBusinessCheck.Location = new System.Drawing.Point(3, 186);
            this.chkCheckCollectBusinessCheck.Name = "chkCheckCollectBusinessCheck";
            this.chkCheckCollectBusinessCheck.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectBusinessCheck.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectBusinessCheck.TabIndex = 64;
            this.chkCheckCollectBusinessCheck.Text = "Show Business Check CheckBox";
            this.chkCheckCollectBusinessCheck.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectInvoice
            // 
            this.chkCheckCollectInvoice.AutoSize = true;
            this.chkCheckCollectInvoice.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectInvoice.Location = new System.Drawing.Point(3, 169);
            this.chkCheckCollectInvoice.Name = "chkCheckCollectInvoice";
            this.chkCheckCollectInvoice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectInvoice.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectInvoice.TabIndex = 63;
            this.chkCheckCollectInvoice.Text = "Collect Invoice Number";
            this.chkCheckCollectInvoice.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectTicket
            // 
            this.chkCheckCollectTicket.AutoSize = true;
            this.chkCheckCollectTicket.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectTicket.Location = new System.Drawing.Point(3, 152);
            this.chkCheckCollectTicket.Name = "chkCheckCollectTicket";
            this.chkCheckCollectTicket.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectTicket.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectTicket.TabIndex = 62;
            this.chkCheckCollectTicket.Text = "Collect Ticket Number";
            this.chkCheckCollectTicket.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectAccount
            // 
            this.chkCheckCollectAccount.AutoSize = true;
            this.chkCheckCollectAccount.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectAccount.Location = new System.Drawing.Point(3, 135);
            this.chkCheckCollectAccount.Name = "chkCheckCollectAccount";
            this.chkCheckCollectAccount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectAccount.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectAccount.TabIndex = 61;
            this.chkCheckCollectAccount.Text = "Collect Bank Account Number";
            this.chkCheckCollectAccount.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectRoute
            // 
            this.chkCheckCollectRoute.AutoSize = true;
            this.chkCheckCollectRoute.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectRoute.Location = new System.Drawing.Point(3, 118);
            this.chkCheckCollectRoute.Name = "chkCheckCollectRoute";
            this.chkCheckCollectRoute.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectRoute.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectRoute.TabIndex = 60;
            this.chkCheckCollectRoute.Text = "Collect Bank Routing Number";
            this.chkCheckCollectRoute.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectTip
            // 
            this.chkCheckCollectTip.AutoSize = true;
            this.chkCheckCollectTip.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectTip.Location = new System.Drawing.Point(3, 101);
            this.chkCheckCollectTip.Name = "chkCheckCollectTip";
            this.chkCheckCollectTip.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectTip.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectTip.TabIndex = 59;
            this.chkCheckCollectTip.Text = "Collect Tip";
            this.chkCheckCollectTip.UseVisualStyleBackColor = true;
            // 
            // chkCheckCollectAmount
            // 
            this.chkCheckCollectAmount.AutoSize = true;
            this.chkCheckCollectAmount.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckCollectAmount.Location = new System.Drawing.Point(3, 84);
            this.chkCheckCollectAmount.Name = "chkCheckCollectAmount";
            this.chkCheckCollectAmount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckCollectAmount.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckCollectAmount.TabIndex = 58;
            this.chkCheckCollectAmount.Text = "Collect Amount";
            this.chkCheckCollectAmount.UseVisualStyleBackColor = true;
            // 
            // chkCheckAllowCheckVer
            // 
            this.chkCheckAllowCheckVer.AutoSize = true;
            this.chkCheckAllowCheckVer.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckAllowCheckVer.Location = new System.Drawing.Point(3, 67);
            this.chkCheckAllowCheckVer.Name = "chkCheckAllowCheckVer";
            this.chkCheckAllowCheckVer.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckAllowCheckVer.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckAllowCheckVer.TabIndex = 57;
            this.chkCheckAllowCheckVer.Text = "Offer to Perform Check Verifications";
            this.chkCheckAllowCheckVer.UseVisualStyleBackColor = true;
            // 
            // chkCheckAllowVoid
            // 
            this.chkCheckAllowVoid.AutoSize = true;
            this.chkCheckAllowVoid.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckAllowVoid.Location = new System.Drawing.Point(3, 50);
            this.chkCheckAllowVoid.Name = "chkCheckAllowVoid";
            this.chkCheckAllowVoid.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckAllowVoid.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckAllowVoid.TabIndex = 56;
            this.chkCheckAllowVoid.Text = "Offer to Perform Voids";
            this.chkCheckAllowVoid.UseVisualStyleBackColor = true;
            // 
            // chkCheckAllowSales
            // 
            this.chkCheckAllowSales.AutoSize = true;
            this.chkCheckAllowSales.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkCheckAllowSales.Location = new System.Drawing.Point(3, 33);
            this.chkCheckAllowSales.Name = "chkCheckAllowSales";
            this.chkCheckAllowSales.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkCheckAllowSales.Size = new System.Drawing.Size(1071, 17);
            this.chkCheckAllowSales.TabIndex = 55;
            this.chkCheckAllowSales.Text = "Offer to Perform Sales";
            this.chkCheckAllowSales.UseVisualStyleBackColor = true;
            // 
            // lblCheckOptions
            // 
            this.lblCheckOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCheckOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCheckOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCheckOptions.Location = new System.Drawing.Point(3, 3);
            this.lblCheckOptions.Name = "lblCheckOptions";
            this.lblCheckOptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblCheckOptions.Size = new System.Drawing.Size(1071, 30);
            this.lblCheckOptions.TabIndex = 54;
            this.lblCheckOptions.Text = "Check Options";
            this.lblCheckOptions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pgGiftcards
            // 
            this.pgGiftcards.Controls.Add(this.chkGiftCollectEmail);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectPhone);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectCountry);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectZip);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectState);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectCity);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectAddress);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectLastName);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectFirstName);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowTwoReceipt);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowOneReceipt);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowNoReceipt);
            this.pgGiftcards.Controls.Add(this.chkGiftDefaultAllowDuplicates);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectAllowDuplicates);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectOldCardNumber);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectCashBack);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectInvoice);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectTicket);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectGiftCardNumber);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectTip);
            this.pgGiftcards.Controls.Add(this.chkGiftCollectAmount);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowVoid);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowReplace);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowDeactivate);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowBalance);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowLoad);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowForce);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowAuth);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowAdd);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowActivate);
            this.pgGiftcards.Controls.Add(this.chkGiftAllowSale);
            this.pgGiftcards.Controls.Add(this.lblGiftOptions);
            this.pgGiftcards.Location = new System.Drawing.Point(4, 22);
            this.pgGiftcards.Name = "pgGiftcards";
            this.pgGiftcards.Padding = new System.Windows.Forms.Padding(3);
            this.pgGiftcards.Size = new System.Drawing.Size(1077, 834);
            this.pgGiftcards.TabIndex = 3;
            this.pgGiftcards.Text = "Gift Cards";
            this.pgGiftcards.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectEmail
            // 
            this.chkGiftCollectEmail.AutoSize = true;
            this.chkGiftCollectEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectEmail.Location = new System.Drawing.Point(3, 543);
            this.chkGiftCollectEmail.Name = "chkGiftCollectEmail";
            this.chkGiftCollectEmail.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectEmail.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectEmail.TabIndex = 101;
            this.chkGiftCollectEmail.Text = "Collect Card Holder Email Address";
            this.chkGiftCollectEmail.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectPhone
            // 
            this.chkGiftCollectPhone.AutoSize = true;
            this.chkGiftCollectPhone.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectPhone.Location = new System.Drawing.Point(3, 526);
            this.chkGiftCollectPhone.Name = "chkGiftCollectPhone";
            this.chkGiftCollectPhone.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectPhone.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectPhone.TabIndex = 100;
            this.chkGiftCollectPhone.Text = "Collect Card Holder Phone Number";
            this.chkGiftCollectPhone.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectCountry
            // 
            this.chkGiftCollectCountry.AutoSize = true;
            this.chkGiftCollectCountry.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectCountry.Location = new System.Drawing.Point(3, 509);
            this.chkGiftCollectCountry.Name = "chkGiftCollectCountry";
            this.chkGiftCollectCountry.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectCountry.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectCountry.TabIndex = 99;
            this.chkGiftCollectCountry.Text = "Collect Card Holder Country";
            this.chkGiftCollectCountry.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectZip
            // 
            this.chkGiftCollectZip.AutoSize = true;
            this.chkGiftCollectZip.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectZip.Location = new System.Drawing.Point(3, 492);
            this.chkGiftCollectZip.Name = "chkGiftCollectZip";
            this.chkGiftCollectZip.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectZip.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectZip.TabIndex = 98;
            this.chkGiftCollectZip.Text = "Collect Card Holder Zip Code / Postal Code";
            this.chkGiftCollectZip.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectState
            // 
            this.chkGiftCollectState.AutoSize = true;
            this.chkGiftCollectState.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectState.Location = new System.Drawing.Point(3, 475);
            this.chkGiftCollectState.Name = "chkGiftCollectState";
            this.chkGiftCollectState.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectState.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectState.TabIndex = 97;
            this.chkGiftCollectState.Text = "Collect Card Holder State";
            this.chkGiftCollectState.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectCity
            // 
            this.chkGiftCollectCity.AutoSize = true;
            this.chkGiftCollectCity.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectCity.Location = new System.Drawing.Point(3, 458);
            this.chkGiftCollectCity.Name = "chkGiftCollectCity";
            this.chkGiftCollectCity.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectCity.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectCity.TabIndex = 96;
            this.chkGiftCollectCity.Text = "Collect Card Holder City";
            this.chkGiftCollectCity.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectAddress
            // 
            this.chkGiftCollectAddress.AutoSize = true;
            this.chkGiftCollectAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectAddress.Location = new System.Drawing.Point(3, 441);
            this.chkGiftCollectAddress.Name = "chkGiftCollectAddress";
            this.chkGiftCollectAddress.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectAddress.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectAddress.TabIndex = 95;
            this.chkGiftCollectAddress.Text = "Collect Card Holder Street Address";
            this.chkGiftCollectAddress.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectLastName
            // 
            this.chkGiftCollectLastName.AutoSize = true;
            this.chkGiftCollectLastName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectLastName.Location = new System.Drawing.Point(3, 424);
            this.chkGiftCollectLastName.Name = "chkGiftCollectLastName";
            this.chkGiftCollectLastName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectLastName.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectLastName.TabIndex = 94;
            this.chkGiftCollectLastName.Text = "Collect Card Holder Last Name";
            this.chkGiftCollectLastName.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectFirstName
            // 
            this.chkGiftCollectFirstName.AutoSize = true;
            this.chkGiftCollectFirstName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectFirstName.Location = new System.Drawing.Point(3, 407);
            this.chkGiftCollectFirstName.Name = "chkGiftCollectFirstName";
            this.chkGiftCollectFirstName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectFirstName.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectFirstName.TabIndex = 93;
            this.chkGiftCollectFirstName.Text = "Collect Card Holder First Name";
            this.chkGiftCollectFirstName.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowTwoReceipt
            // 
            this.chkGiftAllowTwoReceipt.AutoSize = true;
            this.chkGiftAllowTwoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowTwoReceipt.Location = new System.Drawing.Point(3, 390);
            this.chkGiftAllowTwoReceipt.Name = "chkGiftAllowTwoReceipt";
            this.chkGiftAllowTwoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowTwoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowTwoReceipt.TabIndex = 91;
            this.chkGiftAllowTwoReceipt.Text = "Allow Transactions with Two Receipts";
            this.chkGiftAllowTwoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowOneReceipt
            // 
            this.chkGiftAllowOneReceipt.AutoSize = true;
            this.chkGiftAllowOneReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowOneReceipt.Location = new System.Drawing.Point(3, 373);
            this.chkGiftAllowOneReceipt.Name = "chkGiftAllowOneReceipt";
            this.chkGiftAllowOneReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowOneReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowOneReceipt.TabIndex = 90;
            this.chkGiftAllowOneReceipt.Text = "Allow Transactions with only One Receipt";
            this.chkGiftAllowOneReceipt.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowNoReceipt
            // 
            this.chkGiftAllowNoReceipt.AutoSize = true;
            this.chkGiftAllowNoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowNoReceipt.Location = new System.Drawing.Point(3, 356);
            this.chkGiftAllowNoReceipt.Name = "chkGiftAllowNoReceipt";
            this.chkGiftAllowNoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowNoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowNoReceipt.TabIndex = 89;
            this.chkGiftAllowNoReceipt.Text = "Allow Unprinted Transactions";
            this.chkGiftAllowNoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkGiftDefaultAllowDuplicates
            // 
            this.chkGiftDefaultAllowDuplicates.AutoSize = true;
            this.chkGiftDefaultAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftDefaultAllowDuplicates.Location = new System.Drawing.Point(3, 339);
            this.chkGiftDefaultAllowDuplicates.Name = "chkGiftDefaultAllowDuplicates";
            this.chkGiftDefaultAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftDefaultAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftDefaultAllowDuplicates.TabIndex = 88;
            this.chkGiftDefaultAllowDuplicates.Text = "Default Allow Duplicates Checkbox to Checked";
            this.chkGiftDefaultAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectAllowDuplicates
            // 
            this.chkGiftCollectAllowDuplicates.AutoSize = true;
            this.chkGiftCollectAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectAllowDuplicates.Location = new System.Drawing.Point(3, 322);
            this.chkGiftCollectAllowDuplicates.Name = "chkGiftCollectAllowDuplicates";
            this.chkGiftCollectAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectAllowDuplicates.TabIndex = 87;
            this.chkGiftCollectAllowDuplicates.Text = "Show Allow Duplicates Checkbox";
            this.chkGiftCollectAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectOldCardNumber
            // 
            this.chkGiftCollectOldCardNumber.AutoSize = true;
            this.chkGiftCollectOldCardNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectOldCardNumber.Location = new System.Drawing.Point(3, 305);
            this.chkGiftCollectOldCardNumber.Name = "chkGiftCollectOldCardNumber";
            this.chkGiftCollectOldCardNumber.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectOldCardNumber.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectOldCardNumber.TabIndex = 86;
            this.chkGiftCollectOldCardNumber.Text = "Collect Old Card Number";
            this.chkGiftCollectOldCardNumber.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectCashBack
            // 
            this.chkGiftCollectCashBack.AutoSize = true;
            this.chkGiftCollectCashBack.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectCashBack.Location = new System.Drawing.Point(3, 288);
            this.chkGiftCollectCashBack.Name = "chkGiftCollectCashBack";
            this.chkGiftCollectCashBack.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectCashBack.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectCashBack.TabIndex = 85;
            this.chkGiftCollectCashBack.Text = "Collect Cash Back Amount";
            this.chkGiftCollectCashBack.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectInvoice
            // 
            this.chkGiftCollectInvoice.AutoSize = true;
            this.chkGiftCollectInvoice.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectInvoice.Location = new System.Drawing.Point(3, 271);
            this.chkGiftCollectInvoice.Name = "chkGiftCollectInvoice";
            this.chkGiftCollectInvoice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectInvoice.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectInvoice.TabIndex = 84;
            this.chkGiftCollectInvoice.Text = "Collect Invoice Number";
            this.chkGiftCollectInvoice.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectTicket
            // 
            this.chkGiftCollectTicket.AutoSize = true;
            this.chkGiftCollectTicket.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectTicket.Location = new System.Drawing.Point(3, 254);
            this.chkGiftCollectTicket.Name = "chkGiftCollectTicket";
            this.chkGiftCollectTicket.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectTicket.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectTicket.TabIndex = 83;
            this.chkGiftCollectTicket.Text = "Collect Ticket Number";
            this.chkGiftCollectTicket.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectGiftCardNumber
            // 
            this.chkGiftCollectGiftCardNumber.AutoSize = true;
            this.chkGiftCollectGiftCardNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectGiftCardNumber.Location = new System.Drawing.Point(3, 237);
            this.chkGiftCollectGiftCardNumber.Name = "chkGiftCollectGiftCardNumber";
            this.chkGiftCollectGiftCardNumber.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectGiftCardNumber.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectGiftCardNumber.TabIndex = 82;
            this.chkGiftCollectGiftCardNumber.Text = "Collect Card Number";
            this.chkGiftCollectGiftCardNumber.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectTip
            // 
            this.chkGiftCollectTip.AutoSize = true;
            this.chkGiftCollectTip.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectTip.Location = new System.Drawing.Point(3, 220);
            this.chkGiftCollectTip.Name = "chkGiftCollectTip";
            this.chkGiftCollectTip.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectTip.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectTip.TabIndex = 81;
            this.chkGiftCollectTip.Text = "Collect Tip";
            this.chkGiftCollectTip.UseVisualStyleBackColor = true;
            // 
            // chkGiftCollectAmount
            // 
            this.chkGiftCollectAmount.AutoSize = true;
            this.chkGiftCollectAmount.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftCollectAmount.Location = new System.Drawing.Point(3, 203);
            this.chkGiftCollectAmount.Name = "chkGiftCollectAmount";
            this.chkGiftCollectAmount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftCollectAmount.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftCollectAmount.TabIndex = 80;
            this.chkGiftCollectAmount.Text = "Collect Amount";
            this.chkGiftCollectAmount.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowVoid
            // 
            this.chkGiftAllowVoid.AutoSize = true;
            this.chkGiftAllowVoid.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowVoid.Location = new System.Drawing.Point(3, 186);
            this.chkGiftAllowVoid.Name = "chkGiftAllowVoid";
            this.chkGiftAllowVoid.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowVoid.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowVoid.TabIndex = 79;
            this.chkGiftAllowVoid.Text = "Offer to Perform Voids";
            this.chkGiftAllowVoid.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowReplace
            // 
            this.chkGiftAllowReplace.AutoSize = true;
            this.chkGiftAllowReplace.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowReplace.Location = new System.Drawing.Point(3, 169);
            this.chkGiftAllowReplace.Name = "chkGiftAllowReplace";
            this.chkGiftAllowReplace.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowReplace.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowReplace.TabIndex = 78;
            this.chkGiftAllowReplace.Text = "Offer to Perform Replace Card";
            this.chkGiftAllowReplace.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowDeactivate
            // 
            this.chkGiftAllowDeactivate.AutoSize = true;
            this.chkGiftAllowDeactivate.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowDeactivate.Location = new System.Drawing.Point(3, 152);
            this.chkGiftAllowDeactivate.Name = "chkGiftAllowDeactivate";
            this.chkGiftAllowDeactivate.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowDeactivate.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowDeactivate.TabIndex = 77;
            this.chkGiftAllowDeactivate.Text = "Offer to Perform Deactivate Card";
            this.chkGiftAllowDeactivate.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowBalance
            // 
            this.chkGiftAllowBalance.AutoSize = true;
            this.chkGiftAllowBalance.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowBalance.Location = new System.Drawing.Point(3, 135);
            this.chkGiftAllowBalance.Name = "chkGiftAllowBalance";
            this.chkGiftAllowBalance.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowBalance.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowBalance.TabIndex = 76;
            this.chkGiftAllowBalance.Text = "Offer to Perform Check Balance";
            this.chkGiftAllowBalance.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowLoad
            // 
            this.chkGiftAllowLoad.AutoSize = true;
            this.chkGiftAllowLoad.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowLoad.Location = new System.Drawing.Point(3, 118);
            this.chkGiftAllowLoad.Name = "chkGiftAllowLoad";
            this.chkGiftAllowLoad.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowLoad.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowLoad.TabIndex = 75;
            this.chkGiftAllowLoad.Text = "Offer to Perform Load";
            this.chkGiftAllowLoad.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowForce
            // 
            this.chkGiftAllowForce.AutoSize = true;
            this.chkGiftAllowForce.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowForce.Location = new System.Drawing.Point(3, 101);
            this.chkGiftAllowForce.Name = "chkGiftAllowForce";
            this.chkGiftAllowForce.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowForce.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowForce.TabIndex = 74;
            this.chkGiftAllowForce.Text = "Offer to Perform Force";
            this.chkGiftAllowForce.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowAuth
            // 
            this.chkGiftAllowAuth.AutoSize = true;
            this.chkGiftAllowAuth.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowAuth.Location = new System.Drawing.Point(3, 84);
            this.chkGiftAllowAuth.Name = "chkGiftAllowAuth";
            this.chkGiftAllowAuth.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowAuth.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowAuth.TabIndex = 73;
            this.chkGiftAllowAuth.Text = "Offer to Perform Authorization";
            this.chkGiftAllowAuth.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowAdd
            // 
            this.chkGiftAllowAdd.AutoSize = true;
            this.chkGiftAllowAdd.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowAdd.Location = new System.Drawing.Point(3, 67);
            this.chkGiftAllowAdd.Name = "chkGiftAllowAdd";
            this.chkGiftAllowAdd.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowAdd.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowAdd.TabIndex = 72;
            this.chkGiftAllowAdd.Text = "Offer to Perform Add";
            this.chkGiftAllowAdd.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowActivate
            // 
            this.chkGiftAllowActivate.AutoSize = true;
            this.chkGiftAllowActivate.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowActivate.Location = new System.Drawing.Point(3, 50);
            this.chkGiftAllowActivate.Name = "chkGiftAllowActivate";
            this.chkGiftAllowActivate.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowActivate.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowActivate.TabIndex = 71;
            this.chkGiftAllowActivate.Text = "Offer to Perform Activate";
            this.chkGiftAllowActivate.UseVisualStyleBackColor = true;
            // 
            // chkGiftAllowSale
            // 
            this.chkGiftAllowSale.AutoSize = true;
            this.chkGiftAllowSale.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkGiftAllowSale.Location = new System.Drawing.Point(3, 33);
            this.chkGiftAllowSale.Name = "chkGiftAllowSale";
            this.chkGiftAllowSale.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkGiftAllowSale.Size = new System.Drawing.Size(1071, 17);
            this.chkGiftAllowSale.TabIndex = 70;
            this.chkGiftAllowSale.Text = "Offer to Perform Sales";
            this.chkGiftAllowSale.UseVisualStyleBackColor = true;
            // 
            // lblGiftOptions
            // 
            this.lblGiftOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblGiftOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGiftOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblGiftOptions.Location = new System.Drawing.Point(3, 3);
            this.lblGiftOptions.Name = "lblGiftOptions";
            this.lblGiftOptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblGiftOptions.Size = new System.Drawing.Size(1071, 30);
            this.lblGiftOptions.TabIndex = 69;
            this.lblGiftOptions.Text = "Gift Card Options";
            this.lblGiftOptions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pgLoyalty
            // 
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectEmail);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectPhone);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectCountry);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectZip);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectState);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectCity);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectAddress);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectLastName);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectFirstName);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowTwoReceipts);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowOneReceipt);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowNoReceipt);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyDefaultAllowDuplicates);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectAllowDuplicates);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectOldCardNumber);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectInvoice);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectTicket);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectCardNumber);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyCollectPoints);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowVoid);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowReplace);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowRedeem);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowDeactivate);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowBalance);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowAdd);
            this.pgLoyalty.Controls.Add(this.chkLoyaltyAllowActivate);
            this.pgLoyalty.Controls.Add(this.lblLoyaltyOptions);
            this.pgLoyalty.Location = new System.Drawing.Point(4, 22);
            this.pgLoyalty.Name = "pgLoyalty";
            this.pgLoyalty.Padding = new System.Windows.Forms.Padding(3);
            this.pgLoyalty.Size = new System.Drawing.Size(1077, 834);
            this.pgLoyalty.TabIndex = 4;
            this.pgLoyalty.Text = "Loyalty Cards";
            this.pgLoyalty.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectEmail
            // 
            this.chkLoyaltyCollectEmail.AutoSize = true;
            this.chkLoyaltyCollectEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectEmail.Location = new System.Drawing.Point(3, 458);
            this.chkLoyaltyCollectEmail.Name = "chkLoyaltyCollectEmail";
            this.chkLoyaltyCollectEmail.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectEmail.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectEmail.TabIndex = 115;
            this.chkLoyaltyCollectEmail.Text = "Collect Card Holder Email Address";
            this.chkLoyaltyCollectEmail.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectPhone
            // 
            this.chkLoyaltyCollectPhone.AutoSize = true;
            this.chkLoyaltyCollectPhone.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectPhone.Location = new System.Drawing.Point(3, 441);
            this.chkLoyaltyCollectPhone.Name = "chkLoyaltyCollectPhone";
            this.chkLoyaltyCollectPhone.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectPhone.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectPhone.TabIndex = 114;
            this.chkLoyaltyCollectPhone.Text = "Collect Card Holder Phone Number";
            this.chkLoyaltyCollectPhone.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectCountry
            // 
            this.chkLoyaltyCollectCountry.AutoSize = true;
            this.chkLoyaltyCollectCountry.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectCountry.Location = new System.Drawing.Point(3, 424);
            this.chkLoyaltyCollectCountry.Name = "chkLoyaltyCollectCountry";
            this.chkLoyaltyCollectCountry.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectCountry.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectCountry.TabIndex = 113;
            this.chkLoyaltyCollectCountry.Text = "Collect Card Holder Country";
            this.chkLoyaltyCollectCountry.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectZip
            // 
            this.chkLoyaltyCollectZip.AutoSize = true;
            this.chkLoyaltyCollectZip.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectZip.Location = new System.Drawing.Point(3, 407);
            this.chkLoyaltyCollectZip.Name = "chkLoyaltyCollectZip";
            this.chkLoyaltyCollectZip.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectZip.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectZip.TabIndex = 112;
            this.chkLoyaltyCollectZip.Text = "Collect Card Holder Zip Code / Postal Code";
            this.chkLoyaltyCollectZip.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectState
            // 
            this.chkLoyaltyCollectState.AutoSize = true;
            this.chkLoyaltyCollectState.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectState.Location = new System.Drawing.Point(3, 390);
            this.chkLoyaltyCollectState.Name = "chkLoyaltyCollectState";
            this.chkLoyaltyCollectState.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectState.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectState.TabIndex = 111;
            this.chkLoyaltyCollectState.Text = "Collect Card Holder State";
            this.chkLoyaltyCollectState.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectCity
            // 
            this.chkLoyaltyCollectCity.AutoSize = true;
            this.chkLoyaltyCollectCity.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectCity.Location = new System.Drawing.Point(3, 373);
            this.chkLoyaltyCollectCity.Name = "chkLoyaltyCollectCity";
            this.chkLoyaltyCollectCity.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectCity.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectCity.TabIndex = 110;
            this.chkLoyaltyCollectCity.Text = "Collect Card Holder City";
            this.chkLoyaltyCollectCity.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectAddress
            // 
            this.chkLoyaltyCollectAddress.AutoSize = true;
            this.chkLoyaltyCollectAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectAddress.Location = new System.Drawing.Point(3, 356);
            this.chkLoyaltyCollectAddress.Name = "chkLoyaltyCollectAddress";
            this.chkLoyaltyCollectAddress.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectAddress.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectAddress.TabIndex = 109;
            this.chkLoyaltyCollectAddress.Text = "Collect Card Holder Street Address";
            this.chkLoyaltyCollectAddress.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectLastName
            // 
            this.chkLoyaltyCollectLastName.AutoSize = true;
            this.chkLoyaltyCollectLastName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectLastName.Location = new System.Drawing.Point(3, 339);
            this.chkLoyaltyCollectLastName.Name = "chkLoyaltyCollectLastName";
            this.chkLoyaltyCollectLastName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectLastName.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectLastName.TabIndex = 108;
            this.chkLoyaltyCollectLastName.Text = "Collect Card Holder Last Name";
            this.chkLoyaltyCollectLastName.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectFirstName
            // 
            this.chkLoyaltyCollectFirstName.AutoSize = true;
            this.chkLoyaltyCollectFirstName.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectFirstName.Location = new System.Drawing.Point(3, 322);
            this.chkLoyaltyCollectFirstName.Name = "chkLoyaltyCollectFirstName";
            this.chkLoyaltyCollectFirstName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectFirstName.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectFirstName.TabIndex = 107;
            this.chkLoyaltyCollectFirstName.Text = "Collect Card Holder First Name";
            this.chkLoyaltyCollectFirstName.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowTwoReceipts
            // 
            this.chkLoyaltyAllowTwoReceipts.AutoSize = true;
            this.chkLoyaltyAllowTwoReceipts.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowTwoReceipts.Location = new System.Drawing.Point(3, 305);
            this.chkLoyaltyAllowTwoReceipts.Name = "chkLoyaltyAllowTwoReceipts";
            this.chkLoyaltyAllowTwoReceipts.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowTwoReceipts.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowTwoReceipts.TabIndex = 105;
            this.chkLoyaltyAllowTwoReceipts.Text = "Allow Transactions with Two Receipts";
            this.chkLoyaltyAllowTwoReceipts.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowOneReceipt
            // 
            this.chkLoyaltyAllowOneReceipt.AutoSize = true;
            this.chkLoyaltyAllowOneReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowOneReceipt.Location = new System.Drawing.Point(3, 288);
            this.chkLoyaltyAllowOneReceipt.Name = "chkLoyaltyAllowOneReceipt";
            this.chkLoyaltyAllowOneReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowOneReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowOneReceipt.TabIndex = 104;
            this.chkLoyaltyAllowOneReceipt.Text = "Allow Transactions with only One Receipt";
            this.chkLoyaltyAllowOneReceipt.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowNoReceipt
            // 
            this.chkLoyaltyAllowNoReceipt.AutoSize = true;
            this.chkLoyaltyAllowNoReceipt.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowNoReceipt.Location = new System.Drawing.Point(3, 271);
            this.chkLoyaltyAllowNoReceipt.Name = "chkLoyaltyAllowNoReceipt";
            this.chkLoyaltyAllowNoReceipt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowNoReceipt.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowNoReceipt.TabIndex = 103;
            this.chkLoyaltyAllowNoReceipt.Text = "Allow Unprinted Transactions";
            this.chkLoyaltyAllowNoReceipt.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyDefaultAllowDuplicates
            // 
            this.chkLoyaltyDefaultAllowDuplicates.AutoSize = true;
            this.chkLoyaltyDefaultAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyDefaultAllowDuplicates.Location = new System.Drawing.Point(3, 254);
            this.chkLoyaltyDefaultAllowDuplicates.Name = "chkLoyaltyDefaultAllowDuplicates";
            this.chkLoyaltyDefaultAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyDefaultAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyDefaultAllowDuplicates.TabIndex = 102;
            this.chkLoyaltyDefaultAllowDuplicates.Text = "Default Allow Duplicates Checkbox to Checked";
            this.chkLoyaltyDefaultAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectAllowDuplicates
            // 
            this.chkLoyaltyCollectAllowDuplicates.AutoSize = true;
            this.chkLoyaltyCollectAllowDuplicates.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectAllowDuplicates.Location = new System.Drawing.Point(3, 237);
            this.chkLoyaltyCollectAllowDuplicates.Name = "chkLoyaltyCollectAllowDuplicates";
            this.chkLoyaltyCollectAllowDuplicates.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectAllowDuplicates.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectAllowDuplicates.TabIndex = 101;
            this.chkLoyaltyCollectAllowDuplicates.Text = "Show Allow Duplicates Checkbox";
            this.chkLoyaltyCollectAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectOldCardNumber
            // 
            this.chkLoyaltyCollectOldCardNumber.AutoSize = true;
            this.chkLoyaltyCollectOldCardNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectOldCardNumber.Location = new System.Drawing.Point(3, 220);
            this.chkLoyaltyCollectOldCardNumber.Name = "chkLoyaltyCollectOldCardNumber";
            this.chkLoyaltyCollectOldCardNumber.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectOldCardNumber.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectOldCardNumber.TabIndex = 100;
            this.chkLoyaltyCollectOldCardNumber.Text = "Collect Old Card Number";
            this.chkLoyaltyCollectOldCardNumber.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectInvoice
            // 
            this.chkLoyaltyCollectInvoice.AutoSize = true;
            this.chkLoyaltyCollectInvoice.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectInvoice.Location = new System.Drawing.Point(3, 203);
            this.chkLoyaltyCollectInvoice.Name = "chkLoyaltyCollectInvoice";
            this.chkLoyaltyCollectInvoice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectInvoice.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectInvoice.TabIndex = 99;
            this.chkLoyaltyCollectInvoice.Text = "Collect Invoice Number";
            this.chkLoyaltyCollectInvoice.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectTicket
            // 
            this.chkLoyaltyCollectTicket.AutoSize = true;
            this.chkLoyaltyCollectTicket.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectTicket.Location = new System.Drawing.Point(3, 186);
            this.chkLoyaltyCollectTicket.Name = "chkLoyaltyCollectTicket";
            this.chkLoyaltyCollectTicket.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectTicket.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectTicket.TabIndex = 98;
            this.chkLoyaltyCollectTicket.Text = "Collect Ticket Number";
            this.chkLoyaltyCollectTicket.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectCardNumber
            // 
            this.chkLoyaltyCollectCardNumber.AutoSize = true;
            this.chkLoyaltyCollectCardNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectCardNumber.Location = new System.Drawing.Point(3, 169);
            this.chkLoyaltyCollectCardNumber.Name = "chkLoyaltyCollectCardNumber";
            this.chkLoyaltyCollectCardNumber.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectCardNumber.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectCardNumber.TabIndex = 97;
            this.chkLoyaltyCollectCardNumber.Text = "Collect Card Number";
            this.chkLoyaltyCollectCardNumber.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyCollectPoints
            // 
            this.chkLoyaltyCollectPoints.AutoSize = true;
            this.chkLoyaltyCollectPoints.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyCollectPoints.Location = new System.Drawing.Point(3, 152);
            this.chkLoyaltyCollectPoints.Name = "chkLoyaltyCollectPoints";
            this.chkLoyaltyCollectPoints.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyCollectPoints.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyCollectPoints.TabIndex = 96;
            this.chkLoyaltyCollectPoints.Text = "Collect Points";
            this.chkLoyaltyCollectPoints.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowVoid
            // 
            this.chkLoyaltyAllowVoid.AutoSize = true;
            this.chkLoyaltyAllowVoid.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowVoid.Location = new System.Drawing.Point(3, 135);
            this.chkLoyaltyAllowVoid.Name = "chkLoyaltyAllowVoid";
            this.chkLoyaltyAllowVoid.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowVoid.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowVoid.TabIndex = 95;
            this.chkLoyaltyAllowVoid.Text = "Offer to Perform Voids";
            this.chkLoyaltyAllowVoid.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowReplace
            // 
            this.chkLoyaltyAllowReplace.AutoSize = true;
            this.chkLoyaltyAllowReplace.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowReplace.Location = new System.Drawing.Point(3, 118);
            this.chkLoyaltyAllowReplace.Name = "chkLoyaltyAllowReplace";
            this.chkLoyaltyAllowReplace.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowReplace.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowReplace.TabIndex = 94;
            this.chkLoyaltyAllowReplace.Text = "Offer to Perform Replacements";
            this.chkLoyaltyAllowReplace.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowRedeem
            // 
            this.chkLoyaltyAllowRedeem.AutoSize = true;
            this.chkLoyaltyAllowRedeem.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowRedeem.Location = new System.Drawing.Point(3, 101);
            this.chkLoyaltyAllowRedeem.Name = "chkLoyaltyAllowRedeem";
            this.chkLoyaltyAllowRedeem.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowRedeem.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowRedeem.TabIndex = 93;
            this.chkLoyaltyAllowRedeem.Text = "Offer to Perform Redemptions";
            this.chkLoyaltyAllowRedeem.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowDeactivate
            // 
            this.chkLoyaltyAllowDeactivate.AutoSize = true;
            this.chkLoyaltyAllowDeactivate.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowDeactivate.Location = new System.Drawing.Point(3, 84);
            this.chkLoyaltyAllowDeactivate.Name = "chkLoyaltyAllowDeactivate";
            this.chkLoyaltyAllowDeactivate.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowDeactivate.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowDeactivate.TabIndex = 92;
            this.chkLoyaltyAllowDeactivate.Text = "Offer to Perform Deactivations";
            this.chkLoyaltyAllowDeactivate.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowBalance
            // 
            this.chkLoyaltyAllowBalance.AutoSize = true;
            this.chkLoyaltyAllowBalance.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowBalance.Location = new System.Drawing.Point(3, 67);
            this.chkLoyaltyAllowBalance.Name = "chkLoyaltyAllowBalance";
            this.chkLoyaltyAllowBalance.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowBalance.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowBalance.TabIndex = 91;
            this.chkLoyaltyAllowBalance.Text = "Offer to Fetch Balances";
            this.chkLoyaltyAllowBalance.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowAdd
            // 
            this.chkLoyaltyAllowAdd.AutoSize = true;
            this.chkLoyaltyAllowAdd.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowAdd.Location = new System.Drawing.Point(3, 50);
            this.chkLoyaltyAllowAdd.Name = "chkLoyaltyAllowAdd";
            this.chkLoyaltyAllowAdd.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowAdd.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowAdd.TabIndex = 90;
            this.chkLoyaltyAllowAdd.Text = "Offer to Perform Adds";
            this.chkLoyaltyAllowAdd.UseVisualStyleBackColor = true;
            // 
            // chkLoyaltyAllowActivate
            // 
            this.chkLoyaltyAllowActivate.AutoSize = true;
            this.chkLoyaltyAllowActivate.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkLoyaltyAllowActivate.Location = new System.Drawing.Point(3, 33);
            this.chkLoyaltyAllowActivate.Name = "chkLoyaltyAllowActivate";
            this.chkLoyaltyAllowActivate.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chkLoyaltyAllowActivate.Size = new System.Drawing.Size(1071, 17);
            this.chkLoyaltyAllowActivate.TabIndex = 89;
            this.chkLoyaltyAllowActivate.Text = "Offer to Perform Activations";
            this.chkLoyaltyAllowActivate.UseVisualStyleBackColor = true;
            // 
            // lblLoyaltyOptions
            // 
            this.lblLoyaltyOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblLoyaltyOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoyaltyOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblLoyaltyOptions.Location = new System.Drawing.Point(3, 3);
            this.lblLoyaltyOptions.Name = "lblLoyaltyOptions";
            this.lblLoyaltyOptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblLoyaltyOptions.Size = new System.Drawing.Size(1071, 30);
            this.lblLoyaltyOptions.TabIndex = 88;
            this.lblLoyaltyOptions.Text = "Loyalty Card Options";
            this.lblLoyaltyOptions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(241)))), ((int)(((byte)(252)))));
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(10, 10);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(1105, 19);
            this.pnlTitle.TabIndex = 36;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblTitle.Location = new System.Drawing.Point(4, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(135, 13);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "SECURITY SETTINGS";
            // 
            // frmSecurity
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1125, 919);
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlControls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSecurity";
            this.Text = "frmSecurity";
            this.Resize += new System.EventHandler(this.frmSecurity_Resize);
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picThumb)).EndInit();
            this.pnlWorkspace.ResumeLayout(false);
            this.pnlWorkspace.PerformLayout();
            this.pnlScroller.ResumeLayout(false);
            this.Pages.ResumeLayout(false);
            this.pgPOS.ResumeLayout(false);
            this.pgPOS.PerformLayout();
            this.pgCreditCard.ResumeLayout(false);
            this.pgCreditCard.PerformLayout();
            this.pgChecks.ResumeLayout(false);
            this.pgChecks.PerformLayout();
            this.pgGiftcards.ResumeLayout(false);
            this.pgGiftcards.PerformLayout();
            this.pgLoyalty.ResumeLayout(false);
            this.pgLoyalty.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
