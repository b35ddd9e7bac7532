// Starts the pinpad stand-in: VeriFonePinpad.exe <port> [Swipe|Keyed|Chip|Tap|TapMsd|ChipError] [terminal name].
// It listens on 127.0.0.1 until stopped (Ctrl+C); each card request is answered with its test card.
using System;
using System.Threading;

namespace VeriFonePinpad
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: VeriFonePinpad.exe <port> [Swipe|Keyed|Chip|Tap|TapMsd|ChipError] [MX915|MX925|VX820]");
                return 2;
            }
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using (var pad = new Pinpad())
            {
                if (args.Length > 1) pad.Entry = (Entry)Enum.Parse(typeof(Entry), args[1], true);
                if (args.Length > 2) pad.TerminalName = args[2];
                pad.Start(port);
                Console.WriteLine("Pinpad stand-in " + pad.TerminalName + " (" + pad.Entry + ") listening on 127.0.0.1:" + pad.Port);
                done.WaitOne();
            }
            return 0;
        }
    }
}
