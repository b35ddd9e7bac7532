using System;
using System.Threading.Tasks;

namespace NorlaZa
{
    /// <summary>
    /// IPlatformSpecific interface
    /// </summary>
    public interface IPlatformSpecific
    {
        /// <summary>
        /// DoEvents
        /// </summary>
        Func<Task> DoEvents { get; set; }

        /// <summary>
        /// Invoker - function to pass function call on UI thread
        /// </summary>
        Func<Action, Task> Invoker { get; set; }

        /// <summary>
        /// Invoker Async
        /// </summary>
        Func<Func<Task>, Task> InvokerAsync { get; set; }

        /// <summary>
        /// Initializer
        /// </summary>
        Func<string, ITaldeToDeviceAsync, Task> Initializer { get; set; }

        /// <summary>
        /// CommManager to use
        /// </summary>
        ICommManager CommManager { get; set; }
    }
}
