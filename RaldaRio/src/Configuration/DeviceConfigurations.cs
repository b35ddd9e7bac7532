/*
 * Declares three device configuration types, each a DeviceConfiguration subclass that passes a
 * fixed number and the caller's rbaVersion string to the base constructor. Each type exposes a run
 * of internal string auto-properties tagged with a DFS attribute that carries an Index, a
 * Description and a MinRBA string. The properties hold no logic and nothing in these classes reads
 * the attributes. In every property the four-digit suffix of the name equals its attribute Index,
 * and indices run without gaps from 1: 25 user variables, 16 EMV application entries and 63 forms.
 */
using System;
using TaldeTo;

namespace RaldaRio.Configuration
{
    /// <summary>
    /// Groups 25 user-variable slots and passes 14 to the base constructor. Only the first three
    /// slots have descriptive Description texts; slots 4 to 25 are labelled by their number alone.
    /// </summary>
    public class DFS_UserVariables : DeviceConfiguration
    {
        /// <summary>
        /// Names a few positions among the user variables. Tip, CLESS_CVMLimit and DeviceType are
        /// 0, 1 and 2, which is one below the Index of the properties with matching descriptions
        /// (1, 2 and 3). Var25 is 25, equal to the Index of User_Variable_0025. Values 3 through 24
        /// have no member, so any conversion between this enum and the attribute Index has to
        /// handle both patterns.
        /// </summary>
        public enum Index
        {
            Tip = 0,
            CLESS_CVMLimit = 1,
            DeviceType = 2,
            Var25 = 25,
        }

        /// <summary>
        /// The version string is forwarded to the base constructor unchanged, together with 14;
        /// this constructor does not check it for null or format.
        /// </summary>
        public DFS_UserVariables(string rbaVersion) : base(14, rbaVersion) { }

        /// <summary>
        /// Each property here is an auto-property with no validation. It stays null until assigned
        /// and accepts any string, including an empty one. Its name suffix is zero-padded to four
        /// digits and matches the attribute Index, so Index 1 pairs with User_Variable_0001.
        /// </summary>
        [DFS(Index = 1, Description = "Tip configuration", MinRBA = "22.02")]
        internal string User_Variable_0001 { get; set; }
        [DFS(Index = 2, Description = "CLESS CVM Limit", MinRBA = "22.02")]
        internal string User_Variable_0002 { get; set; }
        [DFS(Index = 3, Description = "Device Type", MinRBA = "22.02")]
        internal string User_Variable_0003 { get; set; }
        
        /// <summary>
        /// Slots 4 through 25 are generic. Their Description only repeats the slot number, and like
        /// the first three they all carry a MinRBA of 22.02.
        /// </summary>
        [DFS(Index = 4, Description = "User Variable 4", MinRBA = "22.02")]
        internal string User_Variable_0004 { get; set; }
        [DFS(Index = 5, Description = "User Variable 5", MinRBA = "22.02")]
        internal string User_Variable_0005 { get; set; }
        [DFS(Index = 6, Description = "User Variable 6", MinRBA = "22.02")]
        internal string User_Variable_0006 { get; set; }
        [DFS(Index = 7, Description = "User Variable 7", MinRBA = "22.02")]
        internal string User_Variable_0007 { get; set; }
        [DFS(Index = 8, Description = "User Variable 8", MinRBA = "22.02")]
        internal string User_Variable_0008 { get; set; }
        [DFS(Index = 9, Description = "User Variable 9", MinRBA = "22.02")]
        internal string User_Variable_0009 { get; set; }
        [DFS(Index = 10, Description = "User Variable 10", MinRBA = "22.02")]
        internal string User_Variable_0010 { get; set; }
        [DFS(Index = 11, Description = "User Variable 11", MinRBA = "22.02")]
        internal string User_Variable_0011 { get; set; }
        [DFS(Index = 12, Description = "User Variable 12", MinRBA = "22.02")]
        internal string User_Variable_0012 { get; set; }
        [DFS(Index = 13, Description = "User Variable 13", MinRBA = "22.02")]
        internal string User_Variable_0013 { get; set; }
        [DFS(Index = 14, Description = "User Variable 14", MinRBA = "22.02")]
        internal string User_Variable_0014 { get; set; }
        [DFS(Index = 15, Description = "User Variable 15", MinRBA = "22.02")]
        internal string User_Variable_0015 { get; set; }
        [DFS(Index = 16, Description = "User Variable 16", MinRBA = "22.02")]
        internal string User_Variable_0016 { get; set; }
        [DFS(Index = 17, Description = "User Variable 17", MinRBA = "22.02")]
        internal string User_Variable_0017 { get; set; }
        [DFS(Index = 18, Description = "User Variable 18", MinRBA = "22.02")]
        internal string User_Variable_0018 { get; set; }
        [DFS(Index = 19, Description = "User Variable 19", MinRBA = "22.02")]
        internal string User_Variable_0019 { get; set; }
        [DFS(Index = 20, Description = "User Variable 20", MinRBA = "22.02")]
        internal string User_Variable_0020 { get; set; }
        [DFS(Index = 21, Description = "User Variable 21", MinRBA = "22.02")]
        internal string User_Variable_0021 { get; set; }
        [DFS(Index = 22, Description = "User Variable 22", MinRBA = "22.02")]
        internal string User_Variable_0022 { get; set; }
        [DFS(Index = 23, Description = "User Variable 23", MinRBA = "22.02")]
        internal string User_Variable_0023 { get; set; }
        [DFS(Index = 24, Description = "User Variable 24", MinRBA = "22.02")]
        internal string User_Variable_0024 { get; set; }
        /// <summary>
        /// This is the last user variable. Index 25 is the only slot past the first three that also
        /// has a name in the Index enum, where it appears as Var25 with the same value.
        /// </summary>
        [DFS(Index = 25, Description = "User Variable 25", MinRBA = "22.02")]
        internal string User_Variable_0025 { get; set; }
    }

