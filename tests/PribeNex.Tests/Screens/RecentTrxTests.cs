/*
 * Drives the recent-transactions screen end to end: each test signs in against the fixture's
 * gateway, keys sales on the point-of-sale screen, then searches, exports, or opens a row and
 * follows the screen it leads to. Private handlers are invoked by reflection. Modal dialogs are
 * answered by a UI timer that is armed before the action that opens them. Searches that run on a
 * worker are awaited by pumping messages until the Search button reads Search. The helpers are
 * internal static so the other screen tests can use them, and every test disposes the main window
 * in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using PribeNex;
using PribeNex.Tests.Start;
using Xunit;

namespace PribeNex.Tests.ScreensTrx
{
    /// <summary>
    /// The shared collection name makes xunit run these classes one after another, since they drive
    /// the same static cConfiguration settings and Application.OpenForms.
    /// </summary>
    [Collection("PribeNex screens")]
    public class RecentTrxTests : IClassFixture<GatewayFixture>
    {
        private readonly GatewayFixture fixture;

        public RecentTrxTests(GatewayFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Starts the program, signs in and lands on the point-of-sale screen.</summary>
        private cGlobal SignIn(string user, string password)
        {
            cGlobal global = Program.Start(fixture.ConfigFile);
            PosScreenTest.SignIn(global, user, password);
            return global;
        }

        /// <summary>A keyed sale on the point-of-sale screen; an approved one leaves the program on its receipt.</summary>
        private static int KeyedSale(cGlobal global, string amount, string card)
        {
            // A sale keyed after an approved one starts from the receipt that sale left open, so
            // the point-of-sale screen is embedded again only when another form is current.
            if (global.Current_Embedded_Form_Name != "FRMPOINTOFSALE") global.ShowForm(0, "frmPointOfSale");
            var pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
            pos.btnModeKeyed.PerformClick();
            pos.txtAmount.Text = amount;
            pos.txtCardNumber.Text = card;
            // Invoking the private handler runs the submit whatever the button's Enabled state,
            // which PerformClick would respect; a dialog it opens blocks this call until an Answer
            // step closes it.
            Call(pos, "btnSubmit_Click");
            return int.Parse(global.MostRecentGateId);
        }

        /// <summary>
        /// Finds the handler by name among non-public instance methods and passes the form as
        /// sender; an unknown name fails with NullReferenceException, and an exception thrown in
        /// the handler arrives wrapped in TargetInvocationException.
        /// </summary>
        internal static void Call(object form, string handler, EventArgs e = null) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, e ?? EventArgs.Empty });

        /// <summary>
        /// Searches nested containers too; Single throws when the name matches no control or
        /// several, and the cast throws on a wrong type.
        /// </summary>
        internal static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>Lets the UI thread run until the condition holds (a search runs on a worker).</summary>
        internal static void Pump(Func<bool> done)
        {
            // Gives the condition at most 20 seconds; each pass runs queued UI messages, among
            // them the worker's hand-back and Answer's timer ticks, and the final assertion fails
            // the test on timeout.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            Assert.True(done());
        }

        /// <summary>Answers the next modal dialogs in turn, as the user would, from a timer on the UI thread.</summary>
        internal static List<Form> Answer(params Action<Form>[] steps)
        {
            // Must be armed before the action that opens a dialog, since ShowDialog blocks the
            // test's code and only ticks dispatched by the modal loop reach the dialog; steps are
            // used one per dialog, in order.
            var queue = new Queue<Action<Form>>(steps);
            var answered = new List<Form>();
            var timer = new Timer { Interval = 150 };
            timer.Tick += (s, e) =>
            {
                // Takes the most recently opened visible modal form; the answered list keeps a
                // dialog still visible after its step from receiving the next one.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible && !answered.Contains(x));
                if (f == null) return;
                answered.Add(f);
                // Dequeued before it runs, so a step that opens another dialog and blocks in its
                // modal loop leaves the following step ready for later ticks.
                queue.Dequeue()(f);
                if (queue.Count == 0) timer.Stop();
            };
            timer.Start();
            return answered;
        }

        /// <summary>
        /// Ampersands are removed so a mnemonic caption such as &amp;Yes matches Yes; First throws
        /// when no visible button carries the text.
        /// </summary>
        internal static void Press(Form dialog, string text) =>
            All(dialog).OfType<Button>().First(b => b.Visible && b.Text.Replace("&", "") == text).PerformClick();

        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        private static frmRecentTrx OpenRecentTrx(cGlobal global)
        {
            Assert.True(global.ShowForm(0, "frmRecentTrx"));
            var trx = (frmRecentTrx)global.Instantiated_Forms["FRMRECENTTRX"];
            // The screen starts a search as it opens; waiting until the button reads Search keeps
            // the test's own click out of that running search.
            Pump(() => Find<Button>(trx, "btnSearch").Text == "Search");
            // The screen searches as it opens; the user's Search click gives the same list.
            Search(trx);
            return trx;
        }

        private static void Search(frmRecentTrx trx)
        {
            Find<Button>(trx, "btnSearch").PerformClick();
            Pump(() => Find<Button>(trx, "btnSearch").Text == "Search");
        }

        /// <summary>Double-clicks the grid row of a ticket and answers the detail dialog with a button.</summary>
        private static void DoubleClickRow(frmRecentTrx trx, int gateid, string button)
        {
            var grid = Find<DataGridView>(trx, "dgvSearchResults");
            // Rows are bound to ObjectView wrappers and unwrapped to cSearchResult; the list keeps
            // grid order, so an index found in it is the grid row index.
            var rows = grid.Rows.Cast<DataGridViewRow>().Select(r => ((Equin.ApplicationFramework.ObjectView<cSearchResult>)r.DataBoundItem).Object).ToList();
            Assert.True(rows.Any(r => r.gateid == gateid), gateid + " not in " + string.Join(",", rows.Select(r => r.gateid + "@" + r.siteid + " " + r.transactiondate)) + " site " + trx.Global.Current_Site_Id + " at " + DateTime.Now);
            int row = rows.FindIndex(r => r.gateid == gateid);
            // Armed before the double-click, whose handler shows the detail dialog modally and
            // returns only after a button is pressed.
            Answer(d => Press(d, button));
            Call(trx, "dgvSearchResults_CellMouseDoubleClick", new DataGridViewCellMouseEventArgs(0, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
        }

        [Fact]
        public void Search_lists_the_days_sales_of_the_signed_in_clerk_with_totals()
        {
            cGlobal global = SignIn("clerk", "Clerk#2024");
            try
            {
                // The approved 12.50 and the business card's 7.50 give the expected 2 Sales label
                // with 20.00 in local currency; the 20.00 sale keyed next is not among the
                // approved rows checked below, so it is not counted.
                int approved = KeyedSale(global, "12.50", "4111111111111111");
                KeyedSale(global, "20.00", "4000000000000002");
                // A business card's sale (approved B) counts as approved; its level 2 dialog is closed.
                Answer(d => d.Close());
                int business = KeyedSale(global, "7.50", "4055011111111111");

                var trx = OpenRecentTrx(global);

                var grid = Find<DataGridView>(trx, "dgvSearchResults");
                Assert.Equal(3, grid.Rows.Count);
                Assert.Equal("2 Sales: " + 20.00m.ToString("C2"), Find<Label>(trx, "lblSales").Text);
                // A clerk sees neither cbkAll nor the export button; the export test finds that
                // button shown for a manager.
                Assert.False(Find<CheckBox>(trx, "cbkAll").Visible);
                Assert.False(Find<Button>(trx, "buExportToCsv").Visible);

                // The Result filter: approved only.
                Find<ComboBox>(trx, "cmbResult").SelectedIndex = 1;
                Search(trx);
                // Gate ids are sorted before comparing, so row order does not matter, but the
                // expected array assumes the gateway numbered the approved sale below the business
                // one keyed after it.
                Assert.Equal(new[] { approved, business }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((Equin.ApplicationFramework.ObjectView<cSearchResult>)r.DataBoundItem).Object.gateid).OrderBy(g => g));
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }

        [Fact]
        public void Export_writes_the_chosen_fields_of_the_rows_to_a_csv_file()
        {
            cGlobal global = SignIn("manager", "Manager#2024");
            string file = Path.Combine(Path.GetTempPath(), "PribeNexTrx" + fixture.Gateway.Port + ".csv");
            try
            {
                int gateid = KeyedSale(global, "7.25", "5454545454545454");
                var trx = OpenRecentTrx(global);
                Assert.True(Find<Button>(trx, "buExportToCsv").Visible);

                // Three dialogs follow the export click in this order: the field chooser, left
                // with only gateid and amount checked before Export, the save dialog, and a last
                // one that is closed.
                Answer(d =>
                       {
                           var fields = ((frmDialogFieldSelectorPlus)d).lstFields;
                           for (int i = 0; i < fields.Items.Count; i++) fields.SetItemChecked(i, new[] { "gateid", "amount" }.Contains(fields.Items[i]));
                           Press(d, "Export");
                       },
                       d =>
                       {
                           // The save dialog's file name box is taken to be any editable drop-down
                           // combo box, and each such box receives the path.
                           foreach (var name in All(d).OfType<ComboBox>().Where(c => c.DropDownStyle == ComboBoxStyle.DropDown)) name.Text = file;
                           Press(d, "Save");
                       },
                       d => d.Close());
                Call(trx, "buExportToCsv_Click");

                // Contains on the lines needs one whole line equal to the two quoted fields, so
                // for gate id 318 the file must hold exactly "318","7.25".
                Assert.Contains("\"" + gateid + "\",\"7.25\"", File.ReadAllLines(file));
                Assert.Equal("gateid|amount", cConfiguration.SearchTransactionReplySelectedFields);
            }
            finally
            {
                global.MainForm.Dispose();
                File.Delete(file);
            }
        }

        [Fact]
        public void A_row_opens_its_receipt_which_is_sent_and_closed_back_to_the_search()
        {
            cGlobal global = SignIn("manager", "Manager#2024");
            try
            {
                int gateid = KeyedSale(global, "3.10", "4111111111111111");
                var trx = OpenRecentTrx(global);

                DoubleClickRow(trx, gateid, "Receipt");

                Assert.Equal("FRMRECEIPT", global.Current_Embedded_Form_Name);
                var receipt = (frmReceipt)global.Instantiated_Forms["FRMRECEIPT"];
                Assert.Contains(Find<ListBox>(receipt, "lbxReceipt").Items.Cast<string>(), l => l.Contains("GATEID: " + gateid));

                Find<TextBox>(receipt, "txtTo").Text = "pat@example.com";
                var said = Answer(d => d.Close());
                Call(receipt, "btnSend_Click");
                // The gateway keeps each sent receipt as recipient and body; one must reach the
                // typed recipient and carry the ticket's gate id.
                Assert.Contains(fixture.Gateway.SentReceipts, r => r.Key == "pat@example.com" && r.Value.Contains("GATEID: " + gateid));
                Assert.Equal("Email Sent Successfully", ((frmDialog)said.Single()).lblMessage.Text);

                Call(receipt, "btnClose_Click");
                Assert.Equal("FRMRECENTTRX", global.Current_Embedded_Form_Name);
                Pump(() => Find<Button>(trx, "btnSearch").Text == "Search");
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }

        [Fact]
        public void VPOS_reloads_a_sale_into_the_point_of_sale_screen_where_it_is_voided()
        {
            cGlobal global = SignIn("manager", "Manager#2024");
            try
            {
                int gateid = KeyedSale(global, "5.55", "4111111111111111");
                var trx = OpenRecentTrx(global);

                DoubleClickRow(trx, gateid, "VPOS");

                Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
                var pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
                Assert.Equal(new[] { gateid.ToString(), "5.55" }, new[] { pos.txtTicket.Text, pos.txtAmount.Text });
                pos.FindTransTypeButtonByText("Void").PerformClick();
                Call(pos, "btnSubmit_Click");
                var receipt = (frmReceipt)global.Instantiated_Forms["FRMRECEIPT"];
                Assert.Contains(Find<ListBox>(receipt, "lbxReceipt").Items.Cast<string>(), l => l.Contains("VOID"));
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }

        [Theory]
        [InlineData("DEFAULT")]
        [InlineData("Front Counter")]
        public void Print_without_a_printer_tells_the_user_and_closes_the_receipt(string printer)
        {
            cGlobal global = SignIn("manager", "Manager#2024");
            // The printer type is static configuration, so it is saved here and restored in
            // finally; otherwise later tests would inherit the theory's value.
            string type = cConfiguration.receiptprinter_type;
            try
            {
                int gateid = KeyedSale(global, "4.00", "4111111111111111");
                var trx = OpenRecentTrx(global);
                DoubleClickRow(trx, gateid, "Receipt");
                var receipt = (frmReceipt)global.Instantiated_Forms["FRMRECEIPT"];
                // Changed only after the receipt has opened, so just the print click runs with the
                // theory's printer type.
                cConfiguration.receiptprinter_type = printer;

                var said = Answer(d => d.Close());
                receipt.btnPrint.PerformClick();

                Assert.Contains("could not be printed", ((frmDialog)said.Single()).lblMessage.Text);
                Assert.Equal("FRMRECENTTRX", global.Current_Embedded_Form_Name);
                Pump(() => Find<Button>(trx, "btnSearch").Text == "Search");
            }
            finally
            {
                cConfiguration.receiptprinter_type = type;
                global.MainForm.Dispose();
            }
        }

        [Fact]
        public void Recur_lists_the_runs_of_an_enterprise_sites_recurring_schedule()
        {
            cGlobal global = SignIn("manager", "Manager#2024");
            try
            {
                global.MainForm.SelectSite("2002");
                int ticket = KeyedSale(global, "9.99", "5454545454545454");
                // A separate client at the fixture's gateway posts a recurring schedule for the
                // new ticket and amount, outside the screens.
                var velriDor = new VelriDor.cVelriDor { TransURL = fixture.Gateway.BaseUrl, StatsURL = fixture.Gateway.BaseUrl };
                var post = velriDor.PostRecurring(new VelriDor.cPostRecurringRequest("", "manager", "1001", "Manager#2024", "2002", "1", ticket.ToString(), "9.99", "12",
                    DateTime.Today.ToString("MMyy"), "1230", "Yes", "127.0.0.1", "M", "", "15", "INV-R1", ""));
                Assert.Equal("SUCCESS", post.Response);
                var trx = OpenRecentTrx(global);

                DoubleClickRow(trx, ticket, "Recur");

                Assert.Equal("FRMRECURTRANS", global.Current_Embedded_Form_Name);
                var recur = (frmRecurTrans)global.Instantiated_Forms["FRMRECURTRANS"];
                Assert.Equal("", recur.lblError.Text);
                var run = Assert.Single(((System.Data.DataTable)recur.dgvRecurTrans.DataSource).Rows.Cast<System.Data.DataRow>());
                Assert.Equal("INV-R1", run["Invoice"]);
                Assert.Equal("Y", run["Approved"]);
                var schedule = Assert.Single(((System.Data.DataTable)recur.dgvRecurring.DataSource).Rows.Cast<System.Data.DataRow>());
                // The schedule row must carry the sale's ticket and amount, a rebill count of 1
                // and the run's own RecurId, which ties the two grids together.
                Assert.Equal(new object[] { ticket.ToString(), "9.99", "1", run["RecurId"] }, new[] { schedule["Ticket"], schedule["RebillAmt"], schedule["RebillCount"], schedule["RecurId"] });
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }
    }
}
