/*
 * Drives the legacy Ingenico driver end to end through the Hardware object inherited from
 * HardwareTest. Every test connects first, runs one job (swiped, chip, keyed or PIN debit sale,
 * cancel, configure, download, reset, form) and checks the reply fields, often together with the
 * log lines that record the commands sent to the terminal. The static RBA_SDK.StandInCustomer.Card
 * decides how the terminal presents a card, so it is state shared across classes. xUnit runs the
 * classes of the "Ingenico terminal" collection one at a time, which keeps one test's card choice
 * out of another's run.
 */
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
    public class IngenicoJobTests : HardwareTest
    {
        /// <summary>
        /// Sent as DLLclass in every connect request. Hardware resolves the driver by this exact
        /// name.
        /// </summary>
        private const string DEVICE = "Ingenico RBA-16 (Legacy)";

        public IngenicoJobTests()
        {
            // xUnit builds a new instance for each test, so each test starts with a swiped card
            // unless it sets another value before its sale.
            RBA_SDK.StandInCustomer.Card = "swipe";
        }

        [Fact]
        public void SwipedSaleIsApprovedAndItsSignatureUploaded()
        {
            Connect();
            // With no amount, Sale() is approved for 10.00. The surcharge test's 0.30 is 3% of
            // that figure.
            DeviceTransactionReply reply = hw.ProcessTransaction(Card(), Sale());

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
            // The card choice is set before the sale starts, so the terminal takes the EMV path
            // and replies with "Approved (EMV)".
            RBA_SDK.StandInCustomer.Card = "chip";
            Connect();
            DeviceTransactionReply reply = hw.ProcessTransaction(Card(), Sale("12.34"));

            Assert.Equal("SUCCESS", reply.response);
            Assert.EndsWith("Approved (EMV)", reply.description);
            Assert.Equal("12.34", reply.approvedamt);
            Assert.Equal("Captured", reply.signaturestatus);
            // Suspended at step H, the amount is sent again and read back from the card.
            Assert.Contains(log, l => l.Contains("==> EMVGetTagData:") && l.Contains("EMVGetTagDAtaREQTagList=9F02"));
            Assert.Contains(log, l => l.Contains("==> EMVAuthorizationResponse:") && l.Contains("8A=00"));
        }

        [Fact]
        public void KeyedSaleIsApproved()
        {
            Connect();
            // The keyed path takes its own config type. The driver reports keyed as "Yes", where
            // the relay client in RelayClientTests reports "1".
            DeviceTransactionReply reply = hw.ProcessKeyedTransaction(new DeviceKeyedTransactionConfig { cfg_signature = "1", cfg_requireEncryption = "0" }, Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.Equal("Keyed", reply.entrymode);
            Assert.Equal("Yes", reply.keyed);
        }

        [Fact]
        public void CancelWhileWaitingForTheCard()
        {
            // "none" leaves the terminal waiting for a card, so the sale stays open until it is
            // cancelled.
            RBA_SDK.StandInCustomer.Card = "none";
            Connect();
            // The four-argument overload returns at once and delivers the final reply through the
            // callback. The BlockingCollection lets the test wait for that reply with a timeout.
            var replies = new BlockingCollection<DeviceTransactionReply>();
            hw.ProcessTransaction(Card(), Sale(), replies.Add, s => { });
            // Waiting for the logged CardRead request makes the cancel land while the terminal is
            // asking for the card, which is the state this test covers.
            WaitFor(() => log.Any(l => l.Contains("==> CardRead:")));

            // There are two separate replies: this call returns the cancel reply, and the sale's
            // own reply comes through the callback within 5 seconds.
            DeviceTransactionCancelReply cancel = hw.TransactionCancel();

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
            DeviceTransactionReply reply = hw.ProcessTransaction(new DeviceTransactionConfig(), Sale());

            Assert.Equal("SUCCESS", reply.response);
            // With capture off, no signature is uploaded. The status stays "Needed" and no
            // SignatureUploadResult appears in the log.
            Assert.Equal("Needed", reply.signaturestatus);
            Assert.DoesNotContain(log, l => l.Contains("<== SignatureUploadResult"));
        }

        [Fact]
        public void SurchargeIsConfirmedOnTheTerminalBeforeThePost()
        {
            Connect();
            DeviceTransactionConfig config = Card();
            config.cfg_surcharge = "1";
            DeviceTransactionReply reply = hw.ProcessTransaction(config, Sale());

            Assert.Equal("SUCCESS", reply.response);
            // 3% of the 10.00 sale is 0.30. The surcharge field starts with that amount, and the
            // same 0.30 appears in the FormEntry prompt before the post.
            Assert.StartsWith("0.30   A 3.00% surcharge", reply.surcharge);
            Assert.Contains(log, l => l.Contains("==> FormEntry:") && l.Contains("Surcharge OK? $0.30"));
        }

        [Fact]
        public void PinDebitSalePostsThePinBlockAndAsksNoSignature()
        {
            Connect();
            DeviceTransactionConfig config = Card();
            // With credit off and PIN debit on, the payment type request carries type A. A PIN
            // debit sale asks no signature.
            config.cfg_credit = "0";
            config.cfg_PINdebit = "1";
            DeviceTransactionReply reply = hw.ProcessTransaction(config, Sale());

            Assert.Equal("SUCCESS", reply.response);
            Assert.Equal("Yes", reply.pindebit);
            Assert.Equal("NotNeeded", reply.signaturestatus);
            Assert.Contains(log, l => l.Contains("==> PaymentType:") && l.Contains("PaymentTypeREQType=A"));
        }

        [Fact]
        public void DeclinedSwipeAsksNoSignature()
        {
            Connect();
            // 10000.00 is the amount that draws a decline here. A declined swipe leaves the
            // signature status at "NotNeeded".
            DeviceTransactionReply reply = hw.ProcessTransaction(Card(), Sale("10000.00"));

            Assert.Equal("N", reply.approved);
            Assert.EndsWith("Declined (MSR)", reply.description);
            Assert.Equal("NotNeeded", reply.signaturestatus);
            // The decline also reaches the terminal: its Authorization command is logged with
            // response code E?.
            Assert.Contains(log, l => l.Contains("==> Authorization:") && l.Contains("AuthorizationRESResponseCode=E?"));
        }

        private DeviceConnectReply Connect(string connectionType = null)
        {
            return hw.Connect(new DeviceConnectRequest { DLLclass = DEVICE, configfile = "Ingenico.ini", connectiontype = connectionType ?? "" });
        }

        [Fact]
        public void ConnectAndDisconnect()
        {
            DeviceConnectReply reply = Connect();

            Assert.Equal("Success", reply.response);
            Assert.Equal("Connected on COM9", reply.description);
            Assert.Equal("INGENICO", reply.deviceMake);
            Assert.Equal("iSC250", reply.deviceModel);
            Assert.Equal("Success", hw.Disconnect().response);
        }

        [Fact]
        public void ConnectOverUsbAndTcpIpTakesTheIniSettings()
        {
            Assert.Equal("Connected on USB PID 57 VID B00", Connect("USB").description);
            hw.Disconnect();
            Assert.Equal("Connected on 127.0.0.1:12000", Connect("TCPIP").description);
        }

        [Fact]
        public void ConfigureWritesTheDfsSettingsAndUploadsTheEmvFiles()
        {
            Connect();
            var status = new List<string>();
            DeviceDataReply reply = null;
            // The Config and Contact payloads are XML-escaped inside the settings XML. This
            // overload reports progress (such as "Uploading EMVCONTACT.XML") through the status
            // callback and delivers the reply later, so the test waits for it.
            hw.Configure("<Settings><Ingenico><Config>&lt;cfg&gt;&lt;dfs index=\"7\"&gt;&lt;p index=\"14\"&gt;2&lt;/p&gt;&lt;/dfs&gt;&lt;/cfg&gt;</Config>"
                + "<Contact>&lt;emv&gt;contact&lt;/emv&gt;</Contact></Ingenico></Settings>", r => reply = r, status.Add);

            WaitFor(() => reply != null);
            Assert.Equal("Success", reply.response);
            Assert.Equal("Items configured: Config, Contact - Rebooted device", reply.description);
            Assert.Contains("Uploading EMVCONTACT.XML", status);
            // Blank sections count as absent.
            Assert.Equal("No configuration data found", hw.Configure("<Settings><Ingenico><Config> </Config></Ingenico></Settings>").description);
        }

        [Fact]
        public void DownloadUploadsTheContactlessFile()
        {
            Connect();
            DeviceDataReply reply = null;
            // Download takes the settings as bytes. The 450-character Contactless file goes to the
            // terminal in segments (see the rule tests), and the device is rebooted afterwards.
            hw.Download(Encoding.UTF8.GetBytes("<Settings><Ingenico><Contactless>" + new string('x', 450) + "</Contactless></Ingenico></Settings>"), r => reply = r, s => { });

            WaitFor(() => reply != null);
            Assert.Equal("Items configured: Contactless - Rebooted device", reply.description);
        }

        [Fact]
        public void ResetAndReboot()
        {
            Connect();

            // Reset answers "Hard Reset" while the link stays up. Reboot answers "Rebooting" and
            // drops the link.
            DeviceResetReply reset = hw.Reset();
            Assert.Equal("Hard Reset", reset.description);
            DeviceRebootReply reboot = hw.Reboot();
            Assert.Equal("Rebooting", reboot.description);
            // The link is dropped by the reboot; a new connect brings it back.
            Assert.Equal("Success", Connect().response);
        }

        [Fact]
        public void FormWithButtonsReportsTheButtonPressed()
        {
            Connect();
            var replies = new BlockingCollection<DeviceFormReplyBase>();
            // The form reply arrives through the callback. Its ButtonStates name the button
            // pressed, which is BYES here.
            hw.ProcessFormStart(new DeviceFormRequest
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

            hw.ProcessFormUpdate(new DeviceFormRequest { FormName = "CUSTOM.K3Z", Prompts = new[] { new FormPrompt { Id = "PROMPT1", Text = "Thank you" } } }, replies.Add);
            WaitFor(() => log.Any(l => l.Contains("==> UpdateFormElement:") && l.Contains("Thank you")));
            hw.ProcessFormLineItem(new DeviceFormLineItemRequest { ClearDisplay = true, LineItems = new[] { new FormLineItem { LineNumber = 0x6F, Text = "Coffee 2.50" } } }, replies.Add);
            // Hardware runs each form call on its own task: let the line item land before the end.
            WaitFor(() => log.Any(l => l.Contains("==> SetVariable:") && l.Contains("Coffee 2.50")));
            hw.ProcessFormEnd(replies.Add);
            // After ProcessFormEnd, only an error would produce a reply. Any reply within 1.5
            // seconds fails the test, with its response and description as the message.
            Assert.False(replies.TryTake(out form, 1500), form?.response + " " + form?.description);   // no error reply
        }
    }
}