    /// <summary>
    /// Holds 16 EMV application entries and passes 21 to the base constructor. Indices 1 through 15
    /// name a card scheme or debit network in their Description, while index 16 carries only its
    /// number.
    /// </summary>
    public class DFS_EMVAid : DeviceConfiguration
    {
        /// <summary>
        /// The rbaVersion argument goes straight to the base constructor along with 21, as in the
        /// other two classes.
        /// </summary>
        public DFS_EMVAid(string rbaVersion) : base(21, rbaVersion) { }

        /// <summary>
        /// Writing Index= 1 without a space means the same to the compiler as the other entries.
        /// The uneven padding before MinRBA in this class is only whitespace, and every entry still
        /// gets MinRBA 22.02.
        /// </summary>
        [DFS(Index= 1, Description = "VSDC",                 MinRBA = "22.02")]
        internal string AID_0001 { get; set; }
        [DFS(Index = 2, Description = "Mastercard",             MinRBA = "22.02")]
        internal string AID_0002 { get; set; }
        [DFS(Index = 3, Description = "Interac",                 MinRBA = "22.02")]
        internal string AID_0003 { get; set; }
        [DFS(Index = 4, Description = "Visa Electron",              MinRBA = "22.02")]
        internal string AID_0004 { get; set; }
        [DFS(Index = 5, Description = "American Express",             MinRBA = "22.02")]
        internal string AID_0005 { get; set; }
        [DFS(Index = 6, Description = "Discover",                 MinRBA = "22.02")]
        internal string AID_0006 { get; set; }
        /// <summary>
        /// Indices 7 through 10 are the US Common Debit variants. They are separate properties from
        /// the global Visa, Mastercard and Discover entries at indices 1, 2 and 6, so each can hold
        /// its own value.
        /// </summary>
        [DFS(Index = 7, Description = "Visa - US Common Debit", MinRBA = "22.02")]
        internal string AID_0007 { get; set; }
        [DFS(Index = 8, Description = "Mastercard - US Common Debit", MinRBA = "22.02")]
        internal string AID_0008 { get; set; }
        [DFS(Index = 9, Description = "Discover - US Common Debit", MinRBA = "22.02")]
        internal string AID_0009 { get; set; }
        [DFS(Index = 10, Description = "DNA - US Common Debit",    MinRBA = "22.02")]
        internal string AID_0010 { get; set; }
        [DFS(Index = 11, Description = "Interlink",                MinRBA = "22.02")]
        internal string AID_0011 { get; set; }
        [DFS(Index = 12, Description = "Maestro International",    MinRBA = "22.02")]
        internal string AID_0012 { get; set; }
        [DFS(Index = 13, Description = "Union Pay",                 MinRBA = "22.02")]
        internal string AID_0013 { get; set; }
        [DFS(Index = 14, Description = "JCB",                       MinRBA = "22.02")]
        internal string AID_0014 { get; set; }
        /// <summary>
        /// Index 15 is a third Discover-related entry, separate from index 6 (Discover) and index 9
        /// (Discover - US Common Debit).
        /// </summary>
        [DFS(Index = 15, Description = "Discover Zip", MinRBA = "22.02")]
        internal string AID_0015 { get; set; }
        /// <summary>
        /// The final entry has only the generic description AID 16, unlike the named schemes before
        /// it.
        /// </summary>
        [DFS(Index = 16, Description = "AID 16",                    MinRBA = "22.02")]
        internal string AID_0016 { get; set; }
    }

