using NorlaZa;
using RalteRenTerminal;

namespace PribeNex.Tests.RalteRenParts
{
    /// <summary>A Hardware with the stand-in terminal and the gateway stand-in, each test its own.</summary>
    public abstract class RalteRenTestBase : HardwareTest
    {
        protected readonly Terminal terminal = new Terminal();

        protected RalteRenTestBase()
        {
            terminal.Start();
        }

        public override void Dispose()
        {
            // The base disconnects the hardware first, so the driver lets go of the terminal
            // before the terminal is disposed.
            base.Dispose();
            terminal.Dispose();
        }

        protected DeviceConnectReply Connect()
        {
            // The port is the one this test's terminal listens on.
            return hw.Connect(new DeviceConnectRequest { DLLclass = "RalteRen", configfile = "RalteRen.ini", connectiontype = "TCPIP", ip = "127.0.0.1", port = terminal.Port });
        }

        protected static DeviceTransactionConfig SaleConfig()
        {
            return new DeviceTransactionConfig { cfg_requireEncryption = "0", cfg_signature = "1" };
        }
    }
}
