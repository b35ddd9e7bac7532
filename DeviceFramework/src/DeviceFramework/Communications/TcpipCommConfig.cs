/*
 * Builds TCP/IP connection settings from a connect request and the INI "TCPIP" section. The
 * address and port come from the request when given and otherwise from the INI; a missing address
 * aborts construction with an ErrorException. Timeouts, buffer size, certificate name and the
 * certificate-chain errors to ignore come only from the INI, and the request can only switch
 * encryption off. Private helpers turn the encryption and certificate-error strings into framework
 * enums and throw ApplicationException for unknown text.
 */
using System;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using NorlaZa;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace DeviceFramework.Communications
{
  public class TcpipCommConfig
  {
    public ICommChannel Channel { get; set; }
    public int ConnectionTimeout { get; set; }
    public int DelayAfterConnect { get; set; }
    public int SendTimeout { get; set; }
    public SslProtocols Encryption { get; set; }
    public string CertificateName { get; set; }
    /// <summary>
    /// Chain statuses listed in the INI; an empty setting gives an empty array rather than null.
    /// </summary>
    public X509ChainStatusFlags[] IgnoreCertErrors { get; set; }
    public int ReceiveBufferSize { get; set; }

    public TcpipCommConfig() { }

    public TcpipCommConfig(DeviceConnectRequest req, IniConfig ini)
    {
      // A request address takes priority over the INI one; a blank address from either source is
      // rejected on the next line.
      var address = !string.IsNullOrEmpty(req.ip) ? req.ip : ini.GetString("TCPIP", "Address", "");
      if (string.IsNullOrWhiteSpace(address)) throw new ErrorException("2", "Error", "TCP/IP initialization failed. The connection " +
                                                      "address has not been provided in the request or INI.", CommandStatusType.InternalFailure, "", "E");
      address = address.Trim();
      // A request port of 0 means "not given": with no request port and no INI entry, the port
      // text is "12000".
      var port = req.port != 0 ? req.port.ToString() : ini.GetInt("TCPIP", "Port", 12000).ToString(System.Globalization.CultureInfo.InvariantCulture);

      // Id joins address and port, so address "host1" with port 12000 gives Id "host1:12000",
      // while Name keeps the address alone.
      Channel = new CommChannel { Id = address + ":" + port, Name = address };
      ConnectionTimeout = ini.GetInt("TCPIP", "ConnectionTimeout", 30 * 1000);
      DelayAfterConnect = ini.GetInt("TCPIP", "DelayAfterConnect", 0);
      SendTimeout       = ini.GetInt("TCPIP", "SendTimeout", 3 * 1000);
      // Only an explicit ssl=false in the request forces no encryption; null or true leaves the
      // INI Encryption setting in charge.
      Encryption        = (req.ssl.HasValue && !req.ssl.Value) ? SslProtocols.None : GetSslProtocolFromStr(ini.GetString("TCPIP", "Encryption", "None"));
      CertificateName   = ini.GetString("TCPIP", "CertificateName", "").Trim();
      // A list such as "UntrustedRoot, Revoked" is split on commas and empty items are dropped.
      // Each name is then trimmed and mapped, and a single unknown name throws.
      IgnoreCertErrors  = ini.GetString("TCPIP", "IgnoreCertErrors", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(GetSslErrorFromStr).ToArray();
      ReceiveBufferSize = ini.GetInt("TCPIP", "ReceiveBufferSize", 8 * 1024);
    }

    private static SslProtocols GetSslProtocolFromStr(string sslProtocol)
    {
      if (sslProtocol == null) return SslProtocols.None;
      // Accepts only none-like values, ssl3 and tls12, ignoring case and surrounding spaces.
      switch (sslProtocol.Trim().ToLower())
      {
        case "":
        case "0":
        case "n":
        case "no":
        case "none": return SslProtocols.None;
        case "ssl3": return SslProtocols.Ssl3;
        case "tls12": return SslProtocols.Tls12;
        default: throw new ApplicationException("The specified SSL protocol " + sslProtocol.ToQuoted() + " parameter, for TCP/IP is not supported.");
      }
    }

    /// <summary>
    /// Maps a chain status name, ignoring case and surrounding spaces, to the X509ChainStatusFlags
    /// member of the same name.
    /// </summary>
    private static X509ChainStatusFlags GetSslErrorFromStr(string sslError)
    {
      switch (sslError.Trim().ToLower())
      {
        case "noerror": return X509ChainStatusFlags.NoError;
        case "nottimevalid": return X509ChainStatusFlags.NotTimeValid;
        case "nottimenested": return X509ChainStatusFlags.NotTimeNested;
        case "revoked": return X509ChainStatusFlags.Revoked;
        case "notsignaturevalid": return X509ChainStatusFlags.NotSignatureValid;
        case "notvalidforusage": return X509ChainStatusFlags.NotValidForUsage;
        case "untrustedroot": return X509ChainStatusFlags.UntrustedRoot;
        case "revocationstatusunknown": return X509ChainStatusFlags.RevocationStatusUnknown;
        case "cyclic": return X509ChainStatusFlags.Cyclic;
        case "invalidextension": return X509ChainStatusFlags.InvalidExtension;
        case "invalidpolicyconstraints": return X509ChainStatusFlags.InvalidPolicyConstraints;
        case "invalidbasicconstraints": return X509ChainStatusFlags.InvalidBasicConstraints;
        case "invalidnameconstraints": return X509ChainStatusFlags.InvalidNameConstraints;
        case "hasnotsupportednameconstraint": return X509ChainStatusFlags.HasNotSupportedNameConstraint;
        case "hasnotdefinednameconstraint": return X509ChainStatusFlags.HasNotDefinedNameConstraint;
        case "hasnotpermittednameconstraint": return X509ChainStatusFlags.HasNotPermittedNameConstraint;
        case "hasexcludednameconstraint": return X509ChainStatusFlags.HasExcludedNameConstraint;
        case "partialchain": return X509ChainStatusFlags.PartialChain;
        case "ctlnottimevalid": return X509ChainStatusFlags.CtlNotTimeValid;
        case "ctlnotsignaturevalid": return X509ChainStatusFlags.CtlNotSignatureValid;
        case "ctlnotvalidforusage": return X509ChainStatusFlags.CtlNotValidForUsage;
        case "offlinerevocation": return X509ChainStatusFlags.OfflineRevocation;
        case "noissuancechainpolicy": return X509ChainStatusFlags.NoIssuanceChainPolicy;
        default: throw new ApplicationException("The specified SSL protocol error " + sslError.ToQuoted() + ", for TCP/IP is not supported.");
      }
    }
  }
}
