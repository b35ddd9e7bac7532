/*
 * Builds a device API from a connection, an IniConfig and a logger, wrapped in IResponse, and
 * returns an Assembly through GetAssembly.
 */
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;
using NorlaZa;
using Reflection = System.Reflection;

namespace DeviceFramework
{
    public interface IDeviceFactory
    {
        IResponse<IDeviceApi> CreateDeviceApi(IDeviceComm comm, IniConfig ini, ILogger log);
        Reflection::Assembly GetAssembly();
    }
}
