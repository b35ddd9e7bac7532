// Stand-in for a VeriFone MX/VX pinpad on TCP (127.0.0.1): STX data ETX LRC frames behind a two-byte
// length, ACK/NAK per frame, answering the commands the GalreRo driver sends with the card, PIN,
// menu key and signature it is given. C3x chip replies carry BER-TLV tags built from the card.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VeriFonePinpad
{
    public enum Entry { Swipe, Keyed, Chip, Tap, TapMsd, ChipError }

    public class Pinpad : IDisposable
    {
        const char FS = '\x1c', RS = '\x1e';
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        // what the customer does
        public string TerminalName = "MX915";
        public Entry Entry = Entry.Swipe;
        public string Pan = "4761739001010010", Expiry = "2512", Cvv = "123", Name = "CARDHOLDER/TEST", ServiceCode = "101";
        public string Aid = "A0000000031010";
        public string Cvm = "1E0300";          // 9F34: signature; "420300" is online PIN
        public string PinBlock = "1A2B3C4D5E6F7081", Ksn = "FFFF9876543210E00001";
        public string MenuKey = "11";          // S13 reply: F2
        public string Cashback = "0";          // S21 cash back amount, whole units
        public string Signature = "10,10;20,20;30,15;40,25";   // null: customer cancels the signature
        public string EncryptionType = "0";
        public bool HoldCard;                  // no card is presented until the host cancels (S00)
        public bool CardDeclinesAfterHost;
        public int NakNext;                    // the next frames from the host are refused with NAK
        public readonly Dictionary<string, string> FormPress = new Dictionary<string, string>();

        public readonly List<string> Received = new List<string>();
        public int Port { get; private set; }

        TcpListener listener;
        TcpClient client;
        NetworkStream stream;
        bool signatureArmed;
        string pending, currentForm;
        long amountCents;
        readonly Dictionary<string, byte[]> tags = new Dictionary<string, byte[]>();
        readonly Random rnd = new Random();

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

        public void Dispose()
        {
            try { listener?.Stop(); } catch { }
            try { client?.Close(); } catch { }
        }

        public bool WasSent(string prefix) { return Count(prefix) > 0; }
        public int Count(string prefix) { lock (Received) return Received.Count(r => r.StartsWith(prefix)); }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var c = listener.AcceptTcpClient();
                    try { client?.Close(); } catch { }
                    client = c;
                    stream = c.GetStream();
                    new Thread(() => ReadLoop(c.GetStream())) { IsBackground = true }.Start();
                }
            }
            catch { }
        }

        static void ReadFull(Stream s, byte[] b)
        {
            int got = 0;
            while (got < b.Length)
            {
                int n = s.Read(b, got, b.Length - got);
                if (n <= 0) throw new IOException("closed");
                got += n;
            }
        }

        void ReadLoop(Stream s)
        {
            try
            {
                var lenb = new byte[2];
                while (true)
                {
                    ReadFull(s, lenb);
                    var msg = new byte[(lenb[0] << 8) | lenb[1]];
                    ReadFull(s, msg);
                    if (msg.Length < 3 || msg[0] != 0x02) continue;      // ACK / NAK / EOT from the host
                    byte lrc = 0;
                    for (int i = 1; i < msg.Length; i++) lrc ^= msg[i];
                    var data = new byte[msg.Length - 3];
                    Array.Copy(msg, 1, data, 0, data.Length);
                    string cmd = Latin1.GetString(data);
                    lock (Received) Received.Add(cmd);
                    if (lrc != 0 || msg[msg.Length - 2] != 0x03 || NakNext > 0 && NakNext-- > 0) { Write(new byte[] { 0x15 }); continue; }
                    Write(new byte[] { 0x06 });
                    Handle(cmd, data);
                }
            }
            catch { }
        }

        void Write(byte[] payload)
        {
            var b = new byte[payload.Length + 2];
            b[0] = (byte)(payload.Length >> 8); b[1] = (byte)payload.Length;
            payload.CopyTo(b, 2);
            lock (this) { stream.Write(b, 0, b.Length); stream.Flush(); }
        }

        void Reply(string data) { Reply(Latin1.GetBytes(data)); }

        void Reply(byte[] data)
        {
            var f = new byte[data.Length + 3];
            f[0] = 0x02; data.CopyTo(f, 1); f[f.Length - 2] = 0x03;
            byte lrc = 0;
            for (int i = 1; i < f.Length - 1; i++) lrc ^= f[i];
            f[f.Length - 1] = lrc;
            Write(f);
        }

        void Handle(string cmd, byte[] data)
        {
            string op3 = cmd.Length >= 3 ? cmd.Substring(0, 3) : cmd;
            // The model name comes from TerminalName, but the version strings and serial number
            // here are fixed text, whereas a real pad reports its own software versions and serial
            // number.
            if (cmd.StartsWith("S95")) { Reply("00" + TerminalName.PadRight(12) + FS + "APP 1.0.0" + FS + "CORE 2.1 " + "EMVK 7.0 " + "SN12345678".PadRight(16) + FS + "QT000500 " + "CTLS 3.0".PadRight(20)); return; }
            if (cmd.StartsWith("XVER")) { Reply("XVER" + FS + "MODEL=" + TerminalName + FS + "OS=QT/RFS30001/X"); return; }
            if (cmd.StartsWith("XBATCH"))
            {
                var parts = cmd.Substring(7).Split(RS).Select(p => Name4(p) + FS + "1");
                foreach (var p in cmd.Substring(7).Split(RS)) Form(p);
                Reply("XBATCH" + FS + string.Join(RS.ToString(), parts));
                AfterShow();
                return;
            }
            switch (op3)
            {
                case "S00":
                    if (signatureArmed) { signatureArmed = false; SendSignature(); }
                    else pending = null;     // cancel whatever the pad was waiting on
                    return;
                case "S03": signatureArmed = true; return;
                case "S13": Reply(MenuKey); return;
                case "S16": if (HoldCard) pending = cmd; else CardForS16(); return;
                case "S20": if (HoldCard) pending = cmd; else CardForS20(); return;
                case "S21":
                    Reply(cmd.Contains(FS + "010" + FS) ? "00" + FS + (int.Parse(Cashback) * 100) + FS : "00");
                    return;
                case "Z60":
                // The PIN block and KSN come straight from the PinBlock and Ksn fields, and the
                // KSN never advances. A real DUKPT pad encrypts the PIN that was keyed and moves
                // to a new key serial number for each PIN.
                case "Z62": Reply("73.00000" + Ksn + PinBlock); return;
                case "Q11": case "Q12": case "Q13": case "Q14": case "Q15": case "Q16":
                    Reply("81." + Track1 + FS + Track2 + FS + FS); return;
                case "D50": Reply("D50" + FS + EncryptionType); return;
                case "C30": amountCents = C30Amount(data); if (HoldCard) pending = cmd; else CardForC30(); return;
                case "C32": ChipVerify(); return;
                case "C34": TagsByList(data); return;
                case "C35": Complete(data); return;
            }
            if (cmd.Length >= 3 && cmd[0] == 'D' && char.IsDigit(cmd[1]) && char.IsDigit(cmd[2]))
            {
                int n = int.Parse(cmd.Substring(1, 2));
                Reply(op3 + (n >= 1 && n <= 32 ? "00" : "01"));
                return;
            }
            if (cmd.StartsWith("X") && !cmd.StartsWith("XRST") && !cmd.StartsWith("XLED") && !cmd.StartsWith("XDLD"))
            {
                Form(cmd);
                Reply(Name4(cmd) + FS + "1");
                AfterShow();
            }
            // 72, S09, S0000/S0020, S04, S14, I02, XRST, XRSTAPP, XLED, XDLD: the ACK is the answer
        }

        static string Name4(string c) { int i = c.IndexOf(FS); return i < 0 ? c : c.Substring(0, i); }

        void Form(string c)
        {
            if (c.StartsWith("XIFM")) currentForm = c.Split(FS).ElementAtOrDefault(1);
        }

        void AfterShow()
        {
            string id;
            if (currentForm != null && FormPress.TryGetValue(currentForm, out id) && Received.Last().Contains("XSFM"))
            {
                string ev = "XEVT" + FS + "2" + FS + id + FS + "1" + FS + currentForm + FS;
                new Thread(() => { Thread.Sleep(500); Reply(ev); }) { IsBackground = true }.Start();   // the customer presses later
            }
        }

        void SendSignature()
        {
            Thread.Sleep(200);
            if (Signature == null) { Reply("S010000000003010"); return; }
            Reply("S01" + Signature.Length.ToString("D5") + "0200" + "3" + "0" + "100");
            for (int i = 0; i < Signature.Length; i += 200)
            {
                string chunk = Signature.Substring(i, Math.Min(200, Signature.Length - i));
                Reply("S02" + (i + 200 >= Signature.Length ? "N" : "Y") + chunk.Length.ToString("D4") + chunk);
            }
        }

        void CardForS16()
        {
            if (Entry == Entry.Keyed) Reply("00" + Pan + FS + Expiry + FS + Cvv);
            else if (Entry == Entry.Swipe) Reply("00" + FS + FS + Track1 + FS + Track2);
            else Reply("01");
        }

        void CardForS20()
        {
            if (Entry == Entry.Tap) { BuildCardTags(true); ChipFrame("C31", "00", "57", "5A", "5F24", "4F", "50", "82", "95", "9F02", "9F26", "9F27", "9F36", "9F37", "9F39", "9F10", "9F34"); }
            if (Entry == Entry.Swipe || Entry == Entry.Tap || Entry == Entry.TapMsd)
                Reply("00" + Track2 + FS + Track1 + FS + FS + (Entry == Entry.Swipe ? "0" : "1"));
            else Reply("01");
        }

        /// <summary>Release a held card (HoldCard) as if the customer presented it now.</summary>
        public void PresentCard()
        {
            HoldCard = false;
            string p = pending; pending = null;
            if (p == null) return;
            if (p.StartsWith("S16")) CardForS16();
            else if (p.StartsWith("S20")) CardForS20();
            else if (p.StartsWith("C30")) CardForC30();
        }

        #region chip
        static List<byte[]> Fields(byte[] data)
        {
            // "C3x" 00 LEN then C1 n bytes per field
            var list = new List<byte[]>();
            int i = 5;
            while (i + 1 < data.Length && data[i] == 0xC1)
            {
                int n = data[i + 1];
                list.Add(data.Skip(i + 2).Take(n).ToArray());
                i += 2 + n;
            }
            return list;
        }

        static long C30Amount(byte[] data)
        {
            var f = Fields(data);
            return f.Count > 7 ? f[7].Aggregate(0L, (a, b) => a * 256 + b) : 0;
        }

        static byte[] Hex(string h) { return Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(i * 2, 2), 16)).ToArray(); }

        byte[] RandomBytes(int n) { var b = new byte[n]; rnd.NextBytes(b); for (int i = 0; i < n; i++) if (b[i] == 0x3C) b[i] = 0x3D; return b; }

        void BuildCardTags(bool contactless)
        {
            tags.Clear();
            string pan = Pan.Length % 2 == 1 ? Pan + "F" : Pan;
            string t2 = Pan + "D" + Expiry + ServiceCode + "0000000000";
            if (t2.Length % 2 == 1) t2 += "F";
            tags["4F"] = Hex(Aid); tags["84"] = Hex(Aid);
            tags["50"] = Encoding.ASCII.GetBytes("TEST CARD");
            tags["57"] = Hex(t2); tags["5A"] = Hex(pan);
            tags["5F24"] = Hex(Expiry + "31"); tags["5F20"] = Encoding.ASCII.GetBytes(Name);
            tags["5F2A"] = Hex("0840"); tags["9F1A"] = Hex("0840"); tags["5F34"] = Hex("01"); tags["5F2D"] = Encoding.ASCII.GetBytes("en");
            tags["82"] = Hex("1800"); tags["9C"] = Hex("00"); tags["9A"] = Hex(DateTime.Now.ToString("yyMMdd"));
            tags["9F02"] = Hex(amountCents.ToString("D12")); tags["9F03"] = Hex("000000000000");
            // The transaction counter 9F36 is fixed at 0011 here, while a real EMV card raises it
            // with each transaction.
            tags["9F36"] = Hex("0011"); tags["9F37"] = RandomBytes(4); tags["9F10"] = Hex("06010A03A00000");
            tags["9F39"] = Hex(contactless ? "07" : "05");
            tags["95"] = Hex("0000008000"); tags["9B"] = Hex("E800"); tags["9F34"] = Hex(Cvm);
            if (contactless) { tags["9F26"] = RandomBytes(8); tags["9F27"] = Hex("80"); }
        }

        void ChipFrame(string name, string status, params string[] tagIds)
        {
            var body = new List<byte>();
            foreach (var t in tagIds)
            {
                byte[] v;
                if (!tags.TryGetValue(t, out v)) continue;
                body.AddRange(Hex(t));
                if (v.Length > 127) body.Add(0x81);
                body.Add((byte)v.Length);
                body.AddRange(v);
            }
            if ((body.Count & 0xFF) == 3 || (body.Count >> 8) == 3) body.AddRange(Hex("DF7F0100"));
            var f = new List<byte>(Latin1.GetBytes(name + status)) { (byte)(body.Count >> 8), (byte)body.Count };
            f.AddRange(body);
            Reply(f.ToArray());
        }

        void CardForC30()
        {
            if (Entry == Entry.ChipError) { ChipFrame("C31", "FB"); return; }
            if (Entry == Entry.Swipe)
            {
                // a card swiped while the pad waits for a chip: its tracks as tags, 9F39 02 (magnetic stripe)
                BuildCardTags(false);
                tags["9F39"] = Hex("02");
                ChipFrame("C31", "00", "57", "5A", "5F24", "5F20", "9F39");
                return;
            }
            if (Entry != Entry.Chip && Entry != Entry.Tap) { ChipFrame("C31", "02"); return; }
            BuildCardTags(Entry == Entry.Tap);
            ChipFrame("C31", "00", tags.Keys.ToArray());
        }

        void ChipVerify()
        {
            // The cryptogram is random bytes, whereas a real EMV card computes 9F26 with its own
            // keys over the transaction data.
            tags["9F26"] = RandomBytes(8);
            tags["9F27"] = Hex("80");
            if (Cvm.StartsWith("42") || Cvm.StartsWith("02")) { tags["99"] = Hex(PinBlock); tags["DFEE12"] = Hex(Ksn); }
            ChipFrame("C33", "00", "9F26", "9F27", "95", "9B", "9F34", "99", "DFEE12");
        }

        void TagsByList(byte[] data)
        {
            var f = Fields(data);
            var list = new List<string>();
            byte[] l = f.Count > 0 ? f[0] : new byte[0];
            for (int i = 0; i < l.Length; i++)
            {
                string t = l[i].ToString("X2");
                if ((l[i] & 0x1F) == 0x1F) { while (++i < l.Length) { t += l[i].ToString("X2"); if ((l[i] & 0x80) == 0) break; } }
                list.Add(t);
            }
            ChipFrame("C34", "00", list.ToArray());
        }

        void Complete(byte[] data)
        {
            var f = Fields(data);
            byte[] host = f.Count > 0 ? f[0] : new byte[0];
            bool approved = false;
            for (int i = 0; i + 3 < host.Length; i++)
                if (host[i] == 0x8A && host[i + 1] == 2) { approved = host[i + 2] == 0x30 && host[i + 3] == 0x30; break; }
            tags["9F26"] = RandomBytes(8);
            tags["9F27"] = Hex(approved && !CardDeclinesAfterHost ? "40" : "00");
            ChipFrame("C36", "00", "9F26", "9F27", "95", "9B");
        }
        #endregion
    }
}
