using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace NorlaZa
{
    /// <summary>
    /// Raised when the device connection state changes.
    /// </summary>
    public delegate void DeviceConnectedEventHandler(object sender, DeviceConnectedEventArgs eventArgs);

    /// <summary>
    /// Comm Capabilities flags
    /// </summary>
    [Flags]
    public enum CommCapabilities
    {
        None = 0,
        Discover = 1,
        Monitor = 2,
        Create = 4,
        ConnectionChanged = 8
    }

    /// <summary>
    /// Comm Manager manages communication to the connected device. It will be typically initialized
    /// by the application upon starting the app, and released upon app termination.
    /// </summary>
    public interface ICommManager
    {
        /// <summary>
        /// Gets the Comm Capabilities for a connection type.
        /// </summary>
        /// <param name="connectionType">Connection type to query</param>
        /// <returns>Comm Capabilities flags</returns>
        Task<CommCapabilities> GetCommCapabilities(ConnectionType connectionType);

        /// <summary>
        /// SupportedConnectionTypes
        /// </summary>
        IReadOnlyCollection<ConnectionType> SupportedConnectionTypes { get; set; }

        /// <summary>
        /// DeviceConnected property
        /// </summary>
        bool DeviceConnected { get; }

        /// <summary>
        /// Event raised when the device connection changes.
        /// </summary>
        event DeviceConnectedEventHandler DeviceConnectedChanged;

        #region Discover/Monitor/Create methods


        /// <summary>
        /// Discover communication channels, ie. Comm Ports.
        /// </summary>
        /// <param name="connectionType">ConnectionType</param>
        /// <param name="timeout">Timeout in ms</param>
        /// <param name="ctx">Async context</param>
        /// <returns>Response to result</returns>
        Task<IResponse<IReadOnlyCollection<ICommChannel>>> DiscoverComm(ConnectionType connectionType, int timeout, CancellationToken ctx);

        /// <summary>
        /// Start monitoring for Comm connections.  Caller will then handle the results based on Result.IsSuccess.
        /// The monitor will return new *list* of comm channels every time a device is connected or disconnected.
        /// </summary>
        /// <param name="connectionType">Connection type to monitor</param>
        /// <param name="channels">An observable collection of comm channels.
        /// It is up to the caller to bind this to the UI, if possible, and to ensure it is cleaned up appropriately.</param>
        /// <param name="invoker">Invokes UI calls.</param>
        /// <returns>Response to task that Completes when monitoring starts, and result is disposable.</returns>
        Task<IResponse<IDisposable>> MonitorComm(ConnectionType connectionType,
            ObservableCollection<ICommChannel> channels, Func<Action, Task> invoker);


        /// <summary>
        /// Create a Comm Channel. This will attempt to connect to the device.
        /// </summary>
        /// <param name="connectionRequest">Connection request details.</param>
        /// <param name="ini">Comm configuration.</param>
        /// <param name="logger">Logger object.</param>
        /// <returns>Response with the comm channel upon success.</returns>
        Task<IResponse<object>> CreateComm(DeviceConnectRequest connectionRequest, object ini, object logger);


        #endregion
    }
}
