using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.SetupPinpad
{
    /// <summary>The gateway and relay stand-in on a free local port.</summary>
    public sealed class RelayFixture : IDisposable
    {
        /// <summary>
        /// Created once for the class and handed to each test instance through the constructor.
        /// </summary>
        public GatewayServer.Gateway Gateway = new GatewayServer.Gateway();

        public RelayFixture()
        {
            Gateway.Start(0);
        }

        public void Dispose()
        {
            Gateway.Stop();
        }
    }

    [Collection("PribeNex screens")]
    public class SetupPinpadRelayTests : IClassFixture<RelayFixture>, IDisposable
    {
        private readonly RelayFixture fixture;
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own file named
        /// with a fresh GUID.
        /// </summary>
        private readonly string config = Path.Combine(Path.GetTempPath(), "PribeNexPinpad" + Guid.NewGuid().ToString("N") + ".cfg");
        private cGlobal global;

        public SetupPinpadRelayTests(RelayFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose()
        {
            // global stays null if a test fails before Start runs, hence the null-conditional
            // calls.
            global?.MainForm?.Dispose();
            File.Delete(config);
            File.Delete(config + ".bak");
        }

        /// <summary>Starts the program on a settings file pointing gateway and relay at the stand-in.</summary>
        private cGlobal Start(string pinpad = "<PinPadConnection>NONE</PinPadConnection>", string reboot = "", string posvpn = "")
        {
            string url = fixture.Gateway.BaseUrl + "/";
            // The pinpad, reboot and posvpn fragments are pasted raw into their elements; the
            // defaults give no pinpad and empty reboot and POSVPN settings.
            File.WriteAllText(config, "<Settings><TaldeTo><TransURL>" + url + "</TransURL><StatsURL>" + url + "</StatsURL></TaldeTo>"
                + "<General><Log>N</Log></General><PinPad>" + pinpad + "</PinPad><PinPadReboot>" + reboot + "</PinPadReboot>"
                + "<POSVPN><POSVPNURL>" + url + "</POSVPNURL>" + posvpn + "</POSVPN></Settings>");
            global = Program.Start(config);
            global.MainForm.Show();
            return global;
        }

        private cGlobal SignIn()
        {
            PosScreenTest.SignIn(Start());
            return global;
        }

        /// <summary>
        /// ShowForm must succeed, and opened screens are stored under their upper-cased name, so
        /// the lookup upper-cases the name too.
        /// </summary>
        private T Screen<T>(string name) where T : frmEmbeddableForm
        {
            Assert.True(global.ShowForm(0, name));
            return (T)global.Instantiated_Forms[name.ToUpper()];
        }

        /// <summary>
        /// Handlers are non-public instance methods, invoked with the form as sender; a misspelled
        /// name makes GetMethod return null, so the Invoke call fails.
        /// </summary>
        private static void Call(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });

        /// <summary>
        /// Searches nested controls too; Single throws unless exactly one control has the name.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static string[] Values(ComboBox c) => c.Items.Cast<cComboboxItem>().Select(i => i.Value).ToArray();

        /// <summary>
        /// A relay-connected pinpad, shared by the reboot tests.
        /// </summary>
        private const string RelayPinpad = "<PinPadConnection>POSVPN</PinPadConnection><PinPadDevice>VeriFone</PinPadDevice><PinPadType>Ingenico RBA-22</PinPadType>";

        [Fact]
        public void Credit_turned_off_in_the_saved_pinpad_settings_stays_off_after_a_start()
        {
            Start("<PinPadConnection>NONE</PinPadConnection><AcceptCredit>N</AcceptCredit>");

            // AcceptCredit N in the saved file must set the static accept_credit to false.
            Assert.False(cConfiguration.accept_credit);
        }

        [Fact]
        public void Pinpad_setup_on_POSVPN_lists_the_relays_pinpads_and_a_passed_test_saves_the_choice()
        {
            SignIn();
            var form = Screen<frmSetupPinpad2>("frmSetupPinpad");
            using (var dialogs = new DialogAnswers())
            {
                Find<ComboBox>(form, "cmbPinPadConnection").SelectedIndex = 5;   // POSVPN

                // Choosing POSVPN fills the box list and the pinpad definitions; each definition
                // shows as number, type and lane.
                Assert.Equal(new[] { "VPN1001" }, Values(Find<ComboBox>(form, "cmbVPNIDs")));
                Assert.Equal("1: Ingenico RBA-22 - Lane 1", Find<ComboBox>(form, "cmbPinPadDefinitions").Text);

                // A passed test shows "Success: OK", saves the connection, box, definition number
                // and pinpad type, and returns to the point-of-sale screen.
                Call(form, "btnComTest_Click");

                Assert.Equal(new[] { "Success: OK" }, dialogs.Seen);
            }
            Assert.Equal("POSVPN", cConfiguration.pinpad_connection);
            Assert.Equal("VPN1001", cConfiguration.posvpn_vpnid);
            Assert.Equal("1", cConfiguration.posvpn_pinpaddefinition);
            Assert.Equal("Ingenico RBA-22", cConfiguration.pinpad_type);
            Assert.Contains("<POSVPNPinpadDefinition>1</POSVPNPinpadDefinition>", File.ReadAllText(config));
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }

        [Fact]
        public void Pinpad_setup_on_POSVPN_with_no_cached_lists_fetches_them_from_the_relay()
        {
            SignIn();
            // Clearing the cached list makes the screen ask the relay for it when POSVPN is
            // chosen.
            global.VPNIDPinPads = null;
            var form = Screen<frmSetupPinpad2>("frmSetupPinpad");

            Find<ComboBox>(form, "cmbPinPadConnection").SelectedIndex = 5;   // POSVPN

            Assert.Equal(new[] { "VPN1001" }, Values(Find<ComboBox>(form, "cmbVPNIDs")));
            Assert.Equal("1: Ingenico RBA-22 - Lane 1", Find<ComboBox>(form, "cmbPinPadDefinitions").Text);
        }

        [Fact]
        public void Pinpad_setup_reloads_the_boxes_of_other_VPN_credentials_and_resets_and_reboots_through_the_relay()
        {
            SignIn();
            var form = Screen<frmSetupPinpad2>("frmSetupPinpad");
            using (var dialogs = new DialogAnswers())
            {
                Find<ComboBox>(form, "cmbPinPadConnection").SelectedIndex = 5;
                Find<TextBox>(form, "txtVPNUsername").Text = "manager";
                Find<TextBox>(form, "txtVPNPassword").Text = "Manager#2024";
                // Reloading with other VPN credentials lists a second box.
                Call(form, "btnReloadVPNIdsPinpads_Click");

                var vpnids = Find<ComboBox>(form, "cmbVPNIDs");
                Assert.Equal(new[] { "VPN1001", "VPN1002" }, Values(vpnids));
                vpnids.SelectedIndex = 1;
                // The box's spare pinpad is not alive and is not offered.
                Assert.Equal(new[] { "VPN1002|2" }, Values(Find<ComboBox>(form, "cmbPinPadDefinitions")));

                // Set one second back, so a reboot stamped within the same second still passes.
                DateTime before = DateTime.Now.AddSeconds(-1);
                Call(form, "btnReboot_Click");
                Assert.True(cConfiguration.LastPinpadReboot >= before);

                // A wrong VPN password is refused by the relay and told to the user.
                Find<TextBox>(form, "txtVPNPassword").Text = "wrong";
                Call(form, "btnReset_Click");

                // Messages are recorded in order: the reboot's success, then the reset's refusal.
                Assert.Equal(new[] { "Success: REBOOT OK", "Error: INVALID VPN CREDENTIALS" }, dialogs.Seen);
            }
        }

        [Fact]
        public void POSVPN_screen_tests_and_reboots_the_box_through_the_relay_and_saves_its_id()
        {
            SignIn();
            var form = Screen<frmSetupPOSVPN>("frmSetupPOSVPN");
            var id = Find<TextBox>(form, "txtPOSVPNDeviceID");
            using (var dialogs = new DialogAnswers())
            {
                id.Text = "VPN1001";
                Call(form, "btnTest_Click");
                Call(form, "btnReboot_Click");
                // The clerk is not a user of the back-office box.
                id.Text = "VPN1002";
                Call(form, "btnReset_Click");
                // Test and reboot on VPN1001 succeed; the reset on VPN1002 shows an error.
                Assert.Equal(new[] { "Success", "Success", "Error" }, dialogs.Seen);
            }
            // Save stores whatever id the box holds, so VPN1001 is restored first.
            id.Text = "VPN1001";
            Call(form, "btnSave_Click");

            Assert.Equal("VPN1001", cConfiguration.posvpn_vpnid);
            Assert.Contains("<POSVPNVpnId>VPN1001</POSVPNVpnId>", File.ReadAllText(config));
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }

        [Fact]
        public void Reboot_settings_are_saved_and_a_VeriFone_pinpad_gets_its_longer_minimum_delay()
        {
            SignIn();
            // With the VeriFone make, the screen raises both delays to at least 120.
            global.DeviceMake = "VeriFone";
            var form = Screen<frmSetupPinpadReboot>("frmSetupPinpadReboot");
            // The unset (0) delay is below the VeriFone minimum: raised, and counted as a change.
            Assert.Equal(120m, Find<NumericUpDown>(form, "numStartupRebootDelay").Value);
            Assert.True(form.anything_changed());
            // Left without saving and opened again: the stored delay loads and is raised again.
            using (new DialogAnswers("No")) Assert.True(global.ShowForm(0, "FRMPOINTOFSALE"));
            form = Screen<frmSetupPinpadReboot>("frmSetupPinpadReboot");
            Assert.Equal(120m, Find<NumericUpDown>(form, "numScheduledRebootDelay").Value);

            // Index 0 turns on both reboot kinds and index 1 of the AM/PM box is PM, as the
            // assertions below show.
            Find<ComboBox>(form, "cmbRebootOnStartup").SelectedIndex = 0;
            Find<ComboBox>(form, "cmbRebootOnSchedule").SelectedIndex = 0;
            Find<NumericUpDown>(form, "numScheduledRebootHour").Value = 3;
            Find<ComboBox>(form, "cmbScheduledRebootAMPM").SelectedIndex = 1;
            Call(form, "btnSave_Click");

            Assert.True(cConfiguration.PinpadStartupReboot);
            Assert.True(cConfiguration.PinpadScheduledReboot);
            Assert.Equal("120", cConfiguration.PinpadStartupRebootDelay);
            Assert.Equal("PM", cConfiguration.PinpadScheduledRebootAMPM);
            Assert.Contains("<PinpadScheduledRebootHour>3</PinpadScheduledRebootHour>", File.ReadAllText(config));
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }

        /// <summary>
        /// The scheduled case sets the reboot to the current time so that it is due: 15:40 gives
        /// hour 3, minute 40, PM.
        /// </summary>
        public static IEnumerable<object[]> RebootKinds()
        {
            DateTime now = DateTime.Now;
            yield return new object[] { "startup", PinpadRebootType.startup, false, false, "<PinpadStartupReboot>Y</PinpadStartupReboot>" };
            yield return new object[] { "after a file-processing transaction", PinpadRebootType.startup, true, true,
                "<PinpadStartupReboot>Y</PinpadStartupReboot><PinpadStartupRebootFileProcessingRule>AFTERTRX</PinpadStartupRebootFileProcessingRule>" };
            yield return new object[] { "scheduled", PinpadRebootType.scheduled, false, false, "<PinpadScheduledReboot>Y</PinpadScheduledReboot><PinpadScheduledRebootHour>"
                + now.Hour % 12 + "</PinpadScheduledRebootHour><PinpadScheduledRebootMinute>" + now.Minute + "</PinpadScheduledRebootMinute><PinpadScheduledRebootAMPM>"
                + (now.Hour >= 12 ? "PM" : "AM") + "</PinpadScheduledRebootAMPM>" };
        }

        [Theory]
        [MemberData(nameof(RebootKinds))]
        public void Relay_pinpad_is_rebooted_counted_down_tested_and_the_reboot_stamped(string kind, PinpadRebootType type, bool aftertrx, bool fileprocessing, string reboot)
        {
            DateTime before = DateTime.Now.AddMinutes(-1);
            using (var dialogs = new DialogAnswers())
            {
                // The start itself looks for a scheduled reboot; a second look within the interval does nothing.
                Start(RelayPinpad, reboot, "<POSVPNVpnId>VPN1001</POSVPNVpnId><POSVPNPinpadDefinition>1</POSVPNPinpadDefinition><POSVPNUserName>clerk</POSVPNUserName><POSVPNPassword>Clerk#2024</POSVPNPassword>");
                cPinpadRebooter.RebootPinpadIfNeeded(type, global, aftertrx, fileprocessing);

                // The countdown ended with a passed connection test: no question to the user.
                Assert.True(new[] { "countdown" }.SequenceEqual(dialogs.Seen), kind + ": " + string.Join(" | ", dialogs.Seen));
            }
            Assert.True(cConfiguration.LastPinpadReboot >= before, kind);
            // The stamp must reach the saved file and not stay at DateTime.MinValue's text.
            Assert.DoesNotContain("<LastPinpadReboot>1/1/0001", File.ReadAllText(config));
        }

        [Fact]
        public void No_reboot_before_a_file_processing_transaction_within_the_interval_or_off_schedule_and_a_dead_pinpad_is_put_to_the_user()
        {
            // Three hours ahead, so the scheduled hour does not match now.
            DateTime off = DateTime.Now.AddHours(3);
            Start(RelayPinpad, "<PinpadStartupReboot>Y</PinpadStartupReboot><PinpadStartupRebootFileProcessingRule>AFTERTRX</PinpadStartupRebootFileProcessingRule>"
                + "<PinpadScheduledReboot>Y</PinpadScheduledReboot><PinpadScheduledRebootHour>" + off.Hour % 12 + "</PinpadScheduledRebootHour><PinpadScheduledRebootAMPM>"
                + (off.Hour >= 12 ? "PM" : "AM") + "</PinpadScheduledRebootAMPM>",
                // The clerk is not a user of this box: the relay refuses the reboot.
                "<POSVPNVpnId>VPN1002</POSVPNVpnId><POSVPNPinpadDefinition>2</POSVPNPinpadDefinition><POSVPNUserName>clerk</POSVPNUserName><POSVPNPassword>Clerk#2024</POSVPNPassword>");
            using (var dialogs = new DialogAnswers("Continue"))
            {
                // Neither combination of the two flags matches the AFTERTRX rule, and the
                // scheduled hour is off, so none of these three calls shows a dialog or stamps a
                // reboot.
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.startup, global, false, true);
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.startup, global, true, false);
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.scheduled, global);
                Assert.Empty(dialogs.Seen);
                Assert.Equal(DateTime.MinValue, cConfiguration.LastPinpadReboot);

                // Without the flags the startup reboot is tried, the relay refuses it, and the
                // error is answered Continue.
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.startup, global);
                Assert.Equal(new[] { "Error: Pinpad Not Responding To Reboot Request." }, dialogs.Seen);
                // Continuing keeps the attempt's time, so the next startup within the interval does nothing.
                DateTime stamped = cConfiguration.LastPinpadReboot;
                Assert.NotEqual(DateTime.MinValue, stamped);
                // This startup falls within the interval after the stamped attempt, so it shows
                // nothing and keeps the stamp.
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.startup, global);
                Assert.Single(dialogs.Seen);
                Assert.Equal(stamped, cConfiguration.LastPinpadReboot);
            }
        }
    }
}
