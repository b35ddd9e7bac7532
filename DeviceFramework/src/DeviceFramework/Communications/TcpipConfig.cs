/*
 * Holds settable settings for a TCP/IP connection (endpoint, timeouts, SSL/TLS protocols,
 * certificate name, chain-status flags to ignore, buffer size), with no defaults or validation of
 * its own.
 */
using System;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace DeviceFramework.Communications
{
	public class TcpipConfig
	{
		public String Address { get; set; }
		/// <summary>
		/// Port is kept as text, and this class never parses or range-checks it.
		/// </summary>
		public String Port { get; set; }
		public Int32 ConnectionTimeout { get; set; }
		public Int32 DelayAfterConnect { get; set; }
		public Int32 SendTimeout { get; set; }
		public Int32 DataReadTimeout { get; set; }
		public SslProtocols Encryption { get; set; }
		public String CertificateName { get; set; }
		public X509ChainStatusFlags[] IgnoreCertErrors { get; set; }
		public Int32 ReceiveBufferSize { get; set; }
		public Int32 SilenceIntervalToFlush { get; set; } 
	}
}
