using System.IO;
using Xunit;

namespace PribeNex.Tests.PosPinpad
{
    /// <summary>
    /// The point-of-sale screen with the remote pinpad of the relay stand-in (box VPN1001, pinpad 1): the sale
    /// runs on the relay's pinpad and its result comes back to the screen, shown on the embedded status line.
    /// </summary>
    [Collection("PribeNex screens")]
    public class PosPinpadRelayTests : PosScreenTest
    {
        protected override string PinPadSettings => "<PinPad><PinPadType>Ingenico RBA-22</PinPadType><PinPadConnection>POSVPN</PinPadConnection></PinPad>"
            + "<POSVPN><POSVPNVpnId>VPN1001</POSVPNVpnId><POSVPNPinpadDefinition>1</POSVPNPinpadDefinition><POSVPNURL>" + gateway.BaseUrl + "/</POSVPNURL></POSVPN>";

        [Fact]
        public void Relay_sale_is_run_on_the_remote_pinpad_and_lands_on_the_receipt()
        {
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("AMOUNT: 12.34", Receipt);
            Assert.Contains("1111", Receipt);
        }

        [Fact]
        public void Relay_keyed_sale_is_taken_on_the_remote_pinpad()
        {
            StartSale("7.50");
            pos.btnModeKeyed.PerformClick();
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("AMOUNT: 7.50", Receipt);
        }

        [Fact]
        public void Cancel_stops_the_running_relay_sale()
        {
            StartSale("5.00");
            pos.btnSubmit.PerformClick();
            Cancel();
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
            Assert.Equal("VeriFone", req.DLLclass);
            Assert.Equal("VeriFoneMX915.ini", cConfiguration.pinpad_type);
            Assert.False(req.ssl);
        }
    }
}
