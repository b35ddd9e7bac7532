using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;
using DeviceFramework.Data;
using System.IO.Ports;

namespace DeviceFramework.Communications
{
    /// <summary>
    /// Represents an object to connect to the device using serial port ( COM )
    /// </summary>
    public class DeviceCommSerial : IDeviceComm, IDisposable
    {
        #region Private fields

        private readonly Object _isFlushingDataLock = new Object();
        private bool _isFlushingData;

        #endregion

        #region Private properties

        /// <summary>
        /// Gets or sets the serial data received semaphore
        /// </summary>
        private SemaphoreSlim DataReceivedSemaphore
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the logger object used to log requests and responses information
        /// </summary>
        private ILogger Log
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the serial port configuration
        /// </summary>
        private SerialPortConfig SerialConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the buffer used to collect all the bytes received from the remote device
        /// </summary>
        private LockingList<Byte> ReceivedDataBuffer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the serial port object
        /// </summary>
        private SerialPort ComPort
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the method that checks if the received bytes are enough to notify the listener
        /// </summary>
        private Func<Object, Boolean> IsImmediateResponse
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the event that is signaled when data are received during the flush
        /// </summary>
        private AutoResetEvent DataReceivedDuringFlush
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the flag that specifies if data are in the process of flushing
        /// </summary>
        private Boolean IsFlushingData
        {
            get
            {
                Boolean isFlushingData = false;

                // Read from the read and timer threads while Flush sets it, hence the lock.
                lock (_isFlushingDataLock)
                {
                    isFlushingData = _isFlushingData;
                }

                return isFlushingData;
            }

            set
            {
                lock (_isFlushingDataLock)
                {
                    _isFlushingData = value;
                }
            }
        }

        /// <summary>
        /// Gets the serial silence timer to verify that the response as a whole was received
        /// </summary>
        private EventTimer SerialSilenceTimer
        {
            get;
            set;
        }

        /// <summary> 
        /// Gets the communication device connection status
        /// </summary>
        public Boolean IsConnected 
        { 
            get 
            {
                return ComPort != null && ComPort.IsOpen;
            } 
        }

        /// <summary>
        /// Gets the value specifying how long the communication object should wait to receive the data before exiting the block
        /// </summary>
        public Int32 DataReadTimeout
        {
            get
            {
                return SerialConfig.DataReadTimeout;
            }
        }

        /// <summary>
        /// Get the communication channel used to communicate to the device
        /// </summary>
        public CommunicationChannel Channel
        {
            get;
            set;
        }

        #endregion

        #region Public events

        /// <summary>
        /// Event to indicate that the device replied with data bytes
        /// </summary>
        public event DataReceivedEventHandler DataReceived;

        /// <summary>
        /// Occurs when connection status has been changed
        /// </summary>
        public event ConnectionStatusEventHandler ConnectionStatusChanged;

        /// <summary>
        /// Occurs when current connection has got an error
        /// </summary>
        public event ConnectionErrorEventHandler ConnectionError;

        /// <summary>
        /// Occurs each time the data read loop is iterated during the request
        /// </summary>
        public event DataReceivedProgressEventHandler DataReceivedProgress;


        #endregion


        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serialConfig">The Serial port configuration object</param>
        /// <param name="logger">The logger instance where all the diagnostic messages are stored</param>
        /// <exception cref="ArgumentException">Exception is thrown if the serial port configuration object is incorrect</exception>
        public DeviceCommSerial(SerialPortConfig serialConfig, ILogger logger = null)
        {
            Log = logger ?? Loggers.Void;

            DataReceivedSemaphore = new SemaphoreSlim(1, 1);

            // A bad configuration makes the constructor throw before SerialConfig is stored or any
            // port exists.
            ValidateConfiguration(serialConfig);

            SerialConfig = serialConfig;

            SerialSilenceTimer = new EventTimer(SerialConfig.DataReadTimeout, OnSerialSilenceOccured);

            DataReceivedDuringFlush = new AutoResetEvent(false);

            // A channel without a name is replaced by one built from the port name, e.g. Id and
            // Name 'COM3'.
            Channel = (SerialConfig.Channel == null || String.IsNullOrEmpty(SerialConfig.Channel.Name))
                ? new CommunicationChannel() { Id = SerialConfig.PortName, Name = SerialConfig.PortName, Description = "Serial port." }
                : SerialConfig.Channel;

            ReceivedDataBuffer = new LockingList<Byte>();

            // Every append to the buffer goes through OnDataAddedToBuffer, which decides between
            // notifying now and waiting for silence.
            ReceivedDataBuffer.ItemsAdded += OnDataAddedToBuffer;
        }

