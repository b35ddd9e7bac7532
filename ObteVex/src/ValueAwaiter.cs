using System;
using System.Diagnostics;
using System.Threading;

namespace ObteVex
{
    /// <summary>
    /// Lets one thread block until another thread hands over a value of type T.
    /// </summary>
    class ValueAwaiter<T> : IDisposable
    {
        /// <summary>
        ///     Return the stored value.
        /// </summary>
        public T Value
        {
            get { return _value; }
            // The value is stored before the event is signalled, so a waiter that wakes always
            // sees it.
            private set
            {
                _value = value;
                // The event stays signalled, so later waits return at once and a second Set only
                // replaces the value.
                ValueSet.Set();
            }
        }

        private T _value;

        /// <summary>
        ///     A syncronization object used to allow waiting for the value assignment.
        /// </summary>
        private ManualResetEventSlim ValueSet { get; set; }

        /// <summary>
        ///     Constructor.  Initializes necessary objects.
        /// </summary>
        public ValueAwaiter()
        {
            ValueSet = new ManualResetEventSlim();
        }

        public void Dispose()
        {
            if (ValueSet != null)
                ValueSet.Dispose();
        }

        /// <summary>
        ///     Set the stored value.
        /// </summary>
        /// <param name="value">The value stored.</param>
        public void Set(T value)
        {
            Value = value;
        }

        /// <summary>
        ///     Wait for the value to be set, or return if the timeout is exceeded.
        /// </summary>
        /// <param name="timeout">The amount of time waited for the value to be set.</param>
        /// <returns>Returns true if the value is set.  False if the wait timed out.</returns>
        public bool WaitForValue(int timeout)
        {
            // Waits in 50 ms slices; a timeout of 100 takes about two slices, and one slice always
            // runs even when the timeout is 0.
            var s = Stopwatch.StartNew();
            do
            {
                if (ValueSet.Wait(50))
                    return true;

                Thread.Yield();
            } while (s.ElapsedMilliseconds < timeout || timeout == -1);

            return false;
        }
    }
}
