/*
 * Runs the point-of-sale screen's embed cycle: OnEmbed loads a site, resets the screen, opens the
 * serial MICR check reader and picks a default payment method and transaction type, either from a
 * pending XML request or from the site's routes and user permissions; AfterEmbed then sets focus
 * and either auto-submits a file-processing request or chooses keyed or swipe/chip mode. Check
 * reader bytes arrive off the UI thread and reach txtMICR or the capture object only through
 * BeginInvoke-queued delegates. On_Site_Changed repeats the site-dependent choices whenever the
 * site changes. The layout methods size buttons to a common width, chain input fields left to
 * right and centre panels. Most layout work sits between pushFreezeLayout and popFreezeLayout
 * calls, which must stay paired.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {

        /// <summary>
        /// Throws nothing of its own, but has no catch, so any exception from these steps still
        /// propagates after the finally block clears lblError and recentres tabFields. The order
        /// matters: the site is applied before ClearScreen and before the button rules, and the XML
        /// request is loaded only after the payment button is clicked and the controls are resized.
        /// </summary>
        public override void OnEmbed()
        {
            System.Diagnostics.Trace.WriteLine("OnEmbed (frmPointOfSale)");
            cUtilities.Log("Entering frmPointOfSale.OnEmbed");
            try
            {
                lblClerkname.Text = "User: " + cConfiguration.TaldeTo_Gateway_Username;
                cUtilities.Log("ClerkName = " + lblClerkname.Text);

                _onsitechanged = new dlgOnSiteChanged(On_Site_Changed);

                // With no current site, the most recent site id is selected on the main form and
                // passed to On_Site_Changed. Otherwise the current site's numeric siteid is
                // converted to a string for the same handler.
                if (Global.Current_Site == null)
                {
                    Global.MainForm.SelectSite(Global.MostRecentSiteId);
                    On_Site_Changed(Global.MostRecentSiteId);
                    cUtilities.Log("Most Recent SiteId Loaded");
                }
                else
                {
                    On_Site_Changed(Global.Current_Site.siteid.ToString());
                }
                cUtilities.Log("About to set UpdateLabel Visibility");
                Global.MainForm.SetUpdateLabelVisibility();

                ClearScreen();
                Global.MinimizeAfterReceipt = false;

                // The null check is repeated after ClearScreen and SetUpdateLabelVisibility, and
                // if Current_Site is still null at this point the most recent site is selected a
                // second time.
                if (Global.Current_Site == null)
                {
                    Global.MainForm.SelectSite(Global.MostRecentSiteId);
                    On_Site_Changed(Global.MostRecentSiteId);
                    cUtilities.Log("Most Recent SiteId Loaded Again");
                }

                cUtilities.Log("About to call disconnect_emv_device_for_SharedPinpadMode()");
                Global.disconnect_emv_device_for_SharedPinpadMode();

                // An existing current payment method set is kept here; only a null one is replaced
                // by the first entry of TransTypeButtonSets.
                if (PaymentMethodButtonSet.Current == null)
                {
                    cUtilities.Log("About to set current Payment Method Button Set");
                    PaymentMethodButtonSet.Current = PaymentMethodButtonSet.TransTypeButtonSets[0];
                }

                Apply_Button_Rules(PaymentMethodButtonSet);

                txtAccount.ReadOnly = false;
                txtRouting.ReadOnly = false;
                txtCheckNumber.ReadOnly = false;
                txtAccount.ReadOnly = false;

                cUtilities.Log("About to enable checkReader");
                Enable_CheckReader();

                cUtilities.Log("Setting Payment Method Set to Credit card");
                PaymentMethodButtonSet.Select(0);

                if (Global.Current_Site != null)
                {
                    cUtilities.Log("Calculating ECC/CER Flags and Loading ComboBoxes");
                    // Example: checkroute "CER" gives true only while the current set is not
                    // TransTypeButtonSets[0]; with that first set current, or with any other
                    // route, the flag is false. The flag is the third argument to the state
                    // loader.
                    bool ecceer =
                        (Global.Current_Site.checkroute == "ECC" || Global.Current_Site.checkroute == "CER") &&
                        PaymentMethodButtonSet.Current != PaymentMethodButtonSet.TransTypeButtonSets[0];
                    cUtilities.load_states_into_combobox(cmbState, true, ecceer);
                    cUtilities.load_countries_into_combobox(cmbCountry);

                    cUtilities.Log("Clicking CreditCard Auth Button");
                    Find_And_Click_TransTypeButton("Auth");
                }

                // Index 0 is chosen when allowDuplicates equals true, and index 1 for any other
                // value.
                cmbAllowDups.SelectedIndex = cConfiguration.allowDuplicates.Equals(true) ? 0 : 1;

                // The pending flag is cleared before the request is loaded, so a second embed does
                // not load the same request again. The button click and resize run inside
                // try/finally so the layout freeze is popped even when they throw.
                if (Global.XMLRequest_Pending)
                {
                    cUtilities.Log("XML Request Pending");
                    Global.XMLRequest_Pending = false;

                    try
                    {
                        pushFreezeLayout();
                        Resize_Form_Controls();

                        Click_Top_Allowed_Payment_Button();
                    }
                    finally
                    {
                        popFreezeLayout();
                    }

                    cUtilities.Log("Loading form fields from XML ");
                    // Fields are filled from the request only after the top allowed payment button
                    // has been clicked, so the request's values are loaded onto the screen that
                    // click left in place.
                    LoadFromXMLRequest(Global.XMLRequest);

                }
                else
                {
                    cUtilities.Log("No XML Request Pending");
                    Find_And_Click_TransTypeButton("Auth");

                    // When an XML logon exists, the credit card method is clicked and the credit
                    // sale select handler runs before the route-based choice below.
                    if (Global.xmllogon.Exists)
                    {
                        cUtilities.Log("Clicking btnCreditCards Button");
                        btnCreditCards.PerformClick();
                        CreditCard_Sale_OnSelect();
                    }

                    try
                    {
                        pushFreezeLayout();
                        Resize_Form_Controls();
                        // Payment method preference: credit route, then check route, then gift
                        // route, with credit cards as the fallback. Example: creditroute empty and
                        // checkroute "ECC" clicks btnChecks. With no current site, nothing is
                        // clicked here.
                        if (Global.Current_Site != null)
                        {
                            if (!string.IsNullOrEmpty(Global.Current_Site.creditroute))
                            {
                                btnCreditCards.PerformClick();
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(Global.Current_Site.checkroute))
                                {
                                    btnChecks.PerformClick();
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(Global.Current_Site.giftroute))
                                    {
                                        btnGiftCards.PerformClick();
                                    }
                                    else
                                    {
                                        btnCreditCards.PerformClick();
                                    }
                                }
                            }

                            // The first permitted transaction type wins in the order sale, auth,
                            // force, void, credit; with none permitted, btnTransType01 is clicked
                            // anyway. On_Site_Changed uses the same order.
                            if (Global.UserSettings.allowsale)
                            {
                                btnTransType01.PerformClick();
                            }
                            else if (Global.UserSettings.allowauth)
                            {
                                btnTransType02.PerformClick();
                            }
                            else if (Global.UserSettings.allowforce)
                            {
                                btnTransType03.PerformClick();
                            }
                            else if (Global.UserSettings.allowvoid)
                            {
                                btnTransType04.PerformClick();
                            }
                            else if (Global.UserSettings.allowcredit)
                            {
                                btnTransType05.PerformClick();
                            }
                            else
                            {
                                btnTransType01.PerformClick();
                            }
                        }
                    }
                    finally
                    {
                        popFreezeLayout();
                    }
                } // NO XML Request Pending

                Global.MainForm.SetUpdateLabelVisibility();

                TxtAmountLog("frmPointOfSale.ONEMBED");

                // Focus goes to the card number when the amount text converts to a non-zero
                // number, and to the amount field when it converts to zero. Example: "12.50"
                // focuses txtCardNumber, "0" focuses txtAmount.
                if (cUtilities.safe_str_to_double(txtAmount.Text) != 0)
                {
                    txtCardNumber.Focus();
                }
                else
                {
                    txtAmount.Focus();
                }
                // The validator is called directly with txtAmount as sender, so the amount is
                // checked once on embed without waiting for an edit.
                clientside_validate(txtAmount, EventArgs.Empty);

            }
            finally
            {
                // Runs whether the try succeeded or threw, so a failed embed still leaves the
                // error label empty and tabFields centred in pnlFields.
                lblError.Text = "";
                CenterTabFields();
            }

        }

        /// <summary>
        /// Repeats OnEmbed's focus choice. In file processing it works out whether to auto-submit;
        /// otherwise it asks cPinpadRebooter to reboot the pinpad if needed at startup and then
        /// switches between keyed and swipe/chip mode according to the site.
        /// </summary>
        public override void AfterEmbed()
        {
            cUtilities.Log("Entering frmPointOfSale.AfterEmbed Method");

            if (cUtilities.safe_str_to_double(txtAmount.Text) != 0)
            {
                txtCardNumber.Focus();
            }
            else
            {
                txtAmount.Focus();
            }

            if (Global.Current_Trx_Is_FileProcessing)
            {
                cUtilities.Log("Calculating AutoSubmit");
                // Precedence: the configuration value is the default, a non-blank logon autosubmit
                // replaces it, and a non-blank request autosubmit replaces both. Blank or
                // whitespace values leave the earlier value in place.
                var autosubmit_possible = cConfiguration.autosubmit;
                if (!string.IsNullOrWhiteSpace(Global.xmllogon.autosubmit))
                {
                    autosubmit_possible = cUtilities.safe_str_to_bool(Global.xmllogon.autosubmit);
                }
                if (!string.IsNullOrWhiteSpace(Global.XMLRequest.autosubmit))
                {
                    autosubmit_possible = cUtilities.safe_str_to_bool(Global.XMLRequest.autosubmit);
                }
                if (autosubmit_possible && Global.XMLRequest != null)
                {
                    // Payment types are compared upper-cased, so "Check" or "gift card" also turn
                    // auto-submit off; only other payment types keep it on.
                    if (Global.XMLRequest.paymenttype.ToUpper() == "CHECK")
                        autosubmit_possible = false;
                    else if (Global.XMLRequest.paymenttype.ToUpper() == "GIFT CARD")
                        autosubmit_possible = false;
                }
                if (autosubmit_possible)
                {
                    cUtilities.Log("AutoSubmit is true.  Validating Required Fields");
                    test_to_enable_submit();
                    Application.DoEvents();     // allow the test_to_enable to complete
                    if (btnSubmit.Enabled)
                    {
                        // Checking Enabled here affects only the log line; the click below follows
                        // in both cases.
                        cUtilities.Log("Required Fields Validated");
                    }

                    cUtilities.Log("Performing AutoSubmit's btnSubmit Click()");
                    btnSubmit.PerformClick();
                }
            }
            else
            {
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.startup, Global, false, false);
                // Direct marketing and ecommerce sites go to keyed mode. Other sites go to
                // swipe/chip only when creditroute is non-blank and is none of the three listed
                // values; otherwise the mode buttons are left as they are.
                if (is_directmarketing() || is_ecommerce())
                {
                    cUtilities.Log("Switching to key mode because current site is direct marketing or ecommerce");
                    btnModeKeyed.PerformClick();
                }
                else if (Global.Current_Site != null)
                {
                    if (!string.IsNullOrWhiteSpace(Global.Current_Site.creditroute) &&
                        Global.Current_Site.creditroute != "XXX" &&
                        Global.Current_Site.creditroute != "YYY" &&
                        Global.Current_Site.creditroute != "ZZZ")
                    {
                        cUtilities.Log("Switching to swipe mode because current site is NOT direct marketing or ecommerce");
                        btnModeSwipeChip.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// Always returns true. The check reader handler stays attached unless the reader type is
        /// configured empty, the clerk label is reset, and the current transaction is cleared only
        /// when the next form's name differs ignoring case; for example "frmPointOfSale" followed
        /// by "FRMPOINTOFSALE" keeps the transaction.
        /// </summary>
        public override bool OnUnEmbed(string next_embedded_formname)
        {
            Disable_CheckReader();
            lblClerkname.Text = "...";

            if (Global.Current_Embedded_Form_Name.ToUpper() != next_embedded_formname.ToUpper())
            {
                Global.Current_Trx.Clear();
            }
            return true;
        }

        /// <summary>
        /// Only uppercase 'O' and 'E' are recognised; any other character, including lowercase 'o'
        /// or 'e', gives Parity.None. Mark and Space parity are never returned.
        /// </summary>
        public Parity Char2Parity(char p)
        {
            if (p == 'O')
                return System.IO.Ports.Parity.Odd;
            if (p == 'E')
                return System.IO.Ports.Parity.Even;
            return System.IO.Ports.Parity.None;
        }

        /// <summary>
        /// Maps 3 to OnePointFive, 2 to Two and 0 to None; every other value, including 1 and
        /// negatives, gives One.
        /// </summary>
        public StopBits Int2StopBits(int sb)
        {
            if (sb == 3)
                return StopBits.OnePointFive;
            if (sb == 2)
                return StopBits.Two;
            if (sb == 0)
                return StopBits.None;
            return StopBits.One;
        }

        /// <summary>
        /// Acts only when the reader type string is exactly "USB Serial MICR"; any other value
        /// leaves the port untouched. The SerialPort is created once and reused on every later
        /// call.
        /// </summary>
        public void Enable_CheckReader()
        {
            if (cConfiguration.checkreader_type == "USB Serial MICR")
            {
                try
                {
                    if (CheckReader == null)
                    {
                        // The baud rate is parsed from configuration with 9600 passed as the
                        // fallback; parity and stop bits go through Char2Parity and Int2StopBits.
                        CheckReader = new SerialPort(
                            cConfiguration.checkreader_port,
                            cUtilities.safe_str_to_int(cConfiguration.checkreader_baud, 9600),
                            Char2Parity(cConfiguration.checkreader_parity),
                            cConfiguration.checkreader_databits,
                            Int2StopBits(cConfiguration.checkreader_stopbits));
                    }
                    // Removing before adding keeps exactly one subscription of the handler however
                    // many times this method runs.
                    CheckReader.DataReceived -= CheckReader_DataReceived;
                    CheckReader.DataReceived += CheckReader_DataReceived;
                    // The port stays open across un-embeds (Disable_CheckReader), so it is opened
                    // only when it is not open yet.
                    if (CheckReader.IsOpen)
                        return;
                    // SerialPort.Open throws when the named port is absent or already in use; the
                    // catch below reports that. CheckReader stays assigned but closed, so the next
                    // call retries Open on the same object.
                    CheckReader.Open();
                    // Mono's SerialPort holds DataReceived but never raises it; there a watcher
                    // raises the handler while bytes wait on the open port.
                    if (Type.GetType("Mono.Runtime") != null)
                        new Thread(WatchCheckReader) { IsBackground = true }.Start(CheckReader);
                }
                catch (Exception ex)
                {
                    // Every exception in this block, from the constructor, the subscription or
                    // Open, produces the same announcement and a log line with the message.
                    FlatDialog.Announcement("The Terminal is configured to have MICR Check Reader attached, but no such hardware can be found.");
                    cUtilities.Log("Exception in Enable_CheckReader() : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Exceptions from Close are only logged. When Close throws, the handler removal after it
        /// is skipped, so the handler stays attached.
        /// </summary>
        public void Disable_CheckReader()
        {
            try
            {
                // The port is closed only when the reader type is configured as empty. With a MICR
                // reader configured, the port stays open across un-embeds, and Enable_CheckReader
                // keeps it.
                if (cConfiguration.checkreader_type == "" && CheckReader != null)
                {
                    CheckReader.Close();
                    CheckReader.DataReceived -= CheckReader_DataReceived;
                }
            }
            catch (Exception ex)
            {
                cUtilities.Log("Exception in Disable_CheckReader() : " + ex.Message);
            }
        }

        /// <summary>
        /// Polls the open port every 50 ms and calls the data handler on this background thread
        /// with null event args whenever bytes are waiting. The handler reads from the CheckReader
        /// field, not from this argument. The loop ends when the port closes or any exception
        /// occurs.
        /// </summary>
        private void WatchCheckReader(object port)
        {
            SerialPort reader = (SerialPort)port;
            try
            {
                while (reader.IsOpen)
                {
                    if (reader.BytesToRead > 0)
                        CheckReader_DataReceived(reader, null);
                    Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                // A reader that goes away (unplugged, hung up) ends the watch.
                cUtilities.Log("Exception in WatchCheckReader() : " + ex.Message);
            }
        }


        #region Thread Safe Control Updates
        /*
         * Device events may arrive on their own thread.  However, any attempt to
         * update a WINFORM control directly from another thread will result in an Exception.  To avoid this,
         * we are using thread-safe delegates to update controls from within those threads.
         */
         
        public void SafelySetTextBox(string newvalue, TextBox textbox)
        {
            // Ensure that the thread we are running on is the thread the form was created on.
            MethodInvoker MyInvoker = () => textbox.Text = newvalue;
            // BeginInvoke queues the assignment to the thread that created the control and returns
            // at once, so the text is not yet set when this method returns. Queued calls run in
            // the order they were posted. The control must already have a window handle.
            textbox.BeginInvoke(MyInvoker);
        }

        public void SafelySetTextBoxVisibility(bool visibility, TextBox textbox)
        {
            MethodInvoker MyInvoker = () => textbox.Visible = visibility;
            // Same queued pattern as SafelySetTextBox, applied to Visible.
            textbox.BeginInvoke(MyInvoker);
        }

        public void SafelySetTextBoxEnabled(bool enabled, TextBox textbox)
        {
            MethodInvoker MyInvoker = () => textbox.Enabled = enabled;
            // Same queued pattern, applied to Enabled.
            textbox.BeginInvoke(MyInvoker);
        }

        public void SafelySetTextBoxReadOnly(bool read_only, TextBox textbox)
        {
            MethodInvoker MyInvoker = () => textbox.ReadOnly = read_only;
            // Same queued pattern, applied to ReadOnly.
            textbox.BeginInvoke(MyInvoker);
        }

        public void SafelySetLabelVisibility(bool visibility, Label label)
        {
            MethodInvoker MyInvoker = () => label.Visible = visibility;
            // Same queued pattern for a label's Visible property.
            label.BeginInvoke(MyInvoker);
        }

        /// <summary>
        /// Copies txtDriversLicense's visibility into the txtDriversLicenseFocused field on the UI
        /// thread; the field holds the new value only after the queued call has run.
        /// </summary>
        public void RefreshtxtDriversLicenseFocused()
        {
            MethodInvoker MyInvoker = () => txtDriversLicenseFocused = txtDriversLicense.Visible;
            txtDriversLicense.BeginInvoke(MyInvoker);
        }

        #endregion


        #region OnSelect() Methods / MICR Handling

        /// <summary>
        /// Each call takes whatever text is buffered at that moment, so a single scan can arrive
        /// across more than one call. With a capture object present, text that passes its IsValid
        /// check for its track type goes to Submit and never reaches txtMICR.
        /// </summary>
        private void CheckReader_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            /*
             * DataReceived() is always called on a separate thread, so all
             * attempts to update the form go through a delegate.  We might be entering or leaving
             * SwipeAhead Fulfillment at any given time.
             */
            string newtrack = CheckReader.ReadExisting();

            // With no capture object, or when the capture rejects the text, the text is placed in
            // txtMICR and HandleMICRLoad is queued after it.
            if (Global.capture != null)
            {
                if (Global.capture.IsValid(newtrack, Global.capture.TrackType))
                {
                    Global.capture.Submit(newtrack);
                }
                else
                {
                    // SafelySetTextBox only queues the assignment, so HandleMICRLoad is queued
                    // after it and reads txtMICR once it holds newtrack.
                    SafelySetTextBox(newtrack, txtMICR);
                    txtMICR.BeginInvoke((MethodInvoker)HandleMICRLoad);
                }
            }
            else
            {
                SafelySetTextBox(newtrack, txtMICR);
                txtMICR.BeginInvoke((MethodInvoker)HandleMICRLoad);
            }
        }

        #endregion


        /// <summary>
        /// Refreshes the credit card buttons and button rules, and then, when a site is current,
        /// reloads the state and country lists, corrects the check payment method, clicks the top
        /// allowed payment button when an OnSelect handler is set, chooses keyed or swipe mode and
        /// clicks the first permitted transaction type.
        /// </summary>
        private void On_Site_Changed(string SiteId)
        {
            pushFreezeLayout();

            update_creditcard_buttons(Global);
            Apply_Button_Rules(PaymentMethodButtonSet);

            if (Global.Current_Site != null)
            {
                // Unlike OnEmbed, the flag here depends only on the check route: "ECC" or "CER"
                // gives true regardless of which payment method set is current.
                bool ecceer = Global.Current_Site.checkroute == "ECC" || Global.Current_Site.checkroute == "CER";

                cUtilities.load_states_into_combobox(cmbState, true, ecceer);
                cUtilities.load_countries_into_combobox(cmbCountry);

                Test_Current_Payment_Method_Against_Current_Site_Rules();

                // The top allowed payment button is clicked only when CurrentOnSelect is already
                // set; otherwise the payment method stays as it is.
                if (CurrentOnSelect != null)
                {
                    Click_Top_Allowed_Payment_Button();
                }

                // Same mode rule as AfterEmbed: keyed for direct marketing or ecommerce,
                // swipe/chip for a non-blank credit route outside the three listed values,
                // otherwise unchanged.
                if (is_directmarketing() || is_ecommerce())
                {
                    cUtilities.Log("Switching to key mode because current site is direct marketing or ecommerce");
                    btnModeKeyed.PerformClick();
                }
                else if (Global.Current_Site != null)
                {
                    if (!string.IsNullOrWhiteSpace(Global.Current_Site.creditroute) &&
                        Global.Current_Site.creditroute != "XXX" &&
                        Global.Current_Site.creditroute != "YYY" &&
                        Global.Current_Site.creditroute != "ZZZ")
                    {
                        cUtilities.Log("Switching to swipe mode because current site is NOT direct marketing or ecommerce");
                        btnModeSwipeChip.PerformClick();
                    }
                }

                // Same permission order as OnEmbed: sale, auth, force, void, credit, then
                // btnTransType01 as the fallback.
                if (Global.UserSettings.allowsale)
                {
                    btnTransType01.PerformClick();
                }
                else if (Global.UserSettings.allowauth)
                {
                    btnTransType02.PerformClick();
                }
                else if (Global.UserSettings.allowforce)
                {
                    btnTransType03.PerformClick();
                }
                else if (Global.UserSettings.allowvoid)
                {
                    btnTransType04.PerformClick();
                }
                else if (Global.UserSettings.allowcredit)
                {
                    btnTransType05.PerformClick();
                }
                else
                {
                    btnTransType01.PerformClick();
                }
            }

            popFreezeLayout();
        }

        /// <summary>
        /// Acts only while the current payment method set's text is "Checks" and a site is loaded.
        /// A blank or "ECC" check route calls btnPaymentMethod_Click(0); every other route calls
        /// btnPaymentMethod_Click(1) and then applies the processor's default SEC code.
        /// </summary>
        private void Test_Current_Payment_Method_Against_Current_Site_Rules()
        {
            if (PaymentMethodButtonSet.Current != null && PaymentMethodButtonSet.Current.ButtonText == "Checks" && Global.Current_Site != null)
            {
                if (string.IsNullOrWhiteSpace(Global.Current_Site.checkroute) || Global.Current_Site.checkroute == "ECC")
                {
                    btnPaymentMethod_Click(0);
                }
                else
                {
                    btnPaymentMethod_Click(1);
                    Apply_SecCode(Get_Processor_Default_SecCode());
                }
            }
        }

        /// <summary>
        /// The base handler runs first so Font.Size already holds the new font before the SEC code
        /// buttons are resized from it. lblTotal is then kept exactly as wide as txtAmount.
        /// </summary>
        public override void OnFontChange()
        {
            pushFreezeLayout();

            base.OnFontChange();

            Update_Button_Widths();
            Update_SecCode_Button_Fonts();
            lblTotal.Width = txtAmount.Width;
            popFreezeLayout();
        }

        /// <summary>
        /// Convert.ToInt16 rounds the float font size to the nearest whole number, with halves
        /// going to the even value. Example: 9.75 gives 10 and 8.5 gives 8.
        /// </summary>
        public void Update_SecCode_Button_Fonts(bool force_visible = false)
        {
            Change_Font_Size(btnSecCode01, Convert.ToInt16(Font.Size));
            Change_Font_Size(btnSecCode02, Convert.ToInt16(Font.Size));
            Change_Font_Size(btnSecCode03, Convert.ToInt16(Font.Size));
            Change_Font_Size(btnSecCode04, Convert.ToInt16(Font.Size));
            Change_Font_Size(btnSecCode05, Convert.ToInt16(Font.Size));
            Change_Font_Size(btnSecCode06, Convert.ToInt16(Font.Size));

            // The panel is re-measured only while it is visible or when force_visible is passed;
            // re-measuring also makes it visible.
            if (pnlSecCodes.Visible || force_visible)
            {
                Update_SecCodes_Panel_Height();
            }
        }

        /// <summary>
        /// A button counts as visible when its text is non-blank. The height starts at 10 and adds
        /// each visible button's height plus 2. Example: three visible buttons 30 high give 10 + 3
        /// × 32 = 106. The panel is shown even when every text is blank, at height 10.
        /// </summary>
        public void Update_SecCodes_Panel_Height()
        {
            var visible01 = !string.IsNullOrWhiteSpace(btnSecCode01.Text);
            var visible02 = !string.IsNullOrWhiteSpace(btnSecCode02.Text);
            var visible03 = !string.IsNullOrWhiteSpace(btnSecCode03.Text);
            var visible04 = !string.IsNullOrWhiteSpace(btnSecCode04.Text);
            var visible05 = !string.IsNullOrWhiteSpace(btnSecCode05.Text);
            var visible06 = !string.IsNullOrWhiteSpace(btnSecCode06.Text);

            var newHeight = 10;
            if (visible01) newHeight += btnSecCode01.Height + 2;
            if (visible02) newHeight += btnSecCode02.Height + 2;
            if (visible03) newHeight += btnSecCode03.Height + 2;
            if (visible04) newHeight += btnSecCode04.Height + 2;
            if (visible05) newHeight += btnSecCode05.Height + 2;
            if (visible06) newHeight += btnSecCode06.Height + 2;

            pnlSecCodes.Height = newHeight;
            pnlSecCodes.Visible = true;

            btnSecCode01.Visible = visible01;
            btnSecCode02.Visible = visible02;
            btnSecCode03.Visible = visible03;
            btnSecCode04.Visible = visible04;
            btnSecCode05.Visible = visible05;
            btnSecCode06.Visible = visible06;
        }

        #region Controlling Size and Rendering Layout

        /*
         * Proceed with caution.  The Main Window and embedded forms may all be resized by
         * the user at Run-time, and so the relationships between certain things can get
         * incorrectly stretched out.  Comboboxes, for example.
         * 
         *      NO        NO     NO                         Cmb   ^^
         *    [ __________ ]  [___]    should become:     [____]  ||
         *     <Enter MICR>   <****>                        MICR  vv 
         *    ^^^^^^^^^^^^^^^^^^^^^                     ................ 
         *    this combobox is not allowed to           this label's height be the same 
         *    have twice the standard height.           as the combobox's height.
         * 
         */

        private void frmPointOfSale_Resize(object sender, EventArgs e)
        {
            // The freeze stops the repositioning from laying the form out again in the middle of
            // the update.
            pushFreezeLayout();
            Update_Input_Field_Positions();
            popFreezeLayout();
        }

        /// <summary>
        /// Hidden buttons never raise the maximum. Example: current 75 and a visible button 80 wide
        /// returns 80; a hidden button 120 wide returns 75.
        /// </summary>
        public int Button_Is_Bigger(Button button, int current_widest)
        {
            if (button.Width > current_widest && button.Visible)
            {
                current_widest = button.Width;
            }
            return current_widest;
        }

        /// <summary>
        /// The field column width used by Update_Input_Field_Positions is taken from
        /// lblBusinessCheck's width.
        /// </summary>
        private int widest_fields()
        {
            return lblBusinessCheck.Width;
        }

        /// <summary>
        /// The label column width used by Update_Input_Field_Positions is taken from
        /// pnlExpireDateCvv2's width, which that method sets earlier in the same call.
        /// </summary>
        private int widest_labels()
        {
            return pnlExpireDateCvv2.Width;
        }

        /// <summary>
        /// In file processing the mode buttons are repainted only for check or gift card requests;
        /// a null payment type counts as neither. Example: file processing with a "Credit" request
        /// skips painting and ShowOrHideFields. Surcharge handling runs in every case.
        /// </summary>
        public void update_mode_buttons()
        {
            var isFileProcessing = Global.Current_Trx_Is_FileProcessing;
            if (isFileProcessing && Global.XMLRequest != null)
            {
                isFileProcessing = (Global.XMLRequest.paymenttype ?? "").ToUpper() == "CHECK" || 
                                   (Global.XMLRequest.paymenttype ?? "").ToUpper() == "GIFT CARD";
            }
            if (!isFileProcessing)
            {
                // Keyed mode is highlighted when keyed mode is set or when a card number or ticket
                // has been typed; otherwise swipe/chip is highlighted.
                if (KeyedTransactionMode || !String.IsNullOrWhiteSpace(txtCardNumber.Text) || !String.IsNullOrWhiteSpace(txtTicket.Text))
                {
                    cTransTypeButton.Paint_Selected(btnModeKeyed);
                    cTransTypeButton.Paint_UnSelected(btnModeSwipeChip);
                }
                else
                {
                    cTransTypeButton.Paint_UnSelected(btnModeKeyed);
                    cTransTypeButton.Paint_Selected(btnModeSwipeChip);
                }
                ShowOrHideFields();
            }
            Handle_Surcharge_Fields();
        }

        /// <summary>
        /// Without forced surcharge, the panel and label are enabled only when the site's surcharge
        /// is active and the auto-surcharge combo is not at index 0; the combo follows
        /// surcharge_active. Forced surcharge resets the combo to 0 and disables everything. With
        /// no site, the combo is enabled and the panel follows the index.
        /// </summary>
        private void Handle_Surcharge_Fields()
        {
            if (Global != null && Global.Current_Site != null)
            {
                if (!Global.Current_Site.force_surcharge)
                {
                    pnlSurcharge.Enabled = 
                        lblSurcharge.Enabled = 
                        Global.Current_Site.surcharge_active && cmbAutoSurcharge.SelectedIndex != 0;
                    cmbAutoSurcharge.Enabled = Global.Current_Site.surcharge_active;
                }
                else
                {
                    cmbAutoSurcharge.SelectedIndex = 0;
                    txtSurchargeAmount.Text = "";
                    cmbAutoSurcharge.Enabled = false;
                    pnlSurcharge.Enabled = false;
                }
            }
            else
            {
                cmbAutoSurcharge.Enabled = true;
                pnlSurcharge.Enabled = (cmbAutoSurcharge.SelectedIndex != 0);
            }

            // Whichever case applied, a disabled panel leaves no leftover surcharge amount.
            if (!pnlSurcharge.Enabled) txtSurchargeAmount.Text = "";
        }

        /// <summary>
        /// Every payment method, SEC code and transaction type button, plus Submit, Clear and
        /// Cancel, gets the width of the widest visible one in those first three groups, with
        /// btnCreditCards' width as the starting value even when it is hidden. The SEC code panel
        /// is 10 wider than the buttons.
        /// </summary>
        public void Update_Button_Widths()
        {
            int widest = btnCreditCards.Width;
            widest = Button_Is_Bigger(btnCreditCards, widest);
            widest = Button_Is_Bigger(btnChecks, widest);
            widest = Button_Is_Bigger(btnLoyalty, widest);
            widest = Button_Is_Bigger(btnGiftCards, widest);

            widest = Button_Is_Bigger(btnSecCode01, widest);
            widest = Button_Is_Bigger(btnSecCode02, widest);
            widest = Button_Is_Bigger(btnSecCode03, widest);
            widest = Button_Is_Bigger(btnSecCode04, widest);
            widest = Button_Is_Bigger(btnSecCode05, widest);
            widest = Button_Is_Bigger(btnSecCode06, widest);

            widest = Button_Is_Bigger(btnTransType01, widest);
            widest = Button_Is_Bigger(btnTransType02, widest);
            widest = Button_Is_Bigger(btnTransType03, widest);
            widest = Button_Is_Bigger(btnTransType04, widest);
            widest = Button_Is_Bigger(btnTransType05, widest);

            widest = Button_Is_Bigger(btnTransType06, widest);
            widest = Button_Is_Bigger(btnTransType07, widest);
            widest = Button_Is_Bigger(btnTransType08, widest);
            widest = Button_Is_Bigger(btnTransType09, widest);

            btnCreditCards.Width = widest;
            btnChecks.Width = widest;
            btnLoyalty.Width = widest;
            btnGiftCards.Width = widest;

            btnSecCode01.Width = widest;
            btnSecCode02.Width = widest;
            btnSecCode03.Width = widest;
            btnSecCode04.Width = widest;
            btnSecCode05.Width = widest;
            btnSecCode06.Width = widest;
            pnlSecCodes.Width = widest + 10;

            btnTransType01.Width = widest;
            btnTransType02.Width = widest;
            btnTransType03.Width = widest;
            btnTransType04.Width = widest;
            btnTransType05.Width = widest;
            btnTransType06.Width = widest;
            btnTransType07.Width = widest;
            btnTransType08.Width = widest;
            btnTransType09.Width = widest;

            btnSubmit.Width = widest;
            btnClear.Width = widest;
            btnCancel.Width = widest;

            update_mode_buttons();

            // This is a special case because if this code is running on the first layout,
            // the is_directmarketing() call will cause RenderScreen to be called, and
            // subsequently an InfiniteRecursionException.
            int mode_width = btnModeSwipeChip.Width;
            // The two mode buttons are sized to each other only, not to the common width above.
            mode_width = Button_Is_Bigger(btnModeKeyed, mode_width);

            btnModeSwipeChip.Width = btnModeKeyed.Width = mode_width;

            // position buttons that get clicked by the user
            if (btnCancel.Visible)
            {
                pnlButtons.Width = btnCancel.Right + 5;
            }
            else
            {
                pnlButtons.Width = btnClear.Right + 5;
            }

            // Update_Input_Field_Positions sets pnlButtons' width again from the button positions,
            // replacing the value assigned just above.
            Update_Input_Field_Positions();
        }

        /// <summary>
        /// Chains fields left to right and sizes each panel around them. Example for the buttons:
        /// Submit at Left 10 and all three 100 wide gives Clear at 120, Cancel at 230 and
        /// pnlButtons 340 wide with Cancel visible.
        /// </summary>
        public void Update_Input_Field_Positions()
        {

            // position surcharge fields
            lblSurchargeLimit.Left = txtSurchargeAmount.Left + txtSurchargeAmount.Width + 5;
            pnlSurcharge.Width = lblSurchargeLimit.Left + lblSurchargeLimit.Width + 5;
            pnlSurcharge.Height = txtSurchargeAmount.Height + (txtSurchargeAmount.Top * 2);
            // Centres the limit label vertically. Example: text box 20 high at Top 4 gives a panel
            // 28 high; a label 13 high then sits at (28 − 13) / 2 = 7.
            lblSurchargeLimit.Top = (pnlSurcharge.Height - lblSurchargeLimit.Height) / 2;

            // position expire date and cvv2 fields
            cmbExpYear.Left = cmbExpMonth.Left + cmbExpMonth.Width + 10;
            lblCvv2.Left = cmbExpYear.Left + cmbExpYear.Width + 10;
            txtCvv2.Left = lblCvv2.Left + lblCvv2.Width + 10;
            pnlExpireDateCvv2.Width = txtCvv2.Left + txtCvv2.Width + 20;
            pnlExpireDateCvv2.Height = (cmbExpYear.Top * 2) + cmbExpYear.Height;

            // position date of birth fields
            txtDOBdd.Left = txtDOBmm.Left + txtDOBmm.Width + txtDOBmm.Top;
            txtDOByyyy.Left = txtDOBdd.Left + txtDOBdd.Width + txtDOBmm.Top;
            pnlDOB.Width = txtDOBmm.Width + txtDOBdd.Width + txtDOByyyy.Width + (3 * txtDOBmm.Top);
            pnlDOB.Height = (txtDOBmm.Top * 2) + txtDOBmm.Height;

            // position name fields
            txtLastName.Left = txtFirstName.Left + txtFirstName.Width + txtFirstName.Top;
            pnlName.Width = txtLastName.Left + txtLastName.Width + 2 * txtFirstName.Top;
            pnlName.Height = (txtLastName.Top * 2) + txtLastName.Height;


            // position buttons that get clicked by the user
            btnClear.Left = (btnSubmit.Left * 2) + btnSubmit.Width;
            btnCancel.Left = btnSubmit.Left + btnClear.Left + btnClear.Width;

            if (btnCancel.Visible)
            {
                pnlButtons.Width = btnSubmit.Left + btnCancel.Left + btnCancel.Width;
            }
            else
            {
                pnlButtons.Width = btnSubmit.Left + btnClear.Left + btnClear.Width;
            }

            // pnlButtons is centred in the zone before the zone is resized to end 5 pixels past
            // pnlButtons, so the centring uses the zone's old width.
            pnlButtons.Left = (pnlButtonZone.Width - pnlButtons.Width) / 2;
            pnlButtonZone.Width = pnlButtons.Left + pnlButtons.Width + 5;



            // Integer division truncates the centring offset: pnlFields 501 wide and tabFields 300
            // wide give Left 100. A tabFields wider than pnlFields gets a negative Left.
            tabFields.Width = widest_labels() + widest_fields();
            tabFields.Left = (pnlFields.Width - tabFields.Width) / 2;

            lblError.Width = tabFields.Width - 20;

        }

        public void CenterTabFields()
        {
            // Recentres using the current widths without recalculating tabFields' width.
            tabFields.Left = (pnlFields.Width - tabFields.Width) / 2;
        }

        /// <summary>
        /// Every control is shown when its name is in the visible or read-only list. Only names in
        /// cPOSDefinition.Inputs also get their editability set: text boxes through ReadOnly, combo
        /// boxes through Enabled, and any input through DisableControl or EnableControl.
        /// </summary>
        public void RenderControl(cPOSFieldList fields, Control control)
        {
            control.Visible = fields.VisibleFields.Contains(control.Name) || fields.ReadOnlyFields.Contains(control.Name);

            if (cPOSDefinition.Inputs.Contains(control.Name))
            {
                var read_only = fields.ReadOnlyFields.Contains(control.Name);
                if (control is TextBox)
                {
                    // Set the Amount Field to ReadOnly when in File Transfer Mode
                    if (Global.Current_Trx_Is_FileProcessing )
                    {
                        // During file processing the amount box, matched by name ignoring case, is
                        // read-only whatever the field lists say.
                        if (control.Name.ToUpper() == "TXTAMOUNT")
                        {
                            ((TextBox)control).ReadOnly = true;
                        }
                        else
                        {
                            ((TextBox)control).ReadOnly = read_only;
                        }
                    }
                    else
                    {
                        ((TextBox)control).ReadOnly = read_only;
                    }
                }
                else if (control is ComboBox)
                {
                    ((ComboBox)control).Enabled = !read_only;
                }

                if (read_only)
                {
                    cUtilities.DisableControl(control);
                }
                else
                {
                    cUtilities.EnableControl(control);
                }
            }
        }

        /// <summary>
        /// Compares captions ignoring case and returns the first match in the order 01 to 09, or
        /// null when none matches. The caption must not be null, since ToUpper is called on it.
        /// </summary>
        public Button FindTransTypeButtonByText(string caption)
        {
            var searchfor = caption.ToUpper();
            if (btnTransType01.Text.ToUpper() == searchfor) return btnTransType01;
            if (btnTransType02.Text.ToUpper() == searchfor) return btnTransType02;
            if (btnTransType03.Text.ToUpper() == searchfor) return btnTransType03;
            if (btnTransType04.Text.ToUpper() == searchfor) return btnTransType04;
            if (btnTransType05.Text.ToUpper() == searchfor) return btnTransType05;
            if (btnTransType06.Text.ToUpper() == searchfor) return btnTransType06;
            if (btnTransType07.Text.ToUpper() == searchfor) return btnTransType07;
            if (btnTransType08.Text.ToUpper() == searchfor) return btnTransType08;
            if (btnTransType09.Text.ToUpper() == searchfor) return btnTransType09;
            return null;
        }

        /// <summary>
        /// Searches depth first in Controls order. A matching control is added but its own children
        /// are not searched; a non-matching control with children is searched recursively. A null
        /// parent gives an empty list.
        /// </summary>
        public List<Control> FindControls(Control parent, List<string> controlnames)
        {
            var result = new List<Control>();
            if (parent != null && parent.HasChildren)
            {
                foreach (Control child in parent.Controls)
                {
                    if (controlnames.Contains(child.Name))
                    {
                        result.Add(child);
                    }
                    else
                    {
                        if (child.HasChildren)
                        {
                            result.AddRange(FindControls(child, controlnames));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Paints the nine transaction type buttons, then renders each top-level tabFields control
        /// whose name is in cPOSDefinition.All, and then applies the field rules and the level-2
        /// visibilities. The freeze is popped in finally, so an exception does not leave the layout
        /// frozen.
        /// </summary>
        public void RenderScreen(cPOSFieldList fields)
        {
            pushFreezeLayout();     // so we don't hit InfiniteRecursionException

            try
            {
                // A button with blank text is hidden; a button whose text is not in
                // fields.TransTypes, compared case-sensitively, is painted disabled.
                Handle_Tabled_Button_Visibility(btnTransType01, !String.IsNullOrWhiteSpace(btnTransType01.Text), !fields.TransTypes.Contains(btnTransType01.Text), TransTypeButtonSelected(btnTransType01, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType02, !String.IsNullOrWhiteSpace(btnTransType02.Text), !fields.TransTypes.Contains(btnTransType02.Text), TransTypeButtonSelected(btnTransType02, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType03, !String.IsNullOrWhiteSpace(btnTransType03.Text), !fields.TransTypes.Contains(btnTransType03.Text), TransTypeButtonSelected(btnTransType03, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType04, !String.IsNullOrWhiteSpace(btnTransType04.Text), !fields.TransTypes.Contains(btnTransType04.Text), TransTypeButtonSelected(btnTransType04, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType05, !String.IsNullOrWhiteSpace(btnTransType05.Text), !fields.TransTypes.Contains(btnTransType05.Text), TransTypeButtonSelected(btnTransType05, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType06, !String.IsNullOrWhiteSpace(btnTransType06.Text), !fields.TransTypes.Contains(btnTransType06.Text), TransTypeButtonSelected(btnTransType06, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType07, !String.IsNullOrWhiteSpace(btnTransType07.Text), !fields.TransTypes.Contains(btnTransType07.Text), TransTypeButtonSelected(btnTransType07, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType08, !String.IsNullOrWhiteSpace(btnTransType08.Text), !fields.TransTypes.Contains(btnTransType08.Text), TransTypeButtonSelected(btnTransType08, fields.TransTypes));
                Handle_Tabled_Button_Visibility(btnTransType09, !String.IsNullOrWhiteSpace(btnTransType09.Text), !fields.TransTypes.Contains(btnTransType09.Text), TransTypeButtonSelected(btnTransType09, fields.TransTypes));

                foreach (Control c in tabFields.Controls)
                {
                    if (cPOSDefinition.All.Contains(c.Name))
                    {
                        // For a control whose name starts with "pnl", each direct child is
                        // rendered before the panel itself, whether or not the child's name is in
                        // cPOSDefinition.All; grandchildren are not visited.
                        if (c.Name.StartsWith("pnl"))
                        {
                            foreach (Control cc in c.Controls)
                            {
                                RenderControl(fields, cc);
                            }
                        }

                        RenderControl(fields, c);
                    }
                }

                Apply_Field_Rules();
                set_level_2_control_visibilities();
            }
            finally
            {
                popFreezeLayout();
            }
        }

        /// <summary>
        /// With exactly one transaction type listed, a button is selected when its text equals that
        /// entry; for example ["Void"] selects only the Void button. Otherwise the button is
        /// selected when its text equals the current button of the current payment method set.
        /// </summary>
        private bool TransTypeButtonSelected(Button btn, List<string> transtypes)
        {
            if (transtypes.Count == 1)
            {
                return transtypes.Contains(btn.Text);
            }
            return PaymentMethodButtonSet.Current != null && 
                PaymentMethodButtonSet.Current.Current != null && 
                PaymentMethodButtonSet.Current.Current.ButtonText == btn.Text;
        }

        /// <summary>
        /// A greyed button is painted disabled even when it is also selected. Hidden buttons keep
        /// their previous paint.
        /// </summary>
        private void Handle_Tabled_Button_Visibility(Button btn, bool visible, bool greyed, bool selected)
        {
            btn.Visible = visible;
            if (visible)
            {
                if (greyed)         cTransTypeButton.Paint_Disabled(btn);
                else if (selected)  cTransTypeButton.Paint_Selected(btn);
                else                cTransTypeButton.Paint_UnSelected(btn);
            }
        }

        #endregion
    }
}
