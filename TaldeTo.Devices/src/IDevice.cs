/*
 * Contract for a payment device. It connects with CommSettings, disconnects or reconnects, writes
 * or reads a DeviceConfiguration, and lists configuration values for a dfs and index. Execute
 * takes a list of commands with parameters and tags in dictionaries keyed by int, and returns
 * void, so its results go through the outParameters dictionary the caller passes in.
 */
using System.Collections.Generic;

namespace TaldeTo.Devices
{
    public interface IDevice
    {
        Dictionary<string, EnvironmentVersion> Environment { get; }

        Dictionary<string, string> Caracteristics { get; }

        Dictionary<string, string> Capabilities { get; }

        void Configure(DeviceConfiguration configuration);

        void GetConfiguration(DeviceConfiguration configuration);

        List<ValueParameter> GetConfiguration(string dfs, string index);

        void Connect(CommSettings commSettings);

        void Disconnect();

        void Reconnect();

        void Execute(List<CommandId> commands,
                     Dictionary<int, List<ValueParameter>> inParameters,
                     Dictionary<int, List<Tag>> tags,
                     Dictionary<int, List<ValueParameter>> outParameters);
    }
}
