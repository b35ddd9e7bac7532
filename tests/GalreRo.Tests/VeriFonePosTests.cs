using System;
using System.IO;
using Xunit;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>The point-of-sale screen with "VeriFone" (TCP, the stand-in) chosen in the program's pin pad settings.</summary>
    [Collection("DeviceAssembly")]
    public class VeriFonePosTests : PosScreenTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has a fresh pad; a test that
        /// wants another entry method sets Entry before it starts the sale.
        /// </summary>
        private readonly VeriFonePinpad.Pinpad pad = new VeriFonePinpad.Pinpad { Entry = VeriFonePinpad.Entry.Chip };

        public VeriFonePosTests()
        {
            // With no argument, Start listens on loopback port 0, so the system picks a free port
            // and Port then holds it; until this runs, Port reads 0.
            pad.Start();
        }

        protected override string PinPadSettings => "<PinPad><PinPadConnection>TCPIP</PinPadConnection>"
            + "<PinPadDevice>VeriFone</PinPadDevice><PinPadType>VeriFoneMX915.ini</PinPadType><EmvDeviceINIFilename>" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeriFoneMX915.ini") + "</EmvDeviceINIFilename>"
            + "<PinPadIPAddress>127.0.0.1</PinPadIPAddress><PinPadIPPort>" + pad.Port + "</PinPadIPPort><RequireEncryption>N</RequireEncryption></PinPad>";

        public override void Dispose()
        {
            base.Dispose();
            pad.Dispose();
        }

        [Fact]
        public void Chip_sale_from_the_screen_is_approved()
        {
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            Assert.Contains("AMOUNT: 12.34", Receipt);
        }

        [Fact]
        public void Swipe_sale_with_emv_on_is_approved()
        {
            pad.Entry = VeriFonePinpad.Entry.Swipe;
            StartSale("5.67");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");
            Assert.Contains("APPROVED", Receipt);
            Assert.Contains("AMOUNT: 5.67", Receipt);
            Assert.False(pad.WasSent("C32"));     // the swiped card gets no chip verification
        }

        [Fact]
        public void Scheduled_reboot_falling_due_after_an_approved_sale_reboots_the_pinpad()
        {
            StartSale("12.34");
            pos.btnSubmit.PerformClick();
            Pump(() => global.Current_Embedded_Form_Name == "FRMRECEIPT");

            // Setup: Pinpad Reboot schedules a reboot for this minute; the program's minute timer looks for it.
            DateTime now = DateTime.Now;
            cConfiguration.PinpadScheduledReboot = true;
            // The schedule is kept on a 12-hour clock plus AM/PM: at 15:07 this gives hour 3,
            // minute 7, PM, and at 12:30 it gives hour 0, minute 30, PM.
            cConfiguration.PinpadScheduledRebootHour = (now.Hour % 12).ToString();
            cConfiguration.PinpadScheduledRebootMinute = now.Minute.ToString();
            cConfiguration.PinpadScheduledRebootAMPM = now.Hour >= 12 ? "PM" : "AM";
            using (var dialogs = new DialogAnswers())
            {
                // DialogAnswers stays in scope around the call and records each dialog shown; a
                // countdown is expected to be the only one.
                cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.scheduled, global);
                Assert.Equal(new[] { "countdown" }, dialogs.Seen);
            }
            Assert.Contains("XRST", pad.Received);
            // The recorded reboot time must be no earlier than one second before now was taken.
            Assert.True(cConfiguration.LastPinpadReboot >= now.AddSeconds(-1));
        }
    }
}
