/*
 * Runs the "Ingenico RBA" driver the way the program does: the hardware object loads it by class
 * name. Tests talk to the RBA_SDK test terminal and the test gateway. The terminal's card kind is
 * a static setting, reset to a swipe for each test and changed by tests that need a chip card or
 * no card. Jobs that answer through callbacks are awaited with BlockingCollection timeouts, a
 * ManualResetEvent or WaitFor polls on the log. These tests never rely on the call having
 * returned.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using NorlaZa;
using ObteVex;
using Xunit;

namespace PribeNex.Tests.LorviRo
{
    /// <summary>
    /// The "Ingenico RBA" driver (LorviRo) as the program runs it: through ObteVex.Hardware, which
    /// loads it from TaldeToDeviceAssembly.config, on the RBA_SDK stand-in terminal and the gateway
    /// stand-in.
    /// </summary>
    [Collection("Ingenico terminal")]
    public class LorviRoHardwareTests : HardwareTest
    {
        /// <summary>
        /// This is the DLLclass value that makes the hardware object pick this driver.
        /// </summary>
        private const string DEVICE = "Ingenico RBA";

        public LorviRoHardwareTests()
        {
            // xUnit builds a new instance for each test. Resetting this static card kind here
            // keeps a chip or "none" setting from one test out of the next.
            RBA_SDK.StandInCustomer.Card = "swipe";
        }

        private DeviceConnectReply Connect(string connectionType = "")
        {
            // The INI file is always IngenicoRBA.ini. Only the connection type changes between
            // calls.
            return hw.Connect(new DeviceConnectRequest { DLLclass = DEVICE, configfile = "IngenicoRBA.ini", connectiontype = connectionType });
        }

        [Fact]
        public void ConnectsOverSerialUsbAndTcpIpAndDisconnects()
        {
            // The description is passed as the assert message, so a failed connect shows why.
            DeviceConnectReply reply = Connect();
            Assert.True(reply.response == "Success", reply.description);
            Assert.Equal("INGENICO", reply.deviceMake);
            // Each connect after the first is preceded by a Disconnect, so serial, USB and TCP/IP
            // each get a fresh connection.
            Assert.Equal("Success", hw.Disconnect().response);
            Assert.Equal("Success", Connect("USB").response);
            hw.Disconnect();
            Assert.Equal("Success", Connect("TCPIP").response);
        }

        [Fact]
        public void SwipedSaleIsApprovedAndItsSignatureUploaded()
        {
            Connect();
            DeviceTransactionReply reply = hw.ProcessTransaction(Card(), Sale());

            Assert.True(reply.response == "SUCCESS", reply.description);
            Assert.Equal("Swiped", reply.entrymode);
            // The approved amount equals the sale amount; no tip or fee is added on this path.
            Assert.Equal("10.00", reply.approvedamt);
            Assert.Equal("Captured", reply.signaturestatus);
        }

        [Fact]
        public void TipChosenOnTheTerminalIsAddedToTheAuthorizedAmount()
        {
            Connect();
            DeviceTransactionConfig config = Card();
            // cfg_tip "1" makes the terminal offer its tip keys before authorizing.
            config.cfg_tip = "1";
            DeviceTransactionReply reply = hw.ProcessTransaction(config, Sale());

            // The first tip key is 15% (terminal user variable "%|15|18|20").
            Assert.True(reply.response == "SUCCESS", reply.description);
            // 10.00 × 15% gives a 1.50 tip, and 10.00 + 1.50 = 11.50 is what the host authorizes.
            Assert.Equal("11.50", reply.approvedamt);
        }

        [Fact]
        public void DeclinedSwipeAsksNoSignature()
        {
            Connect();
            // A 10000.00 sale is declined by the gateway, so the terminal must not ask for a
            // signature.
            DeviceTransactionReply reply = hw.ProcessTransaction(Card(), Sale("10000.00"));

            Assert.Equal("N", reply.approved);
            Assert.Equal("NotNeeded", reply.signaturestatus);
            // The decline goes to the terminal on its request queue, which may log it after the reply is back.
            WaitFor(() => log.Any(l => l.Contains("==> AuthorizationRequest") && l.Contains("P239_AUTH_RESPONSE_CODE=E?")));
            // This check runs only after the authorization response has been logged, so a
            // signature request, if one had been sent, would already be in the log.
            Assert.DoesNotContain(log, l => l.Contains("==> SignatureRequest"));
        }

        [Fact]
        public void ChipSaleIsApprovedByTheHostAndTheCardWithSignature()
        {
            // A chip card exercises the host approval followed by the card's own completion. 12.34
            // must come back unchanged as the approved amount.
            RBA_SDK.StandInCustomer.Card = "chip";
            Connect();
            DeviceTransactionReply reply = hw.ProcessTransaction(Card(), Sale("12.34"));

            Assert.True(reply.response == "SUCCESS", reply.description);
            Assert.Equal("Chip Read", reply.entrymode);
            Assert.Equal("12.34", reply.approvedamt);
            Assert.Equal("Captured", reply.signaturestatus);
        }

        [Fact]
        public void KeyedSaleIsApproved()
        {
            Connect();
            // The keyed sale asks for a signature and does not require encryption.
            DeviceTransactionReply reply = hw.ProcessKeyedTransaction(new DeviceKeyedTransactionConfig { cfg_signature = "1", cfg_requireEncryption = "0" }, Sale());

            Assert.True(reply.response == "SUCCESS", reply.description);
            Assert.Equal("Keyed", reply.entrymode);
        }

        [Fact]
        public void CancelWhileWaitingForTheCard()
        {
            // With no card, the terminal waits at the card prompt until it is cancelled.
            RBA_SDK.StandInCustomer.Card = "none";
            Connect();
            var replies = new BlockingCollection<DeviceTransactionReply>();
            // This overload returns without waiting. The reply arrives through replies.Add, and
            // status messages are discarded.
            hw.ProcessTransaction(Card(), Sale(), replies.Add, s => { });
            // CardReaders in the log shows the card wait has started, so the cancel cannot arrive
            // before the card wait begins.
            WaitFor(() => log.Any(l => l.Contains("CardReaders")));

            hw.TransactionCancel();

            // The cancelled sale must answer within five seconds, with "Fail" and "Cancelled by
            // attendant".
            Assert.True(replies.TryTake(out DeviceTransactionReply reply, 5000));
            Assert.Equal("Fail", reply.response);
            Assert.Equal("Cancelled by attendant", reply.description);
        }

        [Fact]
        public void PassThroughStatusAnswersWithTheTerminalStatus()
        {
            Connect();
            string status = null;
            var answered = new ManualResetEvent(false);

            // The call itself returns "Success" straight away. The terminal's status arrives later
            // through the callback, which sets the event.
            Assert.Equal("Success", hw.SendPassThroughCommand("11.01", s => { status = s; answered.Set(); }));

            Assert.True(answered.WaitOne(5000));
            Assert.StartsWith("11.", status);
        }

        [Fact]
        public void ResetAndReboot()
        {
            Connect();
            Assert.Equal("Success", hw.Reset().response);
            // Reboot answers "Rebooting" and drops the link, so a fresh Connect must succeed
            // afterwards.
            Assert.Equal("Rebooting", hw.Reboot().description);
            Assert.Equal("Success", Connect().response);
        }

        [Fact]
        public void ConfigureWritesTheDfsSettingsAndDownloadUploadsTheEmvFile()
        {
            Connect();
            var status = new System.Collections.Generic.List<string>();
            // The Config element holds an escaped cfg document. The entity references turn back
            // into markup only when the outer XML is parsed.
            DeviceDataReply reply = hw.Configure("<Settings><Ingenico><Config>&lt;cfg&gt;&lt;dfs index=\"7\"&gt;&lt;p index=\"14\"&gt;2&lt;/p&gt;&lt;/dfs&gt;&lt;/cfg&gt;</Config></Ingenico></Settings>");
            Assert.Equal("Items configured: Config", reply.description);
            // The write result reaches the log after Configure has returned, so the test polls
            // until the status-2 response appears.
            WaitFor(() => log.Any(l => l.Contains("ConfigurationWrite") && l.Contains("CONFIG_WRITE_RES_STATUS=2")));
            Assert.Contains(log, l => l.Contains("<== ConfigurationWrite") && l.Contains("CONFIG_WRITE_RES_STATUS=2"));

            // Download takes the same settings XML as UTF-8 bytes. A Contactless item is written
            // as a file, and the description says the device was rebooted.
            reply = hw.Download(System.Text.Encoding.UTF8.GetBytes("<Settings><Ingenico><Contactless>&lt;emv&gt;cless&lt;/emv&gt;</Contactless></Ingenico></Settings>"));
            Assert.Equal("Items configured: Contactless - Rebooted device", reply.description);
            WaitFor(() => log.Any(l => l.Contains("<== FileWrite")));
            Assert.Contains(log, l => l.Contains("<== FileWrite") && l.Contains("FILE_WRITE_RES_STATUS=0"));
            // A Config element holding only whitespace counts as empty.
            Assert.Equal("No configuration data found", hw.Configure("<Settings><Ingenico><Config> </Config></Ingenico></Settings>").description);
        }

        [Fact]
        public void ConfigureTakesAConfigurationRootedAtIngenico()
        {
            Connect();
            // The settings may also start at the Ingenico element, without the Settings wrapper.
            DeviceDataReply reply = hw.Configure("<Ingenico><Config>&lt;cfg&gt;&lt;dfs index=\"7\"&gt;&lt;p index=\"14\"&gt;2&lt;/p&gt;&lt;/dfs&gt;&lt;/cfg&gt;</Config></Ingenico>");
            Assert.Equal("Items configured: Config", reply.description);
        }

        [Fact]
        public void FormWithButtonsReportsTheButtonPressedAndTheLineItemsShow()
        {
            Connect();
            var replies = new BlockingCollection<DeviceFormReplyBase>();
            hw.ProcessFormStart(new DeviceFormRequest
            {
                FormName = "CUSTOM.K3Z",
                Inputs = new FormInput[0],
                Prompts = new[] { new FormPrompt { Id = "PROMPT1", Text = "Join our club?" } },
                Buttons = new[] { new FormButton { Id = "BYES", Text = "Yes", Visible = true } }
            }, replies.Add);

            // The form reply comes back through the callback within five seconds, with the id of
            // the button the customer pressed.
            Assert.True(replies.TryTake(out DeviceFormReplyBase form, 5000));
            DeviceFormReply reply = Assert.IsType<DeviceFormReply>(form);
            Assert.True(reply.response == "Success", reply.description);
            Assert.Equal("BYES", reply.ButtonStates[0].Id);

            // ClearDisplay clears the display before the line is shown.
            hw.ProcessFormLineItem(new DeviceFormLineItemRequest { ClearDisplay = true, LineItems = new[] { new FormLineItem { LineNumber = 0, Text = "Coffee 2.50" } } }, replies.Add);
            // Each form call runs on its own task, so the line item is seen on the terminal before the form is ended.
            WaitFor(() => log.Any(l => l.Contains("==> SetVariableRequest") && l.Contains("P183_VARIABLE_INDEX=000111") && l.Contains("Coffee 2.50")));
            hw.ProcessFormEnd(replies.Add);
            // Ending the form sends no reply within 1.5 seconds. If one does come, its response
            // and description become the failure message.
            Assert.False(replies.TryTake(out form, 1500), form?.response + " " + form?.description);
        }

        [Fact]
        public void FormInputsReturnWhatTheCustomerEnteredOrSigned()
        {
            Connect();
            var replies = new BlockingCollection<DeviceFormReplyBase>();
            hw.ProcessFormStart(new DeviceFormRequest
            {
                FormName = "NUMERIC.K3Z",
                Inputs = new[] { new FormInput { Id = "ZIP", IsNumeric = true, CharacterMask = '*', MinLength = 5, MaxLength = 5 } },
                Prompts = new[] { new FormPrompt { Id = "PROMPT1", Text = "Zip code" } }
            }, replies.Add);
            Assert.True(replies.TryTake(out DeviceFormReplyBase form, 5000));
            DeviceFormReply reply = Assert.IsType<DeviceFormReply>(form);
            Assert.True(reply.response == "Success", reply.description);
            Assert.Equal("11111", reply.InputStates[0].Text);

            hw.ProcessFormStart(new DeviceFormRequest
            {
                FormName = "SIGN.K3Z",
                Inputs = new[] { new FormInput { Id = "SIG", IsSignature = true } },
                Prompts = new[] { new FormPrompt { Id = "PROMPT1", Text = "" } }
            }, replies.Add);
            Assert.True(replies.TryTake(out form, 5000));
            reply = Assert.IsType<DeviceFormReply>(form);
            Assert.True(reply.response == "Success", reply.description);
            // A signature form returns the signature data as a non-empty string.
            Assert.False(string.IsNullOrEmpty(reply.Signature));

            hw.ProcessFormStart(new DeviceFormRequest
            {
                FormName = "ALPHA.K3Z",
                Inputs = new[] { new FormInput { Id = "NAME", IsAlphaNumeric = true, CharacterMask = 'A', MinLength = 2, MaxLength = 20 } },
                Prompts = new FormPrompt[0]
            }, replies.Add);
            Assert.True(replies.TryTake(out form, 5000));
            Assert.Equal("11", Assert.IsType<DeviceFormReply>(form).InputStates[0].Text);

            // A terms form reads its text from TCFile "1", and the customer's choice comes back as
            // ExitCode 1.
            hw.ProcessFormStart(new DeviceFormRequest { FormName = "TC.K3Z", Inputs = new[] { new FormInput { Id = "TC", IsTC = true, TCFile = "1" } } }, replies.Add);
            Assert.True(replies.TryTake(out form, 5000));
            reply = Assert.IsType<DeviceFormReply>(form);
            Assert.True(reply.response == "Success", reply.description);
            Assert.Equal(1, reply.ExitCode);
        }

        [Fact]
        public void SignatureFormWithoutPromptsIsSigned()
        {
            Connect();
            var replies = new BlockingCollection<DeviceFormReplyBase>();
            // A signature form with an empty prompt list must still open and return a signature.
            hw.ProcessFormStart(new DeviceFormRequest { FormName = "SIGN.K3Z", Inputs = new[] { new FormInput { Id = "SIG", IsSignature = true } }, Prompts = new FormPrompt[0] }, replies.Add);
            Assert.True(replies.TryTake(out DeviceFormReplyBase form, 5000));
            Assert.False(string.IsNullOrEmpty(Assert.IsType<DeviceFormReply>(form).Signature));
        }

        [Fact]
        public void DeferredAmountIsWaitedForAndAuthorized()
        {
            Connect();
            var replies = new BlockingCollection<DeviceTransactionReply>();
            var status = new ConcurrentQueue<string>();
            DeviceTransactionConfig config = Card();
            // With a deferred amount, the sale starts at 0.00 and waits for the cashier to supply
            // the amount.
            config.cfg_deferredAmount = "1";
            hw.ProcessTransaction(config, Sale("0.00"), replies.Add, status.Enqueue);
            // Status messages go into a concurrent queue. The amount is sent only once the status
            // shows the terminal waiting for the cashier.
            WaitFor(() => status.Any(s => s.EndsWith("Waiting for Cashier")));

            hw.DeviceSetDeferredAmount(new DeviceDeferredAmountRequest { amount = "15.00" });

            // The 15.00 set after the start is the amount authorized. The wait allows ten seconds
            // because the authorization follows the late amount.
            Assert.True(replies.TryTake(out DeviceTransactionReply reply, 10000));
            Assert.True(reply.response == "SUCCESS", reply.description);
            Assert.Equal("15.00", reply.approvedamt);
        }
    }
}
