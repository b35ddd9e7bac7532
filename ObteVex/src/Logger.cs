/*
 * A logger whose members all do nothing; calls to Write compile away unless BUILD_WITH_LOG is
 * defined.
 */
using System;
using System.Diagnostics;

namespace ObteVex
{
    class Logger : IDisposable
    {
        public Logger(string logName)
        {
        }

        public void Dispose()
        {
        }

        [Conditional("BUILD_WITH_LOG")]
        public void Write(string message)
        {
        }
    }
}
