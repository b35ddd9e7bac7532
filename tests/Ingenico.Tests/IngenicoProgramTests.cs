using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.Ingenico
{
    /// <summary>
    /// The point-of-sale screen with "Ingenico RBA-16 (Legacy)" chosen in the program's pin pad settings: the
    /// clerk enters the amount and presses Submit, the stand-in terminal reads the card, and the result comes
    /// back to the screen (status on the embedded line).
    /// </summary>
    [Collection("Ingenico terminal")]
    public class IngenicoProgramTests : IDisposable
    {
        private readonly GatewayServer.Gateway gateway = new GatewayServer.Gateway();
        private readonly string config;
        private cGlobal global;
        private frmPointOfSale pos;

        public IngenicoProgramTests()
        {
            gateway.Start(0);
            config = Path.Combine(Path.GetTempPath(), "PribeNexIngenicoPos" + gateway.Port + ".cfg");
            File.WriteAllText(config, "<Settings><TaldeTo><TransURL>" + gateway.BaseUrl + "/</TransURL><StatsURL>" + gateway.BaseUrl + "/</StatsURL></TaldeTo>"
                + "<General><Log>N</Log><update_status_mode>L</update_status_mode></General><PinPad><PinPadConnection>Serial</PinPadConnection>"
                + "<PinPadDevice>Ingenico RBA-16 (Legacy)</PinPadDevice><PinPadType>Ingenico.ini</PinPadType><EmvDeviceINIFilename>Ingenico.ini</EmvDeviceINIFilename>"
                + "<EmvDeviceComPort>COM9</EmvDeviceComPort><RequireEncryption>N</RequireEncryption></PinPad></Settings>");
        }

        public void Dispose()
        {
            global?.hardware?.Disconnect();
            global?.MainForm.Dispose();
            gateway.Stop();
            File.Delete(config);
            RBA_SDK.StandInCustomer.Card = "swipe";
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
        public void Chip_sale_from_the_screen_is_approved_with_the_pinpads_surcharge()
        {
            RBA_SDK.StandInCustomer.Card = "chip";
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            // The site surcharges credit cards 3%: the pinpad asks the gateway and the total charged holds it.
            Assert.Contains("SURCHARGE: 0.37", Receipt);
            Assert.Contains("TOTAL: 12.71", Receipt);
        }

        [Fact]
        public void Keyed_on_the_pinpad_sale_is_approved()
        {
            StartSale("7.50");
            pos.btnModeKeyed.PerformClick();
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            Assert.Contains("TOTAL: 7.73", Receipt);
        }

        [Fact]
        public void Cancel_stops_the_sale_waiting_for_the_card()
        {
            RBA_SDK.StandInCustomer.Card = "none";
            StartSale("5.00");
            pos.btnSubmit.PerformClick();
            Pump(() => ErrorLine.Contains("Waiting for card"));
            typeof(frmPointOfSale).GetMethod("btnCancel_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pos, new object[] { null, EventArgs.Empty });
            Pump(() => ErrorLine.Contains("Cancelled"));
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }
    }
}
