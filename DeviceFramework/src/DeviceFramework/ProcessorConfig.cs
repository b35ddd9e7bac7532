/*
 * Reads one processor's section of an INI configuration into flags, limits and AID lists, falling
 * back to built-in defaults chosen by the processor section name, and answers per-card questions
 * from them. InitializeProcessorConfig must run first: it stores the IniConfig and TransConfig
 * that the AID checks and UpdateDataLists rely on. UpdateDataLists fills the debit and dual AID
 * lists from the INI only once Ini is set. GetCardTypeByAID classifies an AID by prefix against
 * those lists, and the cashback and PIN-bypass checks build on that. The CVM lookups match AIDs or
 * BINs against the limit dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;

namespace DeviceFramework
{
	/// <summary>
	/// This class contains processor specific configuration. Most settings are used to
	/// enable/disable supported features that depend on the processor.
	/// </summary>
	public class ProcessorConfig
	{
		/// <summary>
		/// Used only to report which default set GetProcessorDefaults picked.
		/// </summary>
		private readonly ILogger Log;
		/// <summary>
		/// Kept after initialization so LoadDeviceDataListsFromIni can read the AID lists later;
		/// while it is null, that load does nothing.
		/// </summary>
		private IniConfig Ini { get; set; }
		/// <summary>
		/// Supplies IsCommonDebitAID for the commondebit keyword in the cashback and PIN-bypass
		/// lists.
		/// </summary>
		private TransConfig TransConfig {get; set;}

		/// <summary>
		/// Returns true if PinBypass is allowed for swiped cards
		/// </summary>
		public bool IsPinBypassAllowedForMsr { get; private set; }
		public bool IsCommonDebitPinBypassToSignature { get; private set; }
		public bool IsMsrDebitRequirePin { get; set; }
		public bool IsCashbackEnabledOnMsr { get; set; }
		public bool IsCashbackEnabledOnKeyed { get; set; }
		public bool IsCashbackEnabledOnContactless { get; set; }
		public bool IsPromptForKeyedCardType { get; set; }
		public bool IsCommonDebitIgnoreSelectedCvm { get; set; }
		public bool IsArcRequiredInCompletion { get; set; }
		public bool UseFallbackDiscover { get; set; }
		/// <summary>
		/// Read as plain integers from the section, 4 and 12 when the keys are absent.
		/// </summary>
		public int MinPinLength { get; private set; }
		public int MaxPinLength { get; private set; }
		public bool CashbackBeforeCardEntry { get; private set; }
		public bool TipBeforeCardEntry { get; private set; }
		public string[] CtlsMsdAllowedForAid { get; set; }
		public CardType CtlsMsdDualAidCardType { get; set; }
		public bool IsCtlsMsdDetectCardTypeByAid { get; set; }
		/// <summary>
		/// EMV tag numbers parsed from hex text; for example "9F02" becomes 40706.
		/// </summary>
		public int[] RequiredEmvTags { get; private set; }

		/// <summary>
		/// Entries in these three lists are either card-type keywords (debit, dual, credit,
		/// commondebit; the PIN-bypass lists also accept all) or AID prefixes, compared without
		/// regard to case.
		/// </summary>
		private string[] CashbackAllowedForAID { get; set; }
		private string[] ContactPinBypassAllowedForAID { get; set; }
		private string[] CtlsPinBypassAllowedForAID { get; set; }
		/// <summary>
		/// Limit maps keyed by BIN prefix or range, or by AID prefix, with "*" as the fallback key;
		/// they are public, so a caller can set them before InitializeProcessorConfig, which then
		/// leaves them unchanged.
		/// </summary>
		public Dictionary<string, decimal> CvmByBin { get; set; }
		public Dictionary<string, decimal> CvmByAidCtlsMsd { get; set; }
		public Dictionary<string, decimal> CvmByAidCtlsEmv { get; set; }
		/// <summary>
		/// Debit and dual AID prefix lists used by GetCardTypeByAID; null until UpdateDataLists
		/// runs.
		/// </summary>
		private DeviceDataLists DevDataLists { get; set; }

		public ProcessorConfig(ILogger log)
		{
			Log = log;
		}

		/// <summary>
		/// Stores the INI and transaction config, then reads settings from the section named
		/// processorName, using the processor's built-in defaults or fixed literals where a key is
		/// absent.
		/// </summary>
		public void InitializeProcessorConfig(IniConfig ini, TransConfig transConfig, string processorName)
		{
			Ini = ini;
			TransConfig = transConfig;

			// Chosen first because several of the reads below take their fallback from it.
			var processorDefaults = GetProcessorDefaults(processorName);

			CashbackAllowedForAID =
				Ini.GetStringArray(processorName, "CashbackAllowedForAID", processorDefaults.CashbackAllowedForAIDDefault, ',').ToArray();
			
			// Unlike TipBeforeCardEntry, this fallback is fixed at false rather than taken from
			// the processor defaults.
			CashbackBeforeCardEntry = Ini.GetBoolean(processorName, "CashbackBeforeCardEntry", false);
			TipBeforeCardEntry = Ini.GetBoolean(processorName, "TipBeforeCardEntry", processorDefaults.TipBeforeCardEntry);

			IsPinBypassAllowedForMsr = Ini.GetBoolean(processorName, "PinBypassAllowedForMsr", false);
			// The default "All" allows contact PIN bypass for any AID.
			ContactPinBypassAllowedForAID =
				Ini.GetStringArray(processorName, "ContactPinBypassAllowedForAID", new[] {"All"}, ',').ToArray();
			// The default contactless list holds only AID prefixes, so an AID is allowed only if
			// it starts with one of them.
			CtlsPinBypassAllowedForAID =
				Ini.GetStringArray(processorName, "CtlsPinBypassAllowedForAID",
					new[]
					{
						"A000000003", "A000000025", "A000000004", "A000000152", "A000000065", "A000000324",
						"A000000098", "A000000333010102", "A000000333010103"
					}, ',').ToArray();

			// Each limit map is loaded only while it is still null, so a map assigned before this
			// call, or by an earlier call, is kept and a second initialization does not reread it.
			if (CvmByAidCtlsMsd == null)
				CvmByAidCtlsMsd = Ini.GetKeyDecimalPairs(processorName, "CtlsMsdCvmLimitsByAid", "*,0.00");
			if (CvmByAidCtlsEmv == null)
				CvmByAidCtlsEmv = Ini.GetKeyDecimalPairs(processorName, "CtlsEmvCvmLimitsByAid", processorDefaults.CtlsEmvCvmLimitsByAidDefault);
			if (CvmByBin == null)
				CvmByBin = Ini.GetKeyDecimalPairs(processorName, "SwipeCvmLimitsByBin", "*,0.00");

			CtlsMsdAllowedForAid =
				Ini.GetStringArray(processorName, "CtlsMsdAllowedForAid", processorDefaults.CtlsMsdAllowedForAid, ',').ToArray();
			CtlsMsdDualAidCardType = GetCtlsMsdDualAidCardType(Ini, processorName);
			IsCtlsMsdDetectCardTypeByAid = Ini.GetBoolean(processorName, "CtlsMsdDetectCardTypeByAid", true);

			IsCommonDebitPinBypassToSignature = Ini.GetBoolean(processorName, "CommonDebitPinBypassToSignature", true);
			IsMsrDebitRequirePin = Ini.GetBoolean(processorName, "MsrDebitRequirePin", true);

			IsCashbackEnabledOnMsr = Ini.GetBoolean(processorName, "CashbackEnabledOnMsr", false);
			IsCashbackEnabledOnKeyed = Ini.GetBoolean(processorName, "CashbackEnabledOnKeyed", false);
			IsPromptForKeyedCardType = Ini.GetBoolean(processorName, "PromptForKeyedCardType", false);
			IsCommonDebitIgnoreSelectedCvm = Ini.GetBoolean(processorName, "CommonDebitIgnoreSelectedCvm", false);
			IsArcRequiredInCompletion = Ini.GetBoolean(processorName, "ArcRequiredInCompletion", processorDefaults.IsArcRequiredInCompletion);
			UseFallbackDiscover = Ini.GetBoolean(processorName, "UseFallbackDiscover", processorDefaults.UseFallbackDiscover);
			IsCashbackEnabledOnContactless = Ini.GetBoolean(processorName, "CashbackEnabledOnContactless", processorDefaults.IsCashbackEnabledOnContactless);

			MinPinLength = Ini.GetInt(processorName, "MinPinLength", 4);
			MaxPinLength = Ini.GetInt(processorName, "MaxPinLength", 12);

			// Throws ErrorException if the tag list is null or holds a value that is not hex.
			RequiredEmvTags = GetRequiredTags(Ini, processorName, processorDefaults.RequiredEmvTagsDefault);
		}

		/// <summary>
		/// Maps a processor section name to its built-in defaults. Several names share one set. Any
		/// unrecognised name, including null, gets the last set, whose empty cashback list turns
		/// cashback by AID off.
		/// </summary>
		private ProcessorDefaults GetProcessorDefaults(string processorSectionName)
		{
			switch (processorSectionName)
			{
				case "FirstData":
				case "Fiserv":
					Log.Write("Processor specific settings configured for Fiserv processor.");
					return new ProcessorDefaults
					{
						CashbackAllowedForAIDDefault = new[] {"Debit", "CommonDebit"},
						CtlsEmvCvmLimitsByAidDefault =
							"A0000000043060,0.00;A0000000033010,0.00;A000000003,25.00;A000000098,25.00;A000000025,10.00;A000000065,0.00;*,50.00",
						RequiredEmvTagsDefault =
							"4F,50,56,57,5A,82,84,87,8A,95,9A,9B,9C,5F24,5F2A,5F30,5F34,9F02,9F03,9F06,9F07,9F08,9F09,9F11,9F0D,9F0E,9F0F,9F10,9F12,9F1A," +
							"9F1E,9F21,9F26,9F27,9F33,9F34,9F35,9F36,9F37,9F39,9F3C,9F40,9F41,9F53,9F6E,9F7C,5F20,5F28,5F2D,5F56,71,72,91,9F60,9F61,9F66,9F67,9F5B",
						CtlsMsdAllowedForAid = new[] {"A000000025"},
						TipBeforeCardEntry = true,
						UseFallbackDiscover = true
					};

				case "Vantiv":
				case "WorldPay":
				case "FIS":
					Log.Write("Processor specific settings configured for FIS processor.");
					// The only set with UseFallbackDiscover false.
					return new ProcessorDefaults
					{
						CashbackAllowedForAIDDefault = new[] {"Debit", "CommonDebit"},
						CtlsEmvCvmLimitsByAidDefault =
							"A000000003,25.00;A000000098,25.00;A000000025,10.00;*,50.00",
						RequiredEmvTagsDefault =
							"9F02,9F26,82,9F36,9F27,84,9F10,9F33,9F1A,95,5F2A,9A,9C,9F37,9F40,9F03,4F,9F06,87,9F07,9F08,9F09,9F34,5F34,9F1E,9F0D,9F0E,9F0F," +
							"5F28,9F5B,9F39,9F35,9F53,9F41,9B,9F21,50,56,57,5A,8A,5F24,5F30,9F11,9F12,9F3C,9F6E,9F7C,5F20,5F2D,5F56,9F70",
						CtlsMsdAllowedForAid = new[] {"A000000025"},
						TipBeforeCardEntry = true,
						UseFallbackDiscover = false
					};

				case "TSYS":
					Log.Write("Processor specific settings configured for TSYS processor.");
					return new ProcessorDefaults
					{
						CashbackAllowedForAIDDefault = new[] {"Debit", "CommonDebit", "Dual"},
						CtlsEmvCvmLimitsByAidDefault = "A000000003,25.00;A000000098,25.00;*,50.00",
						RequiredEmvTagsDefault =
							"4F,50,56,57,5A,82,84,87,8A,95,9A,9B,9C,5F24,5F2A,5F30,5F34,9F02,9F03,9F06,9F07,9F08,9F09,9F11,9F0D,9F0E,9F0F,9F10,9F12,9F1A,9F1E,9F21," +
							"9F26,9F27,9F33,9F34,9F35,9F36,9F37,9F39,9F3C,9F40,9F41,9F53,9F6E,9F7C,5F20,5F28,5F2D,5F56,71,72,91,9F60,9F61,9F66,9F67,9F5B",
						CtlsMsdAllowedForAid = new string[0],
						TipBeforeCardEntry = true,
						UseFallbackDiscover = true
					};

				case "Elavon":
					Log.Write("Processor specific settings configured for Elavon processor.");
					// The only set that turns on IsArcRequiredInCompletion and
					// IsCashbackEnabledOnContactless; every other set leaves them at the struct
					// default of false.
					return new ProcessorDefaults
					{
						CashbackAllowedForAIDDefault = new[] {"Debit", "CommonDebit", "Dual"},
						CtlsEmvCvmLimitsByAidDefault =
							"A0000000043060,0.00;A0000000033010,0.00;A000000003,25.00;A000000098,25.00;A000000025,10.00;A000000065,0.00;*,50.00",
						RequiredEmvTagsDefault =
							"4F,50,56,57,5A,82,84,87,8A,95,9A,9B,9C,5F24,5F2A,5F30,5F34,9F02,9F03,9F06,9F07,9F08,9F09,9F11,9F0D,9F0E,9F0F,9F10,9F12,9F1A,9F1E,9F21,9F26," +
							"9F27,9F33,9F34,9F35,9F36,9F37,9F39,9F3C,9F40,9F41,9F53,9F6E,9F7C,5F20,5F28,5F2D,5F56,71,72,91,9F60,9F61,9F66,9F67,9F5B",
						CtlsMsdAllowedForAid = new[] {"A000000025"},
						TipBeforeCardEntry = true,
						IsArcRequiredInCompletion = true,
						IsCashbackEnabledOnContactless = true,
						UseFallbackDiscover = true
					};

				case "BofA":
					Log.Write("Processor specific settings configured for BofA processor.");
					return new ProcessorDefaults
					{
						CashbackAllowedForAIDDefault = new[] {"Debit", "CommonDebit", "Dual"},
						CtlsEmvCvmLimitsByAidDefault =
							"A0000000043060,0.00;A0000000033010,0.00;A000000003,25.00;A000000098,25.00;A000000025,10.00;A000000065,0.00;*,50.00",
						RequiredEmvTagsDefault =
							"4F,50,56,57,5A,82,84,87,8A,95,9A,9B,9C,5F24,5F2A,5F30,5F34,9F02,9F03,9F06,9F07,9F08,9F09,9F11,9F0D,9F0E,9F0F,9F10,9F12,9F1A,9F1E,9F21,9F26,9F27,9F33,9F34,9F35,9F36,9F37,9F39,9F3C,9F40,9F41,9F53,9F6E,9F7C,5F20,5F28,5F2D,5F56,71,72,91,9F60,9F61,9F66,9F67,9F5B",
						CtlsMsdAllowedForAid = new string[0],
						TipBeforeCardEntry = true,
						UseFallbackDiscover = true
					};

				default:
					Log.Write("Processor specific settings configured with the Default settings.");
					// With this empty list, IsCashbackAllowedForAID returns false for every AID
					// unless the INI supplies CashbackAllowedForAID.
					return new ProcessorDefaults
					{
						CashbackAllowedForAIDDefault = new string[0],
						CtlsEmvCvmLimitsByAidDefault = "A000000003,25.00;A000000098,25.00;*,50.00",
						RequiredEmvTagsDefault =
							"4F,50,56,57,5A,82,84,87,8A,95,9A,9B,9C,5F24,5F2A,5F30,5F34,9F02,9F03,9F06,9F07,9F08,9F09,9F11,9F0D,9F0E,9F0F,9F10,9F12,9F1A,9F1E,9F21," +
							"9F26,9F27,9F33,9F34,9F35,9F36,9F37,9F39,9F3C,9F40,9F41,9F53,9F6E,9F7C,5F20,5F28,5F2D,5F56,71,72,91,9F60,9F61,9F66,9F67,9F5B",
						CtlsMsdAllowedForAid = new[] {"A000000025"},
						TipBeforeCardEntry = true,
						UseFallbackDiscover = true
					};
			}
		}

		/// <summary>
		/// Reads RequiredEmvTags as comma-separated hex. Entries are trimmed, empty entries are
		/// dropped, and each is parsed as hexadecimal, so "9F02, 5A," gives [40706, 90] and a "0x"
		/// prefix fails parsing.
		/// </summary>
		private static int[] GetRequiredTags(IniConfig ini, string processorSectionName, string defaultEmvTags)
		{
			var emvTags = ini.GetString(processorSectionName, "RequiredEmvTags", defaultEmvTags);

			if (emvTags == null) // Tags are required
				throw new ErrorException("2", "Error",
					$"The processor {processorSectionName.ToQuoted()} settings does not contain RequiredEmvTags.",
					CommandStatusType.InternalFailure);

			try
			{
				return emvTags.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
					.Select(tag => int.Parse(tag.Trim(), NumberStyles.HexNumber))
					.ToArray();
			}
			catch (Exception e)
			{
				// Any parse failure, such as a non-hex character or too many digits for an int,
				// becomes the same ErrorException kind with the parser's message appended.
				throw new ErrorException("2", "Error", $"Failed to parse RequiredEmvTags of the processor {processorSectionName.ToQuoted()}. {e.Message}",
					CommandStatusType.InternalFailure);
			}
		}

		/// <summary>
		/// Trims and lowercases the INI value; "debit" and "credit" map to their card types, and
		/// anything else, including the default "prompt", maps to Dual.
		/// </summary>
		private static CardType GetCtlsMsdDualAidCardType(IniConfig ini, string processorSectionName)
		{
			switch (ini.GetString(processorSectionName, "CtlsMsdDualAidCardType", "prompt").Trim().ToLower())
			{
				case "debit":
					return CardType.Debit;
				case "credit":
					return CardType.Credit;
				default:
					return CardType.Dual;
			}
		}

		/// <summary>
		/// Returns true when any entry matches. A keyword entry matches when GetCardTypeByAID, or
		/// IsCommonDebitAID for commondebit, agrees; otherwise the entry is tried as an AID prefix.
		/// Before UpdateDataLists, GetCardTypeByAID returns Undefined, so only the commondebit and
		/// prefix tests can pass.
		/// </summary>
		public bool IsCashbackAllowedForAID(string aid)
		{
			// A null or empty list turns cashback off for all AIDs.
			if (CashbackAllowedForAID == null || CashbackAllowedForAID.Length == 0)
				return false;

			return CashbackAllowedForAID.Any(cashbackAidStr =>
			{
				var allowedCashbackAIDs = cashbackAidStr.ToLower();

				return allowedCashbackAIDs == "debit" && GetCardTypeByAID(aid) == CardType.Debit ||
				       allowedCashbackAIDs == "dual" && GetCardTypeByAID(aid) == CardType.Dual ||
				       allowedCashbackAIDs == "credit" && GetCardTypeByAID(aid) == CardType.Credit ||
				       allowedCashbackAIDs == "commondebit" && TransConfig.IsCommonDebitAID(aid) ||
				       aid.StartsWith(allowedCashbackAIDs, StringComparison.InvariantCultureIgnoreCase);
			});
		}

		/// <summary>
		/// Uses the same matching as IsCashbackAllowedForAID, against the contact or contactless
		/// list picked by isContact, plus the keyword all, which matches any AID.
		/// </summary>
		public bool IsPinBypassAllowedForAID(string aid, bool isContact)
		{
			if (isContact && (ContactPinBypassAllowedForAID == null || ContactPinBypassAllowedForAID.Length == 0))
				return false;
			if (!isContact && (CtlsPinBypassAllowedForAID == null || CtlsPinBypassAllowedForAID.Length == 0))
				return false;

			return (isContact ? ContactPinBypassAllowedForAID : CtlsPinBypassAllowedForAID).Any(pinBypassAidStr =>
			{
				var pinBypassAllowedAIDs = pinBypassAidStr.ToLower();

				return pinBypassAllowedAIDs == "all" ||
				       pinBypassAllowedAIDs == "debit" && GetCardTypeByAID(aid) == CardType.Debit ||
				       pinBypassAllowedAIDs == "dual" && GetCardTypeByAID(aid) == CardType.Dual ||
				       pinBypassAllowedAIDs == "credit" && GetCardTypeByAID(aid) == CardType.Credit ||
				       pinBypassAllowedAIDs == "commondebit" && TransConfig.IsCommonDebitAID(aid) ||
				       aid.StartsWith(pinBypassAllowedAIDs, StringComparison.OrdinalIgnoreCase);
			});
		}

		/// <summary>
		/// Returns the card type based on AID
		/// </summary>
		public CardType GetCardTypeByAID(string aid)
		{
			// Returns Undefined when neither list is loaded. Dual prefixes are tried before debit
			// ones, so an AID matching both is Dual, and an AID matching neither counts as Credit.
			// With the INI fallbacks, "A0000000031010" is Dual and "A0000000042203" is Debit.
			if (DevDataLists == null || (DevDataLists.DualAID == null && DevDataLists.DebitAID == null))
				return CardType.Undefined;
			if (DevDataLists.DualAID != null && DevDataLists.DualAID.Any(dualAid =>
				aid.StartsWith(dualAid, StringComparison.OrdinalIgnoreCase)))
				return CardType.Dual;
			if (DevDataLists.DebitAID != null && DevDataLists.DebitAID.Any(debitAid =>
				aid.StartsWith(debitAid, StringComparison.OrdinalIgnoreCase)))
				return CardType.Debit;
			return CardType.Credit;
		}

		/// <summary>
		/// Replaces the current lists with dataLists, or with a new DeviceDataLists when it is
		/// null, then fills from the INI whichever of the two lists is still null, so lists
		/// supplied by the caller take precedence over the INI.
		/// </summary>
		public void UpdateDataLists(DeviceDataLists dataLists, CancellationToken ctx)
		{
			DevDataLists = dataLists ?? new DeviceDataLists();

			LoadDeviceDataListsFromIni(ctx);
		}

		private void LoadDeviceDataListsFromIni(CancellationToken ctx)
		{
			// Does nothing before InitializeProcessorConfig has stored Ini.
			if (Ini == null)
				return;

			if (DevDataLists.DebitAID == null)
			{
				var lst = DevDataLists.DebitAID ?? (DevDataLists.DebitAID = new List<string>(10));

				// Reads numbered DebitAID entries, falling back to the listed prefixes. Each entry
				// is trimmed and cancellation is checked after each add, so a cancelled load
				// leaves the list partly filled.
				foreach (var aid in Ini.GetNumberedParamArray("DebitAID", "AID", "A0000000033010,A0000000032010,A0000000980840,A0000000043060," +
				                                                                 "A0000000042203,A0000001524010,A000000333010101,A000000333010108,A0000006200620,A0000002771010"))
				{
					lst.Add(aid.Trim());
					ctx.ThrowIfCancellationRequested();
				}
			}

			if (DevDataLists.DualAID == null)
			{
				var lst = DevDataLists.DualAID ?? (DevDataLists.DualAID = new List<string>(3));
				// Same pattern for dual AIDs, with its own fallback prefixes.
				foreach (var aid in Ini.GetNumberedParamArray("DualAID", "AID", "A0000000031010,A0000000041010,A0000001523010"))
				{
					lst.Add(aid.Trim());
					ctx.ThrowIfCancellationRequested();
				}
			}
		}

		/// <summary>
		/// Returns the Cvm limit associated with the specified AID or the default limit
		/// </summary>
		public decimal GetCtlsMsdCvmLimitByAid(string aid)
		{
			// The MSD map's INI fallback is "*,0.00", so an AID with no matching prefix gets 0.00.
			return GetCtlsCvmLimitByAid(aid, CvmByAidCtlsMsd);
		}

		/// <summary>
		/// Returns the Cvm limit associated with the specified AID or the default limit
		/// </summary>
		public decimal GetCtlsEmvCvmLimitByAid(string aid)
		{
			return GetCtlsCvmLimitByAid(aid, CvmByAidCtlsEmv);
		}

		/// <summary>
		/// Returns the Cvm limit associated with the specified AID or the default limit
		/// </summary>
		public decimal GetCtlsCvmLimitByAid(string aid, Dictionary<string, decimal> cvmLimits)
		{
			// An AID that is null, empty or shorter than six characters gets 0.00 without
			// consulting the map.
			if (String.IsNullOrEmpty(aid) || aid.Length < 6)
				return 0.00m;

			// A prefix match returns at once, and the first matching key enumerated wins. The "*"
			// value is the result only when no key is a prefix of the AID, and 0.00 when there is
			// no "*" key. With "A000000003,25.00;A000000098,25.00;*,50.00", "A0000000031010" gives
			// 25.00 and "A0000000041010" gives 50.00.
			decimal cvmLimit = 0.00m;
			foreach (var pair in cvmLimits)
			{
				if (pair.Key == "*")
				{
					cvmLimit = pair.Value;
				}
				else if (aid.StartsWith(pair.Key, StringComparison.InvariantCultureIgnoreCase))
					return pair.Value;
			}
			return cvmLimit;
		}

		/// <summary>
		/// Returns the Cvm limit associated with the BIN range
		/// </summary>
		public decimal GetCvmLimitByBin(string bin)
		{
			// Each key is either a single BIN prefix ("*" marks the fallback) or a "low-high"
			// range of equal-length numbers, compared against that many leading BIN digits; a BIN
			// shorter than six characters gets 0.00.
			var cvmLimit = 0.00m;
			if (String.IsNullOrEmpty(bin) || bin.Length < 6)
				return cvmLimit;

			foreach (var pair in CvmByBin)
			{
				var keyParts = pair.Key.Split('-');

				// For a single key, "*" records the fallback and moves on, while a prefix such as
				// "4" returns its value for BIN "412345".
				if (keyParts.Length == 1)
				{
					var key = keyParts[0].Trim();
					if (key[0] == '*')
						cvmLimit = pair.Value;
					if (!bin.StartsWith(key))
						continue;
					return pair.Value;
				}
				// Range rows need bounds of equal length that are no longer than the BIN; any
				// parts after a second '-' are ignored.
				if (keyParts[0].Length != keyParts[1].Length || keyParts[0].Length > bin.Length)
					continue;
				// For example, key "400000-499999" with BIN "451234" compares 451234 against
				// 400000..499999 and returns that row's value.
				int len = keyParts[0].Length;
				int binStart;
				int lowerStart;
				int upperStart;
				// A bound longer than the BIN skips the row, and a bound longer than 9
				// digits fails int.TryParse.
				if (int.TryParse(bin.Substring(0, len), out binStart) &&
				    int.TryParse(keyParts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lowerStart) &&
				    int.TryParse(keyParts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out upperStart) &&
				    binStart >= lowerStart && binStart <= upperStart)
					return pair.Value;
			}
			// Reached when no row matched: the value of the last "*" row seen, or 0.00.
			return cvmLimit;
		}

		/// <summary>
		/// Per-processor fallbacks; any field a case leaves unset stays false or null.
		/// </summary>
		private struct ProcessorDefaults
		{
			public string[] CashbackAllowedForAIDDefault { get; set; }
			public string CtlsEmvCvmLimitsByAidDefault { get; set; }
			public string RequiredEmvTagsDefault { get; set; }
			public bool TipBeforeCardEntry { get; set; }
			public bool IsArcRequiredInCompletion { get; set; }
			public bool UseFallbackDiscover { get; set; }
			public bool IsCashbackEnabledOnContactless { get; set; }
			public string[] CtlsMsdAllowedForAid { get; set; }
		}
	}
}
