/*
 * An awaitable manual-reset event built on a swappable TaskCompletionSource. Waiters await the
 * current task, Set completes it, and Reset swaps a completed source for a fresh one.
 * Continuations run asynchronously, so Set does not run waiters' code on the caller's thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RalteRen
{
    /// <summary>
    /// A manual-reset event that can be awaited: Set releases every waiter and stays set until
    /// Reset.
    /// </summary>
    internal sealed class ManualResetEventAsync : IDisposable
    {
        /// <summary>
        /// Volatile, so every thread reads the source most recently installed by Reset.
        /// </summary>
        private volatile TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public ManualResetEventAsync(bool initialState)
        {
            if (initialState)
                _tcs.TrySetResult(true);
        }

        public bool IsSet => _tcs.Task.IsCompleted;

        public Task WaitAsync()
        {
            return _tcs.Task;
        }

        /// <summary>
        /// True when set within the timeout (milliseconds, -1: none).
        /// </summary>
        public async Task<bool> WaitAsync(int timeout, CancellationToken ctx = default(CancellationToken))
        {
            var task = _tcs.Task;
            // An event that is already set returns at once, without starting a delay.
            if (task.IsCompleted)
                return true;
            // A timeout of -1 waits with no limit; a cancelled token ends the delay first, so the
            // result is false rather than an exception.
            var finished = await Task.WhenAny(task, Task.Delay(timeout, ctx)).ConfigureAwait(false);
            return finished == task;
        }

        public void Set()
        {
            _tcs.TrySetResult(true);
        }

        public void Reset()
        {
            // The loop retries only if another Reset swapped the source between the read and the
            // compare-exchange.
            while (true)
            {
                var tcs = _tcs;
                if (!tcs.Task.IsCompleted)
                    return;
                var fresh = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                if (Interlocked.CompareExchange(ref _tcs, fresh, tcs) == tcs)
                    return;
            }
        }

        public void Dispose()
        {
            // Completes the source with false, which releases every waiter; IsSet then reads true.
            _tcs.TrySetResult(false);
        }
    }
}
