/*
 * Drives the point-of-sale screen with no pinpad or reader. The program starts from the fixture's
 * settings file and signs in. The test types into the screen's fields and presses Submit. The
 * result is checked on the receipt screen, on the error line, or in the transaction details
 * fetched back from the gateway. Modal dialogs that a Submit opens are answered by timers armed
 * before the click. Private controls are reached through reflection. Static configuration changed
 * by a test is reset in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PribeNex;
using PribeNex.Tests.Start;
using Xunit;

namespace PribeNex.Tests.PointOfSale
{
    /// <summary>The gateway stand-in on a free local port and a settings file for a counter with no pinpad or reader.</summary>
    public sealed class PosFixture : GatewayFixture
    {
        /// <summary>
        /// The settings enable checks, gift cards and loyalty, and set the pinpad connection,
        /// pinpad type and card reader to none.
        /// </summary>
        public PosFixture() : base(
            "<General><allow_checks>Y</allow_checks><allow_giftcards>Y</allow_giftcards><allow_loyalty>Y</allow_loyalty><Log>N</Log></General>" +
            "<PinPad><PinPadType>None</PinPadType><PinPadConnection>NONE</PinPadConnection></PinPad><Magswipe><MagSwipeType>None</MagSwipeType></Magswipe>")
        {
        }
    }

    /// <summary>
    /// Card jobs of the point-of-sale screen without a pinpad: the clerk fills the screen, presses Submit, and the
    /// transaction goes to the gateway stand-in; the receipt screen or the error line shows the result.
    /// </summary>
    [Collection("PribeNex screens")]
    public class CreditCardTests : IClassFixture<PosFixture>, IDisposable
    {
        /// <summary>
        /// xUnit shares one fixture across every test in the class, so all tests use the same
        /// gateway and settings file.
        /// </summary>
        private readonly PosFixture fixture;
        private cGlobal global;
        private frmPointOfSale pos;

        public CreditCardTests(PosFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose()
        {
            // RequireZip is static configuration. It is put back so a test that turns it on does
            // not leak into later tests.
            cConfiguration.RequireZip = false;
            // This assumes Start ran. Only global is null-checked.
            global?.MainForm.Dispose();
        }

        /// <summary>Starts the program, logs in and lands on the point-of-sale screen of the given site.</summary>
        private void Start(string user, string password, string siteid = null)
        {
            global = Program.Start(fixture.ConfigFile);
            PosScreenTest.SignIn(global, user, password);
            pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
            // Without a site id, the screen stays on the site chosen at sign-in.
            if (siteid == null) return;
            // As the host window's site chooser does: the site becomes current, then the screen is told.
            global.MainForm.SelectSite(siteid);
            pos.OnSiteChanged(siteid);
        }

        /// <summary>
        /// Reads a public or non-public instance field. A wrong name makes GetField return null, so
        /// the GetValue call throws.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        private void Type(string transtype, string amount, string card = "", string ticket = "")
        {
            // The transaction type button is clicked before the fields are filled. An empty card
            // or ticket argument leaves that box untouched.
            pos.FindTransTypeButtonByText(transtype).PerformClick();
            pos.txtAmount.Text = amount;
            if (card != "") pos.txtCardNumber.Text = card;
            if (ticket != "") pos.txtTicket.Text = ticket;
            // This is called after the fields are set in code, so Submit's enabled state matches
            // the new values; the missing-card test relies on it.
            pos.test_to_enable_submit();
        }

        private void Points(string transtype, string points, string card)
        {
            pos.FindTransTypeButtonByText(transtype).PerformClick();
            // Loyalty types count points in txtPoint, not in the amount box.
            Field<TextBox>(pos, "txtPoint").Text = points;
            pos.txtCardNumber.Text = card;
            pos.test_to_enable_submit();
        }

        /// <summary>Presses Submit as a click does (focus first); returns the gate id of the receipt screen it lands on.</summary>
        private int SubmitToReceipt()
        {
            Assert.True(pos.btnSubmit.Enabled);
            pos.btnSubmit.Focus();
            pos.btnSubmit.PerformClick();
            // On failure, the screen's error line becomes the assertion message.
            Assert.True(global.Current_Embedded_Form_Name == "FRMRECEIPT", Field<Label>(pos, "lblError").Text);
            // The gate id is the gateway's number for the transaction; later steps use it as a
            // ticket and to fetch details.
            return int.Parse(global.MostRecentGateId);
        }

        private void BackToPos() => global.ShowForm(0, "frmPointOfSale");

        private string Receipt => string.Join("\n", global.ReceiptText);

        private TaldeTo.Reports.Transaction Details(int gateid)
        {
            // The details come from the gateway's reports service, using the URLs and credentials
            // in the current configuration.
            var reports = new TaldeTo.Reports { transURL = cConfiguration.TaldeTo_Trans_URL, statsURL = cConfiguration.TaldeTo_Stats_URL };
            var reply = reports.GetTransactionDetails(new TaldeTo.Reports.GetTransactionDetailsRequest(cConfiguration.TaldeTo_Gateway_Username, cConfiguration.TaldeTo_Gateway_Password, gateid), 30);
            Assert.True(reply.response.ToUpper() == "SUCCESS", reply.description);
            return reply.transaction;
        }

        /// <summary>Answers the next modal dialog of type T once it shows.</summary>
        private static void Answer<T>(Action<T> answer) where T : Form
        {
            // The WinForms timer ticks inside the modal loop of the dialog that Submit opens. So
            // Answer must be called before the click, because the click does not return until the
            // dialog closes.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // The timer disposes itself before answering, so each Answer call handles exactly
                // one dialog.
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        [Fact]
        public void Typed_card_sale_is_approved_and_shows_its_receipt()
        {
            Start("manager", "Manager#2024");
            Type("Sale", "10.00", "4111111111111111");

            int gateid = SubmitToReceipt();

            Assert.Contains("SALE", Receipt);
            // The receipt masks all but the last four digits and names the card brand.
            Assert.Contains("VISA ************1111", Receipt);
            Assert.Contains("APPROVED", Receipt);
            Assert.Equal("10.00", Details(gateid).amount);
        }

        [Fact]
        public void Swiped_track_text_in_the_card_box_is_sent_as_track_data()
        {
            Start("manager", "Manager#2024");
            // The card box holds a whole track string, and the cardholder's last name comes from
            // its name field.
            Type("Sale", "12.00", "%B4111111111111111^DOE/JOHN^30121010000000000000?");

            int gateid = SubmitToReceipt();

            Assert.Contains("************1111", Receipt);
            Assert.Equal("DOE", Details(gateid).lastname);
        }

        [Fact]
        public void Auth_then_force_by_ticket_then_void_by_ticket()
        {
            Start("manager", "Manager#2024");
            Type("Auth", "20.00", "5454545454545454");
            int auth = SubmitToReceipt();
            Assert.Contains("AUTH", Receipt);

            BackToPos();
            // The force has no card number. It points at the authorization by ticket, and the
            // receipt shows the card from that authorization.
            Type("Force", "20.00", ticket: auth.ToString());
            int force = SubmitToReceipt();
            Assert.Contains("FORCE", Receipt);
            Assert.Contains("MC ************5454", Receipt);

            BackToPos();
            Type("Void", "20.00", ticket: force.ToString());
            SubmitToReceipt();
            // Voiding by the force's ticket marks that gateway transaction as voided.
            Assert.Equal("Yes", Details(force).voided);
        }

        [Fact]
        public void Credit_refunds_a_typed_card()
        {
            Start("manager", "Manager#2024");
            Type("Credit", "5.00", "4111111111111111");

            int gateid = SubmitToReceipt();

            Assert.Equal("CREDIT", Details(gateid).transtype);
        }

        [Fact]
        public void A_declined_card_shows_the_decline_and_stays_on_the_screen()
        {
            Start("manager", "Manager#2024");
            Type("Sale", "7.00", "4000000000000002");

            // This clicks without focusing Submit first; a decline leaves the screen and the
            // amount as they were.
            pos.btnSubmit.PerformClick();

            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            Assert.Equal("ERROR: DECLINED", Field<Label>(pos, "lblError").Text);
            Assert.Equal("7.00", pos.txtAmount.Text);
        }

        [Fact]
        public void Missing_card_keeps_submit_off_and_a_missing_required_zip_is_refused()
        {
            Start("manager", "Manager#2024");
            Type("Sale", "9.00");
            // With no card number, Submit stays disabled.
            Assert.False(pos.btnSubmit.Enabled);

            cConfiguration.RequireZip = true;
            Type("Sale", "9.00", "4111111111111111");
            // RequireZip shows the zip box. Submit is enabled but refuses to send while the zip is
            // empty.
            Assert.True(Field<TextBox>(pos, "txtZipcode").Visible);
            Assert.True(pos.btnSubmit.Enabled);
            pos.btnSubmit.Focus();
            pos.btnSubmit.PerformClick();

            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            Assert.Equal("Please enter the Cardholder Billing Zipcode", Field<Label>(pos, "lblError").Text);
            // "0" shows that no transaction reached the gateway.
            Assert.Equal("0", global.MostRecentGateId);
        }

        [Fact]
        public void Manual_surcharge_is_capped_at_three_percent()
        {
            Start("manager", "Manager#2024");
            Type("Sale", "100.00", "4111111111111111");
            // Index 1 lets the clerk type the surcharge.
            pos.cmbAutoSurcharge.SelectedIndex = 1;
            Field<TextBox>(pos, "txtSurchargeAmount").Text = "5.00";

            int gateid = SubmitToReceipt();

            // 5.00 was asked for on 100.00, but the cap is 3% × 100.00 = 3.00, so the gateway gets
            // 103.00.
            Assert.Equal("103.00", Details(gateid).amount);
            Assert.Equal("3.00", Details(gateid).surcharge);
        }

        [Fact]
        public void Convenience_fee_on_the_total_is_confirmed_before_the_sale_and_a_refusal_cancels_it()
        {
            // Site 2201 applies a convenience fee, which Submit asks the clerk to confirm.
            Start("host", "Host#2024", "2201");
            Type("Sale", "40.00", "4111111111111111");
            Field<TextBox>(pos, "txtTip").Text = "5.00";
            // The No answer is armed before the click, which blocks until the dialog closes.
            Answer<frmDialog>(d => d.btnNo.PerformClick());
            pos.btnSubmit.PerformClick();
            Assert.Equal("Cancelled: the convenience fee was not accepted", Field<Label>(pos, "lblError").Text);

            Answer<frmDialog>(d => d.btnYes.PerformClick());
            int gateid = SubmitToReceipt();

            // The fee goes on the total, which holds the tip once.
            Assert.Equal("47.00", Details(gateid).amount);
            Assert.Equal("5.00", Details(gateid).tip);
            Assert.Equal("2.00", Details(gateid).conveniencefee);
        }

        [Fact]
        public void Business_card_approval_asks_level_2_fields_and_updates_the_transaction()
        {
            Start("manager", "Manager#2024");
            // This card number makes an approval ask for level 2 fields. The PO typed into that
            // dialog is sent with the transaction.
            Type("Sale", "50.00", "4055011111111111");
            Answer<frmDialogBizCardFields>(d => { d.txtPurchaseOrder.Text = "PO-778"; d.DialogResult = DialogResult.OK; });

            int gateid = SubmitToReceipt();

            Assert.Equal("PO-778", Details(gateid).po);
        }

        [Fact]
        public void Hotel_site_asks_the_stay_before_the_sale_and_sends_the_stay_it_shows()
        {
            Start("host", "Host#2024", "2202");
            Type("Sale", "180.00", "4111111111111111");
            // Cancelling the hotel dialog stops the sale before anything is sent.
            Answer<frmDialogHotel>(d => { d.txtRoomNumber.Text = "214"; d.DialogResult = DialogResult.Cancel; });
            pos.btnSubmit.PerformClick();
            Assert.Equal("Cancelled during hotel information entry", Field<Label>(pos, "lblError").Text);

            string checkIn = null, checkOut = null;
            Answer<frmDialogHotel>(d =>
            {
                // The dialog's shown check-in and check-out are recorded as text, so the receipt
                // can be checked against them.
                checkIn = d.cmbCheckInMonth.Text + "/" + d.cmbCheckInDay.Text + "/" + d.cmbCheckInYear.Text + " " + d.cmbCheckInHour.Text + ":" + d.cmbCheckInMinute.Text + " " + d.cmbCheckInAMPM.Text;
                checkOut = d.cmbCheckOutMonth.Text + "/" + d.cmbCheckOutDay.Text + "/" + d.cmbCheckOutYear.Text + " " + d.cmbCheckOutHour.Text + ":" + d.cmbCheckOutMinute.Text + " " + d.cmbCheckOutAMPM.Text;
                d.txtRoomNumber.Text = "214";
                d.DialogResult = DialogResult.OK;
            });
            // A new hotel record is made just before Submit, so its defaults match what the dialog
            // is about to show.
            var stay = new cHotelInfo();
            SubmitToReceipt();
            Assert.Contains("SALE", Receipt);
            // The dialog shows the stay a new hotel record holds (today, checking out this hour), and that is what is sent.
            Assert.Equal(stay.CheckInMonth + "/" + stay.CheckInDay + "/" + stay.CheckInYear + " 12:00 AM", checkIn);
            // Check-out is compared only up to the hour and colon; the minutes are not checked.
            Assert.StartsWith(stay.CheckOutMonth + "/" + stay.CheckOutDay + "/" + stay.CheckOutYear + " " + stay.CheckOutHour + ":", checkOut);
            Assert.Contains("CHECK IN: " + checkIn, Receipt);
            Assert.Contains("CHECK OUT: " + checkOut, Receipt);
        }

        [Fact]
        public void Cash_advance_site_offers_cash_advance_and_void_only()
        {
            Start("host", "Host#2024", "2203");
            // The first set is the credit set. This site offers cash advance and has no sale.
            var credit = pos.PaymentMethodButtonSet.TransTypeButtonSets[0];
            Assert.NotNull(credit.FindByButtonText("CashAdvance"));
            Assert.Null(credit.FindByButtonText("Sale"));

            Type("CashAdvance", "200.00", "4111111111111111");
            int gateid = SubmitToReceipt();

            Assert.Equal("CASHADVANCE", Details(gateid).transtype);
            BackToPos();
            // A cash advance is voided by its own gate id, given as the ticket.
            Type("Void", "200.00", ticket: gateid.ToString());
            SubmitToReceipt();
            Assert.Equal("Yes", Details(gateid).voided);
        }

        [Fact]
        public void Gift_card_activate_add_and_redeem_go_through_the_card_path()
        {
            Start("manager", "Manager#2024");
            pos.btnGiftCards_Click(null, EventArgs.Empty);
            Assert.Equal(ePaymentMethod.GiftCard, pos.CurrentPaymentMethod);

            foreach (var step in new[] { ("Activate", "25.00"), ("Credit/Add", "5.00") })
            {
                Type(step.Item1, step.Item2, "6035000000000001");
                SubmitToReceipt();
                BackToPos();
                // The gift card button is pressed again after each return, so the next type is
                // picked from the gift card set.
                pos.btnGiftCards_Click(null, EventArgs.Empty);
            }
            Type("Redeem", "10.00", "6035000000000001");
            int redeem = SubmitToReceipt();

            // 25.00 activated + 5.00 added − 10.00 redeemed = 20.00 left.
            Assert.Equal("20.00", Details(redeem).giftbalance);
        }

        [Fact]
        public void Gift_card_balance_shows_the_gateways_balance_on_the_receipt()
        {
            Start("manager", "Manager#2024");
            pos.btnGiftCards_Click(null, EventArgs.Empty);
            Type("Activate", "15.00", "6035000000000027");
            SubmitToReceipt();
            BackToPos();
            pos.btnGiftCards_Click(null, EventArgs.Empty);

            // Without a pinpad Submit wants an amount; a balance inquiry charges none.
            Type("Balance", "1.00", "6035000000000027");
            SubmitToReceipt();

            // The receipt shows the gateway's balance, 15.00, not the 1.00 typed.
            Assert.Contains("BALANCE: 15.00", Receipt);
        }

        [Fact]
        public void Loyalty_add_and_sale_go_through_the_card_path()
        {
            Start("manager", "Manager#2024");
            pos.btnLoyalty_Click(null, EventArgs.Empty);
            Assert.Equal(ePaymentMethod.Loyalty, pos.CurrentPaymentMethod);

            // Loyalty screens count points, not an amount.
            Assert.False(pos.txtAmount.Visible);
            Points("Add", "30", "6035000000000019");
            SubmitToReceipt();
            BackToPos();
            pos.btnLoyalty_Click(null, EventArgs.Empty);
            Points("Sale", "12", "6035000000000019");
            int sale = SubmitToReceipt();

            // 30 points added − 12 spent = 18, which the gateway reports in giftbalance as 18.00.
            Assert.Equal("18.00", Details(sale).giftbalance);
        }

        [Fact]
        public void Clear_empties_the_screen_and_credit_cards_button_returns_to_sale()
        {
            Start("manager", "Manager#2024");
            pos.btnChecks_Click(null, EventArgs.Empty);
            Assert.Equal(ePaymentMethod.Check, pos.CurrentPaymentMethod);
            // Switching to checks and back shows the credit card button selects the card method
            // again.
            pos.btnCreditCards_Click(null, EventArgs.Empty);
            Assert.Equal(ePaymentMethod.CreditCard, pos.CurrentPaymentMethod);
            Type("Sale", "10.00", "4111111111111111");

            Field<Button>(pos, "btnClear").PerformClick();

            // Clear empties the amount and card number and disables Submit again.
            Assert.Equal("", pos.txtAmount.Text);
            Assert.Equal("", pos.txtCardNumber.Text);
            Assert.False(pos.btnSubmit.Enabled);
        }

        [Fact]
        public void Site_on_an_excluded_credit_route_leaves_keyed_mode_on_a_site_change_and_a_return_to_the_screen()
        {
            Start("manager", "Manager#2024");
            pos.btnModeKeyed.PerformClick();
            Assert.True(pos.KeyedTransactionMode);
            // The current site's credit route is changed in place. The screen then sees a site
            // change and, separately, a return from another screen.
            global.Current_Site.creditroute = "XXX";

            pos.OnSiteChanged(global.Current_Site_Id);
            Assert.True(pos.KeyedTransactionMode);

            global.ShowForm(0, "frmRecentTrx");
            BackToPos();
            // Keyed mode is still on after both.
            Assert.True(pos.KeyedTransactionMode);
        }

        [Fact]
        public void Request_file_with_a_sales_tax_amount_and_no_tax_type_shows_the_tax_amount_type()
        {
            Start("manager", "Manager#2024");

            pos.LoadFromXMLRequest(new VeldaTo.cXMLRequest("<XMLVPOS><paymenttype>CREDIT</paymenttype><transtype>SALE</transtype><amount>20.00</amount>"
                + "<salestax>1.50</salestax></XMLVPOS>", null, 1, 0, 1, 0));

            Assert.Equal("1.50", Field<TextBox>(pos, "txtTaxAmount").Text);
            // With only a sales tax amount given, the tax type is set to index 1 and the amount is
            // filled in.
            Assert.Equal(1, Field<ComboBox>(pos, "cmbTaxType").SelectedIndex);
        }

        [Fact]
        public void Font_size_labels_grow_and_shrink_the_screen()
        {
            Start("manager", "Manager#2024");
            float before = pos.txtAmount.Font.Size;
            var larger = Field<Label>(pos, "lblFontLarger");
            var smaller = Field<Label>(pos, "lblFontSmaller");

            // Label has no PerformClick, so the protected OnClick is invoked by reflection, which
            // raises the label's Click event.
            larger.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(larger, new object[] { EventArgs.Empty });
            Assert.True(pos.txtAmount.Font.Size > before);
            smaller.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(smaller, new object[] { EventArgs.Empty });
            // One step larger and one step smaller must bring back exactly the starting size.
            Assert.Equal(before, pos.txtAmount.Font.Size);
        }

        [Fact]
        public void Reloaded_restaurant_sale_takes_a_tip_edit_on_its_ticket()
        {
            Start("host", "Host#2024", "2201");
            Type("Sale", "30.00", "4111111111111111");
            // The fee is accepted, so the sale goes through at site 2201.
            Answer<frmDialog>(d => d.btnYes.PerformClick());
            int gateid = SubmitToReceipt();

            // As the search screen's VPOS choice does: the row, the repeat gate id, then the reload.
            global.SelectedSearchTransaction = Details(gateid).ToSearchResult();
            global.Current_Trx.GateId = gateid;
            // Reloading from the gate id brings back the point-of-sale screen with that sale's
            // ticket filled in.
            global.MainForm.LoadPOSFromGateId(gateid, "SALE", "V");

            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            Assert.Equal(gateid.ToString(), pos.txtTicket.Text);
            pos.FindTransTypeButtonByText("TipEdit").PerformClick();
            Field<TextBox>(pos, "txtTip").Text = "6.00";
            pos.test_to_enable_submit();
            SubmitToReceipt();
            Assert.Equal("6.00", Details(gateid).tip);
            // The tip edit changes the existing sale rather than making a new one: 30.00 + 6.00 +
            // 2.00 = 38.00, which matches the fee the convenience fee test sees at this site.
            Assert.Equal("38.00", Details(gateid).amount);
        }
    }
}
