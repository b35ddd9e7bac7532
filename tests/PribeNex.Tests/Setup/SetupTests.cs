/*
 * Each test starts the program on its own copy of the fixture's settings in a fresh temp folder
 * and signs in. It then either changes a settings screen and checks both the static cConfiguration
 * value and the saved file text, or runs file processing. File processing is fed by writing a
 * logon file and a request into a scan folder, waiting for the point-of-sale screen to load the
 * request, and reading the answer file written beside it. Dispose stops the file watcher, resets
 * the static RequireZip, closes the window and deletes the folder, so no test sees another's files
 * or zip setting.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PribeNex;
using PribeNex.Tests.Start;
using Xunit;

namespace PribeNex.Tests.Setup
{
    /// <summary>
    /// The settings screens, file processing and the site chooser, each run from the host window after a login.
    /// </summary>
    [Collection("PribeNex screens")]
    public class SetupTests : IClassFixture<GatewayFixture>, IDisposable
    {
        private readonly GatewayFixture fixture;
        /// <summary>
        /// A new GUID per test instance, written without dashes, keeps each test's folder apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "PribeNexSetup" + Guid.NewGuid().ToString("N"));
        private readonly string settings;
        private cGlobal global;

        public SetupTests(GatewayFixture fixture)
        {
            this.fixture = fixture;
            Directory.CreateDirectory(folder);
            // Each test saves into its own copy of the settings.
            settings = Path.Combine(folder, "TaldeTo.cfg");
            File.Copy(fixture.ConfigFile, settings);
        }

        public void Dispose()
        {
            // The watcher's events are switched off and its handler stopped before the folder is
            // deleted, so file processing is not running while the folder goes away.
            if (global?.filewatcher != null)
            {
                global.filewatcher.Watcher.EnableRaisingEvents = false;
                global.filewatcher.FileHandler.Stop();
            }
            // RequireZip is static, and Transaction_settings_are_saved sets it true; resetting it
            // keeps later tests from inheriting that.
            cConfiguration.RequireZip = false;
            // global stays null when Start never ran, hence the null checks.
            global?.MainForm.Dispose();
            Directory.Delete(folder, true);
        }

        private void Start(string user, string password, Action beforeLogin = null)
        {
            global = Program.Start(settings);
            cConfiguration.TerminateTaldeToAfterEachRequest = false;
            PosScreenTest.SignIn(global, user, password, beforeLogin);
        }

        private T Screen<T>(string name) where T : Form
        {
            Assert.True(global.ShowForm(0, name));
            // Forms are registered under the upper-case name, so frmSetupFileProc is looked up as
            // FRMSETUPFILEPROC.
            return (T)(Form)global.Instantiated_Forms[name.ToUpper()];
        }

        private static T Control<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static void Click(Control form, string button) => Control<Button>(form, button).PerformClick();

        /// <summary>
        /// Read afresh on every use, so each assertion sees the file as the last save left it.
        /// </summary>
        private string SavedSettings => File.ReadAllText(settings);

        /// <summary>Pumps the UI until the condition holds (the file watcher hands its work over by BeginInvoke).</summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Same 20-second limit as Pump, with 20 ms pauses between message passes.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Starts file processing on an XMLLogon of our own and drops a request in its scan folder, after the
        /// start (the watcher takes it) or before it (the start's scan takes it).
        /// </summary>
        private void DropRequest(string invoice, string amount, bool beforeStart = false)
        {
            string logon = Path.Combine(folder, "XMLLogon.xml");
            File.WriteAllText(logon, "<tblXMLLogon><username>clerk</username><clientid>1001</clientid><autoscan>Y</autoscan>" +
                "<scansubfolder>" + Path.Combine(folder, "scans") + "</scansubfolder><infile_ext>REQ</infile_ext><outfile_ext>ANS</outfile_ext></tblXMLLogon>");
            // The scan folder must exist before processing starts or a request is written into it.
            Directory.CreateDirectory(Path.Combine(folder, "scans"));
            if (!beforeStart) Program.StartFileProcessing(global, logon);
            // The request is written under a .tmp name and then renamed to .REQ, the logon's
            // infile extension, so the scan never sees a half-written request.
            File.WriteAllText(Path.Combine(folder, "scans", invoice + ".tmp"), "<tblXMLRequest><paymenttype>CREDIT</paymenttype><transtype>SALE</transtype>" +
                "<amount>" + amount + "</amount><expmonth>12</expmonth><expyear>2030</expyear><siteid>2001</siteid><client_transref>" + invoice + "</client_transref></tblXMLRequest>");
            File.Move(Path.Combine(folder, "scans", invoice + ".tmp"), Path.Combine(folder, "scans", invoice + ".REQ"));
            if (beforeStart) Program.StartFileProcessing(global, logon);
            // Either way the test waits until the program has recorded a request file name.
            WaitFor(() => global.XMLRequest_Filename != "");
        }

        private frmPointOfSale LoadedRequest(string amount)
        {
            WaitFor(() => global.Current_Trx_Is_FileProcessing);
            var pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            Assert.Equal(amount, pos.txtAmount.Text);
            return pos;
        }

        private string AnswerFile(string invoice)
        {
            // The answer takes the request's invoice name with the logon's outfile extension, for
            // example ORD-1.ANS beside ORD-1.REQ, and no .yyy file of that name may remain.
            string answer = Path.Combine(folder, "scans", invoice + ".ANS");
            WaitFor(() => File.Exists(answer));
            Assert.False(File.Exists(Path.Combine(folder, "scans", invoice + ".yyy")));
            return File.ReadAllText(answer);
        }

        [Fact]
        public void A_dropped_request_file_is_sold_on_the_point_of_sale_screen_and_answered_in_its_answer_file()
        {
            Start("clerk", "Clerk#2024");
            DropRequest("ORD-1", "20.00");
            frmPointOfSale pos = LoadedRequest("20.00");

            pos.txtCardNumber.Text = "4000000000000010";
            // test_to_enable_submit comes first because PerformClick does nothing on a disabled
            // button.
            pos.test_to_enable_submit();
            pos.btnSubmit.PerformClick();

            string answer = AnswerFile("ORD-1");
            Assert.Contains("<response>SUCCESS</response>", answer);
            // The invoice number in the answer is the request's client_transref.
            Assert.Contains("<invoiceno>ORD-1</invoiceno>", answer);
            Assert.Contains("<amount>20.00</amount>", answer);
            Assert.False(global.Current_Trx_Is_FileProcessing);
            Assert.False(global.filewatcher.TransactionInProcess);
            // The receipt's close hands the same answer over again: it is not answered twice, nor does it unlock
            // the watcher while the next request is in hand.
            global.filewatcher.TransactionInProcess = true;
            global.GenerateFileProcessingReply(global.XMLAnswer, false);
            Assert.True(global.filewatcher.TransactionInProcess);
        }

        [Fact]
        public void A_request_waiting_at_the_start_is_taken_after_the_login_and_a_cancel_answers_it_as_cancelled()
        {
            // Runs inside SignIn while the login screen is up: the request is dropped before
            // processing starts, and the point-of-sale screen is expected to load it after the
            // login completes.
            Start("clerk", "Clerk#2024", () =>
            {
                DropRequest("ORD-2", "7.00", beforeStart: true);
                Assert.Equal("FRMLOGIN", global.Current_Embedded_Form_Name);
            });
            // The screen minimizes after a cancel unless told not to (no window minimizing under Mono).
            cConfiguration.IgnoreFileProcessingAutoMinimize = true;
            cConfiguration.IgnoreFileProcessingAutoMinimizeOverwriteValue = false;
            frmPointOfSale pos = LoadedRequest("7.00");

            // Cancel answers the request without a sale; the answer keeps the request's transtype
            // and frees the watcher for the next request.
            Control<Button>(pos, "btnCancel").PerformClick();

            string answer = AnswerFile("ORD-2");
            Assert.Contains("<response>CANCEL</response>", answer);
            Assert.Contains("<transtype>SALE</transtype>", answer);
            Assert.False(global.filewatcher.TransactionInProcess);
        }

        [Fact]
        public void File_processing_settings_are_saved()
        {
            Start("clerk", "Clerk#2024");
            var screen = Screen<frmSetupFileProc>("frmSetupFileProc");
            // Index 1 of cmbAutoClose becomes TerminateTaldeToAfterEachRequest false, saved as N,
            // and index 0 of cmbAutoSubmit becomes autosubmit true.
            Control<ComboBox>(screen, "cmbAutoClose").SelectedIndex = 1;
            Control<ComboBox>(screen, "cmbAutoSubmit").SelectedIndex = 0;
            Control<TextBox>(screen, "txtQueueDepth").Text = "3";

            Click(screen, "btnSave");

            Assert.False(cConfiguration.TerminateTaldeToAfterEachRequest);
            Assert.True(cConfiguration.autosubmit);
            Assert.Equal(3, cConfiguration.MaximumRequestsInQueueSimultaneously);
            Assert.Contains("<TerminateTaldeToAfterEachRequest>N</TerminateTaldeToAfterEachRequest>", SavedSettings);
            Assert.Contains("<MaximumRequestsInQueueSimultaneously>3</MaximumRequestsInQueueSimultaneously>", SavedSettings);
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }

        [Fact]
        public void A_changed_receipt_count_choice_is_offered_for_saving_when_leaving_the_screen()
        {
            Start("clerk", "Clerk#2024");
            var screen = Screen<frmSetupFileProc>("frmSetupFileProc");
            // Changed without saving; leaving the screen is expected to ask, and the Yes step
            // saves it as IgnoreFileProcessingReceiptCounts Y.
            Control<ComboBox>(screen, "cmbFileProcessingOverwriteReceiptCount").SelectedIndex = 0;
            var said = ScreensTrx.RecentTrxTests.Answer(d => ScreensTrx.RecentTrxTests.Press(d, "Yes"));

            // Switching to another screen is what raises the question, so the answer step is armed
            // before it.
            Assert.True(global.ShowForm(0, "frmPointOfSale"));

            Assert.Single(said);
            Assert.True(cConfiguration.IgnoreFileProcessingReceiptCounts);
            Assert.Contains("<IgnoreFileProcessingReceiptCounts>Y</IgnoreFileProcessingReceiptCounts>", SavedSettings);
        }

        [Fact]
        public void Transaction_settings_are_saved()
        {
            Start("clerk", "Clerk#2024");
            var screen = Screen<frmSetupTransaction>("frmSetupTransaction");
            // Yes becomes RequireZip true, stored as Y; Dispose resets the static afterwards.
            Control<ComboBox>(screen, "cmbRequireZip").SelectedItem = "Yes";

            Click(screen, "btnSave");

            Assert.True(cConfiguration.RequireZip);
            Assert.Contains("<RequireZip>Y</RequireZip>", SavedSettings);
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }

        [Fact]
        public void General_settings_are_saved()
        {
            Start("clerk", "Clerk#2024");
            // The screen named frmSetupGeneral is an instance of frmDepricatedSetup.
            var screen = Screen<frmDepricatedSetup>("frmSetupGeneral");
            Control<TextBox>(screen, "txtDeviceID").Text = "LANE7";

            Click(screen, "btnSave");

            Assert.Equal("LANE7", cConfiguration.device_id);
            Assert.Contains("LANE7", SavedSettings);
        }

        [Fact]
        public void Security_screen_opens()
        {
            Start("clerk", "Clerk#2024");
            var screen = Screen<frmSecurity>("frmSecurity");
            Assert.True(screen.Visible);
            Assert.Equal("FRMSECURITY", global.Current_Embedded_Form_Name);
        }

        [Fact]
        public void Choosing_another_site_reloads_the_point_of_sale_screen_for_it()
        {
            Start("manager", "Manager#2024");
            var pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
            // For the start site the button set at index 1 is enabled and the surcharge label
            // shown; both are checked again after the switch.
            Assert.True(pos.PaymentMethodButtonSet.TransTypeButtonSets[1].PaymentMethodButtonEnabled);
            Assert.True(Control<Label>(pos, "lblAutoSurcharge").Visible);
            var chooser = global.MainForm.cmbSite;

            chooser.SelectedItem = chooser.Items.Cast<cComboboxItem>().Single(i => i.Value == "2101");
            // The private handler is invoked by reflection with no arguments once the combo box
            // holds site 2101.
            typeof(frmMain).GetMethod("OnSiteChosen", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(global.MainForm, null);

            Assert.Equal("2101", global.Current_Site_Id);
            // Choosing the site also changes the client id to 1002 and puts the site's name in the
            // window title.
            Assert.Equal("1002", global.Current_Client_Id);
            Assert.Contains("Lakeside", global.MainForm.Text);
            // Lakeside has no check route and no surcharge.
            Assert.False(pos.PaymentMethodButtonSet.TransTypeButtonSets[1].PaymentMethodButtonEnabled);
            Assert.False(Control<Label>(pos, "lblAutoSurcharge").Visible);
        }
    }
}
