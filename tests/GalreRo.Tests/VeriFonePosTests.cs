using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>
    /// The point-of-sale screen with "VeriFone" (TCP, the stand-in pinpad) chosen in the program's pin pad settings: the
    /// clerk enters the amount and presses Submit, the stand-in terminal reads the card, and the result comes
    /// back to the screen (status on the embedded line).
    /// </summary>
    [Collection("DeviceAssembly")]
    public class VeriFonePosTests : IDisposable
    {
        private readonly GatewayServer.Gateway gateway = new GatewayServer.Gateway();
        private readonly string config;
        private readonly VeriFonePinpad.Pinpad pad = new VeriFonePinpad.Pinpad { Entry = VeriFonePinpad.Entry.Chip };
        private cGlobal global;
        private frmPointOfSale pos;

        public VeriFonePosTests()
        {
            gateway.Start(0);
            pad.Start();
            config = Path.Combine(Path.GetTempPath(), "PribeNexVeriFonePosTests" + gateway.Port + ".cfg");
            File.WriteAllText(config, "<Settings><TaldeTo><TransURL>" + gateway.BaseUrl + "/</TransURL><StatsURL>" + gateway.BaseUrl + "/</StatsURL></TaldeTo>"
                + "<General><Log>N</Log><update_status_mode>L</update_status_mode></General><PinPad><PinPadConnection>TCPIP</PinPadConnection>"
                + "<PinPadDevice>VeriFone</PinPadDevice><PinPadType>VeriFoneMX915.ini</PinPadType><EmvDeviceINIFilename>" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeriFoneMX915.ini") + "</EmvDeviceINIFilename>"
                + "<PinPadIPAddress>127.0.0.1</PinPadIPAddress><PinPadIPPort>" + pad.Port + "</PinPadIPPort><RequireEncryption>N</RequireEncryption></PinPad></Settings>");
        }

        public void Dispose()
        {
            global?.hardware?.Disconnect();
            global?.MainForm.Dispose();
            gateway.Stop();
            File.Delete(config);
            pad.Dispose();
        }

        private void StartSale(string amount)
        {
            global = Program.Start(config);
            global.MainForm.Show();
            global.ShowForm(0, global.FirstForm);
            var login = (frmLogin)global.Instantiated_Forms["FRMLOGIN"];
            login.txtUsername.Text = "clerk";
            login.txtPassword.Text = "Clerk#2024";
            Assert.True(login.Login(), login.lblError.Text);
            pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
            pos.FindTransTypeButtonByText("Sale").PerformClick();
            pos.txtAmount.Text = amount;
            pos.test_to_enable_submit();
        }

        private string ErrorLine => ((Label)typeof(frmPointOfSale).GetField("lblError", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pos)).Text;

        private void Pump(Func<bool> done)
        {
            for (int t = 0; t < 20000 && !done(); t += 20) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(done(), ErrorLine);
        }

        private string Receipt => string.Join("\n", global.ReceiptText);

        [Fact]
        public void Chip_sale_from_the_screen_is_approved()
        {
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            Assert.Contains("AMOUNT: 12.34", Receipt);
        }
    }
}
