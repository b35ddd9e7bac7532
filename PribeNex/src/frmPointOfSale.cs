/*
 * Sets up the point-of-sale form's payment-method menus and decides which transaction buttons and
 * fields the clerk sees. The constructor registers four button sets: credit cards, checks, loyalty
 * and gift cards. Each set maps the same nine shared transaction buttons to its own select,
 * submit, clear and cancel handlers. Apply_Button_Rules and Apply_Field_Rules then show or hide
 * buttons and tip fields based on the site, the user's permissions and restaurant mode.
 * Click_Top_Allowed_Payment_Button picks the starting payment method from the request's payment
 * type or the site's routes, and CurrentPaymentMethod maps the selected set back to an enum by its
 * caption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using LanbeNix;
using ObteVex;
using NorlaZa;
using Augusta;


namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {
        /// <summary>
        /// Holds the four sets under the numbers 0 to 3: credit cards 0, checks 1, loyalty 2, gift
        /// cards 3. CurrentPaymentMethod, Apply_Button_Rules, toggle_button_enable and
        /// update_creditcard_buttons all index it by these numbers, so they must match the numbers
        /// used when registering.
        /// </summary>
        public cPaymentMethodButtonSet PaymentMethodButtonSet;

        /// <summary>
        /// These use the same four delegate types that each cTransTypeButton in the constructor is
        /// built with.
        /// </summary>
        public dlgOnSelect   CurrentOnSelect;
        public dlgOnSubmit   CurrentOnSubmit;
        public dlgOnClear    CurrentOnClear;
        public dlgOnCancel   CurrentOnCancel;

        public cHotelInfo    FileProcessingHotel;
        public cHiddenFields FileProcessingHiddenFields;

        public NorlaZa.DeviceTransactionRequest TransactionReq;
        public NorlaZa.DeviceConnectRequest     ConnectReq;

        private frmProcessingStatus frmStatus;

        public System.IO.Ports.SerialPort CheckReader;


        public bool txtDriversLicenseFocused = false;
        public bool incalc = false;
        public LanbeNix.ElleLio posvpn;

        public bool KeyedTransactionMode = false;
        private int onsubmit = 0;

        #region Tip Editing variables

        public double Original_ConvenienceFee = 0.0;
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.PictureBox picThumb;
        private System.Windows.Forms.Label lblFontLarger;
        private System.Windows.Forms.Label lblFontSmaller;
        private System.Windows.Forms.Panel pnlWorkspace;
        private System.Windows.Forms.TableLayoutPanel tabButtons;
        private System.Windows.Forms.Button btnGiftCards;
        private System.Windows.Forms.Button btnLoyalty;
        private System.Windows.Forms.Button btnChecks;
        private System.Windows.Forms.Panel pnlFields;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblStreet;
        private System.Windows.Forms.Label lblZipcode;
        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblBusinessCheck;
        private System.Windows.Forms.Label lblTicket;
        private System.Windows.Forms.Label lblAllowDuplicates;
        private System.Windows.Forms.Label lblOldCardNumber;
        private System.Windows.Forms.Label lblExpireDate;
        private System.Windows.Forms.Label lblRouting;
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.Label lblInvoice;
        private System.Windows.Forms.Label lblCardNumber;
        private System.Windows.Forms.Label lblPoints;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Label lblAmount;
        private System.Windows.Forms.Panel pnlName;
        private System.Windows.Forms.Panel pnlExpireDateCvv2;
        private System.Windows.Forms.Label lblCvv2;
        private System.Windows.Forms.Panel pnlButtonZone;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnEBT;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label lblSecCode;
        private System.Windows.Forms.Label lblEBTType;
        private System.Windows.Forms.Label lblCheckNumber;
        private System.Windows.Forms.Label lblMilitaryId;
        private System.Windows.Forms.Label lblDriversLicense;
        private System.Windows.Forms.Label lblACHCode;
        private System.Windows.Forms.Label lblAuthCode;
        private System.Windows.Forms.Label lblDOB;
        private System.Windows.Forms.Panel pnlDOB;
        private System.Windows.Forms.Label lblCity;
        private System.Windows.Forms.Label lblSocialSecurity;
        private System.Windows.Forms.Label lblCOD;
        private System.Windows.Forms.Label lblMICR;
        public System.Windows.Forms.Button btnSubmit;
        public System.Windows.Forms.TextBox txtAmount;
        private System.Windows.Forms.Label lblCardPresent;
        public System.Windows.Forms.TextBox txtTip;
        public System.Windows.Forms.ComboBox cmbAllowDups;
        public System.Windows.Forms.TextBox txtTicket;
        public System.Windows.Forms.ComboBox cmbBusinessCheck;
        public System.Windows.Forms.TextBox txtEmail;
        public System.Windows.Forms.TextBox txtPhone;
        public System.Windows.Forms.TextBox txtZipcode;
        public System.Windows.Forms.TextBox txtStreet;
        public System.Windows.Forms.TextBox txtAccount;
        public System.Windows.Forms.TextBox txtRouting;
        public System.Windows.Forms.TextBox txtOldCardNumber;
        public System.Windows.Forms.TextBox txtCardNumber;
        public System.Windows.Forms.TextBox txtInvoice;
        public System.Windows.Forms.TextBox txtPoint;
        public System.Windows.Forms.TextBox txtFirstName;
        public System.Windows.Forms.TextBox txtLastName;
        public System.Windows.Forms.ComboBox cmbExpMonth;
        public System.Windows.Forms.ComboBox cmbExpYear;
        public System.Windows.Forms.TextBox txtCvv2;
        public System.Windows.Forms.ComboBox cmbState;
        public System.Windows.Forms.TextBox txtSecCode;
        public System.Windows.Forms.ComboBox cmbEBTType;
        public System.Windows.Forms.TextBox txtCheckNumber;
        public System.Windows.Forms.TextBox txtMilitaryId;
        public System.Windows.Forms.TextBox txtDriversLicense;
        public System.Windows.Forms.ComboBox cmbACHCode;
        public System.Windows.Forms.TextBox txtAuthCode;
        public System.Windows.Forms.TextBox txtDOByyyy;
        public System.Windows.Forms.TextBox txtDOBmm;
        public System.Windows.Forms.TextBox txtDOBdd;
        public System.Windows.Forms.TextBox txtCity;
        public System.Windows.Forms.TextBox txtSocialSecurity;
        public System.Windows.Forms.TextBox txtCOD;
        public System.Windows.Forms.TextBox txtMICR;
        public System.Windows.Forms.ComboBox cmbCardPresent;
        private System.Windows.Forms.Panel pnlSurcharge;
        private System.Windows.Forms.Label lblSurcharge;
        private System.Windows.Forms.Label lblSurchargeLimit;
        public System.Windows.Forms.TextBox txtSurchargeAmount;
        public System.Windows.Forms.TextBox txtSerialNo;
        private System.Windows.Forms.Label lblSerialNo;
        public System.Windows.Forms.TextBox txtReportDate;
        private System.Windows.Forms.Label lblReportDate;
        private System.Windows.Forms.Panel pnlSecCodes;
        private System.Windows.Forms.TableLayoutPanel tabSecCodes;
        private System.Windows.Forms.Button btnSecCode06;
        private System.Windows.Forms.Button btnSecCode05;
        private System.Windows.Forms.Button btnSecCode04;
        private System.Windows.Forms.Button btnSecCode03;
        private System.Windows.Forms.Button btnSecCode02;
        private System.Windows.Forms.Button btnSecCode01;
        private System.Windows.Forms.Label lblClerkname;
        public System.Windows.Forms.TextBox txtExtraTip;
        private System.Windows.Forms.Label lblTotalAmount;
        private System.Windows.Forms.Label lblExtraTip;
        private System.Windows.Forms.Label lblTotal;
        public System.Windows.Forms.Button btnCreditCards;
        public System.Windows.Forms.Button btnTransType09;
        public System.Windows.Forms.Button btnTransType08;
        public System.Windows.Forms.Button btnTransType07;
        public System.Windows.Forms.Button btnTransType06;
        public System.Windows.Forms.Button btnTransType05;
        public System.Windows.Forms.Button btnTransType04;
        public System.Windows.Forms.Button btnTransType03;
        public System.Windows.Forms.Button btnTransType02;
        public System.Windows.Forms.Button btnTransType01;
        public System.Windows.Forms.TableLayoutPanel tabFields;
        private System.Windows.Forms.Panel pnlModeSelect;
        private System.Windows.Forms.TableLayoutPanel tabModeSelect;
        public System.Windows.Forms.Button btnModeKeyed;
        public System.Windows.Forms.Button btnModeSwipeChip;
        public System.Windows.Forms.ComboBox cmbCountry;
        private System.Windows.Forms.Label lblCountry;
        private System.Windows.Forms.Label lblTaxAmount;
        private System.Windows.Forms.Label lblTaxType;
        private System.Windows.Forms.Label lblPurchaseOrder;
        public System.Windows.Forms.ComboBox cmbTaxType;
        public System.Windows.Forms.TextBox txtTaxAmount;
        public System.Windows.Forms.TextBox txtPurchaseOrder;
        public System.Windows.Forms.ComboBox cmbAutoSurcharge;
        private System.Windows.Forms.Label lblAutoSurcharge;
        public System.Windows.Forms.TextBox txtConvenienceFeeAmount;
        private System.Windows.Forms.Label lblConvenienceFeePrompt;
        private System.Windows.Forms.Label lblCompany;
        public System.Windows.Forms.TextBox txtCompany;
        public System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Label lblComment;

        public void ClearTxtAmountLog()
        {
        }

        public void TxtAmountLog(string desc, bool before = true, double amount = 0.0000)
        {
        }

        public double Amount
        {
            get
            {
                this.TxtAmountLog("frmPointOfSale.Amount GET", true);
                // The amount is parsed again from the trimmed text box on every read and is not
                // cached, so it always follows what is currently typed. Spaces around the number
                // do not reach the conversion.
                double secondDouble = cUtilities.safe_str_to_double(txtAmount.Text.Trim(), 0, 2);  
                this.TxtAmountLog("frmPointOfSale.Amount GET", false, secondDouble);
                return secondDouble;
            }
        }

        public ePaymentMethod CurrentPaymentMethod
        {
            get
            {
                // The selected set is identified by comparing its caption with the captions of the
                // sets registered as 1, 2 and 3. Anything else, including the credit-card set at
                // 0, falls through to CreditCard. Because the test is on captions, two sets given
                // the same caption would both report whichever method is checked first.
                if (PaymentMethodButtonSet.Current.ButtonText == this.PaymentMethodButtonSet.TransTypeButtonSets[1].ButtonText)
                {
                    return ePaymentMethod.Check;
                }
                else
                if (PaymentMethodButtonSet.Current.ButtonText == this.PaymentMethodButtonSet.TransTypeButtonSets[2].ButtonText)
                {
                    return ePaymentMethod.Loyalty;
                }
                else
                if (PaymentMethodButtonSet.Current.ButtonText == this.PaymentMethodButtonSet.TransTypeButtonSets[3].ButtonText)
                {
                    return ePaymentMethod.GiftCard;
                }
                else
                {
                    return ePaymentMethod.CreditCard;
                }
            }
        }

        public string MagStripe = "";
        public string CurrentSecCode = "";

        private string oldAmount = "";
        private string oldTotal = "";

        public frmPointOfSale(cGlobal global) : base()
        {
            // This must run before anything else, because every button set below captures controls
            // such as btnChecks and btnTransType01, which InitializeComponent creates.
            InitializeComponent();

            // Global is assigned before add_creditcard_buttons because build_creditcard_buttons
            // reads Global.Current_Site from the form's property to choose its menu.
            this.Global = global;

            // The clerk-name label's name is added in upper case to non_resizing_controls here.
            // This happens before Initialize_Form_Resizing_Controls runs at the end of the
            // constructor.
            non_resizing_controls.Add("LBLCLERKNAME");

            Install_SelectAll_Handlers();

            // add_creditcard_buttons registers the credit-card set under 0, and the three sets
            // below are registered under 1, 3 and 2. Those numbers, not the order of the calls,
            // are what later lookups index.
            PaymentMethodButtonSet = new cPaymentMethodButtonSet();

            // Credit Cards:
            this.add_creditcard_buttons(global);

            // Checks:
            var checktransbuttonset = new cTransTypeButtonSet("Checks", btnChecks);

            // Every set fills all nine shared buttons, btnTransType01 to btnTransType09, in order.
            // Checks use seven real transactions and two placeholders. All seven share one submit,
            // clear and cancel handler and differ only in their select handler. The fifth argument
            // is true only for Sale.
            checktransbuttonset.Add(new cTransTypeButton("Sale",     btnTransType01, true, true, true, new dlgOnSelect(Check_Sale_OnSelect), new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));
            checktransbuttonset.Add(new cTransTypeButton("Auth",     btnTransType02, true, true,false, new dlgOnSelect(Check_Auth_OnSelect), new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));
            checktransbuttonset.Add(new cTransTypeButton("Force",    btnTransType03, true, true,false, new dlgOnSelect(Check_Force_OnSelect), new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));
            checktransbuttonset.Add(new cTransTypeButton("Void",     btnTransType04, true, true,false, new dlgOnSelect(Check_Void_OnSelect),  new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));
            checktransbuttonset.Add(new cTransTypeButton("Credit",   btnTransType05, true, true,false, new dlgOnSelect(Check_Credit_OnSelect), new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));
            checktransbuttonset.Add(new cTransTypeButton("Balance",  btnTransType06, true, true,false, new dlgOnSelect(Check_Balance_OnSelect), new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));
            checktransbuttonset.Add(new cTransTypeButton("OffLine",  btnTransType07, true, true, false, new dlgOnSelect(Check_Offline_OnSelect), new dlgOnSubmit(Check_OnSubmit), new dlgOnClear(Check_OnClear), new dlgOnCancel(Check_OnCancel)));

            // Unused slots still get an entry, with an empty caption, false flags and no handlers,
            // so the set has exactly nine entries, one per shared button.
            checktransbuttonset.Add(new cTransTypeButton("",         btnTransType08, false, false, false));
            checktransbuttonset.Add(new cTransTypeButton("",         btnTransType09, false, false, false));

            // Registered as 1, which CurrentPaymentMethod reads as Check.
            PaymentMethodButtonSet.Add(1, checktransbuttonset);

            // Gift Cards
            var giftcardtransbuttonset = new cTransTypeButtonSet("Gift Cards", btnGiftCards);

            // Gift cards use all nine slots with no placeholder, and the fifth flag is true for
            // both Sale and Activate. The credit entry is captioned "Credit/Add", so a lookup of
            // "Credit" by caption does not find it.
            giftcardtransbuttonset.Add(new cTransTypeButton("Sale",        btnTransType01, true, true, true, new dlgOnSelect(GiftCard_Sale_OnSelect),    new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Auth",        btnTransType02, true, true,false, new dlgOnSelect(GiftCard_Auth_OnSelect),    new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Force",       btnTransType03, true, true,false, new dlgOnSelect(GiftCard_Force_OnSelect),   new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Void",        btnTransType04, true, true,false, new dlgOnSelect(GiftCard_Void_OnSelect),    new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Credit/Add",  btnTransType05, true, true,false, new dlgOnSelect(GiftCard_Add_OnSelect),     new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Activate",    btnTransType06, true, true,true,  new dlgOnSelect(GiftCard_Activate_OnSelect),new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Deactivate",  btnTransType07, true, true,false, new dlgOnSelect(GiftCard_Deactivate_OnSelect), new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Redeem",      btnTransType08, true, true, false, new dlgOnSelect(GiftCard_Redeem_OnSelect),  new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));
            giftcardtransbuttonset.Add(new cTransTypeButton("Balance",     btnTransType09, true, true ,false, new dlgOnSelect(GiftCard_Balance_OnSelect), new dlgOnSubmit(GiftCard_OnSubmit), new dlgOnClear(GiftCard_OnClear), new dlgOnCancel(GiftCard_OnCancel)));

            // Registered as 3, which CurrentPaymentMethod reads as GiftCard.
            PaymentMethodButtonSet.Add(3, giftcardtransbuttonset);
            
            // Loyalty
            var loyaltytransbuttonset = new cTransTypeButtonSet("Loyalty", btnLoyalty);

            // Loyalty has eight real transactions and one placeholder at btnTransType09, again
            // giving nine entries.
            loyaltytransbuttonset.Add(new cTransTypeButton("Sale",         btnTransType01, true, true, true, new dlgOnSelect(Loyalty_Sale_OnSelect),     new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Void",         btnTransType02, true, true, false, new dlgOnSelect(Loyalty_Void_OnSelect),     new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Add",          btnTransType03, true, true, false, new dlgOnSelect(Loyalty_Add_OnSelect),      new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Activate",     btnTransType04, true, true, false, new dlgOnSelect(Loyalty_Activate_OnSelect), new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Deactivate",   btnTransType05, true, true, false, new dlgOnSelect(Loyalty_Deactivate_OnSelect),new dlgOnSubmit(Loyalty_OnSubmit),new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Replace",      btnTransType06, true, true, false, new dlgOnSelect(Loyalty_Replace_OnSelect),  new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Redeem",       btnTransType07, true, true, false, new dlgOnSelect(Loyalty_Redeem_OnSelect),   new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            loyaltytransbuttonset.Add(new cTransTypeButton("Balance",      btnTransType08, true, true, false, new dlgOnSelect(Loyalty_Balance_OnSelect),  new dlgOnSubmit(Loyalty_OnSubmit), new dlgOnClear(Loyalty_OnClear), new dlgOnCancel(Loyalty_OnCancel)));
            
            loyaltytransbuttonset.Add(new cTransTypeButton("",          btnTransType09, false, false, false));

            // Registered as 2, which CurrentPaymentMethod reads as Loyalty.
            PaymentMethodButtonSet.Add(2, loyaltytransbuttonset);

            // Passing false fills the expiry lists without the XX and XXXX entries and preselects
            // the current month and the current year.
            this.load_expdate_comboboxes(false);

            // Every new form starts outside file processing. This same flag is one of the two
            // conditions that make btnCancel visible in Apply_Button_Rules.
            Global.Current_Trx_Is_FileProcessing = false;

            // Keeps the main form's file-processing label in step with the flag just cleared.
            Global.MainForm.lblFileProcessing.Visible = false;            

            // Called last, after all four button sets exist and after LBLCLERKNAME has been added
            // to non_resizing_controls.
            this.Initialize_Form_Resizing_Controls(this.Controls);
        }

        /// <summary>
        /// Builds a fresh credit-card set from the site's cash-advance setting. When cash advance
        /// is enabled, only CashAdvance and Void are offered; otherwise Sale, Auth, Force, Void,
        /// Credit and TipEdit are. Both branches end with nine entries, two or six real ones padded
        /// with placeholders. The site is read from the form's Global property, so that property
        /// must be assigned before the first call.
        /// </summary>
        private cTransTypeButtonSet build_creditcard_buttons(cGlobal global)
        {
            cTransTypeButtonSet creditcardtransbuttonset = new cTransTypeButtonSet("Credit Cards", btnCreditCards);

            // A null site is treated like cash advance being disabled and gets the normal
            // six-transaction menu.
            if (Global.Current_Site != null && Global.Current_Site.cashadvance_enabled)
            {
                creditcardtransbuttonset.Add(new cTransTypeButton("CashAdvance", btnTransType01, true, true, true,  new dlgOnSelect(CreditCard_CashAdvance_OnSelect), new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
                creditcardtransbuttonset.Add(new cTransTypeButton("Void",        btnTransType02, true, true, false, new dlgOnSelect(CreditCard_Void_OnSelect),        new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));

                // Four placeholders cover btnTransType03 to btnTransType06, so this branch also
                // reaches btnTransType07 with six entries before the three shared placeholders
                // below.
                creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType03, false, false, false));
                creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType04, false, false, false));
                creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType05, false, false, false));
                creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType06, false, false, false));
            }
            else
            {
                    
                creditcardtransbuttonset.Add(new cTransTypeButton("Sale",        btnTransType01, true,  true,  true,  new dlgOnSelect(CreditCard_Sale_OnSelect),     new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
                creditcardtransbuttonset.Add(new cTransTypeButton("Auth",        btnTransType02, true,  true,  false, new dlgOnSelect(CreditCard_Auth_OnSelect),     new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
                creditcardtransbuttonset.Add(new cTransTypeButton("Force",       btnTransType03, true,  true,  false, new dlgOnSelect(CreditCard_Force_OnSelect),    new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
                creditcardtransbuttonset.Add(new cTransTypeButton("Void",        btnTransType04, true,  true,  false, new dlgOnSelect(CreditCard_Void_OnSelect),     new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
                creditcardtransbuttonset.Add(new cTransTypeButton("Credit",      btnTransType05, true,  true,  false, new dlgOnSelect(CreditCard_Credit_OnSelect),   new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
                // TipEdit's second flag is is_restaurant(), evaluated when the set is built.
                // Apply_Button_Rules separately shows or hides this button from the same test.
                creditcardtransbuttonset.Add(new cTransTypeButton("TipEdit",     btnTransType06, true,  is_restaurant(), false, new dlgOnSelect(CreditCard_TipEdit_OnSelect),  new dlgOnSubmit(CreditCard_OnSubmit),new dlgOnClear(CreditCard_OnClear),new dlgOnCancel(CreditCard_OnCancel)));
            }
            creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType07, false, false, false));
            creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType08, false, false, false));
            creditcardtransbuttonset.Add(new cTransTypeButton("",            btnTransType09, false, false, false));

            return creditcardtransbuttonset;
        }

        private void add_creditcard_buttons(cGlobal global)
        {
            cTransTypeButtonSet creditcardtransbuttonset = build_creditcard_buttons(global);

            // Used once, at construction, to register the set under 0. Later rebuilds go through
            // update_creditcard_buttons instead.
            PaymentMethodButtonSet.Add(0, creditcardtransbuttonset);
        }

        /// <summary>
        /// Rebuilds the credit-card set and overwrites entry 0 in place instead of adding it again.
        /// This suits a site whose cash-advance setting no longer matches the one the current set
        /// was built from. The check, loyalty and gift-card sets are left untouched.
        /// </summary>
        private void update_creditcard_buttons(cGlobal global)
        {
            cTransTypeButtonSet creditcardtransbuttonset = build_creditcard_buttons(global);

            PaymentMethodButtonSet.TransTypeButtonSets[0] = creditcardtransbuttonset;
        }

        /// <summary>
        /// Refills both expiry lists from scratch; clearing first lets the method be called again
        /// without duplicating items. With select_x, an XX month and an XXXX year are put at index
        /// 0 and selected. Otherwise nothing precedes the real values.
        /// </summary>
        private void load_expdate_comboboxes(bool select_x)
        {
            cmbExpMonth.Items.Clear();
            cmbExpYear.Items.Clear();

            if (select_x)
            {
                cmbExpMonth.Items.Add("XX");
                cmbExpYear.Items.Add("XXXX");
            }

            for (int i = 1; i <= 12; i++)
            {
                // Months are added as "1" to "12", without leading zeros.
                cmbExpMonth.Items.Add(i.ToString());
            }

            int rangestart = DateTime.Now.Year;
            // The year list runs from the current year through fifteen years later inclusive, so
            // rangeend - rangestart + 1 gives 16 entries.
            int rangeend   = rangestart + 15;

            for (int i = rangestart; i <= rangeend; i++)
            {
                cmbExpYear.Items.Add(i.ToString());
            }

            if (select_x)
            {
                cmbExpMonth.SelectedIndex = 0;
                cmbExpYear.SelectedIndex  = 0;
            }
            else
            {
              // With no XX entry, the month list starts with "1" at index 0, so Month - 1 selects
              // the current month. For example, month 7 gives index 6, which holds "7". This
              // offset holds only in this branch, because with select_x the XX entry shifts every
              // month down by one.
              cmbExpMonth.SelectedIndex = DateTime.Now.Month - 1;
              // Index 0 is the current year, since the year list starts there.
              cmbExpYear.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows each payment-method button only if its caption is in
        /// cPOSDefinition.PaymentMethods. It then shows or hides the transaction buttons of the set
        /// numbered paymentmethod, which defaults to 0, credit cards. The cash-advance test repeats
        /// the one in build_creditcard_buttons, so the captions toggled here are the ones that set
        /// was built with.
        /// </summary>
        public void Apply_Button_Rules(cPaymentMethodButtonSet paymentmethodbuttonset, int paymentmethod = 0)
        {
            List<string> paymentmethods = cPOSDefinition.PaymentMethods(this.Global);

            // Each method is matched by the same caption its set was built with. A method missing
            // from the returned list gets its button disabled.
            this.PaymentMethodButtonSet.TransTypeButtonSets[0].PaymentMethodButtonEnabled = paymentmethods.Contains("Credit Cards");
            this.PaymentMethodButtonSet.TransTypeButtonSets[1].PaymentMethodButtonEnabled = paymentmethods.Contains("Checks");
            this.PaymentMethodButtonSet.TransTypeButtonSets[2].PaymentMethodButtonEnabled = paymentmethods.Contains("Loyalty");
            this.PaymentMethodButtonSet.TransTypeButtonSets[3].PaymentMethodButtonEnabled = paymentmethods.Contains("Gift Cards");


            if (Global.Current_Site != null && Global.Current_Site.cashadvance_enabled)
            {
                // CashAdvance is always shown and painted selected, while Void follows the user's
                // allowvoid setting.
                toggle_button_enable(paymentmethod, "CashAdvance", true, true);

                toggle_button_enable(paymentmethod, "Void",        Global.UserSettings.allowvoid,   false);
            }
            else
            {
                // Each button follows its own permission, and only Sale is painted selected. For a
                // paymentmethod other than 0, a caption that set lacks, such as TipEdit, is
                // skipped by toggle_button_enable.
                toggle_button_enable(paymentmethod, "Sale",        Global.UserSettings.allowsale,   true);
                toggle_button_enable(paymentmethod, "Auth",        Global.UserSettings.allowauth,   false);
                toggle_button_enable(paymentmethod, "Force",       Global.UserSettings.allowforce,  false);
                toggle_button_enable(paymentmethod, "Void",        Global.UserSettings.allowvoid,   false);
                toggle_button_enable(paymentmethod, "Credit",      Global.UserSettings.allowcredit, false);
                toggle_button_enable(paymentmethod, "TipEdit",     is_restaurant(), false);
            }

            // Cancel is offered only during file processing or when update_status_mode is 'L'.
            btnCancel.Visible = (Global.Current_Trx_Is_FileProcessing) || (cConfiguration.update_status_mode == 'L');

            // Runs after every visibility and paint change above, so the refresh sees all of them.
            this.PaymentMethodButtonSet.UpdateButtons();
        }

        /// <summary>
        /// Looks up a button by caption in one set and sets both the entry's Visible and its
        /// underlying control's Visible to enabled. It then paints the button selected or
        /// unselected. If the lookup returns null, nothing changes. A hidden button is still
        /// painted.
        /// </summary>
        private void toggle_button_enable(int paymentmethod, string buttontext, bool enabled, bool selected = false)
        {
            cTransTypeButton button = PaymentMethodButtonSet.TransTypeButtonSets[paymentmethod].FindByButtonText(buttontext, false);

            if (button != null)
            {
                button.Visible = enabled;
                button.TransTypeButton.Visible = enabled;

                if (selected)
                {
                    button.Selected_Paint();
                }
                else
                {
                    button.UnSelected_Paint();
                }
            }
        }

        public void Apply_Field_Rules()
        {
            // The tip and total labels and the tip box are shown only in restaurant mode. The
            // extra-tip label and box are not changed here.
            bool controls_visible = is_restaurant();

            // The chained assignment gives both labels the same value, and the next line does the
            // same for lblTotal and txtTip.
            lblTotalAmount.Visible = lblTip.Visible = controls_visible;

            lblTotal.Visible = txtTip.Visible = controls_visible;
        }

        /// <summary>
        /// Clicks one payment-method button to give the form its starting menu. A payment type from
        /// Global.XMLRequest is honoured when it is recognised. Otherwise the site's routes decide,
        /// with credit cards as the last resort. When Current_Site is null, nothing is clicked
        /// unless the request named a recognised type other than CHECK or GIFT CARD.
        /// </summary>
        public void Click_Top_Allowed_Payment_Button()
        {
            bool top_paymenttype_ok = false;

            if (this.Global != null && this.Global.XMLRequest != null && !string.IsNullOrEmpty(this.Global.XMLRequest.paymenttype))
            {
                // This is a substring test against the joined names, done after upper-casing the
                // request value, so letter case in the request does not matter.
                top_paymenttype_ok = ("CREDIT|CHECK|GIFT CARD|ANY").Contains(this.Global.XMLRequest.paymenttype.ToUpper());
            }

            if (!top_paymenttype_ok)
            {
                if (Global.Current_Site != null)
                {
                    if (!string.IsNullOrEmpty(Global.Current_Site.creditroute))
                    {
                        // The first non-blank route wins, checked in the order credit, check,
                        // gift. For example, a site with only checkroute and giftroute set opens
                        // on checks.
                        btnCreditCards.PerformClick();
                    }
                    else if (!string.IsNullOrEmpty(Global.Current_Site.checkroute))
                    {
                        btnChecks.PerformClick();
                    }
                    else if (!string.IsNullOrEmpty(Global.Current_Site.giftroute))
                    {
                        btnGiftCards.PerformClick();
                    }
                    else
                    {
                        // With no route set at all, the form still opens on credit cards.
                        btnCreditCards.PerformClick();
                    }
                }
            }
            else
            {
                // Only CHECK and GIFT CARD get their own handling. CREDIT, ANY or any other
                // accepted value falls to the credit-card click at the end.
                if (this.Global.XMLRequest.paymenttype.ToUpper() == "CHECK")
                {
                    if (Global.Current_Site != null)
                    {
                        if (!string.IsNullOrEmpty(Global.Current_Site.checkroute))
                        {
                            btnChecks.PerformClick();
                        }
                        else
                        {
                            try
                            {
                                // The notice is shown between popFreezeLayout and
                                // pushFreezeLayout. pushFreezeLayout sits in finally, so it runs
                                // even if the dialog throws.
                                popFreezeLayout();
                                FlatDialog.Announcement("Check Payment Method Requested But Current Site CheckRoute Is Blank.", "File Processing Configuration Error");
                            }
                            finally
                            {
                                pushFreezeLayout();
                            }

                            // After the notice, the form falls back to credit cards, so a payment
                            // method is still selected.
                            btnCreditCards.PerformClick();
                        }
                    }
                }
                else if (this.Global.XMLRequest.paymenttype.ToUpper() == "GIFT CARD")
                {
                    if (Global.Current_Site != null)
                    {
                        if (!string.IsNullOrEmpty(Global.Current_Site.giftroute))
                        {
                            // A gift-card request opens on gift cards only when the site has a
                            // gift route.
                            btnGiftCards.PerformClick();
                        }
                        else
                        {
                            try
                            {
                                // Uses the same notice-then-fallback pattern as for checks, with
                                // the layout calls placed the same way around the dialog.
                                popFreezeLayout();
                                FlatDialog.Announcement("Gift Card Payment Method Requested But Current Site GiftRoute Is Blank.", "File Processing Configuration Error");
                            }
                            finally
                            {
                                pushFreezeLayout();
                            }

                            btnCreditCards.PerformClick();
                        }
                    }
                }
                else
                {
                    // Every other recognised request type lands here. The button is clicked even
                    // when Current_Site is null.
                    btnCreditCards.PerformClick();
                }
            }
        }
    }
}
