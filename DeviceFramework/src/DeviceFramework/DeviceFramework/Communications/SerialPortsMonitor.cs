using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceFramework.Logging;
using DeviceFramework.Communications;
using System.Collections.ObjectModel;
using NorlaZa;
using System.Threading;

namespace DeviceFramework.DeviceFramework.Communications
{
    /// <summary>
    /// Monitors the COM ports that are present on this computer and notifies when that changes.
    /// </summary>
    public class SerialPortsMonitor : IDisposable
    {
        private SemaphoreSlim PortsUpdateSync { get; set; }

        private ILogger Log { get; set; }

        private Func<Action, Task> Invoker { get; set; }

        private UsbDeviceNotifier UsbDeviceNotifier { get; set; }

        private ObservableCollection<ICommChannel> Channels { get; set; }

        /// <summary>
        /// Constructs a new instance of this type.
        /// </summary>
        /// <param name="channels">
        /// The collection of channels this instance will keep in sync
        /// with the COM ports on this computer.
        /// </param>
        /// <param name="invoker">
        /// A method to be used for invoking actions on the GUI thread when the
        /// <see cref="SerialPortsMonitor"/> is used in a user interface.
        /// If <c>null</c> is passed in, the collection is updated directly.
        /// </param>
        /// <param name="log">
        /// Reference to a logger that will be used for logging information and errors.
        /// If <c>null</c> is passed in, nothing is logged.
        /// </param>
        public SerialPortsMonitor(ObservableCollection<ICommChannel> channels, Func<Action, Task> invoker, ILogger log)
        {
            PortsUpdateSync = new SemaphoreSlim(1, 1);
            Log = log;
            Invoker = invoker;
            Channels = channels;
            // Fills the collection once before subscribing, so it starts with the ports present at
            // construction time.
            OnDeviceAdded(this, EventArgs.Empty);
            UsbDeviceNotifier = new UsbDeviceNotifier();
            UsbDeviceNotifier.DeviceAdded += OnDeviceAdded;
            UsbDeviceNotifier.DeviceRemoved += OnDeviceRemoved;
        }

        /// <summary>
        /// Releases all the resources if any held by this object.
        /// </summary>
        public void Dispose()
        {
            // The semaphore is only taken if it is free, so disposal never blocks the caller's
            // thread, and fields are cleared only when no add or remove pass is running.
            bool acquired = false;
            try
            {
                acquired = PortsUpdateSync.Wait(0);
                if (UsbDeviceNotifier != null)
                {
                    UsbDeviceNotifier.Dispose();
                    UsbDeviceNotifier = null;
                }
                if (acquired)
                {
                    Invoker = null;
                    Channels = null;
                    Log = null;
                }
            }
            finally
            {
                if (acquired)
                    PortsUpdateSync.Release();
            }
        }

        /// <summary>
        /// Async void because it is an event handler; exceptions after the semaphore is taken still
        /// reach the finally, so the lock is always released.
        /// </summary>
        private async void OnDeviceAdded(object sender, EventArgs e)
        {
            try
            {
                await PortsUpdateSync.WaitAsync().ConfigureAwait(false);
                if (Channels == null)
                    return;
                IReadOnlyCollection<ICommChannel> presentChannels = await SerialPorts
                    .DiscoverAsync(Log)
                    .ConfigureAwait(false);
                // Walks both lists in port order: an index past the end appends, and a differing
                // entry at the same index is treated as a new port and inserted before it. Entries
                // are never removed here; that is left to the removal handler.
                for (int index = 0; index < presentChannels.Count; index++)
                {
                    ICommChannel channel = presentChannels.ElementAt(index);
                    if (index >= Channels.Count)
                    {
                        // New channel needs to be appended.
                        if (Invoker != null)
                            await Invoker(() => Channels.Add(channel)).ConfigureAwait(false);
                        else
                            Channels.Add(channel);
                    }
                    else if (Channels[index].ToString() != channel.ToString())
                    {
                        // Copies the loop index so the delegate handed to the invoker uses this
                        // iteration's value even if it runs later.
                        int indexClosure = index;
                        // New channel needs to be inserted.
                        if (Invoker != null)
                            await Invoker(() => Channels.Insert(indexClosure, channel)).ConfigureAwait(false);
                        else
                            Channels.Insert(indexClosure, channel);
                    }

                }
            }
            finally
            {
                PortsUpdateSync.Release();
            }
        }

        private async void OnDeviceRemoved(object sender, EventArgs e)
        {
            try
            {
                // Maybe a new device was added while this method attempted to 
                // remove COM port that is no longer there.
                await PortsUpdateSync.WaitAsync().ConfigureAwait(false);
                if (Channels == null)
                    return;
                IReadOnlyCollection<ICommChannel> presentChannels = await SerialPorts
                    .DiscoverAsync(Log)
                    .ConfigureAwait(false);
                // Iterates from the tail so removing an item does not shift the indexes of entries
                // still to be visited.
                for (int index = Channels.Count - 1; index >= 0; index--)
                { // It's more obvious to remove from tail.
                    ICommChannel channel = Channels[index];
                    // Channels are compared by their string form, the same comparison the add
                    // handler uses.
                    if (!presentChannels.Any(presentChannel => presentChannel.ToString() == channel.ToString()))
                    {
                        // Captured per iteration so the invoked removal targets the index checked
                        // here.
                        int indexClosure = index;
                        if (Invoker != null)
                            await Invoker(() => Channels.RemoveAt(indexClosure)).ConfigureAwait(false);
                        else
                            Channels.RemoveAt(indexClosure);
                    }
                }
            }
            finally
            {
                PortsUpdateSync.Release();
            }
        }
    } // SerialPortsMonitor
} // DeviceFramework.Communications
