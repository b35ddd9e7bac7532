/*
 * Runs the program's real pin pad setup screen against a test pinpad and gateway. Each test
 * instance gets its own settings file, which points the program at the gateway and starts it with
 * no pinpad connection. A WinForms timer closes any announcement dialog and records its title and
 * message in "seen". The test fills the screen's controls and invokes its private click handlers
 * by reflection. It then checks the saved settings, the connection state and the recorded
 * announcements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PribeNex;
using VeriFonePinpad;
using Xunit;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>
    /// The program's pin pad setup screen choosing this driver from TaldeToDeviceAssembly.config and
    /// testing, resetting and rebooting the stand-in pinpad over TCP/IP.
    /// </summary>
    [Collection("DeviceAssembly")]
    public class VeriFoneSetupPinpadTests : IDisposable
    {
        /// <summary>
        /// The pinpad and gateway are started in the constructor and disposed in Dispose, so each
        /// test gets fresh ones.
        /// </summary>
        private readonly Pinpad pad = new Pinpad();
        private readonly GatewayServer.Gateway gateway = new GatewayServer.Gateway();
        /// <summary>
        /// A GUID in the file name keeps repeated or parallel runs from sharing a settings file.
        /// Dispose deletes the file and its ".bak" copy.
        /// </summary>
        private readonly string config = Path.Combine(Path.GetTempPath(), "PribeNexVeriFone" + Guid.NewGuid().ToString("N") + ".cfg");
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// This timer is the WinForms one. It ticks on the UI thread's message loop, which keeps
        /// running while a modal dialog is shown, so it can close dialogs that would otherwise
        /// block the test.
        /// </summary>
        private readonly Timer answer = new Timer { Interval = 50 };
        private cGlobal global;

        public VeriFoneSetupPinpadTests()
        {
            pad.Start();
            gateway.Start();
            // The settings point both TransURL and StatsURL at the gateway, turn logging off, and
            // set the pinpad connection to NONE. The program therefore starts with no pinpad, and
            // the setup screen chooses one.
            File.WriteAllText(config, "<Settings><TaldeTo><TransURL>" + gateway.BaseUrl + "/</TransURL><StatsURL>" + gateway.BaseUrl + "/</StatsURL></TaldeTo><General><Log>N</Log></General><PinPad><PinPadConnection>NONE</PinPadConnection></PinPad></Settings>");
            // Notes and closes each announcement the screen shows.
            answer.Tick += (s, e) =>
            {
                // ToList takes a copy before any DialogResult is set, because closing a dialog
                // changes Application.OpenForms. Dialogs that already have a result are skipped,
                // so none is recorded twice.
                foreach (frmDialog d in Application.OpenForms.OfType<frmDialog>().Where(d => d.Visible && d.DialogResult == DialogResult.None).ToList())
                {
                    // Each entry is "title: message", the shape the assertions compare against.
                    seen.Add(d.Controls.Find("lblTitle", true)[0].Text + ": " + d.lblMessage.Text);
                    d.DialogResult = DialogResult.OK;
                }
            };
            answer.Start();
        }

        public void Dispose()
        {
            answer.Dispose();
            // The null-conditionals let Dispose run even when a test failed before the program
            // started or connected.
            global?.hardware?.Disconnect();
            global?.MainForm?.Dispose();
            pad.Dispose();
            gateway.Dispose();
            File.Delete(config);
            File.Delete(config + ".bak");
        }

        /// <summary>
        /// Calls a non-public instance event handler by name, passing the form as sender and
        /// EventArgs.Empty. GetMethod returns null for a wrong name, so the Invoke then throws.
        /// </summary>
        private static void Call(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });

        /// <summary>
        /// Searches all descendants of the form. Single throws unless exactly one control has that
        /// name.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void SetupScreenTestsTheChosenVeriFoneSavesItAndRebootsIt()
        {
            global = Program.Start(config);
            PosScreenTest.SignIn(global);
            // No pinpad type yet, so no family's reboot delay replaces the unset one.
            Assert.Equal("0", cConfiguration.PinpadStartupRebootDelay);
            Assert.True(global.ShowForm(0, "frmSetupPinpad"));
            var form = (frmSetupPinpad2)global.Instantiated_Forms["FRMSETUPPINPAD"];

            Find<ComboBox>(form, "cmbPinPadConnection").SelectedIndex = 4;   // TCP/IP
            var device = Find<ComboBox>(form, "cmbDevice");
            // The device is chosen by its item value, not its position. If "VeriFone" is missing,
            // FindIndex gives -1, which clears the selection.
            device.SelectedIndex = device.Items.Cast<cComboboxItem>().ToList().FindIndex(i => i.Value == "VeriFone");
            Assert.Equal("MX915", Find<ComboBox>(form, "cmbPinPadType").Text);
            // Its INI file names a VeriFone model, whose reboot delay it takes.
            Assert.Equal("60", cConfiguration.PinpadStartupRebootDelay);
            Find<TextBox>(form, "txtPinPadIPAddress").Text = "127.0.0.1";
            Find<TextBox>(form, "txtPinPadIPPort").Text = pad.Port.ToString();

            // The test click connects, saves and applies the settings. The timer closes the
            // results dialog that this shows.
            Call(form, "btnComTest_Click");

            // Exactly one announcement must have been shown, and it must be the success message.
            Assert.Equal(new[] { "Pinpad Connection Test Results: Success!  New Setting Saved and Applied." }, seen);
            Assert.Equal("VeriFone", cConfiguration.pinpad_device);
            Assert.Equal("VeriFoneMX915.ini", cConfiguration.emv_device_ini_filename);
            Assert.Contains("<PinPadIPPort>" + pad.Port + "</PinPadIPPort>", File.ReadAllText(config));
            // After a successful test the program is connected and has returned to the
            // point-of-sale screen.
            Assert.True(global.hardwareConnected);
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);

            // Back on the screen, a reboot goes to the saved pinpad and is stamped.
            Assert.True(global.ShowForm(0, "frmSetupPinpad"));
            // The reference time is taken one second early, so the >= check below allows some
            // slack in the stamp.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Call(form, "btnReboot_Click");

            // The reboot adds a second announcement. Only its prefix is checked, and case is
            // ignored.
            Assert.Equal(2, seen.Count);
            Assert.StartsWith("SUCCESS: ", seen[1], StringComparison.OrdinalIgnoreCase);
            Assert.True(cConfiguration.LastPinpadReboot >= before);
        }
    }
}
