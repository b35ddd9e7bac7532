using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DeviceFramework.Logging
{
    /// <summary>Provides the methods for connecting to and sending log messages to a remote TCP/IP endpoint.</summary>
    internal class LoggerTcpIp : IDisposable
    {
        /// <summary>Gets the remote endpoint address.</summary>
        private IPEndPoint Address { get; set; }

        /// <summary>Gets or sets the TCP client.</summary>
        private TcpClient Client { get; set; }

        /// <summary>Gets or sets the TCP client network stream.</summary>
        private NetworkStream ClientStream { get; set; }

        /// <summary>Initializes a new instance of the LoggerTcpIp class.</summary>
        public LoggerTcpIp(IPEndPoint address)
        {
            Address = address;
        }

        /// <summary>Sends a message to the remote TCP/IP address.</summary>
        /// <param name="message">Message to be sent.</param>
        public void Send(string message)
        {
            if (String.IsNullOrEmpty(message)) return;
            // When no connection is available, the message is dropped, not buffered.
            if (!EnsureConnection()) return;
            byte[] messageBytes = Encoding.UTF8.GetBytes(message);
            try { ClientStream.Write(messageBytes, 0, messageBytes.Length); }
            catch { Dispose(); }
        }

        /// <summary>Ensures a connection is available and returns true if the state is reliable.</summary>
        private bool EnsureConnection()
        {
            try
            {
                // TCP Client is null or disposed
                if (Client == null) Client = new TcpClient();

                // TCP Client is okay
                if (Client.Connected) return true;

                // Try to connect
                try { Client.Connect(Address); }
                catch { Dispose(); return false; }

                // Wait for the connection to succeed, but not forever
                for (int iters = 0; !Client.Connected && iters < 100; iters++)
                {
                    // Polls up to 100 times, 10 ms apart, so it waits about one second at most for
                    // Connected to become true.
                    using (var task = Task.Delay(10)) task.Wait();
                }

                // Set the client stream
                ClientStream = Client.GetStream();

                // The stream is set even if the wait ran out. A false result here leaves Client in
                // place, so the next call tries to connect again with the same client.
                return Client.Connected;
            }
            catch
            {
                // Something went horribly wrong - get rid of the instances and return false
                Dispose();
                return false;
            }
        }

        /// <summary>Dispose</summary>
        public void Dispose()
        {
            // Both fields are cleared so that EnsureConnection builds a new client, and calling
            // Dispose again does nothing.
            if (ClientStream != null) { try { ClientStream.Dispose(); } catch { } ClientStream = null; }
            IDisposable client = Client;
            if (client != null) { try { client.Dispose(); } catch { } Client = null; }
        }
    }
}
