/*
 * Builds a card transaction from the point-of-sale form and sends it to a payment device, either
 * through the local EMV device (Global.hardware) or through the POSVPN client (posvpn).
 * process_keyed_transaction picks the path. Each path fills the form's shared TransactionReq field
 * from text boxes and combos, and builds a local DeviceKeyedTransactionConfig from cConfiguration
 * flags encoded as "1"/"0" strings. File-processing overrides and level 2 tax data are then
 * layered on top in a fixed order. Both paths open the shared pinpad port before processing and
 * close it in a finally block. Results come back through the GetResults or GetPOSVPNResults
 * callbacks, and status text goes to frmStatus or the embedded label depending on
 * cConfiguration.update_status_mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NorlaZa;
using System.Drawing;
using ObviRio;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;

namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {

        /// <summary>
        /// Sends the transaction through the directly connected EMV device. If the device
        /// connection fails, the error is shown in lblError instead of a dialog. If starting the
        /// transaction throws, an announcement is shown and the method returns before the status
        /// dialog.
        /// </summary>
        private void process_emv_keyed_transaction(cHotelInfo hotel, cHiddenFields hiddenfields)
        {

            cUtilities.Log("******************************************", false, false);
            cUtilities.Log("Entering process_emv_keyed_transaction() *", false, false);
            cUtilities.Log("******************************************", false, false);

            cUtilities.Log("Connecting to EMV Device", false, false);
            // Every request field below reads Global.Current_Site, so a null site ends the method
            // silently. The user gets no message, and the device is not connected.
            if(Global.Current_Site == null) { return ; }

            #region EMV Keyed
            // A false result skips all request building and goes to the error branch at the end of
            // the method.
            if (Global.connect_to_emv_device(false, false, false))
            {
                cUtilities.Log("Setting Hardware Config for " + CurrentPaymentMethod.ToString(), false, false);

                // Each call replaces the form's TransactionReq field with a new object. The
                // EMV-disabling check later in this method reads that same field.
                TransactionReq = new DeviceTransactionRequest();
                TransactionReq.username = cConfiguration.TaldeTo_Gateway_Username;
                TransactionReq.password = cConfiguration.TaldeTo_Gateway_Password;
                TransactionReq.clientid = Global.Current_Site.clientid;
                TransactionReq.siteid = Global.Current_Site.siteid;
                TransactionReq.priceid = Global.Current_Site.priceid;
                TransactionReq.key = "";
                TransactionReq.product = Global.SetProductID();
                // The request version is the trimmed program version with "E" appended; for
                // example " 5.2.1 " becomes "5.2.1E".
                TransactionReq.version = Global.Program_Version_Number().Trim() + "E";
                TransactionReq.transtype = this.Get_TransType(true);

                // The amount is sent as the total label's displayed text, without parsing it.
                TransactionReq.amount = lblTotal.Text;
                TransactionReq.firstname = txtFirstName.Text;
                TransactionReq.lastname = txtLastName.Text;
                TransactionReq.company = txtCompany.Text;
                TransactionReq.address = txtStreet.Text;
                TransactionReq.city = txtCity.Text;
                // A state entry containing "N/A" or "NOT APPLICABLE" in any letter case sends an
                // empty state. Any other entry sends its first two characters through
                // SafeSubString, so "TX - Texas" becomes "TX".
                TransactionReq.state = (cmbState.Text.ToUpper().Contains("N/A") || cmbState.Text.ToUpper().Contains("NOT APPLICABLE") ? "" : cUtilities.SafeSubString(cmbState.Text, 0, 2));
                TransactionReq.country = cUtilities.SafeSubString(cmbCountry.Text, 0, 2);
                TransactionReq.zip = txtZipcode.Text;
                TransactionReq.phone = txtPhone.Text;
                TransactionReq.email = txtEmail.Text;
                TransactionReq.clienttransref = txtInvoice.Text;
                // Only index 0 of cmbAllowDups sends "Yes". Every other index, including -1 when
                // nothing is selected, sends "No".
                TransactionReq.allow_duplicates = (cmbAllowDups.SelectedIndex == 0 ? "Yes" : "No");
                TransactionReq.allow_partial = (cConfiguration.allowPartial.Equals(true) ? "Yes" : "No");
                TransactionReq.comment = txtComment.Text;

                if (cConfiguration.UseCardholderName.Equals(true))
                {
                    // This key, "cardtype", the hotel data and any file-processing "blind_credit"
                    // all go into the same industry_specifics collection on this request.
                    TransactionReq.industry_specifics.Add("use_cardholder_name", "yes");
                }
                if (CurrentPaymentMethod == ePaymentMethod.GiftCard || CurrentPaymentMethod == ePaymentMethod.Loyalty)
                {
                    // Gift cards send "GC" and loyalty cards send "LC". For other payment methods
                    // at a restaurant, cfg_tip is set on the shared Global.TransactionCfg, not on
                    // the local TransactionConfig built below, whose cfg_tip comes from
                    // cConfiguration.tip_prompt.
                    TransactionReq.industry_specifics.Add("cardtype", (CurrentPaymentMethod == ePaymentMethod.GiftCard ? "GC" : "LC"));
                }
                else
                {
                    if (is_restaurant()) { Global.TransactionCfg.cfg_tip = "1"; }
                }
                
                // When the gateway username equals the current client id, the clerk name is forced
                // to "ADMIN". Otherwise clerkname keeps whatever the new request object starts
                // with.
                if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
                {
                    TransactionReq.clerkname = "ADMIN";
                }

                if (this.is_hotel())
                {
                    cUtilities.Log("Adding Hotel Information", false, false);
                    // Hotel fields are added after the card-type keys, into the request's own
                    // industry_specifics collection.
                    AddHotelInfo2IndustrySpecifics(hotel, TransactionReq.industry_specifics);
                }

                TransactionReq.deviceid = cConfiguration.device_id;

                //Transaction Config//

                DeviceKeyedTransactionConfig TransactionConfig = new DeviceKeyedTransactionConfig();

                // Each boolean option becomes the string "1" or "0", the form the device config
                // carries throughout.
                TransactionConfig.cfg_credit = (cConfiguration.accept_credit ? "1" : "0");
                TransactionConfig.cfg_gift = (cConfiguration.allow_giftcards ? "1" : "0");
                TransactionConfig.cfg_tip = (cConfiguration.tip_prompt ? "1" : "0");
                TransactionConfig.cfg_surcharge = "0";
                // The surcharge prompt is on when the site has surcharging active and either
                // auto-surcharge (index 0) is selected or a nonzero manual amount is entered. A
                // nonzero manual amount is also sent as TransactionReq.surcharge.
                if (Global.Current_Site.surcharge_active)
                {
                    if (cmbAutoSurcharge.SelectedIndex == 0)
                    {
                        TransactionConfig.cfg_surcharge = "1";
                    }
                    else
                    {
                        // For example, a manual entry of "3.5" parses to 3.5 and is sent as
                        // "3.50". The invariant culture keeps the decimal point a period whatever
                        // the machine locale.
                        double tmpSurchargeAmount = cUtilities.safe_str_to_double(txtSurchargeAmount.Text, 0, 2);
                        if(tmpSurchargeAmount != 0)
                        {
                            TransactionConfig.cfg_surcharge = "1";
                            TransactionReq.surcharge = tmpSurchargeAmount.ToString("0.00", CultureInfo.InvariantCulture);
                        }
                    }
                }
                // Unlike the other flags, the convenience fee comes from the current site, not
                // from cConfiguration.
                TransactionConfig.cfg_convenienceFee = (Global.Current_Site.conveniencefee_enabled ? "1" : "0");
                TransactionConfig.cfg_totals = (cConfiguration.confirm_totals ? "1" : "0");
                // cfg_receipt takes the configuration value's own ToString form, not the "1"/"0"
                // encoding used by its neighbours.
                TransactionConfig.cfg_receipt = cConfiguration.receipt.ToString();
                TransactionConfig.cfg_signature = (cConfiguration.collect_signature ? "1" : "0");
                TransactionConfig.cfg_cvv2prompt = (cConfiguration.cvv2_prompt ? "1" : "0");
                TransactionConfig.cfg_zipprompt = (cConfiguration.zip_prompt ? "1" : "0");
                TransactionConfig.cfg_addressprompt = (cConfiguration.address_prompt ? "1" : "0");
                TransactionConfig.cfg_requireEncryption = (cConfiguration.require_encryption ? "1" : "0");
                // The receipt threshold is always two decimals with a period separator; a limit of
                // 25 is sent as "25.00".
                TransactionConfig.cfg_swipeReceiptThreshold = cConfiguration.receiptLimit.ToString("0.00", CultureInfo.InvariantCulture);

                // cfg_EBT is copied as stored, while food stamps and WIC are converted from
                // booleans.
                TransactionConfig.cfg_EBT = cConfiguration.cfg_ebt;
                TransactionConfig.cfg_FoodStamps = (cConfiguration.cfg_foodstamps ? "1" : "0");
                TransactionConfig.cfg_WIC = (cConfiguration.cfg_wic ? "1" : "0");

                #region Apply_File_Processing_Overrides_To_TransactionConfig
                // Overrides apply only when file-processing hidden fields exist and the current
                // transaction is flagged as file processing. Each field takes the file value when
                // it is non-null and non-empty, and otherwise keeps its current value. Signature
                // and encryption fall back to Global.TransactionCfg, not to the values just
                // computed from cConfiguration.
                if (FileProcessingHiddenFields != null)
                {
                    if (Global.Current_Trx_Is_FileProcessing)
                    {
                        cUtilities.Log("FileProcessingHiddenFields is not null.  Overwriting TransactionReq and TransactionCfg values as needed.", false, false);
                        TransactionReq.country =
                            ((FileProcessingHiddenFields.country ?? "") == "" ? TransactionReq.country : FileProcessingHiddenFields.country);
                        TransactionReq.allow_partial =
                            ((FileProcessingHiddenFields.allow_partial ?? "") == "" ? TransactionReq.allow_partial : FileProcessingHiddenFields.allow_partial);
                        TransactionConfig.cfg_signature =
                            ((FileProcessingHiddenFields.signature ?? "") == "" ? Global.TransactionCfg.cfg_signature : FileProcessingHiddenFields.signature);
                        TransactionConfig.cfg_requireEncryption =
                            ((FileProcessingHiddenFields.requireEncryption ?? "") == "" ? Global.TransactionCfg.cfg_requireEncryption : FileProcessingHiddenFields.requireEncryption);
                        // blind_credit is added only when the file supplies non-whitespace text.
                        // Otherwise the key is not present at all.
                        if (!string.IsNullOrWhiteSpace(FileProcessingHiddenFields.blind_credit))
                        {
                            TransactionReq.industry_specifics.Add("blind_credit", FileProcessingHiddenFields.blind_credit);
                        }

                        TransactionReq.corporatecard =
                            ((FileProcessingHiddenFields.businesscard ?? "") == "" ? TransactionReq.corporatecard : FileProcessingHiddenFields.businesscard);
                        TransactionReq.salestax =
                            ((FileProcessingHiddenFields.salestax ?? "") == "" ? TransactionReq.salestax : FileProcessingHiddenFields.salestax);
                        TransactionReq.salestaxtype =
                            ((FileProcessingHiddenFields.salestaxtype ?? "") == "" ? TransactionReq.salestaxtype : FileProcessingHiddenFields.salestaxtype);
                        TransactionReq.po = ((FileProcessingHiddenFields.po ?? "") == "" ? TransactionReq.po : FileProcessingHiddenFields.po);

                        // In file processing, this replaces the surcharge set earlier. With
                        // surcharging active and a manual mode selected, the raw text box value is
                        // sent unformatted ("3.5" stays "3.5"). Otherwise an empty string is sent,
                        // clearing any formatted amount. The non-short-circuit & evaluates both
                        // conditions.
                        TransactionReq.surcharge =
                                    (Global.Current_Site.surcharge_active &
                                    cmbAutoSurcharge.SelectedIndex != 0 ?
                                    txtSurchargeAmount.Text : "");
                    }
                }
                #endregion
                // This runs after the file overrides, so when level 2 data is included, the form's
                // tax and PO values replace any the file supplied. The tax type starts as the
                // combo's index and becomes "1" whenever the amount parses above zero. For
                // example, index 0 with "1.25" sends "1", and index 2 with "0" sends "2".
                if (this.include_level_2_data())
                {
                    TransactionReq.salestaxtype = cmbTaxType.SelectedIndex.ToString();
                    TransactionReq.salestax = txtTaxAmount.Text;
                    if(cUtilities.safe_str_to_double(TransactionReq.salestax??"",0, 2) > 0)
                    {
                        TransactionReq.salestaxtype = "1";
                    }
                    TransactionReq.po = txtPurchaseOrder.Text;
                }

                // This path never assigns ConnectReq, so it is logged only when an earlier POSVPN
                // transaction left one on the form.
                if (ConnectReq != null)
                {
                    Log_ConnectReq(ConnectReq);
                }
                Log_KeyedTransactionCfg(TransactionConfig);
                Log_TransactionReq(TransactionReq);

                #region Setup Hardware Class
                // A failure while setting these fields is only logged. The transaction continues
                // with whatever values Global.hardware already held.
                try
                {
                    Global.hardware.statsURL = cConfiguration.TaldeTo_Stats_URL;
                    Global.hardware.transURL = cConfiguration.TaldeTo_Trans_URL;
                    Global.hardware.debug = cConfiguration.TaldeTo_Debug;
                    Global.hardware.Proxy = Global.GetProxy();
                    Global.hardware.UsePreconfigProxy = false;
                }
                catch (Exception ex)
                {
                    cUtilities.Log("Exception while setting global hardware class paths : " + ex.Message, false, false);
                }
                #endregion
                Global.PinpadDLLsActive = true;

                cUtilities.Log("Not POSVPN Processing Branch", false, false);
                // The status form is tied to the local hardware object. It is not in POSVPN mode,
                // and its check button is hidden.
                frmStatus = new frmProcessingStatus(Global, Global.hardware, false, "", 0, 0, 0);
                frmStatus.isPOSVPN = false;
                frmStatus.POSVPN = null;
                frmStatus.btnCheck.Visible = false;
                frmStatus.TopMost = true;
                #region Process Transaction
                cUtilities.Log("Calling ProcessKeyedTransactionAsync", false, false);
                try
                {
                    // For a CREDIT transtype in any letter case, with EMV enabled in the shared
                    // config and emv_on_refund off, EMV and quick chip are switched off in
                    // Global.TransactionCfg. This method does not restore them afterwards.
                    if (this.TransactionReq != null && Global.TransactionCfg != null &&
                        TransactionReq.transtype.ToUpper() == "CREDIT" && 
                        cUtilities.safe_str_to_bool(Global.TransactionCfg.cfg_emvEnabled, false) &&
                        !cConfiguration.emv_on_refund
                        )
                    {
                        Global.TransactionCfg.cfg_emvEnabled = "0";
                        Global.TransactionCfg.cfg_quickchip = "0";
                    }

                    //Open Port in shared Pinpad mode
                    try
                    {
                        // The shared pinpad port is opened just before processing. The finally
                        // block closes it even when ProcessKeyedTransaction throws, and the outer
                        // catch then announces the error and returns.
                        Global.connect_to_emv_device_for_SharedPinpadMode();
                        Global.PinpadDLLsActive = true;

                        // The status callback depends on the mode. 'D', or 'A' outside file
                        // processing, reports to the status dialog. 'L', or 'A' during file
                        // processing, reports to the embedded label. Any other mode character
                        // passes no status callback. Results always go to GetResults.
                        if ((cConfiguration.update_status_mode == 'A' && !Global.Current_Trx_Is_FileProcessing) ||
                            cConfiguration.update_status_mode == 'D')
                        {
                            cUtilities.Log("Calling ProcessKeyedTransactionAsync (4)", false, false);
                            Global.hardware.ProcessKeyedTransaction(TransactionConfig, TransactionReq, this.GetResults, frmStatus.UpdateStatusLabel);
                        }
                        else if ((cConfiguration.update_status_mode == 'A' && Global.Current_Trx_Is_FileProcessing) ||
                            cConfiguration.update_status_mode == 'L')
                        {
                            cUtilities.Log("Calling ProcessKeyedTransactionAsync (5)", false, false);
                            Global.hardware.ProcessKeyedTransaction(TransactionConfig, TransactionReq, this.GetResults, UpdateEmbeddedStatusLabel);
                        }
                        else
                        {
                            cUtilities.Log("Calling ProcessKeyedTransactionAsync (6)", false, false);
                            Global.hardware.ProcessKeyedTransaction(TransactionConfig, TransactionReq, this.GetResults, null);
                        }
                    }
                    finally
                    {
                        // The port is released as soon as ProcessKeyedTransaction returns, which
                        // is before the status dialog below is shown.
                        Global.disconnect_emv_device_for_SharedPinpadMode();
                    }
                }
                catch (Exception ex)
                {
                    cUtilities.Log("Exception while calling ProcessKeyedTransactionAsync : " + ex.Message, false, false);
                    FlatDialog.Announcement("The transaction could not be started : " + ex.Message, "Transaction Cancelled");
                    return;
                }
                frmStatus.TopMost = true;

                // The dialog is shown modally only in the modes that sent status updates to
                // frmStatus. Any error while showing it is logged and not shown to the user.
                if ((cConfiguration.update_status_mode == 'A' && !Global.Current_Trx_Is_FileProcessing) ||
                    cConfiguration.update_status_mode == 'D')
                {
                    try
                    {
                        cUtilities.Log("Showing Status Dialog Box", false, false);
                        frmStatus.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        cUtilities.Log("Exception while showing status dialog : " + ex.Message, false, false);
                    }
                }
                #endregion
            }
            else
            {
                // The device could not be connected. The error is shown in maroon, the fields
                // panel is scrolled to the top, and the card number box gets focus. The return
                // skips the exit log lines.
                lblError.ForeColor = System.Drawing.Color.Maroon;
                lblError.Text = "Could not connect to emv device.";
                pnlFields.VerticalScroll.Value = 0;
                cUtilities.Log("Error Label set to " + lblError.Text, false, false);
                txtCardNumber.Focus();
                return;
            }
            #endregion
            cUtilities.Log("*****************************************", false, false);
            cUtilities.Log("Exiting process_emv_keyed_transaction() *", false, false);
            cUtilities.Log("*****************************************", false, false);
        }
        /// <summary>
        /// Sends the transaction through the POSVPN client. It finds the configured VPN id's pinpad
        /// definition on the server, builds ConnectReq, the request and the config, and runs them
        /// asynchronously. Each lookup failure shows a "Transaction Cancelled" announcement and
        /// returns.
        /// </summary>
        private void process_posvpn_keyed_transaction(cHotelInfo hotel, cHiddenFields hiddenfields)
        {

            cUtilities.Log("*********************************************", false, false);
            cUtilities.Log("Entering process_posvpn_keyed_transaction() *", false, false);
            cUtilities.Log("*********************************************", false, false);

            // A missing site ends the method before any hardware or POSVPN configuration is
            // touched.
            if (Global.Current_Site == null) { return; }

            cUtilities.Log("Setting Hardware Config for " + CurrentPaymentMethod.ToString(), false, false);
            cPOSVPNCredentials posvpn_creds = null;
            // The hardware config is set for the payment method before any POSVPN checks, so it
            // happens even when a later check cancels the transaction.
            Global.set_hardware_config(CurrentPaymentMethod);
            cUtilities.Log("Setting POSVPN Hardware Config for " + CurrentPaymentMethod.ToString(), false, false);
            #region POSVPN Keyed
            if (!String.IsNullOrEmpty(cConfiguration.posvpn_vpnid))
            {
                // Credentials are required to query the VPN ids, so null credentials cancel the
                // transaction.
                posvpn_creds = Global.GetPOSVPNCredentials();
                if (posvpn_creds == null)
                {
                    FlatDialog.Announcement("Internal Error : The POSVPN Creds Class has not been initialized", "Transaction Cancelled");
                    return;
                }
                // The POSVPN client is created once and kept on the form for later calls. Its
                // illegal-character setting and log handler are set only when it is created, so
                // UpdateInvisibleStatus is subscribed once.
                if (posvpn == null)
                {
                    posvpn = new LanbeNix.ElleLio();
                    if (posvpn != null)
                    {
                        posvpn.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                        posvpn.LogRoutine += UpdateInvisibleStatus;
                    }
                }
                if (posvpn == null)
                {
                    FlatDialog.Announcement("Internal Error : The POSVPN Class has not been initialized", "Transaction Cancelled");
                    return;
                }

                LanbeNix.POSVPNGetClientVPNIDsRequest clientVPNIDs_req = new LanbeNix.POSVPNGetClientVPNIDsRequest(posvpn_creds.Username, posvpn_creds.Password);
                // Test mode is on when the transaction URL contains either test gateway host,
                // compared in lower case. The same three settings are applied again before
                // processing.
                posvpn.Test = cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.gateway.example") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.gateway.example");
                posvpn.VPNURLOverride = cConfiguration.posvpn_url;
                posvpn.Debug = cConfiguration.TaldeTo_Debug;
                LanbeNix.GetClientVPNIDsAndPinPadsReply GetVPNIDs_res = posvpn.GetClientVPNIDsAndPinPads(clientVPNIDs_req);
                // A non-SUCCESS reply only shows its description. Execution still goes on to the
                // count check below.
                if (GetVPNIDs_res.response.ToUpper() != "SUCCESS")
                {
                    FlatDialog.Announcement(GetVPNIDs_res.description, GetVPNIDs_res.response);
                }
                // An empty reply means the credentials have no VPN ids, and the transaction is
                // cancelled with that message.
                if (GetVPNIDs_res.vpnids_pinpads.Count > 0)
                {
                    LanbeNix.VPNPinpad vpn_pinpad = null;
                    if (GetVPNIDs_res.vpnids_pinpads != null)
                    {
                        // Each value list holds the pinpads of one VPN id, and its first entry's
                        // vpn_id identifies the list. That id is compared trimmed and
                        // case-insensitively with the configured one, so a configured "abc "
                        // matches "ABC". Within the matching list, the pinpad whose id equals
                        // posvpn_pinpaddefinition is taken, and the first match ends both loops.
                        foreach (List<LanbeNix.VPNPinpad> plist in GetVPNIDs_res.vpnids_pinpads.Values)
                        {
                            if (plist.Count > 0)
                            {
                                if (plist[0].vpn_id.Trim().ToUpper() == cConfiguration.posvpn_vpnid.Trim().ToUpper())
                                {
                                    foreach (LanbeNix.VPNPinpad pp in plist)
                                    {
                                        if (pp.id == cConfiguration.posvpn_pinpaddefinition)
                                        {
                                            vpn_pinpad = pp;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (vpn_pinpad != null) { break; }
                        }
                        if (vpn_pinpad != null)
                        {
                            // The POSVPN config is applied only after a pinpad matches.
                            Global.set_posvpn_config(posvpn_creds, vpn_pinpad,CurrentPaymentMethod);

                            ConnectReq = new DeviceConnectRequest();
                            ConnectReq.vpn_id = vpn_pinpad.vpn_id;
                            ConnectReq.vpn_username = posvpn_creds.Username;
                            ConnectReq.vpn_password = posvpn_creds.Password;
                            ConnectReq.DLLclass = vpn_pinpad.DLLclass;
                            // An ssl value that is missing or unparsable counts as false. An
                            // unparsable port becomes 0, which triggers the default below.
                            ConnectReq.ssl = cUtilities.safe_str_to_bool(vpn_pinpad.ssl, false);
                            ConnectReq.port = cUtilities.safe_str_to_int(vpn_pinpad.port, 0);
                            // With no usable port, a DLL class starting with "verifone" in any
                            // letter case uses 9001, and any other class uses 12000. For example,
                            // class "VerifoneMX" with port "" connects on 9001.
                            if (ConnectReq.port == 0)
                            {
                                if (ConnectReq.DLLclass.ToLower().StartsWith("verifone"))
                                {
                                    ConnectReq.port = 9001;
                                }
                                else
                                {
                                    ConnectReq.port = 12000;
                                }
                            }

                            Log_ConnectReq(ConnectReq);

                            // The request is filled exactly as in the device path, with the same
                            // state, country, duplicate and card-type rules.
                            TransactionReq = new DeviceTransactionRequest();
                            TransactionReq.username = cConfiguration.TaldeTo_Gateway_Username;
                            TransactionReq.password = cConfiguration.TaldeTo_Gateway_Password;
                            TransactionReq.clientid = Global.Current_Site.clientid;
                            TransactionReq.siteid = Global.Current_Site.siteid;
                            TransactionReq.priceid = Global.Current_Site.priceid;
                            TransactionReq.key = "";
                            TransactionReq.product = Global.SetProductID();
                            TransactionReq.version = Global.Program_Version_Number().Trim() + "E";
                            TransactionReq.transtype = this.Get_TransType(true);

                            TransactionReq.amount = lblTotal.Text;
                            TransactionReq.firstname = txtFirstName.Text;
                            TransactionReq.lastname = txtLastName.Text;
                            TransactionReq.company = txtCompany.Text;
                            TransactionReq.address = txtStreet.Text;
                            TransactionReq.city = txtCity.Text;
                            TransactionReq.state = (cmbState.Text.ToUpper().Contains("N/A") || cmbState.Text.ToUpper().Contains("NOT APPLICABLE") ? "" : cUtilities.SafeSubString(cmbState.Text, 0, 2));
                            TransactionReq.country = cUtilities.SafeSubString(cmbCountry.Text, 0, 2);
                            TransactionReq.zip = txtZipcode.Text;
                            TransactionReq.phone = txtPhone.Text;
                            TransactionReq.email = txtEmail.Text;
                            TransactionReq.clienttransref = txtInvoice.Text;
                            TransactionReq.allow_duplicates = (cmbAllowDups.SelectedIndex == 0 ? "Yes" : "No");
                            TransactionReq.allow_partial = (cConfiguration.allowPartial.Equals(true) ? "Yes" : "No");
                            TransactionReq.comment = txtComment.Text;

                            if (cConfiguration.UseCardholderName.Equals(true))
                            {
                                TransactionReq.industry_specifics.Add("use_cardholder_name", "yes");
                            }
                            if (CurrentPaymentMethod == ePaymentMethod.GiftCard || CurrentPaymentMethod == ePaymentMethod.Loyalty)
                            {
                                TransactionReq.industry_specifics.Add("cardtype", (CurrentPaymentMethod == ePaymentMethod.GiftCard ? "GC" : "LC"));
                            }
                            else
                            {
                                // As in the device path, the restaurant tip flag goes to the
                                // shared Global.TransactionCfg, not to the local config.
                                if (is_restaurant()) { Global.TransactionCfg.cfg_tip = "1"; }
                            }

                            if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
                            {
                                TransactionReq.clerkname = "ADMIN";
                            }

                            if (this.is_hotel())
                            {
                                cUtilities.Log("Adding Hotel Information", false, false);
                                this.AddHotelInfo2IndustrySpecifics(hotel, TransactionReq.industry_specifics);
                            }

                            TransactionReq.deviceid = cConfiguration.device_id;
                            //Transaction Config//

                            DeviceKeyedTransactionConfig TransactionConfig = new DeviceKeyedTransactionConfig();

                            TransactionConfig.cfg_credit = (cConfiguration.accept_credit ? "1" : "0");
                            TransactionConfig.cfg_gift = (cConfiguration.allow_giftcards ? "1" : "0");
                            TransactionConfig.cfg_tip = (cConfiguration.tip_prompt ? "1" : "0");

                            TransactionConfig.cfg_convenienceFee = (Global.Current_Site.conveniencefee_enabled ? "1" : "0");
                            TransactionConfig.cfg_totals = (cConfiguration.confirm_totals ? "1" : "0");
                            TransactionConfig.cfg_receipt = cConfiguration.receipt.ToString();
                            TransactionConfig.cfg_signature = (cConfiguration.collect_signature ? "1" : "0");
                            TransactionConfig.cfg_cvv2prompt = (cConfiguration.cvv2_prompt ? "1" : "0");
                            TransactionConfig.cfg_zipprompt = (cConfiguration.zip_prompt ? "1" : "0");
                            TransactionConfig.cfg_addressprompt = (cConfiguration.address_prompt ? "1" : "0");
                            TransactionConfig.cfg_requireEncryption = (cConfiguration.require_encryption ? "1" : "0");
                            TransactionConfig.cfg_swipeReceiptThreshold = cConfiguration.receiptLimit.ToString("0.00", CultureInfo.InvariantCulture);

                            TransactionConfig.cfg_EBT = cConfiguration.cfg_ebt;
                            TransactionConfig.cfg_FoodStamps = (cConfiguration.cfg_foodstamps ? "1" : "0");
                            TransactionConfig.cfg_WIC = (cConfiguration.cfg_wic ? "1" : "0");

                            // The web-managed config is applied after the local defaults. The
                            // surcharge, file override and level 2 steps come after it, so for the
                            // fields they set, their values win over anything applied here.
                            this.Apply_Web_Managed_Keyed_Config(vpn_pinpad, ConnectReq, TransactionConfig, TransactionReq);

                            // Surcharge uses the same rule as the device path: it is on for auto
                            // mode (index 0), or for a nonzero manual amount, which is also sent
                            // formatted to two decimals.
                            TransactionConfig.cfg_surcharge = "0";
                            if (Global.Current_Site.surcharge_active)
                            {
                                if (cmbAutoSurcharge.SelectedIndex == 0)
                                {
                                    TransactionConfig.cfg_surcharge = "1";
                                }
                                else
                                {
                                    double tmpSurchargeAmount = cUtilities.safe_str_to_double(txtSurchargeAmount.Text, 0, 2);
                                    if (tmpSurchargeAmount != 0)
                                    {
                                        TransactionConfig.cfg_surcharge = "1";
                                        TransactionReq.surcharge = tmpSurchargeAmount.ToString("0.00", CultureInfo.InvariantCulture);
                                    }
                                }
                            }

                            #region Apply_File_Processing_Overrides_To_TransactionConfig
                            // These are the same file-processing overrides as the device path,
                            // including replacing the surcharge with the raw text box value or an
                            // empty string.
                            if (FileProcessingHiddenFields != null)
                            {
                                if (Global.Current_Trx_Is_FileProcessing)
                                {
                                    cUtilities.Log("FileProcessingHiddenFields is not null.  Overwriting TransactionReq and TransactionCfg values as needed.", false, false);
                                    TransactionReq.country =
                                        ((FileProcessingHiddenFields.country ?? "") == "" ? TransactionReq.country : FileProcessingHiddenFields.country);
                                    TransactionReq.allow_partial = 
                                        ((FileProcessingHiddenFields.allow_partial ?? "") == "" ? TransactionReq.allow_partial : FileProcessingHiddenFields.allow_partial);
                                    TransactionConfig.cfg_signature = 
                                        ((FileProcessingHiddenFields.signature ?? "") == "" ? Global.TransactionCfg.cfg_signature : FileProcessingHiddenFields.signature);
                                    TransactionConfig.cfg_requireEncryption = 
                                        ((FileProcessingHiddenFields.requireEncryption ?? "") == "" ? Global.TransactionCfg.cfg_requireEncryption : FileProcessingHiddenFields.requireEncryption);
                                    if (!string.IsNullOrWhiteSpace(FileProcessingHiddenFields.blind_credit))
                                    {
                                        TransactionReq.industry_specifics.Add("blind_credit", FileProcessingHiddenFields.blind_credit);
                                    }

                                    TransactionReq.corporatecard = 
                                        ((FileProcessingHiddenFields.businesscard ?? "") == "" ? TransactionReq.corporatecard : FileProcessingHiddenFields.businesscard);
                                    TransactionReq.salestax = 
                                        ((FileProcessingHiddenFields.salestax ?? "") == "" ? TransactionReq.salestax : FileProcessingHiddenFields.salestax);
                                    TransactionReq.salestaxtype = 
                                        ((FileProcessingHiddenFields.salestaxtype ?? "") == "" ? TransactionReq.salestaxtype : FileProcessingHiddenFields.salestaxtype);
                                    TransactionReq.po = 
                                        ((FileProcessingHiddenFields.po ?? "") == "" ? TransactionReq.po : FileProcessingHiddenFields.po);

                                    TransactionReq.surcharge =
                                        (Global.Current_Site.surcharge_active &
                                        cmbAutoSurcharge.SelectedIndex != 0 ?
                                        txtSurchargeAmount.Text : "");
                                }
                            }
                            #endregion
                            // Level 2 data again runs last and takes precedence over the file
                            // values for tax and PO.
                            if (this.include_level_2_data())
                            {
                                TransactionReq.salestaxtype = cmbTaxType.SelectedIndex.ToString();
                                TransactionReq.salestax = txtTaxAmount.Text;
                                if (cUtilities.safe_str_to_double(TransactionReq.salestax ?? "", 0, 2) > 0)
                                {
                                    TransactionReq.salestaxtype = "1";
                                }
                                TransactionReq.po = txtPurchaseOrder.Text;
                            }

                            Log_KeyedTransactionCfg(TransactionConfig);
                            Log_TransactionReq(TransactionReq);

                            // The status form gets no hardware object. It is put in POSVPN mode
                            // and given the POSVPN client, which it can use while the transaction
                            // runs.
                            frmStatus = new frmProcessingStatus(Global, null, false, "", 0, 0, 0);
                            frmStatus.isPOSVPN = true;
                            posvpn.Debug = cConfiguration.TaldeTo_Debug;
                            frmStatus.POSVPN = posvpn;
                            frmStatus.btnCheck.Visible = false;
                            // The test flag, URL override and debug flag are set again, and the
                            // proxy is assigned, right before the transaction starts.
                            posvpn.Test = cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.gateway.example") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.gateway.example");
                            posvpn.VPNURLOverride = cConfiguration.posvpn_url;
                            posvpn.Proxy = Global.GetProxy();
                            posvpn.UsePreconfigProxy = false;
                            #region Process Transaction

                            // Unlike the device path, EMV is switched off for CREDIT when the
                            // matched pinpad's cfg_emvRefundEnabled is false or unparsable, not
                            // based on cConfiguration.emv_on_refund. Quick chip is left unchanged.
                            if (this.TransactionReq != null && Global.TransactionCfg != null &&
                                TransactionReq.transtype.ToUpper() == "CREDIT" &&
                                cUtilities.safe_str_to_bool(Global.TransactionCfg.cfg_emvEnabled, false) &&
                                vpn_pinpad != null &&
                                !cUtilities.safe_str_to_bool(vpn_pinpad.cfg_emvRefundEnabled, false)
                                )
                            {
                                Global.TransactionCfg.cfg_emvEnabled = "0";
                            }

                            //Open Port in shared Pinpad mode
                            try
                            {
                                // Here the modal dialog is inside the try, so the shared pinpad
                                // port stays open until the dialog closes. There is no catch, so
                                // an exception closes the port and then reaches the caller.
                                Global.connect_to_emv_device_for_SharedPinpadMode();

                                cUtilities.Log("Calling ProcessKeyedTransactionAsync", false, false);
                                // Results go to GetPOSVPNResults, and status always goes to
                                // frmStatus regardless of the mode. The mode only decides whether
                                // the dialog is shown.
                                posvpn.ProcessKeyedTransactionAsync(ConnectReq, TransactionConfig, TransactionReq, 0, this.GetPOSVPNResults, frmStatus.UpdateStatusLabel);
                                frmStatus.TopMost = true;

                                if ((cConfiguration.update_status_mode == 'A' && !Global.Current_Trx_Is_FileProcessing) ||
                                    cConfiguration.update_status_mode == 'D')
                                {
                                    cUtilities.Log("Showing Status Dialog Box", false, false);
                                    frmStatus.ShowDialog();
                                }
                            }
                            finally
                            {
                                Global.disconnect_emv_device_for_SharedPinpadMode();
                            }
                            #endregion
                        }
                        else
                        {
                            // The VPN id was found or listed, but none of its lists holds the
                            // configured pinpad definition.
                            FlatDialog.Announcement("The POSVPN VpnID : [" + cConfiguration.posvpn_vpnid + "] doesn not contain Pinpad Definitions #" + cConfiguration.posvpn_pinpaddefinition, "Transaction Cancelled");
                            return;
                        }
                    }
                }
                else
                {
                    // Reached when the reply lists no VPN ids for these credentials.
                    FlatDialog.Announcement("Username : [" + posvpn_creds.Username + "] has no VPNIDs associated with it.", "Transaction Cancelled");
                    return;
                }
            }
            else
            {
                // A blank VPN id stops the POSVPN path before any server call.
                FlatDialog.Announcement("The POSVPN VpnID is blank.", "Transaction Cancelled");
                return;
            }
            #endregion
            cUtilities.Log("********************************************", false, false);
            cUtilities.Log("Exiting process_posvpn_keyed_transaction() *", false, false);
            cUtilities.Log("********************************************", false, false);
        }
        /// <summary>
        /// Sends the same hotel data and hidden fields to the POSVPN path when IsPOSVPN is true,
        /// and to the local EMV device path otherwise.
        /// </summary>
        private void process_keyed_transaction(cHotelInfo hotel, cHiddenFields hiddenfields, bool IsPOSVPN)
        {
            if (IsPOSVPN)
            {
                this.process_posvpn_keyed_transaction(hotel, hiddenfields);
            }
            else
            {
               this.process_emv_keyed_transaction(hotel, hiddenfields);
            }
        }
    }
}
