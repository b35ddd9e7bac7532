/*
 * Drives check payments on the point-of-sale screen the way a clerk would, against a gateway
 * server that runs on a local port. CheckFixture writes a settings file that enables checks and a
 * keyboard check reader. A new CheckTests instance is made for each test: it starts the program
 * from that file, signs in as manager and takes the point-of-sale form. Select, Key and
 * Submit/SubmitToReceipt are called in that order. Private members are reached by reflection.
 * Every test in the class uses the same gateway, so sales from earlier tests remain on it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PribeNex;
using PribeNex.Tests.Start;
using Xunit;

namespace PribeNex.Tests.PosCheck
{
    /// <summary>The gateway stand-in on a free local port and a settings file for a counter with a keyboard check reader.</summary>
    public sealed class CheckFixture : GatewayFixture
    {
        /// <summary>
        /// Checks are allowed, logging is off, and no pinpad or swiper is configured. The check
        /// reader is the keyboard type, and the MICR test expects a MICR field the clerk can type
        /// into.
        /// </summary>
        public CheckFixture() : base(
            "<General><allow_checks>Y</allow_checks><Log>N</Log></General><PinPad><PinPadType>None</PinPadType><PinPadConnection>NONE</PinPadConnection></PinPad>" +
            "<Magswipe><MagSwipeType>None</MagSwipeType></Magswipe><CheckReader><CheckReaderType>Keyboard</CheckReaderType></CheckReader>")
        {
        }
    }

    /// <summary>
    /// Check jobs of the point-of-sale screen: the clerk picks Checks and a transaction type, keys the check (or
    /// types the MICR line) and presses Submit; process_check sends it to the gateway stand-in.
    /// </summary>
    [Collection("PribeNex screens")]
    public class CheckTests : IClassFixture<CheckFixture>, IDisposable
    {
        private readonly CheckFixture fixture;
        private cGlobal global;
        private frmPointOfSale pos;

        public CheckTests(CheckFixture fixture)
        {
            this.fixture = fixture;
            // The program restarts from the shared settings file for each test, so static and form
            // state starts fresh each time.
            global = Program.Start(fixture.ConfigFile);
            PosScreenTest.SignIn(global, "manager", "Manager#2024");
            // The signed-in program has already built the point-of-sale form, and it is looked up
            // by its upper-case key.
            pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
        }

        /// <summary>
        /// Disposing the main form after each test ends that test's program before the next
        /// constructor starts another one.
        /// </summary>
        public void Dispose() => global.MainForm.Dispose();

        /// <summary>
        /// Finds an instance method, public or not, by name alone and invokes it. A missing name
        /// makes GetMethod return null, so the call fails with a NullReferenceException.
        /// </summary>
        private static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        /// <summary>
        /// Reads the text of the private lblError label. Tests use it both as the expected refusal
        /// text and as the failure message when a receipt is missing.
        /// </summary>
        private string Error => ((Label)pos.GetType().GetField("lblError", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pos)).Text;

        /// <summary>
        /// Joins the receipt lines with newlines, so Assert.Contains checks one text that covers
        /// every line.
        /// </summary>
        private string Receipt => string.Join("\n", global.ReceiptText);

        /// <summary>Checks, then the transaction type's button, as the clerk clicks them.</summary>
        private void Select(string transtype)
        {
            pos.btnChecks_Click(null, EventArgs.Empty);
            pos.FindTransTypeButtonByText(transtype).PerformClick();
        }

        /// <summary>
        /// The driver's licence and date of birth are filled on every call. Only amount, routing,
        /// account and check number vary, and callers name just the ones they change.
        /// </summary>
        private void Key(string amount, string routing = "021000021", string account = "123456789", string checkno = "1001")
        {
            pos.txtAmount.Text = amount;
            pos.txtRouting.Text = routing;
            pos.txtAccount.Text = account;
            pos.txtCheckNumber.Text = checkno;
            pos.txtDriversLicense.Text = "D1234567";
            pos.txtDOBmm.Text = "07";
            pos.txtDOBdd.Text = "04";
            pos.txtDOByyyy.Text = "1985";
        }

        private void Submit()
        {
            // PerformClick does nothing on a button that is disabled, so the screen's enabling
            // check runs first on the values Key wrote directly into the fields.
            pos.test_to_enable_submit();
            pos.btnSubmit.Focus(); // a click on Submit takes the focus from the field last typed in
            pos.btnSubmit.PerformClick();
        }

        /// <summary>Submits and returns the gate id of the receipt screen it lands on.</summary>
        private string SubmitToReceipt()
        {
            Submit();
            // A refusal leaves the screen on point of sale, and lblError's text then becomes the
            // message of the failed assertion.
            Assert.True(global.Current_Embedded_Form_Name == "FRMRECEIPT", Error);
            // Returning to the point-of-sale screen lets the next Select click its buttons.
            global.ShowForm(0, "FRMPOINTOFSALE");
            return global.MostRecentGateId;
        }

        [Fact]
        public void Check_sale_is_approved_and_printed()
        {
            Select("Sale");
            Key("25.00");

            SubmitToReceipt();

            Assert.Contains("SALE", Receipt);
            // The 9-digit default account 123456789 is printed with its first five digits masked,
            // as *****6789.
            Assert.Contains("CHECK *****6789", Receipt);
            Assert.Contains("AMOUNT: 25.00", Receipt);
        }

        [Fact]
        public void Check_auth_is_approved()
        {
            Select("Auth");
            Key("30.00");

            SubmitToReceipt();

            Assert.Contains("AUTH", Receipt);
        }

        [Fact]
        public void Check_void_by_ticket_voids_the_sale()
        {
            Select("Sale");
            Key("40.00");
            string sale = SubmitToReceipt();

            Select("Void");
            // A void carries the sale's amount and, in the ticket field, the gate id that the
            // sale's receipt returned. Key is not called for it.
            pos.txtAmount.Text = "40.00";
            pos.txtTicket.Text = sale;
            SubmitToReceipt();

            Assert.Contains("VOID", Receipt);
            Assert.Contains("CHECK *****6789", Receipt);
        }

        [Fact]
        public void Check_credit_is_sent_as_a_check_refund()
        {
            Select("Credit");
            // A different check number from the default sale is used.
            Key("12.00", checkno: "1002");

            SubmitToReceipt();

            Assert.Contains("CREDIT", Receipt);
            Assert.Contains("CHECK *****6789", Receipt);
        }

        [Fact]
        public void Check_offline_sale_is_offered_on_cpc_and_recorded()
        {
            Select("Sale");
            pos.FindTransTypeButtonByText("OffLine").PerformClick();
            // Get_TransType is private, and with true it has to report OFFLINE once the OffLine
            // button has been pressed.
            Assert.Equal("OFFLINE", Call(pos, "Get_TransType", true));
            Key("18.00");

            SubmitToReceipt();

            Assert.Contains("OFFLINE", Receipt);
        }

        [Fact]
        public void Check_balance_on_ecc_announces_the_days_checks_and_needs_a_report_date()
        {
            Select("Sale");
            Key("25.00");
            SubmitToReceipt();
            // The route changes to ECC only after a sale has been recorded, so the balance has at
            // least one check to count.
            global.Current_Site.checkroute = "ECC";
            Select("Sale");
            pos.FindTransTypeButtonByText("Balance").PerformClick();
            Assert.True(pos.txtReportDate.Visible);
            // An empty gate id is the marker: if it is still empty after a submit, nothing reached
            // the gateway.
            global.MostRecentGateId = "";

            // Without a report date, Submit must send nothing.
            pos.btnSubmit.PerformClick();
            Assert.Equal("", global.MostRecentGateId);

            string announced = null;
            // The second Submit opens a modal dialog. This WinForms timer keeps ticking inside the
            // dialog's message loop every 50 ms, copies the text of the first visible dialog and
            // closes it with OK.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<frmDialog>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Dispose();
                // The text of each dialog control and of its direct children is joined with "|".
                // The regex below matches across those joined pieces.
                announced = string.Join("|", dialog.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).Select(c => c.Text));
                dialog.DialogResult = DialogResult.OK;
            };
            timer.Start();
            pos.txtReportDate.Text = DateTime.Now.ToString("yyyyMMdd");
            try { pos.btnSubmit.PerformClick(); } finally { timer.Dispose(); }

            // The class's tests share one gateway, so the day holds this sale and the checks of the tests before it.
            Assert.Matches(@"[1-9]\d* checks\*Net \d+\.\d\d\*Site 2001", announced);
            // An accepted balance request clears the report date.
            Assert.Equal("", pos.txtReportDate.Text);
        }

        [Fact]
        public void Declined_check_shows_the_decline_and_keeps_the_figures()
        {
            Select("Sale");
            // The gateway answers this account number with a decline.
            Key("25.00", account: "555550002");

            Submit();

            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            Assert.Equal("ERROR: DECLINED", Error);
            // After a decline the screen keeps the keyed amount so the clerk can try again.
            Assert.Equal("25.00", pos.txtAmount.Text);
        }

        [Theory]
        [InlineData("", "123456789", "Routing Number is Required")]
        [InlineData("0210", "123456789", "Routing Number must be Atleast 8 Digits")]
        [InlineData("021000021", "123", "Account Number must have between 4 and 17 digits")]
        public void Keyed_check_with_a_bad_field_is_refused_on_the_screen(string routing, string account, string message)
        {
            Select("Sale");
            Key("25.00", routing, account);
            global.MostRecentGateId = "";

            Submit();

            Assert.Equal(message, Error);
            Assert.Equal("", global.MostRecentGateId);
        }

        [Fact]
        public void Micr_line_typed_in_fills_and_locks_the_check_fields_until_clear()
        {
            Select("Sale");
            Assert.True(pos.txtMICR.Visible);

            // Setting Text does not raise Leave, so the Leave handler is called directly. DoEvents
            // then lets pending messages run before the fields are read.
            pos.txtMICR.Text = "T021000021T123456789O1003";
            Call(pos, "txtMICR_Leave", pos.txtMICR, EventArgs.Empty);
            Application.DoEvents();

            Assert.Equal("021000021", pos.txtRouting.Text);
            Assert.Equal("123456789", pos.txtAccount.Text);
            Assert.Equal("1003", pos.txtCheckNumber.Text);
            Assert.True(pos.txtRouting.ReadOnly && pos.txtAccount.ReadOnly);

            Call(pos, "btnClear_Click", null, EventArgs.Empty);

            Assert.Equal("", pos.txtRouting.Text);
            Assert.False(pos.txtRouting.ReadOnly || pos.txtAccount.ReadOnly);
        }

        [Fact]
        public void Sec_code_buttons_choose_the_code_and_a_keyed_gti_pop_sale_is_refused()
        {
            // With the GTI route, the site's sec codes fill the code buttons in the listed order,
            // so button 01 shows POP and button 02 shows WEB.
            global.Current_Site.checkroute = "GTI";
            global.Current_Site.gti.seccodes = "POP,WEB";
            global.Current_Site.gti.defaultseccode = "POP";
            Select("Sale");
            var pop = (Button)pos.GetType().GetField("btnSecCode01", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pos);
            var web = (Button)pos.GetType().GetField("btnSecCode02", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pos);
            Assert.Equal("POP", pop.Text);
            Assert.Equal("WEB", web.Text);

            Call(pos, "SecCode_Button_Click", pop, EventArgs.Empty);
            Key("25.00");
            Submit();
            Assert.Equal("POP", pos.CurrentSecCode);
            // The refused submit leaves POP as the current code and keeps the keyed fields, so the
            // WEB submit below sends the same check without keying it again.
            Assert.Equal("GTI Sale Cannot Be Keyed", Error);

            Call(pos, "SecCode_Button_Click", web, EventArgs.Empty);
            Assert.Equal("WEB", pos.CurrentSecCode);
            SubmitToReceipt();
            Assert.Contains("SALE", Receipt);
        }

        [Fact]
        public void Check_sale_on_the_gti_site_sends_the_sec_code_chosen_on_its_button()
        {
            // As the host window's site chooser does: the site becomes current, then the screen is told.
            global.MainForm.SelectSite("2002");
            pos.OnSiteChanged("2002");
            Select("Sale");
            // On site 2002 the WEB code sits on the third code button.
            var web = (Button)pos.GetType().GetField("btnSecCode03", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pos);
            Assert.Equal("WEB", web.Text);

            web.PerformClick();
            Key("25.00");
            SubmitToReceipt();

            Assert.Contains("SEC: WEB", Receipt);

            // The next sale, with the default PPD shown selected, is sent as PPD.
            Select("Sale");
            Key("26.00");
            SubmitToReceipt();
            Assert.Contains("SEC: PPD", Receipt);
        }

        [Fact]
        public void Convenience_fee_from_the_gateway_is_added_when_the_clerk_accepts_it()
        {
            // Surcharge is switched off, so the extra amount can only come from the gateway's
            // convenience fee.
            global.Current_Site.surcharge_active = false;
            Select("Sale");
            Key("25.00");
            Application.DoEvents();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<frmDialog>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Dispose();
                // Answering Yes accepts the fee: 25.00 becomes 26.50, so the fee is 1.50.
                dialog.DialogResult = DialogResult.Yes;
            };
            timer.Start();

            SubmitToReceipt();

            Assert.Contains("AMOUNT: 26.50", Receipt);
        }
    }
}
