/*
 * Wraps a device communicator so that received bytes are gathered into one shared buffer that
 * callers read from and trim. Incoming chunks are queued one byte at a time by OnCommDataReceived.
 * A background task first discards bytes until the line goes quiet, then groups bytes into
 * messages and appends each to DataBuffer before raising DataReceived. DisposalSync serializes
 * connect, disconnect, send, trimming, queueing and disposal, so none of them overlaps with
 * teardown. Connection status, error and progress events from the wrapped communicator are
 * re-raised with this object as sender.
 */
using System;
using DeviceFramework.CommonTypes;
using NorlaZa;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Threading;
using DeviceFramework.Logging;
using System.Collections.Generic;
using DeviceFramework.Data;
using System.Globalization;
using TaldeTo;

namespace DeviceFramework.Communications
{
    public class BufferedComm : IBufferedComm, IDisposable
    {
        /// <summary>
        /// Binary semaphore (count 1) held by every public operation and by the receive handler;
        /// once Dispose sets Disposed while holding it, every later holder sees the flag and
        /// returns early.
        /// </summary>
        private SemaphoreSlim DisposalSync { get; set; }
        /// <summary>
        /// Guards DataBuffer, which the processor task appends to while ClearReceivedDataAsync and
        /// DisconnectImplAsync remove from it on other threads.
        /// </summary>
        private readonly object _dataBufferSync = new object();
        private object DataBufferSync => _dataBufferSync;
        private bool Disposed { get; set; }
        private ILogger Log { get; set; }
        private IDeviceComm Comm { get; set; }
        private BufferedCommConfig Config { get; set; }
        private CancellationTokenSource DataProcessorCts { get; set; }
        private Task DataProcessorTask { get; set; }
        /// <summary>
        /// Byte-by-byte hand-off from the communicator's receive events to the processor task; it
        /// is unbounded because it wraps a ConcurrentQueue.
        /// </summary>
        private BlockingCollection<byte> DataQueue { get; set; }
        /// <summary>
        /// Bytes that have been delivered but not yet cleared by the consumer, oldest first.
        /// </summary>
        private List<byte> DataBuffer { get; set; }
        
        /// <summary>
        /// Called with the bytes gathered so far; true means they form a complete message that
        /// should be delivered without waiting for more. When null, each byte is delivered on its
        /// own.
        /// </summary>
        public Func<object, bool> IsImmediateResponse { get; set; }
        
        public bool IsConnected => Comm != null && Comm.IsConnected;
        public ICommChannel Channel => Comm?.Channel;
        public ConnectionType ConnectionType { get; private set; }
        
        public event DataReceivedEventHandler DataReceived;
        public event ConnectionStatusEventHandler ConnectionStatusChanged;
        public event ConnectionErrorEventHandler ConnectionError;
        public event DataReceivedProgressEventHandler DataReceivedProgress;

        /// <summary>
        /// Subscribes to the communicator right away, so bytes can be queued before ConnectAsync
        /// starts the processor; Flush later discards them. Loggers.Void is used when no logger is
        /// given.
        /// </summary>
        public BufferedComm(IDeviceComm comm, BufferedCommConfig config, ILogger log)
        {
            Log = log ?? Loggers.Void;
            Comm = comm;
            Config = config;
            ConnectionType = comm.ConnectionType;
            DataQueue = new BlockingCollection<byte>(new ConcurrentQueue<byte>());
            DataBuffer = new List<byte>();
            DisposalSync = new SemaphoreSlim(1, 1);
            
            Comm.DataReceived += OnCommDataReceived;
            Comm.ConnectionStatusChanged += OnConnectionStatusChanged;
            Comm.ConnectionError += OnConnectionError;
            Comm.DataReceivedProgress += OnDataReceivedProgress;
        }
        
        /// <summary>
        /// Stops the processor before unsubscribing and disposing the queue, so the processor task
        /// is no longer reading from DataQueue when it is disposed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                try
                {
                    // NOTE: Use RunSync() here as the caller might be an asynchronous method...
                    AsyncTask.RunSync(DisposalSync.WaitAsync);
                }
                catch
                {
                    // Ignore...
                }

