/*
 * Runs card sales from the point-of-sale screen with the legacy Ingenico driver set in the pin pad
 * settings. Each test clicks the screen's buttons and pumps until the receipt form or an expected
 * error line shows. PosScreenTest builds the screen from PinPadSettings, and the receipt totals
 * carry the site's 3% surcharge.
 */
using Xunit;

namespace PribeNex.Tests.Ingenico
{
    /// <summary>The point-of-sale screen with "Ingenico RBA-16 (Legacy)" chosen in the program's pin pad settings.</summary>
    [Collection("Ingenico terminal")]
    public class IngenicoProgramTests : PosScreenTest
    {
        protected override string PinPadSettings => "<PinPad><PinPadConnection>Serial</PinPadConnection>"
            + "<PinPadDevice>Ingenico RBA-16 (Legacy)</PinPadDevice><PinPadType>Ingenico.ini</PinPadType><EmvDeviceINIFilename>Ingenico.ini</EmvDeviceINIFilename>"
            + "<EmvDeviceComPort>COM9</EmvDeviceComPort><RequireEncryption>N</RequireEncryption></PinPad>";

        public override void Dispose()
        {
            base.Dispose();
            // Restores the default swipe after base.Dispose. This way the next test in the
            // collection, in any class, does not inherit "chip" or "none".
            RBA_SDK.StandInCustomer.Card = "swipe";
        }

        [Fact]
        public void Chip_sale_from_the_screen_is_approved_with_the_pinpads_surcharge()
        {
            RBA_SDK.StandInCustomer.Card = "chip";
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            // The site surcharges credit cards 3%: the pinpad asks the gateway and the total charged holds it.
            Assert.Contains("SURCHARGE: 0.37", Receipt);
            // 3% of 12.34 is 0.3702, rounded to 0.37, giving 12.71.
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
            // The keyed sale is surcharged too: 3% of 7.50 is 0.225, rounded up to 0.23, giving
            // 7.73.
            Assert.Contains("TOTAL: 7.73", Receipt);
        }

        [Fact]
        public void Cancel_stops_the_sale_waiting_for_the_card()
        {
            RBA_SDK.StandInCustomer.Card = "none";
            StartSale("5.00");
            pos.btnSubmit.PerformClick();
            // "none" keeps the terminal waiting, so Cancel is pressed while the sale is open. The
            // screen then stays on the point-of-sale form.
            Pump(() => ErrorLine.Contains("Waiting for card"));
            Cancel();
            Pump(() => ErrorLine.Contains("Cancelled"));
            Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
        }
    }
}
