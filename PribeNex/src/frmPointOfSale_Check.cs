/*
 * Handles check payments on the point-of-sale form, plus the screen hooks for loyalty and gift
 * cards. process_check runs a chain of validation gates over the keyed or swiped check fields,
 * then calls HandleConvenienceFee to work out any fee and get the user's confirmation. It then
 * builds a ProcessTransactionRequest, sends it, and acts on the reply: an early return for some
 * ECC replies, an optional UPDATE follow-up with business fields, receipt printing, or an error
 * shown on screen or written as a file-processing reply. The methods share the Global object, the
 * form's text boxes and CurrentSecCode. The loyalty and gift-card handlers render a screen
 * definition and set its fee default; their submit and cancel hand off to the credit-card
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using TaldeTo;

namespace PribeNex
{
    partial class frmPointOfSale : frmEmbeddableForm
    {
        /// <summary>
        /// Hidden variables are reset first. In interactive mode the screen is blanked and the
        /// routing, account and check-number boxes are unlocked. In file-processing mode the
        /// file-processing fields are dropped and the form is refilled from Global.XMLRequest, so a
        /// clear brings back the request's values rather than empty boxes.
        /// </summary>
        private void Check_OnClear()
        {
            Clear_Hidden_Variables();
            if (!Global.Current_Trx_Is_FileProcessing)
            {
                ClearScreen();
                txtAccount.ReadOnly = false;
                txtRouting.ReadOnly = false;
                txtCheckNumber.ReadOnly = false;
                txtAccount.ReadOnly = false;
            }
            else
            {
                FileProcessingHotel = null;
                FileProcessingHiddenFields = null;
                LoadFromXMLRequest(Global.XMLRequest);
            }

        }

        /// <summary>
        /// The keyed fields are unlocked on every cancel. The rest runs only in file-processing
        /// mode.
        /// </summary>
        private void Check_OnCancel()
        {
            txtAccount.ReadOnly = false;
            txtRouting.ReadOnly = false;
            txtCheckNumber.ReadOnly = false;
            txtAccount.ReadOnly = false;
            if (Global.Current_Trx_Is_FileProcessing)
            {
                FileProcessingHotel = null;
                FileProcessingHiddenFields = null;
                // autoscan is read with true as the fallback argument. When xmllogon exists and
                // autoscan is on, the screen is cleared and the main form minimized. A cancel
                // reply is generated only while Global.XMLRequest is still set.
                if (Global.xmllogon.Exists && cUtilities.safe_str_to_bool(Global.xmllogon.autoscan, true))
                {
                    ClearScreen();
                    if (Global.XMLRequest != null)
                        Global.GenerateFileProcessCancel();
                    Global.MainForm.formsize_manager.Minimize(true);
                }

                // This sits outside the autoscan branch, so any file-processing cancel can trigger
                // the delayed shutdown when the setting is on.
                if (cConfiguration.TerminateTaldeToAfterEachRequest)
                {
                    cUtilities.Log("Forcing Program Shutdown because Configuration File Setting (TerminateTaldeToAfterEachRequest) is true.");
                    Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                }
            }
        }

        /// <summary>
        /// The gates run in a fixed order, and each later gate is skipped once valid is false. A
        /// failing gate writes lblError, scrolls pnlFields to the top and focuses the field at
        /// fault. The request is built and sent only when every gate passes. That part sits in a
        /// try/finally with no catch, so exceptions propagate, but the cleanup in finally still
        /// runs.
        /// </summary>
        private void process_check()
        {
            bool valid = true;
            // Both stay 0 unless HandleConvenienceFee returns a fee. The request's amount and fee
            // are overridden only when either value is above 0.
            double conveniencefee = 0;
            double total_with_conveniencefee = 0;

            // The shared gateway object is created on demand here. The sale itself goes through a
            // fresh Transact object, but the UPDATE follow-up further down uses this shared
            // instance.
            if (Global.taldeTo == null)
                Global.taldeTo = new TaldeTo.TaldeTo();

            string trans_type = Get_TransType(true);

            // Non-digits are stripped and written back into the boxes before any length check. For
            // example, "123-456-789" becomes "123456789" (9 digits), which clears the 8-digit
            // routing minimum.
            txtRouting.Text = cUtilities.remove_nonnumeric_chars(txtRouting.Text);
            txtAccount.Text = cUtilities.remove_nonnumeric_chars(txtAccount.Text);
            txtCheckNumber.Text = cUtilities.remove_nonnumeric_chars(txtCheckNumber.Text);

            lblError.ForeColor = Color.Maroon;
            // This keyed-entry gate applies only when no MICR line was captured and the type is
            // SALE, CHECKVER, AUTH or OFFLINE. valid starts false and becomes true only with
            // routing of at least 8 digits, an account of 4 to 17 digits and a check number. When
            // a MICR line is present, the whole gate is skipped.
            if (txtMICR.Text.Trim().Length == 0)//if they did not swip a check
            {
                if (trans_type == "SALE" || trans_type == "CHECKVER" || trans_type == "AUTH" || trans_type == "OFFLINE")
                {
                    valid = false;
                    if (!string.IsNullOrWhiteSpace(txtRouting.Text))
                    {
                        // Worked limits: a 7-digit routing number fails here. An account of "123"
                        // fails below, while a 17-digit account passes.
                        if (txtRouting.Text.Length >= 8)
                        {
                            if (!string.IsNullOrWhiteSpace(txtAccount.Text))
                            {
                                if (txtAccount.Text.Length >= 4 && txtAccount.Text.Length <= 17)
                                {
                                    if (!string.IsNullOrWhiteSpace(txtCheckNumber.Text))
                                    {
                                        valid = true;
                                    }
                                    else
                                    {
                                        lblError.Text = "Check Number is Required";
                                        pnlFields.VerticalScroll.Value = 0;
                                        txtCheckNumber.Focus();
                                    }
                                }
                                else
                                {
                                    
                                    lblError.Text = "Account Number must have between 4 and 17 digits";
                                    pnlFields.VerticalScroll.Value = 0;
                                    txtAccount.Focus();
                                }
                            }
                            else
                            {
                                lblError.Text = "Account Number is Required";
                                pnlFields.VerticalScroll.Value = 0;
                                txtAccount.Focus();
                            }
                        }
                        else
                        {
                            lblError.Text = "Routing Number must be Atleast 8 Digits";
                            pnlFields.VerticalScroll.Value = 0;
                            txtRouting.Focus();
                        }
                    }
                    else if (string.IsNullOrWhiteSpace(txtTicket.Text))
                    {
                        lblError.Text = "Routing Number is Required";
                        pnlFields.VerticalScroll.Value = 0;
                        txtRouting.Focus();
                    }
                    else
                    {
                        valid = true;
                    }
                }
            }

            // A SALE on a site whose checkroute is GTI (compared case-insensitively) with
            // CurrentSecCode "POP" needs a MICR line of at least 10 characters after trimming, so
            // keyed data alone is rejected. Unlike the other gates, this one does not reset the
            // scroll position.
            if (valid) //see if they have GTI checks
            {
                if (Global.Current_Site != null && trans_type == "SALE" && Global.Current_Site.checkroute.ToUpper() == "GTI" && CurrentSecCode == "POP")
                {
                    valid = txtMICR.Text.Trim().Length >= 10;
                    if (!valid)
                    {
                        lblError.Text = "GTI Sale Cannot Be Keyed";
                        txtMICR.Focus();
                    }
                }
            }

            if (valid)
            {
                // These identity gates cover SALE, CHECKVER, AUTH, CASHADVANCE and OFFLINE. Each
                // one is skipped when a ticket number is present, and each runs only if the one
                // before passed.
                if (trans_type == "SALE" || trans_type == "CHECKVER" || trans_type == "AUTH" || trans_type == "CASHADVANCE" || trans_type == "OFFLINE")
                {
                    if (valid && string.IsNullOrWhiteSpace(txtTicket.Text))
                    {
                        // This gate applies only when all three date-of-birth boxes are visible.
                        // Month must be 1–12 and day 1–31, and the day is not compared with the
                        // month, so 02/31/1980 passes while 13/05/1980 fails.
                        if (txtDOBmm.Visible && txtDOBdd.Visible && txtDOByyyy.Visible)
                        {
                            valid = false;
                            txtDOBmm.Text = cUtilities.remove_nonnumeric_chars(txtDOBmm.Text);
                            txtDOBdd.Text = cUtilities.remove_nonnumeric_chars(txtDOBdd.Text);
                            txtDOByyyy.Text = cUtilities.remove_nonnumeric_chars(txtDOByyyy.Text);

                            if (!string.IsNullOrWhiteSpace(txtDOBmm.Text))
                            {
                                if (!string.IsNullOrWhiteSpace(txtDOBdd.Text))
                                {
                                    if (!string.IsNullOrWhiteSpace(txtDOByyyy.Text))
                                    {
                                        int mm = cUtilities.safe_str_to_int(txtDOBmm.Text, 0);
                                        int dd = cUtilities.safe_str_to_int(txtDOBdd.Text, 0);
                                        // The year uses -1 as its parse fallback and any other
                                        // parsed year is accepted, including 0. Month and day fall
                                        // back to 0, which the range check rejects, so "00" fails.
                                        int yyyy = cUtilities.safe_str_to_int(txtDOByyyy.Text, -1);

                                        valid = (mm >= 1 && mm <= 12 && dd >= 1 && dd <= 31 && yyyy != -1);
                                        if (!valid)
                                        {
                                            lblError.Text = "Date of Birth is Invalid";
                                            pnlFields.VerticalScroll.Value = 0;
                                            txtDOBmm.Focus();
                                        }
                                    }
                                    else
                                    {
                                        lblError.Text = "Date of Birth (Year) is Required";
                                        pnlFields.VerticalScroll.Value = 0;
                                        txtDOByyyy.Focus();
                                    }
                                }
                                else
                                {
                                    lblError.Text = "Date of Birth (Day) is Required";
                                    pnlFields.VerticalScroll.Value = 0;
                                    txtDOBdd.Focus();
                                }
                            }
                            else
                            {
                                lblError.Text = "Date of Birth (Month) is Required";
                                pnlFields.VerticalScroll.Value = 0;
                                txtDOBmm.Focus(); 
                            }

                        }

                    }
                    if (valid && string.IsNullOrWhiteSpace(txtTicket.Text))
                    {
                        // When the license box is visible, any text that is not blank after
                        // trimming passes.
                        if (txtDriversLicense.Visible)
                        {
                            valid = txtDriversLicense.Text.Trim().Length > 0;
                            if (!valid)
                            {
                                lblError.Text = "Drivers License is Required";
                                pnlFields.VerticalScroll.Value = 0;
                                txtDriversLicense.Focus();
                            }
                        }
                    }
                    if (valid)
                    {
                        if (valid && string.IsNullOrWhiteSpace(txtTicket.Text))
                        {
                            if (Global.Current_Site != null)
                            {
                                // The phone must have at least 10 characters after trimming. The
                                // phone text is not digit-stripped, so punctuation counts toward
                                // the length. For example, "(555) 123" has 9 characters and fails.
                                if (txtPhone.Visible && Global.Current_Site.checkroute.ToUpper() == "ECC" && Global.Current_Site.ecc.phone10_enabled == "T")
                                {
                                    valid = txtPhone.Text.Trim().Length >= 10;
                                    if (!valid)
                                    {
                                        lblError.Text = "Phone Number must be atleast 10 digits";
                                        pnlFields.VerticalScroll.Value = 0;
                                        txtPhone.Focus();
                                    }
                                }
                            }
                        }
                    }
                }
                else if (trans_type == "BALANCE")
                {
                    // A BALANCE needs only a non-blank report date. When it is blank the gate
                    // fails without setting any error text.
                    valid = !string.IsNullOrWhiteSpace(txtReportDate.Text);
                }                
            }

            if (valid)
            {
                // The amount is parsed with 2 as the decimals argument. A value of zero, or text
                // that does not parse, fails with "Amount Is Required". BALANCE is not in this
                // list, so it needs no amount.
                if (trans_type == "SALE" || trans_type == "AUTH" || trans_type == "CREDIT" || trans_type == "CHECKVER" || trans_type == "CASHADVANCE" || trans_type == "OFFLINE")
                {

                    valid = cUtilities.safe_str_to_double(txtAmount.Text, 0, 2) != 0;
                    if (!valid)
                    {
                        lblError.Text = "Amount Is Required";
                        pnlFields.VerticalScroll.Value = 0;
                        txtAmount.Focus();
                    }
                }
            }

            if (valid)
            { 
                // A false return means the fee lookup failed or the user declined, and processing
                // stops. Every path in HandleConvenienceFee that sets the fee also sets the total,
                // so reading .Value on the total after checking the fee is paired.
                valid = HandleConvenienceFee(out double? _conveniencefee, out double? _amount_with_conveniencefee);
                if (_conveniencefee.HasValue)
                {
                    conveniencefee = _conveniencefee.Value;
                    total_with_conveniencefee = _amount_with_conveniencefee.Value;
                }
            }

            if (valid)
            {
                try
                {
                    // Credentials come from configuration. The site identifiers are left unset
                    // when there is no current site.
                    TaldeTo.Transact.ProcessTransactionRequest request = new TaldeTo.Transact.ProcessTransactionRequest();
                    request.username = cConfiguration.TaldeTo_Gateway_Username;
                    request.password = cConfiguration.TaldeTo_Gateway_Password;

                    if (Global.Current_Site != null)
                    {
                        request.clientid = Global.Current_Site.clientid;
                        request.siteid = Global.Current_Site.siteid;
                        request.priceid = Global.Current_Site.priceid;
                    }

                    request.checks = "yes";
                    request.product = Global.SetProductID();
                    request.key = "";
                    request.version = Global.Program_Version_Number().Trim();

                    // With a ticket number, only gateid identifies the check (0 if the ticket is
                    // not numeric), and no routing, account or MICR is sent. Otherwise the MICR
                    // line goes both into micr and into industry_specifics under "MICR", next to
                    // the stripped routing and account numbers.
                    if (!string.IsNullOrWhiteSpace(txtTicket.Text))
                    {
                        request.gateid = cUtilities.safe_str_to_int(txtTicket.Text, 0);
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(txtMICR.Text))
                        {
                            request.micr = txtMICR.Text;
                            request.industry_specifics.Add("MICR", txtMICR.Text);
                        }
                        request.routeno = txtRouting.Text;
                        request.accountno = txtAccount.Text;
                    }

                    if (txtDOByyyy.Visible)
                    {
                        // Builds MMDDYYYY with zero padding, so "7", "4", "1980" becomes
                        // "07041980". Only the year box's visibility is checked, and any part that
                        // does not parse becomes 0.
                        request.birthdate = cUtilities.safe_str_to_int(txtDOBmm.Text, 0).ToString("00") + cUtilities.safe_str_to_int(txtDOBdd.Text, 0).ToString("00") + cUtilities.safe_str_to_int(txtDOByyyy.Text, 0).ToString("0000");
                    }

                    // statecode and country are first taken from SelectedText. For route CER with
                    // a license entered, statecode becomes "SW". The combo selections below
                    // overwrite both whenever an item is selected, so "SW" remains only when no
                    // state is selected.
                    if (txtDriversLicense.Visible)
                    {
                        request.driverlic = txtDriversLicense.Text;
                        request.statecode = cmbState.SelectedText;
                        request.country = cmbCountry.SelectedText;
                        if (!string.IsNullOrWhiteSpace(request.driverlic))
                        {
                            if (Global.Current_Site != null)
                            {
                                if (Global.Current_Site.checkroute == "CER")
                                {
                                    request.statecode = "SW";
                                }
                            }
                        }

                    }
                    // micrreader is "yes" only when a reader type other than NONE
                    // (case-insensitive) is configured and a MICR line was captured.
                    if (cConfiguration.checkreader_type.ToUpper() != "NONE" && txtMICR.Text.Trim().Length > 0)
                        request.micrreader = "yes";
                    else
                        request.micrreader = "no";

                    request.checkno = txtCheckNumber.Text;
                    request.serialno = txtSerialNo.Text;
                    // The business-check combo index maps 2 to "S" and 1 to "C". Any other index,
                    // including -1 for no selection, gives "P".
                    if (cmbBusinessCheck.SelectedIndex == 2)
                        request.checktype = "S";
                    else if (cmbBusinessCheck.SelectedIndex == 1)
                        request.checktype = "C";
                    else
                        request.checktype = "P";

                    // The selected item is cast to cComboboxItem2. Any other item type would
                    // throw, which leaves through the try and still runs the finally.
                    if (cmbState.SelectedIndex > -1)
                        request.statecode = ((cComboboxItem2)cmbState.Items[cmbState.SelectedIndex]).Text;

                    if (cmbCountry.SelectedIndex > -1)
                        request.country = ((cComboboxItem2)cmbCountry.Items[cmbCountry.SelectedIndex]).Text;

                    // The amount starts as the parsed box value with "0.00" as its fallback. When
                    // a fee applies, both fields are replaced with invariant-culture two-decimal
                    // text. For example, a total of 100 with a fee of 3.5 sends conveniencefee
                    // "3.50" and amount "103.50".
                    request.amount = cUtilities.safe_str_to_amount(txtAmount.Text, "0.00");

                    if (conveniencefee > 0 || total_with_conveniencefee > 0)
                    {
                        request.conveniencefee = conveniencefee.ToString("0.00", CultureInfo.InvariantCulture);
                        request.amount = total_with_conveniencefee.ToString("0.00", CultureInfo.InvariantCulture);
                    }

                    //keeps the decimal point of the amount when it is between 1K and less than 10K
                    int decimal_point_pos = txtAmount.Text.IndexOf('.');
                    // The box is rewritten with request.amount when the point is missing or first
                    // (".50"), when it is not followed by exactly two digits ("12.5"), or when the
                    // parsed values differ. "12.50" with no fee is left alone, but "100.00" with a
                    // 3.50 fee becomes "103.50". The two TxtAmountLog calls bracket the write.
                    if (decimal_point_pos < 1 || ((decimal_point_pos + 3) != txtAmount.Text.Length || cUtilities.safe_str_to_double(txtAmount.Text, 0, 2) != cUtilities.safe_str_to_double(request.amount, 0, 2)))//if amount was between 1000-9999 we need to save it back to the text box
                    {

                        TxtAmountLog("process_check load req.amount", true, cUtilities.safe_str_to_double(request.amount, 0, 2));
                        txtAmount.Text = request.amount; //force it to be changed back on the screen if it was edited by the user
                        TxtAmountLog("process_check req.amount loaded", false, cUtilities.safe_str_to_double(request.amount, 0, 2));

                    }
                    
                    // request.country set here from cmbCountry.SelectedText is the last
                    // assignment, so it replaces the country taken from the selected item above.
                    // request.state is a separate field from statecode.
                    request.firstname = txtFirstName.Text;
                    request.lastname = txtLastName.Text;
                    request.company = txtCompany.Text;
                    request.address = txtStreet.Text;
                    request.city = txtCity.Text;
                    request.state = cmbState.SelectedText;
                    request.country = cmbCountry.SelectedText;
                    request.zip = txtZipcode.Text;
                    request.phone = txtPhone.Text;
                    request.email = txtEmail.Text;

                    request.cvv2 = txtCvv2.Text;
                    
                    // Filling the default also updates CurrentSecCode itself, so later calls see
                    // the processor default.
                    if (string.IsNullOrWhiteSpace(CurrentSecCode)) CurrentSecCode = Get_Processor_Default_SecCode();

                    request.achcode = CurrentSecCode;
                    request.clienttransref = txtInvoice.Text;
                    request.allow_partial = (cConfiguration.allowPartial == true ? "Yes" : "No");

                   
                    request.comment = txtComment.Text;
                    // The use_cardholder_name flag is added only when the configuration value is
                    // true.
                    if (cConfiguration.UseCardholderName == true)
                        request.industry_specifics.Add("use_cardholder_name", "yes");                                        

                    request.transtype = Get_TransType(true);

                    // For restaurants the tip is normalized with an empty fallback and written
                    // back to the tip box, so text that does not parse is sent and shown as blank.
                    if (is_restaurant())
                    {
                        request.gratuity = cUtilities.safe_str_to_amount(txtTip.Text, "");
                        txtTip.Text = request.gratuity;
                    }

                    request.allow_duplicates = cmbAllowDups.Text;
                    if (Global.Current_Site != null)
                    {
                        // reportdate is sent only for a BALANCE on an ECC site, matching the
                        // balance handling of the reply.
                        if (trans_type == "BALANCE")
                        {
                            if (Global.Current_Site.checkroute.ToUpper() == "ECC")
                            {
                                request.industry_specifics.Add("reportdate", txtReportDate.Text);
                            }
                        }
                    }

                    // The clerk is sent as ADMIN only when the gateway username equals the current
                    // client id. The same rule is applied to the UPDATE follow-up.
                    if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
                    {
                        request.clerkname = "ADMIN";
                    }
                    
                    request.deviceid = cConfiguration.device_id;

                    // The sale is sent through a fresh Transact object with debug forced on and
                    // the proxy from Global, with 90 as the second argument.
                    TaldeTo.Transact.ProcessTransactionReply response = new TaldeTo.Transact
                    {
                        transURL = cConfiguration.TaldeTo_Trans_URL,
                        statsURL = cConfiguration.TaldeTo_Stats_URL,
                        debug = true,
                        Proxy = Global.GetProxy(),
                        UsePreconfigProxy = false
                    }.ProcessTransaction(request, 90);

                    // The response text is compared case-insensitively. A successful reply does
                    // nothing further when there is no current site, so no receipt is printed in
                    // that case.
                    if (response.response.ToUpper() == "SUCCESS")
                    {
                        if (Global.Current_Site != null)
                        {
                            if(trans_type == "BALANCE")
                            {
                                if(Global.Current_Site.checkroute.ToUpper() == "ECC")
                                {
                                    // The three message fields are joined with "*" and the report
                                    // date is converted from CCYYMMDD to MMDDYYYY for the title.
                                    // The early return still runs the finally block.
                                    FlatDialog.Announcement(
                                        response.GetAdditionalField("message1") + "*" + response.GetAdditionalField("message2") + "*" + response.GetAdditionalField("message3"), "Balance for " + cUtilities.CCYYMMDD2MMDDYYYY(txtReportDate.Text), 0, 0, 0);
                                    ClearScreen();
                                    lblError.ForeColor = Color.Maroon;
                                    lblError.Text = "";
                                    txtCardNumber.Focus();
                                    return;
                                }
                            }
                            // An ECC AUTH or CHECKVER that succeeds just clears the screen and
                            // returns. No gate id is stored and no receipt is printed.
                            if (trans_type == "AUTH" || trans_type == "CHECKVER")
                            {
                                if (Global.Current_Site.checkroute.ToUpper() == "ECC")
                                {
                                    ClearScreen();
                                    lblError.ForeColor = Color.Maroon;
                                    lblError.Text = "";
                                    txtCardNumber.Focus();
                                    return;
                                }
                            }

                            // The gate id and email are saved before any follow-up or receipt
                            // work, so they are kept even if that later work throws.
                            Global.MostRecentGateId = response.gateid;
                            Global.LastEmailAddress = txtEmail.Text;

                            #region check sales tax setting and see if they need to update after the approval
                            bool fully_overrode_biz_level3_card = false;
                            if (Global != null)
                            {
                                if (Global.Current_Site != null)
                                {
                                    // When level3indicator is true the site already covers
                                    // business fields, and the follow-up below is skipped.
                                    fully_overrode_biz_level3_card = Global.Current_Site.level3indicator;
                                }
                            }
                            if (response.approved == "B" && !fully_overrode_biz_level3_card)
                            {
                                // Because the first clause implies the last one, this reduces to:
                                // the PO is empty, or the sales tax is zero and the tax type (1
                                // when blank) is not 2. For example, a PO with zero tax and type 2
                                // skips the prompt.
                                if (cUtilities.safe_str_to_double(request.salestax, 0, 2) == 0 && string.IsNullOrEmpty(request.po) || (cUtilities.safe_str_to_double(request.salestax, 0, 2) == 0 && cUtilities.safe_str_to_int(request.salestaxtype, 1) != 2 || string.IsNullOrEmpty(request.po)))
                                {
                                    // GetExtraFields supplies the tax type, tax and PO. Only when
                                    // its Continue is set does an UPDATE go out, keyed by the
                                    // sale's gateid.
                                    cBizCardInfo bizinfo = BizCard.GetExtraFields(cUtilities.safe_str_to_int(request.salestaxtype, 1), cUtilities.safe_str_to_double(request.salestax, 0, 2), request.po);
                                    if (bizinfo.Continue)
                                    {
                                        TaldeTo.Transact.ProcessTransactionRequest request_update = new TaldeTo.Transact.ProcessTransactionRequest();
                                        request_update.username = cConfiguration.TaldeTo_Gateway_Username;
                                        request_update.password = cConfiguration.TaldeTo_Gateway_Password;
                                        if (Global.Current_Site != null)
                                        {
                                            // The site id here comes from Current_Site_Id parsed
                                            // as an int (0 on failure), not from
                                            // Current_Site.siteid as in the sale.
                                            request_update.siteid = cUtilities.safe_str_to_int(Global.Current_Site_Id, 0);
                                            request_update.priceid = Global.Current_Site.priceid;
                                            request_update.clientid = Global.Current_Site.clientid;
                                        }
                                        request_update.gateid = cUtilities.safe_str_to_int(response.gateid, 0);
                                        request_update.transtype = "UPDATE";
                                        // The follow-up amount is the approved amount when the
                                        // reply has one, otherwise the amount that was requested.
                                        if (response.approvedamt != "")
                                            request_update.amount = response.approvedamt;
                                        else
                                            request_update.amount = request.amount;
                                        request_update.salestaxtype = bizinfo.SalesTaxType.ToString();
                                        request_update.salestax = bizinfo.SalesTax.ToString("0.00", CultureInfo.InvariantCulture);
                                        request_update.po = bizinfo.PurchaseOrderNo;
                                        request_update.surcharge = request.surcharge;
                                        request_update.conveniencefee = request.conveniencefee;

                                        request_update.product = request.product;
                                        request_update.version = request.version;

                                        if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
                                        {
                                            request_update.clerkname = "ADMIN";
                                        }
                                        request_update.deviceid = cConfiguration.device_id;

                                        // The update goes through the shared Global.taldeTo
                                        // instance, which is created at the top of process_check
                                        // when missing. It uses the configured debug flag rather
                                        // than the forced debug used for the sale.
                                        Global.taldeTo.Transact.debug = cConfiguration.TaldeTo_Debug;
                                        Global.taldeTo.Transact.transURL = cConfiguration.TaldeTo_Trans_URL;
                                        Global.taldeTo.Transact.statsURL = cConfiguration.TaldeTo_Stats_URL;
                                        TaldeTo.Transact.ProcessTransactionReply response_update = Global.taldeTo.Transact.ProcessTransaction(request_update, 90);
                                    }
                                }
                            }
                            #endregion

                            // The receipt is printed from the sale's request and reply whether or
                            // not a follow-up was sent.
                            Handle_Receipt_Printing(request, response, null, null);
                        }
                    }
                    else
                    {
                        // A failed request in file-processing mode ends that mode and hides its
                        // label. It then turns the request and reply into an XML answer, generates
                        // the file-processing reply and clears the screen.
                        if (Global.Current_Trx_Is_FileProcessing)
                        {
                            Global.Current_Trx_Is_FileProcessing = false;
                            Global.MainForm.lblFileProcessing.Visible = false;

                            VeldaTo.cXMLAnswer transact_reply = new VeldaTo.cXMLAnswer();
                            transact_reply.FromProcessTransaction(request, response);
                            Global.GenerateFileProcessingReply(transact_reply);

                            ClearScreen();

                            // autominimize is read with false as the fallback argument. The
                            // shutdown check repeats the one in Check_OnCancel.
                            if (cUtilities.safe_str_to_bool(Global.xmllogon.autominimize, false))
                                Global.MainForm.formsize_manager.Minimize(true);

                            if (cConfiguration.TerminateTaldeToAfterEachRequest)
                            {
                                cUtilities.Log("Forcing Program Shutdown because Configuration File Setting (TerminateTaldeToAfterEachRequest) is true.");
                                Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                            }
                        }
                        else
                        {
                            // A failed interactive request keeps the amount and total in oldAmount
                            // and oldTotal and leaves the fields filled in.
                            oldAmount = txtAmount.Text;
                            oldTotal = lblTotal.Text;
                            
                            lblError.ForeColor = Color.Maroon;
                            string reply_description;
                            // Only the first 36 characters of the description are shown. A
                            // 50-character description appears as the response text, ": ", and
                            // those 36 characters.
                            if (response.description.Length > 36)
                                reply_description = response.description.Substring(0, 36);
                            else
                                reply_description = response.description;
                            lblError.Text = response.response + ": " + reply_description;
                            pnlFields.VerticalScroll.Value = 0;
                            txtCardNumber.Focus();
                        }
                    }

                }
                finally
                {
                    // The finally runs on every exit from the try, including the early ECC returns
                    // and any exception. This means neither value carries into the next
                    // transaction.
                    Global.XMLRequest = null;
                    Global.SelectedSearchTransaction = null;
                }
            }
        }

        /// <summary>
        /// The out values stay null when no fee rule applies: no current site, surcharge active,
        /// fee disabled, both amounts zero, or an online reply of code "1" or a zero fee. The
        /// method returns false only when the user declines a confirmation or the online lookup
        /// fails or throws.
        /// </summary>
        private bool HandleConvenienceFee(out double? _conveniencefee, out double? _amount_with_conveniencefee)
        {
            // This is the manually entered fee, 0 when the box is blank.
            double convenience_fee_amount = cUtilities.safe_str_to_double(txtConvenienceFeeAmount.Text, 0, 2);
            string transtype = Get_TransType(true);
            // The fee is worked out on the screen total, which already holds the tip (Update_TxtTotal).
            // It parses to 0 when blank or not numeric.
            double amount_without_conveniencefee = cUtilities.safe_str_to_double(lblTotal.Text, 0, 2);

            bool valid = true;
            string message = "";
            TaldeTo.Transact trans;
            TaldeTo.Transact.GetConvenienceFeeReply response;

            _conveniencefee = null;
            _amount_with_conveniencefee = null;

            if (Global.Current_Site != null)
            {
                // Fee logic runs only with the surcharge off and the convenience fee on, and only
                // when the screen total or the manual fee is above zero.
                if (!Global.Current_Site.surcharge_active && Global.Current_Site.conveniencefee_enabled)
                {
                    if (amount_without_conveniencefee > 0 || convenience_fee_amount > 0)
                    {
                        // The card lookup needs card-type transactions with swipe data or a card
                        // number, or a ticket. The check lookup needs both routing and account
                        // filled in, or a ticket.
                        bool local_check_for_convfee = (CurrentPaymentMethod == ePaymentMethod.CreditCard && (transtype == "SALE" || transtype == "AUTH" || transtype == "CREDIT" || transtype == "FORCE" || transtype == "VOID" || transtype == "CASHADVANCE") && (!(string.IsNullOrWhiteSpace(MagStripe) && string.IsNullOrWhiteSpace(txtCardNumber.Text)) || !string.IsNullOrWhiteSpace(txtTicket.Text)));
                        bool check_check_for_convfee = (CurrentPaymentMethod == ePaymentMethod.Check && (transtype == "SALE" || transtype == "AUTH" || transtype == "CREDIT" || transtype == "VOID" || transtype == "OFFLINE") && (!(string.IsNullOrWhiteSpace(txtRouting.Text) || string.IsNullOrWhiteSpace(txtAccount.Text)) || !string.IsNullOrWhiteSpace(txtTicket.Text)));

                        bool continue_proc = (local_check_for_convfee || check_check_for_convfee);
                        string actual_conveniencefee_label = "";
                        string actual_conveniencefee_message = "";
                        // A CREDIT never goes online. The refunded fee is the manual box value, so
                        // a total of 50.00 with a fee of 2.00 gives a fee of 2 and a total of 52.
                        if (transtype == "CREDIT")//new logic for Error Upon Refund of Convenience Fee
                        {
                            if (convenience_fee_amount == 0)
                            {
                                message = "No convenience fee refunded";
                                _conveniencefee = 0;
                            }
                            else
                            {
                                message = "Manual convenience fee refunded";
                                _conveniencefee = convenience_fee_amount;
                            }

                            _amount_with_conveniencefee = amount_without_conveniencefee + _conveniencefee;
                        }
                        else if (transtype == "Void" || transtype == "Force")
                        {
                            _conveniencefee = Original_ConvenienceFee;
                            message = "Orignal convenience fee included";
                            _amount_with_conveniencefee = amount_without_conveniencefee + convenience_fee_amount;
                        }
                        else if (transtype == "Sale" || transtype == "OffLine" || transtype == cPOSDefinition.TransTypeCaption_EBTSale || transtype == "Auth" || transtype == "Activate" || transtype == "Credit/Add" || transtype == "Add" || transtype == "Balance" || transtype == "Deactivate" || transtype == "Redeem")
                        {
                            _conveniencefee = 0;
                            _amount_with_conveniencefee = amount_without_conveniencefee;
                            message = "No convenience fee applied";
                        }
                        
                        // Any branch that set a message asks for confirmation using the site's
                        // receipt label without colons (so "Fee:" shows as "Fee") and turns off
                        // the online lookup. The out values stay set even if the user declines,
                        // but process_check stops on the false return.
                        if(message != "")
                        {
                            actual_conveniencefee_label = Global.Current_Site.conveniencefee_receiptlabel.Replace(":", "");
                            valid = Get_User_Confirmation_of_ConvenienceFee(amount_without_conveniencefee, _conveniencefee.Value, actual_conveniencefee_label, message);
                            continue_proc = false;
                        }

                        if (continue_proc) //determine convenience fee online
                        {
                            // The lookup uses its own Transact object with the configured debug
                            // flag and 600 as the second argument of GetConvenienceFee.
                            trans = new TaldeTo.Transact();
                            trans.transURL = cConfiguration.TaldeTo_Trans_URL;
                            trans.statsURL = cConfiguration.TaldeTo_Stats_URL;
                            trans.Proxy = Global.GetProxy();
                            trans.UsePreconfigProxy = false;
                            trans.debug = cConfiguration.TaldeTo_Debug;
                            response = new TaldeTo.Transact.GetConvenienceFeeReply();

                            try
                            {
                                TaldeTo.Transact.GetConvenienceFeeRequest request = new TaldeTo.Transact.GetConvenienceFeeRequest();
                                request.username = cConfiguration.TaldeTo_Gateway_Username;
                                request.password = cConfiguration.TaldeTo_Gateway_Password;

                                if (Global.Current_Site != null)
                                {
                                    request.clientid = Global.Current_Site.clientid;
                                    request.siteid = Global.Current_Site.siteid;
                                }


                                request.amount = amount_without_conveniencefee.ToString("0.00", CultureInfo.InvariantCulture);
                                // paymenttype starts as "creditcard". Checks become "papercheck"
                                // when the type is AUTH or the site's creditroute is CER, and
                                // "electroniccheck" otherwise. Gift and loyalty cards become
                                // "giftcard".
                                request.paymenttype = "creditcard";
                                request.transtype = transtype;

                                #region have to set this based on payment method
                                if (CurrentPaymentMethod == ePaymentMethod.Check)
                                {
                                    if(transtype == "AUTH" || Global.Current_Site.creditroute == "CER")
                                    {
                                        request.paymenttype = "papercheck";
                                    }
                                    else
                                    {
                                        request.paymenttype = "electroniccheck";
                                    }
                                }
                                else if (CurrentPaymentMethod == ePaymentMethod.GiftCard || CurrentPaymentMethod == ePaymentMethod.Loyalty)
                                {
                                    request.paymenttype = "giftcard";
                                }
                                #endregion

                                #region handle card or track data based on encryption setting
                                if (MagStripe.Trim().Length > 0)
                                {
                                    // Swipe data starting with one of the listed prefixes is sent
                                    // uppercased as emvtags, and anything else is sent unchanged
                                    // as trackdata. Either way the card is marked present, and AES
                                    // is flagged when the configured swipe type contains AES.
                                    if (MagStripe.ToUpper().StartsWith("DFEE2502") || MagStripe.ToUpper().StartsWith("9F3901") || MagStripe.ToUpper().StartsWith("DFEF61"))
                                    {
                                        request.emvtags = MagStripe.ToUpper();
                                        request.cardpresent = "yes";
                                    }
                                    else if (MagStripe.ToUpper().StartsWith("DFEE12") || MagStripe.ToUpper().StartsWith("FFEE1F") || MagStripe.ToUpper().StartsWith("DFEE02") || MagStripe.ToUpper().StartsWith("E1"))
                                    {
                                        request.emvtags = MagStripe.ToUpper();
                                        request.cardpresent = "yes";
                                    }
                                    else
                                    {
                                        request.trackdata = MagStripe;
                                        request.cardpresent = "yes";
                                    }

                                    if (cConfiguration.magswipe_type.ToUpper().Contains("AES"))
                                    {
                                        request.encryption_type = "AES";
                                    }
                                    
                                }
                                else
                                {
                                    // Without swipe data the card-present value comes from the
                                    // combo, and a card number is sent only when it has at least 7
                                    // characters.
                                    request.cardpresent = cmbCardPresent.Text;
                                    if (txtCardNumber.Text.Length > 6)
                                    {
                                        request.cardnumber = txtCardNumber.Text.Trim();
                                    }
                                }
                                #endregion

                                if (!string.IsNullOrWhiteSpace(txtTicket.Text))
                                {
                                    request.gateid = cUtilities.safe_str_to_int(txtTicket.Text, 0);

                                    // On a ticket lookup a masked card number is blanked, so only
                                    // the gateid identifies the card.
                                    if(card_is_masked(request.cardnumber))
                                    {
                                        request.cardnumber = "";
                                    }
                                }

                                request.recurring = "no";

                                response = trans.GetConvenienceFee(request, 600);

                                // Code "0" with a positive fee asks the user to confirm. On yes,
                                // the fee and the reply's total are returned, with the screen
                                // total as fallback. For example, a screen total of 100.00 with a
                                // reply fee of "3.00" and amount "103.00" gives 3 and 103. Code
                                // "0" with a zero fee returns no fee and true.
                                if (response.responsecode == "0")
                                {
                                    double new_convenience_fee_amount = cUtilities.safe_str_to_double(response.conveniencefee, 0, 2);
                                    if (new_convenience_fee_amount > 0)
                                    {
                                        actual_conveniencefee_label = response.conveniencefee_receiptlabel.Replace(":", "");
                                        actual_conveniencefee_message = response.conveniencefee_message;
                                        valid = Get_User_Confirmation_of_ConvenienceFee(amount_without_conveniencefee, new_convenience_fee_amount, actual_conveniencefee_label, actual_conveniencefee_message);
                                        if (valid)
                                        {
                                            _conveniencefee = new_convenience_fee_amount;
                                            _amount_with_conveniencefee = cUtilities.safe_str_to_double(response.amount, amount_without_conveniencefee, 2);
                                        }
                                    }
                                }
                                else if (response.responsecode == "1")
                                {
                                    // Code "1" reports the reply's description but lets the
                                    // transaction go on without a fee.
                                    FlatDialog.Announcement(response.description, "No Convenience Fee Applied To This Transaction.", 0, 0, 0);
                                }
                                else
                                {
                                    FlatDialog.Announcement("This Payment Cannot Be Accepted.  Convenience Fee Cannot Be Applied. \r\nDescription: " + response.description, "Error in GetConvenienceFee", 0, 0, 0);
                                    valid = false;
                                }
                            }
                            catch (Exception exc)
                            {
                                // Any exception during the lookup is shown to the user and blocks
                                // the transaction by returning false.
                                FlatDialog.Announcement("Exception : " + exc.Message, "Error in GetConvenienceFee", 0, 0, 0);
                                valid = false;
                            }
                        }
                    }
                }
            }
            return valid;
        }

        private void Loyalty_Sale_OnSelect()
        {
            // Each loyalty select renders its screen definition, sets the fee default under
            // "Loyalty" with the matching caption, and puts focus on the amount box.
            RenderScreen(cPOSDefinition.Loyalty_Sale(Global));
            SetConvenienceFeeDefault("Loyalty", "Sale", "");
            txtAmount.Focus();
        }

        private void Loyalty_Activate_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Activate(Global));
            SetConvenienceFeeDefault("Loyalty", "Activate", "");
            txtAmount.Focus();
        }

        private void Loyalty_Add_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Add( Global));
            SetConvenienceFeeDefault("Loyalty", "Add", "");
            txtAmount.Focus();
        }

        private void Loyalty_Balance_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Balance(Global));
            SetConvenienceFeeDefault("Loyalty", "Balance", "");
            txtAmount.Focus();
        }

        private void Loyalty_Deactivate_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Deactivate(Global));
            SetConvenienceFeeDefault("Loyalty", "Deactivate", "");
            txtAmount.Focus();
        }

        private void Loyalty_Redeem_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Redeem(Global));
            SetConvenienceFeeDefault("Loyalty", "Redeem", "");
            txtAmount.Focus();
        }

        private void Loyalty_Replace_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Replace(Global));
            SetConvenienceFeeDefault("Loyalty", "Replace", "");
            txtAmount.Focus();
        }

        private void Loyalty_Void_OnSelect()
        {
            RenderScreen(cPOSDefinition.Loyalty_Void(Global));
            SetConvenienceFeeDefault("Loyalty", "Void", "");
            txtAmount.Focus();
        }

        private void Loyalty_OnSubmit()
        {
            // Loyalty transactions are submitted and cancelled through the credit-card handlers.
            CreditCard_OnSubmit();
        }

        private void Loyalty_OnClear()
        {
            // Hidden variables are reset before the screen is cleared. Unlike Check_OnClear, there
            // is no file-processing branch here.
            Clear_Hidden_Variables();
            ClearScreen();
        }
        
        private void Loyalty_OnCancel()
        {
            CreditCard_OnCancel();
        }

        #region Gift Cards

        private void GiftCard_Sale_OnSelect()
        {
            // Gift-card selects follow the loyalty pattern under "Gift Cards". Add uses the
            // caption "Credit/Add", which is one of the captions HandleConvenienceFee treats as
            // fee-free.
            RenderScreen(cPOSDefinition.GiftCard_Sale(Global));
            SetConvenienceFeeDefault("Gift Cards", "Sale", "");
            txtAmount.Focus();
        }

        private void GiftCard_Activate_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Activate(Global));
            SetConvenienceFeeDefault("Gift Cards", "Activate", "");
            txtAmount.Focus();
        }

        private void GiftCard_Add_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Add(Global));
            SetConvenienceFeeDefault("Gift Cards", "Credit/Add", "");
            txtAmount.Focus();
        }

        private void GiftCard_Balance_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Balance(Global));
            SetConvenienceFeeDefault("Gift Cards", "Balance", "");
            txtAmount.Focus();
        }

        private void GiftCard_Deactivate_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Deactivate(Global));
            SetConvenienceFeeDefault("Gift Cards", "Deactivate", "");
            txtAmount.Focus();
        }

        private void GiftCard_Redeem_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Redeem(Global));
            SetConvenienceFeeDefault("Gift Cards", "Redeem", "");
            txtAmount.Focus();
        }

        private void GiftCard_Void_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Void(Global));
            SetConvenienceFeeDefault("Gift Cards", "Void", "");
            txtAmount.Focus();
        }

        private void GiftCard_Auth_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Auth(Global));
            SetConvenienceFeeDefault("Gift Cards", "Auth", "");
            txtAmount.Focus();
        }

        private void GiftCard_Force_OnSelect()
        {
            RenderScreen(cPOSDefinition.GiftCard_Force(Global));
            SetConvenienceFeeDefault("Gift Cards", "Force", "");
            txtAmount.Focus();
        }

        private void GiftCard_OnSubmit()
        {
            // Gift cards reuse the credit-card submit path.
            CreditCard_OnSubmit();
        }

        private void GiftCard_OnClear()
        {
            // Same reset order as Loyalty_OnClear: hidden variables first, then the screen.
            Clear_Hidden_Variables();
            ClearScreen();
        }


        #endregion Gift Cards
    }
}
