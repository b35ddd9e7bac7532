namespace RaldaRio.Configuration
{
    /// <summary>
    /// Settings of any group, read and written by the group and index each parameter names.
    /// </summary>
    public class DFS_Item : DeviceConfiguration
    {
        public DFS_Item(string rbaVersion) : base(0, rbaVersion) { }
    }

    /// <summary>
    /// Cashback settings, group 2: the limit (0 turns cashback off) and the four cashback keys,
    /// in cents.
    /// </summary>
    public class DFS_Cashback : DeviceConfiguration
    {
        public DFS_Cashback(string rbaVersion) : base(2, rbaVersion) { }

        [DFS(Index = 1, Description = "Cashback limit", MinRBA = "22.02")]
        internal string Cashback_0001 { get; set; }
        [DFS(Index = 2, Description = "Cashback increment", MinRBA = "22.02")]
        internal string Cashback_0002 { get; set; }
        [DFS(Index = 3, Description = "Cashback other amount", MinRBA = "22.02")]
        internal string Cashback_0003 { get; set; }
        [DFS(Index = 4, Description = "Cashback key 1", MinRBA = "22.02")]
        internal string Cashback_0004 { get; set; }
        [DFS(Index = 5, Description = "Cashback key 2", MinRBA = "22.02")]
        internal string Cashback_0005 { get; set; }
        [DFS(Index = 6, Description = "Cashback key 3", MinRBA = "22.02")]
        internal string Cashback_0006 { get; set; }
        [DFS(Index = 7, Description = "Cashback key 4", MinRBA = "22.02")]
        internal string Cashback_0007 { get; set; }
    }

    /// <summary>
    /// EMV flags, group 19: index 1 turns EMV on ("1") or off ("0").
    /// </summary>
    public class DFS_EMVFlags : DeviceConfiguration
    {
        public DFS_EMVFlags(string rbaVersion) : base(19, rbaVersion) { }

        [DFS(Index = 1, Description = "EMV transaction enabled", MinRBA = "22.02")]
        internal string EMVFlag_0001 { get; set; }
    }
}
