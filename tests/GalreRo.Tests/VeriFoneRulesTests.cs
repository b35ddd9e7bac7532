using System;
using System.Collections.Generic;
using System.Linq;
using NorlaZa;
using VeriFonePinpad;
using Xunit;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>The rules and error paths the VeriFone jobs rest on.</summary>
    [Collection("DeviceAssembly")]
    public class VeriFoneRulesTests : VeriFoneTestBase
    {
        [Theory]
        [InlineData(1, "0", 2)]     // a NAK is answered by sending the frame again
        [InlineData(2, "2", 2)]     // two tries, then the send fails
        public void AFrameIsSentAtMostTwice(int naks, string code, int xrstFrames)
        {
            Connect();
            // NakNext is set after Connect so that the frames sent while connecting are not
            // refused; the pad lowers it by one for each frame it answers with NAK.
            pad.NakNext = naks;
            var reply = hw.Reboot();
            Assert.Equal(code, reply.responsecode);
            // The pad logs each frame before it decides between ACK and NAK, so refused XRST
            // frames are counted too: one NAK gives a refused frame plus an accepted resend, and
            // two NAKs give two refused frames and no third try.
            Assert.Equal(xrstFrames, pad.Count("XRST"));
        }

        [Fact]
        public void ConnectWithoutAConfigFileUsesTheDefaults()
        {
            // A separate HALInterface is used instead of Connect so that the connect request can
            // carry a null configfile along with the pad's real port.
            var hal = new GalreRo.HALInterface();
            hal.DeviceInitialize(gateway.BaseUrl, gateway.BaseUrl, new DeviceDataLists(), s => { });
            var reply = hal.DeviceConnect(new DeviceConnectRequest { configfile = null, connectiontype = "TCPIP", ip = "127.0.0.1", port = pad.Port, mac_address = "" });
            Assert.Equal("0", reply.responsecode);
            hal.DeviceDisconnect();
        }

        [Fact]
        public void ConfigureAndDownloadAlwaysAnswer()
        {
            Connect();
            // Configure with null XML and Download with any bytes both return a reply with a
            // description instead of failing.
            Assert.Equal("Error, No XML", hw.Configure(null).description);
            Assert.Equal("Unsupported", hw.Download(new byte[] { 1, 2 }).description);
        }

        [Fact]
        public void DebitSwipeTakesThePinAndAddsTheCashBackOnce()
        {
            pad.MenuKey = "12";      // F3: DEBIT
            pad.Cashback = "20";
            Connect();
            var cfg = SwipeConfig();
            cfg.cfg_PINdebit = "1";
            cfg.cfg_cashback = "1";
            var reply = hw.ProcessTransaction(cfg, Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Yes", reply.pindebit);
            Assert.Equal("30.00", reply.approvedamt);
            Assert.True(pad.WasSent("Z62.4761739001010010"));
            Assert.Equal("NotNeeded", reply.signaturestatus);
        }

        [Fact]
        public void ASignatureTheCustomerRefusesStaysNeeded()
        {
            // With Signature null, the pad answers the S00 that follows S03 with its cancel frame,
            // so the sale is approved but the signature status stays Needed.
            pad.Signature = null;
            Connect();
            var reply = hw.ProcessTransaction(SwipeConfig(), Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Needed", reply.signaturestatus);
        }

        [Fact]
        public void RequiredEncryptionFailsOnAPadWithoutIt()
        {
            Connect();
            var cfg = SwipeConfig();
            cfg.cfg_requireEncryption = "1";
            var reply = hw.ProcessTransaction(cfg, Sale());
            Assert.Equal("99", reply.responsecode);
            Assert.Equal("Device not configured for encryption", reply.description);
        }

        /// <summary>
        /// Same as SwipeConfig, with EMV switched on.
        /// </summary>
        static DeviceTransactionConfig ChipConfig()
        {
            var cfg = SwipeConfig();
            cfg.cfg_emvEnabled = "1";
            return cfg;
        }

        [Fact]
        public void ADebitAidTakesTheCardsPinAndNoSignature()
        {
            pad.Entry = Entry.Chip;
            pad.Aid = "A0000000980840";     // listed under [DebitAID] in the INI
            pad.Cvm = "420300";              // online PIN
            Connect();
            var reply = hw.ProcessTransaction(ChipConfig(), Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Yes", reply.pindebit);
            Assert.Equal("NotNeeded", reply.signaturestatus);
            Assert.False(pad.WasSent("S13"));    // no credit/debit prompt
        }

        [Fact]
        public void ACardThatRefusesTheHostApprovalDeclines()
        {
            pad.Entry = Entry.Chip;
            // The pad now answers C35 with 9F27 set to 00 instead of 40, even when the host's 8A
            // is "00", so the card turns the host approval down.
            pad.CardDeclinesAfterHost = true;
            Connect();
            var reply = hw.ProcessTransaction(ChipConfig(), Sale());
            Assert.Equal("N", reply.approved);
            Assert.Equal("DECLINED BY CARD", reply.description);
        }

        [Fact]
        public void AChipErrorAsksForAFallbackSwipe()
        {
            pad.Entry = Entry.ChipError;
            Connect();
            var reply = hw.ProcessTransaction(ChipConfig(), Sale());
            Assert.StartsWith("FALLBACK_REQUIRED", reply.description);

            // The second call reuses the same connection with the pad switched to swipe, and
            // emvmode is set to FallbackTech as the first reply asked.
            pad.Entry = Entry.Swipe;
            var sale = Sale();
            sale.emvmode = "FallbackTech";
            reply = hw.ProcessTransaction(ChipConfig(), sale);
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Fallback Swipe", reply.entrymode);
        }

        [Fact]
        public void AContactlessTapSendsItsChipTags()
        {
            pad.Entry = Entry.Tap;
            Connect();
            var cfg = SwipeConfig();
            cfg.cfg_contactlessMode = "Tap";
            var reply = hw.ProcessTransaction(cfg, Sale("12.34"));
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Contactless Chip", reply.entrymode);
            // The logged S20 request carries the sale amount 12.34 after "000" and a field
            // separator.
            Assert.True(pad.WasSent("S20000\u001c12.34"));
        }

        [Theory]
        [InlineData("AMOUNT", "8.00", "0")]
        [InlineData("AMTPRESCR4U", "20.00", "2")]     // itemized sum above the total
        public void HealthCardAmountsReplaceTheSaleAmount(string key, string value, string code)
        {
            Connect();
            string bin = null;
            // The callback gets the first six digits of the pad's Pan and returns health card
            // amounts: an AMOUNT of 8.00 replaces the sale amount, while an itemized AMTPRESCR4U
            // of 20.00 makes the reply fail with code 2.
            var reply = hw.ProcessTransaction(SwipeConfig(), Sale(), b => { bin = b; return new Dictionary<string, string> { [key] = value }; });
            Assert.Equal("476173", bin);
            Assert.Equal(code, reply.responsecode);
            if (code == "0") Assert.Equal("8.00", reply.approvedamt);
            else Assert.StartsWith("INVALID_FSA_CARD_USAGE", reply.description);
        }

        [Fact]
        public void OnAFormsPadTheCardTypeComesFromTheButtonPressed()
        {
            pad.FormPress["FA_CREDITDEBIT"] = "1";      // the Debit button
            Connect("VeriFoneMX915wFA.ini");
            var cfg = SwipeConfig();
            cfg.cfg_PINdebit = "1";
            var reply = hw.ProcessTransaction(cfg, Sale());
            Assert.Equal("Y", reply.approved);
            Assert.Equal("Yes", reply.pindebit);
            Assert.True(pad.WasSent("XSPV\u001c5\u001cVISIBLE\u001cBOOL\u001c0"));    // the gift button is hidden
            Assert.False(pad.WasSent("S13"));
        }
    }
}
