// Starts the terminal stand-in: RalteRenTerminal.exe <port> [Swipe|Chip|Keyed] [model].
// It listens on 127.0.0.1 until stopped (Ctrl+C); each card read is answered with its test card.
using System;
using System.Threading;

namespace RalteRenTerminal
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: RalteRenTerminal.exe <port> [Swipe|Chip|Keyed] [iPP350|iSC250|...]");
                return 2;
            }
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using (var terminal = new Terminal())
            {
                if (args.Length > 1) terminal.Entry = (Entry)Enum.Parse(typeof(Entry), args[1], true);
                if (args.Length > 2) terminal.Model = args[2];
                terminal.Start(port);
                Console.WriteLine("Terminal stand-in " + terminal.Model + " (" + terminal.Entry + ") listening on 127.0.0.1:" + terminal.Port);
                done.WaitOne();
            }
            return 0;
        }
    }
}