                // NOTE: At this point, no other code that locks on DisposalSync can run anymore...
                if (Disposed)
                    return; // NOTE: Allow to call this method multiple times...
                
                // Cancels and awaits the processor task and disconnects the communicator; failures
                // are swallowed so teardown continues.
                try
                {
                    // Stop data processor...
                    AsyncTask.RunSync<IResult>(async () => await DisconnectImplAsync(CancellationToken.None));
                }
                catch
                {
                    // Ignore...
                }
                
                // Detach from communication provider...
                var comm = Comm;
                // Comm is already null only if an earlier Dispose ran this far and then threw
                // before setting Disposed.
                if (comm != null)
                {
                    comm.DataReceived -= OnCommDataReceived;
                    comm.ConnectionStatusChanged -= OnConnectionStatusChanged;
                    comm.ConnectionError -= OnConnectionError;
                    comm.DataReceivedProgress -= OnDataReceivedProgress;

                    if (comm is IDisposable disposable)
                    {
                        try
                        {
                            disposable.Dispose();
                        }
                        catch
                        {
                            // Ignore...
                        }
                    }

                    Comm = null;
                }
                
                try
                {
                    DataQueue.Dispose();
                }
                catch
                {
                    // Ignore...
                }

                DataQueue = null;
                DataBuffer = null;

                IsImmediateResponse = null;
                Config = null;
                Log = null;
                
