/*
 * Loads payment-device transaction settings from the Device section of an ini source into settable
 * properties, each read with a fallback default, and provides card-brand lookups that use them.
 * The constructor fills the RID-to-brand map and the common debit AID list that GetBrandByRid and
 * IsCommonDebitAID read, and stores the logger that GetBrandByPanBin writes to. A brand is found
 * in one of two ways: by RID prefix against the configurable map, or by the first six PAN digits
 * against a fixed BIN range table. Assigning TerminalType also recomputes IsUnattended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;

namespace DeviceFramework
{
    public class TransConfig
    {
        private string _terminalType;
        /// <summary>
        /// Instance array with a trailing 0. DefaultCashbackAmounts exposes it, and the constructor
        /// passes it as the fallback for CashbackPresetAmounts.
        /// </summary>
        private readonly int[] _defaultCashbackAmounts = new[] {20, 40, 60, 0};
        /// <summary>
        /// Static, so DefaultTipPercentages hands every caller the same array instance, and a
        /// change made through it is seen by all TransConfig objects.
        /// </summary>
        private static readonly int[] _defaultTipPercentages = new[] {10, 15, 18, 20, 0};

        /// <summary>
        /// Each setting is read from the Device section with the literal as its default argument.
        /// Several keys differ from their property names (CancelIfCtlsSurcharge feeds
        /// IsCancelIfCtlsSurcharge, SoundOnTransactionResult feeds IsSoundOnTransactionResult), so
        /// search the ini by key string rather than by property name.
        /// </summary>
        public TransConfig(IniConfig ini, ILogger log)
        {
            // GetBrandByPanBin logs BIN parse failures through this logger, so a null logger would
            // make that error path throw; pass Loggers.Void to discard those messages instead.
            Log = log;
            CardEntryTimeout = ini.GetInt("Device", "CardEntryTimeout", 0);
            KeyedXpiEntryTimeout = ini.GetInt("Device", "KeyedXpiEntryTimeout", 0);
            SendTransactionTimeout = ini.GetInt("Device", "SendTransactionTimeout", 90);
            SendTransactionCompletionTimeout = ini.GetInt("Device", "SendTransactionCompletionTimeout", 90);
            DelayAfterPinEntry = ini.GetInt("Device", "DelayAfterPinEntry", 1500);
            DelayAfterInvalidPinEntry = ini.GetInt("Device", "DelayAfterInvalidPinEntry", 1500);
            DelayAfterShowingTxnStatus = ini.GetInt("Device", "DelayAfterShowingTxnStatus", 2000);
            OnlinePinTryCount = ini.GetInt("Device", "OnlinePinTryCount", 3);
            CancellationFailureDelay = ini.GetInt("Device", "CancellationFailureDelay", 5000);
            CancellationTxnWaitTimeout = ini.GetInt("Device", "CancellationTxnWaitTimeout", 5000);
            AllowCancelAfterPost = ini.GetBoolean("Device", "AllowCancelAfterPost", false);
            GetHealthCardTimeout = ini.GetInt("Device", "GetHealthCardTimeout", 30);
            KeyedPanMinSize = ini.GetInt("Device", "KeyedPanMinSize", 12);
            KeyedPanMaxSize = ini.GetInt("Device", "KeyedPanMaxSize", 19);
            IsKeyedPanRightToLeft = ini.GetBoolean("Device", "IsKeyedPanRightToLeft", false);
            IsKeyedPanMasked = ini.GetBoolean("Device", "IsKeyedPanMasked", false);
            IsKeyedExpDateMasked = ini.GetBoolean("Device", "IsKeyedExpDateMasked", false);
            IsKeyedCvvMasked = ini.GetBoolean("Device", "IsKeyedCvvMasked", false);
            IsCancelIfCtlsSurcharge = ini.GetBoolean("Device", "CancelIfCtlsSurcharge", false);
            IsCancelIfCtlsConvFee = ini.GetBoolean("Device", "CancelIfCtlsConvFee", false);
            IsAllowSurchargeOnCtls = ini.GetBoolean("Device", "AllowSurchargeOnCtls", true);
            IsAllowConvFeeOnCtls = ini.GetBoolean("Device", "AllowConvFeeOnCtls", true);
            IsSoundOnTransactionResult = ini.GetBoolean("Device", "SoundOnTransactionResult", true);
            AllowItemizedTotalConfirm = ini.GetBoolean("Device", "AllowItemizedTotalConfirm", true);
            CtlsConfirmTotal = ini.GetBoolean("Device", "CtlsConfirmTotal", false);
            QuickChipConfirmTotal = ini.GetBoolean("Device", "QuickChipConfirmTotal", true);
            QuickChipConfirmSurcharge = ini.GetBoolean("Device", "QuickChipConfirmSurcharge", true);
            QuickChipConfirmConvenienceFee = ini.GetBoolean("Device", "QuickChipConfirmConvenienceFee", true);
            QuickChipCashback = ini.GetBoolean("Device", "QuickChipCashback", true);
            QuickChipShowAmount = ini.GetBoolean("Device", "QuickChipShowAmount", true);
            // Both array settings fall back to the class's own defaults: the shared static tip
            // list and this instance's cashback list.
            TipPercentages = ini.GetIntArray("Device", "TipPercentages", DefaultTipPercentages);
            CashbackPresetAmounts = ini.GetIntArray("Device", "CashbackPresetAmounts", DefaultCashbackAmounts);
            PinEntryCancelResponseTimeout = ini.GetInt("Device", "PinEntryCancelResponseTimeout", 600);
            ChipReadAttemptsBeforeFallback = ini.GetInt("Device", "ChipReadAttemptsBeforeFallback", 3);
            CardRemovalStatusCheckInterval = ini.GetInt("Device", "CardRemovalStatusCheckInterval", 1000);
            DelayAfterChipCardSwiped = ini.GetInt("Device", "DelayAfterChipCardSwiped", 1500);
            AcceptCardCancelResponseTimeout = ini.GetInt("Device", "AcceptCardCancelResponseTimeout", 3000);
            DisplayMenuCancelResponseTimeout = ini.GetInt("Device", "DisplayMenuCancelResponseTimeout", 200);
            IsSurchargeConfirmPrompt = ini.GetBoolean("Device", "SurchargeConfirmPrompt", true);

            PreferredCardType preferredCardType;
            // TryGetEnum's result is kept as a flag, so callers can tell a key explicitly set to
            // None from a missing one. When TryGetEnum fails, the out value is ignored and None is
            // used.
            MsrPreferredCardTypeSetInIni = ini.TryGetEnum("Device", "MsrPreferredCardType", out preferredCardType);
            MsrPreferredCardType = MsrPreferredCardTypeSetInIni ? preferredCardType : PreferredCardType.None;

            // Names are comma-separated, then trimmed and lower-cased before matching, so 'Credit'
            // and ' credit' both map to CardType.Credit. Unknown names become Undefined and are
            // filtered out, and Distinct drops repeats. Example: 'debit, Gift, foo, gift' yields
            // Debit and Gift.
            CardTypeSelectOrder = ini.GetStringArray("Device", "CardTypeSelectOrder",
                new[] {"Credit", "Debit", "EbtFood", "EbtCash", "Loyalty", "Gift"}, ',')
                .Select(ct =>
                {
                    switch (ct.Trim().ToLower())
                    {
                        case "debit":
                            return CardType.Debit;
                        case "credit":
                            return CardType.Credit;
                        case "ebtfood":
                            return CardType.EbtFood;
                        case "ebtcash":
                            return CardType.EbtCash;
                        case "loyalty":
                            return CardType.Loyalty;
                        case "gift":
                            return CardType.Gift;
                        default:
                            return CardType.Undefined;
                    }
                })
                .Where(ct => ct != CardType.Undefined)
                .Distinct()
                .ToArray();

            // The default string lists RID,name pairs separated by semicolons, and GetBrandByName
            // turns each name into a Brand, so a misspelled name becomes Brand.Default rather than
            // failing. ToDictionary throws if two pairs share a key, so each RID may appear only
            // once.
            BrandByRid = ini.GetKeyValuePairs("Device", "BrandByRid", GetBrandByName,
                @"A000000003,Visa;A000000004,Mastercard;A000000025,Amex;A000000152,Discover;A000000065,JCB;" +
                @"A000000333,UnionPay;A000000324,Discover;A000000098,Visa;A000000620,DNA")
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // Each AID is trimmed, so spaces after the commas do not break the prefix match in
            // IsCommonDebitAID.
            CommonDebitAID = ini.GetStringArray("Device", "CommonDebitAID",
                new[] {"A0000000980840", "A0000000042203", "A0000001524010", "A000000333010108", "A0000006200620"}, ',')
                .Select(aid => aid.Trim())
                .ToArray();
        }

        /// <summary>
        /// Six-digit BIN ranges, inclusive at both ends. GetBrandByPanBin scans them in array order
        /// and the first match wins; a single-value range such as 601174 to 601174 covers one BIN.
        /// Order matters only where ranges overlap, so keep new entries disjoint or place the
        /// preferred one first.
        /// </summary>
        private static readonly Tuple<int, int, Brand>[] BrandBinRanges = new[]
        {
            // Visa
            new Tuple<int, int, Brand>(400000, 499999, Brand.Visa),

            // Mastercard
            new Tuple<int, int, Brand>(222100, 272099, Brand.Mastercard),
            new Tuple<int, int, Brand>(500000, 509999, Brand.Mastercard),
            new Tuple<int, int, Brand>(510000, 559999, Brand.Mastercard),
            new Tuple<int, int, Brand>(560000, 589999, Brand.Mastercard),
            new Tuple<int, int, Brand>(639000, 639999, Brand.Mastercard),
            new Tuple<int, int, Brand>(670000, 679999, Brand.Mastercard),
            new Tuple<int, int, Brand>(975230, 975230, Brand.Mastercard),

            // Discover
            new Tuple<int, int, Brand>(300000, 305999, Brand.Discover),
            new Tuple<int, int, Brand>(309500, 309599, Brand.Discover),
            new Tuple<int, int, Brand>(360000, 369999, Brand.Discover),
            new Tuple<int, int, Brand>(380000, 399999, Brand.Discover),
            new Tuple<int, int, Brand>(601100, 601109, Brand.Discover),
            new Tuple<int, int, Brand>(601120, 601149, Brand.Discover),
            new Tuple<int, int, Brand>(601174, 601174, Brand.Discover),
            new Tuple<int, int, Brand>(601177, 601179, Brand.Discover),
            new Tuple<int, int, Brand>(601186, 601199, Brand.Discover),
            new Tuple<int, int, Brand>(644000, 644499, Brand.Discover),
            new Tuple<int, int, Brand>(644801, 659999, Brand.Discover),

            // 3/4-digit JCB
            new Tuple<int, int, Brand>(308800, 309499, Brand.JCB),
            new Tuple<int, int, Brand>(309600, 310299, Brand.JCB),
            new Tuple<int, int, Brand>(311200, 312099, Brand.JCB),
            new Tuple<int, int, Brand>(315800, 315999, Brand.JCB),
            new Tuple<int, int, Brand>(333700, 334999, Brand.JCB),
            new Tuple<int, int, Brand>(352800, 358999, Brand.JCB),

            // China UnionPay
            new Tuple<int, int, Brand>(622126, 623796, Brand.UnionPay),
            new Tuple<int, int, Brand>(624000, 626999, Brand.UnionPay),
            new Tuple<int, int, Brand>(628200, 628899, Brand.UnionPay),
            new Tuple<int, int, Brand>(810000, 817199, Brand.UnionPay),

            // Amex
            new Tuple<int, int, Brand>(340000, 349999, Brand.Amex),
            new Tuple<int, int, Brand>(370000, 379999, Brand.Amex),
        };

        private ILogger Log { get; set; }

        public int CardEntryTimeout { get; set; }

        public int SendTransactionTimeout { get; set; }

        public int SendTransactionCompletionTimeout { get; set; }

        public int DelayAfterPinEntry { get; set; }

        public int DelayAfterInvalidPinEntry { get; set; }

        public int DelayAfterShowingTxnStatus { get; set; }

        public int OnlinePinTryCount { get; set; }

        public int CancellationFailureDelay { get; set; }

        public int CancellationTxnWaitTimeout { get; set; }

        public bool AllowCancelAfterPost { get; set; }

        public int KeyedPanMinSize { get; set; }

        public int KeyedPanMaxSize { get; set; }

        public bool IsKeyedPanMasked { get; set; }

        public bool IsKeyedExpDateMasked { get; set; }

        public bool IsKeyedCvvMasked { get; set; }

        public bool IsKeyedPanRightToLeft { get; set; }

        public int KeyedXpiEntryTimeout { get; set; }

        public bool IsCancelIfCtlsSurcharge { get; set; }

        public bool IsAllowSurchargeOnCtls { get; set; }

        public bool IsCancelIfCtlsConvFee { get; set; }

        public bool IsAllowConvFeeOnCtls { get; set; }

        public bool IsSoundOnTransactionResult { get; set; }

        public bool AllowItemizedTotalConfirm { get; set; }

        public bool CtlsConfirmTotal { get; set; }

        public bool QuickChipConfirmTotal { get; set; }

        public bool QuickChipConfirmSurcharge { get; set; }

        public bool QuickChipConfirmConvenienceFee { get; set; }

        public bool QuickChipCashback { get; set; }

        public bool QuickChipShowAmount { get; set; }

        public int GetHealthCardTimeout { get; set; }

        public int AcceptCardCancelResponseTimeout { get; set; }

        public int DisplayMenuCancelResponseTimeout { get; set; }

        public int PinEntryCancelResponseTimeout { get; set; }

        public int ChipReadAttemptsBeforeFallback { get; set; }

        /// <summary>
        ///     The interval in milliseconds at which we should poll the card reader for chip card removal status
        /// </summary>
        public int CardRemovalStatusCheckInterval { get; set; }

        public int DelayAfterChipCardSwiped { get; set; }

        public bool IsSurchargeConfirmPrompt { get; set; }

        /// <summary>
        ///     Tip percentages used to display tip calculator on devices without UI - for example PS-85. If not specified standard list will be used
        /// </summary>
        public int[] TipPercentages { get; set; }

        /// <summary>
        ///     Cashback amounts used to display cashback calculator on devices without UI - for example PS-85. If not specified standard list will be used
        /// </summary>
        public int[] CashbackPresetAmounts { get; set; }

        public static int[] DefaultTipPercentages
        {
            get { return _defaultTipPercentages; }
        }

        /// <summary>
        /// Returns this instance's own array rather than a copy, so changes made through it alter
        /// the stored defaults.
        /// </summary>
        public int[] DefaultCashbackAmounts
        {
            get { return _defaultCashbackAmounts; }
        }

        public CardType[] CardTypeSelectOrder { get; set; }

        /// <summary>
        /// Keyed by RID prefix. It is built once in the constructor and read only by GetBrandByRid.
        /// </summary>
        private Dictionary<string, Brand> BrandByRid { get; set; }

        private string[] CommonDebitAID { get; set; }

        public PreferredCardType MsrPreferredCardType { get; set; }

        /// <summary>
        /// True only when the ini supplied a value that TryGetEnum accepted.
        /// </summary>
        public bool MsrPreferredCardTypeSetInIni { get; set; }

        public string TerminalType
        {
            get { return _terminalType; }
            // Every assignment recomputes IsUnattended by exact ordinal comparison against the
            // listed codes, so '24' gives true while ' 24' or '024' gives false. IsUnattended has
            // a private setter and changes only here.
            set
            {
                _terminalType = value;
                IsUnattended = new[] {"14", "15", "16", "24", "25", "26"}
                    .Any(unattendedType => TerminalType.Equals(unattendedType, StringComparison.Ordinal));
            }
        }

        public bool IsUnattended { get; private set; }

        /// <summary>
        /// Values for MsrPreferredCardType; None is also the fallback when TryGetEnum fails.
        /// </summary>
        public enum PreferredCardType
        {
            None = 0,
            Credit = 1,
            Debit = 2,
        }

        /// <summary>
        /// Returns Brand.Default when the map is empty or rid is null or empty. Otherwise it
        /// returns the brand of the first entry, in dictionary enumeration order, whose upper-cased
        /// key begins the upper-cased rid. For example, with the default map 'a0000000031010'
        /// starts with A000000003 and yields Visa. When no key matches, FirstOrDefault yields
        /// default(Brand), the enum's zero value.
        /// </summary>
        public Brand GetBrandByRid(string rid)
        {
            if (BrandByRid == null || BrandByRid.Count == 0 || string.IsNullOrEmpty(rid))
            {
                return Brand.Default;
            }

            return BrandByRid
                .Where(brandData => rid.ToUpperInvariant().StartsWith(brandData.Key.ToUpperInvariant()))
                .Select(brandData => brandData.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// Rejects null, empty and any string of seven characters or fewer, then takes six
        /// characters as the BIN, skipping a leading ';' when present. Example: ';4111111111111111'
        /// gives BIN 411111, which falls in 400000 to 499999 and returns Visa.
        /// </summary>
        public Brand GetBrandByPanBin(string pan)
        {
            if (string.IsNullOrEmpty(pan) || pan.Length <= 7)
            {
                return Brand.Default;
            }

            try
            {
                // int.Parse throws on non-digit input such as '4111-1234'. The catch logs the
                // exception message, and the method then falls through to Brand.Default.
                var bin = int.Parse(pan.Substring(pan.StartsWith(";") ? 1 : 0, 6));
                // When no range matches, the loop ends and the method also returns Brand.Default.
                foreach (var range in BrandBinRanges)
                {
                    if (bin < range.Item1 || bin > range.Item2)
                    {
                        continue;
                    }

                    return range.Item3;
                }
            }
            catch (Exception ex)
            {
                Log.Write("GetBrandByPanBin: Error. Unable to parse BIN to int. " + ex.Message, LogLevel.Error);
            }

            return Brand.Default;
        }

        /// <summary>
        /// Matches names case-insensitively via ToLower, and any unrecognised name, including an
        /// empty one, returns Brand.Default. Interac is accepted here even though the default RID
        /// map does not use it.
        /// </summary>
        public static Brand GetBrandByName(string brandName)
        {
            switch (brandName.ToLower())
            {
                case "visa":
                    return Brand.Visa;
                case "mastercard":
                    return Brand.Mastercard;
                case "amex":
                    return Brand.Amex;
                case "discover":
                    return Brand.Discover;
                case "jcb":
                    return Brand.JCB;
                case "unionpay":
                    return Brand.UnionPay;
                case "dna":
                    return Brand.DNA;
                case "interac":
                    return Brand.Interac;

                default:
                    return Brand.Default;
            }
        }

        /// <summary>
        /// Returns false when no common debit AIDs are configured. Otherwise it returns true if aid
        /// starts with any configured AID, ignoring case; for example, 'a00000009808401234' matches
        /// the default entry A0000000980840.
        /// </summary>
        public bool IsCommonDebitAID(string aid)
        {
            if (CommonDebitAID == null || CommonDebitAID.Length == 0)
            {
                return false;
            }

            return CommonDebitAID.Any(commonAid => aid.StartsWith(commonAid, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
