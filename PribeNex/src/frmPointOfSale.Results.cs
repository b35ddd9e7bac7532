/*
 * Evaluates the replies that come back from the card device and keeps the point-of-sale form in
 * step with them. Logging helpers write out device settings, and thin wrappers move status text
 * and button clicks onto the UI thread. GetResults and GetPOSVPNResults are the two reply
 * handlers. On success each one records the gate id, reports any partial approval or cash back,
 * may post sales tax and purchase order data back to the gateway as an UPDATE, and then prints the
 * receipt. On any other reply each one either writes a file-processing answer and clears the
 * screen, or shows the error in lblError. Both read the form's TransactionReq as the request that
 * produced the reply, and both clear Global.Transaction_In_Process, although not on every path.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;


using System.Drawing;

using Augusta;

using TaldeTo;
using NorlaZa;

using VeldaTo;
using TalsaNex;
using ObteVex;
using System.Linq;
using System.Globalization;
using ObviRio;


namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {

        #region VARIABLES

        /// <summary>
        /// Writes every cfg_ setting of the device transaction configuration to the log, one line
        /// each, in a fixed order. Each value is wrapped in brackets, so an empty value shows as []
        /// rather than disappearing. A null configuration produces a single line instead.
        /// </summary>
        private void Log_TransactionCfg(DeviceTransactionConfig TransactionCfg)
        {
            if (TransactionCfg != null)
            {
                cUtilities.Log("TransactionCfg.cfg_tip = [" + TransactionCfg.cfg_tip + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_PINdebit = [" + TransactionCfg.cfg_PINdebit + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_credit = [" + TransactionCfg.cfg_credit + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_gift = [" + TransactionCfg.cfg_gift + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_loyalty = [" + TransactionCfg.cfg_loyalty + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_cashback = [" + TransactionCfg.cfg_cashback + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_surcharge = [" + TransactionCfg.cfg_surcharge + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_convenienceFee = [" + TransactionCfg.cfg_convenienceFee + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_totals = [" + TransactionCfg.cfg_totals + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_signature = [" + TransactionCfg.cfg_signature + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_receipt = [" + TransactionCfg.cfg_receipt + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_emvEnabled = [" + TransactionCfg.cfg_emvEnabled + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_swipeEnabled = [" + TransactionCfg.cfg_swipeEnabled + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_contactlessMode = [" + TransactionCfg.cfg_contactlessMode + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_emvMerchantDecision = [" + TransactionCfg.cfg_emvMerchantDecision + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_emvConnectivityStatus = [" + TransactionCfg.cfg_emvConnectivityStatus + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_swipeReceiptThreshold = [" + TransactionCfg.cfg_swipeReceiptThreshold + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_requireEncryption = [" + TransactionCfg.cfg_requireEncryption + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_quickchip = [" + TransactionCfg.cfg_quickchip + "]", false, false);
                cUtilities.Log("TransactionCfg.cfg_NOCVM_SignatureThreshold = [" + TransactionCfg.cfg_NOCVM_SignatureThreshold + "]", false, false);

            }
            else
            {
                cUtilities.Log("TransactionCfg is null", false, false);
            }
        }

        /// <summary>
        /// Writes the device connection request to the log field by field, in the same bracketed
        /// style as Log_TransactionCfg. Numeric fields are converted with ToString.
        /// </summary>
        private void Log_ConnectReq(DeviceConnectRequest ConnectReq)
        {
            if (ConnectReq != null)
            {
                cUtilities.Log("ConnectReq.configfile = [" + ConnectReq.configfile + "]", false, false);
                cUtilities.Log("ConnectReq.connectiontype = [" + ConnectReq.connectiontype + "]", false, false);
                cUtilities.Log("ConnectReq.commport = [" + ConnectReq.commport + "]", false, false);
                cUtilities.Log("ConnectReq.autodetect = [" + ConnectReq.autodetect + "]", false, false);
                cUtilities.Log("ConnectReq.baudrate = [" + ConnectReq.baudrate.ToString() + "]", false, false);
                cUtilities.Log("ConnectReq.databits = [" + ConnectReq.databits.ToString() + "]", false, false);
                cUtilities.Log("ConnectReq.parity = [" + ConnectReq.parity + "]", false, false);
                cUtilities.Log("ConnectReq.stopbits = [" + ConnectReq.stopbits.ToString() + "]", false, false);
                cUtilities.Log("ConnectReq.flowcontrol = [" + ConnectReq.flowcontrol + "]", false, false);
                cUtilities.Log("ConnectReq.productid = [" + ConnectReq.productid + "]", false, false);
                cUtilities.Log("ConnectReq.vendorid = [" + ConnectReq.vendorid + "]", false, false);
                cUtilities.Log("ConnectReq.ip = [" + ConnectReq.ip + "]", false, false);
                cUtilities.Log("ConnectReq.port = [" + ConnectReq.port.ToString() + "]", false, false);

                // ssl is a nullable value, so a missing value is logged as the literal [null].
                // Plain concatenation would turn it into empty brackets, which could not be told
                // apart from an empty string.
                if (ConnectReq.ssl.HasValue)
                {
                    cUtilities.Log("ConnectReq.ssl = [" + ConnectReq.ssl.GetValueOrDefault().ToString() + "]", false, false);
                }
                else
                {
                    cUtilities.Log("ConnectReq.ssl = [null]", false, false);
                }


                cUtilities.Log("ConnectReq.mac_address = [" + ConnectReq.mac_address + "]", false, false);
                cUtilities.Log("ConnectReq.profile = [" + ConnectReq.profile + "]", false, false);

                cUtilities.Log("ConnectReq.DLLclass = [" + ConnectReq.DLLclass + "]", false, false);

                cUtilities.Log("ConnectReq.vpn_id = [" + ConnectReq.vpn_id + "]", false, false);
                cUtilities.Log("ConnectReq.vpn_username = [" + ConnectReq.vpn_username + "]", false, false);
            }
            else
            {
                // A null request still leaves a trace in the log, so a failed connection attempt
                // is not silent.
                cUtilities.Log("ConnectReq is Null", false, false);
            }


        }

        #endregion

        #region Callback methods for certain components

        /// <summary>
        /// Only writes status text to the log; no control is changed. lblError is used just to
        /// detect whether the caller is on a worker thread. In that case the method re-enters
        /// itself through lblError.Invoke, which blocks until the UI thread has run the captured
        /// status through the else branch.
        /// </summary>
        public void UpdateInvisibleStatus(string status)
        {
            if (lblError.InvokeRequired)
            {
                Action<string> safeWrite = delegate (string text) { UpdateInvisibleStatus(status); };
                lblError.Invoke(safeWrite, new object[] { status });
            }
            else
            {
                // Null, empty and whitespace-only status strings are dropped without logging
                // anything.
                if (!string.IsNullOrWhiteSpace(status))
                {
                    // Log status
                    string logStatus = status.Replace("\r", "").Replace("\n", " ");

                    // The logged text has carriage returns removed and line feeds turned into
                    // spaces, so a multi-line status stays on one log line; for example
                    // "Insert\r\nCard" becomes "Insert Card".
                    cUtilities.Log(logStatus, false, false);
                }
            }
        }

        /// <summary>
        /// Shows a device status message in lblError in navy, after moving to the UI thread the
        /// same way UpdateInvisibleStatus does. The untouched text goes to the hardware log, while
        /// the label gets a flattened copy cut to 36 characters.
        /// </summary>
        public void UpdateEmbeddedStatusLabel(string status)
        {
            if (lblError.InvokeRequired)
            {
                Action<string> safeWrite = delegate (string text) { UpdateEmbeddedStatusLabel(status); };
                lblError.Invoke(safeWrite, new object[] { status });
            }
            else
            {
                // The colour is reset to navy on every call, even for an empty status. This
                // replaces the maroon that the reply handlers set when they show a decline.
                lblError.ForeColor = Color.Navy;


                if (!string.IsNullOrWhiteSpace(status))
                {
                    // Log status
                    string logStatus = status.Replace("\r", "").Replace("\n", " ");

                    // The hardware log receives the original status with its line breaks still in
                    // it, not the flattened copy used for the label.
                    cUtilities.HardwareLog("Status : " + status, false, false);


                    // A 50-character status keeps only its first 36 characters on the label. The
                    // hardware log line above still holds the full text.
                    if (logStatus.Length > 36) // limit max characters for a status to 36
                    {
                        logStatus = logStatus.Substring(0, 36);
                    }

                    lblError.Text = logStatus;


                    // The fields panel is scrolled back to the top each time a non-empty status is
                    // shown.
                    pnlFields.VerticalScroll.Value = 0;
                }
                else
                {
                    // An empty status clears the label text, but the navy colour set above
                    // remains.
                    lblError.Text = "";
                }
            }
        }

        /// <summary>
        /// Clicks btnSubmit programmatically, so its Click handler runs on the UI thread. Off that
        /// thread, this.Invoke blocks the caller until the handler returns. GetPOSVPNResults calls
        /// it when the keyed transition counter is 2.
        /// </summary>
        public void safe_submitbutton_click()
        {
            if (btnSubmit.InvokeRequired)
            {
                // When already in a non-UI thread, use Invoke to run code on the UI thread
                this.Invoke(new System.Action(() =>
            {
                btnSubmit.PerformClick();
            }));
            }
            else
            {
                // On the UI thread, we can call invoke directly
                btnSubmit.PerformClick();
            }
        }

        /// <summary>
        /// Clicks btnModeKeyed on the UI thread in the same way as safe_submitbutton_click.
        /// GetPOSVPNResults uses it for any positive keyed transition counter other than 2 or 3.
        /// </summary>
        public void safe_modekeyedbutton_click()
        {
            if (btnModeKeyed.InvokeRequired)
            {
                // When already in a non-UI thread, use Invoke to run code on the UI thread
                this.Invoke(new System.Action(() =>
            {
                btnModeKeyed.PerformClick();
            }));
            }
            else
            {
                // On the UI thread, we can call invoke directly
                btnModeKeyed.PerformClick();
            }
        }


        /// <summary>
        /// Clicks btnChecks on the UI thread in the same way as safe_submitbutton_click.
        /// GetPOSVPNResults uses it when the keyed transition counter is 3.
        /// </summary>
        public void safe_checkbutton_click()
        {
            if (btnChecks.InvokeRequired)
            {
                // When already in a non-UI thread, use Invoke to run code on the UI thread
                this.Invoke(new System.Action(() =>
                {
                    btnChecks.PerformClick();
                }));
            }
            else
            {
                // On the UI thread, we can call invoke directly
                btnChecks.PerformClick();
            }
        }


        #endregion
        #region Transaction additions

        /// <summary>
        /// Copies the hotel details into the given dictionary under fixed key names. Dictionary.Add
        /// throws ArgumentException on a key that is already present, so the dictionary must not
        /// already hold any of these keys, and calling this twice on the same dictionary fails on
        /// the first key.
        /// </summary>
        private void AddHotelInfo2IndustrySpecifics(cHotelInfo hotel, Dictionary<string, string> dictionary)
        {
            dictionary.Add("FolioNumber", hotel.FolioNumber);
            dictionary.Add("CheckInYear", hotel.CheckInYear);
            dictionary.Add("CheckInMonth", hotel.CheckInMonth);
            dictionary.Add("CheckInDay", hotel.CheckInDay);
            dictionary.Add("CheckInHour", hotel.CheckInHour);
            dictionary.Add("CheckInMinute", hotel.CheckInMinute);
            dictionary.Add("CheckInAMPM", hotel.CheckInAMPM);
            dictionary.Add("RoomRate", hotel.RoomRate);
            dictionary.Add("RoomNumber", hotel.RoomNumber);
            dictionary.Add("CheckOutYear", hotel.CheckOutYear);
            dictionary.Add("CheckOutMonth", hotel.CheckOutMonth);
            dictionary.Add("CheckOutDay", hotel.CheckOutDay);
            dictionary.Add("CheckOutHour", hotel.CheckOutHour);
            dictionary.Add("CheckOutMinute", hotel.CheckOutMinute);
            dictionary.Add("CheckOutAMPM", hotel.CheckOutAMPM);
            dictionary.Add("RoomTaxRate", hotel.RoomTaxRate);
            dictionary.Add("RoomTax", hotel.RoomTax);
            dictionary.Add("ChargeType", hotel.ChargeType);
            dictionary.Add("SpecialProgramCode", hotel.SpecialProgramCode);
            dictionary.Add("NonRoomCharge", hotel.NonRoomCharge);
            dictionary.Add("RoomAmount", hotel.RoomAmount);
            dictionary.Add("CustomerCode", hotel.CustomerCode);
            dictionary.Add("Days", hotel.Days);
            // The Extra flags are stored as lowercase "true" and "false". bool.ToString would have
            // produced "True" and "False" instead.
            dictionary.Add("ExtraRestaurant", hotel.ExtraRestaurant ? "true" : "false");
            dictionary.Add("ExtraMiniBar", hotel.ExtraMiniBar ? "true" : "false");
            dictionary.Add("ExtraOther", hotel.ExtraOther ? "true" : "false");
            dictionary.Add("ExtraGiftShop", hotel.ExtraGiftShop ? "true" : "false");
            dictionary.Add("ExtraTelephone", hotel.ExtraTelephone ? "true" : "false");
            dictionary.Add("ExtraLaundry", hotel.ExtraLaundry ? "true" : "false");
            dictionary.Add("PrestigiousIndicator", hotel.PrestigiousIndicator);
        }


        #endregion
        #region Delegate Methods


        /// <summary>
        /// Handles the reply from a device transaction; its signature matches
        /// ObteVex.Hardware.ProcessTransactionCallback. All form work happens in the else branch,
        /// on the UI thread. A non-success reply is only handled when
        /// Global.KeyedTransactionTransition is 0. With a nonzero counter the method does nothing
        /// after closing the status dialog, and it leaves both the counter and
        /// Transaction_In_Process as they were.
        /// </summary>
        public void GetResults(DeviceTransactionReply reply)
        {
            // This line runs before the thread check, so a reply that arrives on a worker thread
            // is logged twice: once there and once after marshalling.
            cUtilities.Log("BACK FROM HARDWARE! : GetResults(DeviceTransactionReply.Response = " + reply.response + ", GateId = " + reply.gateid.ToString() + ")", false, false);

            // On a worker thread the method wraps itself in a callback delegate and calls Invoke
            // synchronously. The second pass then finds InvokeRequired false and takes the else
            // branch.
            if (btnSubmit.InvokeRequired)
            {
                ObteVex.Hardware.ProcessTransactionCallback d = new ObteVex.Hardware.ProcessTransactionCallback(GetResults);
                cUtilities.Log("Invoking Submit Button", false, false);
                btnSubmit.Invoke(d, new object[] { reply });
            }
            else
            {
                #region Get Results

                // The status dialog shown during the device transaction is closed, disposed and
                // set to null before any result dialog appears. The null check covers replies that
                // arrive when no dialog exists.
                if (frmStatus != null)
                {
                    frmStatus.Close();
                    frmStatus.Dispose();
                    frmStatus = null;

                    cUtilities.Log("Status Dialog Closed and Deallocated", false, false);
                }

                cUtilities.Log("Evaluating Response", false, false);
                // DoEvents lets queued window messages, such as repainting after the dialog
                // closes, run before the reply is evaluated.
                System.Windows.Forms.Application.DoEvents();


                // The default "Approved" box is only used for file-processing transactions whose
                // logon settings have show_confirmation on. An unparsable setting counts as false.
                bool showMsgBox = Global.Current_Trx_Is_FileProcessing && cUtilities.safe_str_to_bool(Global.xmllogon.show_confirmation, false);

                // The comparison ignores case by upper-casing the response first. Any text other
                // than exactly "SUCCESS" goes to the non-success branch.
                if (reply.response.ToUpper() == "SUCCESS")
                {

                    cUtilities.Log("Response : SUCCESS    GateId : " + reply.gateid.ToString(), false, false);

                    // The gate id and the email typed on the form are stored on Global before
                    // partial approval or receipt handling runs.
                    Global.MostRecentGateId = reply.gateid;
                    Global.LastEmailAddress = txtEmail.Text;

                    if (TryProcessPartialApproval(reply))
                    {
                        // disable default msgbox if we processed a partial approval, as it will have its own message boxes 
                        showMsgBox = false;
                    }

                    if (showMsgBox)
                    {
                        cUtilities.Log("Showing Approved Dialog Box", false, false);
                        FlatDialog.Announcement("Approved", "", 0, 0, 0);
                    }


                    // level3 stays false when there is no current site, so the sales tax update
                    // below is still allowed in that case.
                    bool level3 = false;
                    if (Global != null && Global.Current_Site != null)
                    {
                        level3 = Global.Current_Site.level3indicator;
                    }


                    // Post sales tax only when the gateway approved with B and no level 3 indicator is set
                    if (reply.approved == "B" && (level3 == false)) // level III is only allowed in certain conditions
                    {
                        cUtilities.Log("Approved = B", false, false);



                        // Enters when the request's sales tax parses as 0 and its type (default 1)
                        // is not 2, or when the purchase order is empty. For example, tax "0",
                        // type "1", po "A1" enters; tax "5.00", po "" enters; tax "5.00", po "A1"
                        // is skipped.
                        if (((cUtilities.safe_str_to_double(TransactionReq.salestax, 0, 2) == 0) && (cUtilities.safe_str_to_int(TransactionReq.salestaxtype, 1) != 2)) || (string.IsNullOrEmpty(TransactionReq.po))) // Only do if salestax is not already calculaated
                        {
                            // BizCard.GetExtraFields receives the request's current type, tax and
                            // purchase order. The update is only posted when the returned object's
                            // Continue is true.
                            cBizCardInfo biz = BizCard.GetExtraFields(cUtilities.safe_str_to_int(TransactionReq.salestaxtype, 1), cUtilities.safe_str_to_double(TransactionReq.salestax, 0, 2), TransactionReq.po);

                            if (biz.Continue)
                            {
                                cUtilities.Log("Sales Tax Type : " + biz.SalesTaxType.ToString(), false, false);
                                cUtilities.Log("Sales Tax : " + biz.SalesTax.ToString("0.00", CultureInfo.InvariantCulture), false, false);
                                cUtilities.Log("Purchase Order : " + biz.PurchaseOrderNo, false, false);

                                // The update is a separate gateway request with transtype UPDATE,
                                // sent against the gate id that the device reply returned.
                                TaldeTo.Transact.ProcessTransactionRequest rtr = new TaldeTo.Transact.ProcessTransactionRequest();


                                rtr.username = cConfiguration.TaldeTo_Gateway_Username;
                                rtr.password = cConfiguration.TaldeTo_Gateway_Password;




                                // siteid is set even when there is no current site, and falls back
                                // to 0 when Current_Site_Id does not parse. priceid and clientid
                                // are only filled when a site exists.
                                rtr.siteid = cUtilities.safe_str_to_int(Global.Current_Site_Id, 0);

                                if (Global.Current_Site != null)
                                {
                                    rtr.priceid = Global.Current_Site.priceid;
                                    rtr.clientid = Global.Current_Site.clientid;
                                }

                                rtr.gateid = cUtilities.safe_str_to_int(reply.gateid, 0);
                                rtr.transtype = "UPDATE";

                                // The approved amount is preferred over the requested one. The
                                // request amount is used only when approvedamt is exactly the
                                // empty string.
                                if (reply.approvedamt != "")
                                {
                                    rtr.amount = reply.approvedamt;
                                }
                                else
                                {
                                    rtr.amount = TransactionReq.amount;
                                }

                                rtr.salestaxtype = biz.SalesTaxType.ToString();
                                // Invariant culture keeps "." as the decimal separator on any
                                // system locale; for example, 1.5 is sent as "1.50".
                                rtr.salestax = biz.SalesTax.ToString("0.00", CultureInfo.InvariantCulture);

                                rtr.po = biz.PurchaseOrderNo;
                                rtr.surcharge = reply.surcharge;
                                rtr.conveniencefee = reply.conveniencefee;

                                rtr.product = TransactionReq.product;
                                rtr.version = TransactionReq.version;

                                // clerkname is set to "ADMIN" only when the gateway username
                                // equals the current client id; otherwise it keeps its default.
                                if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
                                {
                                    rtr.clerkname = "ADMIN";
                                }

                                rtr.deviceid = cConfiguration.device_id;

                                // The shared gateway client is created on first use and reused
                                // afterwards.
                                if (Global.taldeTo == null)
                                {
                                    Global.taldeTo = new TaldeTo.TaldeTo();
                                }


                                cUtilities.Log("Submitting Business Information", false, false);

                                // Debug mode and both URLs are copied from configuration on every
                                // submission, so the shared client always uses the current
                                // settings.
                                Global.taldeTo.Transact.debug = cConfiguration.TaldeTo_Debug;
                                Global.taldeTo.Transact.transURL = cConfiguration.TaldeTo_Trans_URL;
                                Global.taldeTo.Transact.statsURL = cConfiguration.TaldeTo_Stats_URL;

                                Global.taldeTo.Transact.ProcessTransaction(rtr, 90);



                                cUtilities.Log("Business Information Submitted", false, false);
                            }
                        }

                    }

                    // On success the in-process flag is cleared before receipt printing starts.
                    Global.Transaction_In_Process = false;
                    cUtilities.Log("Transaction_In_Process Flag : False", false, false);


                    cUtilities.Log("Handling Receipt Printing", false, false);


                    // Print Receipt
                    Handle_Receipt_Printing(null, null, TransactionReq, reply);

                    cUtilities.Log("Receipt Printing Handled", false, false);
                }
                else
                {

                    // Check For Keyed Mode Processing
                    if (Global.KeyedTransactionTransition == 0)
                    {
                        // Reached only when no keyed-mode transition is pending.
                        cUtilities.Log("Response : " + reply.response + "   GateId : " + reply.gateid.ToString(), false, false);

                        // File processing is switched off and its indicator hidden first. The
                        // answer for the external caller is then built from the request and the
                        // reply and written out through GenerateFileProcessingReply.
                        if (Global.Current_Trx_Is_FileProcessing)
                        {
                            cUtilities.Log("Handling File Processing for Non-Success", false, false);
                            Global.Current_Trx_Is_FileProcessing = false;
                            Global.MainForm.lblFileProcessing.Visible = false;


                            cUtilities.Log("Initializing File Processing Answer Class", false, false);
                            cXMLAnswer myAnswer = new cXMLAnswer();

                            cUtilities.Log("Populating Answer Class", false, false);
                            myAnswer.FromHardwareProcessTransaction(TransactionReq, reply, false, 0);

                            cUtilities.Log("Writing Answer Class", false, false);
                            cUtilities.Log("Answer File Dump", false, false);
                            cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------", false, false);
                            // The full answer XML is dumped to the log between separator lines
                            // before it is handed off.
                            cUtilities.Log(myAnswer.ToXML(false, false), false, false);
                            cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------", false, false);

                            Global.GenerateFileProcessingReply(myAnswer, false);

                            // A decline popup appears when the confirmation setting applies or
                            // when displayPopupOnDecline is set in configuration.
                            if (showMsgBox || cConfiguration.displayPopupOnDecline.Equals(true))
                            {
                                cUtilities.Log("Announcing Non-Success : " + reply.response + " : " + reply.description, false, false);
                                FlatDialog.Announcement(reply.response + " : " + reply.description, "", 0, 0, 0);
                            }

                            cUtilities.Log("Clear Screen", false, false);
                            // The screen is cleared in the file-processing case, so nothing of the
                            // declined transaction stays on the form.
                            ClearScreen();


                            // autominimize is a string in the logon settings; an unparsable value
                            // counts as false.
                            if (cUtilities.safe_str_to_bool(Global.xmllogon.autominimize, false))
                            {
                                cUtilities.Log("Minimize", false, false);
                                Global.MainForm.formsize_manager.Minimize(true);
                            }

                            // When configured, a shutdown is scheduled after the configured number
                            // of seconds instead of waiting for the next request.
                            if (cConfiguration.TerminateTaldeToAfterEachRequest)
                            {
                                cUtilities.Log("Forcing Program Shutdown because Configuration File Setting (TerminateTaldeToAfterEachRequest) is true.", false, false);
                                Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                            }
                        }
                        else
                        {
                            // The current amount and total text are saved into form fields before
                            // the error is shown, and the form is left as it was.
                            oldAmount = txtAmount.Text;
                            oldTotal = lblTotal.Text;

                            cUtilities.Log("Setting Error Label to " + reply.response.ToUpper() + ":" + reply.description, false, false);
                            lblError.ForeColor = Color.Maroon;
                            // The label reads the upper-cased response, a colon, then the
                            // description; for example, response "Declined" with description "Do
                            // not honor" shows "DECLINED:Do not honor".
                            lblError.Text = reply.response.ToUpper() + ":" + reply.description;


                            pnlFields.VerticalScroll.Value = 0;

                            if (cConfiguration.displayPopupOnDecline.Equals(true))
                            {
                                FlatDialog.Announcement(reply.description, reply.response, 0, 0, 0);
                            }

                            // Focus returns to the card number box so the operator can try again.
                            txtCardNumber.Focus();
                        }

                        // Disconnect and Turn off the button
                        Global.disconnect_emv_device();

                        // V8.1.0 Change ### BEGIN
                        Global.Transaction_In_Process = false;
                        // The in-process flag is cleared only on this non-success path with a zero
                        // transition counter, after the device is disconnected.
                        cUtilities.Log("Transaction_In_Process Flag : False", false, false);
                        // V8.1.0 Change ### END

                    }


                }




                #endregion
            }
        }

        /// <summary>
        /// Handles the reply for the POSVPN path, with the same thread marshalling as GetResults. A
        /// pending keyed transition takes priority over evaluating the reply. A success whose
        /// description mentions a cancel is treated as a failure. The in-process flag is cleared at
        /// the end of every path.
        /// </summary>
        public void GetPOSVPNResults(DeviceTransactionReply reply)
        {
            cUtilities.Log("BACK FROM HARDWARE! : GetPOSVPNResults(DeviceTransactionReply.Response = " + reply.response + ", GateId = " + reply.gateid.ToString() + ")", false, false);

            if (btnSubmit.InvokeRequired)
            {
                ObteVex.Hardware.ProcessTransactionCallback d = new ObteVex.Hardware.ProcessTransactionCallback(GetPOSVPNResults);
                cUtilities.Log("Invoking Submit Button", false, false);
                btnSubmit.Invoke(d, new object[] { reply });
            }
            else
            {
                #region Get Results

                if (frmStatus != null)
                {
                    // AllowClosing is set to true before Close is called here, which GetResults
                    // does not do.
                    frmStatus.AllowClosing = true;
                    frmStatus.Close();
                    frmStatus.Dispose();
                    frmStatus = null;

                    cUtilities.Log("Status Dialog Closed and Deallocated", false, false);
                }

                cUtilities.Log("Proceeding with Results Evaluation", false, false);
                System.Windows.Forms.Application.DoEvents();

                // Check For Keyed Mode Processing
                if (Global.KeyedTransactionTransition > 0)
                {
                    // Counter 3 clicks the check button, 2 clicks submit again, and any other
                    // positive value clicks keyed mode. DoEvents runs on both sides of each click
                    // so pending messages are handled before and after it. The reply itself is not
                    // evaluated on this path.
                    if (Global.KeyedTransactionTransition == 3)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        cUtilities.Log("Transistioning to Check Payment Method", false, false);
                        safe_checkbutton_click();
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else if (Global.KeyedTransactionTransition == 2)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        cUtilities.Log("Resubmitting?", false, false);
                        safe_submitbutton_click();
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else
                    {
                        System.Windows.Forms.Application.DoEvents();
                        cUtilities.Log("Transistioning to Keyed Mode", false, false);
                        safe_modekeyedbutton_click();
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // Always Reset Keyed Mode Transition Counter
                    Global.KeyedTransactionTransition = 0;
                }
                else
                {
                    // LEGACY PROCESSING FLOW
                    bool showMsgBox = Global.Current_Trx_Is_FileProcessing && cUtilities.safe_str_to_bool(Global.xmllogon.show_confirmation, false);

                    // Success needs both a "SUCCESS" response and a description without "CANCEL",
                    // both compared after upper-casing. A success that reports a cancel falls
                    // through to the else branch.
                    if (reply.response.ToUpper() == "SUCCESS" && !reply.description.ToUpper().Contains("CANCEL"))
                    {

                        // The gate id and email are stored on Global as in GetResults.
                        // Transaction_In_Process is not cleared here; that happens after the whole
                        // branch.
                        Global.MostRecentGateId = reply.gateid;
                        Global.LastEmailAddress = txtEmail.Text;

                        if (TryProcessPartialApproval(reply))
                        {
                            // disable default msgbox if we processed a partial approval, as it will have its own message boxes 
                            showMsgBox = false;
                        }

                        if (showMsgBox)
                        {
                            cUtilities.Log("Showing Approved Dialog Box", false, false);
                            FlatDialog.Announcement("Approved", "", 0, 0, 0);
                        }


                        // level3 stays false when there is no current site.
                        bool level3 = false;
                        if (Global != null && Global.Current_Site != null)
                        {
                            level3 = Global.Current_Site.level3indicator;
                        }


                        // Post sales tax only when the gateway approved with B and no level 3 indicator is set
                        if (reply.approved == "B" && (level3 == false)) // level III is only allowed in certain conditions
                        {
                            cUtilities.Log("Approved = B", false, false);



                            // Uses the same entry test as GetResults: a zero tax with a type other
                            // than 2, or an empty purchase order.
                            if (((cUtilities.safe_str_to_double(TransactionReq.salestax, 0, 2) == 0) && (cUtilities.safe_str_to_int(TransactionReq.salestaxtype, 1) != 2)) || (string.IsNullOrEmpty(TransactionReq.po))) // Only do if salestax is not already calculaated
                            {
                                cBizCardInfo biz = BizCard.GetExtraFields(cUtilities.safe_str_to_int(TransactionReq.salestaxtype, 1), cUtilities.safe_str_to_double(TransactionReq.salestax, 0, 2), TransactionReq.po);

                                if (biz.Continue)
                                {
                                    cUtilities.Log("Sales Tax Type : " + biz.SalesTaxType.ToString(), false, false);
                                    cUtilities.Log("Sales Tax : " + biz.SalesTax.ToString("0.00", CultureInfo.InvariantCulture), false, false);
                                    cUtilities.Log("Purchase Order : " + biz.PurchaseOrderNo, false, false);

                                    TaldeTo.Transact.ProcessTransactionRequest rtr = new TaldeTo.Transact.ProcessTransactionRequest();


                                    rtr.username = cConfiguration.TaldeTo_Gateway_Username;
                                    rtr.password = cConfiguration.TaldeTo_Gateway_Password;

                                    // Unlike GetResults, siteid is set inside the site check here,
                                    // so it keeps its default when there is no current site.
                                    if (Global.Current_Site != null)
                                    {
                                        rtr.siteid = cUtilities.safe_str_to_int(Global.Current_Site_Id, 0);
                                        rtr.priceid = Global.Current_Site.priceid;
                                        rtr.clientid = Global.Current_Site.clientid;
                                    }

                                    rtr.gateid = cUtilities.safe_str_to_int(reply.gateid, 0);
                                    rtr.transtype = "UPDATE";

                                    // As in GetResults, the request amount is used only when
                                    // approvedamt is exactly the empty string.
                                    if (reply.approvedamt != "")
                                    {
                                        rtr.amount = reply.approvedamt;
                                    }
                                    else
                                    {
                                        rtr.amount = TransactionReq.amount;
                                    }

                                    rtr.salestaxtype = biz.SalesTaxType.ToString();
                                    rtr.salestax = biz.SalesTax.ToString("0.00", CultureInfo.InvariantCulture);

                                    rtr.po = biz.PurchaseOrderNo;
                                    rtr.surcharge = reply.surcharge;
                                    rtr.conveniencefee = reply.conveniencefee;

                                    rtr.product = TransactionReq.product;
                                    rtr.version = TransactionReq.version;

                                    // clerkname is "ADMIN" only when the gateway username equals
                                    // the current client id.
                                    if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
                                    {
                                        rtr.clerkname = "ADMIN";
                                    }

                                    rtr.deviceid = cConfiguration.device_id;

                                    if (Global.taldeTo == null)
                                    {
                                        Global.taldeTo = new TaldeTo.TaldeTo();
                                    }


                                    cUtilities.Log("Submitting Business Information", false, false);

                                    Global.taldeTo.Transact.debug = cConfiguration.TaldeTo_Debug;
                                    Global.taldeTo.Transact.transURL = cConfiguration.TaldeTo_Trans_URL;
                                    Global.taldeTo.Transact.statsURL = cConfiguration.TaldeTo_Stats_URL;

                                    // Sent with the same URLs and debug setting that were copied
                                    // from configuration just above.
                                    Global.taldeTo.Transact.ProcessTransaction(rtr, 90);



                                    cUtilities.Log("Business Information Submitted", false, false);
                                }
                            }

                        }

                        // Receipt printing runs while Transaction_In_Process is still set; the
                        // flag is cleared at the end of the method.
                        cUtilities.Log("Handling Receipt Printing", false, false);

                        // Print Receipt
                        Handle_Receipt_Printing(null, null, TransactionReq, reply);

                        cUtilities.Log("Receipt Printing Handled", false, false);
                    }
                    else
                    {
                        // Any description containing "CANCEL" rewrites the response to "FAILED".
                        // isCancel is true only when the original response was SUCCESS. For
                        // example, "Success" with "Cancelled by user" gives isCancel true; "Error"
                        // with "Cancel" gives false. Both end up as FAILED.
                        bool isCancel = false;
                        if (reply.description.ToUpper().Contains("CANCEL"))
                        {
                            isCancel = reply.response.ToUpper() == "SUCCESS";
                            reply.response = "FAILED";
                        }     

                        cUtilities.Log("Response : " + reply.response + "   GateId : " + reply.gateid.ToString(), false, false);

                        if (Global.Current_Trx_Is_FileProcessing)
                        {
                            cUtilities.Log("Handling File Processing for Non-Success", false, false);
                            Global.Current_Trx_Is_FileProcessing = false;
                            Global.MainForm.lblFileProcessing.Visible = false;


                            cUtilities.Log("Initializing File Processing Answer Class", false, false);
                            cXMLAnswer myAnswer = new cXMLAnswer();

                            cUtilities.Log("Populating Answer Class", false, false);
                            // The answer is built from the rewritten response, so a cancelled
                            // success is reported to the caller as FAILED.
                            myAnswer.FromHardwareProcessTransaction(TransactionReq, reply, false, 0);

                            cUtilities.Log("Writing Answer Class", false, false);
                            cUtilities.Log("Answer File Dump", false, false);

                            cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------", false, false);
                            cUtilities.Log(myAnswer.ToXML(false, false), false, false);
                            cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------", false, false);

                            Global.GenerateFileProcessingReply(myAnswer, false);

                            // The popup shows the rewritten response together with the original
                            // description.
                            if (showMsgBox || cConfiguration.displayPopupOnDecline.Equals(true))
                            {
                                cUtilities.Log("Announcing Non-Success : " + reply.response + " : " + reply.description, false, false);
                                FlatDialog.Announcement(reply.response + " : " + reply.description, "", 0, 0, 0);
                            }

                            // The screen is cleared before its log line is written, the reverse of
                            // the order in GetResults.
                            ClearScreen();
                            cUtilities.Log("Clear Screen", false, false);

                            // autominimize is read as a string setting; an unparsable value counts
                            // as false.
                            if (cUtilities.safe_str_to_bool(Global.xmllogon.autominimize, false))
                            {
                                cUtilities.Log("Minimize", false, false);
                                Global.MainForm.formsize_manager.Minimize(true);
                            }

                            if (cConfiguration.TerminateTaldeToAfterEachRequest)
                            {
                                cUtilities.Log("Forcing Program Shutdown because Configuration File Setting (TerminateTaldeToAfterEachRequest) is true.", false, false);
                                Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                            }
                        }
                        else
                        {
                            oldAmount = txtAmount.Text;
                            oldTotal = lblTotal.Text;

                            cUtilities.Log("Setting Error Label to " + reply.response.ToUpper() + ":" + reply.description, false, false);
                            lblError.ForeColor = Color.Maroon;
                            // The label includes a POSVPN marker; for example, "FAILED: POSVPN :
                            // Host unavailable".
                            string result = (reply.response.ToUpper() + ": POSVPN : " + reply.description);

                            // For a cancelled success the label shows only "Transaction
                            // Cancelled", and "Cancelled" becomes the popup title.
                            if (isCancel)
                            {
                                reply.response = "Cancelled";
                                result = "Transaction Cancelled";
                            }

                            lblError.Text = result;

                            pnlFields.VerticalScroll.Value = 0;

                            if (cConfiguration.displayPopupOnDecline.Equals(true))
                            {
                                FlatDialog.Announcement(reply.description, reply.response, 0, 0, 0);
                            }

                            // Focus returns to the card number box for another attempt.
                            txtCardNumber.Focus();
                        }

                    }

                    #endregion
                }

                // V8.1.0 Change ### BEGIN
                Global.Transaction_In_Process = false;
                // This clear runs after every branch, including keyed transitions and successes.
                cUtilities.Log("Transaction_In_Process Flag : False", false, false);
                // V8.1.0 Change ### END

            }
        }
        #endregion

        #region Partial Processing

        /// <summary>
        /// Returns true when it showed a partial-payment dialog, a cash-back dialog, or both;
        /// callers use that to suppress their own "Approved" box. An approved amount that is zero,
        /// or that fails to parse and so defaults to 0, returns false right away.
        /// </summary>
        private bool TryProcessPartialApproval(DeviceTransactionReply reply)
        {
            bool retVal = false;

            double amount = cUtilities.ToDoubleRound(reply.approvedamt, 0.00, 2);
            if (cUtilities.IsEqual(amount, 0.00, 0.01))
            {
                return retVal;
            }

            // Requested Transaction -- double as I don't want to use the TaldeTo logic and include it in here
            double requestAmount = cUtilities.ToDoubleRound(TransactionReq.amount, 0.00, 2);
            // Request tip, surcharge and convenience fee are parsed and rounded to 2 places, with
            // 0 for missing or unparsable text.
            double requestGratuity = cUtilities.ToDoubleRound(TransactionReq.gratuity, 0.00, 2);
            double requestSurcharge = cUtilities.ToDoubleRound(TransactionReq.surcharge, 0.00, 2);
            double requestConv = cUtilities.ToDoubleRound(TransactionReq.conveniencefee, 0.00, 2);

            // Returned Transaction
            double replyApprove = cUtilities.ToDoubleRound(reply.approvedamt, 0.00, 2);
            // Reply tip and cash back are parsed the same way, with 0 as the default.
            double replyGratuity = cUtilities.ToDoubleRound(reply.tip, 0.00, 2);
            double replyCashBack = cUtilities.ToDoubleRound(reply.cashback, 0.00, 2);
            // Exclude amount in brackets from computations
            double replySurcharge = cUtilities.ToDoubleRound(cUtilities.TrimNullable(cUtilities.SubstringBefore(reply.surcharge, " ")), 0.00, 2);
            // Only the text before the first space is parsed; for example, "1.50 (3%)" becomes
            // 1.50.
            double replyConvFee = cUtilities.ToDoubleRound(cUtilities.TrimNullable(cUtilities.SubstringBefore(reply.conveniencefee, " ")), 0.00, 2);

            // Each delta counts only what the device added beyond the request. An equal or lower
            // reply gives 0; for example, a requested tip of 2.00 with a reply tip of 5.00 adds
            // 3.00.
            double deltaGratuity = cUtilities.IsGreater(replyGratuity, requestGratuity, 0.01)
                ? replyGratuity - requestGratuity
                : 0.00;
            double deltaSurcharge = cUtilities.IsGreater(replySurcharge, requestSurcharge, 0.01)
                ? replySurcharge - requestSurcharge
                : 0.00;
            double deltaConvFee = cUtilities.IsGreater(replyConvFee, requestConv, 0.01)
                ? replyConvFee - requestConv
                : 0.00;

            // The #.## format prints an empty string for zero, so zero values show as blank in
            // these log lines.
            cUtilities.Log($"Request Amount        : {requestAmount:#.##}");
            cUtilities.Log($"Request Tip           : {requestGratuity:#.##}");
            cUtilities.Log($"Request Surcharge     : {requestSurcharge:#.##}");
            cUtilities.Log($"Request Conv. Fee     : {requestConv:#.##}");

            cUtilities.Log($"Reply Approved Amount : {amount:#.##}");
            cUtilities.Log($"Reply Tip             : {replyGratuity:#.##}");
            cUtilities.Log($"Reply Surcharge       : {replySurcharge:#.##}");
            cUtilities.Log($"Reply ConvenienceFee  : {replyConvFee:#.##}");
            cUtilities.Log($"Reply CashBack        : {replyCashBack:#.##}");

            // The expected total is the request amount plus the added extras plus cash back. For
            // example, 50.00 + 3.00 tip + 20.00 cash back gives 73.00. If 60.00 is approved, the
            // partial dialog asks for the 13.00 difference.
            double mergedTotal = requestAmount +
                deltaGratuity +
                deltaSurcharge +
                deltaConvFee +
                replyCashBack;

            // Amounts within 0.01 of the total count as fully approved.
            if (cUtilities.IsLess(replyApprove, mergedTotal, 0.01))
            {
                cUtilities.Log("Reporting Partial Approval");
                ReportPartialApproval(mergedTotal, replyApprove);

                retVal = true;
            }

            // The cash-back dialog is independent of the partial one, so both can appear for the
            // same reply.
            if (cUtilities.IsGreater(replyCashBack, 0.00, 0.01))
            {
                cUtilities.Log("Reporting CashBack");

                // total without cashback
                double saleTotal = Math.Round(requestAmount +
                    deltaGratuity +
                    deltaSurcharge +
                    deltaConvFee, 2, MidpointRounding.AwayFromZero);

                ReportCashback(replyApprove, saleTotal, replyCashBack);

                retVal = true;
            }

            return retVal;
        }


        /// <summary>
        /// Shows the requested amount, the approved amount and the shortfall, each as dollars with
        /// 2 decimals. For example, 73.00 requested and 60.00 approved asks the clerk to collect
        /// $13.00 another way.
        /// </summary>
        private void ReportPartialApproval(double requested, double approved)
        {
            FlatDialog.Announcement(string.Format(
                "A partial payment has occurred.{0}{0}" +
                "You asked for {1}" + 
                ".{0}{2}" + 
                " was approved.{0}{0}Please collect {3} by another payment method.",
                Environment.NewLine,
                "$" + String.Format("{0:0.00}", requested),
                "$" + String.Format("{0:0.00}", approved),
                "$" + String.Format("{0:0.00}", requested - approved)),
                "Partial Payment");
        }

        /// <summary>
        /// Shows the total approved, the purchase part and the cash to hand over, each as dollars
        /// with 2 decimals. The caller passes these in from the device reply and the computed sale
        /// total.
        /// </summary>
        private void ReportCashback(double approved, double sale, double cashback)
        {
            FlatDialog.Announcement(string.Format(
                "Transaction approved with CashBack.{0}{0}" +
                "The transaction was approved for total {1}.{0}" +
                "The purchase part of the transaction {2}." +
                "{0}{0}Please give the customer {3} in cash.",
                Environment.NewLine,
                "$" + String.Format("{0:0.00}", approved),
                "$" + String.Format("{0:0.00}", sale),
                "$" + String.Format("{0:0.00}", cashback)),
                "Cash Back Approval");
        }


        #endregion
    }
}
