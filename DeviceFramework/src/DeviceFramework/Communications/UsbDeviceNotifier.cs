/*
 * Watches WMI for Win32_USBHub instances being created or deleted and raises each change as a
 * DeviceAdded or DeviceRemoved event with empty arguments. Both watchers start inside the
 * constructor, so events can fire as soon as construction finishes. Dispose releases the watchers.
 */
using System;
using System.Management;

namespace DeviceFramework.Communications
{
  public class UsbDeviceNotifier : IDisposable
  {
    private ManagementEventWatcher WatcherAdded { get; set; }
    private ManagementEventWatcher WatcherRemoved { get; set; }
    public event EventHandler DeviceAdded;
    public event EventHandler DeviceRemoved;
    private readonly object _disposeSync = new object();

    public UsbDeviceNotifier()
    {
      WatcherAdded = new ManagementEventWatcher();
      WatcherAdded.EventArrived += OnDeviceAdded;
      // WITHIN 2 makes WMI poll every 2 seconds, so a notification can lag a change by up to that
      // long.
      WatcherAdded.Query = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'");

      WatcherRemoved = new ManagementEventWatcher();
      WatcherRemoved.EventArrived += OnDeviceRemoved;
      WatcherRemoved.Query = new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'");

      WatcherAdded.Start();
      WatcherRemoved.Start();
    }

    private void OnDeviceAdded(object sender, EventArrivedEventArgs e)
    {
      // Copying the delegate first prevents a race where a subscriber detaches between the null
      // check and the call.
      var handler = DeviceAdded;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    private void OnDeviceRemoved(object sender, EventArrivedEventArgs e)
    {
      var handler = DeviceRemoved;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    public void Dispose()
    {
      // The lock and the null checks let Dispose run repeatedly, or on several threads, without
      // disposing a watcher twice.
      lock (_disposeSync)
      {
        if (WatcherAdded != null) { WatcherAdded.Dispose(); WatcherAdded = null; }
        if (WatcherRemoved != null) { WatcherRemoved.Dispose(); WatcherRemoved = null; }
      }
    }
  }
}
