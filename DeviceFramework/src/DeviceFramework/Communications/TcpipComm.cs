/*
 * Maintains one TCP/IP connection to a device, optionally wrapped in TLS, and turns incoming bytes
 * into events. ConnectAsync splits the channel id into host and port, resolves endpoints, and
 * tries each one until a connect succeeds. When Config.Encryption is not None it then runs the TLS
 * handshake, and after that it starts DataReceiverAsync. That loop reads chunks until cancelled
 * and raises DataReceivedProgress and DataReceived, plus the disconnection events on peer close or
 * socket errors. SendAsync writes to the socket or SslStream set up by the connect. Connect,
 * disconnect and Dispose take DisposalSync and then CommSync in that order; SendAsync takes only
 * CommSync.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using TaldeTo;
using NorlaZa;
using DataReceivedEventArgs = DeviceFramework.CommonTypes.DataReceivedEventArgs;
using DataReceivedEventHandler = DeviceFramework.CommonTypes.DataReceivedEventHandler;

namespace DeviceFramework.Communications
{
    /// <summary>
    /// TCPIP communication object which can be used to execute standard connect/send/receive/disconnect operations.
    /// </summary>
    public class TcpipComm : IDeviceComm, IDisposable
    {
        /// <summary>Signifies whether object disposal has already taken place and disposal object had been set to null.</summary>
        private bool Disposed { get; set; }

        /// <summary>Synchronisation object used to ensure that concurrent disposal (delete) operations are not attempted.</summary>
        private SemaphoreSlim DisposalSync { get; set; }

        /// <summary>Synchronisation object used to ensure that at a single instance of connect/disconnect/send operation is allowed to run
        /// simultaneously.</summary>
        private SemaphoreSlim CommSync { get; set; }

        /// <summary>The logger to write the log messages to.</summary>
        private ILogger Log { get; set; }

        /// <summary>The communication object configuration.</summary>
        private TcpipCommConfig Config { get; set; }


        /// <summary>Connection object reference.</summary>
        private TcpClient Comm { get; set; }

        /// <summary>SSLStreaming object reference.</summary>
        private SslStream SocketStream { get; set; }

        /// <summary>Backing field used in the thread safe implementation of the <see cref="IsDisconnected" /> property.</summary>
        private readonly object _isDisconnectedLock = new object();

        /// <summary>Backing field for the <see cref="IsDisconnected" /> property.</summary>
        private bool _isDisconnected = true;

        /// <summary>Data receiver task reference.</summary>
        private Task DataReceiverTask { get; set; }

        /// <summary>Data receiver task cancellation object.</summary>
        private CancellationTokenSource DataReceiverCts { get; set; }

        /// <summary>
        /// Gets a flag signifying whether the communication device is currently connected and is ready to send or receive data.
        /// </summary>
        public bool IsConnected => !IsDisconnected && IsCommConnected(Comm);

        /// <summary>Signifies whether the connection is currently closed (client is disconnected). Thread safe.</summary>
        private bool IsDisconnected
        {
            get
            {
                // Both the getter and the setter take _isDisconnectedLock, because the value is
                // written from thread-pool tasks in the event helpers and read by IsConnected on
                // caller threads.
                lock (_isDisconnectedLock)
                {
                    // Starts as true from the field initialiser, so a new instance reports not
                    // connected until OnConnectionStatusChangedAsync(true) runs after a successful
                    // connect.
                    return _isDisconnected;
                }
            }

            set
            {
                lock (_isDisconnectedLock)
                {
                    // Written only by OnConnectionStatusChangedAsync and OnConnectionErrorAsync,
                    // each time before their event handlers are invoked, so handlers see the new
                    // state.
                    _isDisconnected = value;
                }
            }
        }

        /// <summary>Gets the communication channel for the communication connection.</summary>
        public ICommChannel Channel { get; private set; }

        /// <summary>Gets the connection type.</summary>
        public ConnectionType ConnectionType => ConnectionType.TcpIp;

        /// <summary>This event is raised when the communication instance has received some data.</summary>
        public event DataReceivedEventHandler DataReceived;

        /// <summary>Raised when connection status has changed - opened or closed.</summary>
        public event ConnectionStatusEventHandler ConnectionStatusChanged;

        /// <summary>Raised when Cd has lost connection with device and reconnection failed.</summary>
        public event ConnectionErrorEventHandler ConnectionError;

        /// <summary>Raised when Cd has received some data bytes and is still receiving more data for the same message.</summary>
        public event DataReceivedProgressEventHandler DataReceivedProgress;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpipComm" /> class.
        /// </summary>
        public TcpipComm(TcpipCommConfig config, ILogger log)
        {
            // Falling back to Loggers.Void lets every Log.Write call below skip a null check while
            // the instance is live; Dispose later sets Log to null.
            Log = log ?? Loggers.Void;

            // Both semaphores start with one free slot and a maximum of one, so each acts as a
            // mutex that async code can await; a Release without a matching wait throws
            // SemaphoreFullException.
            DisposalSync = new SemaphoreSlim(1, 1);
            CommSync = new SemaphoreSlim(1, 1);
            Config = config;
            // Channel is copied out of config, so it stays readable after Dispose sets Config to
            // null; config itself must be non-null because this line dereferences it.
            Channel = config.Channel;
        }

        /// <summary>Releases all allocated resources; use this method before discarding this object.</summary>
        public void Dispose()
        {
            // The outer try/finally sets Log to null on every exit path, including the early
            // return for a repeated call.
            try
            {
                try
                {
                    // DisposalSync is acquired through AsyncTask.RunSync before any state is
                    // touched, so Dispose does not overlap ConnectAsync or DisconnectAsync, which
                    // hold DisposalSync for their whole run.
                    AsyncTask.RunSync(DisposalSync.WaitAsync);
                }
                catch
                {
                    // ignore
                }

                // A second Dispose finds Disposed set, gives back the slot it took and returns, so
                // Dispose can be called any number of times.
                if (Disposed)
                {
                    try
                    {
                        DisposalSync.Release();
                    }
                    catch
                    {
                        /* ignore */
                    }

                    return;
                }

                SemaphoreSlim commSync = null;
                try
                {
                    // CommSync is read into a local because the finally block sets the property to
                    // null; waiting on it also waits out any SendAsync in progress, which takes
                    // only CommSync.
                    commSync = CommSync;
                    if (commSync != null)
                    {
                        try
                        {
                            AsyncTask.RunSync(commSync.WaitAsync);
                        }
                        catch (Exception exc)
                        {
                        }
                    }

                    try
                    {
                        // DisconnectImplAsync is called directly rather than DisconnectAsync
                        // because both semaphores are already held here and SemaphoreSlim is not
                        // re-entrant; the public method would wait on DisposalSync forever.
                        AsyncTask.RunSync<IResult>(DisconnectImplAsync);
                    }
                    catch (Exception exc)
                    {
                        // ignore
                    }

                    Config = null;
                }
                finally
                {
                    // Disposed is set in the finally block, so even a failed disconnect leaves the
                    // object marked disposed and later ConnectAsync calls return a failure.
                    Disposed = true;
                    if (commSync != null)
                    {
                        try
                        {
                            commSync.Release();
                        }
                        catch
                        {
                            /* ignore */
                        }

                        try
                        {
                            commSync.Dispose();
                        }
                        catch
                        {
                            /* ignore */
                        }

                        CommSync = null;
                    }

                    // DisposalSync is released but never disposed, because later ConnectAsync,
                    // DisconnectAsync and Dispose calls still wait on it before reading Disposed.
                    DisposalSync.Release();
                }
            }
            finally
            {
                Log = null;
            }
        }

        /// <summary>Tries to open the connection to the pump and asynchronously returns the operation result.</summary>
        /// <param name="ctx">The task cancellation object.</param>
        public async Task<IResult> ConnectAsync(CancellationToken ctx)
        {
            // DisposalSync is held for the whole connect, so Dispose waits until this method
            // returns; cancelling ctx while waiting throws OperationCanceledException before any
            // state changes.
            await DisposalSync.WaitAsync(ctx).ConfigureAwait(false);
            try
            {
                if (Disposed)
                {
                    return Result.Failure("Connection object has been disposed");
                }

                // CommSync is taken second, after DisposalSync; every method that takes both uses
                // that order, which keeps them from deadlocking against each other.
                await CommSync.WaitAsync(ctx).ConfigureAwait(false);
                try
                {
                    // 1) Create a TCP/IP client socket.
                    string address;
                    string port;
                    string errorMessage;
                    if (!TryParseAddress(Config.Channel, out address, out port, out errorMessage))
                    {
                        return Result.Failure(errorMessage);
                    }

                    // Resolution and port parsing happen before the already-connected check below,
                    // so a bad address or port returns a failure and leaves any existing
                    // connection untouched.
                    var eps = await GetEndPointsAsync(address, port, ctx).ConfigureAwait(false);
                    if (eps.IsFailure)
                    {
                        return eps;
                    }

                    var targetAddress = eps.Data;
                    // A DNS lookup can succeed with no addresses; without this check the loop
                    // below would not run and res would stay null.
                    if (targetAddress.Length == 0)
                    {
                        return Result.Failure("The device address is missing.");
                    }

                    // serverName is used only as the TLS target host. CertificateName lets the
                    // handshake check a name other than the channel host, for example when the
                    // channel holds a bare IP address.
                    var serverName = !string.IsNullOrEmpty(Config.CertificateName)
                        ? Config.CertificateName
                        : address;
                    if (string.IsNullOrEmpty(serverName))
                    {
                        return Result.Failure("Unable to determine the connection address.");
                    }

                    // Reconnecting on a live connection first tears it down, which stops the
                    // receiver and raises ConnectionStatusChanged(false) before a new client is
                    // created.
                    if (IsConnected)
                    {
                        Log.Write("DeviceCommTcpip.Connect: Warning. Trying to connect while already connected. Disconnecting to re-connect.",
                            LogLevel.Warning);
                        await DisconnectImplAsync().ConfigureAwait(false);
                        // If ctx was cancelled in the meantime, the method throws here with the
                        // old connection already closed and no new one started.
                        ctx.ThrowIfCancellationRequested();
                    }

                    Response<TcpClient> res = null;
                    // Endpoints are tried one at a time in resolution order, and the first success
                    // stops the loop. If every attempt fails, res holds the last attempt's result,
                    // so the returned message describes that endpoint only.
                    foreach (var ep in targetAddress)
                    {
                        res = await ConnectEndPointAsync(ep, Config.SendTimeout, Config.ConnectionTimeout, Config.DelayAfterConnect, ctx)
                            .ConfigureAwait(false);
                        if (res.IsSuccess)
                        {
                            break;
                        }
                    }

                    if (res == null || res.IsFailure)
                    {
                        var err = "Unable to connect using TCPIP, all connection attempts have failed.";
                        Log.Write(err, LogLevel.Error);
                        return Result.Failure(res != null ? res.Message : err);
                    }

                    var comm = res.Data;
                    // Config.Encryption only switches TLS on or off here; the handshake call
                    // passes just the server name.
                    if (Config.Encryption != SslProtocols.None)
                    {
                        IResult encryptedConnectionResponse = null;
                        try
                        {
                            // An OperationCanceledException from the handshake is caught so that
                            // flow reaches the close below with a null result; the cancellation is
                            // rethrown only after the client is closed.
                            encryptedConnectionResponse = await EstablishEncryptedConnectionAsync(comm, serverName, ctx).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException) { /* ignore */ }

                        if (encryptedConnectionResponse == null || encryptedConnectionResponse.IsFailure)
                        {
                            // The raw client is closed on any TLS failure, so no socket from this
                            // attempt stays open and Comm is not set.
                            await Task.Run(() => comm.Close()).ConfigureAwait(false);
                            ctx.ThrowIfCancellationRequested();

                            return Result.Failure("Unable to establish the encrypted connection. " + (encryptedConnectionResponse?.Message ?? ""));
                        }
                    }

                    // Comm is assigned only after the TCP connect and any TLS handshake succeed,
                    // so SendAsync, which needs a non-null Comm, cannot use this connection before
                    // it is fully set up. SocketStream was already set by
                    // EstablishEncryptedConnectionAsync.
                    Comm = comm;

                    // Each connection gets its own CancellationTokenSource. DisconnectImplAsync
                    // cancels it, awaits the receiver and disposes it, and a null source marks
                    // that no receiver is running.
                    DataReceiverCts = new CancellationTokenSource();
                    var dataReceiverCtx = DataReceiverCts.Token;
                    // Passing the token to Task.Run as well means a cancellation issued before the
                    // task starts keeps the loop from running at all.
                    DataReceiverTask = Task.Run(() => DataReceiverAsync(dataReceiverCtx), dataReceiverCtx);

                    // Awaited before returning success so that IsDisconnected is already false and
                    // IsConnected can report true when the caller resumes.
                    await OnConnectionStatusChangedAsync(true).ConfigureAwait(false);

                    return Result.Success();
                }
                finally
                {
                    CommSync.Release();
                }
            }
            finally
            {
                DisposalSync.Release();
            }
        }

        /// <summary>Tries to parse the provided <paramref name="channel" /> to obtain the address and port.</summary>
        private static bool TryParseAddress(ICommChannel channel, out string address, out string port, out string errorMessage)
        {
            // A null channel or a blank Id fails before any splitting; every failure path sets all
            // three out values.
            if (channel == null || string.IsNullOrWhiteSpace(channel.Id))
            {
                address = port = null;
                errorMessage = "Missing the connection address";
                return false;
            }

            // Empty entries are removed by the split, so "host:" and ":502" both leave one part
            // and fail as a missing port, while an IPv6 literal such as "fe80::1:502" yields three
            // parts and fails as invalid.
            var arr = channel.Id.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length == 1)
            {
                address = port = null;
                errorMessage = "Invalid connection address, missing the port";
                return false;
            }

            if (arr.Length > 2)
            {
                address = port = null;
                errorMessage = "Invalid connection address";
                return false;
            }

            address = arr[0];
            port = arr[1];
            errorMessage = null;
            return true;
        }

        /// <summary>Determines the device address from <paramref name="address" /> and the connection port from <paramref name="port" />.</summary>
        private static async Task<Response<IPEndPoint[]>> GetEndPointsAsync(string address, string port, CancellationToken ctx)
        {
            IPAddress[] addresses;
            // A literal IP address skips DNS and gives exactly one endpoint; any other text is
            // looked up and may give several.
            if (IPAddress.TryParse(address, out var ip))
            {
                addresses = new[] { ip };
            }
            else
            {
                try
                {
                    // The lookup takes no token, so cancellation is only observed once it
                    // completes, at the check below. A lookup exception becomes a failure whose
                    // message includes the full exception text.
                    addresses = await Dns.GetHostAddressesAsync(address).ConfigureAwait(false);
                }
                catch (Exception exc)
                {
                    return Response<IPEndPoint[]>.Failure("Unable to resolve the device address " + address.ToQuoted() + ". " + exc);
                }
            }

            ctx.ThrowIfCancellationRequested();

            // Parsing uses the invariant culture so the result does not depend on the machine
            // locale. NumberStyles.Integer allows surrounding spaces and a sign, so " 502" parses,
            // and "-1" parses but is then rejected by the range check.
            if (!int.TryParse(
                port,
                NumberStyles.Integer,
                CultureInfo.InvariantCulture,
                out var portNum))
            {
                return Response<IPEndPoint[]>.Failure("The provided device port " + port.ToQuoted() + " value cannot be parsed to int.");
            }

            // IPEndPoint.MinPort is 0 and MaxPort is 65535. For example, "70000" parses but is
            // rejected here and reported as 70,000, because the N0 format adds the group
            // separator.
            if (portNum < IPEndPoint.MinPort || portNum > IPEndPoint.MaxPort)
            {
                return Response<IPEndPoint[]>.Failure("The provided device port value " + portNum.ToString("N0", CultureInfo.InvariantCulture) +
                                                      " is out of valid range, the acceptable range is " + IPEndPoint.MinPort + "-" +
                                                      IPEndPoint.MaxPort + ".");
            }

            // One endpoint is built per resolved address, in the order the lookup returned them,
            // all sharing the parsed port.
            var eps = new IPEndPoint[addresses.Length];
            for (var i = 0; i < addresses.Length; i++)
            {
                eps[i] = new IPEndPoint(addresses[i], portNum);
            }

            return Response<IPEndPoint[]>.Success(eps);
        }

        /// <summary>Tries to open a TCP/IP connection to the specified <paramref name="endPoint" />.</summary>
        private async Task<Response<TcpClient>> ConnectEndPointAsync(
            IPEndPoint endPoint,
            int sendTimeout,
            int connectionTimeout,
            int delayAfterConnect,
            CancellationToken ctx)
        {
            try
            {
                Log.Write("DeviceCommTcpip.ConnectEndPoint: Attempting to connect to " + endPoint.Address + ":" + endPoint.Port + ".",
                    LogLevel.Information);

                // SendTimeout is in milliseconds and applies to synchronous sends on this socket,
                // not to the connect itself.
                var comm = new TcpClient { SendTimeout = sendTimeout };

                // The stopwatch only feeds the elapsed time in the success log entry.
                var connectTime = Stopwatch.StartNew();
                var connectionTask = comm.ConnectAsync(endPoint.Address, endPoint.Port);

                // The optional delay starts after the connect is issued and is awaited with ctx,
                // so a cancellation during it throws straight out through the
                // OperationCanceledException handler.
                if (delayAfterConnect > 0)
                {
                    using (var delayTask = Task.Delay(delayAfterConnect, ctx))
                    {
                        await delayTask.ConfigureAwait(false);
                    }
                }

                // TcpClient.ConnectAsync takes no token, so the timeout is a race against
                // Task.Delay. A faulted connect also wins the race and is then reported by the
                // fault check below. The optional delay runs first, so the longest wait is
                // delayAfterConnect plus connectionTimeout, e.g. 500 + 3000 = 3500 ms.
                var sw = await Task.WhenAny(
                    new Task[] { connectionTask, Task.Delay(connectionTimeout, ctx) }).ConfigureAwait(false);

                // When ctx is cancelled, the delay task completes as cancelled and wins the race;
                // this line turns that into an exception instead of a timeout result.
                ctx.ThrowIfCancellationRequested();

                // Closing the client abandons the pending connect; its task is not awaited
                // afterwards.
                if (sw != connectionTask)
                {
                    comm.Close();
                    var err = "Unable to connect to " + endPoint.Address + ":" + endPoint.Port + ". The connection attempt has timed out.";
                    Log.Write("DeviceCommTcpip.ConnectEndPoint: Warning. " + err, LogLevel.Warning);
                    return Response<TcpClient>.Failure(err);
                }

                // A connect that fails faults connectionTask, and the base exception's message is
                // reported rather than the AggregateException wrapper text.
                if (connectionTask.IsFaulted)
                {
                    comm.Close();
                    var faultMsg = "Connection attempt to " + endPoint.Address + ":" + endPoint.Port + " has failed. Error: " +
                                   connectionTask.Exception?.GetBaseException().Message;
                    Log.Write("DeviceCommTcpip.ConnectEndPoint: Warning. " + faultMsg, LogLevel.Warning);
                    return Response<TcpClient>.Failure(faultMsg);
                }

                // Even when the connect task completes without a fault, the socket is polled once
                // more, so a peer that has already closed it is reported as a failure.
                if (IsCommConnected(comm))
                {
                    Log.Write("Connection established. End point: " + endPoint.Address + ":" + endPoint.Port + ". " + connectTime.ToElapsedString(),
                        LogLevel.Information);
                    return Response<TcpClient>.Success(comm);
                }

                var error = "Connection attempt to " + endPoint.Address + ":" + endPoint.Port + " has failed.";
                Log.Write("DeviceCommTcpip.ConnectEndPoint: Warning. " + error, LogLevel.Warning);
                return Response<TcpClient>.Failure(error);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown unchanged so that ConnectAsync's caller sees it, not a
                // failure result.
                throw;
            }
            catch (AggregateException exc)
            {
                // Flatten unwraps nested aggregates, and only the first inner exception's message
                // is kept.
                var errorMsg = exc.Flatten().InnerExceptions[0].Message;
                Log.Write("Connection attempt to " + endPoint.Address + ":" + endPoint.Port + " has failed. Error: " + errorMsg, LogLevel.Error);
                return Response<TcpClient>.Failure("Connection attempt to " + endPoint.Address + ":" + endPoint.Port +
                                                   " has finished with an unexpected error: " + errorMsg + ".");
            }
            catch (Exception exc)
            {
                Log.Write("Connection attempt to " + endPoint.Address + ":" + endPoint.Port + " has failed. Error: " + exc.Message, LogLevel.Error);
                return Response<TcpClient>.Failure("Connection attempt to " + endPoint.Address + ":" + endPoint.Port +
                                                   " has finished with an unexpected error: " + exc.Message + ".");
            }
        }

        /// <summary>Verifies the connection state of the provided <paramref name="comm" /> object.</summary>
        /// <remarks>
        /// [c# - How to determine if a Socket is connected after calling Connect on a non-blocking socket? - Stack Overflow](https://stackoverflow.com/a/2661876)
        /// </remarks>
        public bool IsCommConnected(TcpClient comm)
        {
            try
            {
                // A null client, or a client whose Socket is null, counts as disconnected; so do a
                // disposed socket and a SocketException from Poll.
                if (comm == null)
                {
                    return false;
                }

                var s = comm.Client;
                if (s == null)
                {
                    return false;
                }

                // Poll with SelectRead and a 1-microsecond timeout returns true when data is
                // waiting or when the peer has closed or reset the connection. Readable with zero
                // bytes Available therefore means closed, giving false. Not readable (open and
                // idle) and readable with bytes waiting both give true. With TLS this checks the
                // raw socket underneath.
                return !(s.Poll(1, SelectMode.SelectRead) && s.Available == 0);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Tries to establish an encrypted connection using TLS encryption.
        /// </summary>
        private async Task<IResult> EstablishEncryptedConnectionAsync(TcpClient comm, string serverName, CancellationToken ctx)
        {
            try
            {
                // The SslStream wraps the client's NetworkStream with leaveInnerStreamOpen set to
                // false, so closing it also closes that stream. ValidateServerCertificate decides
                // whether the server certificate is accepted, and no client certificate selector
                // is given.
                SocketStream = new SslStream(comm.GetStream(), false, ValidateServerCertificate, null);
            }
            catch (Exception exc)
            {
                Log.Write("Error. Failed to establish encrypted connection. Instantiating of SslStream have failed with the exception:" +
                          Environment.NewLine + exc, LogLevel.Error);
                return Result.Failure(exc.Message);
            }

            // Cancellation is checked between creating the stream and starting the handshake,
            // because AuthenticateAsClientAsync is called without a token and ctx cannot stop it
            // once it has begun.
            ctx.ThrowIfCancellationRequested();

            try
            {
                // The handshake uses serverName as the target host, so the certificate name check
                // is made against it.
                await SocketStream.AuthenticateAsClientAsync(serverName).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                Log.Write("Error. Failed to establish encrypted connection. AuthenticateAsClient have failed with the exception:" +
                          Environment.NewLine + exc, LogLevel.Error);

                // On handshake failure the stream is disposed and the property cleared, so
                // DisconnectImplAsync and SendAsync do not find a stale SslStream.
                SocketStream.Dispose();
                SocketStream = null;

                return Result.Failure(exc.Message);
            }

            return Result.Success();
        }

        /// <summary>
        /// Performs additional validation based on the current configuration to indicate whether certificate
        /// validation is successful or not.
        /// </summary>
        /// <param name="sender">SslStream object</param>
        /// <param name="certificate">Server certificate</param>
        /// <param name="chain">Certificate store</param>
        /// <param name="sslPolicyErrors">SSL policy error.</param>
        /// <returns>True if validation is successful, false otherwise.</returns>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            // Only a pure chain error can be forgiven: sslPolicyErrors must equal
            // RemoteCertificateChainErrors alone, so a name mismatch or a missing certificate,
            // even when combined with chain errors, is rejected. Every chain status must also
            // appear in IgnoreCertErrors; for example, UntrustedRoot plus RevocationStatusUnknown
            // with only UntrustedRoot listed is rejected.
            if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors &&
                Config.IgnoreCertErrors != null &&
                chain.ChainStatus.All(error => Config.IgnoreCertErrors.Any(errorToIgnore => error.Status == errorToIgnore)))
            {
                return true;
            }

            // A rejection logs each chain status; for a failure that is not a chain error the
            // status list may be empty, which leaves only this header line.
            Log.Write("DeviceCommTcpip.ValidateServerCertificate: Certificate validation failed with errors:", LogLevel.Error);
            foreach (var error in chain.ChainStatus)
            {
                Log.Write("Error: '" + error.Status + "', Description: '" + error.StatusInformation.ToLinear() + "'.", LogLevel.Error);
            }

            return false;
        }

        /// <summary>Disconnects from the pump (if connected) and asynchronously returns the operation result.</summary>
        /// <param name="ctx">The task cancellation object.</param>
        public async Task<IResult> DisconnectAsync(CancellationToken ctx)
        {
            await DisposalSync.WaitAsync(ctx).ConfigureAwait(false);
            try
            {
                // A disposed instance reports success, since Dispose has already run the
                // disconnect.
                if (Disposed)
                {
                    return Result.Success();
                }

                await CommSync.WaitAsync(ctx).ConfigureAwait(false);
                try
                {
                    // Disposed is checked again once CommSync is held, and the lock-free
                    // DisconnectImplAsync runs only while both semaphores are held.
                    var disconnectResult = !Disposed
                        ? await DisconnectImplAsync().ConfigureAwait(false)
                        : Result.Success();
                    return disconnectResult;
                }
                finally
                {
                    CommSync.Release();
                }
            }
            finally
            {
                DisposalSync.Release();
            }
        }

        /// <summary>Helper method which does most of the disconnection work but without taking the lock.</summary>
        private async Task<IResult> DisconnectImplAsync()
        {
            try
            {
                // The receiver is cancelled before the streams close, so a read failure caused by
                // the close is treated by DataReceiverAsync as a requested cancellation and not
                // reported as a lost connection.
                DataReceiverCts?.Cancel();
                if (SocketStream != null)
                {
                    // The SslStream is closed before the TcpClient, on the thread pool, and the
                    // reference is cleared so that a later disconnect skips it.
                    await Task.Run(() => SocketStream.Close()).ConfigureAwait(false);
                    SocketStream = null;
                }

                // Closing the client is what ends a blocking Socket.Receive in the unencrypted
                // receive loop, because the token given to that read cannot interrupt a blocking
                // call.
                if (Comm != null)
                {
                    // ReSharper disable once MethodHasAsyncOverload
                    await Task.Run(() => Comm.Close()).ConfigureAwait(false);
                    Comm = null;
                }

                // A null source means no receiver was started or a previous disconnect already
                // finished, so the method returns without raising ConnectionStatusChanged again;
                // repeated disconnects therefore notify only once.
                if (DataReceiverCts == null)
                {
                    return Result.Success();
                }

                DataReceiverCts.Cancel();

                try
                {
                    // The receiver is awaited so that it has exited before its token source is
                    // disposed; its cancellation or socket exception is expected here and ignored.
                    await DataReceiverTask.ConfigureAwait(false);
                }
                catch { /* ignore */ }

                DataReceiverCts.Dispose();
                DataReceiverCts = null;

                // This disconnected notification is raised even when the receiver already reported
                // a lost connection itself, because that path leaves DataReceiverCts set.
                await OnConnectionStatusChangedAsync(false).ConfigureAwait(false);

                return Result.Success();
            }
            catch (Exception exc)
            {
                // Any exception during teardown becomes a failure result; the steps after the
                // failing one are skipped, so the later properties keep their values.
                return Result.Failure(exc.Message);
            }
        }

        /// <summary>Opens a new data receiver task.</summary>
        private async Task DataReceiverAsync(CancellationToken ctx)
        {
            // status and e carry the outcome of the try block to the switch below. An exception
            // caught by the final general handler leaves status at PROCESSED, so the loop ends
            // with only a log entry and no disconnection events.
            const int PROCESSED = 0;
            const int CONNECTION_LOST = 1;
            const int UNKNOWN_ERROR = 2;

            var status = PROCESSED;
            Exception e = null;

            try
            {
                // The buffer is allocated once and reused for every read. Each read returns at
                // most ReceiveBufferSize bytes, so a longer device message arrives as several
                // DataReceived events.
                var buffer = new byte[Config.ReceiveBufferSize];
                do
                {
                    // Comm and SocketStream are read into locals on each pass, so a disconnect
                    // that clears the properties mid-iteration does not change the objects this
                    // read uses. A null Comm means a disconnect already ran, and the loop exits
                    // without raising events.
                    var comm = Comm;
                    var socketStream = SocketStream;
                    if (comm == null)
                    {
                        Log.Write("DeviceCommTcpip.DataReceiverAsync: Warning. Connection object is null, exiting.", LogLevel.Warning);
                        return;
                    }

                    // Plain connections use a blocking Socket.Receive on the thread pool; the
                    // token given to Task.Run only stops the work from starting. TLS connections
                    // read through SslStream.ReadAsync, which does receive the token.
                    var bytesReceived = socketStream == null
                        ? await Task.Run(() => comm.Client != null ? comm.Client.Receive(buffer) : 0, ctx).ConfigureAwait(false)
                        : await socketStream.ReadAsync(buffer, 0, buffer.Length, ctx).ConfigureAwait(false);

                    // A read that completes after cancellation is discarded here rather than
                    // raised as data.
                    ctx.ThrowIfCancellationRequested();

                    // A read of zero bytes means the peer closed the connection in an orderly way,
                    // so the disconnection events are raised and the loop ends.
                    if (bytesReceived == 0)
                    {
                        Log.Write(
                            "DeviceCommTcpip.DataReceiverAsync: Warning. Zero bytes received, invoking disconnection events.",
                            LogLevel.Warning);
                        await InvokeDisconnectionEventsAsync().ConfigureAwait(false);
                        return;
                    }

                    // The progress and data events are awaited in order before the next read, so
                    // the handlers for one chunk finish before the next chunk is read. A handler
                    // that throws ends the loop through the catch blocks below.
                    await OnDataReceivedProgressAsync(bytesReceived).ConfigureAwait(false);

                    // The chunk is copied into a right-sized array because the shared buffer is
                    // overwritten by the next read; for example, 12 bytes received into a
                    // 4096-byte buffer give a 12-byte array.
                    var resize = new byte[bytesReceived];
                    for (var i = 0; i < bytesReceived; i++)
                    {
                        resize[i] = buffer[i];
                    }

                    if (comm.Client != null)
                    {
                        Log.Write(comm.Client.RemoteEndPoint + ": R: " + resize.ToEscapedString(), LogLevel.Communication);
                    }

                    await OnDataReceivedAsync(resize).ConfigureAwait(false);
                } while (!ctx.IsCancellationRequested);
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates so the receiver task ends as cancelled, which
                // DisconnectImplAsync awaits and ignores.
                throw;
            }
            catch (SocketException exc)
            {
                // Socket and IO errors are both treated as a lost connection; IOException is how
                // SslStream reports failures of the socket beneath it.
                e = exc;
                status = CONNECTION_LOST;
            }
            catch (AggregateException exc)
            {
                e = exc;
                status = UNKNOWN_ERROR;
            }
            catch (IOException exc)
            {
                e = exc;
                status = CONNECTION_LOST;
            }
            catch (Exception exc)
            {
                Log.Write("DeviceCommTcpip.DataReceiverAsync: Exception:" + Environment.NewLine + exc, LogLevel.Error);
            }

            switch (status)
            {
                case CONNECTION_LOST:
                    var sockExc = e;
                    // If cancellation was requested, the error is treated as coming from a
                    // deliberate disconnect closing the socket, so the method throws instead of
                    // reporting a lost connection.
                    ctx.ThrowIfCancellationRequested();
                    Log.Write(
                        "DeviceCommTcpip.DataReceiverAsync: " + sockExc.GetType().Name + ": " + sockExc.Message + "; Invoking disconnection events.",
                        LogLevel.Error);
                    await InvokeDisconnectionEventsAsync().ConfigureAwait(false);
                    break;

                case UNKNOWN_ERROR:
                    // The cast holds because UNKNOWN_ERROR is set only in the AggregateException
                    // handler.
                    var aggExc = (AggregateException)e;
                    ctx.ThrowIfCancellationRequested();

                    // Only the first inner exception is examined. A SocketException there is
                    // handled as a lost connection without logging, and anything else is logged
                    // and rethrown, which faults the receiver task.
                    var innerExc = aggExc.InnerExceptions[0];
                    if (innerExc is SocketException)
                    {
                        await InvokeDisconnectionEventsAsync().ConfigureAwait(false);
                        break;
                    }

                    Log.Write("DeviceCommTcpip.DataReceiverAsync: AggregateException:" + Environment.NewLine + innerExc,
                        LogLevel.Error);
                    throw innerExc;
            }
        }

        /// <summary>Raises disconnection related events.</summary>
        private async Task InvokeDisconnectionEventsAsync()
        {
            // ConnectionStatusChanged(false) is raised before ConnectionError, both with the
            // locale's PosDeviceConnectionLost text, and both helpers set IsDisconnected before
            // their handlers run.
            var locale = Locale.Default();
            await OnConnectionStatusChangedAsync(false, locale.PosDeviceConnectionLost).ConfigureAwait(false);
            await OnConnectionErrorAsync(ConnectionErrorType.ConnectionFailure, locale.PosDeviceConnectionLost).ConfigureAwait(false);
        }

        /// <summary><see cref="ConnectionStatusChanged" /> event helper.</summary>
        protected Task OnConnectionStatusChangedAsync(bool connected, string errorMessage = null)
        {
            // Handlers run on a thread-pool task rather than on the caller's thread; an exception
            // thrown by a handler faults the returned task and reaches whoever awaits it.
            return Task.Run(() =>
            {
                IsDisconnected = !connected;
                ConnectionStatusChanged?.Invoke(this, new ConnectionStatusEventArgs(connected, errorMessage));
            });
        }

        /// <summary><see cref="ConnectionError" /> event helper.</summary>
        protected Task OnConnectionErrorAsync(ConnectionErrorType error, string errorMessage)
        {
            return Task.Run(() =>
            {
                // A connection error always marks the instance disconnected, whatever the error
                // type.
                IsDisconnected = true;
                ConnectionError?.Invoke(this, new ConnectionErrorEventArgs(error, errorMessage));
            });
        }

        /// <summary><see cref="DataReceivedProgress" /> event helper.</summary>
        protected Task OnDataReceivedProgressAsync(int dataBytesReceived)
        {
            return Task.Run(() =>
            {
                // The count is the size of the latest chunk only, not a running total for the
                // message.
                DataReceivedProgress?.Invoke(this, new DataReceivedProgressEventArgs(dataBytesReceived));
            });
        }

        /// <summary><see cref="DataReceived" /> event helper.</summary>
        private Task OnDataReceivedAsync(IReadOnlyList<byte> data)
        {
            return Task.Run(() =>
            {
                // Handlers receive the copied chunk as an IReadOnlyList<byte>, so the shared
                // receive buffer is not passed to them.
                DataReceived?.Invoke(this, new DataReceivedEventArgs(data));
            });
        }

        /// <summary>Sends the provided <paramref name="data" /> to the device.</summary>
        /// <remarks>
        /// Accepted data types:
        /// - Byte[] is <see cref="byte" /> array
        /// - <see cref="byte" /> ordinary byte
        /// </remarks>
        public async Task<IResult> SendAsync(object data)
        {
            TcpClient comm;
            SslStream socketStream;

            // IsConnected is checked before CommSync is taken, so this test does not wait for a
            // connect or disconnect in progress; Comm is checked again under the lock below.
            if (!IsConnected)
            {
                return Result.Failure("Trying to send bytes when disconnected. Open the connection and try again.");
            }

            // Only a boxed byte or a byte[] is accepted. (byte)0x02 becomes a one-element array,
            // while an int such as 2, a null, or any other type fails because it matches neither.
            var bytes = data is byte ? new[] { (byte)data } : data as byte[];
            if (bytes == null)
            {
                return Result.Failure("Unable to send the object type " + (data?.GetType().Name ?? "null") + " to the device.");
            }

            try
            {
                // The wait takes no token, so a send queues behind any connect, disconnect or
                // other send holding CommSync, and sends from this method are serialised.
                await CommSync.WaitAsync().ConfigureAwait(false);
                // Disposed is read after CommSync is held; Dispose sets it while holding CommSync,
                // so the flag seen here is settled.
                if (Disposed)
                {
                    return Result.Failure("Connection object has been disposed");
                }

                // Local copies keep this send on one client and stream even if another path clears
                // the properties; a client without a Socket is refused.
                comm = Comm;
                socketStream = SocketStream;
                if (comm == null || comm.Client == null)
                {
                    return Result.Failure("Unable to send data, connection closed");
                }

                Log.Write(comm.Client.RemoteEndPoint + ": S: " + bytes.ToEscapedString(), LogLevel.Communication);

                // Unencrypted data goes straight to the socket with a blocking Send, which is
                // bounded by the client's SendTimeout. Encrypted data must go through the
                // SslStream so that it is encrypted before it reaches the socket.
                if (socketStream == null)
                {
                    await Task.Run(() => comm.Client.Send(bytes)).ConfigureAwait(false);
                }
                else
                {
                    await Task.Run(() => socketStream.Write(bytes)).ConfigureAwait(false);
                }

                return Result.Success();
            }
            catch (SocketException exc)
            {
                // Each exception type maps to its own message; socket errors include both the raw
                // ErrorCode and the SocketError value.
                return Result.Failure("Unable to send data, error code '" + exc.ErrorCode + "', socket error code '" +
                                      exc.SocketErrorCode + "', Error: '" + exc.Message + "'");
            }
            catch (ObjectDisposedException)
            {
                return Result.Failure("Unable to send data, object disposed");
            }
            catch (IOException exc)
            {
                return Result.Failure("Unable to send data, IO error occurred, Error: '" + exc.Message + "'");
            }
            catch (NotSupportedException exc)
            {
                return Result.Failure("Unable to send data, write operation in progress, Error: '" + exc.Message + "'");
            }
            catch (InvalidOperationException exc)
            {
                return Result.Failure("Unable to send data, authentication has not occurred, Error: '" + exc.Message + "'");
            }
            catch (Exception exc)
            {
                return Result.Failure("Unable to send data, unexpected error occurred, Error: '" + exc.Message + "'");
            }
            finally
            {
                // CommSync is released on every exit path, including the early returns for a
                // disposed object and a closed connection.
                CommSync.Release();
            }
        }
    }
}
