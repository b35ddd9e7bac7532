using System;
using System.IO;
using Xunit;

namespace PribeNex.Tests.RalteRenParts
{
    /// <summary>The point-of-sale screen with "RalteRen" (TCP, the stand-in) chosen in the program's pin pad settings.</summary>
    [Collection("DeviceAssembly")]
    public class RalteRenPosTests : PosScreenTest
    {
        private readonly RalteRenTerminal.Terminal terminal = new RalteRenTerminal.Terminal { Entry = RalteRenTerminal.Entry.Chip, Model = "iSC250" };

        public RalteRenPosTests()
        {
            terminal.Start();
        }

        protected override string PinPadSettings => "<PinPad><PinPadConnection>TCPIP</PinPadConnection>"
            + "<PinPadDevice>RalteRen</PinPadDevice><PinPadType>RalteRen.ini</PinPadType><EmvDeviceINIFilename>RalteRen.ini</EmvDeviceINIFilename>"
            + "<PinPadIPAddress>127.0.0.1</PinPadIPAddress><PinPadIPPort>" + terminal.Port + "</PinPadIPPort><RequireEncryption>N</RequireEncryption></PinPad>";

        public override void Dispose()
        {
            base.Dispose();
            terminal.Dispose();
        }

        [Fact]
        public void Chip_sale_from_the_screen_is_approved()
        {
            StartSale("12.34");
            // No automatic surcharge: the clerk picks "No" in the screen's Auto-Surcharge list.
            pos.cmbAutoSurcharge.SelectedIndex = 1;
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            Assert.Contains("AMOUNT: 12.34", Receipt);
        }

        [Fact]
        public void Chip_sale_with_the_sites_auto_surcharge_is_approved()
        {
            // Site 2001 surcharges automatically: the driver runs the chip card as quick chip (33.02 mode LRU),
            // with no 33.04, and waits for the card to be taken out before the result comes back.
            StartSale("10.00");
            Assert.Equal(0, pos.cmbAutoSurcharge.SelectedIndex);
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            Assert.True(terminal.WasReceived("33.02.NO\x1cLRU") && !terminal.WasReceived("33.04."));
        }
    }
}
