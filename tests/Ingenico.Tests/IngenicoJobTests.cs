using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorlaZa;
using ObteVex;
using Xunit;

namespace PribeNex.Tests.Ingenico
{
    /// <summary>
    /// The "Ingenico RBA-16 (Legacy)" driver's jobs as the program runs them: through
    /// ObteVex.Hardware, which loads IngenicoHALInterface from TaldeToDeviceAssembly.config, on the
    /// RBA_SDK stand-in terminal.
    /// </summary>
    [Collection("Ingenico terminal")]
    public class IngenicoJobTests : IDisposable, IClassFixture<IngenicoJobTests.GatewayFixture>
    {
        private const string DEVICE = "Ingenico RBA-16 (Legacy)";
        private readonly Hardware _hardware = new Hardware();
        private readonly ConcurrentQueue<string> _log = new ConcurrentQueue<string>();

        public class GatewayFixture : IDisposable
        {
            public readonly GatewayServer.Gateway Gateway = new GatewayServer.Gateway();
            public GatewayFixture() { Gateway.Start(); }
            public void Dispose() { Gateway.Dispose(); }
        }

        public IngenicoJobTests(GatewayFixture gateway)
        {
            _hardware.DeviceInitialize(gateway.Gateway.BaseUrl, gateway.Gateway.BaseUrl, _log.Enqueue);
            RBA_SDK.StandInCustomer.Card = "swipe";
        }

        public void Dispose()
        {
            _hardware.Disconnect();
        }

        private static DeviceTransactionRequest Sale(string amount = "10.00")
        {
            return new DeviceTransactionRequest { username = "clerk", password = "Clerk#2024", clientid = 1001, siteid = 2001, transtype = "SALE", amount = amount };
        }

        private static DeviceTransactionConfig Card()
        {
            return new DeviceTransactionConfig { cfg_emvEnabled = "1", cfg_swipeEnabled = "1", cfg_signature = "1", cfg_requireEncryption = "0" };
        }

