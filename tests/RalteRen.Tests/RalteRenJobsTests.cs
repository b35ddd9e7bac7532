/*
 * Runs each driver job once against the test terminal and checks the reply together with what the
 * terminal recorded: the messages it received, the amount in cents and written files. All tests
 * but the eight-digit one connect through Connect first; jobs that wait for a held card run in
 * Task.Run so the test can cancel or send the deferred amount from its own thread. Both test
 * classes are in the "DeviceAssembly" collection, so xUnit runs them one at a time.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NorlaZa;
using RalteRenTerminal;
using Xunit;

namespace PribeNex.Tests.RalteRenParts
{
    /// <summary>The RalteRen driver's jobs through ObteVex.Hardware against the stand-in terminal and gateway.</summary>
    [Collection("DeviceAssembly")]
    public class RalteRenJobsTests : RalteRenTestBase
    {
        [Fact]
        public void ConnectAndDisconnect()
        {
            var reply = Connect();
            Assert.Equal("0", reply.responsecode);
            Assert.Equal("iPP350", reply.deviceModel);
            Assert.True(terminal.WasReceived("07.") && terminal.Online);
            Assert.Equal("0", hw.Disconnect().responsecode);
            Assert.False(terminal.Online);
            // Waits for the terminal to see the host close the link after the Disconnect reply.
            WaitFor(() => terminal.HostClosed);
        }

        [Fact]
        public void SwipeSaleIsApprovedWithItsSignatureCaptured()
        {
            terminal.Model = "iSC250";
            Connect();
            var reply = hw.ProcessTransaction(SaleConfig(), Sale());
            // The description is the failure message, so a refused sale shows why.
            Assert.True(reply.approved == "Y", reply.description);
            Assert.Equal("0010", reply.last4);
            Assert.Equal("Swiped", reply.entrymode);
            Assert.Equal("Captured", reply.signaturestatus);
            Assert.Equal(1000, terminal.AmountCents);
            Assert.True(terminal.WasReceived("23."));
        }

        [Fact]
        public void SwipeSaleIsApprovedWithEightDigitBinRangesInTheIni()
        {
            // A copy of RalteRen.ini with a section appended holding an eight-digit range,
            // 47617390-47617399, and a "*" entry for every other card; connecting with it
            // directly, the sale must still be approved.
            var ini = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RalteRenBin8-" + terminal.Port + ".ini");
            System.IO.File.WriteAllText(ini, System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RalteRen.ini"))
                + "\n[FirstData]\nSwipeCvmLimitsByBin=47617390-47617399,25.00;*,0.00\n");
            hw.Connect(new DeviceConnectRequest { DLLclass = "RalteRen", configfile = ini, connectiontype = "TCPIP", ip = "127.0.0.1", port = terminal.Port });
            var reply = hw.ProcessTransaction(SaleConfig(), Sale());
            Assert.True(reply.approved == "Y", reply.description);
            Assert.Equal("Swiped", reply.entrymode);
        }

        [Fact]
        public void ChipSaleGoesOnlineAndCompletesOnTheCardWithItsSignature()
        {
            terminal.Entry = Entry.Chip;
            terminal.Model = "iSC250";
            Connect();
            var cfg = SaleConfig();
            cfg.cfg_emvEnabled = "1";
            var reply = hw.ProcessTransaction(cfg, Sale());
            Assert.True(reply.approved == "Y", reply.description);
            Assert.Equal("Chip Read", reply.entrymode);
            Assert.Equal("Captured", reply.signaturestatus);
            Assert.Equal("Needed", reply.receiptstatus);
            Assert.True(terminal.WasReceived("33.02.") && terminal.WasReceived("33.04.") && terminal.WasReceived("20."));
        }

        [Fact]
        public void KeyedSaleSendsTheKeyedCard()
        {
            terminal.Entry = Entry.Keyed;
            Connect();
            var reply = hw.ProcessKeyedTransaction(new DeviceKeyedTransactionConfig { cfg_requireEncryption = "0" }, Sale());
            Assert.True(reply.approved == "Y", reply.description);
            Assert.Equal("Keyed", reply.entrymode);
        }

        [Fact]
        public void CancelStopsTheSaleWhileTheCardIsAwaited()
        {
            Connect();
            terminal.HoldCard = true;
            // HoldCard keeps the card back, so the sale blocks on another thread while the test
            // waits for "23." and cancels.
            var sale = Task.Run(() => hw.ProcessTransaction(SaleConfig(), Sale()));
            WaitFor(() => terminal.WasReceived("23."));
            Assert.Equal("0", hw.TransactionCancel().responsecode);
            // Result blocks until the cancelled sale returns.
            var reply = sale.Result;
            Assert.NotEqual("Y", reply.approved);
            Assert.True(terminal.WasReceived("15."));
        }

        [Fact]
        public void DeferredAmountIsSentBeforeTheCardIsRead()
        {
            Connect();
            terminal.HoldCard = true;
            var request = Sale("");
            request.amount = "";
            var cfg = SaleConfig();
            // The sale starts with an empty amount; the "5.00" sent while the card is held reaches
            // the terminal as 500 cents once the card is presented.
            cfg.cfg_deferredAmount = "1";
            var sale = Task.Run(() => hw.ProcessTransaction(cfg, request));
            WaitFor(() => terminal.WasReceived("23."));
            hw.DeviceSetDeferredAmount(new DeviceDeferredAmountRequest { amount = "5.00" });
            terminal.PresentCard();
            var reply = sale.Result;
            Assert.True(reply.approved == "Y", reply.description);
            Assert.Equal(500, terminal.AmountCents);
        }

        [Fact]
        public void ConfigureSendsTheCommands()
        {
            Connect();
            // The command is written as hex; the terminal must receive its text, "60.1".
            var reply = hw.Configure("<Configuration><Device><Commands><Command action=\"Send\">36302E31</Command></Commands></Device></Configuration>");
            Assert.True(reply.responsecode == "0", reply.description);
            Assert.True(terminal.WasReceived("60.1"));
        }

        [Fact]
        public void DownloadWritesTheFile()
        {
            Connect();
            var name = Encoding.UTF8.GetBytes("LOGO.BMP");
            var content = Enumerable.Range(0, 1300).Select(i => (byte)i).ToArray();
            // The data is two name-length bytes, here 0 and 8 for "LOGO.BMP", then the name, then
            // the content: 2 + 8 + 1300 = 1310 bytes. The content's byte values wrap, running 0 to
            // 255 and repeating.
            var data = new byte[] { 0, (byte)name.Length }.Concat(name).Concat(content).ToArray();
            var reply = hw.Download(data);
            Assert.True(reply.responsecode == "0", reply.description);
            // The terminal must store the content alone, under the name taken from the data.
            Assert.Equal(content, terminal.Files["LOGO.BMP"]);
        }

        [Fact]
        public void ResetAndReboot()
        {
            Connect();
            Assert.Equal("0", hw.Reset().responsecode);
            Assert.True(terminal.WasReceived("10."));
            Assert.Equal("0", hw.Reboot().responsecode);
            Assert.True(terminal.WasReceived("97."));
        }
    }
}