    /// <summary>
    /// Holds 63 form slots and passes 30 to the base constructor. Every Description is the word
    /// Form followed by its Index.
    /// </summary>
    public class DFS_Forms : DeviceConfiguration
    {
        /// <summary>
        /// As with the other types, the version string is handed to the base constructor unchanged
        /// together with this class's fixed number.
        /// </summary>
        public DFS_Forms(string rbaVersion) : base(30, rbaVersion) { }

        /// <summary>
        /// The space before the comma in each attribute is layout only. Form properties follow the
        /// same pattern as the others: they are null until set, and their four-digit suffix equals
        /// their Index.
        /// </summary>
        [DFS(Index = 1 , Description = "Form 1", MinRBA = "22.02")]
        internal string Form_0001 { get; set; }
        [DFS(Index = 2 , Description = "Form 2", MinRBA = "22.02")]
        internal string Form_0002 { get; set; }
        [DFS(Index = 3 , Description = "Form 3", MinRBA = "22.02")]
        internal string Form_0003 { get; set; }
        [DFS(Index = 4 , Description = "Form 4", MinRBA = "22.02")]
        internal string Form_0004 { get; set; }
        [DFS(Index = 5 , Description = "Form 5", MinRBA = "22.02")]
        internal string Form_0005 { get; set; }
        [DFS(Index = 6 , Description = "Form 6", MinRBA = "22.02")]
        internal string Form_0006 { get; set; }
        [DFS(Index = 7 , Description = "Form 7", MinRBA = "22.02")]
        internal string Form_0007 { get; set; }
        [DFS(Index = 8 , Description = "Form 8", MinRBA = "22.02")]
        internal string Form_0008 { get; set; }
        [DFS(Index = 9 , Description = "Form 9", MinRBA = "22.02")]
        internal string Form_0009 { get; set; }
        [DFS(Index = 10 , Description = "Form 10", MinRBA = "22.02")]
        internal string Form_0010 { get; set; }
        [DFS(Index = 11 , Description = "Form 11", MinRBA = "22.02")]
        internal string Form_0011 { get; set; }
        [DFS(Index = 12 , Description = "Form 12", MinRBA = "22.02")]
        internal string Form_0012 { get; set; }
        [DFS(Index = 13 , Description = "Form 13", MinRBA = "22.02")]
        internal string Form_0013 { get; set; }
        [DFS(Index = 14 , Description = "Form 14", MinRBA = "22.02")]
        internal string Form_0014 { get; set; }
        [DFS(Index = 15 , Description = "Form 15", MinRBA = "22.02")]
        internal string Form_0015 { get; set; }
        [DFS(Index = 16 , Description = "Form 16", MinRBA = "22.02")]
        internal string Form_0016 { get; set; }
        [DFS(Index = 17 , Description = "Form 17", MinRBA = "22.02")]
        internal string Form_0017 { get; set; }
        [DFS(Index = 18 , Description = "Form 18", MinRBA = "22.02")]
        internal string Form_0018 { get; set; }
        [DFS(Index = 19 , Description = "Form 19", MinRBA = "22.02")]
        internal string Form_0019 { get; set; }
        [DFS(Index = 20 , Description = "Form 20", MinRBA = "22.02")]
        internal string Form_0020 { get; set; }
        [DFS(Index = 21 , Description = "Form 21", MinRBA = "22.02")]
        internal string Form_0021 { get; set; }
        [DFS(Index = 22 , Description = "Form 22", MinRBA = "22.02")]
        internal string Form_0022 { get; set; }
        [DFS(Index = 23 , Description = "Form 23", MinRBA = "22.02")]
        internal string Form_0023 { get; set; }
        [DFS(Index = 24 , Description = "Form 24", MinRBA = "22.02")]
        internal string Form_0024 { get; set; }
        [DFS(Index = 25 , Description = "Form 25", MinRBA = "22.02")]
        internal string Form_0025 { get; set; }
        [DFS(Index = 26 , Description = "Form 26", MinRBA = "22.02")]
        internal string Form_0026 { get; set; }
        [DFS(Index = 27 , Description = "Form 27", MinRBA = "22.02")]
        internal string Form_0027 { get; set; }
        [DFS(Index = 28 , Description = "Form 28", MinRBA = "22.02")]
        internal string Form_0028 { get; set; }
        [DFS(Index = 29 , Description = "Form 29", MinRBA = "22.02")]
        internal string Form_0029 { get; set; }
        /// <summary>
        /// Index 30 is an ordinary slot here. Its value matches the 30 passed to the base
        /// constructor, but no code in this class links the two.
        /// </summary>
        [DFS(Index = 30 , Description = "Form 30", MinRBA = "22.02")]
        internal string Form_0030 { get; set; }
        [DFS(Index = 31 , Description = "Form 31", MinRBA = "22.02")]
        internal string Form_0031 { get; set; }
        [DFS(Index = 32 , Description = "Form 32", MinRBA = "22.02")]
        internal string Form_0032 { get; set; }
        [DFS(Index = 33 , Description = "Form 33", MinRBA = "22.02")]
        internal string Form_0033 { get; set; }
        [DFS(Index = 34 , Description = "Form 34", MinRBA = "22.02")]
        internal string Form_0034 { get; set; }
        [DFS(Index = 35 , Description = "Form 35", MinRBA = "22.02")]
        internal string Form_0035 { get; set; }
        [DFS(Index = 36 , Description = "Form 36", MinRBA = "22.02")]
        internal string Form_0036 { get; set; }
        [DFS(Index = 37 , Description = "Form 37", MinRBA = "22.02")]
        internal string Form_0037 { get; set; }
        [DFS(Index = 38 , Description = "Form 38", MinRBA = "22.02")]
        internal string Form_0038 { get; set; }
        [DFS(Index = 39 , Description = "Form 39", MinRBA = "22.02")]
        internal string Form_0039 { get; set; }
        [DFS(Index = 40 , Description = "Form 40", MinRBA = "22.02")]
        internal string Form_0040 { get; set; }
        [DFS(Index = 41 , Description = "Form 41", MinRBA = "22.02")]
        internal string Form_0041 { get; set; }
        [DFS(Index = 42 , Description = "Form 42", MinRBA = "22.02")]
        internal string Form_0042 { get; set; }
        [DFS(Index = 43 , Description = "Form 43", MinRBA = "22.02")]
        internal string Form_0043 { get; set; }
        [DFS(Index = 44 , Description = "Form 44", MinRBA = "22.02")]
        internal string Form_0044 { get; set; }
        [DFS(Index = 45 , Description = "Form 45", MinRBA = "22.02")]
        internal string Form_0045 { get; set; }
        [DFS(Index = 46 , Description = "Form 46", MinRBA = "22.02")]
        internal string Form_0046 { get; set; }
        [DFS(Index = 47 , Description = "Form 47", MinRBA = "22.02")]
        internal string Form_0047 { get; set; }
        [DFS(Index = 48 , Description = "Form 48", MinRBA = "22.02")]
        internal string Form_0048 { get; set; }
        [DFS(Index = 49 , Description = "Form 49", MinRBA = "22.02")]
        internal string Form_0049 { get; set; }
        [DFS(Index = 50 , Description = "Form 50", MinRBA = "22.02")]
        internal string Form_0050 { get; set; }
        [DFS(Index = 51 , Description = "Form 51", MinRBA = "22.02")]
        internal string Form_0051 { get; set; }
        [DFS(Index = 52 , Description = "Form 52", MinRBA = "22.02")]
        internal string Form_0052 { get; set; }
        [DFS(Index = 53 , Description = "Form 53", MinRBA = "22.02")]
        internal string Form_0053 { get; set; }
        [DFS(Index = 54 , Description = "Form 54", MinRBA = "22.02")]
        internal string Form_0054 { get; set; }
        [DFS(Index = 55 , Description = "Form 55", MinRBA = "22.02")]
        internal string Form_0055 { get; set; }
        [DFS(Index = 56 , Description = "Form 56", MinRBA = "22.02")]
        internal string Form_0056 { get; set; }
        [DFS(Index = 57 , Description = "Form 57", MinRBA = "22.02")]
        internal string Form_0057 { get; set; }
        [DFS(Index = 58 , Description = "Form 58", MinRBA = "22.02")]
        internal string Form_0058 { get; set; }
        [DFS(Index = 59 , Description = "Form 59", MinRBA = "22.02")]
        internal string Form_0059 { get; set; }
        [DFS(Index = 60 , Description = "Form 60", MinRBA = "22.02")]
        internal string Form_0060 { get; set; }
        [DFS(Index = 61 , Description = "Form 61", MinRBA = "22.02")]
        internal string Form_0061 { get; set; }
        [DFS(Index = 62 , Description = "Form 62", MinRBA = "22.02")]
        internal string Form_0062 { get; set; }
        /// <summary>
        /// Form 63 is the only property in the three classes whose MinRBA is not 22.02; it carries
        /// 23.0C instead. That value contains a letter, so it is not a plain decimal number like
        /// the others.
        /// </summary>
        [DFS(Index = 63 , Description = "Form 63", MinRBA = "23.0C")]
        internal string Form_0063 { get; set; }
    }
}
