/*
 * Holds sixteen card-type settings as plain strings, one per DFS index from 1 through 16, each
 * tagged with a description and a minimum RBA version string. The properties are auto-properties
 * with no validation, so any string, including null, is stored as given.
 */
namespace RaldaRio.Configuration
{
    public class DFS_Cards : DeviceConfiguration
    {
        /// <summary>
        /// Hands 11 and the caller's version string to DeviceConfiguration; this class adds no
        /// state beyond the sixteen properties below.
        /// </summary>
        public DFS_Cards(string rbaVersion) : base(11, rbaVersion) { }

        /// <summary>
        /// The numeric suffix of each property name equals its DFS Index, from Card_0001 at Index 1
        /// through Card_0016 at Index 16.
        /// </summary>
        [DFS(Index = 1, Description = "(A) Debit", MinRBA = "22.02")]
        internal string Card_0001 { get; set; }

        [DFS(Index = 2, Description = "(B) Credit", MinRBA = "22.02")]
        internal string Card_0002 { get; set; }

        [DFS(Index = 3, Description = "(C) EBT Cash", MinRBA = "22.02")]
        internal string Card_0003 { get; set; }

        [DFS(Index = 4, Description = "(D) EBT Food Stamps", MinRBA = "22.02")]
        internal string Card_0004 { get; set; }

        [DFS(Index = 5, Description = "(E) Store Charge", MinRBA = "22.02")]
        internal string Card_0005 { get; set; }

        [DFS(Index = 6, Description = "(F) Loyalty", MinRBA = "22.02")]
        internal string Card_0006 { get; set; }

        [DFS(Index = 7, Description = "(G) PayPal", MinRBA = "22.02")]
        internal string Card_0007 { get; set; }

        [DFS(Index = 8, Description = "(H) Gift", MinRBA = "22.02")]
        internal string Card_0008 { get; set; }

        /// <summary>
        /// From Index 9 onward the Description holds only a letter, continuing the (A) to (H)
        /// sequence of the named card types above.
        /// </summary>
        [DFS(Index = 9, Description = "(I)", MinRBA = "22.02")]
        internal string Card_0009 { get; set; }

        [DFS(Index = 10, Description = "(J)", MinRBA = "22.02")]
        internal string Card_0010 { get; set; }

        [DFS(Index = 11, Description = "(K)", MinRBA = "22.02")]
        internal string Card_0011 { get; set; }

        [DFS(Index = 12, Description = "(L)", MinRBA = "22.02")]
        internal string Card_0012 { get; set; }

        [DFS(Index = 13, Description = "(M)", MinRBA = "22.02")]
        internal string Card_0013 { get; set; }

        [DFS(Index = 14, Description = "(N)", MinRBA = "22.02")]
        internal string Card_0014 { get; set; }

        [DFS(Index = 15, Description = "(O)", MinRBA = "22.02")]
        internal string Card_0015 { get; set; }

        [DFS(Index = 16, Description = "(P)", MinRBA = "22.02")]
        internal string Card_0016 { get; set; }
    }
}
