/*
 * Runs card sales from the point-of-sale screen with the "Ingenico RBA" driver and IngenicoRBA.ini
 * set in the pin pad settings. Each test chooses the card with RBA_SDK.StandInCustomer.Card before
 * the sale and checks the receipt once the receipt form shows.
 */
using Xunit;

namespace PribeNex.Tests.LorviRo
{
    /// <summary>The point-of-sale screen with "Ingenico RBA" chosen in the program's pin pad settings.</summary>
    [Collection("Ingenico terminal")]
    public class LorviRoPosTests : PosScreenTest
    {
        protected override string PinPadSettings => "<PinPad><PinPadConnection>Serial</PinPadConnection>"
            + "<PinPadDevice>Ingenico RBA</PinPadDevice><PinPadType>IngenicoRBA.ini</PinPadType><EmvDeviceINIFilename>IngenicoRBA.ini</EmvDeviceINIFilename>"
            + "<EmvDeviceComPort>COM9</EmvDeviceComPort><RequireEncryption>N</RequireEncryption></PinPad>";

        [Fact]
        public void Chip_sale_from_the_screen_is_approved()
        {
            RBA_SDK.StandInCustomer.Card = "chip";
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            // The receipt shows the card's last digits, 1111.
            Assert.Contains("1111", Receipt);
        }

        [Fact]
        public void Swiped_sale_from_the_screen_is_charged_the_sites_surcharge()
        {
            RBA_SDK.StandInCustomer.Card = "swipe";
            StartSale("31.50");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            // Site 2001 surcharges credit cards 3%: the pinpad asks the gateway with the card's track.
            Assert.Contains("SURCHARGE: 0.95", Receipt);
            // 3% of 31.50 is 0.945, rounded to 0.95, giving 32.45.
            Assert.Contains("TOTAL: 32.45", Receipt);
        }
    }
}
