using System;
using System.Collections.Generic;
using System.Threading;
using NorlaZa;
using GatewayServer;
using ObteVex;
using VeriFonePinpad;
using Xunit;

namespace PribeNex.Tests.GalreRoParts
{
    /// <summary>A Hardware with the stand-in pinpad and the gateway stand-in, each test its own.</summary>
    public abstract class VeriFoneTestBase : IDisposable
    {
        protected readonly Pinpad pad = new Pinpad();
        protected readonly Gateway gateway = new Gateway();
        protected readonly Hardware hw = new Hardware();
        protected readonly List<string> log = new List<string>();

        protected VeriFoneTestBase()
        {
            pad.Start();
            gateway.Start();
        }

        public void Dispose()
        {
            try { hw.Disconnect(); } catch { }
            pad.Dispose();
            gateway.Dispose();
        }

        /// <summary>The INI is named by its full path: the test host's base directory has no trailing separator.</summary>
        protected DeviceConnectReply Connect(string ini = "VeriFoneMX915.ini")
        {
            hw.DeviceInitialize(gateway.BaseUrl, gateway.BaseUrl, s => { lock (log) log.Add(s); });
            return hw.Connect(new DeviceConnectRequest { DLLclass = "VeriFone", configfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ini), connectiontype = "TCPIP", ip = "127.0.0.1", port = pad.Port });
        }

        protected static void WaitFor(Func<bool> cond, int ms = 10000)
        {
            for (int t = 0; t < ms && !cond(); t += 50) Thread.Sleep(50);
            Assert.True(cond());
        }

        protected static DeviceTransactionConfig SwipeConfig()
        {
            return new DeviceTransactionConfig { cfg_requireEncryption = "0", cfg_signature = "1" };
        }

        protected static DeviceTransactionRequest Sale(string amount = "12.34")
        {
            return new DeviceTransactionRequest { username = "clerk", password = "Clerk#2024", clientid = 1001, siteid = 2001, transtype = "SALE", amount = amount, product = "PribeNex", version = "1.0" };
        }
    }
}
