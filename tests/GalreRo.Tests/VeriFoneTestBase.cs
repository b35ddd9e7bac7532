using NorlaZa;
using VeriFonePinpad;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>A Hardware with the stand-in pinpad and the gateway stand-in, each test its own.</summary>
    public abstract class VeriFoneTestBase : HardwareTest
    {
        protected readonly Pinpad pad = new Pinpad();

        protected VeriFoneTestBase()
        {
            pad.Start();
        }

        public override void Dispose()
        {
            base.Dispose();
            pad.Dispose();
        }

        /// <summary>The INI is named by its full path: the test host's base directory has no trailing separator.</summary>
        protected DeviceConnectReply Connect(string ini = "VeriFoneMX915.ini")
        {
            return hw.Connect(new DeviceConnectRequest { DLLclass = "VeriFone", configfile = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, ini), connectiontype = "TCPIP", ip = "127.0.0.1", port = pad.Port });
        }

        protected static DeviceTransactionConfig SwipeConfig()
        {
            return new DeviceTransactionConfig { cfg_requireEncryption = "0", cfg_signature = "1" };
        }
    }
}
