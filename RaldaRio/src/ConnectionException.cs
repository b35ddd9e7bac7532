/*
 * Exception type that carries only a message, used for connection failures.
 */
using System;

namespace RaldaRio
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string message) : base(message)
        {
        }
    }
}
