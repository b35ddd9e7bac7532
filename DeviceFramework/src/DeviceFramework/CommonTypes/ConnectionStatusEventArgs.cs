/*
 * Event payloads for connection changes: one reports whether the link is now connected, with
 * optional error text, and the other carries an error kind and a message.
 */
using System;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// This class passes connect/disconnect messages
    /// </summary>
    public class ConnectionStatusEventArgs : EventArgs
    {
        public bool IsConnected { get; private set; }
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// errorMessage defaults to null, so a plain connect or disconnect needs only the flag.
        /// </summary>
        public ConnectionStatusEventArgs(bool isConnected, string errorMessage = null)
        {
            IsConnected = isConnected;
            ErrorMessage = errorMessage;
        }
    }

    public class ConnectionErrorEventArgs : EventArgs
    {
        public ConnectionErrorType Error { get; set; }
        public string ErrorMessage { get; set; }
        public ConnectionErrorEventArgs(ConnectionErrorType error, string errorMessage)
        {
            Error = error;
            ErrorMessage = errorMessage;
        }
    }
}
