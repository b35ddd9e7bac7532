// Starts the gateway stand-in: GatewayServer.exe <port> [data file]. It listens on 127.0.0.1 until
// stopped (Ctrl+C).
using System;
using System.Threading;

namespace GatewayServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: GatewayServer.exe <port> [gateway-data.xml]");
                return 2;
            }
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using (var gateway = new Gateway(args.Length > 1 ? args[1] : null))
            {
                gateway.Start(port);
                Console.WriteLine("Gateway stand-in listening on " + gateway.BaseUrl);
                done.WaitOne();
            }
            return 0;
        }
    }
}
