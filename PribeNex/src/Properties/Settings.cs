namespace PribeNex.Properties
{
    /// <summary>Application settings that are not part of the settings file.</summary>
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();
        public static Settings Default { get { return defaultInstance; } }

        /// <summary>The most records one search of recent transactions retrieves.</summary>
        public int MaxSearchRecords { get; set; } = 5000;
    }
}
