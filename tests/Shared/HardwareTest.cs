using System;
using System.Collections.Concurrent;
using System.Threading;
using NorlaZa;
using ObteVex;
using Xunit;

namespace PribeNex.Tests
{
    /// <summary>
    /// A driver's jobs as the program runs them: through ObteVex.Hardware, which loads the driver from
    /// TaldeToDeviceAssembly.config, with the gateway stand-in, each test its own.
    /// </summary>
    public abstract class HardwareTest : IDisposable
    {
        protected readonly GatewayServer.Gateway gateway = new GatewayServer.Gateway();
        protected readonly Hardware hw = new Hardware();
        protected readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();

        protected HardwareTest()
        {
            gateway.Start();
            hw.DeviceInitialize(gateway.BaseUrl, gateway.BaseUrl, log.Enqueue);
        }

        public virtual void Dispose()
        {
            try { hw.Disconnect(); } catch { }
            gateway.Dispose();
        }

        protected static DeviceTransactionRequest Sale(string amount = "10.00")
        {
            return new DeviceTransactionRequest { username = "clerk", password = "Clerk#2024", clientid = 1001, siteid = 2001, transtype = "SALE", amount = amount, product = "PribeNex", version = "1.0" };
        }

        /// <summary>Chip and swipe on, signature asked, no encryption.</summary>
        protected static DeviceTransactionConfig Card()
        {
            return new DeviceTransactionConfig { cfg_emvEnabled = "1", cfg_swipeEnabled = "1", cfg_signature = "1", cfg_requireEncryption = "0" };
        }

        protected static void WaitFor(Func<bool> condition, int ms = 10000)
        {
            for (int t = 0; t < ms && !condition(); t += 20) Thread.Sleep(20);
            Assert.True(condition());
        }
    }
}
