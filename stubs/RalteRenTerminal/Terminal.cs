// Stand-in for the RalteRen payment terminal (an RBA terminal) on TCP (127.0.0.1): STX data ETX LRC
// frames, ACK/NAK per frame, answering the messages RalteRenApi sends ("07." unit data, "23." card
// read, "33.0x" EMV, "62." file write, ...) with the card, PIN and keys it is given, and sending the
// EMV messages (33.02, 33.03, 33.05) a chip card produces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RalteRenTerminal
{
    public enum Entry { Swipe, Chip, Keyed }

    public class Terminal : IDisposable
    {
        const byte STX = 0x02, ETX = 0x03, ACK = 0x06, NAK = 0x15;
        const char FS = '\x1c';
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        // the terminal and what the customer does
        public string Manufacturer = "INGENICO", Model = "iPP350", SerialNumber = "80412345", OsVersion = "0010", Firmware = "23.0.12";
        public Entry Entry = Entry.Swipe;
        public bool HoldCard;                  // no card is presented until the host cancels
        public string Pan = "4761739001010010", Expiry = "2712", ServiceCode = "101", Name = "CARDHOLDER/TEST";
        public string Aid = "A0000000031010";
        public string Cvm = "1E0300";          // 9F34: signature
        public string PinBlock = "1A2B3C4D5E6F7081", Ksn = "FFFF9876543210E00001";
        public string Signature = "10,10;20,20;30,15";
        public string NumericEntry = "0", TextEntry = "12345";   // what the customer keys in (21, 27); null: cancels
        public bool KeepCardInserted;          // the customer leaves the chip card in after the transaction
        public int CorruptNext;                // the next frames to the host go out with a wrong LRC

        public readonly List<string> Received = new List<string>();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string Screen { get; private set; } = "";
        public long AmountCents { get; private set; }
        public bool Online { get; private set; }
        public bool HostClosed { get; private set; }   // the host closed its end of the connection
        public int Port { get; private set; }

        TcpListener listener;
        TcpClient client;
        NetworkStream stream;
        bool cardInserted, pendingRead;
        Timer removalTimer;
        readonly object sendLock = new object();
        readonly AutoResetEvent ackEvent = new AutoResetEvent(false);
        volatile bool lastAck;
        readonly Dictionary<string, List<byte>> fileParts = new Dictionary<string, List<byte>>();

        public string Track1 => "%B" + Pan + "^" + Name + "^" + Expiry + ServiceCode + "0000000000?";
        public string Track2 => ";" + Pan + "=" + Expiry + ServiceCode + "00000000?";

        public int Start(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return Port;
        }

        public bool WasReceived(string prefix)
        {
            lock (Received) return Received.Any(m => m.StartsWith(prefix, StringComparison.Ordinal));
        }

        /// <summary>The card is presented now (after HoldCard).</summary>
        public void PresentCard()
        {
            HoldCard = false;
            if (pendingRead) AnswerCardRead();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var c = listener.AcceptTcpClient();
                    client?.Close();
                    client = c;
                    stream = c.GetStream();
                    new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        void ReadLoop(TcpClient c)
        {
            var s = c.GetStream();
            var buffer = new List<byte>();
            var chunk = new byte[4096];
            try
            {
                while (true)
                {
                    int n = s.Read(chunk, 0, chunk.Length);
                    if (n <= 0) { HostClosed = true; break; }
                    buffer.AddRange(chunk.Take(n));
                    while (buffer.Count > 0)
                    {
                        if (buffer[0] == ACK || buffer[0] == NAK)
                        {
                            lastAck = buffer[0] == ACK;
                            buffer.RemoveAt(0);
                            ackEvent.Set();
                            continue;
                        }
                        int stx = buffer.IndexOf(STX);
                        if (stx < 0) { buffer.Clear(); break; }
                        int etx = buffer.IndexOf(ETX, stx);
                        if (etx < 0 || etx + 1 >= buffer.Count) break;
                        var data = buffer.Skip(stx + 1).Take(etx - stx - 1).ToArray();
                        var lrc = buffer[etx + 1];
                        buffer.RemoveRange(0, etx + 2);
                        if (Lrc(data) != lrc) { Write(new[] { NAK }); continue; }
                        Write(new[] { ACK });
                        var message = Latin1.GetString(data);
                        lock (Received) Received.Add(message);
                        ThreadPool.QueueUserWorkItem(_ => Handle(message));
                    }
                }
            }
            catch (Exception) { }
        }

        static byte Lrc(byte[] data)
        {
            byte lrc = ETX;
            foreach (var b in data) lrc ^= b;
            return lrc;
        }

        void Write(byte[] bytes)
        {
            lock (sendLock)
            {
                try { stream?.Write(bytes, 0, bytes.Length); } catch (IOException) { }
            }
        }

        /// <summary>Sends a message and waits for the host's ACK, sending again after a NAK.</summary>
        void Send(string message)
        {
            var data = Latin1.GetBytes(message);
            var frame = new[] { STX }.Concat(data).Concat(new[] { ETX, Lrc(data) }).ToArray();
            lock (ackEvent)
            {
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    ackEvent.Reset();
                    if (CorruptNext > 0) { CorruptNext--; Write(frame.Take(frame.Length - 1).Concat(new[] { (byte)(frame.Last() ^ 0xFF) }).ToArray()); }
                    else Write(frame);
                    if (ackEvent.WaitOne(3000) && lastAck) return;
                }
            }
        }

        static string[] Fields(string message, int prefixLength) => message.Substring(prefixLength).Split(FS);

        void Handle(string message)
        {
            var id = message.Length >= 3 ? message.Substring(0, 3) : message;
            switch (id)
            {
                case "00.": Online = false; Screen = ""; Send("00.0000"); break;
                case "01.": Online = true; Send("01.00000000"); break;
                case "07.": Send("07." + string.Join(FS.ToString(), Manufacturer, Model, SerialNumber, OsVersion, Firmware)); break;
                case "10.": Reset(); break;
                case "11.": Send("11.00"); break;
                case "13.":
                    long cents;
                    if (long.TryParse(Fields(message, 3)[0], out cents)) AmountCents = cents;
                    break;
                case "15.": pendingRead = false; Send("15.0"); break;
                case "20.": Send("20." + (Signature != null ? "0" + FS + "1" : "1" + FS + "0")); break;
                case "21.": Send(NumericEntry != null ? "21.0" + FS + NumericEntry : "21.1" + FS); break;
                case "23.": pendingRead = true; if (!HoldCard) AnswerCardRead(); break;
                case "24.": Screen = string.Join(" ", Fields(message, 3).Skip(1).Select(f => f.Substring(f.IndexOf(',') + 1))); break;
                case "27.": Send(TextEntry != null ? "27.0" + FS + TextEntry : "27.1" + FS); break;
                case "29.": Variable(Fields(message, 3)[0]); break;
                // Every 31. request gets the same PIN block and KSN in this stub, whereas DUKPT
                // advances the KSN counter with each PIN encryption, so a real device returns a
                // new KSN each time.
                case "31.": Send("31.0" + FS + PinBlock + Ksn); break;
                case "33.": Emv(message); break;
                case "34.": Send("34.0"); break;
                case "62.": FileWrite(Fields(message, 3)); break;
                case "97.": Reset(); break;
            }
        }

        void Reset()
        {
            pendingRead = false;
            cardInserted = false;
            AmountCents = 0;
            Screen = "";
        }

        void AnswerCardRead()
        {
            pendingRead = false;
            switch (Entry)
            {
                case Entry.Swipe: Send("23.0" + FS + "M" + FS + Track1 + FS + Track2 + FS); break;
                case Entry.Keyed: Send("23.0" + FS + "H" + FS + FS + Pan + "=" + Expiry + ServiceCode + FS); break;
                case Entry.Chip: cardInserted = true; Send("23.0" + FS + "S" + FS + FS + FS); break;
            }
        }

        void Variable(string variableId)
        {
            if (variableId == "605") Send("29.2" + FS + variableId + FS + Aid);
            else if (variableId == "700" && Signature != null) Send("29.2" + FS + variableId + FS + Signature);
            else Send("29.4" + FS + variableId + FS);
        }

        void FileWrite(string[] fields)
        {
            byte[] data = HexToBytes(fields.Length > 2 ? fields[2] : "");
            if (fields.Length < 3 || data == null) { Send("62.1"); return; }
            List<byte> parts;
            if (fields[1] == "S" || fields[1] == "F" || !fileParts.TryGetValue(fields[0], out parts))
                fileParts[fields[0]] = parts = new List<byte>();
            parts.AddRange(data);
            if (fields[1] == "S" || fields[1] == "L") lock (Files) Files[fields[0]] = parts.ToArray();
            Send("62.0");
        }

        static byte[] HexToBytes(string hex)
        {
            if (hex.Length % 2 != 0) return null;
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                if (!byte.TryParse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i])) return null;
            return bytes;
        }

        static string Tag(string tag, string hex) => "T" + tag + ":" + (hex.Length / 2).ToString("X2") + ":h" + hex;

        void Emv(string message)
        {
            if (message.StartsWith("33.01.")) Send("33.01.00" + FS + "00" + FS + (cardInserted ? "I" : "-") + string.Concat(Enumerable.Repeat(FS + "-", 30)));   // F1, then F2-F28 and F31-F33 unset
            else if (message.StartsWith("33.02.")) Prepare(Fields(message, 6));
            else if (message.StartsWith("33.04.")) Confirm(Fields(message, 6));
        }

        /// <summary>The chip card's data (33.02), then its authorization request with the ARQC (33.03). In quick
        /// chip mode (33.02 mode "LRU") the card's part ends there: no 33.04 follows, the card is taken out.</summary>
        void Prepare(string[] fields)
        {
            var expiry = Expiry + "31";
            Send("33.02.0" + FS + string.Join(FS.ToString(),
                Tag("84", Aid), Tag("4F", Aid), Tag("5A", Pan), Tag("5F24", expiry), Tag("5F30", "0" + ServiceCode),
                Tag("57", Pan + "D" + Expiry + ServiceCode + "00000F"), Tag("9F34", Cvm),
                Tag("9F02", AmountCents.ToString("D12")), Tag("5F2A", "0840"), Tag("9F1A", "0840")));
            // The ARQC (9F26) and the application transaction counter (9F36) are fixed values in
            // this stub, while a real EMV chip card computes a new cryptogram from each
            // transaction's data and raises its counter with every transaction.
            Send("33.03.0" + FS + string.Join(FS.ToString(),
                Tag("9F27", "80"), Tag("9F26", "1122334455667788"), Tag("95", "0000008000"), Tag("9B", "E800"), Tag("9F36", "0001")));
            if (fields.Length > 1 && fields[1] == "LRU") RemoveCard();
        }

        /// <summary>The card's answer to the host's decision (8A "00" approves): a TC or an AAC.</summary>
        void Confirm(string[] fields)
        {
            var arc = fields.Skip(2).FirstOrDefault(f => f.StartsWith("T8A:"));
            var approved = arc != null && arc.EndsWith("h3030");
            // The TC or AAC cryptogram here is one of two fixed values, chosen only by whether the
            // host's 8A tag ends in "h3030". A real card derives its cryptogram from the
            // transaction and the host's response.
            Send("33.05.0" + FS + string.Join(FS.ToString(),
                Tag("9F27", approved ? "40" : "00"), Tag("9F26", approved ? "8877665544332211" : "0102030405060708"),
                Tag("95", "0000008000"), Tag("9B", "F800")));
            RemoveCard();
        }

        /// <summary>The card's part is over: the customer takes the chip card out (unless it is left in).</summary>
        void RemoveCard()
        {
            if (!KeepCardInserted)
                removalTimer = new Timer(_ => cardInserted = false, null, 300, Timeout.Infinite);
        }

        public void Dispose()
        {
            try { listener?.Stop(); } catch { }
            try { client?.Close(); } catch { }
        }
    }
}
