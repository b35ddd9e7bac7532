using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.PosPinpad
{
    /// <summary>
    /// The point-of-sale screen with the remote pinpad of the relay stand-in (box VPN1001, pinpad 1): the sale
    /// runs on the relay's pinpad and its result comes back to the screen, shown on the embedded status line.
    /// </summary>
    [Collection("PribeNex screens")]
    public class PosPinpadRelayTests : IDisposable
    {
        private readonly GatewayServer.Gateway gateway = new GatewayServer.Gateway();
        private readonly string config;
        private cGlobal global;
        private frmPointOfSale pos;

        public PosPinpadRelayTests()
        {
            gateway.Start(0);
            config = Path.Combine(Path.GetTempPath(), "PribeNexPosPinpad" + gateway.Port + ".cfg");
            File.WriteAllText(config, "<Settings><TaldeTo><TransURL>" + gateway.BaseUrl + "/</TransURL><StatsURL>" + gateway.BaseUrl + "/</StatsURL></TaldeTo>"
                + "<General><Log>N</Log><update_status_mode>L</update_status_mode></General>"
                + "<PinPad><PinPadType>Ingenico RBA-22</PinPadType><PinPadConnection>POSVPN</PinPadConnection></PinPad>"
                + "<POSVPN><POSVPNVpnId>VPN1001</POSVPNVpnId><POSVPNPinpadDefinition>1</POSVPNPinpadDefinition><POSVPNURL>" + gateway.BaseUrl + "/</POSVPNURL></POSVPN></Settings>");
        }

        public void Dispose()
        {
            global?.MainForm.Dispose();
            gateway.Stop();
            File.Delete(config);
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

        /// <summary>Lets the screen take the relay's replies until the condition holds.</summary>
        private void Pump(Func<bool> done)
        {
            for (int t = 0; t < 15000 && !done(); t += 20) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(done(), ErrorLine);
        }

        [Fact]
        public void Relay_sale_is_run_on_the_remote_pinpad_and_lands_on_the_receipt()
        {
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("AMOUNT: 12.34", string.Join("\n", global.ReceiptText));
            Assert.Contains("1111", string.Join("\n", global.ReceiptText));
        }

        [Fact]
        public void Relay_keyed_sale_is_taken_on_the_remote_pinpad()
        {
            StartSale("7.50");
            pos.btnModeKeyed.PerformClick();
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("AMOUNT: 7.50", string.Join("\n", global.ReceiptText));
        }

        [Fact]
        public void Cancel_stops_the_running_relay_sale()
        {
            StartSale("5.00");
            pos.btnSubmit.PerformClick();
            typeof(frmPointOfSale).GetMethod("btnCancel_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pos, new object[] { null, EventArgs.Empty });
            Pump(() => ErrorLine.Contains("CANCELLED"));
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }

        [Fact]
        public void Local_pinpad_request_of_upgraded_settings_names_the_device_and_asks_no_tls()
        {
            File.WriteAllText(config, "<Settings><General><Log>N</Log></General><PinPad><PinPadConnection>TCPIP</PinPadConnection><PinPadType>MX915</PinPadType></PinPad></Settings>");
            global = Program.Start(config);
            var req = global.pinpad_connect_request();
            // The older settings form is upgraded on load: the device is "VeriFone", the type its INI file.
            Assert.Equal("VeriFoneMX915.ini", cConfiguration.pinpad_type);
            Assert.Equal("VeriFone", req.DLLclass);
            Assert.False(req.ssl);
        }
    }
}