        /// <summary>
        /// Verifies that all the serial port configuration parameters are correct
        /// </summary>
        /// <param name="config">Serial port configuration parameters</param>
        /// <exception cref="ArgumentException">Exception is thrown if the serial port configuration parameter is incorrect</exception>
        private void ValidateConfiguration(SerialPortConfig config)
        {
            // A null config raises ArgumentException, not ArgumentNullException.
            if (config == null)
                throw new ArgumentException("Invalid SerialPortConfig object, the configuration cannot be null.", "config");

            // Only these values pass, so for example 4800 baud or 7 data bits is rejected before
            // any port is created.
            Int32[] supportedBauds = new Int32[] { 9600, 14400, 19200, 38400, 57600, 115200 };
            Int32[] supportedDataBits = new Int32[] { 8 };
            StopBits[] supportedStopBits = new StopBits[] { StopBits.One, StopBits.Two };
            Parity[] supportedParity = new Parity[] { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
            Handshake[] supportedHandshakes = new Handshake[] { Handshake.None, Handshake.RequestToSend };

            String portName = config.PortName;

            // A length of 4 to 6 allows 'COM1' through 'COM256'. The prefix check ignores case, so
            // 'com3' passes.
            if (portName == null || !portName.StartsWith("COM", StringComparison.OrdinalIgnoreCase) || (portName.Length < 4 || portName.Length > 6))
                throw new ArgumentException(String.Format("Invalid serial port name '{0}', the port names should follow the format 'COMX' where X is the number 1-256", portName ?? "null"));

            Int32 portNumber;

            // The text after 'COM' must parse as Int32, be nonzero and not exceed 256. 'COM3'
            // yields 3, while 'COM0' and 'COM300' are rejected.
            if (!Int32.TryParse(portName.Substring(3), out portNumber) || portNumber == 0 || portNumber > 256)
                throw new ArgumentException(String.Format("Invalid serial port name '{0}', the port name should follow the format 'COMX' where X is the number 1-256", portName));

            if (!supportedBauds.Contains(config.BaudRate))
                throw new ArgumentException(String.Format("Invalid serial port baud rate '{0}', the supported port baud rates is {1}", config.BaudRate, String.Join(", ", supportedBauds)));

            if (!supportedDataBits.Contains(config.DataBits))
                throw new ArgumentException(String.Format("Invalid serial port data bit '{0}', the supported port data bits is {1}", config.DataBits, String.Join(", ", supportedDataBits)));

            if (!supportedStopBits.Contains(config.StopBits))
                throw new ArgumentException(String.Format("Invalid serial port stop bit '{0}', the supported port stop bits is {1}", config.StopBits, String.Join(", ", supportedStopBits)));

            if (!supportedParity.Contains(config.Parity))
                throw new ArgumentException(String.Format("Invalid serial port parity '{0}', the supported port parities is {1}", config.Parity, String.Join(", ", supportedParity)));

            if (!supportedHandshakes.Contains(config.Handshake))
                throw new ArgumentException(String.Format("Invalid serial port handshake '{0}', the supported port handshakes is {1}", config.Handshake, String.Join(", ", supportedHandshakes)));

            // 0 is accepted and means listeners are notified after every received chunk instead of
            // waiting for silence.
            if (config.DataReadTimeout < 0 || config.DataReadTimeout > 60000)
                throw new ArgumentException(String.Format("Invalid value '{0}' of ReadTimeout, the value must be in a range 1-60,000.", config.DataReadTimeout));
        }

        /// <summary>
        /// Event handler to invoke on serial port error received
        /// </summary>
        private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            String description;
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

            Log.Write(String.Format("{2}: DeviceCommSerial.OnErrorReceived: Type: '{0}', Description: '{1}'.", e.EventType, description, SerialConfig.PortName), LogLevel.Error);

            // Driver errors are reported as InvalidState, while read failures in OnConnectionError
            // use InvalidConfiguration.
            if (ConnectionError != null)
                ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.InvalidState, description));
        }

        /// <summary>
        /// Event handler to invoke on pin status changed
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
                case SerialPinChange.Ring: description = "A ring indicator was detected.";
                    break;

                case SerialPinChange.Break: description = "A break was detected on input.";
                    break;

                default:
                    description = "Undocumented.";
                    break;
            }


            // Pin changes are only logged at Information level; no event is raised.
            Log.Write(String.Format("{2}: DeviceCommSerial.OnPinChanged: Type: {0}, Description: {1}.", e.EventType, description, SerialConfig.PortName), LogLevel.Information);
        }

        /// <summary>
        /// Release resources backing the object
        /// </summary>
        public void Dispose()
        {
            if (SerialSilenceTimer != null)
            {
                SerialSilenceTimer.Dispose();
                // Each member is nulled after disposal so a second Dispose call skips it.
                SerialSilenceTimer = null;
            }

            if (ComPort != null)
            {
                // Disposing the port also closes it; no ConnectionStatusChanged event is raised
                // here.
                ComPort.Dispose();
                ComPort = null;
            }

            if (DataReceivedDuringFlush != null)
            {
                DataReceivedDuringFlush.Dispose();
                DataReceivedDuringFlush = null;
            }

            DataReceivedSemaphore.Dispose();
        }

        /// <summary>
        /// Handler of the data received event
        /// </summary>
        private void DataReceivedHandler(Object sender, SerialDataReceivedEventArgs eventArgs)
        {

            try
            {
                var eventType = eventArgs.EventType;

                //This function should be called sequentially so the reseived bytes will be added to the buffer in correct order
                DataReceivedSemaphore.Wait();

                SerialPort port = sender as SerialPort;

                try
                {
                    ReadAll(port);
                }
                catch (InvalidOperationException ex)
                {
                    OnConnectionError(port, "The specified port is not open", ex.Message);
                }
                catch (Exception ex)
                {
                    OnConnectionError(port, "Invalid parameters was passed to the Read method", ex.Message);
                }
            }
            finally
            {
                DataReceivedSemaphore.Release();
            }
        }

        /// <summary>
        /// Reads all the bytes available from the COM port
        /// </summary>
        /// <param name="comPort">COM port to read</param>
        private void ReadAll(SerialPort comPort)
        {
            // Each read is capped at ReadBufferSize, the size of readBuffer. With a 4096-byte
            // buffer and 5000 bytes pending, the first pass requests 4096 and the loop picks up
            // the rest.
            Int32 maxBytesToRead = ComPort.ReadBufferSize;
            Byte[] readBuffer = new Byte[ComPort.ReadBufferSize];

            //As the event of reading bytes from input stream seems to be called not in continuous manner reading should be iterated in the loop to obtain all the bytes

            do
            {
                Int32 bytesToRead = comPort.BytesToRead;
                int bytesToReadIteration = bytesToRead > maxBytesToRead ? maxBytesToRead : bytesToRead;

                Int32 readedBytesNumber = comPort.Read(readBuffer, 0, bytesToReadIteration);

                //It seems that sometimes you can receive the dataReceived event with zero bytes to read
                if (readedBytesNumber != 0)
                {
                    Log.Write(String.Format("{0}: R: {1}", SerialConfig.PortName, DataConverters.ToEscapedString(readBuffer.Take(readedBytesNumber).ToArray())), LogLevel.Communication);

                    // Only the first readedBytesNumber entries are valid; the rest of readBuffer
                    // may hold bytes from an earlier pass.
                    ReceivedDataBuffer.AddRange(readBuffer, readedBytesNumber);
                }

            } while (comPort.BytesToRead != 0);
        }

        /// <summary>
        /// Raises error event to notify the user
        /// </summary>
        /// <param name="serialPort">The Serial port which generated the error event</param>
        /// <param name="errorDescription">The description of the error</param>
        /// <param name="exceptionMessage">The message of the exception which occurred during the operation</param>
        private void OnConnectionError(SerialPort serialPort, string errorDescription, string exceptionMessage)
        {
            String fullErrorDescription = String.Format("Error: Unable to read from the port '{0}'. {1}. Error message: '{2}'.", serialPort.PortName, errorDescription, exceptionMessage);

            Log.Write(fullErrorDescription, LogLevel.Error);

            if (ConnectionError == null)
                return;

            ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.InvalidConfiguration, fullErrorDescription));
        }

        /// <summary>
        /// With DataReadTimeout 0, listeners are notified after every chunk added to the buffer.
        /// Otherwise each chunk calls Start on the silence timer, unless IsImmediateResponse
        /// already accepts the bytes. That predicate is given the whole accumulated buffer, not
        /// only the new chunk.
        /// </summary>
        private void OnDataAddedToBuffer(object sender, CountChangedEventArgs eventArgs)
        {
            //The listener is notified immediately if no read timeout is set or immediate response function has returned true
            if (SerialConfig.DataReadTimeout == 0 || (IsImmediateResponse != null && IsImmediateResponse(ReceivedDataBuffer.ToArray())))
                DataReceivedInvoke();
            else
                SerialSilenceTimer.Start();
        }

        /// <summary>
        /// Occurs if there was a silence for the specified amount of time
        /// </summary>
        /// <param name="signaledTime">Time the silence reached</param>
        private void OnSerialSilenceOccured(DateTime signaledTime)
        {
            // Wait(0) keeps the timer thread from blocking. If a read or a flush holds the
            // semaphore, this silence tick is skipped, and bytes added later start the timer again
            // through OnDataAddedToBuffer.
            if (!DataReceivedSemaphore.Wait(0))
                return;

            try
            {
                SerialSilenceTimer.Stop(true);

                DataReceivedInvoke();
            }
            finally
            {
                DataReceivedSemaphore.Release();
            }
        }

        /// <summary>
        /// Invokes the DataReceived event handler
        /// </summary>
        private void DataReceivedInvoke()
        {
            //Do ot raise event if the incoming data are discarded purposefully
            if (IsFlushingData)
                return;

            //Check if someone is listening to the event
            var dataReceived = DataReceived;
            if (dataReceived == null)
                return;

            //Notify listener that the data are ready
            var buffer = ReceivedDataBuffer;
            // No event is raised for an empty buffer, for example when ClearReceivedData emptied
            // it before the silence timer fired.
            if (buffer == null || buffer.Count == 0)
                return;

            // Listeners get everything accumulated since the last ClearReceivedData or Flush, not
            // only the newest bytes. Nothing here removes bytes, so the buffer keeps growing until
            // one of those empties it.
            dataReceived(this, new DataReceivedEventArgs(buffer.ToArray()));
        }

        /// <summary>
        /// Clears the specified from the buffer amount of bytes
        /// </summary>
        /// <param name="clearBytesCount"></param>
        /// <returns>The number of bytes are cleared</returns>
        public Int32 ClearReceivedData(Object clearBytesCount)
        {
            Int32 bufferBytesCount = ReceivedDataBuffer.Count;

            // clearBytesCount must be a boxed Int32; any other type makes this cast throw
            // InvalidCastException.
            Int32 clearCount = (Int32)clearBytesCount;

            // With 10 bytes buffered, a request for 4 removes the first 4. A request for 20 logs a
            // warning, clears everything and returns 10. Int32.MaxValue clears everything without
            // the warning.
            if (clearCount <= bufferBytesCount)
            {
                return ReceivedDataBuffer.RemoveStart((Int32)clearBytesCount);
            }
            else
            {
                if (clearCount != Int32.MaxValue)
                    Log.Write(String.Format("{2}: DeviceCommSerial.ClearReceivedData: Warning. Call to clear the buffer specify that {0:N0} bytes have to be cleaned, but the size of the buffer is {1:N0} that is less. All bytes will be cleared.", clearCount, ReceivedDataBuffer.Count, SerialConfig.PortName), LogLevel.Warning);

                ReceivedDataBuffer.Clear();
                return bufferBytesCount;
            }
        }

        /// <summary>
        /// Flushes the pending bytes received from the device to provide a decent start to the next request
        /// </summary>
        public void Flush()
        {
            // Flush, the serial read handler and the silence timer all share this single-slot
            // semaphore, so a flush never interleaves with a read that appends to the buffer. The
            // semaphore is not reentrant. A DataReceived listener raised from the silence timer
            // already runs under it, so calling Flush from that listener on the same thread would
            // wait forever.
            DataReceivedSemaphore.Wait();

            try
            {
                //Let all other functions know that data are no longer needed
                IsFlushingData = true;

                //Obviously the com port maybe not be there
                if (ComPort == null)
                    return;

                //Unsubscribe the data during the flush so we won't couple the events
                UnsubscribeSerialEvents();

                try
                {
                    // Stopped because the bytes it was timing are about to be discarded.
                    SerialSilenceTimer.Stop(true);

                    // Waits until the device goes quiet, so replies still in flight are read and
                    // discarded here instead of landing in the next response. The normal read handler
                    // was unsubscribed just before this, so the flush handler is the only reader of
                    // the port.
                    DiscardDataWaitForSilence();

                    //Discard everything received
                    ComPort.BaseStream.Flush();
                    // The input buffer is discarded after the quiet wait, so nothing from that window
                    // survives. The output buffer is dropped too, so unsent bytes from an earlier
                    // request are not transmitted.
                    ComPort.DiscardInBuffer();
                    ComPort.DiscardOutBuffer();
                }
                finally
                {
                    //Subcribe back to the event
                    SubscribeSerialEvents();
                }

                // Emptied last so the next response starts at index 0 of the buffer.
                ReceivedDataBuffer.Clear();
            }
            finally
            {
                // Reset in finally, including the early return when no port exists. Otherwise
                // DataReceivedInvoke would suppress every later notification.
                IsFlushingData = false;

                DataReceivedSemaphore.Release();
            }
        }

        /// <summary>
        /// Ensures that the flush operation has completed and there is no more data or no more data arrives for the specified amount of time
        /// </summary>
        private void DiscardDataWaitForSilence()
        {
            // A zero or negative SilenceIntervalToFlush skips the quiet wait entirely. Flush then
            // only discards what the driver holds at that moment.
            if (SerialConfig.SilenceIntervalToFlush <= 0)
                return;

            ComPort.DataReceived += OnDataReceivedDuringFlush;

            try
            {
                Boolean isDataReceivedDuringInterval;
                Stopwatch waited = Stopwatch.StartNew();

                do
                {
                    // WaitOne returns true whenever the flush handler completed a read during the
                    // interval. The loop therefore ends after one full interval with no data, or
                    // once ten intervals have passed in all, so a device that streams without
                    // pause (bytes every 50 ms with a 100 ms interval) cannot hold the flush and
                    // its semaphore forever; what it sent is discarded by the caller.
                    isDataReceivedDuringInterval = DataReceivedDuringFlush.WaitOne(SerialConfig.SilenceIntervalToFlush);
                }
                while (isDataReceivedDuringInterval && waited.ElapsedMilliseconds < 10L * SerialConfig.SilenceIntervalToFlush);
            }
            finally
            {
                // Removed in finally so the discarding handler never stays attached after Flush,
                // even if the wait throws.
                ComPort.DataReceived -= OnDataReceivedDuringFlush;
            }
        }

        /// <summary>
        /// Event handler used during flush to check that no data are coming for the specified amount of time
        /// </summary>
        private void OnDataReceivedDuringFlush(Object sender, SerialDataReceivedEventArgs eventArgs)
        {
            Int32 maxBytesToRead = ComPort.ReadBufferSize;
            Byte[] readBuffer = new Byte[ComPort.ReadBufferSize];

            do
            {
                Int32 bytesToRead = ComPort.BytesToRead;

                if (bytesToRead > maxBytesToRead)
                    bytesToRead = maxBytesToRead;

                Int32 readedBytesNumber;

                //This functions is called during the flush and many exceptions may occur

                try
                {
                    // A failed read skips straight to the loop condition without signalling. It
                    // neither extends the quiet wait nor ends the loop while bytes are still
                    // pending.
                    readedBytesNumber = ComPort.Read(readBuffer, 0, bytesToRead);
                }
                catch (Exception)
                {
                    continue;
                }

                // Signalled even when zero bytes were read, so that still counts as activity and
                // restarts the quiet interval.
                DataReceivedDuringFlush.Set();

                //It seems that sometimes can receive the dataReceived event with zero bytes to read
                if (readedBytesNumber != 0)
                    Log.Write(String.Format("{0}: Flushing: {1}", SerialConfig.PortName, DataConverters.ToEscapedString(readBuffer.Take(readedBytesNumber).ToArray())), LogLevel.Communication);

            } while (ComPort.BytesToRead != 0);
        }

        /// <summary>
        /// Discovers the list of serial ports available on the device
        /// </summary>
        public List<CommunicationChannel> DiscoverCommunicationChannels()
        {
            String[] allPortNames;

            try
            {
                allPortNames = SerialPort.GetPortNames();
            }
            catch (Exception exception)
            {
                String message = String.Format("Failed to obtain COM port names by calling 'SerialPort.GetPortNames();', error message '{0}'.", exception.Message);
                // Only the message of the original exception is kept.
                throw new ApplicationException(message);
            }

            List<String> comMatchingDescriptions = new List<String>();

            using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_PnPEntity"))
            {
                try
                {
                    foreach (ManagementBaseObject device in searcher.Get())
                    {
                        if (!(device is ManagementObject))
                            continue;

                        Object descriptionObj = device["Caption"];

                        if (descriptionObj == null)
                            continue;

                        String description = descriptionObj.ToString();

                        // Only captions containing '(COM' are kept; all other devices are ignored.
                        if (description.Contains("(COM"))
                            comMatchingDescriptions.Add(description);
                    }
                }
                catch (Exception exception)
                {
                    // A WMI failure is only logged. Ports are still returned, with any
                    // descriptions collected before the failure and empty ones for the rest.
                    Log.Write(String.Format("Warning: Failed to obtain the descriptions for the COM ports. Message: '{0}'.", exception.Message), LogLevel.Warning);
                }
            }

            // A port matches a caption containing its name in parentheses, so 'COM1' matches
            // '(COM1)' but not '(COM10)'. The first match wins, and without a match the
            // description is an empty string.
            return
                allPortNames.Select(portName =>
                    new CommunicationChannel
                    {
                        Id = portName,
                        Name = portName,
                        Description = comMatchingDescriptions.FirstOrDefault(devDesc => devDesc.Contains(String.Format("({0})", portName))) ?? ""
                    }).
                ToList();
        }

        /// <summary>
        /// Opens the COM port.
        /// </summary>
        /// <returns>Depending on the operation status the connection result will be returned</returns>
        public ConnectionResult Connect()
        {
            if (ComPort == null)
            {
                // The port is created and subscribed only once. After Disconnect it stays
                // non-null, so a later Connect reopens the same object without subscribing a
                // second time. If Open throws, ComPort also stays set and the next Connect simply
                // retries Open.
                ComPort = SerialConfig.CreateSerialPort();

                SubscribeSerialEvents();
            }
            else if (ComPort.IsOpen)
            {
                // An already open port is reported as Connected without a Flush, so pending input
                // is left as it is.
                return RaiseConnectionStatusChanged(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), "Warning: Trying to open the port that is already in the opened state. Call is ignored.", ConnectionErrorType.None, ConnectionStatusType.Connected);
            }

            try
            {
                ComPort.Open();
                // Flushing right after opening drops input left in the driver from before the
                // connection. Flush needs ComPort to be set.
                Flush();
                return RaiseConnectionStatusChanged(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), null, ConnectionErrorType.None, ConnectionStatusType.Connected);
            }
            catch (UnauthorizedAccessException ex)
            {
                return InvokeConnectionError(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), String.Format("The port is already in use. {0}", ex.Message), ConnectionErrorType.AccessDenied, ConnectionStatusType.Disconnected);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so it must be caught
                // before the ArgumentException branch or it would be reported as NotSupported.
                return InvokeConnectionError(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), String.Format("Unable to open the port '{0}'. One of the port configuration parameters is incorrect. {1}", ComPort.PortName, ex.Message), ConnectionErrorType.InvalidConfiguration, ConnectionStatusType.Disconnected);
            }
            catch (System.IO.IOException ex)
            {
                return InvokeConnectionError(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), String.Format("Unable to open the port '{0}'. {1}", ComPort.PortName, ex.Message), ConnectionErrorType.InvalidState, ConnectionStatusType.Disconnected);
            }
            catch (ArgumentException ex)
            {
                return InvokeConnectionError(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), String.Format("Unable to open the port '{0}'. {1}", ComPort.PortName, ex.Message), ConnectionErrorType.NotSupported, ConnectionStatusType.Disconnected);
            }
            catch (Exception ex)
            {
                return InvokeConnectionError(String.Format("{0}: DeviceCommSerial.Connect", SerialConfig.PortName), String.Format("Unable to open the port '{0}'. {1}", ComPort.PortName, ex.Message), ConnectionErrorType.Unexpected, ConnectionStatusType.Disconnected);
            }
        }

        /// <summary>
        /// Subscribes to the serial port events
        /// </summary>
        private void SubscribeSerialEvents()
        {
            ComPort.DataReceived += DataReceivedHandler;

            ComPort.PinChanged += OnPinChanged;

            ComPort.ErrorReceived += OnErrorReceived;
        }

        /// <summary>
        /// Unsubscribes from the serial port events
        /// </summary>
        private void UnsubscribeSerialEvents()
        {
            ComPort.DataReceived -= DataReceivedHandler;

            ComPort.PinChanged -= OnPinChanged;

            ComPort.ErrorReceived -= OnErrorReceived;
        }

        /// <summary>
        /// Closes the COM port.
        /// </summary>
        public ConnectionResult Disconnect()
        {
            if (ComPort == null)
                return RaiseConnectionStatusChanged(String.Format("{0}: DeviceCommSerial.Disconnect", SerialConfig.PortName), "Warning, calling Disconnect on the disposed serial port object. Call is ignored.", ConnectionErrorType.None, ConnectionStatusType.Disconnected);

            if (!ComPort.IsOpen)
                return RaiseConnectionStatusChanged(String.Format("{0}: DeviceCommSerial.Disconnect", SerialConfig.PortName), "Warning, calling Disconnect on the serial port that is closed. Call is ignored.", ConnectionErrorType.None, ConnectionStatusType.Disconnected);

            try
            {
                // The port object and its event subscriptions are kept so that Connect can reopen
                // it.
                ComPort.Close();

                if (ComPort.IsOpen)
                    throw new ApplicationException("Port is still open after the close attempt");

                return RaiseConnectionStatusChanged(String.Format("{0}: DeviceCommSerial.Disconnect", SerialConfig.PortName), null, ConnectionErrorType.None, ConnectionStatusType.Disconnected);
            }
            catch (System.IO.IOException ex)
            {
                return InvokeConnectionError(String.Format("{0}: DeviceCommSerial.Disconnect", SerialConfig.PortName), String.Format("Unable to close the port '{0}'. The port is in an invalid state. Try to repeat the action or restart the program. Error: '{1}'", ComPort.PortName, ex.Message), ConnectionErrorType.InvalidState, ConnectionStatusType.Invalid);
            }
        }

        /// <summary>
        /// Raises the ConnectionStatusChanged event
        /// </summary>
        /// <param name="callerName">Method name where the event was raised</param>
        /// <param name="errMsg">Detaledl error message</param>
        /// <param name="errorType">Connection error type</param>
        /// <param name="status">Current connection status</param>
        private ConnectionResult RaiseConnectionStatusChanged(String callerName, string errMsg, ConnectionErrorType errorType, ConnectionStatusType status)
        {
            var connectionResult = new ConnectionResult { Error = errorType, Status = status, ErrorMessage = errMsg};

            if (errMsg != null)
                Log.Write(callerName + ": " + errMsg, DeviceFramework.Logging.LogLevel.Error);

            // The status text is taken from IsConnected at the moment of raising, not from the
            // status argument.
            if (ConnectionStatusChanged != null)
                ConnectionStatusChanged(this, new ConnectionStatusEventArgs(status, ConnectionStatus));

            return connectionResult;
        }

        /// <summary>
        /// Raises the ConnectionError event
        /// </summary>
        /// <param name="errorType">Error type</param>
        /// <param name="callerName">Method name reported error</param>
        /// <param name="errMsg">Detaled error message</param>
        /// <param name="status">Current connection status</param>
        private ConnectionResult InvokeConnectionError(string callerName, string errMsg, ConnectionErrorType errorType, ConnectionStatusType status)
        {
            var connectionResult = new ConnectionResult { Error = errorType, Status = status, ErrorMessage = errMsg };

            if (errMsg != null)
                Log.Write(callerName + ": " + errMsg, DeviceFramework.Logging.LogLevel.Error);

            if (ConnectionError != null)
                ConnectionError(this, new ConnectionErrorEventArgs(errorType, errMsg));

            return connectionResult;
        }

        /// <summary>
        /// Closes the Serial port and opens it again
        /// </summary>
        public ConnectionResult Reconnect()
        {
            ConnectionResult disconnectionResult = Disconnect();

            // Disconnect on a port that is already closed or was never created returns Error None,
            // so Connect still runs. Only a failed close stops here.
            if (disconnectionResult.Error != ConnectionErrorType.None)
                return disconnectionResult;

            return Connect();
        }

        /// <summary>
        /// Gets the textual description of the Connection status
        /// </summary>
        public String ConnectionStatus
        {
            get
            {
                return IsConnected ? "Connected" : "Disconnected";
            }
        }

        /// <summary>
        /// Sends the data to the device.
        /// </summary>
        /// <param name="data">
        /// Data to be sent to the device.
        /// </param>
        /// <param name="isImmediateResponse">The event which specifies if the response has been received</param>
        public void SendData(object data, Func<Object, Boolean> isImmediateResponse = null)
        {
            // Stored before any check, so even a rejected or failed send replaces the predicate
            // used for the next reply. Omitting it sets it to null, which leaves only the silence
            // timer or a zero timeout to raise DataReceived.
            IsImmediateResponse = isImmediateResponse;

            if (ComPort == null || !IsConnected)
            {
                String errMsg = "Trying to send bytes to the closed port. Open the port and try again.";

                Log.Write(String.Format("{1}: DeviceCommSerial.SendData: Error. {0}", errMsg, SerialConfig.PortName), LogLevel.Error);

                if (ConnectionError != null)
                    ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.InvalidState, errMsg));

                return;
            }

            byte[] dataToSend;
            // Only a single Byte or a byte[] is accepted. Anything else, including null, is
            // reported through the log and ConnectionError, and nothing is thrown to the caller.
            if (data is Byte)
                dataToSend = new Byte[] { (Byte)data };
            else
            {
                dataToSend = data as byte[];
                if (dataToSend == null)
                {
                    String errMsg = String.Format("Unable to send the object type '{0}' to the device", data != null ? data.GetType().Name : "null");

                    Log.Write(String.Format("{1}: DeviceCommSerial.SendData: Error. {0}", errMsg, SerialConfig.PortName), LogLevel.Error);

                    if (ConnectionError != null)
                        ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.InvalidConfiguration, errMsg));

                    return;
                }
            }

            // An empty array is only logged as a warning; no ConnectionError is raised.
            if (dataToSend.Length == 0)
            {
                Log.Write(String.Format("{0}: DeviceCommSerial.SendData: Warning. The buffer provided to send to the COM port has 0 bytes. Ignoring request.", SerialConfig.PortName), LogLevel.Warning);
                return;
            }

            try
            {
                Log.Write(String.Format("{0}: S: {1}", SerialConfig.PortName, DataConverters.ToEscapedString(dataToSend)), LogLevel.Communication);

                // Write errors never propagate. Each one is logged and raised as ConnectionError.
                ComPort.Write(dataToSend, 0, dataToSend.Length);
            }
            catch (InvalidOperationException ex)
            {

                String errMsg = String.Format("Unable to write to the port '{0}'. The port is not in an opened state. Try to establish the connection first and then repeat the action.", ComPort.PortName);
                Log.Write(String.Format("{2}: DeviceCommSerial.SendData: {0} Exception Message: {1}", errMsg, ex.Message, SerialConfig.PortName), LogLevel.Error);
                if (ConnectionError != null)
                    ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.InvalidState, errMsg));
            }
            catch (TimeoutException ex)
            {
                String errMsg = String.Format("Unable to write to the port '{0}'. The port connection has timed out. Check the device connection and repeat the action.", ComPort.PortName);
                Log.Write(String.Format("{2}: DeviceCommSerial.SendData: {0} Exception Message: {1}", errMsg, ex.Message, SerialConfig.PortName), LogLevel.Error);
                if (ConnectionError != null)
                    ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.ConnectionTimeout, errMsg));
            }
            catch (System.IO.IOException ex)
            {
                string errMsg;
                // Only this HResult gets the write-timeout message. Both messages are raised as
                // ConnectionErrorType.Unexpected.
                if (ex.HResult == -2147024775)
                    errMsg = String.Format("Unable to write to the port '{0}'. Write timeout has occured.", ComPort.PortName);
                else
                    errMsg = String.Format("Unable to write to the port '{0}'. An unexpected IO error has occured.", ComPort.PortName);

                Log.Write(String.Format("{2}: DeviceCommSerial.SendData: {0} Exception Message: {1}", errMsg, ex.Message, SerialConfig.PortName), LogLevel.Error);
                if (ConnectionError != null)
                    ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.Unexpected, errMsg));
            }
            catch (Exception ex)
            {
                String errMsg = String.Format("Unable to write to the port '{0}'. An unexpected error has occured.", ComPort.PortName);
                Log.Write(String.Format("{2}: DeviceCommSerial.SendData: {0} Exception Message: {1}", errMsg, ex.Message, SerialConfig.PortName), LogLevel.Error);
                if (ConnectionError != null)
                    ConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.Unexpected, errMsg));

            }
        }

        protected virtual void OnDataReceivedProgress(int receivedBytesSize, int totalBufferLength)
        {
            var dataReceivedProgressListener = DataReceivedProgress;
            if(dataReceivedProgressListener != null)
                dataReceivedProgressListener(this, new DataReceivedProgressEventArgs(receivedBytesSize, totalBufferLength));
        }
        #endregion
    }
}
