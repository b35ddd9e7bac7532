/*
 * Builds serial port settings for a connection. Each value comes from the connect request when
 * present, and otherwise from the INI "Serial" section with a built-in default. Numeric request
 * fields use -1 to mean "not given", and string fields use null or empty. Three private helpers
 * map text and numbers to System.IO.Ports enum values and throw ApplicationException on anything
 * they don't recognize, so a bad setting makes the constructor fail.
 */
using System;
using System.IO.Ports;
using NorlaZa;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace DeviceFramework.Communications
{
  public class SerialCommConfig
  {
    public ICommChannel Channel { get; set; }
    public int BaudRate { get; set; }
    public int DataBits { get; set; }
    public StopBits StopBits { get; set; }
    public Parity Parity { get; set; }
    public Handshake Handshake { get; set; }
    public int DataWriteTimeout
    {
      get { return _dataWriteTimeout; }
      set { _dataWriteTimeout = value; }
    }

    /// <summary>
    /// Starts at 500 for the parameterless constructor; the request-based constructor overwrites it
    /// with -1.
    /// </summary>
    private int _dataWriteTimeout = 500;

    public SerialCommConfig() { }

    public SerialCommConfig(DeviceConnectRequest req, IniConfig ini)
    {
      // Only the INI value is trimmed; a port name from the request is used as given.
      var portName = !string.IsNullOrEmpty(req.commport) ? req.commport : ini.GetString("Serial", "Port", "COM9").Trim();
      Channel = new CommChannel { Id = portName, Name = portName };
      BaudRate = req.baudrate  != -1 ? req.baudrate  : ini.GetInt   ("Serial", "Baudrate",  115200);
      DataBits = req.databits  != -1 ? req.databits  : ini.GetInt   ("Serial", "DataBits",  8);
      // Only 1 or 2 stop bits are accepted: a request value of -1 with INI StopBits=2 gives
      // StopBits.Two, while 0 throws.
      StopBits = GetStopBitsFromInt(req.stopbits != -1 ? req.stopbits : ini.GetInt   ("Serial", "StopBits",  1));
      Parity   = GetParityFromStr    (!string.IsNullOrEmpty(req.parity)      ? req.parity    : ini.GetString("Serial", "Parity",    "none"));
      Handshake= GetHandshakeFromStr (!string.IsNullOrEmpty(req.flowcontrol) ? req.flowcontrol: ini.GetString("Serial", "Handshake", "none"));
      DataWriteTimeout = -1;
    }

    private static StopBits GetStopBitsFromInt(int stopBits)
    {
      switch (stopBits)
      {
        case 1: return StopBits.One;
        case 2: return StopBits.Two;
        default: throw new ApplicationException("The specified Stopbits '" + stopBits + "' parameter, for the serial is not supported.");
      }
    }

    /// <summary>
    /// Matching ignores case and surrounding spaces, so " Even " gives Parity.Even. Null, empty or
    /// any "none" spelling gives Parity.None.
    /// </summary>
    private static Parity GetParityFromStr(string parity)
    {
      if (parity == null) return Parity.None;
      switch (parity.Trim().ToLower())
      {
        case "":
        case "0":
        case "n":
        case "no":
        case "none": return Parity.None;
        case "odd": return Parity.Odd;
        case "even": return Parity.Even;
        case "mark": return Parity.Mark;
        case "space": return Parity.Space;
        default: throw new ApplicationException("The specified Parity " + parity.ToQuoted() + " parameter, for the serial is not supported.");
      }
    }

    private static Handshake GetHandshakeFromStr(string handshake)
    {
      if (handshake == null) return Handshake.None;
      switch (handshake.Trim().ToLower())
      {
        case "":
        case "0":
        case "n":
        case "no":
        case "none": return Handshake.None;
        // Both spellings select RTS/CTS hardware handshaking; no other flow-control name is
        // accepted.
        case "requesttosend":
        case "hardware": return Handshake.RequestToSend;
        default: throw new ApplicationException("The specified Handshake (Flowcontrol) " + handshake.ToQuoted() + " parameter, for the serial is not supported.");
      }
    }
  }
}
