/*
 * Runs the point-of-sale form's payment-method and transaction-type buttons and the credit card
 * submit, clear and cancel flow. Choosing a payment method selects its button set and clicks that
 * set's default transaction-type button. Choosing a transaction type stores that type's select,
 * submit, clear and cancel delegates, which the Submit, Clear and Cancel buttons later invoke. A
 * credit card submit checks input, moves swiped or device data from the card number box into
 * MagStripe, may gather hotel fields, caps any surcharge, and routes to a non-EMV, keyed or EMV
 * processor. A nonzero GateId on the current transaction marks a repeat customer and is cleared
 * after submit, clear or cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Timers;
using VeldaTo;
using System.IO;
using System.Globalization;
using TalsaNex;
using TaldeTo;
using NorlaZa;
using System.Dynamic;
using ObteVex;
using LanbeNix;

namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {
        /// <summary>
        /// Selects a payment method by index; the callers below pass 0 for credit cards, 1 for
        /// checks, 2 for loyalty and 3 for gift cards. Nothing happens when the index has no button
        /// set or that set's payment method button is disabled.
        /// </summary>
        public void btnPaymentMethod_Click(int paymentmethod)
        {
            if (PaymentMethodButtonSet.TransTypeButtonSets.Keys.Contains(paymentmethod)
                && PaymentMethodButtonSet.TransTypeButtonSets[paymentmethod].PaymentMethodButtonEnabled)
            {
                PaymentMethodButtonSet.Select(paymentmethod);
                // The set must be selected before its buttons are updated and widths recalculated,
                // because both steps work on PaymentMethodButtonSet.Current.
                PaymentMethodButtonSet.Current.UpdateButtons();

                Update_Button_Widths();

                // Only the checks set shows SEC code choices. With more than one SEC code from the
                // processor a button row is built with the default preselected; with one, it is
                // applied directly and the panel stays hidden.
                if (PaymentMethodButtonSet.TransTypeButtonSets[paymentmethod].ButtonText == cPaymentMethodButtonSet.PMBText_Checks)
                {
                    CurrentSecCode = Get_Processor_Default_SecCode();
                    if (Check_Processor_Has_Multiple_SecCodes())
                    {
                        List<string> seccodes = Get_Processor_SecCodes();
                        string selected_seccode = Get_Processor_Default_SecCode();

                        Define_SecCode_Buttons(seccodes, selected_seccode);
                    }
                    else
                    {
                        Apply_SecCode(Get_Processor_Default_SecCode());
                        pnlSecCodes.Visible = false;
                    }
                }
                else
                {
                    pnlSecCodes.Visible = false;
                }

                // Raises the Click event of the set's default transaction-type button, if the set
                // has one, so a transaction type is chosen without another user click.
                Button defbutton = PaymentMethodButtonSet.Current.FindDefaultButton();
                if (defbutton != null)
                {
                    defbutton.PerformClick();
                }
            }
        }

        /// <summary>
        /// Credit cards are the only method that shows tabModeSelect; the other payment buttons
        /// hide it. The state list is loaded with a different second flag than the checks path
        /// uses.
        /// </summary>
        public void btnCreditCards_Click(object sender, EventArgs e)
        {
            try
            {
                // pushFreezeLayout and popFreezeLayout are paired through try/finally, so the
                // layout is unfrozen even if loading the lists or selecting the method throws.
                pushFreezeLayout();

                tabModeSelect.Visible = true;

                cUtilities.load_states_into_combobox(cmbState, true, false, true);
                cUtilities.load_countries_into_combobox(cmbCountry);

                btnPaymentMethod_Click(0);

                // A repeat customer (nonzero GateId) enables the Tip Edit button, which the
                // submit, clear and cancel handlers later paint disabled again.
                if (Global.Current_Trx.GateId != 0)
                {
                    cTransTypeButton btnTipEdit = PaymentMethodButtonSet.Current.FindByButtonText(cPOSDefinition.TransTypeCaption_TipEdit);
                    if (btnTipEdit != null) { btnTipEdit.Enabled = true; }
                }
            }
            finally
            {
                popFreezeLayout();
            }
        }

        public void btnChecks_Click(object sender, EventArgs e)
        {
            try
            {
                pushFreezeLayout();

                tabModeSelect.Visible = false;

                // With no current site, no lists are loaded and the checks method is not selected
                // at all, although tabModeSelect has already been hidden.
                if (Global.Current_Site != null)
                {
                    // The state list is loaded with a flag that is true only when the site's check
                    // route is exactly "ECC" or "CER".
                    bool isECC_CER = (Global.Current_Site.checkroute == "ECC" || Global.Current_Site.checkroute == "CER") ? true : false;
                    cUtilities.load_states_into_combobox(cmbState, true, isECC_CER, true);

                    cUtilities.load_countries_into_combobox(cmbCountry);

                    btnPaymentMethod_Click(1);
                }
            }
            finally
            {
                popFreezeLayout();
            }

        }

        public void btnLoyalty_Click(object sender, EventArgs e)
        {
            try
            {
                pushFreezeLayout();

                tabModeSelect.Visible = false;

                btnPaymentMethod_Click(2);
            }
            finally
            {
                popFreezeLayout();
            }
        }

        public void btnGiftCards_Click(object sender, EventArgs e)
        {
            try
            {
                pushFreezeLayout();

                tabModeSelect.Visible = false;

                btnPaymentMethod_Click(3);
            }
            finally
            {
                popFreezeLayout();
            }
        }

        /// <summary>
        /// Shared handler for transaction-type buttons. A button painted with the disable color is
        /// ignored, even though it can still raise Click events.
        /// </summary>
        private void btnTransType_Click(object sender, System.EventArgs e)
        {
            if (((Button)sender).BackColor != cTransTypeButton.disableColor)
            {
                if (PaymentMethodButtonSet.Current != null)
                {
                    // Looks up the button's settings by its displayed text, so two buttons with
                    // the same caption in one set resolve to the same entry.
                    cTransTypeButton currentinfo = PaymentMethodButtonSet.Current.FindByButtonText(((Button)sender).Text);

                    if (currentinfo != null && currentinfo.Enabled)
                    {
                        // These four delegates are what btnSubmit_Click, btnClear_Click and
                        // btnCancel_Click invoke later, so they stay in effect until another
                        // transaction type is chosen.
                        CurrentOnSelect = currentinfo.OnSelect;
                        CurrentOnSubmit = currentinfo.OnSubmit;
                        CurrentOnClear = currentinfo.OnClear;
                        CurrentOnCancel = currentinfo.OnCancel;

                        PaymentMethodButtonSet.Current.Select(currentinfo.ButtonText);

                        // OnSelect runs last so the render and convenience fee logic it triggers
                        // sees the newly selected transaction type through Get_TransType.
                        if (CurrentOnSelect != null) { CurrentOnSelect(); }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the card number box's text into MagStripe, uppercased, and empties the box when
        /// the text passes the capture's validity check, begins with one of the listed prefixes, or
        /// is wrapped in the listed start and end markers. Other text, such as a typed card number,
        /// stays in the box.
        /// </summary>
        private void Check_txtCardNumber_for_MagStripe()
        {
            if (!String.IsNullOrEmpty(txtCardNumber.Text))
            {

                if (Global.capture.IsValid(txtCardNumber.Text, Global.capture.TrackType) ||
                    txtCardNumber.Text.ToUpper().StartsWith("DFEE2502") ||
                    txtCardNumber.Text.ToUpper().StartsWith("9F3901") ||
                    txtCardNumber.Text.ToUpper().StartsWith("DFEF61") ||
                    txtCardNumber.Text.ToUpper().StartsWith("DFEE25") ||
                    txtCardNumber.Text.ToUpper().StartsWith("DFEE12") ||
                    txtCardNumber.Text.ToUpper().StartsWith("FFEE1F") ||
                    txtCardNumber.Text.ToUpper().StartsWith("DFEE02") ||
                    txtCardNumber.Text.ToUpper().StartsWith("E1") ||
                    (txtCardNumber.Text.ToUpper().StartsWith("02") && txtCardNumber.Text.ToUpper().EndsWith("03") ||
                     ((txtCardNumber.Text.ToUpper().StartsWith("%B") || txtCardNumber.Text.ToUpper().StartsWith(";")) && txtCardNumber.Text.ToUpper().EndsWith("?"))))
                {
                    MagStripe = txtCardNumber.Text.ToUpper();
                    txtCardNumber.Text = "";

                }
            }
        }

        /// <summary>
        /// Blocks submission when no default site is configured and the current site id is "0".
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            if (Global.UserSettings.defaultsiteid == -1 && Global.Current_Site_Id == "0")
            {
                FlatDialog.Announcement("You must select a site before proceeding.");
                return;
            }

            Check_txtCardNumber_for_MagStripe();

            // With no transaction type chosen yet, submission falls back to the credit card
            // handler.
            if (CurrentOnSubmit == null)
            {
                CurrentOnSubmit = new dlgOnSubmit(this.CreditCard_OnSubmit);
            }

            if (CurrentOnSubmit != null)
            {
                // Before Transaction Is Initiated, Do The Follow Sanity Checks.
                var tt = Get_TransType(true).ToUpper();
                // Check If GateId > 0 (is an existing customer) and is a Sale, Auth, or CashAdvance Transaction.
                if (tt == "SALE" || tt == "AUTH" || tt == "CASHADVANCE")
                {
                    if (Global.Current_Trx.GateId != 0)
                    {
                        // Option 0 is "Yes". Any other answer returns before the GateId cleanup
                        // below, so the repeat-customer state survives and the user can submit
                        // again.
                        var rv = FlatDialog.Choice("You are attempting a repeat customer " + tt + " transaction.\r\n\r\nIs this correct?", new List<string>() { "Yes", "No" });
                        if (rv != 0) // No , Do Not Submit Transaction.
                        { return; }
                    }
                }
                // Submit Transaction
                CurrentOnSubmit();
            }

            // Runs after the submit handler returns, so a repeat-customer transaction is used for
            // exactly one submission.
            if (Global.Current_Trx.GateId != 0)
            {
                // Clear GateId, Otherwise it will continue to do repeat transactions.
                Global.Current_Trx.Clear();

                var toe = FindTransTypeButtonByText(cPOSDefinition.TransTypeCaption_TipEdit);
                // Tip Edit is only repainted disabled when it exists and is visible; its Enabled
                // property is not changed here.
                if (toe != null) { if (toe.Visible) { cTransTypeButton.Paint_Disabled(toe); } }
            }
        }

        /// <summary>
        /// Resets the stored original convenience fee to zero; called by CreditCard_OnClear before
        /// the screen is cleared or reloaded.
        /// </summary>
        private void Clear_Hidden_Variables()
        {
            Original_ConvenienceFee = 0;
        }

        /// <summary>
        /// Runs the selected type's clear delegate first, then drops any repeat-customer state, and
        /// always returns focus to the amount field.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (CurrentOnClear != null) { CurrentOnClear(); }

            // Clear GateId, Otherwise it will continue to do repeat transactions.
            if (Global.Current_Trx.GateId != 0)
            {
                Global.Current_Trx.Clear();

                var toe = FindTransTypeButtonByText(cPOSDefinition.TransTypeCaption_TipEdit);
                if (toe != null) { if (toe.Visible) { cTransTypeButton.Paint_Disabled(toe); } }
            }

            txtAmount.Focus();
        }

        /// <summary>
        /// Same GateId cleanup as Clear, but after the selected type's cancel delegate and without
        /// moving focus.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CurrentOnCancel != null) { CurrentOnCancel(); }

            // Clear GateId, Otherwise it will continue to do repeat transactions.
            if (Global.Current_Trx.GateId != 0)
            {
                Global.Current_Trx.Clear();

                var toe = FindTransTypeButtonByText(cPOSDefinition.TransTypeCaption_TipEdit);
                if (toe != null) { if (toe.Visible) { cTransTypeButton.Paint_Disabled(toe); } }
            }
        }

        /// <summary>
        /// Sets the label, visibility, editability and text of the convenience fee field for a
        /// payment type and transaction type. Nothing is shown unless a site is selected and either
        /// the site enables the fee or the field already holds a nonzero amount.
        /// </summary>
        public void SetConvenienceFeeDefault(string paymenttype, string transtype, string Croute = "")
        {
            // Defaults
            string value = txtConvenienceFeeAmount.Text ?? "";
            // The current field text is read once, so a value typed earlier decides visibility for
            // sale-type transactions.
            string Field_Value = txtConvenienceFeeAmount.Text;
            bool visible_True = false;
            bool enabled_True = false;

            // Rules
            // Rule 1 - If The Value ConvenienceFeeAmount Is Not 0 .00, and Then Not Visible, Force It Visible.
            //          This Way We Do Not Accidentally Tell The User That The Convenience Fee Is Not Being Charged When It Is.
            // Rule 2 - If The Value ConvenienceFeeAmount Is 0 .00 Then Hide It.

            if (Global.Current_Site != null)
            {
                if (Global.Current_Site.conveniencefee_enabled || cUtilities.safe_str_to_double(Field_Value) != 0)
                {
                    // Convenience Fee Label
                    lblConvenienceFeePrompt.Text = "Convenience Fee";
                    if (!String.IsNullOrWhiteSpace(Global.Current_Site.conveniencefee_receiptlabel))
                    {
                        // A site receipt label replaces the default caption with its colons
                        // removed, so "Service Fee:" becomes "Service Fee".
                        lblConvenienceFeePrompt.Text = Global.Current_Site.conveniencefee_receiptlabel.Replace(":", "");
                    }

                    if (paymenttype == cPOSDefinition.PaymentTypeCaption_Checks) // "Checks"
                    {
                        if (transtype == cPOSDefinition.TransTypeCaption_Sale)
                        {
                            // A check sale shows the fee only when a ticket is present and the fee
                            // is nonzero, and never lets it be edited. For example, a fee of 2.50
                            // with an empty ticket stays hidden.
                            visible_True = (!String.IsNullOrWhiteSpace(txtTicket.Text) && cUtilities.safe_str_to_double(Field_Value) != 0 ? true : false);
                            enabled_True = false;
                        }
                        else if (transtype == cPOSDefinition.TransTypeCaption_Credit)
                        {
                            visible_True = true;
                            enabled_True = true;
                            // Check credits show an editable fee reset to "0.00" rather than the
                            // current amount.
                            value = "0.00";
                        }
                        else if (transtype == cPOSDefinition.TransTypeCaption_Force || transtype == cPOSDefinition.TransTypeCaption_Void)
                        {
                            visible_True = true;
                            enabled_True = false;
                        }
                    }
                    else
                    {
                        // Any transaction type missing from these three lists, such as Auth,
                        // matches no branch and leaves the field hidden.
                        if (transtype == cPOSDefinition.TransTypeCaption_Sale
                            || transtype == cPOSDefinition.TransTypeCaption_CashAdvance
                            || transtype == cPOSDefinition.TransTypeCaption_SignaturePOS
                            || transtype == cPOSDefinition.TransTypeCaption_QuickChip
                            || transtype == cPOSDefinition.TransTypeCaption_EBTSale)
                        {
                            visible_True = (!String.IsNullOrWhiteSpace(txtTicket.Text) && cUtilities.safe_str_to_double(Field_Value) != 0 ? true : false);
                            enabled_True = false;
                        }
                        else if (transtype == cPOSDefinition.TransTypeCaption_Credit
                            || transtype == cPOSDefinition.TransTypeCaption_CreditAdd
                            || transtype == cPOSDefinition.TransTypeCaption_EBTCredit)
                        {
                            visible_True = true;
                            enabled_True = true;
                            value = "0.00";
                        }
                        else if (transtype == cPOSDefinition.TransTypeCaption_Force
                            || transtype == cPOSDefinition.TransTypeCaption_Void
                            || transtype == cPOSDefinition.TransTypeCaption_TipEdit
                            || transtype == cPOSDefinition.TransTypeCaption_ForcePOS
                            || transtype == cPOSDefinition.TransTypeCaption_VoidPOS
                            || transtype == cPOSDefinition.TransTypeCaption_VoidReversalPOS)
                        {
                            visible_True = true;
                            enabled_True = false;
                        }
                    }
                }
            }

            // Label and text box always share one visibility.
            lblConvenienceFeePrompt.Visible = txtConvenienceFeeAmount.Visible = visible_True;

            // Text and enabled state are only written when the field is visible, so a hidden field
            // keeps whatever amount it held.
            if (txtConvenienceFeeAmount.Visible)
            {
                txtConvenienceFeeAmount.Text = value;
                txtConvenienceFeeAmount.Enabled = lblConvenienceFeePrompt.Enabled = enabled_True;
            }
        }

        /// <summary>
        /// Each select handler follows the same order: render the screen for the type, set the
        /// convenience fee, log the amount field, then focus it. Rendering comes first so the fee
        /// logic works on the freshly laid out controls.
        /// </summary>
        private void CreditCard_Sale_OnSelect()
        {
            RenderScreen(cPOSDefinition.CreditCard_Sale(Global, KeyedTransactionMode));
            
            // Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards", cPOSDefinition.TransTypeCaption_Sale); 
            
            TxtAmountLog("frmPointOfSale.CreditCard_Sale_OnSelect", true);
            
            txtAmount.Focus();
        }

        private void CreditCard_CashAdvance_OnSelect()
        {
            RenderScreen(cPOSDefinition.CreditCard_CashAdvance(Global, KeyedTransactionMode));

            //Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards",cPOSDefinition.TransTypeCaption_CashAdvance);

            TxtAmountLog("frmPointOfSale.CreditCard_CashAdvance_OnSelect", true);

            txtAmount.Focus();
        }

        private void CreditCard_Auth_OnSelect()
        {
            // Auth is not in any branch of SetConvenienceFeeDefault, so this call always ends with
            // the fee field hidden.
            RenderScreen(cPOSDefinition.CreditCard_Auth(Global, KeyedTransactionMode));
            
            // Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards", cPOSDefinition.TransTypeCaption_Auth); 

            TxtAmountLog("frmPointOfSale.CreditCard_Auth_OnSelect", true);
            
            txtAmount.Focus();
        }

        private void CreditCard_Force_OnSelect()
        {
            // Force, Void and Tip Edit screens are built without KeyedTransactionMode, unlike
            // Sale, Cash Advance, Auth and Credit.
            RenderScreen(cPOSDefinition.CreditCard_Force(Global));
            
            // Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards", cPOSDefinition.TransTypeCaption_Force); 

            TxtAmountLog("frmPointOfSale.CreditCard_Force_OnSelect", true);
            
            txtAmount.Focus();
        }

        private void CreditCard_Void_OnSelect()
        {
            RenderScreen(cPOSDefinition.CreditCard_Void(Global));
            
            // Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards", cPOSDefinition.TransTypeCaption_Void); 

            TxtAmountLog("frmPointOfSale.CreditCard_Void_OnSelect", true);
            
            txtAmount.Focus();
        }

        private void CreditCard_Credit_OnSelect()
        {
            RenderScreen(cPOSDefinition.CreditCard_Credit(Global, KeyedTransactionMode));
            
            // Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards", cPOSDefinition.TransTypeCaption_Credit); 

            TxtAmountLog("frmPointOfSale.CreditCard_Credit_OnSelect", true);
            
            txtAmount.Focus();
        }

        private void CreditCard_TipEdit_OnSelect()
        {
            RenderScreen(cPOSDefinition.CreditCard_TipEdit(Global));
            
            // Show and set the default value for the Convenience Fee.
            SetConvenienceFeeDefault("Credit Cards", cPOSDefinition.TransTypeCaption_TipEdit); 

            TxtAmountLog("frmPointOfSale.CreditCard_TipEdit_OnSelect", true);

            txtAmount.Focus();
        }

        /// <summary>
        /// Always returns '0', so every hotel transaction receives the same lodging mode.
        /// </summary>
        private char GetHotelMode()
        {
            // Used To Be A Way To Switch Hotel Modes, but no more.

            return '0';
        }

        /// <summary>
        /// True only when a VPN id and a pinpad definition are both configured and the pinpad
        /// connection is "posvpn", compared without regard to case.
        /// </summary>
        private bool IsPOSVPN()
        {
            var rv = (String.IsNullOrWhiteSpace(cConfiguration.posvpn_vpnid) ||
                      String.IsNullOrWhiteSpace(cConfiguration.posvpn_pinpaddefinition) ||
                      (cConfiguration.pinpad_connection.ToLower() != "posvpn")
                     ) ? false : true;
            return rv;
        }


        /// <summary>
        /// Turns device data held in MagStripe into a message for the user, or returns "" when the
        /// data is not a known error. The first group matches by prefix, the second reads a
        /// two-character code, and the third needs the whole string to match exactly.
        /// </summary>
        private string GetIDTechError()
        {
            if (MagStripe.ToUpper().StartsWith("DFEF61"))
            {
                if (MagStripe.ToUpper().StartsWith("DFEF6102F200")) { return "Device not properly configured for this card"; }
                else if (MagStripe.ToUpper().StartsWith("DFEF6102F220")) { return "Insert Card again"; }
                else if (MagStripe.ToUpper().StartsWith("DFEF6102F221")) { return "Card not configured. Please Swipe"; }
                else if (MagStripe.ToUpper().StartsWith("DFEF6102F222")) { return "Retry Counter reached. Please Swipe"; }
                else { return "Cannot Read Chip Card.  Re-insert or swipe the card"; }
            }
            else if (MagStripe.ToUpper().StartsWith("FFEE1F") || MagStripe.ToUpper().StartsWith("DFEE02"))
            {
                // The code is the two characters at offsets 8 and 9. For example, a value whose
                // characters 8 and 9 are "26" gives "Expired card"; anything shorter than 10
                // characters gives "".
                if (MagStripe.Length >= 10)
                {
                    string value = MagStripe.Substring(8, 2).ToUpper();

                    switch (value)
                    {
                        case "04":
                            return "The card must be inserted";
                        case "05":
                            return "The card must be swiped";
                        case "21":
                            return "Present one card at a time";
                        case "22":
                            return "Contactless transaction limit exceeded";
                        case "24":
                            return "Bad card read, try again";
                        case "25":
                            return "Card blocked";
                        case "26":
                            return "Expired card";
                        case "27":
                            return "Card not supported";
                        default:
                            return "";
                    }
                }
                else { return ""; }
            }
            else
            {
                // Only exact twelve-character values match here, which is why CreditCard_OnSubmit
                // only calls this lookup for that prefix when MagStripe is exactly 12 characters
                // long.
                switch (MagStripe.ToString())
                {
                    case "DFEE25025001":
                    case "DFEE25025000":
                        return "Chip Declined";
                    case "DFEE25025009":
                        return "Card Rejected";
                    case "DFEE25025023":
                    case "DFEE25025036":
                        return "Card Blocked by Chip/Terminal";
                    case "DFEE25025005":
                        return "Card not supported or device not configured";
                    case "DFEE25023012":
                    case "DFEE25020008":
                        return "Timeout reading card data, please retry";                                                
                }
            }
            return "";
        }

        /// <summary>
        /// Credit card submit handler. It validates input, guards against re-entry with the
        /// onsubmit counter, checks for device error data, collects hotel fields and caps the
        /// surcharge, then chooses one of three processing paths.
        /// </summary>
        private void CreditCard_OnSubmit()
        {
            bool resetKeyedOnExit = false;

            // Street and zip are only enforced when keyed mode is on or a card number or ticket
            // was entered, and never for file processing requests.
            if (KeyedTransactionMode || !String.IsNullOrWhiteSpace(txtCardNumber.Text) || !string.IsNullOrWhiteSpace(txtTicket.Text))
            {
                if (!Global.Current_Trx_Is_FileProcessing)
                {
                    var transtype = Get_TransType();

                    // Alert User is They Did Not Enter In A Street or a Zipcode For Inventory Based Transactions.
                    if (transtype == "AUTH"
                        || transtype == "SALE"
                        || transtype == "CASHADVANCE")
                    {
                        if ((cConfiguration.RequireStreet == true || cConfiguration.RequireZip == true))
                        {
                            // Street is checked before zip, so only one missing field is reported
                            // per attempt. These returns happen before the counter is incremented
                            // and before keyed mode is recorded, so neither needs undoing.
                            if (cConfiguration.RequireStreet == true && String.IsNullOrWhiteSpace(txtStreet.Text) && txtStreet.Visible)
                            {
                                lblError.ForeColor = Color.Maroon;
                                SetRequiredStreetOrZipErrorMessage();
                                txtStreet.Focus();
                                return;
                            }
                            else if (cConfiguration.RequireZip == true && String.IsNullOrWhiteSpace(txtZipcode.Text) && txtZipcode.Visible)
                            {
                                SetRequiredStreetOrZipErrorMessage();
                                txtZipcode.Focus();
                                return;
                            }
                        }
                    }
                }
            }

            resetKeyedOnExit = KeyedTransactionMode;

            // The body below runs only when this call raised the counter to 1. A call that arrives
            // while another submit is still running, for example a click processed by DoEvents,
            // sees a higher value and falls straight through to finally.
            onsubmit += 1;
            try
            {
                if (onsubmit == 1 && Global.capture.Capturing == false)
                {
                    lblError.Text = "";
                    lblError.Invalidate();
                    // Lets the cleared error label repaint before slower work starts; it also
                    // processes any queued input, which the counter above protects against.
                    Application.DoEvents();

                    // Catch Nothing Is Chosen.
                    if (Global.Current_Site == null)
                    {
                        lblError.ForeColor = Color.Maroon;
                        lblError.Text = "Please select a Site ID";
                        pnlFields.VerticalScroll.Value = 0;
                        onsubmit--;
                        // Early returns decrement here and finally decrements again; clamping at
                        // zero keeps the counter from going negative.
                        if (onsubmit < 0) { onsubmit = 0; }
                        return;
                    }

                    Check_txtCardNumber_for_MagStripe();

                    // Only these device prefixes are looked up for an error message. An empty
                    // lookup result lets processing continue with MagStripe as read.
                    if (MagStripe.ToUpper().StartsWith("DFEF61") ||
                                  (MagStripe.Length == 12 && MagStripe.ToUpper().StartsWith("DFEE25")) ||
                                  MagStripe.ToUpper().StartsWith("FFEE1F") ||
                                  MagStripe.ToUpper().StartsWith("DFEE02"))
                    {
                        string txt = GetIDTechError();
                        if (txt != "")
                        {
                            ShowError(txt); // ShowError - This function will take care of the variance in controls.
                            txtCardNumber.Focus();
                            onsubmit--;
                            if (onsubmit < 0) { onsubmit = 0; }
                            return;
                        }
                    }

                    cHotelInfo hi = null;
                    // FileProcessingHotel is handed to the hotel info object once and then
                    // cleared, so a later submit starts without it.
                    if (is_hotel())
                    {
                        hi = new cHotelInfo(FileProcessingHotel);
                        FileProcessingHotel = null; // Hotel v3.3.16 and up don't do this, only the scanner passes HotelInfo.
                        char lodging_mode = GetHotelMode();
                        hi = Hotel.GetExtraFields(Global.MainForm, Global, lodging_mode, txtInvoice.Text, hi);

                        if (hi.Continue == false)
                        {
                            lblError.ForeColor = Color.Maroon;
                            lblError.Text = "Cancelled during hotel information entry";
                            pnlFields.VerticalScroll.Value = 0;
                            onsubmit--;
                            if (onsubmit < 0) { onsubmit = 0; }
                            return;
                        }
                    }

                    // Caps the entered surcharge at 3% of the amount when auto surcharge is active
                    // and a non-first option is selected. For example, amount 100.00 with
                    // surcharge 5.00 exceeds 3.00, so the field is rewritten as "3.00"; a
                    // surcharge of 0.00 is left alone.
                    if (Global.Current_Site.surcharge_active && cmbAutoSurcharge.SelectedIndex != 0)
                    {
                        decimal amount = TaldeTo.Utility.safe_str_to_decimal(txtAmount.Text, 0.00M, 2);
                        decimal SF = TaldeTo.Utility.safe_str_to_decimal(txtSurchargeAmount.Text, 0.00M, 2);
                        if (SF != 0.00M && SF > (amount * 0.03M))
                        {
                            SF = amount * 0.03M;
                            txtSurchargeAmount.Text = SF.ToString("0.00", CultureInfo.InvariantCulture);
                        }
                    }

                    Global.Transaction_In_Process = true;
                    cUtilities.Log("Transaction_In_Process Flag : True");
                    // Any swiped data, ticket or card number goes to non-EMV processing. Otherwise
                    // a configured pinpad type or a POS VPN, together with a pinpad connection,
                    // picks keyed or EMV by KeyedTransactionMode. When IsPOSVPN is true the
                    // connection is "posvpn", so that case always reaches the keyed or EMV branch.
                    if (!String.IsNullOrWhiteSpace(MagStripe) || !string.IsNullOrWhiteSpace(txtTicket.Text) || !string.IsNullOrWhiteSpace(txtCardNumber.Text))
                    {
                        cUtilities.Log("Entering process_non_emv_creditcard");
                        process_non_emv_creditcard(hi, FileProcessingHiddenFields);
                    }
                    else if ((cConfiguration.pinpad_type ?? "NONE").ToUpper().Trim() != "NONE" || IsPOSVPN())
                    {
                        if ((cConfiguration.pinpad_connection ?? "NONE").ToUpper().Trim() != "NONE")
                        {
                            if (KeyedTransactionMode)
                            {
                                cUtilities.Log("Entering process_keyed_transaction");
                                process_keyed_transaction(hi, FileProcessingHiddenFields, IsPOSVPN());
                            }
                            else
                            {
                                cUtilities.Log("Entering process_emv_creditcard");
                                process_emv_creditcard(hi, FileProcessingHiddenFields, IsPOSVPN());
                            }
                        }
                        else
                        {
                            cUtilities.Log("Entering process_non_emv_creditcard");
                            process_non_emv_creditcard(hi, FileProcessingHiddenFields);
                        }
                    }
                    else
                    {
                        cUtilities.Log("Entering process_non_emv_creditcard");
                        process_non_emv_creditcard(hi, FileProcessingHiddenFields);
                    }
                }
            }
            finally
            {
                // Reset Back To Normal Values.
                onsubmit--;
                if (onsubmit < 0) { onsubmit = 0; }

                // Keyed mode recorded on entry is switched off afterwards unless the keyed mode
                // button is still colored logoBlue.
                if (resetKeyedOnExit)
                {
                    if (btnModeKeyed.BackColor != Global.logoBlue)
                    {
                        KeyedTransactionMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Outside file processing the screen is simply cleared; for a file processing request the
        /// hotel and hidden fields are dropped and the screen is refilled from the same XML
        /// request.
        /// </summary>
        private void CreditCard_OnClear()
        {
            Clear_Hidden_Variables();

            if (Global.Current_Trx_Is_FileProcessing == false)
            {
                ClearScreen();
            }
            else
            {
                FileProcessingHotel = null;
                FileProcessingHiddenFields = null;

                LoadFromXMLRequest(Global.XMLRequest);

                Application.DoEvents();
            }
        }

        /// <summary>
        /// True when a status form exists and holds either a hardware object or a POS VPN object.
        /// </summary>
        private bool transaction_already_being_processed()
        {
            var rv = false;
            if (frmStatus != null)
            {
                if (frmStatus.Global.hardware != null || (frmStatus.POSVPN != null))
                {
                    rv = true;
                }
            }
            return rv;
        }

        private void CreditCard_OnCancel()
        {
            // Status mode 'L', or mode 'A' during file processing, cancels through the status
            // form's in-flight transaction; every other case goes through the local cancel paths
            // below.
            if (((cConfiguration.update_status_mode == 'A') && Global.Current_Trx_Is_FileProcessing) || (cConfiguration.update_status_mode == 'L'))
            {
                if (transaction_already_being_processed())
                {
                    if (frmStatus.isPOSVPN)
                    {
                        if (frmStatus.POSVPN != null)
                        {
                            // The cancel request names the transaction by the guid from the async
                            // reply and carries the gateway username and password from
                            // configuration.
                            var r = new DeviceCancelTransactionRequest();
                            r.guid = frmStatus.POSVPN.ProcessTransactionAsyncInternalReply.guid;
                            r.vpn_username = cConfiguration.TaldeTo_Gateway_Username;
                            r.vpn_password = cConfiguration.TaldeTo_Gateway_Password;

                            frmStatus.POSVPN.CancelTransaction(r);
                        }
                    }
                    else
                    {

                        if (frmStatus.Global.hardware != null)
                        {
                            frmStatus.Global.hardware.TransactionCancel();
                        }
                    }
                }
            }
            else
            {
                if (IsPOSVPN()) 
                {
                    cancel_posvpn_creditcard();
                }
                else
                {
                    // File processing cancels drop the pending hotel and hidden fields. With an
                    // XML logon whose autoscan setting is true or unreadable, the screen is
                    // cleared, a cancel reply is generated if a request exists, and the main form
                    // is minimized.
                    if (Global.Current_Trx_Is_FileProcessing)
                    {
                        FileProcessingHotel = null;
                        FileProcessingHiddenFields = null;

                        if (Global.xmllogon.Exists && cUtilities.safe_str_to_bool(Global.xmllogon.autoscan, true))
                        {
                            ClearScreen();
                            if (Global.XMLRequest != null)
                            {
                                Global.GenerateFileProcessCancel();
                            }

                            Global.MainForm.formsize_manager.Minimize(true);
                        }

                        // The delayed shutdown check runs for every file processing cancel here,
                        // whether or not the autoscan block ran.
                        if (cConfiguration.TerminateTaldeToAfterEachRequest == true)
                        {
                            cUtilities.Log("Forcing Program Shutdown because Configuration File Setting (TerminateTaldeToAfterEachRequest) is true.");
                            Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the selected transaction type's caption, with Credit Add reported as Credit.
        /// With a button set but no selected type it falls back to "CASHADVANCE" when the site
        /// enables cash advance, else "SALE"; with no button set it returns "".
        /// </summary>
        private string Get_TransType(bool uppercase = true)
        {
            string transtype = (Global.Current_Site != null && Global.Current_Site.cashadvance_enabled == true ? "CASHADVANCE" : "SALE");

            if (PaymentMethodButtonSet.Current != null)
            {
                if (PaymentMethodButtonSet.Current.Current != null)
                {
                    transtype = PaymentMethodButtonSet.Current.Current.ButtonText;
                    if (transtype.ToUpper() == cPOSDefinition.TransTypeCaption_CreditAdd.ToUpper()) { transtype = cPOSDefinition.TransTypeCaption_Credit; }
                    // The fallback values are already uppercase, so passing false only changes
                    // captions taken from a selected button.
                    if (uppercase) { transtype = transtype.ToUpper(); }
                }
            }
            else
            {
                transtype = "";
            }

            return transtype;
        }

        /// <summary>
        /// True when the site has the level 3 indicator without cash advance, or when a tax type, a
        /// positive tax amount or a purchase order was entered. In the second case it also makes
        /// the tax type, tax amount and purchase order inputs visible, though not their labels.
        /// </summary>
        private bool include_level_2_data()
        {
            var rv = false;

            // Level III Indicator?
            if (Global.Current_Site != null)
            {
                if (Global.Current_Site.level3indicator == true && Global.Current_Site.cashadvance_enabled == false)
                {
                    rv = true;
                }
            }

            // Value In The Tax Fields or Purchase Order?
            if (rv == false)
            {
                if (cmbTaxType.SelectedIndex > 0 || cUtilities.safe_str_to_double(txtTaxAmount.Text, 0, 2) > 0 || !string.IsNullOrWhiteSpace(txtPurchaseOrder.Text))
                {
                    cmbTaxType.Visible = txtTaxAmount.Visible = txtPurchaseOrder.Visible = rv = true;
                }
            }

            return rv;
        }

        /// <summary>
        /// Uses the same test as include_level_2_data but sets all six level 2 labels and inputs
        /// together, hiding them as well as showing them.
        /// </summary>
        private void set_level_2_control_visibilities()
        {
            var showIt = false;

            // Level III Indicator?
            if (Global.Current_Site != null)
            {
                if (Global.Current_Site.level3indicator == true && Global.Current_Site.cashadvance_enabled == false)
                {
                    showIt = true;
                }
            }

            // Value In The Tax Fields or Purchase Order?
            if (showIt == false)
            {
                if (cmbTaxType.SelectedIndex > 0 || cUtilities.safe_str_to_double(txtTaxAmount.Text, 0, 2) > 0 || !string.IsNullOrWhiteSpace(txtPurchaseOrder.Text))
                {
                    showIt = true;
                }
            }

            lblTaxType.Visible = lblTaxAmount.Visible = txtTaxAmount.Visible = lblPurchaseOrder.Visible = cmbTaxType.Visible = txtPurchaseOrder.Visible = showIt;
        }

    }
}
