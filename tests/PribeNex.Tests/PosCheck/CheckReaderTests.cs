using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.PosCheck
{
    /// <summary>
    /// The serial check reader, played through a pseudo-terminal pair: the point-of-sale screen opens the reader's
    /// port (Enable_CheckReader), the MICR line the reader sends fills the check fields and the sale goes through.
    /// </summary>
    [Collection("PribeNex screens")]
    public class CheckReaderTests
    {
        /// <summary>
        /// libc calls for the pseudo-terminal: posix_openpt gives the master descriptor, ptsname
        /// gives the slave path, and bytes passed to write on the master arrive as input on the
        /// slave.
        /// </summary>
        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);
        /// <summary>
        /// Redirects a library or function name used by P/Invoke to another one at run time;
        /// "__Internal" resolves the call inside the running process.
        /// </summary>
        [DllImport("__Internal")] private static extern void mono_dllmap_insert(IntPtr image, string dll, string func, string tdll, string tfunc);

        [Fact]
        public void Micr_line_with_the_check_number_first_gives_the_account_after_the_routing_number()
        {
            // The check number sits between the U marks, the routing number between the T marks,
            // and the digits that remain become the account.
            cCheckInfo check = new cCheckReaderUtilities().Parse("U1003U T021000021T 123456789");

            Assert.Equal("1003", check.CheckNumber);
            Assert.Equal("021000021", check.RoutingNumber);
            Assert.Equal("123456789", check.AccountNumber);
        }

        [Fact]
        public void Micr_line_with_the_check_number_first_and_an_on_us_mark_after_the_account_gives_the_account()
        {
            // A U mark after the account ends it and is not kept as part of the account.
            cCheckInfo check = new cCheckReaderUtilities().Parse("U1003U T021000021T 123456789U");

            Assert.Equal("1003", check.CheckNumber);
            Assert.Equal("021000021", check.RoutingNumber);
            Assert.Equal("123456789", check.AccountNumber);

            // Text between $ marks becomes SerialNumber, while the account still stops at the U.
            check = new cCheckReaderUtilities().Parse("U1003U T021000021T 123456789U $7001$");

            Assert.Equal("1003", check.CheckNumber);
            Assert.Equal("123456789", check.AccountNumber);
            Assert.Equal("7001", check.SerialNumber);
        }

        [Fact]
        public void Micr_line_from_the_serial_reader_fills_the_check_and_the_sale_is_approved()
        {
            // Mono 6.8 sets DTR and RTS when it opens a port and gives up on a pseudo-terminal, which has no modem
            // lines (Linux answers ENOTTY since 5.13): its set_signal helper is pointed at isatty, true on a terminal.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libc.so.6", "isatty");
            // A null function name maps the whole library by file name, so its other functions
            // still resolve.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
            int reader = posix_openpt(0x102); // O_RDWR | O_NOCTTY
            // The program can open the slave named by ptsname only after both grantpt and unlockpt
            // succeed; the && chain stops at the first failure.
            Assert.True(reader >= 0 && grantpt(reader) == 0 && unlockpt(reader) == 0);
            var gateway = new GatewayServer.Gateway();
            // Port 0 lets the gateway take a free port; that port also goes into the settings file
            // name.
            gateway.Start(0);
            string config = Path.Combine(Path.GetTempPath(), "PribeNexCheckReader" + gateway.Port + ".cfg");
            // Turns checks on and logging off and sets no pinpad, then names the slave path as a
            // serial MICR reader at 9600 baud, 8 data bits, no parity, 1 stop bit.
            File.WriteAllText(config,
                "<Settings><TaldeTo><TransURL>" + gateway.BaseUrl + "/</TransURL><StatsURL>" + gateway.BaseUrl + "/</StatsURL></TaldeTo>" +
                "<General><allow_checks>Y</allow_checks><Log>N</Log></General><PinPad><PinPadConnection>NONE</PinPadConnection></PinPad>" +
                "<CheckReader><CheckReaderType>USB Serial MICR</CheckReaderType><CheckReaderPort>" + Marshal.PtrToStringAnsi(ptsname(reader)) +
                "</CheckReaderPort><CheckReaderBaud>9600</CheckReaderBaud><CheckReaderDataBits>8</CheckReaderDataBits>" +
                "<CheckReaderStopBits>1</CheckReaderStopBits><CheckReaderParity>N</CheckReaderParity></CheckReader></Settings>");
            cGlobal global = Program.Start(config);
            try
            {
                PosScreenTest.SignIn(global);
                var pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
                // Signing in must already have opened the reader on the slave path.
                Assert.True(pos.CheckReader.IsOpen);
                // Choosing Checks and then Sale puts the screen into a check sale that the
                // incoming MICR data fills.
                pos.btnChecks_Click(null, EventArgs.Empty);
                pos.FindTransTypeButtonByText("Sale").PerformClick();

                // This line puts the routing number first, then the account ended by an O mark,
                // then the check number, with no spaces.
                byte[] micr = Encoding.ASCII.GetBytes("T021000021T123456789O1003");
                write(reader, micr, (IntPtr)micr.Length);
                // Waits up to 100 × 50 ms = 5 s and pumps messages so work queued to the form's
                // thread can run; the check number box turning read-only is the signal that the
                // fields are filled.
                for (int i = 0; i < 100 && !pos.txtCheckNumber.ReadOnly; i++)
                {
                    Thread.Sleep(50);
                    Application.DoEvents();
                }

                Assert.Equal("021000021", pos.txtRouting.Text);
                Assert.Equal("123456789", pos.txtAccount.Text);
                Assert.Equal("1003", pos.txtCheckNumber.Text);
                // The reader supplies no amount, licence or birth date, so they are typed in, and
                // test_to_enable_submit re-checks whether Submit may be pressed.
                pos.txtAmount.Text = "25.00";
                pos.txtDriversLicense.Text = "D1234567";
                pos.txtDOBmm.Text = "07";
                pos.txtDOBdd.Text = "04";
                pos.txtDOByyyy.Text = "1985";
                pos.test_to_enable_submit();
                pos.btnSubmit.Focus();
                pos.btnSubmit.PerformClick();

                // An approved sale moves to the receipt screen, which shows only the last four
                // digits of the account.
                Assert.Equal("FRMRECEIPT", global.Current_Embedded_Form_Name);
                Assert.Contains("CHECK *****6789", string.Join("\n", global.ReceiptText));
            }
            finally
            {
                global.MainForm.Dispose();
                close(reader);
                gateway.Stop();
                File.Delete(config);
            }
        }
    }
}
