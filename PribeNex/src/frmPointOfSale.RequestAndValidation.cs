/*
 * Clears and refills the point-of-sale entry screen, and keeps its amount fields and submit button
 * in step with what the user types. LoadFromXMLRequest calls ClearScreen first and then turns
 * file-processing mode on. It picks the payment method and transaction type by clicking on-screen
 * buttons through Find_And_Click_TransTypeButton, copies billing and expiry values into controls,
 * and stores lodging and hidden values in FileProcessingHotel and FileProcessingHiddenFields. It
 * ends in clientside_validate, which reformats amount, tip and total to two decimals and then
 * calls test_to_enable_submit. The sec-code helpers read the current site's check route to label,
 * paint and select up to six sec-code buttons, using the shared Global.Current_Site, incalc,
 * MagStripe and CurrentSecCode state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

using VeldaTo;
using NorlaZa;
using ObteVex;

using Augusta;

using TaldeTo;

namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {
        #region ClearScreen
         /// <summary>
        /// Clears the Pointofsale screen, including all textfields and combo boxes within it.
        /// </summary>
        public void ClearScreen()
        {
            // Clearing runs in a fixed order: leave file-processing mode, drop the swiped data and
            // error text, reset every listed input, then restore the expiry, allow-duplicates and
            // card-present defaults.
            cUtilities.Log("ClearScreen");

            // Reset mode that now allows only voids and credits
            Global.Current_Trx_Is_FileProcessing = false;
            // The label is hidden here to match the flag turned off just above; LoadFromXMLRequest
            // turns both back on only after it has called this method.
            Global.MainForm.lblFileProcessing.Visible = false;

            // Emptying MagStripe matters because test_to_enable_submit counts a non-blank
            // MagStripe as card data, so a stale swipe would keep Submit enabled.
            MagStripe = "";
            lblError.Text = "";

            // Now loop through the fields looking for text fields, for the panel's children and for the children of embedded panels
            foreach (Control ctrl in tabFields.Controls)
            {

                // Check for normal fields
                if (cPOSDefinition.Inputs.Contains(ctrl.Name))
                {
                    // The name prefix, not the control's type, picks the cast, so every entry in
                    // cPOSDefinition.Inputs named "txt..." must be a TextBox and every "cmb..."
                    // one a ComboBox.
                    if (ctrl.Name.StartsWith("txt"))
                    {
                        (ctrl as TextBox).Text = "";
                    }
                    else if (ctrl.Name.StartsWith("cmb"))
                    {
                        // Setting SelectedIndex to 0 on a combo with no items throws
                        // ArgumentOutOfRangeException, so empty combos are left as they are.
                        if ((ctrl as ComboBox).Items.Count > 0)
                        {
                            (ctrl as ComboBox).SelectedIndex = 0;
                        }
                    }
                } 
 
                // Check for fields embedded in panels. Not all panels are exclusively reserved for input fields, but the names that are allowed are always available up to this point
                else if (cPOSDefinition.Panels.Contains(ctrl.Name))
                {
                    // Loop through all of a panel's children controls
                    foreach (Control slave in (ctrl as Panel).Controls)
                    {
                        // Children of a listed panel are reset by prefix alone, with no check
                        // against cPOSDefinition.Inputs, and only one level of nesting is visited;
                        // controls inside a panel within a panel are not reached.
                        if (slave.Name.StartsWith("txt"))
                        {
                            (slave as TextBox).Text = "";
                        }
                        // This is a separate if rather than an else-if, but a name cannot start
                        // with both "txt" and "cmb", so at most one branch runs for a child.
                        if (slave.Name.StartsWith("cmb"))
                        {
                            if ((slave as ComboBox).Items.Count > 0)
                            {
                                (slave as ComboBox).SelectedIndex = 0;
                            }
                        }
                    }
                }
            } // for each panel on the pos
            // Only a default site id of -1 makes a clear also select site "0" through the main
            // form; any other value leaves the current site selected.
            if (Global.UserSettings.defaultsiteid == -1)
            {
                Global.MainForm.SelectSite("0");
            }

            // Reset expirations due to 9.4 B.7
            load_expdate_comboboxes(false);

            // Month and year are matched by display text built from an int, so a March screen
            // searches for "3", not "03"; the month combo's items must use unpadded text for a
            // match.
            cUtilities.ComboBox_Select_By_DisplayText(cmbExpMonth, DateTime.Now.Month.ToString());
            cUtilities.ComboBox_Select_By_DisplayText(cmbExpYear, DateTime.Now.Year.ToString());
            // In both combos true maps to index 0 and false to index 1, the same layout
            // LoadFromXMLRequest relies on when it sets them from the request.
            cmbAllowDups.SelectedIndex = cConfiguration.allowDuplicates.Equals(true) ? 0 : 1;
            cmbCardPresent.SelectedIndex = cConfiguration.DefaultCardPresent ? 0 : 1;
        }
        #endregion ClearScreen

        #region functions
         /// <summary>
        /// Computes whether the Current_Site is ecommerce
        /// </summary>
        /// <returns></returns>
        public bool is_ecommerce()
        {
            // Each business-type check follows one pattern: compare Current_Site.businesstype with
            // a single digit string and log the outcome. With no current site it returns false and
            // logs nothing.
            if (Global.Current_Site != null)
            {
                // The log line is written on every call, before the return, so each check leaves
                // one entry with the site id and the result.
                cUtilities.Log("Current SiteID " + Global.Current_Site_Id.ToString() + (Global.Current_Site.businesstype == "0" ? " is" : " is not") + " ecommerce");
                return Global.Current_Site.businesstype == "0";
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Computes whether the Current_Site is direct marketing
        /// </summary>
        /// <returns></returns>
        public bool is_directmarketing()
        {
            // Same pattern with "1"; since the six checks test equality against six different
            // strings, at most one of them can be true for a site.
            if (Global.Current_Site != null)
            {
                cUtilities.Log("Current SiteID " + Global.Current_Site_Id.ToString() + (Global.Current_Site.businesstype == "1" ? " is" : " is not") + " direct marketing");
                return Global.Current_Site.businesstype == "1";
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Computes whether the Current_Site is retail
        /// </summary>
        /// <returns></returns>
        public bool is_retail()
        {
            // Same pattern with "2".
            if (Global.Current_Site != null)
            {
                cUtilities.Log("Current SiteID " + Global.Current_Site_Id.ToString() + (Global.Current_Site.businesstype == "2" ? " is" : " is not") + " retail");
                return Global.Current_Site.businesstype == "2";
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Computes whether the Current_Site is restaurant
        /// </summary>
        /// <returns></returns>
        public bool is_restaurant()
        {
            // Same pattern with "3".
            if (Global.Current_Site != null)
            {
                cUtilities.Log("Current SiteID " + Global.Current_Site_Id.ToString() + (Global.Current_Site.businesstype == "3" ? " is" : " is not") + " restaurant");
                return Global.Current_Site.businesstype == "3";
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Computes whether the Current_Site is hotel
        /// </summary>
        /// <returns></returns>
        public bool is_hotel()
        {
            // Same pattern with "4".
            if (Global.Current_Site != null)
            {
                cUtilities.Log("Current SiteID " + Global.Current_Site_Id.ToString() + (Global.Current_Site.businesstype == "4" ? " is" : " is not") + " hotel");
                return Global.Current_Site.businesstype == "4";
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Computes whether the Current_Site is autorental
        /// </summary>
        /// <returns></returns>
        public bool is_autorental()
        {
            // Same pattern with "5"; a businesstype outside "0" to "5" makes every one of the six
            // checks return false.
            if (Global.Current_Site != null)
            {
                cUtilities.Log("Current SiteID " + Global.Current_Site_Id.ToString() + (Global.Current_Site.businesstype == "5" ? " is" : " is not") + " autorental");
                return Global.Current_Site.businesstype == "5";
            }
            else
            {
                return false;
            }
        }
        #endregion functions

        #region LoadFromXMLRequest
        /// <summary>
        /// Turns on File Processing Mode and Loads transaction data from a cXMLRequest that was loaded from an XML file.  This data will have been taken from an order external to TaldeTo.
        /// </summary>
        /// <param name="req"></param>
        public void LoadFromXMLRequest(cXMLRequest req)
        {
            // ClearScreen must run first because it sets file-processing mode off; the flag and
            // label are turned on only after it, and swapping the order would leave the mode off.
            ClearScreen();

            Global.Current_Trx_Is_FileProcessing = true;
            Global.MainForm.lblFileProcessing.Visible = true;

            // The whole request is dumped as XML between two rule lines, so one load can be read
            // back from the log.
            cUtilities.Log("Request File Dump");
            cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");
            // The null guard covers only this dump; everything below reads req's fields directly,
            // so a request object must be passed in.
            if (req != null)
            {
                cUtilities.Log(req.ToXML());
            }
            cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");

            // An explicit siteid is applied before any transaction button is clicked; when it
            // already equals the current site id, SelectSite is not called.
            if (!string.IsNullOrWhiteSpace(req.siteid))
            {
                if (req.siteid != Global.Current_Site_Id)
                {
                    Global.MainForm.SelectSite(req.siteid);
                }
            }

            // PAYMENT METHOD - Process payment method first because the fields tell us what tab to go to, and what transactions are allowed

            if ((req.paymenttype ?? "").ToUpper() == "CHECK")
            {
                // For checks, button set 1 is selected by transtype, then transtype is mapped to a
                // caption and clicked; an unknown value falls back to "Sale". transtype is
                // upper-cased directly, so it must not be null.
                PaymentMethodButtonSet.TransTypeButtonSets[1].Select(req.transtype);
                switch ((req.transtype).ToUpper())
                {
                    case "AUTH":
                        Find_And_Click_TransTypeButton("Auth");
                        break;
                    case "BALANCE":
                        Find_And_Click_TransTypeButton("Balance");
                        break;
                    case "CREDIT":
                        Find_And_Click_TransTypeButton("Credit");
                        break;
                    case "FORCE":
                        Find_And_Click_TransTypeButton("Force");
                        break;
                    case "VOID":
                        Find_And_Click_TransTypeButton("Void");
                        break;
                    default:
                        Find_And_Click_TransTypeButton("Sale");
                        break;
                }
            }
            else if ((req.paymenttype ?? "").ToUpper() == "GIFT CARD")
            {
                // Gift cards also use button set 1. "ADD" clicks the "Credit/Add" caption, and an
                // unknown transtype falls back to "Balance" rather than "Sale".
                PaymentMethodButtonSet.TransTypeButtonSets[1].Select(req.transtype);

                switch ((req.transtype).ToUpper())
                {
                    case "AUTH":
                        Find_And_Click_TransTypeButton("Auth");
                        break;
                    case "FORCE":
                        Find_And_Click_TransTypeButton("Force");
                        break;
                    case "VOID":
                        Find_And_Click_TransTypeButton("Void");
                        break;
                    case "ADD":
                        Find_And_Click_TransTypeButton("Credit/Add");
                        break;
                    case "ACTIVATE":
                        Find_And_Click_TransTypeButton("Activate");
                        break;
                    case "DEACTIVATE":
                        Find_And_Click_TransTypeButton("Deactivate");
                        break;
                    case "REDEEM":
                        Find_And_Click_TransTypeButton("Redeem");
                        break;
                    case "BALANCE":
                        Find_And_Click_TransTypeButton("Balance");
                        break;
                    default:
                        Find_And_Click_TransTypeButton("Balance");
                        break;
                }
            }
            else 
            {
                // Any other or missing paymenttype uses button set 0 and clicks btnModeSwipeChip
                // before the transaction button; an unknown transtype gives "Sale". paymenttype is
                // upper-cased first, so "check" and "Gift Card" also match the branches above.
                PaymentMethodButtonSet.TransTypeButtonSets[0].Select(req.transtype);
                btnModeSwipeChip.PerformClick();

                switch ((req.transtype).ToUpper())
                {
                    case "AUTH":
                        Find_And_Click_TransTypeButton("Auth");
                        break;
                    case "FORCE":
                        Find_And_Click_TransTypeButton("Force");
                        break;
                    case "VOID":
                        Find_And_Click_TransTypeButton("Void");
                        break;
                    case "CREDIT":
                        Find_And_Click_TransTypeButton("Credit");
                        break;
                    default:
                        Find_And_Click_TransTypeButton("Sale");
                        break;
                }
            }

            // BASIC

            double amount = cUtilities.safe_str_to_double(req.amount);
            // The amount is parsed and written back with two decimals in invariant culture, so a
            // request amount of "12.5" shows as "12.50" whatever the machine's culture;
            // TxtAmountLog is called before and after the write.
            TxtAmountLog("frmPointOfSale.LOADFROMXMLREQUEST", true, amount);
            txtAmount.Text = amount.ToString("0.00", CultureInfo.InvariantCulture);
            TxtAmountLog("frmPointOfSale.LOADFROMXMLREQUEST", false, 0d);
            // The request's client_transref becomes the invoice text.
            txtInvoice.Text = req.client_transref;

            // Sale & Void were sometimes inconsistent about setting expiration month selection
            var expMonth = cUtilities.safe_str_to_int(req.expmonth);
            // A month that safe_str_to_int reads as 0 falls back to the current month.
            // Round-tripping through an int turns "07", once read as 7, into "7", matching the
            // unpadded text ClearScreen uses.
            if (expMonth != 0)
            {
                var expMonthStr = expMonth.ToString();
                cUtilities.ComboBox_Select_By_DisplayText(cmbExpMonth, expMonthStr);
            }
            else
            {
                cUtilities.ComboBox_Select_By_DisplayText(cmbExpMonth, DateTime.Today.Month.ToString());
            }

            // The nonzero test uses the parsed year, but the raw req.expyear string is what gets
            // matched against the combo.
            if (cUtilities.safe_str_to_int(req.expyear) != 0)
            {
                string year = req.expyear;
                // Years shorter than three characters get "20" in front, so "29" is searched for
                // as "2029", while a four-digit year is used as given.
                if (year.Length < 3)
                {
                    year = "20" + year;
                }

                cUtilities.ComboBox_Select_By_DisplayText(cmbExpYear, year);
            }
            else
            {
                cUtilities.ComboBox_Select_By_DisplayText(cmbExpYear, DateTime.Today.Year.ToString());
            }

            // BILLING

            txtFirstName.Text = req.first_name;
            txtLastName.Text = req.last_name;
            txtStreet.Text = req.address;
            txtCity.Text = req.city;
            // State and country are chosen by item value through ComboBox2_Select_By_Value, not by
            // display text as the expiry combos are.
            cUtilities.ComboBox2_Select_By_Value(cmbState, req.state);
            cUtilities.ComboBox2_Select_By_Value(cmbCountry, req.country);
            txtZipcode.Text = req.zip;
            txtPhone.Text = req.phone;
            txtEmail.Text = req.email;

            // gateid is put into the ticket box first and kept only if it reads as a nonzero
            // number.
            txtTicket.Text = req.gateid;

            // When the request names no site, the site is looked up from the gate id and selected
            // if it differs. This happens after the billing fields are filled, unlike the explicit
            // siteid, which is applied first.
            if (cUtilities.safe_str_to_int(req.gateid) != 0)
            {
                // try to pick the right site based on tokenid
                if (string.IsNullOrWhiteSpace(req.siteid))
                {
                    var siteid = Global.GetSiteIdFromGateId(req.gateid);
                    if (siteid != Global.Current_Site_Id)
                    {
                        Global.MainForm.SelectSite(siteid);
                    }
                }
            }
            else
            {
                // A zero or non-numeric gateid clears the ticket, so test_to_enable_submit does
                // not count it as card data.
                txtTicket.Text = "";
            }

            // ADVANCED

            cmbCardPresent.SelectedIndex = cUtilities.safe_str_to_bool(req.cardpresent) ? 0 : 1;
            // Only an exact empty string falls back to the configured default; null or whitespace
            // values go to safe_str_to_bool instead.
            if (req.allow_duplicates == "")
            {
                cmbAllowDups.SelectedIndex = cConfiguration.allowDuplicates.Equals(true) ? 0 : 1;
            }
            else
            {
                cmbAllowDups.SelectedIndex = cUtilities.safe_str_to_bool(req.allow_duplicates) ? 0 : 1;
            }

            // LODGING HOSPORATORS 

            if (!string.IsNullOrWhiteSpace(req.chargetype) || !string.IsNullOrWhiteSpace(req.checkindate) || !string.IsNullOrWhiteSpace(req.checkintime) ||
                !string.IsNullOrWhiteSpace(req.checkoutdate) || !string.IsNullOrWhiteSpace(req.checkouttime) || !string.IsNullOrWhiteSpace(req.folionumber) ||
                !string.IsNullOrWhiteSpace(req.roomamount) || !string.IsNullOrWhiteSpace(req.roomrate) || !string.IsNullOrWhiteSpace(req.roomtax) ||
                !string.IsNullOrWhiteSpace(req.roomratetax) || !string.IsNullOrWhiteSpace(req.roomnumber) || !string.IsNullOrWhiteSpace(req.noshow) ||
                !string.IsNullOrWhiteSpace(req.days) || !string.IsNullOrWhiteSpace(req.extraChargeRestaurant) || !string.IsNullOrWhiteSpace(req.extraChargeGiftShop) ||
                !string.IsNullOrWhiteSpace(req.extraChargeMiniBar) || !string.IsNullOrWhiteSpace(req.extraChargeTelephone) || !string.IsNullOrWhiteSpace(req.extraChargeLaundry) ||
                !string.IsNullOrWhiteSpace(req.extraChargeOther) || !string.IsNullOrWhiteSpace(req.prestigiousindicator) || !string.IsNullOrWhiteSpace(req.customercode) ||
                !string.IsNullOrWhiteSpace(req.nonroomcharge))
            {
                // A new cHotelInfo is created only when at least one lodging field is non-blank;
                // otherwise this method leaves FileProcessingHotel as it was.
                FileProcessingHotel = new cHotelInfo();
                // STANDARD HOTEL
                FileProcessingHotel.FolioNumber = req.folionumber ;
                // Lodging values are copied as raw strings, while the extra-charge flags below are
                // turned into bools.
                FileProcessingHotel.RoomRate = req.roomrate;
                FileProcessingHotel.RoomNumber = req.roomnumber;
                FileProcessingHotel.RoomTaxRate = req.roomratetax;
                FileProcessingHotel.RoomTax = req.roomtax;
                FileProcessingHotel.ChargeType = req.chargetype;
                FileProcessingHotel.NonRoomCharge = req.nonroomcharge;
                FileProcessingHotel.RoomAmount = req.roomamount;
                FileProcessingHotel.CustomerCode = req.customercode;
                FileProcessingHotel.Days = req.days;
                FileProcessingHotel.ExtraRestaurant = cUtilities.safe_str_to_bool(req.extraChargeRestaurant);
                FileProcessingHotel.ExtraMiniBar = cUtilities.safe_str_to_bool(req.extraChargeMiniBar);
                FileProcessingHotel.ExtraOther = cUtilities.safe_str_to_bool(req.extraChargeOther);
                FileProcessingHotel.ExtraGiftShop = cUtilities.safe_str_to_bool(req.extraChargeGiftShop);
                FileProcessingHotel.ExtraTelephone = cUtilities.safe_str_to_bool(req.extraChargeTelephone);
                FileProcessingHotel.ExtraLaundry = cUtilities.safe_str_to_bool(req.extraChargeLaundry);
                FileProcessingHotel.PrestigiousIndicator = req.prestigiousindicator;

                DateTime temp;

                // A date is kept only if DateTime.TryParse accepts it under the current culture;
                // year, month and day are stored unpadded, and a date that fails to parse leaves
                // those three parts unset.
                if (!string.IsNullOrWhiteSpace(req.checkindate) && DateTime.TryParse(req.checkindate, out temp))
                {
                    FileProcessingHotel.CheckInYear = temp.Year.ToString();
                    FileProcessingHotel.CheckInMonth = temp.Month.ToString();
                    FileProcessingHotel.CheckInDay = temp.Day.ToString();
                }

                // The hour is stored in 24-hour form: "2:30 PM" parses to 14, so CheckInHour is
                // "14", CheckInMinute is "30" and CheckInAMPM is "PM".
                if (!string.IsNullOrWhiteSpace(req.checkintime) && DateTime.TryParse(req.checkintime, out temp))
                {
                    FileProcessingHotel.CheckInHour = temp.Hour.ToString();
                    FileProcessingHotel.CheckInMinute = temp.Minute.ToString();

                    FileProcessingHotel.CheckInAMPM = "AM";
                    // PM is chosen when the hour is above 11 or the text holds any "P"; "14:30"
                    // gives PM through the hour and "9:00" gives AM.
                    if (temp.Hour > 11 || req.checkintime.ToUpper().Contains("P"))
                    {
                        FileProcessingHotel.CheckInAMPM = "PM";
                    }
                }

                // Check-out dates use the same TryParse split as check-in, into unpadded year,
                // month and day strings.
                if (!string.IsNullOrWhiteSpace(req.checkoutdate) && DateTime.TryParse(req.checkoutdate, out temp))
                {
                    FileProcessingHotel.CheckOutYear = temp.Year.ToString();
                    FileProcessingHotel.CheckOutMonth = temp.Month.ToString();
                    FileProcessingHotel.CheckOutDay = temp.Day.ToString();
                }

                // Check-out times follow the same 24-hour and AM/PM rules as check-in: "23:05"
                // gives hour "23", minute "5" and PM.
                if (!string.IsNullOrWhiteSpace(req.checkouttime) && DateTime.TryParse(req.checkouttime, out temp))
                {
                    FileProcessingHotel.CheckOutHour = temp.Hour.ToString();
                    FileProcessingHotel.CheckOutMinute = temp.Minute.ToString();

                    FileProcessingHotel.CheckOutAMPM = "AM";
                    if (temp.Hour > 11 || req.checkouttime.ToUpper().Contains("P"))
                    {
                        FileProcessingHotel.CheckOutAMPM = "PM";
                    }
                }
            } // hotels fields?

            // HIDDEN FIELDS see PRO-5362

            if (!string.IsNullOrWhiteSpace(req.city) || !string.IsNullOrWhiteSpace(req.state) || !string.IsNullOrWhiteSpace(req.country) ||
                !string.IsNullOrWhiteSpace(req.shippingzip) || !string.IsNullOrWhiteSpace(req.allow_partial) || !string.IsNullOrWhiteSpace(req.emv_enabled) ||
                !string.IsNullOrWhiteSpace(req.contactless_mode) || !string.IsNullOrWhiteSpace(req.offer_cashback) || !string.IsNullOrWhiteSpace(req.pin_debit) ||
                !string.IsNullOrWhiteSpace(req.confirm_totals) || !string.IsNullOrWhiteSpace(req.signature) || !string.IsNullOrWhiteSpace(req.printcopies) ||
                !string.IsNullOrWhiteSpace(req.print_popup) || !string.IsNullOrWhiteSpace(req.blind_credit) || !string.IsNullOrWhiteSpace(req.businesscard) ||
                !string.IsNullOrWhiteSpace(req.salestax) || !string.IsNullOrWhiteSpace(req.salestaxtype) || !string.IsNullOrWhiteSpace(req.po) || 
                !string.IsNullOrWhiteSpace(req.requireEncryption) || !string.IsNullOrWhiteSpace(req.quickchip))
            {
                // city and state take part in this test but are not copied into the hidden fields;
                // they were already placed in the billing controls above.
                FileProcessingHiddenFields = new cHiddenFields();

                FileProcessingHiddenFields.country = req.country;
                FileProcessingHiddenFields.shippingzip = req.shippingzip;

                FileProcessingHiddenFields.allow_partial = req.allow_partial;
                FileProcessingHiddenFields.emv_enabled = req.emv_enabled;
                FileProcessingHiddenFields.contactless_mode = req.contactless_mode;
                FileProcessingHiddenFields.offer_cashback = req.offer_cashback;
                FileProcessingHiddenFields.pin_debit = req.pin_debit;
                FileProcessingHiddenFields.confirm_totals = req.confirm_totals;
                FileProcessingHiddenFields.signature = req.signature;
                FileProcessingHiddenFields.printcopies = req.printcopies;
                FileProcessingHiddenFields.print_popup = req.print_popup;
                FileProcessingHiddenFields.blind_credit = req.blind_credit;
                FileProcessingHiddenFields.businesscard = req.businesscard;
                FileProcessingHiddenFields.salestax = req.salestax;
                FileProcessingHiddenFields.salestaxtype = req.salestaxtype;
                FileProcessingHiddenFields.po = req.po;
                FileProcessingHiddenFields.quickchip = req.quickchip;

                // Despite its name, isL2 comes from the site's level3indicator; that flag, a
                // positive salestaxtype, a sales tax or a PO each fill the tax and PO controls.
                bool isL2 = false;

                if (Global != null && Global.Current_Site != null)
                {
                    isL2 = Global.Current_Site.level3indicator;
                }

                if (isL2 || cUtilities.safe_str_to_int(req.salestaxtype) > 0 || !string.IsNullOrWhiteSpace(req.salestax) || !string.IsNullOrWhiteSpace(req.po))
                {
                    txtTaxAmount.Text = req.salestax;

                    // Enforce a signal value for sales tax
                    if (cUtilities.safe_str_to_double(req.salestax ?? "") > 0)
                    {
                        req.salestaxtype = "1";
                    }

                    // The tax type number is used directly as a combo index, so it must fall
                    // within the combo's item range.
                    cmbTaxType.SelectedIndex = cUtilities.safe_str_to_int(req.salestaxtype);

                    txtPurchaseOrder.Text = req.po;

                    // Level-2 visibilities are recalculated only after the tax, type and PO values
                    // have been set.
                    set_level_2_control_visibilities();
                }

                // requireEncryption is still copied only inside this block, so a request without
                // any listed hidden field sets no encryption requirement here.
                FileProcessingHiddenFields.requireEncryption = req.requireEncryption;
            }  // end hidden fields load

            // The Cancel button is made visible for a loaded request.
            btnCancel.Visible = true;

            // We've loaded external data into the POS, now recalculate the field widths to make SecCode button text visible
            Update_Button_Widths();

            // Because we aren't triggering amount transition change we have to force the recalc here
            clientside_validate(txtAmount, null);

            // Focus goes to the routing box for checks and to the card number otherwise, and only
            // when that box is visible.
            if ((req.paymenttype ?? "").ToUpper() == "CHECK")
            {
                if (txtRouting.Visible)
                {
                    txtRouting.Focus();
                }
            }
            else if (txtCardNumber.Visible)
            {
                txtCardNumber.Focus();
            }
        }
        #endregion LoadFromXMLRequest

        #region Find_And_Click_TransTypeButton
        
        
        /// <summary>
        /// Compares the caption case-insensitively with nine buttons in order and clicks the first
        /// match. If no caption matches, nothing is clicked and whatever transaction type was
        /// already selected stays.
        /// </summary>
        private void Find_And_Click_TransTypeButton(string buttonCaption)
        {
            if (btnTransType01.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType01.PerformClick();
                return;
            }
            if (btnTransType02.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType02.PerformClick();
                return;
            }
            if (btnTransType03.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType03.PerformClick();
                return;
            }
            if (btnTransType04.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType04.PerformClick();
                return;
            }
            if (btnTransType05.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType05.PerformClick();
                return;
            }
            if (btnTransType06.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType06.PerformClick();
                return;
            }
            if (btnTransType07.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType07.PerformClick();
                return;
            }
            if (btnTransType08.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType08.PerformClick();
                return;
            }
            if (btnTransType09.Text.ToUpper() == buttonCaption.ToUpper())
            {
                btnTransType09.PerformClick();
                return;
            }
        }
        #endregion

        #region clientside_validate
        /// <summary>
        /// Validates the amount, tip and total fields in pnlComputations, also analyzes the street and zip values on a textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clientside_validate(object sender, EventArgs e)
        {
            // incalc is true only while these fields are being rewritten, and the finally block
            // clears it even if a step throws.
            incalc = true;

            double amount = 0;

            try
            {
                amount = cUtilities.safe_str_to_double(txtAmount.Text);

                TxtAmountLog("frmPointOfSale.CLIENTSIDE_VALIDATE", true, amount);

                // Amount text is rewritten unless it has a dot after at least one digit and
                // exactly two digits after it. "5.55" is kept, "5.5" (dot at 1, 1+3 is not 3)
                // becomes "5.50", "5" becomes "5.00", and zero becomes empty.
                var decimalIndex = txtAmount.Text.IndexOf('.');

                if (decimalIndex < 1 || decimalIndex + 3 != txtAmount.Text.Length)
                {
                    txtAmount.Text = amount != 0 ? amount.ToString("0.00", CultureInfo.InvariantCulture) : "";
                }

                TxtAmountLog("frmPointOfSale.CLIENTSIDE_VALIDATE 2", false, amount);

                double tip = cUtilities.safe_str_to_double(txtTip.Text);

                TxtAmountLog("frmPointOfSale.CLIENTSIDE_VALIDATE 3", false, tip);
                
                // Unlike the amount, tip is always rewritten, so any nonzero tip is normalized to
                // two decimals and a zero tip shows as empty.
                txtTip.Text = tip != 0 ? tip.ToString("0.00", CultureInfo.InvariantCulture) : "";
                // The total is only read back from the label and reformatted here, with zero shown
                // as empty; it is not computed in this method.
                double total = cUtilities.safe_str_to_double(lblTotal.Text);

                TxtAmountLog("frmPointOfSale.CLIENTSIDE_VALIDATE 4", false, total);

                lblTotal.Text = total != 0 ? total.ToString("0.00", CultureInfo.InvariantCulture) : "";

                // The street or zip message is only checked when the sender is one of those two
                // text boxes and configuration requires one of them; calls from LoadFromXMLRequest
                // pass txtAmount, so they skip it.
                if (sender is TextBox)
                {
                    if (cConfiguration.RequireStreet || cConfiguration.RequireZip)
                    {
                        string SenderName = (sender as TextBox).Name.ToUpper();
                        if(SenderName == "TXTSTREET" || SenderName == "TXTZIPCODE")
                        {
                            SetRequiredStreetOrZipErrorMessage();
                        }
                    }
                }
            }
            finally
            {
                incalc = false;
            }

            // This runs after the finally block, so incalc is already false; if a step in the try
            // throws, the exception propagates and Submit is not re-evaluated.
            test_to_enable_submit();
        }

        private void SetRequiredStreetOrZipErrorMessage ()
        {
            // Each field counts as valid when it isn't required or holds non-blank text. Both
            // missing gives the combined message, and any message scrolls pnlFields to the top so
            // the error label is seen.
            bool streetValid = (!cConfiguration.RequireStreet || !string.IsNullOrWhiteSpace(txtStreet.Text));
            bool zipValid = (!cConfiguration.RequireZip || !string.IsNullOrWhiteSpace(txtZipcode.Text));

            if (!streetValid && !zipValid)
            {
                this.lblError.Text = "Please enter the Cardholder Billing Street and Zipcode";
                this.pnlFields.VerticalScroll.Value = 0;
            }
            else if (!streetValid)
            {
                this.lblError.Text = "Please enter the Cardholder Billing Street";
                this.pnlFields.VerticalScroll.Value = 0;
            }
            else if (!zipValid)
            {
                this.lblError.Text = "Please enter the Cardholder Billing Zipcode";
                this.pnlFields.VerticalScroll.Value = 0;
            }
            else
            {
                this.lblError.Text = "";
            }
        }

        public void test_to_enable_submit()
        {
            // For checks the conditions are joined by OR, so a routing number, account or ticket
            // alone enables Submit even with a zero amount.
            if (CurrentPaymentMethod == ePaymentMethod.Check)
            {
                btnSubmit.Enabled = cUtilities.safe_str_to_double(txtAmount.Text) != 0 || cUtilities.safe_str_to_double(txtPoint.Text) != 0
                    ||
                        !string.IsNullOrWhiteSpace(txtRouting.Text) || !string.IsNullOrWhiteSpace(txtAccount.Text) || !string.IsNullOrWhiteSpace(txtTicket.Text);
                return;
            }

            // Always let them do a settlement run, which may have a zero amount
            if (cConfiguration.pinpad_type.ToUpper() != "NONE")
            {
                btnSubmit.Enabled = (cUtilities.safe_str_to_double(txtAmount.Text) != 0 || cUtilities.safe_str_to_double(txtPoint.Text) != 0)
                    || !string.IsNullOrWhiteSpace(txtReportDate.Text);
                return;
            }

            // With no pinpad, amount or points must be nonzero AND a card number, swipe or ticket
            // must be present, unless a report date is set. An amount of 10.00 with no card data
            // stays disabled, and filling the report date enables it.
            btnSubmit.Enabled = ((cUtilities.safe_str_to_double(txtAmount.Text) != 0 || cUtilities.safe_str_to_double(txtPoint.Text) != 0)
                &&
                (!string.IsNullOrWhiteSpace(txtCardNumber.Text) || !string.IsNullOrWhiteSpace(MagStripe) || !string.IsNullOrWhiteSpace(txtTicket.Text)))
                || !string.IsNullOrWhiteSpace(txtReportDate.Text);
        }
        #endregion clientside_validate

        #region enforce_decimal
        /// <summary>
        /// Runs the same reformatting as clientside_validate, clears the error when amount or total
        /// changed, updates the check date-of-birth fields, and finally calls clientside_validate,
        /// whose second pass finds the text already in "0.00" form.
        /// </summary>
        private void enforce_decimal(object sender, EventArgs e)
        {
            incalc = true;

            double amount = 0;

            try
            {
                amount = cUtilities.safe_str_to_double(txtAmount.Text);
                TxtAmountLog("frmPointOfSale.ENFORCE_DECIMAL", true, amount);

                var decimalIndex = txtAmount.Text.IndexOf('.');

                if (decimalIndex < 1 || decimalIndex + 3 != txtAmount.Text.Length)
                {
                    txtAmount.Text = amount != 0 ? amount.ToString("0.00", CultureInfo.InvariantCulture) : "";
                }

                TxtAmountLog("frmPointOfSale.ENFORCE_DECIMAL 2", false, amount);

                double tip = cUtilities.safe_str_to_double(txtTip.Text);

                TxtAmountLog("frmPointOfSale.ENFORCE_DECIMAL 3", false, tip);

                txtTip.Text = tip != 0 ? tip.ToString("0.00", CultureInfo.InvariantCulture) : "";

                double total = cUtilities.safe_str_to_double(lblTotal.Text);

                TxtAmountLog("frmPointOfSale.ENFORCE_DECIMAL 4", false, total);

                lblTotal.Text = total != 0 ? total.ToString("0.00", CultureInfo.InvariantCulture) : "";

                // The error is cleared only when the reformatted total or amount text differs from
                // oldTotal or oldAmount.
                if ((oldTotal != lblTotal.Text) || oldAmount != txtAmount.Text)
                {
                     lblError.Text = "";
                }
            }
            finally
            {
                incalc = false;
            }

            if (CurrentPaymentMethod == ePaymentMethod.Check)
            {
                // The date-of-birth prompt is considered only for check SALE, CHECKVER or AUTH on
                // the ECC route; other cases leave the fields' visibility unchanged.
                var trantype = Get_TransType(true);
                if (trantype == "SALE" || trantype == "CHECKVER" || trantype == "AUTH")
                {
                    if(Global.Current_Site != null && Global.Current_Site.checkroute.ToUpper() == "ECC")
                    {
                        // The test is strictly greater than, using the amount parsed before
                        // reformatting. With a floor of "50" and the prompt enabled, 75.00 shows
                        // the fields and 50.00 hides them.
                        bool showDOB = amount > cUtilities.safe_str_to_double(Global.Current_Site.ecc.swipe_dl_dob_prompt_floor)
                                        && cUtilities.safe_str_to_bool(Global.Current_Site.ecc.swipe_dl_dob_prompt_enabled);

                        pnlDOB.Visible = lblDOB.Visible = txtDOBmm.Visible = txtDOBdd.Visible = txtDOByyyy.Visible = showDOB;
                    }
                }
            }

            // The original sender is passed on, so a change to the street or zip box still
            // triggers the required-field message.
            clientside_validate(sender, e);
        }
        #endregion

        #region Check_Processor_Has_Multiple_SecCodes

        /// <summary>
        /// A route has multiple sec codes when its seccodes string contains a comma: "A,B" gives
        /// true and "A" gives false. CER, ECC and unlisted routes give false, and so does any
        /// exception thrown while reading the configuration.
        /// </summary>
        public bool Check_Processor_Has_Multiple_SecCodes()
        {
            bool answer = false;

                try
                {
                    if (Global.Current_Site != null)
                    {
                        switch (Global.Current_Site.checkroute.ToUpper())
                        {
                            case cCheckRoute.CER:
                                // There is no cer items node on the site configuration yet as of 2.2.2014
                                break;
                            case cCheckRoute.CGW:
                                answer = Global.Current_Site.cgw.seccodes.Contains(",");
                                break;
                            case cCheckRoute.GTI:
                                answer = Global.Current_Site.gti.seccodes.Contains(",");
                                break;
                            case cCheckRoute.GMS:
                                answer = Global.Current_Site.gms.seccodes.Contains(",");
                                break;
                            case cCheckRoute.VER:
                                answer = Global.Current_Site.ver.seccodes.Contains(",");
                                break;
                        }
                    }
                }
                catch
                {
                    answer = false;
                }

            return answer;
        }

        #endregion Check_Processor_Has_Multiple_SecCodes

        #region Get_Processor_Default_SecCode

        /// <summary>
        /// The route's own defaultseccode is preferred, and ECC always gives "POP". A blank result
        /// falls back to the first entry of Get_Processor_SecCodes.
        /// </summary>
        public string Get_Processor_Default_SecCode()
        {
            string answer = "";

            if (Global.Current_Site != null)
            {
                switch (Global.Current_Site.checkroute.ToUpper())
                {
                    case cCheckRoute.CER:
                        // There is no cer items node on the site configuration yet as of 2.2.2014
                        break;
                    case cCheckRoute.CGW:
                        answer = Global.Current_Site.cgw.defaultseccode;
                        break;
                    case cCheckRoute.ECC:
                        answer = "POP";  // ECC doesn't use seccodes, but in case the pos asks for it we need to return something
                        break;
                    case cCheckRoute.GTI:
                        answer = Global.Current_Site.gti.defaultseccode;
                        break;
                    case cCheckRoute.GMS:
                        answer = Global.Current_Site.gms.defaultseccode;
                        break;
                    case cCheckRoute.VER:
                        answer = Global.Current_Site.ver.defaultseccode;
                        break;
                }
            }

            if (string.IsNullOrWhiteSpace(answer))
            {
                // Split always yields at least one element, so temp[0] exists. Seccodes "A,B" with
                // no default gives "A", while CER gives "" because splitting "" yields one empty
                // string.
                var temp = Get_Processor_SecCodes(); // this should return one value in such cases, and we will use that value for the default seccode
                if (temp.Count > 0)
                {
                    answer = temp[0];
                }
            }

            return answer;
        }
        #endregion

        #region Get_Processor_SecCodes

        /// <summary>
        /// With no site or an unlisted route, value1 stays "", so the result is a list holding one
        /// empty string rather than an empty list.
        /// </summary>
        public List<string> Get_Processor_SecCodes()
        {
            List<string> answer = new List<string>();

            string value1 = "";

            if (Global.Current_Site != null)
            {
                switch (Global.Current_Site.checkroute.ToUpper())
                {
                    case cCheckRoute.CER:
                        // There is no cer items node on the site configuration yet as of 2.2.2014
                        break;
                    case cCheckRoute.CGW:
                        value1 = Global.Current_Site.cgw.seccodes;
                        break;
                    case cCheckRoute.ECC:
                        value1 = "POP";  // ECC doesn't use seccodes, but in case the pos asks for it we need to return something
                        break;
                    case cCheckRoute.GTI:
                        value1 = Global.Current_Site.gti.seccodes;
                        break;
                    case cCheckRoute.GMS:
                        value1 = Global.Current_Site.gms.seccodes;
                        break;
                    case cCheckRoute.VER:
                        value1 = Global.Current_Site.ver.seccodes;
                        break;
                }
            }

            // Entries are split on commas without trimming, so "A, B" yields "A" and " B", and "
            // B" would not match a button labelled "B".
            return value1.Split(',').ToList();
        }

        #endregion Get_Processor_SecCodes

        #region Smart_Paint_SecButton

        /// <summary>
        /// The comparison ignores case. defaultSecCode is upper-cased directly, so it must not be
        /// null, and a blank button matches an empty sec code and is painted as selected.
        /// </summary>
        public void Smart_Paint_SecButton(Button btn, string defaultSecCode)
        {
            if (btn.Text.ToUpper() == defaultSecCode.ToUpper())
            {
                cTransTypeButton.Paint_Selected(btn);
            }
            else
            {
                cTransTypeButton.Paint_UnSelected(btn);
            }
        }
        #endregion Smart_Paint_SecButton

        #region Smart_Paint_SecButtons

        /// <summary>
        /// All six buttons are repainted, so exactly the buttons whose text equals currentSecCode
        /// show as selected.
        /// </summary>
        public void Smart_Paint_SecButtons(string currentSecCode)
        {
            Smart_Paint_SecButton(btnSecCode01, currentSecCode);
            Smart_Paint_SecButton(btnSecCode02, currentSecCode);
            Smart_Paint_SecButton(btnSecCode03, currentSecCode);
            Smart_Paint_SecButton(btnSecCode04, currentSecCode);
            Smart_Paint_SecButton(btnSecCode05, currentSecCode);
            Smart_Paint_SecButton(btnSecCode06, currentSecCode);
        }
        #endregion Smart_Paint_SecButtons

        #region Define_SecCode_Buttons

        /// <summary>
        /// Only the first six codes get buttons, and any code after the sixth is ignored. Unused
        /// slots get empty text, and widths are recalculated last, after the text and fonts are
        /// set.
        /// </summary>
        public void Define_SecCode_Buttons(List<string> secCodes, string defaultSecCode)
        {
            btnSecCode01.Text = secCodes.Count > 0 ? secCodes[0] : "";
            btnSecCode02.Text = secCodes.Count > 1 ? secCodes[1] : "";
            btnSecCode03.Text = secCodes.Count > 2 ? secCodes[2] : "";
            btnSecCode04.Text = secCodes.Count > 3 ? secCodes[3] : "";
            btnSecCode05.Text = secCodes.Count > 4 ? secCodes[4] : "";
            btnSecCode06.Text = secCodes.Count > 5 ? secCodes[5] : "";

            Smart_Paint_SecButtons(defaultSecCode);
            Update_SecCode_Button_Fonts(true);
            Update_Button_Widths();
        }
        #endregion Define_SecCode_Buttons

        #region Apply_SecCode
        /// <summary>
        /// Only the exact uppercase "GTI" route acts here, unlike the other route switches, which
        /// upper-case first. The Auth button is painted disabled when CurrentSecCode is "POP" and
        /// unselected otherwise, so CurrentSecCode must be set before the call, as
        /// SecCode_Button_Click does.
        /// </summary>
        public void Apply_SecCode(string secCode)
        {
            if (Global.Current_Site != null && Global.Current_Site.checkroute == "GTI")
            {
                if (CurrentSecCode != "POP")
                {
                    cTransTypeButton.Paint_UnSelected(PaymentMethodButtonSet.Current.FindByButtonText("Auth", true).TransTypeButton);
                }
                else
                {
                    cTransTypeButton.Paint_Disabled(PaymentMethodButtonSet.Current.FindByButtonText("Auth", true).TransTypeButton);
                }
            }
        }

        #endregion Apply_SecCode

        #region SecCode_Button_Click

        /// <summary>
        /// Blank buttons are ignored, so the empty slots left by Define_SecCode_Buttons do nothing
        /// when clicked. Otherwise the order is: store the code, repaint all buttons, then apply
        /// the GTI Auth rule.
        /// </summary>
        private void SecCode_Button_Click(object sender, EventArgs e)
        {
            string answer = (sender as Button).Text;

            if (!string.IsNullOrWhiteSpace(answer))
            {
                CurrentSecCode = answer;

                Smart_Paint_SecButtons(CurrentSecCode);

                Apply_SecCode(answer);
            }
        }
        #endregion
    }
}
