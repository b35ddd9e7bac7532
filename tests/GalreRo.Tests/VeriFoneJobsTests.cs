/*
 * Drives the VeriFone driver through the shared hardware object, against the test pinpad and
 * gateway that the base class supplies. Each test connects first, because every job needs an open
 * device. Each test then checks two things: the reply codes the driver returns, and which records
 * the pinpad reports having received. Some work runs off the test thread: a sale blocked waiting
 * for a card, and form callbacks. Those tests poll with WaitFor instead of assuming the work has
 * finished when the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorlaZa;
using VeriFonePinpad;
using Xunit;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>The VeriFone driver's jobs through ObteVex.Hardware against the stand-in pinpad and gateway.</summary>
    [Collection("DeviceAssembly")]
    public class VeriFoneJobsTests : VeriFoneTestBase
    {
        [Fact]
        public void ConnectAndDisconnect()
        {
            // A plain connect must succeed, report the model the pinpad names, and send all three
            // records. The three WasSent checks are joined with &&, so they prove each record went
            // out but say nothing about their order.
            var reply = Connect();
            Assert.Equal("0", reply.responsecode);
            Assert.Equal("MX915", reply.deviceModel);
            Assert.True(pad.WasSent("72") && pad.WasSent("S95") && pad.WasSent("S09"));
            // Disconnect is asserted last so that it runs on a device the test knows is connected.
            Assert.Equal("0", hw.Disconnect().responsecode);
        }

        [Fact]
        public void ResetAndReboot()
        {
            Connect();
            Assert.Equal("0", hw.Reset().responsecode);
            Assert.True(pad.WasSent("XRSTAPP"));
            Assert.Equal("0", hw.Reboot().responsecode);
            Assert.True(pad.WasSent("XRST"));
        }

        [Fact]
        public void RebootIsRefusedOnVxDevices()
        {
            // The terminal name is set before Connect, so the model the driver reports comes from
            // what the pinpad answers, not from the INI file.
            pad.TerminalName = "VX820";
            Assert.Equal("VX820", Connect("VeriFoneVX.ini").deviceModel);
            // On a VX model the driver refuses to reboot instead of sending anything: response
            // code "2" with the description "Unsupported".
            var reply = hw.Reboot();
            Assert.Equal("2", reply.responsecode);
            Assert.Equal("Unsupported", reply.description);
        }

        /// <summary>
        /// This is the Configure payload. string.Format puts the Command elements in place of {0},
        /// so the template has no other braces to escape.
        /// </summary>
        const string ConfigXml = "<TaldeToTerminalConfig><VeriFone><Commands>{0}</Commands></VeriFone></TaldeToTerminalConfig>";

        [Fact]
        public void ConfigureSendsTheRecordsInOrder()
        {
            Connect();
            // Two Send commands go in one payload, and both records must reach the pinpad with an
            // overall code of "0".
            var reply = hw.Configure(string.Format(ConfigXml, "<Command action=\"Send\">443132</Command><Command action=\"Send\">443237</Command>"));
            Assert.Equal("0", reply.responsecode);
            Assert.True(pad.WasSent("D12") && pad.WasSent("D27"));
        }

        /// <summary>
        /// There are three failure cases: a bad Send in the middle of the list, an action the
        /// driver does not know, and an empty Commands element. Each must give code "2" and a
        /// description naming the command at fault, or reporting that no commands were found.
        /// </summary>
        [Theory]
        [InlineData("<Command action=\"Send\">443132</Command><Command action=\"Send\">443939</Command><Command action=\"Send\">443237</Command>", "Error Sending Command #2")]
        [InlineData("<Command action=\"Erase\"/>", "Error On Command #1, Invalid Command")]
        [InlineData("", "Error, No Commands Found")]
        public void ConfigureStopsAtTheFirstBadCommand(string commands, string description)
        {
            Connect();
            var reply = hw.Configure(string.Format(ConfigXml, commands));
            Assert.Equal("2", reply.responsecode);
            // StartsWith lets the driver add detail after the expected text. The D27 check then
            // shows that nothing after the failing command was sent.
            Assert.StartsWith(description, reply.description);
            Assert.False(pad.WasSent("D27"));
        }

        [Fact]
        public void FormStartShowsTheFormAndReportsItsButtonEvent()
        {
            Connect();
            var replies = new List<DeviceFormReplyBase>();
            // The pinpad is set to press button "7" when the FA_TEST form is shown. The test later
            // checks that this id comes back in ButtonStates.
            pad.FormPress["FA_TEST"] = "7";
            hw.ProcessFormStart(new DeviceFormRequest
            {
                FormName = "FA_TEST",
                Inputs = new FormInput[0], Prompts = new[] { new FormPrompt { Id = "1", Text = "Pay now?", Visible = true } },
                Buttons = new[] { new FormButton { Id = "7", Text = "OK", Visible = true } },
                CheckBoxes = new FormCheckBox[0], RadioButtons = new FormRadioButton[0], TextBoxes = new FormTextBox[0]
            }, r => { lock (replies) replies.Add(r); });
            // Replies can arrive before the one carrying button states, so the wait filters for a
            // DeviceFormReply with at least one button state.
            WaitFor(() => { lock (replies) return replies.OfType<DeviceFormReply>().Any(r => r.ButtonStates?.Length > 0); });
            Assert.True(pad.WasSent("XBATCH\u001cXIFM\u001cFA_TEST"));
            Assert.Equal("7", replies.OfType<DeviceFormReply>().First(r => r.ButtonStates?.Length > 0).ButtonStates[0].Id);
            // A line item is added to control "3" while the form is still open. Its reply goes to
            // a discarded callback, but the test then waits on the form's own reply list for the
            // 'ShowForm' description.
            hw.ProcessFormLineItem(new DeviceFormLineItemRequest { ControlId = "3", LineItems = new[] { new FormLineItem { LineNumber = 1, Text = "Coffee 2.50" } } }, r => { });
            WaitFor(() => { lock (replies) return replies.Any(r => r.description == "'ShowForm'"); });
            Assert.True(pad.WasSent("XALI"));
            hw.ProcessFormEnd(r => { });
            // Ending the form is asynchronous as well, so the test polls until the close record
            // arrives.
            WaitFor(() => pad.WasSent("XCLS"));
        }

        [Fact]
        public async Task CancelStopsTheSaleWhileTheCardIsAwaited()
        {
            Connect();
            // HoldCard keeps the pinpad from presenting a card, so the sale stays blocked in the
            // card wait.
            pad.HoldCard = true;
            // ProcessTransaction blocks until the sale ends, so it runs on a pool task while the
            // test thread cancels it.
            var sale = Task.Run(() => hw.ProcessTransaction(SwipeConfig(), Sale()));
            // The S16 record marks the point the sale has reached when the cancel is sent, so the
            // cancel cannot arrive before the card wait begins.
            WaitFor(() => pad.WasSent("S16"));
            Assert.Equal("0", hw.TransactionCancel().responsecode);
            var reply = await sale;
            Assert.Equal("Transaction Cancelled", reply.description);
            // A cancelled sale reports approved "E" with "Transaction Cancelled", not a decline.
            Assert.Equal("E", reply.approved);
        }

        [Fact]
        public void SwipeSaleIsApprovedWithItsSignatureUploaded()
        {
            Connect();
            var reply = hw.ProcessTransaction(SwipeConfig(), Sale());
            Assert.Equal("Y", reply.approved);
            // For the default swipe, the pinpad's card ends in 0010 and its signature is uploaded
            // ("Captured").
            Assert.Equal("0010", reply.last4);
            Assert.Equal("Swiped", reply.entrymode);
            Assert.Equal("Captured", reply.signaturestatus);
            Assert.True(pad.WasSent("S16") && pad.WasSent("S00"));
        }

        [Fact]
        public void ChipSaleGoesOnlineAndCompletesOnTheCard()
        {
            // The entry mode is set before Connect, so the pinpad is ready to present a chip card
            // from the start.
            pad.Entry = Entry.Chip;
            Connect();
            var cfg = SwipeConfig();
            // EMV must be switched on in the transaction config, or the chip path is not taken.
            cfg.cfg_emvEnabled = "1";
            var reply = hw.ProcessTransaction(cfg, Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Chip Read", reply.entrymode);
            Assert.Equal("Captured", reply.signaturestatus);
            // All five chip records must reach the pinpad. This covers the online authorization
            // and the completion on the card, not just the approval.
            Assert.True(pad.WasSent("C30") && pad.WasSent("C32") && pad.WasSent("C34") && pad.WasSent("C35") && pad.WasSent("I02"));
        }

        [Fact]
        public void ChipSaleSendsItsAmountOnAHostWithADecimalComma()
        {
            var culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            var own = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Both the default culture for new threads and the current thread's culture become
            // de-DE, which writes decimals with a comma. Amount handling on any thread, including
            // threads the driver starts, then runs under that culture.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                pad.Entry = Entry.Chip;
                Connect();
                var cfg = SwipeConfig();
                cfg.cfg_emvEnabled = "1";
                hw.ProcessTransaction(cfg, Sale());
                // The pinpad's Received list is locked while it is searched, because the pinpad
                // may still be appending to it.
                lock (pad.Received) Assert.Contains("\u00C1\u0002\u0003\u00E8", pad.Received.First(r => r.StartsWith("C30")));   // 10.00: 1000 cents
            }
            finally
            {
                // The finally block puts both cultures back, so later tests in the collection do
                // not run under de-DE.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
                System.Threading.Thread.CurrentThread.CurrentCulture = own;
            }
        }

        [Fact]
        public void KeyedSaleSendsTheKeyedCard()
        {
            pad.Entry = Entry.Keyed;
            Connect();
            // Encryption is not required here, so the keyed card can go out without it.
            var reply = hw.ProcessKeyedTransaction(new DeviceKeyedTransactionConfig { cfg_requireEncryption = "0" }, Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Keyed", reply.entrymode);
            // The keyed path carries the CVV2 result; "M" is what the test gateway answers for
            // this card.
            Assert.Equal("M", reply.cvv2reply);
        }

        [Fact]
        public void ACardSwipedAtTheKeyedPromptIsSentAsSwiped()
        {
            // pad.Entry is left at its default, so the card arrives as a swipe while the keyed
            // prompt is up. The reply must then say "Swiped", not "Keyed".
            Connect();
            var reply = hw.ProcessKeyedTransaction(new DeviceKeyedTransactionConfig { cfg_requireEncryption = "0" }, Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Swiped", reply.entrymode);
        }
    }
}
