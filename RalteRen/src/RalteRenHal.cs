/*
 * Connects the RalteRen device API to the HAL framework. CreateDeviceApi builds the stack: a
 * binary parser from the protocol templates, a bisync protocol over a buffered comm, a command
 * queue on top, and finally RalteRenApi. The comm overrides ask the optional CommManager first and
 * fall back to the base implementation. Capabilities from both sources are OR-combined, and
 * discovery, monitoring and creation are each refused unless the matching capability flag is
 * present.
 */
using DeviceFramework;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommandProcessing;
using DeviceFramework.CommonTypes;
using DeviceFramework.Communications;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using HalInterface;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RalteRen
{
    /// <summary>
    /// Preserve keeps the Android linker from stripping this type, since it may be reached only
    /// through reflection.
    /// </summary>
    [Android.Runtime.Preserve]
    public class RalteRenHal : HalBase, IPlatformSpecific
    {
        public Func<Task> DoEvents { get; set; }
        public Func<Action, Task> Invoker { get; set; }
        public Func<Func<Task>, Task> InvokerAsync { get; set; }
        public Func<string, ITaldeToDeviceAsync, Task> Initializer { get; set; }
        /// <summary>
        /// Optional; when null, every comm operation below uses the base behaviour only.
        /// </summary>
        public ICommManager CommManager { get; set; }

        /// <summary>
        /// Never throws: a wrong comm type or any exception during construction is returned as a
        /// failed response carrying the message.
        /// </summary>
        public override IResponse<IDeviceApi> CreateDeviceApi(IDeviceComm comm, IniConfig ini, ILogger log)
        {
            try
            {
                if (log == null)
                    log = Loggers.Void;

                var parser = new BinaryProtocolParser(new ParserTemplateBuilder(ProtocolMessages.Templates), log);
                var bscConfig = new BisyncConfig(comm.ConnectionType, Config.Ini);
                // Forces no delay between commands, whatever value the bisync config read from the
                // ini settings.
                bscConfig.CommandDelay = 0;

                var bufferedComm = comm as IBufferedComm;
                // The bisync protocol needs a buffered comm, so the check runs before any protocol
                // or queue object is created.
                if (bufferedComm == null)
                    return Response<IDeviceApi>.Failure("Invalid comm object, it doesn't implement IBufferedComm");

                var protocol = new BisyncProtocol(bufferedComm, bscConfig, log);
                var commandQueue = new CommandQueue(protocol, parser, log);
                return Response<IDeviceApi>.Success(new RalteRenApi(comm, Config, ProtocolMessages.Templates, parser, protocol, commandQueue, log));
            }
            catch (Exception ex)
            {
                return Response<IDeviceApi>.Failure(ex.Message);
            }
        }

        public override System.Reflection.Assembly GetAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Supported connection types, taken from the comm manager when one is set
        /// </summary>
        public override IReadOnlyCollection<ConnectionType> SupportedConnectionTypes
        {
            // Reports the comm manager's connection types when it is present and returns a
            // non-null set, otherwise the base set; the setter always throws.
            get => CommManager?.SupportedConnectionTypes ?? base.SupportedConnectionTypes;
            set => throw new NotSupportedException("Setting of the SupportedConnectionTypes is not supported in RalteRenHal");
        }

        public override async Task<CommCapabilities> GetCommCapabilities(ConnectionType connectionType)
        {
            var capabilities = await base.GetCommCapabilities(connectionType).ConfigureAwait(false);
            // The capability flags are the union of base and comm manager capabilities, so either
            // source can enable an operation.
            capabilities = CommManager != null ? (await CommManager.GetCommCapabilities(connectionType).ConfigureAwait(false) | capabilities) : capabilities;
            return capabilities;
        }

        public override async Task<IResponse<IReadOnlyCollection<ICommChannel>>> DiscoverComm(ConnectionType connectionType, int timeout, CancellationToken ctx)
        {
            // Discovery is refused unless the combined capabilities contain Discover.
            if ((await GetCommCapabilities(connectionType).ConfigureAwait(false) & CommCapabilities.Discover) != CommCapabilities.Discover)
                return Response<IReadOnlyCollection<ICommChannel>>.Failure("Discovery for " + connectionType + " connection type is not supported");

            // A null result, or no comm manager at all, falls back to base discovery.
            var result = CommManager != null ? await CommManager.DiscoverComm(connectionType, timeout, ctx).ConfigureAwait(false) : null;
            if (result == null)
                result = await base.DiscoverComm(connectionType, timeout, ctx).ConfigureAwait(false);
            return result;
        }

        public override async Task<IResponse<IDisposable>> MonitorComm(ConnectionType connectionType, ObservableCollection<ICommChannel> channels, Func<Action, Task> invoker)
        {
            if ((await GetCommCapabilities(connectionType).ConfigureAwait(false) & CommCapabilities.Monitor) != CommCapabilities.Monitor)
                return Response<IDisposable>.Failure("Monitoring for " + connectionType + " connection type is not supported");

            // Same fallback: a null result from the comm manager defers to base monitoring.
            var result = CommManager != null ? await CommManager.MonitorComm(connectionType, channels, invoker).ConfigureAwait(false) : null;
            if (result == null)
                result = await base.MonitorComm(connectionType, channels, invoker).ConfigureAwait(false);
            return result;
        }

        public override async Task<IResponse<object>> CreateComm(DeviceConnectRequest connectionRequest, object ini, object logger)
        {
            // The connection type string is converted using the ini settings; a conversion failure
            // returns its message before any capability check.
            var connResp = DataConverters.ToConnectionType(connectionRequest.connectiontype, Config.Ini);
            if (connResp.IsFailure)
                return Response<object>.Failure(connResp.Message);
            var connectionType = connResp.Data;

            if ((await GetCommCapabilities(connectionType).ConfigureAwait(false) & CommCapabilities.Create) != CommCapabilities.Create)
                return Response<object>.Failure("Creating comm objects of " + connectionType + " connection type is not supported");

            // A null result from the comm manager, or having none, defers to base creation.
            var res = CommManager != null ? await CommManager.CreateComm(connectionRequest, ini, logger).ConfigureAwait(false) : null;
            if (res == null)
                res = await base.CreateComm(connectionRequest, ini, logger).ConfigureAwait(false);
            return res;
        }
    }
}