        [Fact]
        public void SwipedSaleIsApprovedAndItsSignatureUploaded()
        {
            Connect();
            DeviceTransactionReply reply = _hardware.ProcessTransaction(Card(), Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.EndsWith("Approved (MSR)", reply.description);
            Assert.Equal("Swiped", reply.entrymode);
            Assert.Equal("411111", reply.first6);
            Assert.Equal("10.00", reply.approvedamt);
            Assert.Equal("Captured", reply.signaturestatus);
        }

        [Fact]
        public void ChipSaleConfirmsTheAmountAndIsApprovedWithSignature()
        {
            RBA_SDK.StandInCustomer.Card = "chip";
            Connect();
            DeviceTransactionReply reply = _hardware.ProcessTransaction(Card(), Sale("12.34"));

            Assert.Equal("SUCCESS", reply.response);
            Assert.EndsWith("Approved (EMV)", reply.description);
            Assert.Equal("12.34", reply.approvedamt);
            Assert.Equal("Captured", reply.signaturestatus);
            // Suspended at step H, the amount is sent again and read back from the card.
            Assert.Contains(_log, l => l.Contains("==> EMVGetTagData:") && l.Contains("EMVGetTagDAtaREQTagList=9F02"));
            Assert.Contains(_log, l => l.Contains("==> EMVAuthorizationResponse:") && l.Contains("8A=00"));
        }

        [Fact]
        public void KeyedSaleIsApproved()
        {
            Connect();
            DeviceTransactionReply reply = _hardware.ProcessKeyedTransaction(new DeviceKeyedTransactionConfig { cfg_signature = "1", cfg_requireEncryption = "0" }, Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.Equal("Keyed", reply.entrymode);
            Assert.Equal("Yes", reply.keyed);
        }

        [Fact]
        public void CancelWhileWaitingForTheCard()
        {
            RBA_SDK.StandInCustomer.Card = "none";
            Connect();
            var replies = new BlockingCollection<DeviceTransactionReply>();
            _hardware.ProcessTransaction(Card(), Sale(), replies.Add, s => { });
            WaitFor(() => _log.Any(l => l.Contains("==> CardRead:")));

            DeviceTransactionCancelReply cancel = _hardware.TransactionCancel();

            Assert.Equal("Cancelled", cancel.description);
            Assert.True(replies.TryTake(out DeviceTransactionReply reply, 5000));
            Assert.Equal("Fail", reply.response);
            Assert.Equal("Cancelled", reply.description);
        }

        [Fact]
        public void WithSignatureCaptureOffTheSaleEndsAtTheApproval()
        {
            Connect();
            // The default configuration: no signature capture, encrypted track data.
            DeviceTransactionReply reply = _hardware.ProcessTransaction(new DeviceTransactionConfig(), Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.Equal("Needed", reply.signaturestatus);
            Assert.DoesNotContain(_log, l => l.Contains("<== SignatureUploadResult"));
        }

        [Fact]
        public void SurchargeIsConfirmedOnTheTerminalBeforeThePost()
        {
            Connect();
            DeviceTransactionConfig config = Card();
            config.cfg_surcharge = "1";
            DeviceTransactionReply reply = _hardware.ProcessTransaction(config, Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.StartsWith("0.30   A 3.00% surcharge", reply.surcharge);
            Assert.Contains(_log, l => l.Contains("==> FormEntry:") && l.Contains("Surcharge OK? $0.30"));
        }

        [Fact]
        public void PinDebitSalePostsThePinBlockAndAsksNoSignature()
        {
            Connect();
            DeviceTransactionConfig config = Card();
            config.cfg_credit = "0";
            config.cfg_PINdebit = "1";
            DeviceTransactionReply reply = _hardware.ProcessTransaction(config, Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.Equal("Yes", reply.pindebit);
            Assert.Equal("NotNeeded", reply.signaturestatus);
            Assert.Contains(_log, l => l.Contains("==> PaymentType:") && l.Contains("PaymentTypeREQType=A"));
        }

        [Fact]
        public void DeclinedSwipeAsksNoSignature()
        {
            Connect();
            DeviceTransactionReply reply = _hardware.ProcessTransaction(Card(), Sale("10000.00"));

            Assert.Equal("N", reply.approved);
            Assert.EndsWith("Declined (MSR)", reply.description);
            Assert.Equal("NotNeeded", reply.signaturestatus);
            Assert.Contains(_log, l => l.Contains("==> Authorization:") && l.Contains("AuthorizationRESResponseCode=E?"));
        }

        private DeviceConnectReply Connect(string connectionType = null)
        {
            return _hardware.Connect(new DeviceConnectRequest { DLLclass = DEVICE, configfile = "Ingenico.ini", connectiontype = connectionType ?? "" });
        }

        [Fact]
        public void ConnectAndDisconnect()
        {
            DeviceConnectReply reply = Connect();

            Assert.Equal("Success", reply.response);
            Assert.Equal("Connected on COM9", reply.description);
            Assert.Equal("INGENICO", reply.deviceMake);
            Assert.Equal("iSC250", reply.deviceModel);
            Assert.Equal("Success", _hardware.Disconnect().response);
        }

        [Fact]
        public void ConnectOverUsbAndTcpIpTakesTheIniSettings()
        {
            Assert.Equal("Connected on USB PID 57 VID B00", Connect("USB").description);
            _hardware.Disconnect();
            Assert.Equal("Connected on 127.0.0.1:12000", Connect("TCPIP").description);
        }

        [Fact]
        public void ConfigureWritesTheDfsSettingsAndUploadsTheEmvFiles()
        {
            Connect();
            var status = new List<string>();
            DeviceDataReply reply = null;
            _hardware.Configure("<Settings><Ingenico><Config>&lt;cfg&gt;&lt;dfs index=\"7\"&gt;&lt;p index=\"14\"&gt;2&lt;/p&gt;&lt;/dfs&gt;&lt;/cfg&gt;</Config>"
                + "<Contact>&lt;emv&gt;contact&lt;/emv&gt;</Contact></Ingenico></Settings>", r => reply = r, status.Add);

            WaitFor(() => reply != null);
            Assert.Equal("Success", reply.response);
            Assert.Equal("Items configured: Config, Contact - Rebooted device", reply.description);
            Assert.Contains("Uploading EMVCONTACT.XML", status);
            // Blank sections count as absent.
            Assert.Equal("No configuration data found", _hardware.Configure("<Settings><Ingenico><Config> </Config></Ingenico></Settings>").description);
        }

        [Fact]
        public void DownloadUploadsTheContactlessFile()
        {
            Connect();
            DeviceDataReply reply = null;
            _hardware.Download(Encoding.UTF8.GetBytes("<Settings><Ingenico><Contactless>" + new string('x', 450) + "</Contactless></Ingenico></Settings>"), r => reply = r, s => { });

            WaitFor(() => reply != null);
            Assert.Equal("Items configured: Contactless - Rebooted device", reply.description);
        }

        [Fact]
        public void ResetAndReboot()
        {
            Connect();

            DeviceResetReply reset = _hardware.Reset();
            Assert.Equal("Hard Reset", reset.description);
            DeviceRebootReply reboot = _hardware.Reboot();
            Assert.Equal("Rebooting", reboot.description);
            // The link is dropped by the reboot; a new connect brings it back.
            Assert.Equal("Success", Connect().response);
        }

        [Fact]
        public void FormWithButtonsReportsTheButtonPressed()
        {
            Connect();
            var replies = new BlockingCollection<DeviceFormReplyBase>();
            _hardware.ProcessFormStart(new DeviceFormRequest
            {
                FormName = "CUSTOM.K3Z",
                Prompts = new[] { new FormPrompt { Id = "PROMPT1", Text = "Join our club?" } },
                Buttons = new[] { new FormButton { Id = "BYES", Text = "Yes", Visible = true } }
            }, replies.Add);

            DeviceFormReply reply;
            Assert.True(replies.TryTake(out DeviceFormReplyBase form, 5000));
            reply = Assert.IsType<DeviceFormReply>(form);
            Assert.Equal("Success", reply.response);
            Assert.Equal("BYES", reply.ButtonStates[0].Id);

            _hardware.ProcessFormUpdate(new DeviceFormRequest { FormName = "CUSTOM.K3Z", Prompts = new[] { new FormPrompt { Id = "PROMPT1", Text = "Thank you" } } }, replies.Add);
            WaitFor(() => _log.Any(l => l.Contains("==> UpdateFormElement:") && l.Contains("Thank you")));
            _hardware.ProcessFormLineItem(new DeviceFormLineItemRequest { ClearDisplay = true, LineItems = new[] { new FormLineItem { LineNumber = 0x6F, Text = "Coffee 2.50" } } }, replies.Add);
            // Hardware runs each form call on its own task: let the line item land before the end.
            WaitFor(() => _log.Any(l => l.Contains("==> SetVariable:") && l.Contains("Coffee 2.50")));
            _hardware.ProcessFormEnd(replies.Add);
            Assert.False(replies.TryTake(out form, 1500), form?.response + " " + form?.description);   // no error reply
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
