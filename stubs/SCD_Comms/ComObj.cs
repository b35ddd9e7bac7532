// Stand-in for the pinpad vendor's SCD_Comms communications library (ComObj, Cfg_COM, Cfg_TCP):
// opens a real serial port or TCP connection (optionally TLS), queues the bytes received and
// hands them to the caller's DataReceivedCallback, which pulls them with BytesToGet/GetByte.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;

namespace SCD_Comms
{
    public class Cfg_COM
    {
        public int ComPort;
        public int BaudRate;
        public int DataBits;
        public StopBits StopBits;
        public Parity Parity;
        public Handshake Handshake;
        public Action DataReceivedCallback;
    }

    public class Cfg_TCP
    {
        public string RemoteIP;
        public int RemotePort;
        public bool SSL;
        public SslProtocols SSLProtocol;
        public string ServerName;
        public string CertPath;
        public string PassPhrase;
        public Action DataReceivedCallback;
    }

    public class ComObj
    {
        readonly Queue<byte> rx = new Queue<byte>();
        readonly AutoResetEvent rxSignal = new AutoResetEvent(false);
        SerialPort port;
        TcpClient tcp;
        Stream stream;
        Action callback;
        volatile bool open;

        public bool OpenComm(Cfg_COM cfg)
        {
            CloseComm();
            try
            {
                port = new SerialPort("COM" + cfg.ComPort, cfg.BaudRate, cfg.Parity, cfg.DataBits,
                    cfg.StopBits == StopBits.None ? StopBits.One : cfg.StopBits) { Handshake = cfg.Handshake };
                port.Open();
                stream = port.BaseStream;
            }
            catch { port = null; return false; }
            return Start(cfg.DataReceivedCallback);
        }

        public bool OpenComm(Cfg_TCP cfg)
        {
            CloseComm();
            try
            {
                tcp = new TcpClient();
                tcp.Connect(cfg.RemoteIP, cfg.RemotePort);
                stream = tcp.GetStream();
                if (cfg.SSL)
                {
                    var ssl = new SslStream(stream, false, (s, c, ch, e) => true);
                    ssl.AuthenticateAsClient(cfg.ServerName, null, cfg.SSLProtocol, false);
                    stream = ssl;
                }
            }
            catch { tcp?.Close(); tcp = null; return false; }
            return Start(cfg.DataReceivedCallback);
        }

        bool Start(Action cb)
        {
            callback = cb;
            open = true;
            var s = stream;
            new Thread(() => ReadLoop(s)) { IsBackground = true }.Start();
            new Thread(DispatchLoop) { IsBackground = true }.Start();
            return true;
        }

        void ReadLoop(Stream s)
        {
            var buf = new byte[1024];
            try
            {
                int n;
                while (open && (n = s.Read(buf, 0, buf.Length)) > 0)
                {
                    lock (rx) for (int i = 0; i < n; i++) rx.Enqueue(buf[i]);
                    rxSignal.Set();
                }
            }
            catch { }
        }

        // The callback reads one frame (or control byte) per call, so it is called again while bytes remain.
        void DispatchLoop()
        {
            while (open)
            {
                if (!rxSignal.WaitOne(200)) continue;
                while (open && BytesToGet() > 0)
                {
                    try { callback?.Invoke(); } catch { }
                }
            }
        }

        public void CloseComm()
        {
            open = false;
            try { stream?.Close(); } catch { }
            try { port?.Close(); } catch { }
            try { tcp?.Close(); } catch { }
            stream = null; port = null; tcp = null;
            lock (rx) rx.Clear();
            rxSignal.Set();
        }

        public void Send(byte[] data)
        {
            var s = stream;
            if (s == null) throw new IOException("port not open");
            lock (this) { s.Write(data, 0, data.Length); s.Flush(); }
        }

        public int BytesToGet()
        {
            lock (rx) return rx.Count;
        }

        public byte GetByte()
        {
            lock (rx) return rx.Count > 0 ? rx.Dequeue() : (byte)0;
        }

        /// <summary>Looks the MAC address up in the system's ARP table; "" when it is not there.</summary>
        public string GetIPFromMAC(string mac, int port)
        {
            if (string.IsNullOrEmpty(mac)) return "";
            string want = mac.Replace(":", "").Replace("-", "").ToLowerInvariant();
            string table;
            try
            {
                if (File.Exists("/proc/net/arp")) table = File.ReadAllText("/proc/net/arp");
                else
                {
                    var p = Process.Start(new ProcessStartInfo("arp", "-a") { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true });
                    table = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                }
            }
            catch { return ""; }
            foreach (var line in table.Split('\n'))
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var part in parts)
                    if (part.Replace(":", "").Replace("-", "").ToLowerInvariant() == want && parts.Length > 0)
                        return parts[0];
            }
            return "";
        }
    }
}
