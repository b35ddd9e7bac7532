/*
 * Checks the rules under the driver's jobs: a corrupted frame is recovered, unsupported models and
 * firmware are refused with code "2", a VPN id's named semaphore is free after disconnect, a host
 * decline is reported, and a download naming more bytes than it holds is refused.
 */
using System.Text;
using Xunit;

namespace PribeNex.Tests.RalteRenParts
{
    /// <summary>The rules the RalteRen jobs rest on: link errors, the firmware and model checks, the download format.</summary>
    [Collection("DeviceAssembly")]
    public class RalteRenRulesTests : RalteRenTestBase
    {
        [Fact]
        public void AFrameWithABadLrcIsRefusedAndItsResendAccepted()
        {
            // The terminal spoils one frame; Connect still answering "0" with the model shows the
            // frame was sent again and accepted.
            terminal.CorruptNext = 1;
            var reply = Connect();
            Assert.Equal("0", reply.responsecode);
            Assert.Equal("iPP350", reply.deviceModel);
        }

        [Theory]
        [InlineData("iPP350", "22.1.4", "firmware version '22.1.4' is not supported")]
        [InlineData("XYZ100", "23.0.12", "'XYZ100' is not supported")]
        public void ConnectRefusesAnUnsupportedTerminal(string model, string firmware, string message)
        {
            terminal.Model = model;
            terminal.Firmware = firmware;
            var reply = Connect();
            Assert.Equal("2", reply.responsecode);
            Assert.Contains(message, reply.description);
        }

        [Fact]
        public void AVpnIdIsFreeAgainOnceItsConnectionIsClosed()
        {
            var request = new NorlaZa.DeviceConnectRequest { DLLclass = "RalteRen", configfile = "RalteRen.ini", connectiontype = "TCPIP", ip = "127.0.0.1", port = terminal.Port, vpn_id = "7001", vpn_username = "clerk" };
            Assert.Equal("0", hw.Connect(request).responsecode);
            hw.Disconnect();
            using (var other = new System.Threading.Semaphore(1, 1, @"Local\UPP:7001"))
            {
                // A semaphore of this name has one slot; WaitOne(0) succeeds only if nothing holds
                // it, and Release gives the slot back.
                Assert.True(other.WaitOne(0));
                other.Release();
            }
        }

        [Fact]
        public void CardDeclinedByTheHostIsReportedAndTheTerminalReset()
        {
            terminal.Pan = "4761739001010002";
            Connect();
            var reply = hw.ProcessTransaction(SaleConfig(), Sale());
            Assert.Equal("N", reply.approved);
            Assert.Equal("DECLINED", reply.description);
            Assert.True(terminal.WasReceived("15."));
        }

        [Fact]
        public void DownloadRefusesAFileNameLongerThanTheData()
        {
            Connect();
            // The length bytes claim a 20-byte name but only the 5 bytes of "A.BMP" follow.
            var reply = hw.Download(new byte[] { 0, 20 }.Concat(Encoding.UTF8.GetBytes("A.BMP")));
            Assert.Equal("2", reply.responsecode);
            Assert.Contains("greater than the data", reply.description);
            Assert.Empty(terminal.Files);
        }
    }

    static class ByteArrays
    {
        /// <summary>
        /// Returns a new array of a's bytes then b's; being in this namespace, it binds ahead of
        /// LINQ's Concat for two byte arrays, so results stay byte[].
        /// </summary>
        public static byte[] Concat(this byte[] a, byte[] b)
        {
            var r = new byte[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }
    }
}
