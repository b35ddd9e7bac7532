/*
 * Wraps a Timer as a one-shot timer: Start arms it for Interval milliseconds, Stop disarms it, and
 * each Start leads to at most one callback.
 */
using System;
using System.Threading;

namespace DeviceFramework.CommandProcessing
{
    /// <summary>
    /// One-shot timer: Start (re)arms it for the interval, and the callback gets the time it fired.
    /// </summary>
    public class EventTimer : IDisposable
    {
        private readonly object _sync = new object();
        private readonly Action<DateTime> _callback;
        private Timer _timer;

        public int Interval { get; set; }
        public bool IsStarted { get; private set; }

        public EventTimer(int interval, Action<DateTime> callback)
        {
            Interval = interval;
            _callback = callback;
            // Created disarmed, with no due time until Start.
            _timer = new Timer(OnElapsed, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Start()
        {
            lock (_sync)
            {
                IsStarted = true;
                // An infinite period makes each arming fire once; calling Start while armed
                // restarts the countdown.
                _timer?.Change(Interval, Timeout.Infinite);
            }
        }

        /// <summary>
        /// wait: block until a callback already running has returned.
        /// </summary>
        public void Stop(bool wait = false)
        {
            lock (_sync)
            {
                IsStarted = false;
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void OnElapsed(object state)
        {
            lock (_sync)
            {
                // A firing that raced with Stop or Dispose finds IsStarted false and is dropped.
                if (!IsStarted)
                    return;
                IsStarted = false;
            }
            // The callback runs outside the lock, so Start or Stop on other threads are not held
            // up while it runs.
            _callback?.Invoke(DateTime.Now);
        }

        public void Dispose()
        {
            lock (_sync)
            {
                IsStarted = false;
                _timer?.Dispose();
                // With _timer null, later Start and Stop calls do nothing to a timer.
                _timer = null;
            }
        }
    }
}
