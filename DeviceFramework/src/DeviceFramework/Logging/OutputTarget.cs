namespace DeviceFramework.Logging
{
    /// <summary>
    /// Where log records go.
    /// </summary>
    public enum OutputTarget
    {
        Void,
        File,
        Debug,
        TcpIp,
        Console,
        Callback
    }
}
