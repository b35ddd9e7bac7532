/*
 * Defines the contract for a device connection: its connected state, channel and connection type;
 * four events for received data, status changes, errors and receive progress; and async connect,
 * disconnect and send. A buffered variant adds a settable response predicate and an async call
 * that clears received data and returns an int.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using NorlaZa;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// None is the first member, so default(ConnectionErrorType) is None.
    /// </summary>
    public enum ConnectionErrorType
    {
        None,
        AccessDenied,
        InvalidConfiguration,
        InvalidState,
        NotSupported,
        Unexpected,
        ConnectionTimeout,
        ConnectionFailure,
    }

    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
    public delegate void ConnectionStatusEventHandler(object sender, ConnectionStatusEventArgs e);
    public delegate void ConnectionErrorEventHandler(object sender, ConnectionErrorEventArgs e);
    public delegate void DataReceivedProgressEventHandler(object sender, DataReceivedProgressEventArgs e);

    public interface IDeviceComm
    {
        bool IsConnected { get; }
        ICommChannel Channel { get; }
        ConnectionType ConnectionType { get; }

        event DataReceivedEventHandler DataReceived;
        event ConnectionStatusEventHandler ConnectionStatusChanged;
        event ConnectionErrorEventHandler ConnectionError;
        event DataReceivedProgressEventHandler DataReceivedProgress;

        Task<IResult> ConnectAsync(CancellationToken ctx);
        Task<IResult> DisconnectAsync(CancellationToken ctx);
        /// <summary>
        /// Unlike connect and disconnect, sending takes no CancellationToken.
        /// </summary>
        Task<IResult> SendAsync(object data);
    }

    public interface IBufferedComm : IDeviceComm
    {
        Func<object, bool> IsImmediateResponse { get; set; }
        Task<int> ClearReceivedDataAsync(object dataToClear);
    }
}
