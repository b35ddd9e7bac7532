using System;

namespace DeviceFramework.Data
{
    /// <summary>
    /// The new element count of a collection whose count changed (see CountChangedHandler).
    /// </summary>
    public class CountChangedEventArgs : EventArgs
    {
        public int Count { get; private set; }

        public CountChangedEventArgs(int count)
        {
            Count = count;
        }
    }
}
