/*
 * Declares Discover, which accepts MAC address strings and an optional logger; its body uses
 * neither argument and returns null to every caller.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using NorlaZa;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;


namespace DeviceFramework.Communications
{
  public static class TcpipDiscovery
  {
    public static IReadOnlyCollection<ICommChannel> Discover(string[] macs, ILogger log = null)
    {
      return null;
    }
  }
}
