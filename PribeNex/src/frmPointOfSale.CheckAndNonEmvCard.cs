/*
 * Handles the check payment screens and card payments sent to the gateway without a local pinpad.
 * Each check select handler passes its field list to Check_Render, which lays out the screen, sets
 * the fee default and places the cursor. Check_OnSubmit lets only one run through at a time and
 * requires a chosen site before process_check runs. process_non_emv_creditcard asks for fee
 * acceptance, then builds one gateway request from reader data or typed fields, customer details,
 * surcharge, fee, hotel, hidden and level 2 data. On success it may post an UPDATE with business
 * card data before printing the receipt; otherwise it answers the file request or shows the
 * decline. Its finally block clears MagStripe and Transaction_In_Process on every path.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using NorlaZa;

namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {
        #region Checks

        private void Check_Sale_OnSelect()
        {
            // Each select handler sends its own field list and a trans type caption; Check_Render
            // uses the caption only to pick the convenience fee default.
            Check_Render(cPOSDefinition.Check_Sale(Global), cPOSDefinition.TransTypeCaption_Sale);
        }

        private void Check_Auth_OnSelect()
        {
            Check_Render(cPOSDefinition.Check_Auth(Global), cPOSDefinition.TransTypeCaption_Auth);
        }

        private void Check_Force_OnSelect()
        {
            Check_Render(cPOSDefinition.Check_Force(Global), cPOSDefinition.TransTypeCaption_Force);
        }

        private void Check_Void_OnSelect()
        {
            Check_Render(cPOSDefinition.Check_Void(Global), cPOSDefinition.TransTypeCaption_Void);
        }

        private void Check_Credit_OnSelect()
        {
            Check_Render(cPOSDefinition.Check_Credit(Global), cPOSDefinition.TransTypeCaption_Credit);
        }

        private void Check_Balance_OnSelect()
        {
            // The balance and offline handlers pass the literals "Balance" and "OffLine" as the
            // trans type for the fee default lookup.
            Check_Render(cPOSDefinition.Check_Balance(Global), "Balance");
            // The report date is the only field shown and test_to_enable_submit does not weigh it;
            // process_check refuses a blank one.
            btnSubmit.Enabled = true;
        }

        private void Check_Offline_OnSelect()
        {
            Check_Render(cPOSDefinition.Check_Offline(Global), "OffLine");
        }

        /// <summary>Lays out the check fields and the fee default, then puts the cursor in the first field to fill.</summary>
        private void Check_Render(cPOSFieldList fields, string transtype)
        {
            // RenderScreen runs first so that the Visible tests below reflect the fields of the
            // newly chosen transaction.
            RenderScreen(fields);
            // The fee default is looked up by the Checks payment type together with the trans type
            // passed in.
            SetConvenienceFeeDefault(cPOSDefinition.PaymentTypeCaption_Checks, transtype);
            // Focus goes to the amount if it is shown, else to the ticket, else to the routing
            // number.
            if (txtAmount.Visible) txtAmount.Focus();
            else if (txtTicket.Visible) txtTicket.Focus();
            else txtRouting.Focus();
        }

        /// <summary>Check submit: one run at a time, and only with a site chosen; process_check validates and sends.</summary>
        private void Check_OnSubmit()
        {
            // The counter is raised before the try, so the decrement in finally always balances
            // it; a second click during a run sees 2 and leaves at once.
            onsubmit += 1;
            try
            {
                // Only the entry that raised the counter from 0 to 1 goes on to process a check.
                if (onsubmit != 1) return;
                lblError.Text = "";
                // SelectSite in frmMain sets Current_Site to null for an unknown id, so a check
                // cannot go out without a site.
                if (Global.Current_Site == null)
                {
                    ShowError("Please select a Site ID");
                    return;
                }
                // The flag stays set while process_check runs and is cleared in finally, even if
                // process_check throws.
                Global.Transaction_In_Process = true;
                process_check();
            }
            finally
            {
                Global.Transaction_In_Process = false;
                onsubmit--;
                // The clamp keeps the counter from going below zero, so the next submit still sees
                // 1.
                if (onsubmit < 0) { onsubmit = 0; }
            }
        }

        #endregion

        #region Cards without a local pinpad

        /// <summary>A card number the gateway sent back masked (e.g. "XXXXXXXXXXXX1111").</summary>
        private bool card_is_masked(string cardnumber)
        {
            // A null or empty number counts as unmasked, so a blank field never blocks the
            // typed-number path by itself.
            if (string.IsNullOrEmpty(cardnumber)) return false;
            // Any X, x or * anywhere marks it masked: "4111XXXXXXXX1111" gives true,
            // "4111111111111111" gives false.
            return cardnumber.IndexOfAny(new[] { 'X', 'x', '*' }) >= 0;
        }

        /// <summary>Shows the fee and the total it makes; true when the clerk accepts them.</summary>
        private bool Get_User_Confirmation_of_ConvenienceFee(double amount_without_conveniencefee, double conveniencefee, string label, string message)
        {
            // The label also serves as the dialog caption and as the log prefix, so a blank one
            // gets a default.
            if (string.IsNullOrWhiteSpace(label)) label = "Convenience Fee";
            // All figures use invariant two-decimal format: amount 100 and fee 3.5 show "Amount :
            // 100.00", "Convenience Fee : 3.50" and "Total : 103.50".
            string text = (string.IsNullOrWhiteSpace(message) ? "" : message + Environment.NewLine + Environment.NewLine) +
                "Amount : " + amount_without_conveniencefee.ToString("0.00", CultureInfo.InvariantCulture) + Environment.NewLine +
                label + " : " + conveniencefee.ToString("0.00", CultureInfo.InvariantCulture) + Environment.NewLine +
                "Total : " + (amount_without_conveniencefee + conveniencefee).ToString("0.00", CultureInfo.InvariantCulture);
            bool accepted = FlatDialog.Confirmation(text, label, 0, 0, 0);
            // Both answers are logged together with the fee.
            cUtilities.Log(label + " " + conveniencefee.ToString("0.00", CultureInfo.InvariantCulture) + (accepted ? " accepted" : " declined"));
            return accepted;
        }

        /// <summary>Stops the transaction running on the relay's pinpad, if one has started.</summary>
        private void cancel_posvpn_creditcard()
        {
            // There is nothing to cancel until the relay has returned a reply carrying a guid; the
            // checks run left to right, so none dereferences null.
            if (posvpn == null || posvpn.ProcessTransactionAsyncInternalReply == null || string.IsNullOrEmpty(posvpn.ProcessTransactionAsyncInternalReply.guid))
            {
                cUtilities.Log("No POSVPN transaction to cancel");
                return;
            }
            // The cancel names the running transaction by that guid and sends the gateway
            // credentials as the relay login.
            var r = new DeviceCancelTransactionRequest();
            r.guid = posvpn.ProcessTransactionAsyncInternalReply.guid;
            r.vpn_username = cConfiguration.TaldeTo_Gateway_Username;
            r.vpn_password = cConfiguration.TaldeTo_Gateway_Password;
            posvpn.CancelTransaction(r);
            cUtilities.Log("POSVPN transaction " + r.guid + " cancel requested");
        }

        /// <summary>
        /// Sends a typed, swiped or ticket card transaction straight to the gateway (no pinpad)
        /// and handles the reply: the receipt path on approval, the reason on the screen (or in
        /// the answer file) otherwise.
        /// </summary>
        private void process_non_emv_creditcard(cHotelInfo hotel, cHiddenFields hiddenfields)
        {
            try
            {
                // Both stay 0 when HandleConvenienceFee reports no fee, so the fee block further
                // down is skipped.
                double conveniencefee = 0, total_with_conveniencefee = 0;
                // A false return means the fee was declined; nothing is sent, and finally still
                // clears the reader data and the flag.
                if (!HandleConvenienceFee(out double? _conveniencefee, out double? _amount_with_conveniencefee))
                {
                    ShowError("Cancelled: the convenience fee was not accepted");
                    return;
                }
                if (_conveniencefee.HasValue)
                {
                    conveniencefee = _conveniencefee.Value;
                    total_with_conveniencefee = _amount_with_conveniencefee.Value;
                }

                // The gateway client is made on first use and kept on Global for later
                // transactions.
                if (Global.taldeTo == null) Global.taldeTo = new TaldeTo.TaldeTo();

                TaldeTo.Transact.ProcessTransactionRequest request = new TaldeTo.Transact.ProcessTransactionRequest();
                request.username = cConfiguration.TaldeTo_Gateway_Username;
                request.password = cConfiguration.TaldeTo_Gateway_Password;
                request.clientid = Global.Current_Site.clientid;
                request.siteid = Global.Current_Site.siteid;
                request.priceid = Global.Current_Site.priceid;
                request.key = "";
                request.product = Global.SetProductID();
                request.version = Global.Program_Version_Number().Trim();
                request.transtype = Get_TransType(true);
                // lblTotal is tried first, with txtAmount (or "0.00") passed as the fallback
                // value.
                request.amount = cUtilities.safe_str_to_amount(lblTotal.Text, cUtilities.safe_str_to_amount(txtAmount.Text, "0.00"));
                // Loyalty screens take points in place of an amount (test_to_enable_submit counts either).
                if (CurrentPaymentMethod == ePaymentMethod.Loyalty && txtPoint.Visible) request.amount = cUtilities.safe_str_to_amount(txtPoint.Text, request.amount);

                // A ticket names an earlier transaction; the card then comes from the gateway.
                if (!string.IsNullOrWhiteSpace(txtTicket.Text))
                {
                    // The ticket is read as a number with 0 passed as the fallback.
                    request.gateid = cUtilities.safe_str_to_int(txtTicket.Text, 0);
                }
                // Reader data wins over a typed card number; the typed fields are read only when
                // MagStripe is blank.
                if (MagStripe.Trim().Length > 0)
                {
                    // Reader data with these prefixes is sent as EMV tag data, the rest as track data.
                    string upper = MagStripe.ToUpper();
                    // The prefixes are compared on an uppercased copy; EMV tag data is sent in
                    // upper case, track data as it was read.
                    if (upper.StartsWith("DFEE2502") || upper.StartsWith("9F3901") || upper.StartsWith("DFEF61") ||
                        upper.StartsWith("DFEE12") || upper.StartsWith("FFEE1F") || upper.StartsWith("DFEE02") || upper.StartsWith("E1"))
                        request.emvtags = upper;
                    else
                        request.trackdata = MagStripe;
                    // Reader data always marks the card present, and the AES type is added when
                    // magswipe_type mentions AES in any case.
                    request.cardpresent = "yes";
                    if (cConfiguration.magswipe_type.ToUpper().Contains("AES")) request.encryption_type = "AES";
                }
                else if (!string.IsNullOrWhiteSpace(txtCardNumber.Text) && !card_is_masked(txtCardNumber.Text))
                {
                    // A masked number is never sent; request.cardnumber then stays unset.
                    request.cardnumber = txtCardNumber.Text.Trim();
                    // An expiry entry starting with X in either case is sent blank.
                    request.expmonth = cmbExpMonth.Text.ToUpper().StartsWith("X") ? "" : cmbExpMonth.Text;
                    request.expyear = cmbExpYear.Text.ToUpper().StartsWith("X") ? "" : cmbExpYear.Text;
                    request.cvv2 = txtCvv2.Text;
                    request.cardpresent = cmbCardPresent.Text;
                }

                // Gift cards are tagged "GC" and loyalty cards "LC" in industry_specifics.
                if ((CurrentPaymentMethod == ePaymentMethod.GiftCard) || (CurrentPaymentMethod == ePaymentMethod.Loyalty))
                    request.industry_specifics.Add("cardtype", CurrentPaymentMethod == ePaymentMethod.GiftCard ? "GC" : "LC");

                request.firstname = txtFirstName.Text;
                request.lastname = txtLastName.Text;
                request.company = txtCompany.Text;
                request.address = txtStreet.Text;
                request.city = txtCity.Text;
                // "N/A" or "Not Applicable" sends a blank state, otherwise its first two
                // characters; the country is always cut to two.
                request.state = (cmbState.Text.ToUpper().Contains("N/A") || cmbState.Text.ToUpper().Contains("NOT APPLICABLE") ? "" : cUtilities.SafeSubString(cmbState.Text, 0, 2));
                request.country = cUtilities.SafeSubString(cmbCountry.Text, 0, 2);
                request.zip = txtZipcode.Text;
                request.phone = txtPhone.Text;
                request.email = txtEmail.Text;
                request.clienttransref = txtInvoice.Text;
                request.comment = txtComment.Text;
                // Index 0 of the duplicates chooser means "Yes"; any other index sends "No".
                request.allow_duplicates = (cmbAllowDups.SelectedIndex == 0 ? "Yes" : "No");
                request.allow_partial = (cConfiguration.allowPartial == true ? "Yes" : "No");
                if (cConfiguration.UseCardholderName == true) request.industry_specifics.Add("use_cardholder_name", "yes");
                // When the gateway username equals the current client id the clerk is sent as
                // "ADMIN".
                if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id) request.clerkname = "ADMIN";
                request.deviceid = cConfiguration.device_id;

                if (is_restaurant())
                {
                    // The tip is normalised with "" as fallback and written back, so the screen
                    // shows exactly what was sent.
                    request.gratuity = cUtilities.safe_str_to_amount(txtTip.Text, "");
                    txtTip.Text = request.gratuity;
                }

                // A manual surcharge (capped at 3% on submit) is added into the amount sent.
                if (Global.Current_Site.surcharge_active && cmbAutoSurcharge.SelectedIndex != 0)
                {
                    // With amount "50.00" and surcharge "1.50" the request carries surcharge
                    // "1.50" and amount "51.50"; a zero surcharge leaves both unchanged.
                    double surcharge = cUtilities.safe_str_to_double(txtSurchargeAmount.Text, 0, 2);
                    if (surcharge != 0)
                    {
                        request.surcharge = surcharge.ToString("0.00", CultureInfo.InvariantCulture);
                        request.amount = (cUtilities.safe_str_to_double(request.amount, 0, 2) + surcharge).ToString("0.00", CultureInfo.InvariantCulture);
                    }
                }

                // When a fee applies, the amount is replaced by the fee total from
                // HandleConvenienceFee, not added onto the amount built above.
                if (conveniencefee > 0 || total_with_conveniencefee > 0)
                {
                    request.conveniencefee = conveniencefee.ToString("0.00", CultureInfo.InvariantCulture);
                    request.amount = total_with_conveniencefee.ToString("0.00", CultureInfo.InvariantCulture);
                }

                // Hotel fields are added only when hotel data is given and the site is a hotel.
                if (hotel != null && is_hotel()) AddHotelInfo2IndustrySpecifics(hotel, request.industry_specifics);

                // For file processing, each non-empty hidden field replaces the screen value;
                // empty ones keep what is already set.
                if (hiddenfields != null && Global.Current_Trx_Is_FileProcessing)
                {
                    request.country = string.IsNullOrEmpty(hiddenfields.country) ? request.country : hiddenfields.country;
                    request.allow_partial = string.IsNullOrEmpty(hiddenfields.allow_partial) ? request.allow_partial : hiddenfields.allow_partial;
                    if (!string.IsNullOrWhiteSpace(hiddenfields.blind_credit)) request.industry_specifics.Add("blind_credit", hiddenfields.blind_credit);
                    request.corporatecard = string.IsNullOrEmpty(hiddenfields.businesscard) ? request.corporatecard : hiddenfields.businesscard;
                    request.salestax = string.IsNullOrEmpty(hiddenfields.salestax) ? request.salestax : hiddenfields.salestax;
                    request.salestaxtype = string.IsNullOrEmpty(hiddenfields.salestaxtype) ? request.salestaxtype : hiddenfields.salestaxtype;
                    request.po = string.IsNullOrEmpty(hiddenfields.po) ? request.po : hiddenfields.po;
                }

                // This runs after the hidden fields, so the screen's level 2 values replace any
                // tax or PO they set.
                if (include_level_2_data())
                {
                    request.salestaxtype = cmbTaxType.SelectedIndex.ToString();
                    request.salestax = txtTaxAmount.Text;
                    // Any positive tax amount forces tax type "1", whatever index the chooser
                    // holds.
                    if (cUtilities.safe_str_to_double(request.salestax ?? "", 0d) > 0) request.salestaxtype = "1";
                    request.po = txtPurchaseOrder.Text;
                }

                // Debug flag, URLs and proxy are reloaded from configuration before every send, so
                // changed settings apply to the next transaction.
                Global.taldeTo.Transact.debug = cConfiguration.TaldeTo_Debug;
                Global.taldeTo.Transact.transURL = cConfiguration.TaldeTo_Trans_URL;
                Global.taldeTo.Transact.statsURL = cConfiguration.TaldeTo_Stats_URL;
                Global.taldeTo.Transact.Proxy = Global.GetProxy();
                cUtilities.Log("Sending " + request.transtype + " for " + request.amount + " to the gateway");
                // The call blocks until the gateway answers; a thrown error goes to the catch
                // below with nothing more sent.
                TaldeTo.Transact.ProcessTransactionReply response = Global.taldeTo.Transact.ProcessTransaction(request, 90);
                cUtilities.Log("Gateway replied " + response.response + " " + response.approved + " " + response.description);

                // The comparison ignores case; any other response is handled as a failure below.
                if (response.response.ToUpper() == "SUCCESS")
                {
                    // The gate id and e-mail are remembered only for successful transactions.
                    Global.MostRecentGateId = response.gateid;
                    Global.LastEmailAddress = txtEmail.Text;

                    // An approval with a business card asks for the level 2 fields and posts them as an UPDATE.
                    if (response.approved == "B" && !Global.Current_Site.level3indicator &&
                        ((cUtilities.safe_str_to_double(request.salestax, 0, 2) == 0 && cUtilities.safe_str_to_int(request.salestaxtype, 1) != 2) || string.IsNullOrEmpty(request.po)))
                    {
                        // Unparsable tax figures are passed as type 1 and tax 0, so the prompt
                        // opens on those defaults.
                        cBizCardInfo bizinfo = BizCard.GetExtraFields(cUtilities.safe_str_to_int(request.salestaxtype, 1), cUtilities.safe_str_to_double(request.salestax, 0, 2), request.po);
                        // If the clerk does not continue, no UPDATE is sent and the receipt still
                        // prints.
                        if (bizinfo.Continue)
                        {
                            // The UPDATE reuses the sale's login, site, fees and device, and
                            // targets the gate id from the reply.
                            TaldeTo.Transact.ProcessTransactionRequest update = new TaldeTo.Transact.ProcessTransactionRequest();
                            update.username = request.username;
                            update.password = request.password;
                            update.siteid = request.siteid;
                            update.priceid = request.priceid;
                            update.clientid = request.clientid;
                            update.gateid = cUtilities.safe_str_to_int(response.gateid, 0);
                            update.transtype = "UPDATE";
                            // The approved amount is used when the reply has one, else the amount
                            // that was sent.
                            update.amount = response.approvedamt != "" ? response.approvedamt : request.amount;
                            update.salestaxtype = bizinfo.SalesTaxType.ToString();
                            update.salestax = bizinfo.SalesTax.ToString("0.00", CultureInfo.InvariantCulture);
                            update.po = bizinfo.PurchaseOrderNo;
                            update.surcharge = request.surcharge;
                            update.conveniencefee = request.conveniencefee;
                            update.product = request.product;
                            update.version = request.version;
                            update.clerkname = request.clerkname;
                            update.deviceid = request.deviceid;
                            // The UPDATE reply is not examined, so the receipt step below runs
                            // whatever it says.
                            Global.taldeTo.Transact.ProcessTransaction(update, 90);
                        }
                    }

                    // Only successful transactions reach the receipt path.
                    Handle_Receipt_Printing(request, response, null, null);
                }
                else if (Global.Current_Trx_Is_FileProcessing)
                {
                    // The file flag and its label are cleared before the answer is written, so the
                    // next transaction is not taken as a file request.
                    Global.Current_Trx_Is_FileProcessing = false;
                    Global.MainForm.lblFileProcessing.Visible = false;
                    cXMLAnswer answer = new cXMLAnswer();
                    // The answer file is built from both the request and the gateway reply.
                    answer.FromProcessTransaction(request, response);
                    Global.GenerateFileProcessingReply(answer);
                    ClearScreen();
                    // autominimize comes from the logon XML and counts as false when it cannot be
                    // read.
                    if (cUtilities.safe_str_to_bool(Global.xmllogon.autominimize, false))
                        Global.MainForm.formsize_manager.Minimize(true);
                    // With the setting on, the program shuts itself down after the configured
                    // number of seconds.
                    if (cConfiguration.TerminateTaldeToAfterEachRequest)
                        Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                }
                else
                {
                    // The figures stay on the screen so the clerk can retry.
                    oldAmount = txtAmount.Text;
                    // The amount and total are saved, leaving the screen's figures in place for a
                    // retry.
                    oldTotal = lblTotal.Text;
                    string description = response.description ?? "";
                    // The error line cuts the description to 36 characters; the popup, when
                    // enabled, shows it whole.
                    ShowError(response.response + ": " + (description.Length > 36 ? description.Substring(0, 36) : description));
                    if (cConfiguration.displayPopupOnDecline == true)
                        FlatDialog.Announcement(description, response.response, 0, 0, 0);
                    txtCardNumber.Focus();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown; no answer file is written on this path.
                cUtilities.Log("process_non_emv_creditcard : " + ex.Message);
                ShowError("Unable to contact the gateway: " + ex.Message);
            }
            finally
            {
                // Reader data is cleared whatever the outcome, so the next transaction never
                // reuses an earlier swipe.
                MagStripe = "";
                Global.Transaction_In_Process = false;
            }
        }

        #endregion
    }
}
