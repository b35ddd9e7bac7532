using System;
using System.Threading;
using System.Threading.Tasks;

namespace TaldeTo
{
    /// <summary>
    /// Runs an asynchronous method synchronously without deadlocking: the method runs on the
    /// thread pool with no captured synchronization context, and the original exception is
    /// rethrown rather than an AggregateException.
    /// </summary>
    public static class AsyncTask
    {
        private static readonly TaskFactory TaskFactoryInstance = new TaskFactory(
            CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return TaskFactoryInstance.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            TaskFactoryInstance.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
