/*
 * Tests the readers setup screen: the Augusta swiper's speed buttons, the failure text when no
 * reader answers, and saving swiper and serial check reader settings. Each test rewrites the
 * fixture's settings file, starts the program, signs in and opens the screen. Private controls and
 * handlers are reached by reflection. OnScreen asks X11 directly whether a control is really shown
 * inside the screen's window. Dispose puts a new Augusta reader back into the static
 * IDT_Device.reader, because one test sets it to null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PribeNex;
using PribeNex.Tests.Start;
using Xunit;

namespace PribeNex.Tests.Readers
{
    /// <summary>The gateway stand-in for the login and a settings file of its own, which the readers screen saves into.</summary>
    public sealed class ReadersFixture : GatewayFixture
    {
        public ReadersFixture() : base(
            "<General><Log>N</Log></General><PinPad><PinPadConnection>NONE</PinPadConnection></PinPad>" +
            "<Magswipe><MagSwipeType>None</MagSwipeType></Magswipe><CheckReader><CheckReaderType>None</CheckReaderType></CheckReader>")
        {
        }
    }

    /// <summary>The readers setup screen (Screens menu, "Setup: Readers") over the stand-in Augusta reader.</summary>
    [Collection("PribeNex screens")]
    public class SetupReadersTests : IClassFixture<ReadersFixture>, IDisposable
    {
        private readonly cGlobal global;
        private readonly frmSetupReaders screen;

        public SetupReadersTests(ReadersFixture fixture)
        {
            // The save test writes the reader settings into this file, so it is reset before the
            // program reads it.
            File.WriteAllText(fixture.ConfigFile, fixture.Settings); // each test starts from the plain settings
            global = Program.Start(fixture.ConfigFile);
            PosScreenTest.SignIn(global, "manager", "Manager#2024");
            Assert.True(global.ShowForm(0, "FRMSETUPREADERS"));
            screen = (frmSetupReaders)global.Instantiated_Forms["FRMSETUPREADERS"];
            screen.DelaySpeed = 0;
        }

        public void Dispose()
        {
            // IDT_Device.reader is static, and a test that sets it to null would otherwise leave
            // every later test without a reader.
            IDTechSDK.IDT_Device.reader = new IDTechSDK.StandInReader(IDTechSDK.IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S);
            global.MainForm.Dispose();
        }

        /// <summary>
        /// Returns a private control field by name. An unknown name fails with a
        /// NullReferenceException, and a wrong type fails with an InvalidCastException.
        /// </summary>
        private T Control<T>(string name) where T : Control =>
            (T)typeof(frmSetupReaders).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

        /// <summary>Runs a button's click handler with the button as sender, as its Click event does.</summary>
        private void Click(string handler) =>
            typeof(frmSetupReaders).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(screen, new object[] { Control<Button>(handler.Replace("_Click", "")), EventArgs.Empty });

        /// <summary>
        /// These Xlib calls work only when Mono's WinForms runs on its X11 driver, where a
        /// control's Handle is its X window.
        /// </summary>
        [DllImport("libX11")] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, int[] attributes);
        [DllImport("libX11")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11")] private static extern int XFree(IntPtr data);

        /// <summary>
        /// Whether the control's X window (its Handle under Mono) is viewable, that is mapped with every window above
        /// it, and lies inside the screen's window rather than under Mono's hidden parking window.
        /// </summary>
        private bool OnScreen(Control control)
        {
            // Mono keeps the X display connection in a private static field of XplatUIX11, and it
            // is read from there.
            var display = (IntPtr)typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("DisplayHandle", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var attributes = new int[34]; // XWindowAttributes (136 bytes on 64 bits); map_state is the int at byte 92
            XGetWindowAttributes(display, control.Handle, attributes);
            IntPtr window = control.Handle, root, children;
            int count;
            // Each XQueryTree call replaces window with its parent and frees the child list Xlib
            // allocated. The walk stops when it reaches the screen's window, when the query fails
            // or when it reaches the root.
            while (window != screen.Handle && XQueryTree(display, window, out root, out window, out children, out count) != 0 && window != root)
                XFree(children);
            // Index 23 is the int at byte 92, since 23 × 4 = 92. Both tests are needed, because a
            // viewable window that climbed to the root without meeting the screen is not on the
            // screen.
            return attributes[23] == 2 && window == screen.Handle; // 2: IsViewable
        }

        [Fact]
        public void Each_augusta_speed_is_set_on_the_reader_and_read_back()
        {
            // Choosing the Augusta type is what brings up the speed row.
            Control<ComboBox>("cmbMagSwipeType").SelectedItem = "IDTech Augusta KB - 3DES";
            var help = Control<Label>("lblAugustaSpeedHelp");

            for (int speed = 1; speed <= 5; speed++)
            {
                Assert.True(OnScreen(Control<Button>("btnAugustaSpeed" + speed)), "speed button " + speed + " is not on the screen");
                Click("btnAugustaSpeed" + speed + "_Click");

                Assert.Equal("If inserting cards causes processing errors, try a slower speed", help.Text);
                Assert.Equal(cTransTypeButton.logoBlue, Control<Button>("btnAugustaSpeed" + speed).BackColor);
                // A new connection reads the speed back from the reader itself rather than from
                // the screen. For speed 3 the answer to 5212 must start with 120133.
                var hal = new global::Augusta.HALInterface();
                hal.DeviceConnect(new NorlaZa.DeviceConnectRequest(), null);
                Assert.Equal("12013" + speed, hal.SendCommandPassthrough("5212").Substring(0, 6));
            }
        }

        [Fact]
        public void A_reader_that_does_not_answer_leaves_the_failure_on_the_speed_row()
        {
            // With no reader, simply choosing the type already fails to read the current speed.
            IDTechSDK.IDT_Device.reader = null;
            Control<ComboBox>("cmbMagSwipeType").SelectedItem = "IDTech Augusta KB - 3DES";
            Assert.Equal("Cannot retrieve the current speed of the Augusta", Control<Label>("lblAugustaSpeedHelp").Text);

            Click("btnAugustaSpeed2_Click");

            Assert.Equal("Cannot connect to Augusta", Control<Label>("lblAugustaSpeedHelp").Text);
        }

        [Fact]
        public void Swiper_and_serial_check_reader_settings_are_saved_and_shown_again()
        {
            Control<ComboBox>("cmbMagSwipeType").SelectedItem = "IDTech MiniMag - AES";
            Control<ComboBox>("cmbMicrType").SelectedItem = "USB Serial MICR";
            Assert.True(OnScreen(Control<ComboBox>("cmbCheckReaderComPort")), "the serial settings are not on the screen");
            Control<ComboBox>("cmbCheckReaderComPort").SelectedItem = "COM3";
            Control<ComboBox>("cmbCheckReaderBaudRate").SelectedItem = "19200";
            Control<ComboBox>("cmbCheckReaderDataBits").SelectedItem = "8";
            Control<ComboBox>("cmbCheckReaderStopBits").SelectedItem = "1";
            // Index 1 of the parity list is saved as E and shown again as Even.
            Control<ComboBox>("cmbCheckReaderParity").SelectedIndex = 1;

            // Save goes back to the point-of-sale screen, which opens the reader's port: there is no COM3 here,
            // so it announces the missing reader.
            var timer = new Timer { Interval = 50 };
            // Save shows a modal dialog. This WinForms timer ticks inside its message loop, closes
            // the first visible dialog with OK and then stops.
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is frmDialog && f.Visible) { timer.Dispose(); f.DialogResult = DialogResult.OK; return; }
            };
            timer.Start();
            Click("btnSave_Click");

            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            Assert.Equal("IDTech MiniMag - AES", cConfiguration.magswipe_type);
            Assert.Equal("USB Serial MICR", cConfiguration.checkreader_type);
            // The file is read back from the path the program itself saved to.
            string saved = File.ReadAllText(VeldaTo.cUtilities.CurrentConfigFilename);
            Assert.Contains("<CheckReaderPort>COM3</CheckReaderPort>", saved);
            Assert.Contains("<CheckReaderBaud>19200</CheckReaderBaud>", saved);
            Assert.Contains("<CheckReaderDataBits>8</CheckReaderDataBits>", saved);
            Assert.Contains("<CheckReaderStopBits>1</CheckReaderStopBits>", saved);
            Assert.Contains("<CheckReaderParity>E</CheckReaderParity>", saved);

            // Opening the screen again must show the saved values, not the ones still typed into
            // it.
            Assert.True(global.ShowForm(0, "FRMSETUPREADERS"));
            Assert.Equal("COM3", Control<ComboBox>("cmbCheckReaderComPort").Text);
            Assert.Equal("Even", Control<ComboBox>("cmbCheckReaderParity").Text);
        }
    }
}
