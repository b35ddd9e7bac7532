namespace NorlaZa
{
    /// <summary>
    /// Comm channel of the device
    /// </summary>
    public interface ICommChannel
    {
        /// <summary>
        /// Id identifies the channel; Name and Description are for display.
        /// </summary>
        string Id { get; }
        string Name { get; }
        string Description { get; }
    }
}
