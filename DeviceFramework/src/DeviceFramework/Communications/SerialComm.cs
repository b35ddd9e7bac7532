/*
 * Wraps a System.IO.Ports.SerialPort as an IDeviceComm. The constructor checks the settings,
 * ConnectAsync builds and opens the port, SendAsync writes bytes, and the port's DataReceived
 * event is drained into DataReceived callbacks. ConnectAsync, DisconnectAsync and Dispose take
 * DisposalSync and then CommSync, in that order, so they run one at a time; SendAsync takes
 * neither lock. Status, error, progress and data events are raised on thread-pool tasks that the
 * raiser awaits. Connect and send failures are both returned as a failed result and raised as
 * ConnectionError.
 */
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using TaldeTo;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceFramework.Communications
{
    /// <summary>
    /// Holds at most one SerialPort at a time, in ComPort.
    /// </summary>
    public class SerialComm : IDeviceComm, IDisposable
    {
        /// <summary>
        /// Set only at the end of Dispose. ConnectAsync and DisconnectAsync check it while holding
        /// DisposalSync, and refuse or do nothing once it is true.
        /// </summary>
        private bool Disposed { get; set; }

        /// <summary>
        /// Outer lock, always taken before CommSync. Unlike CommSync it is never disposed or
        /// cleared, so callers can still take it after Dispose and then see Disposed.
        /// </summary>
        private SemaphoreSlim DisposalSync { get; set; }

        /// <summary>
        /// Inner lock held while ComPort is replaced or closed. Dispose disposes it and sets it to
        /// null, so it is only touched after Disposed has been checked under DisposalSync.
        /// </summary>
        private SemaphoreSlim CommSync { get; set; }

        /// <summary>
        /// Serializes runs of DataReceiver. That handler is async void, so the port can raise
        /// DataReceived again while an earlier read loop is still awaiting.
        /// </summary>
        private SemaphoreSlim ReceiveSync { get; } = new SemaphoreSlim(1, 1);

        private ILogger Log { get; set; }

        private SerialCommConfig SerialConfig { get; set; }

        /// <summary>
        /// Null before the first connect and after a completed disconnect. After a failed Open it
        /// still holds the unopened port, which the next ConnectAsync closes first.
        /// </summary>
        private SerialPort ComPort { get; set; }

        public bool IsConnected => ComPort != null && ComPort.IsOpen;

        public ICommChannel Channel { get; private set; }

        public NorlaZa.ConnectionType ConnectionType => NorlaZa.ConnectionType.Serial;

        public event DataReceivedEventHandler DataReceived;

        public event ConnectionStatusEventHandler ConnectionStatusChanged;

        public event ConnectionErrorEventHandler ConnectionError;

        public event DataReceivedProgressEventHandler DataReceivedProgress;


        /// <summary>
        /// Uses Loggers.Void when no logger is given, so Log.Write calls need no null checks while
        /// the instance is alive.
        /// </summary>
        public SerialComm(SerialCommConfig serialConfig, ILogger logger = null)
        {
            Log = logger ?? Loggers.Void;
            DisposalSync = new SemaphoreSlim(1, 1);
            CommSync = new SemaphoreSlim(1, 1);
            // Validation runs before SerialConfig and Channel are stored, so an invalid config
            // throws ArgumentException before the instance is fully built.
            ValidateConfiguration(serialConfig);
            SerialConfig = serialConfig;
            Channel = serialConfig.Channel;
        }


        /// <summary>
        /// Throws ArgumentException naming the first setting that fails. A null config is rejected
        /// before any other check.
        /// </summary>
        private static void ValidateConfiguration(SerialCommConfig config)
        {
            if (config == null)
                throw new ArgumentException("Invalid SerialPortConfig object, the configuration cannot be null.", nameof(config));
            // Accepted values: six baud rates, 8 data bits only, one or two stop bits, the five
            // listed parities, and no handshake or RequestToSend.
            int[] validBaudRates = { 9600, 14400, 19200, 38400, 57600, 115200 };
            int[] validDataBits = { 8 };
            StopBits[] validStopBits = { StopBits.One, StopBits.Two };
            Parity[] validParity = { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
            Handshake[] validHandshake = { Handshake.None, Handshake.RequestToSend };
            string portName = config.Channel.Id;
            // The name must start with COM (any case) and be 4 to 6 characters long. 'COM' alone
            // and 'COM1234' are both rejected here.
            if (portName == null || !portName.StartsWith("COM", StringComparison.OrdinalIgnoreCase) || portName.Length < 4 || portName.Length > 6)
                throw new ArgumentException($"Invalid serial port name {portName.ToQuoted()}, the port names should follow the format 'COMX' where X is the number 1-256");
            int port;
            // The text after the first three characters must parse as an invariant-culture
            // integer. For example 'com7' yields 7 and passes, while 'COM0' and 'COM300' are
            // rejected.
            if (!int.TryParse(portName.Substring(3), NumberStyles.Integer, CultureInfo.InvariantCulture, out port) || port == 0 || port > 256)
                throw new ArgumentException($"Invalid serial port name {portName.ToQuoted()}, the port name should follow the format 'COMX' where X is the number 1-256");
            if (!validBaudRates.Contains(config.BaudRate))
                throw new ArgumentException($"Invalid serial port baud rate '{config.BaudRate.ToString("N0", CultureInfo.InvariantCulture)}', the supported port baud rates is {string.Join(", ", validBaudRates)}");
            if (!validDataBits.Contains(config.DataBits))
                throw new ArgumentException($"Invalid serial port data bit '{config.DataBits.ToString()}', the supported port data bits is {string.Join(", ", validDataBits)}");
            if (!validStopBits.Contains(config.StopBits))
                throw new ArgumentException($"Invalid serial port stop bit '{config.StopBits.ToString()}', the supported port stop bits is {string.Join(", ", validStopBits)}");
            if (!validParity.Contains(config.Parity))
                throw new ArgumentException($"Invalid serial port parity '{config.Parity.ToString()}', the supported port parities is {string.Join(", ", validParity)}");
            if (!validHandshake.Contains(config.Handshake))
                throw new ArgumentException($"Invalid serial port handshake '{config.Handshake.ToString()}', the supported port handshakes is {string.Join(", ", validHandshake)}");
        }

        /// <summary>
        /// Calling Dispose again sees Disposed, releases DisposalSync and returns. Errors from
        /// waiting, disconnecting, releasing and disposing are all swallowed, and Log is cleared
        /// last in the outer finally.
        /// </summary>
        public void Dispose()
        {
            try
            {
                try
                {
                    // Waits, through AsyncTask.RunSync, for any connect or disconnect that holds
                    // DisposalSync to finish.
                    AsyncTask.RunSync(() => DisposalSync.WaitAsync());
                }
                catch
                {
                }
                if (Disposed)
                {
                    DisposalSync.Release();
                    return;
                }
                SemaphoreSlim commSync = null;
                try
                {
                    commSync = CommSync;
                    if (commSync != null)
                    {
                        try
                        {
                            // Taking CommSync too keeps disposal from closing the port while
                            // another operation still holds that lock.
                            AsyncTask.RunSync(() => commSync.WaitAsync());
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        // Closes any open port and raises ConnectionStatusChanged(false).
                        // CancellationToken.None keeps the close and its 100 ms delay from being
                        // cancelled.
                        AsyncTask.RunSync(() => DisconnectImplAsync(CancellationToken.None));
                    }
                    catch
                    {
                    }
                    SerialConfig = null;
                }
                finally
                {
                    // Set in finally, so the instance counts as disposed even if the block above
                    // threw.
                    Disposed = true;
                    if (commSync != null)
                    {
                        try
                        {
                            // Released before it is disposed, matching the wait above. Later paths
                            // then rely on the Disposed check rather than on CommSync.
                            commSync.Release();
                        }
                        catch
                        {
                        }
                        try
                        {
                            commSync.Dispose();
                        }
                        catch
                        {
                        }
                        CommSync = null;
                    }
                    DisposalSync.Release();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Log = null;
            }
        }


        /// <summary>
        /// If a port already exists it is closed first. A new SerialPort is then built from the
        /// stored config, its events are subscribed, and it is opened on a thread-pool task.
        /// Success is returned after ConnectionStatusChanged(true) has been raised. Open failures
        /// are logged, raised as ConnectionError and returned as failures, while cancellation is
        /// rethrown.
        /// </summary>
        public async Task<NorlaZa.IResult> ConnectAsync(CancellationToken ctx)
        {
            string portName = SerialConfig.Channel.Id;

            // Disposed is checked while DisposalSync is held, so Dispose cannot run between this
            // check and the wait on CommSync.
            await DisposalSync.WaitAsync(ctx).ConfigureAwait(false);
            try
            {
                if (Disposed)
                    return Result.Failure("Connection object has been disposed");

                await CommSync.WaitAsync(ctx).ConfigureAwait(false);
                try
                {
                    if (ComPort != null)
                    {
                        Log.Write("DeviceCommSerial.Connect: Warning. Trying to connect while already connected. Disconnecting to re-connect.", LogLevel.Warning);
                        // CancellationToken.None lets the old port close fully before ctx is
                        // honored.
                        await DisconnectImplAsync(CancellationToken.None).ConfigureAwait(false);
                        ctx.ThrowIfCancellationRequested();
                    }
                    ComPort = new SerialPort
                    {
                        PortName = SerialConfig.Channel.Id,
                        BaudRate = SerialConfig.BaudRate,
                        DataBits = SerialConfig.DataBits,
                        StopBits = SerialConfig.StopBits,
                        Parity = SerialConfig.Parity,
                        Handshake = SerialConfig.Handshake,
                        WriteTimeout = SerialConfig.DataWriteTimeout
                    };
                    // Handlers are attached before Open, so events the port raises as soon as it
                    // opens already have handlers.
                    SubscribeSerialEvents();
                    try
                    {
                        await Task.Run(() => ComPort.Open(), ctx).ConfigureAwait(false);
                        // The token given to Task.Run only stops the task from starting. If
                        // cancellation arrived while Open ran, the now-open port is closed again
                        // before the cancellation is thrown.
                        if (ctx.IsCancellationRequested)
                        {
                            await DisconnectImplAsync(CancellationToken.None);
                            ctx.ThrowIfCancellationRequested();
                        }
                        await OnConnectionStatusChangedAsync(true).ConfigureAwait(false);
                        return Result.Success();
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation propagates instead of becoming a failed result; the finally
                        // blocks still release both locks.
                        throw;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Log.Write($"{portName}: DeviceCommSerial.Connect: {ex}", LogLevel.Error);
                        // Mapped to AccessDenied, with the exception text appended to a
                        // port-in-use message.
                        return await GetFailedResultAsync(ConnectionErrorType.AccessDenied, "The port is already in use. " + ex.Message).ConfigureAwait(false);
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        // This catch sits above the ArgumentException catch because
                        // ArgumentOutOfRangeException derives from it. In the other order,
                        // out-of-range settings would be reported as NotSupported.
                        Log.Write($"{portName}: DeviceCommSerial.Connect: {ex}", LogLevel.Error);
                        return await GetFailedResultAsync(ConnectionErrorType.InvalidConfiguration, $"Unable to open the port {ComPort.PortName.ToQuoted()}. One of the port configuration parameters is incorrect. " + ex.Message).ConfigureAwait(false);
                    }
                    catch (IOException ex)
                    {
                        Log.Write($"{portName}: DeviceCommSerial.Connect: {ex}", LogLevel.Error);
                        return await GetFailedResultAsync(ConnectionErrorType.InvalidState, $"Unable to open the port {ComPort.PortName.ToQuoted()}. " + ex.Message).ConfigureAwait(false);
                    }
                    catch (ArgumentException ex)
                    {
                        Log.Write($"{portName}: DeviceCommSerial.Connect: {ex}", LogLevel.Error);
                        return await GetFailedResultAsync(ConnectionErrorType.NotSupported, $"Unable to open the port {ComPort.PortName.ToQuoted()}. " + ex.Message).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        Log.Write($"{portName}: DeviceCommSerial.Connect: {ex}", LogLevel.Error);
                        return await GetFailedResultAsync(ConnectionErrorType.Unexpected, $"Unable to open the port {ComPort.PortName.ToQuoted()}. " + ex.Message).ConfigureAwait(false);
                    }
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


        /// <summary>
        /// Reads ComPort once into a local and does nothing when there is no port. Errors while
        /// attaching handlers are swallowed.
        /// </summary>
        private void SubscribeSerialEvents()
        {
            SerialPort serialPort = ComPort;
            if (serialPort == null)
                return;
            try
            {
                serialPort.DataReceived += DataReceiver;
                serialPort.PinChanged += OnPinChanged;
                serialPort.ErrorReceived += OnErrorReceived;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirrors SubscribeSerialEvents. It finds the port through ComPort, so it must run before
        /// ComPort is cleared.
        /// </summary>
        private void UnsubscribeSerialEvents()
        {
            SerialPort serialPort = ComPort;
            if (serialPort == null)
                return;
            try
            {
                serialPort.DataReceived -= DataReceiver;
                serialPort.PinChanged -= OnPinChanged;
                serialPort.ErrorReceived -= OnErrorReceived;
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns success without action once disposed; otherwise closes the port while holding
        /// both locks.
        /// </summary>
        public async Task<NorlaZa.IResult> DisconnectAsync(CancellationToken ctx)
        {
            await DisposalSync.WaitAsync(ctx).ConfigureAwait(false);
            try
            {
                if (Disposed)
                    return Result.Success();
                await CommSync.WaitAsync(ctx).ConfigureAwait(false);
                try
                {
                    return !Disposed
                        ? await DisconnectImplAsync(ctx).ConfigureAwait(false)
                        : Result.Success();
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

        /// <summary>
        /// Called from ConnectAsync, DisconnectAsync and Dispose after they take CommSync. It
        /// detaches handlers first, so the closing port raises no DataReceived, PinChanged or
        /// ErrorReceived here. It then closes the port on the thread pool, ignoring close errors,
        /// waits 100 ms, clears ComPort and raises ConnectionStatusChanged(false). With no port it
        /// returns success and raises nothing.
        /// </summary>
        private async Task<NorlaZa.IResult> DisconnectImplAsync(CancellationToken ctx)
        {
            UnsubscribeSerialEvents();
            SerialPort port = ComPort;
            if (port == null)
                return Result.Success();
            await Task.Run(() =>
            {
                try
                {
                    port.Close();
                }
                catch
                {
                }
            }, ctx).ConfigureAwait(false);
            // If ctx is cancelled, the delay throws OperationCanceledException. That skips the
            // lines below and leaves ComPort holding the closed port.
            using (Task delayTask = Task.Delay(100, ctx))
                await delayTask.ConfigureAwait(false);
            ComPort = null;
            await OnConnectionStatusChangedAsync(false).ConfigureAwait(false);
            return Result.Success();
        }


        /// <summary>
        /// Takes no lock, so it checks IsConnected itself. It accepts a single byte or a byte
        /// array. Any other type, including null, fails without raising ConnectionError. An empty
        /// array is logged and treated as a successful no-op.
        /// </summary>
        public async Task<NorlaZa.IResult> SendAsync(object data)
        {
            string portName = SerialConfig.Channel.Id;

            if (ComPort == null || !IsConnected)
                return await GetFailedResultAsync(ConnectionErrorType.InvalidState, "Trying to send bytes to the closed port. Open the port and try again").ConfigureAwait(false);

            // For example, a boxed (byte)0x41 becomes a one-element array, while a boxed int 65 is
            // neither byte nor byte[] and gives null.
            byte[] bytes = data is byte
                ? new[] { (byte)data }
                : data as byte[];
            if (bytes == null)
            {
                string message = $"Unable to send the object type {(data != null ? data.GetType().Name : "null")} to the device";
                Log.Write($"{portName}: DeviceCommSerial.Send: Error. {message}", LogLevel.Error);
                return Result.Failure(message);
            }

            if (bytes.Length == 0)
            {
                Log.Write($"{portName}: DeviceCommSerial.Send: Warning. The buffer provided to send to the COM port has 0 bytes. Ignoring request.", LogLevel.Warning);
                return Result.Success();
            }
            try
            {
                Log.Write($"{portName}: S: {DataConverters.ToEscapedString(bytes)}", LogLevel.Communication);
                // Write can block up to the configured WriteTimeout, so it runs on the thread
                // pool. A write timeout surfaces as the TimeoutException caught below.
                await Task.Run(() => ComPort.Write(bytes, 0, bytes.Length)).ConfigureAwait(false);
                return Result.Success();
            }
            catch (InvalidOperationException ex)
            {
                Log.Write($"{portName}: DeviceCommSerial.Send: {ex}", LogLevel.Error);
                return await GetFailedResultAsync(ConnectionErrorType.InvalidState, $"Unable to write to the port '{portName}'. The port is not in an opened state. Try to establish the connection first and then repeat the action.").ConfigureAwait(false);
            }
            catch (TimeoutException ex)
            {
                Log.Write($"{portName}: DeviceCommSerial.Send: {ex}", LogLevel.Error);
                return await GetFailedResultAsync(ConnectionErrorType.ConnectionTimeout, $"Unable to write to the port '{portName}'. The port connection has timed out. Check the device connection and repeat the action.").ConfigureAwait(false);
            }
            catch (IOException ex)
            {
                Log.Write($"{portName}: DeviceCommSerial.Send: {ex}", LogLevel.Error);
                // Any IOException is reported as Unexpected; only the message text depends on the
                // exception's HResult.
                return await GetFailedResultAsync(ConnectionErrorType.Unexpected, ex.HResult == -2147024775 ? $"Unable to write to the port '{portName}'. Write timeout has occurred." : $"Unable to write to the port '{portName}'. An unexpected IO error has occurred.").ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Write($"{portName}: DeviceCommSerial.Send: {ex}", LogLevel.Error);
                return await GetFailedResultAsync(ConnectionErrorType.Unexpected, $"Unable to write to the port '{portName}'. An unexpected error has occurred.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// After taking ReceiveSync, reads everything currently buffered in chunks no larger than
        /// ReadBufferSize. For each non-empty chunk it raises DataReceivedProgress with the chunk's
        /// length, then DataReceived with a copy of its bytes. Read failures become ConnectionError
        /// events rather than escaping this async void handler.
        /// </summary>
        private async void DataReceiver(object sender, SerialDataReceivedEventArgs eventArgs)
        {
            string portName = SerialConfig.Channel.Id;

            if (eventArgs.EventType == SerialData.Eof)
                Log.Write($"{portName}: DeviceCommSerial.DataReceivedHandler: Warning. Eof received.", LogLevel.Warning);

            // Reads go to the port that raised the event, taken from sender.
            if (!(sender is SerialPort comPort))
            {
                Log.Write($"{portName}: DeviceCommSerial.DataReceivedHandler: Error. The data event has been call with a null serial port.", LogLevel.Error);
                return;
            }

            await ReceiveSync.WaitAsync().ConfigureAwait(false);
            try
            {
                int bufferSize = ComPort.ReadBufferSize;
                // One buffer is reused for every chunk in this call, which is why each chunk is
                // copied into a fresh array before subscribers receive it.
                byte[] buffer = new byte[bufferSize];
                do
                {
                    int bytesAvailable = comPort.BytesToRead;
                    // Example: with a ReadBufferSize of 4096 and 5000 bytes waiting, the first
                    // pass asks for 4096 and the loop runs again for the rest. Read may return
                    // fewer bytes than requested.
                    int bytesRead = await Task.Run(() => comPort.Read(buffer, 0, bytesAvailable > bufferSize ? bufferSize : bytesAvailable)).ConfigureAwait(false);
                    // In a do-while loop, continue jumps to the BytesToRead test, so an empty read
                    // either ends the loop or starts another pass.
                    if (bytesRead == 0)
                        continue;

                    // Both raisers are awaited, so subscribers see progress before data, and
                    // chunks arrive in read order.
                    await OnDataReceivedProgressAsync(bytesRead).ConfigureAwait(false);

                    byte[] data = new byte[bytesRead];
                    for (int i = 0; i < bytesRead; i++)
                        data[i] = buffer[i];
                    Log.Write($"{portName}: R: {DataConverters.ToEscapedString(data)}", LogLevel.Communication);
                    await OnDataReceivedAsync(data).ConfigureAwait(false);
                }
                while (comPort.BytesToRead != 0);
            }
            catch (InvalidOperationException ex)
            {
                await OnConnectionErrorAsync(ConnectionErrorType.InvalidState, "The specified port is not open. " + ex.Message).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Any other failure inside the read loop is reported as Unexpected.
                await OnConnectionErrorAsync(ConnectionErrorType.Unexpected, "Invalid parameters was passed to the Read method. " + ex.Message).ConfigureAwait(false);
            }
            finally
            {
                ReceiveSync.Release();
            }
        }


        /// <summary>
        /// Raises ConnectionError with the same message before returning the failure, so event
        /// subscribers and the caller both see it.
        /// </summary>
        private async Task<NorlaZa.IResult> GetFailedResultAsync(ConnectionErrorType errorType, string errorMessage)
        {
            await OnConnectionErrorAsync(errorType, errorMessage).ConfigureAwait(false);
            return Result.Failure(errorMessage);
        }


        /// <summary>
        /// Maps the SerialError to a description, logs it, and raises ConnectionError synchronously
        /// on the port's event thread, always with InvalidState.
        /// </summary>
        private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            string description;
            switch (e.EventType)
            {
                case SerialError.RXOver:
                    description = "An input buffer overflow has occurred. There is either no room in the input buffer, or a character was received after the end-of-file (EOF) character.";
                    break;
                case SerialError.Overrun:
                    description = "A character-buffer overrun has occurred. The next character is lost.";
                    break;
                case SerialError.RXParity:
                    description = "The hardware detected a parity error.";
                    break;
                case SerialError.Frame:
                    description = "The hardware detected a framing error.";
                    break;
                case SerialError.TXFull:
                    description = "The application tried to transmit a character, but the output buffer was full.";
                    break;
                default:
                    description = "Undocumented.";
                    break;
            }
            Log.Write($"{SerialConfig.Channel.Id}: DeviceCommSerial.OnErrorReceived: Type: '{e.EventType.ToString()}', Description: {description.ToQuoted()}.", LogLevel.Error);
            ConnectionErrorEventHandler errorEvent = ConnectionError;
            errorEvent?.Invoke(this, new ConnectionErrorEventArgs(ConnectionErrorType.InvalidState, description));
        }

        /// <summary>
        /// Only logs the pin change at Information level; no event is raised.
        /// </summary>
        private void OnPinChanged(object sender, SerialPinChangedEventArgs e)
        {
            string description;
            switch (e.EventType)
            {
                case SerialPinChange.CtsChanged:
                    description = "The Clear to Send (CTS) signal changed state. This signal is used to indicate whether data can be sent over the serial port.";
                    break;
                case SerialPinChange.DsrChanged:
                    description = "The Data Set Ready (DSR) signal changed state. This signal is used to indicate whether the device on the serial port is ready to operate.";
                    break;
                case SerialPinChange.CDChanged:
                    description = "The Carrier Detect (CD) signal changed state. This signal is used to indicate whether a modem is connected to a working phone line and a data carrier signal is detected.";
                    break;
                case SerialPinChange.Ring:
                    description = "A ring indicator was detected.";
                    break;
                case SerialPinChange.Break:
                    description = "A break was detected on input.";
                    break;
                default:
                    description = "Undocumented.";
                    break;
            }
            Log.Write($"{SerialConfig.Channel.Id}: DeviceCommSerial.OnPinChanged: Type: {e.EventType.ToString()}, Description: {description}", LogLevel.Information);
        }

        
        /// <summary>
        /// Handlers run on a thread-pool task that the caller awaits. A handler that throws faults
        /// the returned task, so the exception reaches the caller at the await.
        /// </summary>
        private Task OnConnectionStatusChangedAsync(bool connected, string errorMessage = null)
        {
            return Task.Run(() =>
            {
                // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
                // between the check and the call.
                ConnectionStatusEventHandler statusEvent = ConnectionStatusChanged;
                statusEvent?.Invoke(this, new ConnectionStatusEventArgs(connected, errorMessage));
            });
        }

        /// <summary>
        /// Same pattern as OnConnectionStatusChangedAsync, used by GetFailedResultAsync and
        /// DataReceiver.
        /// </summary>
        private Task OnConnectionErrorAsync(ConnectionErrorType error, string errorMessage)
        {
            return Task.Run(() =>
            {
                ConnectionErrorEventHandler errorEvent = ConnectionError;
                errorEvent?.Invoke(this, new ConnectionErrorEventArgs(error, errorMessage));
            });
        }

        /// <summary>
        /// Reports the byte count of one chunk, raised just before that chunk's data.
        /// </summary>
        private Task OnDataReceivedProgressAsync(int dataBytesReceived)
        {
            return Task.Run(() =>
            {
                DataReceivedProgressEventHandler progressEvent = DataReceivedProgress;
                progressEvent?.Invoke(this, new DataReceivedProgressEventArgs(dataBytesReceived));
            });
        }

        /// <summary>
        /// Each call receives a fresh array built by DataReceiver, so subscribers may keep it after
        /// the next chunk arrives.
        /// </summary>
        private Task OnDataReceivedAsync(IReadOnlyList<byte> data)
        {
            return Task.Run(() =>
            {
                DataReceivedEventHandler dataEvent = DataReceived;
                dataEvent?.Invoke(this, new DataReceivedEventArgs(data));
            });
        }
    }
}