                // Set last, so an exception thrown earlier leaves the object open to another
                // Dispose attempt.
                Disposed = true;
            }
            catch
            {
                // Ignore...
            }
            finally
            {
                DisposalSync.Release();
            }
        }
        
        /// <summary>
        /// Starts a fresh processor task on each successful connect. The returned task finishes
        /// only after the startup flush, so data sent afterwards is not discarded as stale.
        /// </summary>
        public async Task<IResult> ConnectAsync(CancellationToken ctx)
        {
            bool disposalSyncTaken = false;
            Task flushTask = null;
            
            try
            {
                await DisposalSync.WaitAsync(ctx).ConfigureAwait(false);
                disposalSyncTaken = true;
                
                if (Disposed)
                    return Result.Failure("The connection object has been disposed");

                // On failure no task is started and flushTask stays null, so the finally block
                // only releases the semaphore.
                var res = await Comm.ConnectAsync(ctx).ConfigureAwait(false);
                if (res.IsFailure)
                    return res;

                DataProcessorCts = new CancellationTokenSource();
                var dataReceiverCtx = DataProcessorCts.Token;
                
                // Flush runs before the processor starts, so the two never compete for queued
                // bytes.
                // If the token is already cancelled, Task.Run gives a Canceled task and
                // DataProcessor never runs.
                var flushed = new TaskCompletionSource<bool>();
                // The same task runs Flush and then DataProcessor. If Flush throws because the
                // token was cancelled, the finally still signals flushed and DataProcessor is
                // skipped.
                DataProcessorTask = Task.Run(() =>
                {
                    try
                    {
                        Flush(dataReceiverCtx);
                    }
                    finally
                    {
                        flushed.TrySetResult(true);
                    }
                    DataProcessor(dataReceiverCtx);
                }, dataReceiverCtx);
                // A task cancelled before it starts never flushes, so its end also counts.
                flushTask = Task.WhenAny(flushed.Task, DataProcessorTask);
                // The await on flushTask happens in the finally after the semaphore is released,
                // so OnCommDataReceived can keep queuing bytes for Flush to drop while the caller
                // waits.
                return Result.Success();
            }
            finally
            {
                if (disposalSyncTaken)
                    DisposalSync.Release();
                
                // The flush ends before the caller can send, so it never discards a reply.
                if (flushTask != null)
                    await flushTask.ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// A disposed object counts as already disconnected, so this returns success rather than
        /// failure.
        /// </summary>
        public async Task<IResult> DisconnectAsync(CancellationToken ctx)
        {
            bool disposalSyncTaken = false;
            
            try
            {
                await DisposalSync.WaitAsync(ctx).ConfigureAwait(false);
                disposalSyncTaken = true;
                
                if (Disposed)
                    return Result.Success();
                
                // Stop data processor...
                return await DisconnectImplAsync(ctx);
            }
            finally
            {
                if (disposalSyncTaken)
                    DisposalSync.Release();
            }
        }
        
        /// <summary>
        /// Because the caller holds DisposalSync, OnCommDataReceived cannot add bytes while the
        /// queue and buffer are being reset.
        /// </summary>
        private async Task<IResult> DisconnectImplAsync(CancellationToken ctx)
        {
            // NOTE: Caller must be holding DisposalSync!

            if (DataProcessorCts != null)
            {
                try
                {
                    // Stop data processor.
                    DataProcessorCts.Cancel();
                }
                catch
                {
                    // Do nothing...
                }

                // The task normally ends as Canceled through ThrowIfCancellationRequested or a
                // cancelled Take. That exception is swallowed here so disconnect still completes.
                try
                {
                    // NOTE: Gracefully wait for data processor task to complete...
                    await DataProcessorTask.ConfigureAwait(false);
                }
                catch
                {
                    // Ignore...
                }

                // Release resources...

                try
                {
                    DataProcessorTask.Dispose();
                }
                catch
                {
                    // Ignore...
                }

                try
                {
                    DataProcessorCts.Dispose();
                }
                catch
                {
                    // Ignore...
                }
            }

            // Cleared even when no processor was running, so a later ConnectAsync always starts
            // from a null task.
            DataProcessorCts = null;
            DataProcessorTask = null;

            // Reset only after the processor has stopped, so it cannot refill the buffer with
            // stale bytes afterwards.
            DataQueue.Clear();
                
            lock (DataBufferSync)
                DataBuffer.Clear();
            
            // Disconnect underlying communicator...
            return await Comm.DisconnectAsync(ctx).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Sends go straight to the communicator; replies come back through OnCommDataReceived and
        /// DataProcessor, not through this call.
        /// </summary>
        public async Task<IResult> SendAsync(object data)
        {
            try
            {
                await DisposalSync.WaitAsync().ConfigureAwait(false);
                
                if (Disposed)
                    return Result.Failure("The connection object has been disposed");
                
                return await Comm.SendAsync(data).ConfigureAwait(false);
            }
            finally
            {
                DisposalSync.Release();
            }
        }
        
        /// <summary>
        /// Removes consumed bytes from the front of DataBuffer and returns how many were removed.
        /// For example, with 10 bytes buffered and a request for 15, the count is clamped to 10,
        /// the buffer becomes empty and 10 is returned. The argument must hold a boxed int for the
        /// cast to succeed.
        /// </summary>
        public async Task<int> ClearReceivedDataAsync(object dataToClear)
        {
            try
            {
                await DisposalSync.WaitAsync().ConfigureAwait(false);
                
                if (Disposed)
                    return 0;
                
                // Read before taking the lock, so a failed cast throws before the buffer is
                // touched.
                var dataToClearCount = (int)dataToClear;

                lock (DataBufferSync)
                {
                    // NOTE: Clear as much as we can...
                    if (dataToClearCount > DataBuffer.Count)
                        dataToClearCount = DataBuffer.Count;

                    DataBuffer.RemoveRange(0, dataToClearCount);
                }
                
                return dataToClearCount;
            }
            finally
            {
                DisposalSync.Release();
            }
        }
        
        /// <summary>
        /// Each successful TryTake restarts the silence wait. For example, if 5 stale bytes arrive
        /// with short gaps, all 5 are dropped; the next wait that sees no byte ends the loop and 5
        /// is logged. A cancelled token makes TryTake throw instead of returning false.
        /// </summary>
        private void Flush(CancellationToken ctx)
        {
            // NOTE: Discard incoming data until there is silence...
            int flushedBytesCount = 0;
            // Stops at the first gap of SilenceIntervalToFlush with no byte. This runs on the
            // data processor task without holding DisposalSync, so OnCommDataReceived can queue
            // bytes to be discarded.
            while (DataQueue.TryTake(out _, Config.SilenceIntervalToFlush, ctx))
            {
                // Discard data...
                ++flushedBytesCount;
            }
            if (flushedBytesCount > 0)
                Log.Write($"{(Channel != null ? Channel.Id : "[null]")}: BufferedComm.Flush: Flushed {flushedBytesCount.ToString("N0", CultureInfo.InvariantCulture)} bytes.", LogLevel.Communication);
        }
        
        /// <summary>
        /// Each arriving chunk is split into single bytes, so DataProcessor can regroup bytes by
        /// its own rule regardless of how the communicator chunked them.
        /// </summary>
        private async void OnCommDataReceived(object sender, DataReceivedEventArgs eventArgs)
        {
            try
            {
                await DisposalSync.WaitAsync().ConfigureAwait(false);
                
                if (Disposed)
                    return;

                // Payloads that are not byte lists are ignored.
                if (!(eventArgs.ReceivedData is IReadOnlyList<byte> data))
                    return;
                
                // NOTE: Queue received data one byte at a time for processing...
                foreach (var b in data)
                {
                    DataQueue.Add(b);
                }
            }
            finally
            {
                DisposalSync.Release();
            }
        }
        
        // Runs on data receiver task.
        private void DataProcessor(CancellationToken ctx)
        {
            // Timeout and capacity are copied once, so a message in progress uses the same
            // settings throughout.
            var dataReadTimeout = Config.DataReadTimeout;
            var localBuffer = new List<byte>(Config.BufferSize);

            do
            {
                // Take throws OperationCanceledException when the token is cancelled, which ends
                // the task even while it is blocked on an empty queue.
                localBuffer.Add(DataQueue.Take(ctx)); // Block until byte arrives if queue empty...
                
                // Read into a local once per message, so a change to the property partway through
                // cannot mix two predicates within one message.
                var isImmediateResponse = IsImmediateResponse;
                if (isImmediateResponse != null)
                {
                    // Keeps adding bytes until the predicate accepts the buffer or no byte arrives
                    // within dataReadTimeout. For example, if the predicate checks for a trailing
                    // terminator byte, the bytes before it and the terminator itself are delivered
                    // together; if the sender stalls, the partial bytes are delivered once the
                    // timeout expires.
                    while (!isImmediateResponse(localBuffer) && DataQueue.TryTake(out var b, dataReadTimeout, ctx))
                    {
                        localBuffer.Add(b);
                    }
                }
                
                // Add new data to buffer...
                lock (DataBufferSync)
                    DataBuffer.AddRange(localBuffer);
                
                // Notify consumers that new data is available...
                DataReceived?.Invoke(this, new DataReceivedEventArgs(new List<byte>(localBuffer)));
                
                // Reset...
                localBuffer.Clear();
            }
            while (!ctx.IsCancellationRequested);
            
            // Reached only when cancellation is seen after a full message; throwing with the
            // task's token makes the task end as Canceled, as the cancelled Take does.
            ctx.ThrowIfCancellationRequested(); // NOTE: Gracefully handle exit...
        }
        
        /// <summary>
        /// Each forwarder replaces the inner communicator as sender with this object, so
        /// subscribers see the buffered wrapper.
        /// </summary>
        private void OnConnectionStatusChanged(object sender, ConnectionStatusEventArgs e)
        {
            ConnectionStatusChanged?.Invoke(this, e);
        }
        
        /// <summary>
        /// Forwards the communicator's connection error with this object as sender.
        /// </summary>
        private void OnConnectionError(object sender, ConnectionErrorEventArgs e)
        {
            ConnectionError?.Invoke(this, e);
        }
        
        /// <summary>
        /// Forwards the communicator's receive progress with this object as sender.
        /// </summary>
        private void OnDataReceivedProgress(object sender, DataReceivedProgressEventArgs e)
        {
            DataReceivedProgress?.Invoke(this, e);
        }
    }
}
