using System;
using System.Collections.Generic;
using System.Threading;
using GatewayServer;
using NorlaZa;
using ObteVex;
using RalteRenTerminal;
using Xunit;

namespace PribeNex.Tests.RalteRenParts
{
    /// <summary>A Hardware with the stand-in terminal and the gateway stand-in, each test its own.</summary>
    public abstract class RalteRenTestBase : IDisposable
    {
        protected readonly Terminal terminal = new Terminal();
        protected readonly Gateway gateway = new Gateway();
        protected readonly Hardware hw = new Hardware();
        protected readonly List<string> log = new List<string>();

        protected RalteRenTestBase()
        {
            terminal.Start();
            gateway.Start();
        }

        public void Dispose()
        {
            try { hw.Disconnect(); } catch { }
            terminal.Dispose();
            gateway.Dispose();
        }

        protected DeviceConnectReply Connect()
        {
            hw.DeviceInitialize(gateway.BaseUrl, gateway.BaseUrl, s => { lock (log) log.Add(DateTime.Now.ToString("HH:mm:ss.fff ") + s); });
            return hw.Connect(new DeviceConnectRequest { DLLclass = "RalteRen", configfile = "RalteRen.ini", connectiontype = "TCPIP", ip = "127.0.0.1", port = terminal.Port });
        }

        protected static void WaitFor(Func<bool> cond, int ms = 10000)
        {
            for (int t = 0; t < ms && !cond(); t += 50) Thread.Sleep(50);
            Assert.True(cond());
        }

        protected static DeviceTransactionConfig SaleConfig()
        {
            return new DeviceTransactionConfig { cfg_requireEncryption = "0", cfg_signature = "1" };
        }

        protected static DeviceTransactionRequest Sale(string amount = "12.34")
        {
            return new DeviceTransactionRequest { username = "clerk", password = "Clerk#2024", clientid = 1001, siteid = 2001, transtype = "SALE", amount = amount, product = "PribeNex", version = "1.0" };
        }
    }
}
