/*
 * Keeps every application setting in static properties of one class and moves them between memory
 * and a settings XML text. The Clear_ methods set defaults section by section, and Clear runs all
 * of them. Each ToXML_ method renders one section's values as tagged lines, and ToXML wraps the
 * twelve sections in a Settings element. FromXML first calls Clear, then each FromXML_ method
 * pulls its own section out with cUtilities.XMLExtract and parses each value with a fallback.
 * Loading also rewrites some values: FromXML_PinPad turns bare pin pad model names into INI file
 * names, and FromXML_PinpadReboot, which must run after it, sets reboot delays by pin pad family.
 */
using System;
using System.Globalization;
using TaldeTo;
using NorlaZa;

namespace PribeNex
{
	/// <summary>
	/// Every member is static, so one set of values is shared by the whole process. A call to
	/// FromXML or Clear replaces that set in place for every reader.
	/// </summary>
	public static class cConfiguration
	{
		#region Public Constants

		/// <summary>
		/// Delay that ApplyPinpadRebootDefaults writes, as text, into PinpadStartupRebootDelay and
		/// PinpadScheduledRebootDelay for a pin pad whose upper-cased type is in verifone_types.
		/// The delay strings are in the same units as this number.
		/// </summary>
		public const int verifone_delay = 60;
		/// <summary>
		/// Delay that ApplyPinpadRebootDefaults writes for an upper-cased type in ingenico_types.
		/// Both constants also count as "not customised": a delay of 60 on an Ingenico pad is
		/// turned into 120, and a delay of 120 on a VeriFone pad is turned into 60.
		/// </summary>
		public const int ingenico_delay = 120;
		/// <summary>
		/// The pin pad types, upper-cased, that take verifone_delay and ingenico_delay: each model
		/// name and the INI file that UpgradePinPadSettingsIfNeeded turns it into.
		/// </summary>
		public static readonly string[] verifone_types = { "MX915", "MX915WITHFORMS", "MX925", "MX925WITHFORMS", "VX8XX",
			"VERIFONEMX915.INI", "VERIFONEMX915WFA.INI", "VERIFONEMX925.INI", "VERIFONEMX925WFA.INI", "VERIFONEVX.INI" };
		/// <summary>
		/// Matched only as whole upper-cased names. "INGENICO IPP", and the "RalteRen.ini" it
		/// becomes, are in neither list, so those pads keep whatever reboot delays they have.
		/// </summary>
		public static readonly string[] ingenico_types = { "INGENICO", "INGENICO.INI" };

		#endregion

		#region Public Properties

		/// <summary>
		/// Window geometry and layout are saved in the Form section. Clear_Form and FromXML_Form
		/// use the same numbers (0, 0, 600, 800, 3 and 8), so an empty file and a cleared
		/// configuration give the same window.
		/// </summary>
		public static int MainForm_Top { get; set; }
		public static int MainForm_Left { get; set; }
		public static int MainForm_Height { get; set; }
		public static int MainForm_Width { get; set; }
		public static int Control_Scale { get; set; }
		public static int Font_Size { get; set; }

		/// <summary>
		/// Saved as ConfigVersion in the Form section. It is 0 after Clear and whenever the element
		/// is missing or unreadable.
		/// </summary>
		public static int Config_Version { get; set; }
		public static int MainForm_State { get; set; }

		/// <summary>
		/// The user name is written only when TaldeTo_Remember_Credentials is true, and it is
		/// encrypted. ToXML_TaldeTo always writes an empty Password element, so the password lives
		/// only in memory unless something else sets it.
		/// </summary>
		public static string TaldeTo_Gateway_Username { get; set; }
		public static string TaldeTo_Gateway_Password { get; set; }
		public static bool TaldeTo_Remember_Credentials { get; set; }
		/// <summary>
		/// Kept as text, not a number. Clear_TaldeTo and FromXML_TaldeTo both fall back to "0", and
		/// ToXML_TaldeTo writes a null as an empty element.
		/// </summary>
		public static string TaldeTo_Current_Site_Id { get; set; }
		public static bool TaldeTo_Debug { get; set; }
		/// <summary>
		/// After FromXML_TaldeTo, these two URLs carry no single trailing '/'. Code that builds
		/// paths from them adds its own separator.
		/// </summary>
		public static string TaldeTo_Trans_URL { get; set; }
		public static string TaldeTo_Stats_URL { get; set; }
		public static string TaldeTo_CC_Address { get; set; }
		public static bool TaldeTo_SendCC { get; set; }

		public static bool TaldeTo_Use_EmailClient { get; set; }

		/// <summary>
		/// Saved raw as the ExportFields element of the TaldeTo section, with no parsing here.
		/// </summary>
		public static string SearchTransactionReplySelectedFields { get; set; }

		/// <summary>
		/// Starts as eight characters from Clear_General. It is written encrypted to the General
		/// section and decrypted on load.
		/// </summary>
		public static string device_id { get; set; }
		/// <summary>
		/// Of the proxy settings, only the user name and password are encrypted. The IP, port and
		/// pre-config flag are stored as plain values.
		/// </summary>
		public static string proxy_ip { get; set; }
		public static int proxy_port { get; set; }
		public static string proxy_username { get; set; }
		public static string proxy_password { get; set; }
		public static bool proxy_preconfig { get; set; }
		public static bool skip_registry_update { get; set; }

		public static bool allow_checks { get; set; }
		public static bool allow_giftcards { get; set; }
		public static bool allow_loyalty { get; set; }
		public static bool allow_ebt { get; set; }
		/// <summary>
		/// Stored as one character. ToXML_General writes it with Convert.ToString, and
		/// FromXML_General reads it through safe_str_to_char with 'D' as the fallback.
		/// </summary>
		public static char update_status_mode { get; set; }

		public static bool log { get; set; }
		/// <summary>
		/// Single character that round-trips the same way as update_status_mode, with 'S' as the
		/// fallback.
		/// </summary>
		public static char log_style { get; set; }

		public static bool suppress_login_image { get; set; }
		public static bool allow_sessions { get; set; }

		/// <summary>
		/// Holds either a bare model name such as "MX915" or an INI file name such as
		/// "VeriFoneMX915.ini". UpgradePinPadSettingsIfNeeded turns the first form into the second,
		/// and ApplyPinpadRebootDefaults recognises both forms.
		/// </summary>
		public static string pinpad_type { get; set; }
		public static string emv_device_ini_filename { get; set; }
		/// <summary>
		/// FromXML_PinPad keeps this value only if it contains "COM" in any letter case, and blanks
		/// it otherwise.
		/// </summary>
		public static string emv_device_comport { get; set; }
		/// <summary>
		/// pinpad_connection and pinpad_device are set to "None" on load when blank.
		/// UpgradePinPadSettingsIfNeeded compares both, upper-cased, with "NONE", so "None" and
		/// "NONE" are treated alike.
		/// </summary>
		public static string pinpad_connection { get; set; }
		public static string pinpad_device { get; set; }
		public static string pinpad_baud { get; set; }
		public static int pinpad_databits { get; set; }
		public static int pinpad_stopbits { get; set; }
		public static char pinpad_parity { get; set; }
		public static string pinpad_ipaddress { get; set; }
		public static string pinpad_ipport { get; set; }
		public static bool pinpad_ssl { get; set; }
		public static bool emv_enabled { get; set; }
		public static bool emv_on_refund { get; set; }
		public static bool swipe_enabled { get; set; }

		/// <summary>
		/// fix_contactless_mode is applied both on load and on save, so a value outside the three
		/// allowed ones is stored as "None".
		/// </summary>
		public static string contactless_mode { get; set; }

		public static bool offer_cashback { get; set; }
		/// <summary>
		/// accept_credit is reset in Clear_MerchantConfig and read in FromXML_MerchantConfig, but
		/// it is written by ToXML_PinPad. Its AcceptCredit element therefore sits in the PinPad
		/// section, which is where FromXML_MerchantConfig reads it from.
		/// </summary>
		public static bool accept_credit { get; set; }
		public static bool pin_debit { get; set; }
		public static bool tip_prompt { get; set; }
		public static bool confirm_totals { get; set; }
		/// <summary>
		/// Written to the PinPad section as Signature. The nullable signature property also uses an
		/// element named Signature, but in the Merchant section, so each reader must extract its
		/// own section first.
		/// </summary>
		public static bool collect_signature { get; set; }

		public static string usb_vendorid { get; set; }
		public static string usb_productid { get; set; }
		public static bool usb_autodetect { get; set; }
		public static bool require_encryption { get; set; }
		public static bool quickchip { get; set; }
		public static bool giftcards { get; set; }
		public static bool loyaltycards { get; set; }
		/// <summary>
		/// A count rather than a flag. FromXML_PinPad also accepts "Y" and "N" here and maps them
		/// to 1 and 0.
		/// </summary>
		public static int receipt { get; set; }

		public static bool address_prompt { get; set; }
		public static bool zip_prompt { get; set; }
		public static bool cvv2_prompt { get; set; }

		/// <summary>
		/// Free text, saved as is, with "Execution" as the default.
		/// </summary>
		public static string emv_connection_lifespan { get; set; }

		public static string cfg_ebt { get; set; }
		public static bool cfg_foodstamps { get; set; }
		public static bool cfg_wic { get; set; }

		public static bool PinpadStartupReboot { get; set; }
		/// <summary>
		/// These reboot settings are kept and saved as text. In this class only the two Delay
		/// strings are parsed, by ApplyPinpadRebootDefaults.
		/// </summary>
		public static string PinpadStartupRebootPeriod { get; set; }
		public static string PinpadStartupRebootPeriodMinute { get; set; }
		public static string PinpadStartupRebootDelay { get; set; }
		public static bool PinpadStartupRebootTest { get; set; }
		public static string PinpadStartupRebootTestCount { get; set; }
		public static string PinpadStartupRebootTestDelay { get; set; }
		public static string PinpadStartupRebootFileProcessingRule { get; set; }

		public static bool PinpadScheduledReboot { get; set; }
		public static string PinpadScheduledRebootHour { get; set; }
		public static string PinpadScheduledRebootMinute { get; set; }
		public static string PinpadScheduledRebootAMPM { get; set; }
		public static string PinpadScheduledRebootPeriod { get; set; }
		public static string PinpadScheduledRebootPeriodMinute { get; set; }
		public static string PinpadScheduledRebootDelay { get; set; }
		public static bool PinpadScheduledRebootTest { get; set; }
		public static string PinpadScheduledRebootTestCount { get; set; }
		public static string PinpadScheduledRebootTestDelay { get; set; }
		/// <summary>
		/// DateTime.MinValue means no reboot has been recorded. The value is saved with the current
		/// culture's short date and short time patterns, so anything finer than those patterns is
		/// lost on a round trip.
		/// </summary>
		public static DateTime LastPinpadReboot { get; set; }

		/// <summary>
		/// ToXML_MerchantConfig writes a null in these nullable flags as "X". UseCardholderName is
		/// the exception: a null there is written as "Y".
		/// </summary>
		public static bool? signature { get; set; }
		/// <summary>
		/// Amounts are written with "0.00" and the invariant culture, so 100 is saved as "100.00"
		/// even where the local decimal separator is a comma.
		/// </summary>
		public static double floorLimit { get; set; }
		public static double signatureLimit { get; set; }
		public static bool? allowDuplicates { get; set; }
		public static bool? allowPartial { get; set; }
		public static bool? displayPopupOnDecline { get; set; }
		public static bool? displayStrikeThroughOnVOID { get; set; }
		/// <summary>
		/// AllowKeyed and AllowSwiped are single-letter codes held as strings, with "A" as the
		/// default in both Clear_MerchantConfig and FromXML_MerchantConfig.
		/// </summary>
		public static string AllowKeyed { get; set; }
		public static string AllowSwiped { get; set; }
		public static bool Allow_Reports { get; set; }
		public static string amountEntryMode { get; set; }
		public static bool DefaultCardPresent { get; set; }
		public static bool RequireStreet { get; set; }
		public static bool RequireZip { get; set; }
		public static bool? UseCardholderName { get; set; }

		public static string magswipe_type { get; set; }
		public static int magswipe_keyboard_sampling_rate { get; set; }
		public static int magswipe_keyboard_timeout { get; set; }
		public static bool magswipe_discard_invalid_swipes { get; set; }
		public static int magswipe_swipe_length_threshold { get; set; }

		/// <summary>
		/// Port and baud are kept as text. Only the data bits, stop bits and parity are typed
		/// values.
		/// </summary>
		public static string checkreader_type { get; set; }
		public static string checkreader_port { get; set; }
		public static string checkreader_baud { get; set; }
		public static int checkreader_databits { get; set; }
		public static int checkreader_stopbits { get; set; }
		public static char checkreader_parity { get; set; }

		public static string receiptprinter_type { get; set; }
		public static string receiptprinter_font { get; set; }
		public static int receiptprinter_fontsize { get; set; }
		public static int receiptprinter_numcopies { get; set; }
		public static int receiptprinter_printingdelay { get; set; }
		public static bool autoprint { get; set; }
		/// <summary>
		/// Written with two decimals and the invariant culture, like floorLimit.
		/// </summary>
		public static double receiptLimit { get; set; }
		public static int printTimeDelay { get; set; }

		/// <summary>
		/// The POSVPN values are written and read without Encrypt or Decrypt, unlike the proxy
		/// credentials in the General section.
		/// </summary>
		public static string posvpn_username { get; set; }
		public static string posvpn_password { get; set; }
		public static string posvpn_vpnid { get; set; }
		public static string posvpn_pinpaddefinition { get; set; }
		public static string posvpn_illegalcharacters { get; set; }
		/// <summary>The relay's base URL (ending in '/'); blank keeps the relay client's own choice.</summary>
		public static string posvpn_url { get; set; }

		public static bool autosubmit { get; set; }

		/// <summary>
		/// File processing options, all saved in the FileProcessing section. Each flag is written
		/// as "Y" or "N".
		/// </summary>
		public static bool FileProcessingProtectAgainstSimultaneousFileDrop { get; set; }
		public static bool DeleteXMLLogonAfterLoad { get; set; }
		public static bool DeleteXMLRequestOnExit { get; set; }
		public static bool RequireFreshStart { get; set; }
		public static bool TestPreExistingInstance { get; set; }
		public static bool PreExistingIsFileProcessing { get; set; }
		public static bool FileProcessingIgnorePinpadSettings { get; set; }

		public static int XmlLogonReadAttemptMax { get; set; }
		public static int XmlLogonReadAttemptDelayInSeconds { get; set; }

		public static int RequestReadAttemptMax { get; set; }
		public static int RequestReadAttemptDelayInSeconds { get; set; }

		public static int RequestHundredthSecondsReadAttemptMax { get; set; }
		public static int RequestHundredthSecondsReadAttemptDelay { get; set; }

		public static bool TerminateTaldeToAfterEachRequest { get; set; }
		public static int TerminateTaldeToAfterEachRequestDelayInSeconds { get; set; }

		public static int WaitForOtherInstanceDeath { get; set; }
		public static int MaximumRequestsInQueueSimultaneously { get; set; }

		public static bool IgnoreFileProcessingReceiptCounts { get; set; }
		public static bool IgnoreFileProcessingAutoMinimize { get; set; }
		public static bool IgnoreFileProcessingAutoMinimizeOverwriteValue { get; set; }

		public static bool CreateAnswerFiles { get; set; }

		public static bool CleanupOldAnswerFiles { get; set; }
		public static int MaximumOldAnswerFileAge { get; set; }

		public static bool CleanupOldYYYFiles { get; set; }
		public static int MaximumOldYYYFileAge { get; set; }

		public static bool hide_voids { get; set; }

		#endregion

		#region Clear Functions

		/// <summary>
		/// Sets the same numbers that FromXML_Form passes as fallbacks, so a missing Form section
		/// reproduces these values.
		/// </summary>
		public static void Clear_Form()
		{
			MainForm_Top = 0;
			MainForm_Left = 0;
			MainForm_Height = 600;
			MainForm_Width = 800;
			Control_Scale = 3;
			Font_Size = 8;

			Config_Version = 0;
			MainForm_State = 0;
		}
		
		/// <summary>
		/// Site id "0" is the same fallback that FromXML_TaldeTo uses when SiteID is missing.
		/// </summary>
		public static void Clear_TaldeTo()
		{
			TaldeTo_Gateway_Username = "";
			TaldeTo_Gateway_Password = "";
			TaldeTo_Remember_Credentials = false;
			TaldeTo_Current_Site_Id = "0";
			// Debug starts on here, and FromXML_TaldeTo also falls back to true when the element
			// cannot be read.
			TaldeTo_Debug = true;
			TaldeTo_Trans_URL = "https://trans.taldeto.com";
			TaldeTo_Stats_URL = "https://stats.taldeto.com";
			TaldeTo_CC_Address = "";
			TaldeTo_SendCC = false;

			TaldeTo_Use_EmailClient = false;

			SearchTransactionReplySelectedFields = "";
		}

		public static void Clear_General()
		{
			// Pads the machine name with eight zeros and keeps the first eight characters, so the
			// result always has eight characters. For example, "POS1" becomes "POS10000", and
			// "REGISTER-07" becomes "REGISTER".
			device_id = (Environment.MachineName + "00000000").Substring(0, 8);
			proxy_ip = "";
			proxy_port = 0;
			proxy_username = "";
			proxy_password = "";
			proxy_preconfig = false;
			skip_registry_update = false;

			allow_checks = true;
			allow_giftcards = true;
			allow_loyalty = true;
			allow_ebt = false;
			update_status_mode = 'D';

			log = true;
			log_style = 'S';

			suppress_login_image = false;
			allow_sessions = false;
		}

		/// <summary>
		/// Private, so only Clear calls it. The same holds for ToXML_MerchantConfig and
		/// FromXML_MerchantConfig, which only ToXML and FromXML reach.
		/// </summary>
		private static void Clear_MerchantConfig()
		{
			// These defaults match the fallbacks in FromXML_MerchantConfig: signature true, 100.00
			// and 25.00 as the limits, and false for the nullable flags.
			signature = true;
			floorLimit = 100.00;
			signatureLimit = 25.00;
			accept_credit = true;
			allowDuplicates = false;
			allowPartial = false;
			displayPopupOnDecline = false;
			displayStrikeThroughOnVOID = false;
			AllowKeyed = "A";
			AllowSwiped = "A";
			Allow_Reports = true;
			amountEntryMode = "W";
			DefaultCardPresent = false;
			RequireStreet = false;
			RequireZip = false;
			UseCardholderName = true;
		}

		public static void Clear_Magswipe()
		{
			magswipe_type = "None";
			magswipe_keyboard_sampling_rate = 100;
			magswipe_keyboard_timeout = 5;
			magswipe_discard_invalid_swipes = false;
			magswipe_swipe_length_threshold = 20;
		}

		/// <summary>
		/// Pin pad defaults. accept_credit, although saved in the PinPad section, is reset in
		/// Clear_MerchantConfig instead.
		/// </summary>
		public static void Clear_PinPad()
		{
			pinpad_type = "None";
			emv_device_ini_filename = "";
			emv_device_comport = "";
			pinpad_connection = "NONE";
			pinpad_device = "NONE";
			// Serial line defaults of 115200 baud, 8 data bits, no parity and 1 stop bit.
			pinpad_baud = "115200";
			pinpad_databits = 8;
			pinpad_stopbits = 1;
			pinpad_parity = 'N';
			pinpad_ipaddress = "";
			pinpad_ipport = "";
			pinpad_ssl = false;
			emv_enabled = true;
			emv_on_refund = false;
			swipe_enabled = true;

			contactless_mode = "None"; // "None" | "MSR" | "EMV"

			offer_cashback = false;
			pin_debit = true;
			confirm_totals = true;
			collect_signature = true;

			usb_vendorid = "";
			usb_productid = "";
			usb_autodetect = false;
			require_encryption = true;
			quickchip = false;
			tip_prompt = false;
			giftcards = false;
			loyaltycards = false;
			receipt = 0;
			address_prompt = false;
			zip_prompt = false;
			cvv2_prompt = false;

			emv_connection_lifespan = "Execution";

			cfg_ebt = "None";
			cfg_foodstamps = false;
			cfg_wic = false;
		}

		/// <summary>
		/// The startup reboot starts off and the scheduled reboot starts on. Both delays start at
		/// "0", which ApplyPinpadRebootDefaults treats as unset and replaces for a known pin pad
		/// family.
		/// </summary>
		public static void Clear_PinpadReboot()
		{
			PinpadStartupReboot = false;
			PinpadStartupRebootPeriod = "24";
			PinpadStartupRebootPeriodMinute = "00";
			PinpadStartupRebootDelay = "0";
			PinpadStartupRebootTest = true;
			PinpadStartupRebootTestCount = "6";
			PinpadStartupRebootTestDelay = "10";
			PinpadStartupRebootFileProcessingRule = "NONE";

			PinpadScheduledReboot = true;
			PinpadScheduledRebootHour = "03";
			PinpadScheduledRebootMinute = "00";
			PinpadScheduledRebootAMPM = "AM";
			PinpadScheduledRebootPeriod = "24";
			PinpadScheduledRebootPeriodMinute = "00";
			PinpadScheduledRebootDelay = "0";
			PinpadScheduledRebootTest = false;
			PinpadScheduledRebootTestCount = "6";
			PinpadScheduledRebootTestDelay = "10";

			// MinValue marks "never rebooted", and FromXML_PinpadReboot uses the same value as its
			// fallback.
			LastPinpadReboot = DateTime.MinValue;
		}

		/// <summary>
		/// Check reader defaults. FromXML_CheckReader uses the same 5 data bits and 0 stop bits as
		/// fallbacks.
		/// </summary>
		public static void Clear_CheckReader()
		{
			checkreader_type = "None";
			checkreader_port = "COM1";
			checkreader_baud = "9600";
			checkreader_databits = 5;
			checkreader_stopbits = 0;
			checkreader_parity = 'N';
		}

		/// <summary>
		/// Receipt printer defaults. The type starts empty, the font starts as "None", and
		/// printTimeDelay starts at 3000.
		/// </summary>
		public static void Clear_ReceiptPrinter()
		{
			receiptprinter_type = "";
			receiptprinter_font = "None";
			receiptprinter_fontsize = 8;
			receiptprinter_numcopies = 1;
			receiptprinter_printingdelay = 2;
			autoprint = false;
			receiptLimit = 0.00;
			printTimeDelay = 3000;
		}

		/// <summary>
		/// All POSVPN values start empty. An empty posvpn_url leaves the relay client to its own
		/// choice, as its property comment says.
		/// </summary>
		public static void Clear_POSVPN()
		{
			posvpn_vpnid = "";
			posvpn_pinpaddefinition = "";
			posvpn_username = "";
			posvpn_password = "";
			posvpn_illegalcharacters = "";
			posvpn_url = "";
		}

		/// <summary>
		/// Read attempts default to 3 tries with 2 between them. A single queued request is
		/// allowed, and answer files are created but not cleaned up.
		/// </summary>
		public static void Clear_FileProcessing()
		{
			autosubmit = false;

			FileProcessingProtectAgainstSimultaneousFileDrop = false;
			DeleteXMLLogonAfterLoad = false;
			DeleteXMLRequestOnExit = false;

			RequireFreshStart = false;
			TestPreExistingInstance = false;
			PreExistingIsFileProcessing = false;
			FileProcessingIgnorePinpadSettings = false;
			XmlLogonReadAttemptMax = 3;
			XmlLogonReadAttemptDelayInSeconds = 2;
			RequestReadAttemptMax = 3;
			RequestReadAttemptDelayInSeconds = 2;
			RequestHundredthSecondsReadAttemptMax = 4;
			RequestHundredthSecondsReadAttemptDelay = 50;
			TerminateTaldeToAfterEachRequest = false;
			TerminateTaldeToAfterEachRequestDelayInSeconds = 1;
			WaitForOtherInstanceDeath = 500;
			MaximumRequestsInQueueSimultaneously = 1;

			IgnoreFileProcessingReceiptCounts = false;
			IgnoreFileProcessingAutoMinimize = false;
			IgnoreFileProcessingAutoMinimizeOverwriteValue = false;

			CreateAnswerFiles = true;

			CleanupOldAnswerFiles = false;
			MaximumOldAnswerFileAge = 24;

			CleanupOldYYYFiles = false;
			MaximumOldYYYFileAge = 24;
		}
		
		public static void Clear_Search()
		{
			hide_voids = false;
		}

		/// <summary>
		/// Each Clear_ method touches only its own properties, so their order here does not matter.
		/// FromXML relies on this call to reset every property before it reads.
		/// </summary>
		public static void Clear()
		{
			Clear_Form();
			Clear_TaldeTo();
			Clear_General();
			Clear_MerchantConfig();
			Clear_PinPad();
			Clear_PinpadReboot();
			Clear_Magswipe();
			Clear_CheckReader();
			Clear_ReceiptPrinter();
			Clear_POSVPN();
			Clear_FileProcessing();
			Clear_Search();
		}
		#endregion

		#region ToXML Routines

		/// <summary>
		/// Each value becomes one element from cUtilities.xml followed by CRLF. ToXML later puts
		/// the lines inside a Form element.
		/// </summary>
		public static string ToXML_Form()
		{
			return
				cUtilities.xml("Top", MainForm_Top.ToString()) + "\r\n" +
				cUtilities.xml("Left", MainForm_Left.ToString()) + "\r\n" +
				cUtilities.xml("Height", MainForm_Height.ToString()) + "\r\n" +
				cUtilities.xml("Width", MainForm_Width.ToString()) + "\r\n" +
				cUtilities.xml("Scale", Control_Scale.ToString()) + "\r\n" +
				cUtilities.xml("FontSize", Font_Size.ToString()) + "\r\n" +
				cUtilities.xml("ConfigVersion", Config_Version.ToString()) + "\r\n" +
				cUtilities.xml("State", MainForm_State.ToString()) + "\r\n";
		}

		/// <summary>
		/// The user name is encrypted only when credentials are remembered; otherwise an empty
		/// Username is written. The Password element is always empty. On load FromXML_TaldeTo
		/// passes both elements to Decrypt.
		/// </summary>
		public static string ToXML_TaldeTo()
		{
			return
				cUtilities.xml("Username", (TaldeTo_Remember_Credentials ? cUtilities.Encrypt(TaldeTo_Gateway_Username) : "")) + "\r\n" +
				cUtilities.xml("Password", "") + "\r\n" + // Don't write password
				cUtilities.xml("Remember", (TaldeTo_Remember_Credentials ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("SiteID", ((TaldeTo_Current_Site_Id ?? "").ToString())) + "\r\n" +
				cUtilities.xml("Debug", (TaldeTo_Debug ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("TransURL", TaldeTo_Trans_URL) + "\r\n" +
				cUtilities.xml("StatsURL", TaldeTo_Stats_URL) + "\r\n" +
				cUtilities.xml("CCAddress", TaldeTo_CC_Address) + "\r\n" +
				cUtilities.xml("SendCC", (TaldeTo_SendCC ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("Use_EmailClient", (TaldeTo_Use_EmailClient ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("ExportFields", SearchTransactionReplySelectedFields) + "\r\n";
		}

		/// <summary>
		/// DeviceID, ProxyUsername and ProxyPassword are encrypted here and decrypted by
		/// FromXML_General. The remaining values are written as plain text or as "Y" and "N".
		/// </summary>
		public static string ToXML_General()
		{
			return
				cUtilities.xml("DeviceID", cUtilities.Encrypt(device_id)) + "\r\n" +
				cUtilities.xml("ProxyIP", proxy_ip) + "\r\n" +
				cUtilities.xml("ProxyPort", proxy_port.ToString()) + "\r\n" +
				cUtilities.xml("ProxyUsername", cUtilities.Encrypt(proxy_username)) + "\r\n" +
				cUtilities.xml("ProxyPassword", cUtilities.Encrypt(proxy_password)) + "\r\n" +
				cUtilities.xml("ProxyPreConfig", (proxy_preconfig ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("skip_registry_update", (skip_registry_update ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("allow_checks", (allow_checks ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("allow_giftcards", (allow_giftcards ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("allow_loyalty", (allow_loyalty ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("allow_ebt", (allow_ebt ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("update_status_mode", Convert.ToString(update_status_mode)) + "\r\n" +
				cUtilities.xml("Log", (log ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("log_style", Convert.ToString(log_style)) + "\r\n" +
				cUtilities.xml("suppress_login_image", (suppress_login_image ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("allow_sessions", (allow_sessions ? "Y" : "N")) + "\r\n";
		}

		/// <summary>
		/// Nullable flags map true to "Y", false to "N" and null to "X". For example, allowPartial
		/// == null gives &lt;AllowPartial&gt; holding "X". A null UseCardholderName is written as
		/// "Y".
		/// </summary>
		private static string ToXML_MerchantConfig()
		{
			return
				cUtilities.xml("Signature", (signature.HasValue ? (signature.Value ? "Y" : "N") : "X")) + "\r\n" +
				cUtilities.xml("FloorLimit", floorLimit.ToString("0.00", CultureInfo.InvariantCulture)) + "\r\n" +
				cUtilities.xml("SignatureLimit", signatureLimit.ToString("0.00", CultureInfo.InvariantCulture)) + "\r\n" +
				cUtilities.xml("AllowDuplicates", (allowDuplicates.HasValue ? (allowDuplicates.Value ? "Y" : "N") : "X")) + "\r\n" +
				cUtilities.xml("AllowPartial", (allowPartial.HasValue ? (allowPartial.Value ? "Y" : "N") : "X")) + "\r\n" +
				cUtilities.xml("DisplayPopupsOnDecline", (displayPopupOnDecline.HasValue ? (displayPopupOnDecline.Value ? "Y" : "N") : "X")) + "\r\n" +
				cUtilities.xml("DisplayStrikeThroughOnVOID", (displayStrikeThroughOnVOID.HasValue ? (displayStrikeThroughOnVOID.Value ? "Y" : "N") : "X")) + "\r\n" +
				cUtilities.xml("AllowKeyed", AllowKeyed) + "\r\n" +
				cUtilities.xml("AllowSwiped", AllowSwiped) + "\r\n" +
				cUtilities.xml("Allow_Reports", (Allow_Reports ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("AmountEntryMode", amountEntryMode) + "\r\n" +
				cUtilities.xml("DefaultCardPresent", (DefaultCardPresent ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("RequireStreet", (RequireStreet ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("RequireZip", (RequireZip ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("UseCardholderName", (UseCardholderName.HasValue ? (UseCardholderName.Value ? "Y" : "N") : "Y")) + "\r\n";
		}

		/// <summary>
		/// Maps the stored text onto the three contactless modes. "None", "MSR" and "EMV" pass
		/// through unchanged, and "Y" becomes "MSR". Anything else, including null, lower-case
		/// "emv" or "N", gives "None".
		/// </summary>
		public static string fix_contactless_mode(string contactless)
		{
			var result = "None";
			switch (contactless)
			{
				case "None":
				case "MSR":
				case "EMV":
					result = contactless;
					break;
				case "Y":
					result = "MSR";
					break;
			}

			return result;
		}

		/// <summary>
		/// The contactless mode is normalised again before writing, so the file holds only "None",
		/// "MSR" or "EMV". AcceptCredit is written here, although its property belongs to the
		/// merchant settings.
		/// </summary>
		public static string ToXML_PinPad()
		{
			return
				cUtilities.xml("PinPadType", pinpad_type) + "\r\n" +
				cUtilities.xml("EmvDeviceINIFilename", emv_device_ini_filename) + "\r\n" +
				cUtilities.xml("PinPadConnection", pinpad_connection) + "\r\n" +
				cUtilities.xml("PinPadDevice", pinpad_device) + "\r\n" +
				cUtilities.xml("EmvDeviceComPort", emv_device_comport) + "\r\n" +
				cUtilities.xml("PinPadBaudRate", pinpad_baud) + "\r\n" +
				cUtilities.xml("PinPadDataBits", pinpad_databits.ToString()) + "\r\n" +
				cUtilities.xml("PinPadStopBits", pinpad_stopbits.ToString()) + "\r\n" +
				cUtilities.xml("PinPadParity", pinpad_parity.ToString()) + "\r\n" +
				cUtilities.xml("PinPadIPAddress", pinpad_ipaddress) + "\r\n" +
				cUtilities.xml("PinPadIPPort", pinpad_ipport) + "\r\n" +
				cUtilities.xml("PinPadSSL", (pinpad_ssl ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("EMVEnabled", (emv_enabled ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("EMVOnRefund", (emv_on_refund ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("SwipeEnabled", (swipe_enabled ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("ContactlessMode", fix_contactless_mode(contactless_mode)) + "\r\n" +
				cUtilities.xml("OfferCashback", (offer_cashback ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("AcceptCredit", (accept_credit ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("PINDebit", (pin_debit ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("TipPrompt", (tip_prompt ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("ConfirmTotals", (confirm_totals ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("Signature", (collect_signature ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("USBVendorID", usb_vendorid) + "\r\n" +
				cUtilities.xml("USBProductID", usb_productid) + "\r\n" +
				cUtilities.xml("USBAutoDetect", (usb_autodetect ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("RequireEncryption", (require_encryption ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("QuickChip", (quickchip ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("GiftCards", (giftcards ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("LoyaltyCards", (loyaltycards ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("Receipt", receipt.ToString()) + "\r\n" +
				cUtilities.xml("AddressPrompt", (address_prompt ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("ZipPrompt", (zip_prompt ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("CVV2Prompt", (cvv2_prompt ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("EMVConnectionLifespan", emv_connection_lifespan) + "\r\n" +
				cUtilities.xml("CfgEBT", cfg_ebt) + "\r\n" +
				cUtilities.xml("CfgFoodstamps", (cfg_foodstamps ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("cfgWIC", (cfg_wic ? "Y" : "N")) + "\r\n";
		}

		/// <summary>
		/// Reboot settings are written as stored, except the two flags, which become "Y" or "N".
		/// LastPinpadReboot is written as the current culture's short date, a space, and its short
		/// time.
		/// </summary>
		public static string ToXML_PinpadReboot()
		{
			return
				cUtilities.xml("PinpadStartupReboot", (PinpadStartupReboot ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootPeriod", PinpadStartupRebootPeriod) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootPeriodMinute", PinpadStartupRebootPeriodMinute) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootDelay", PinpadStartupRebootDelay) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootTest", (PinpadStartupRebootTest ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootTestCount", PinpadStartupRebootTestCount) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootTestDelay", PinpadStartupRebootTestDelay) + "\r\n" +
				cUtilities.xml("PinpadStartupRebootFileProcessingRule", PinpadStartupRebootFileProcessingRule) + "\r\n" +
				cUtilities.xml("PinpadScheduledReboot", (PinpadScheduledReboot ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootHour", PinpadScheduledRebootHour) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootMinute", PinpadScheduledRebootMinute) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootAMPM", PinpadScheduledRebootAMPM) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootPeriod", PinpadScheduledRebootPeriod) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootPeriodMinute", PinpadScheduledRebootPeriodMinute) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootDelay", PinpadScheduledRebootDelay) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootTest", (PinpadScheduledRebootTest ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootTestCount", PinpadScheduledRebootTestCount) + "\r\n" +
				cUtilities.xml("PinpadScheduledRebootTestDelay", PinpadScheduledRebootTestDelay) + "\r\n" +
				cUtilities.xml("LastPinpadReboot", LastPinpadReboot.ToShortDateString() + " " + LastPinpadReboot.ToShortTimeString()) + "\r\n";
		}

		/// <summary>
		/// The magswipe numbers are written with plain ToString and read back by FromXML_Magswipe
		/// with the same defaults that Clear_Magswipe sets.
		/// </summary>
		public static string ToXML_Magswipe()
		{
			return
				cUtilities.xml("MagSwipeType", magswipe_type) + "\r\n" +
				cUtilities.xml("MagSwipeKeyboardSamplingRate", magswipe_keyboard_sampling_rate.ToString()) + "\r\n" +
				cUtilities.xml("MagSwipeKeyboardTimeout", magswipe_keyboard_timeout.ToString()) + "\r\n" +
				cUtilities.xml("MagSwipeDiscardInvalidSwipes", (magswipe_discard_invalid_swipes ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("MagSwipeSwipeLengthThreshold", magswipe_swipe_length_threshold.ToString()) + "\r\n";
		}

		/// <summary>
		/// Port and baud are written as stored text; the data bits, stop bits and parity are
		/// converted with ToString.
		/// </summary>
		public static string ToXML_CheckReader()
		{
			return
				cUtilities.xml("CheckReaderType", checkreader_type) + "\r\n" +
				cUtilities.xml("CheckReaderPort", checkreader_port) + "\r\n" +
				cUtilities.xml("CheckReaderBaud", checkreader_baud) + "\r\n" +
				cUtilities.xml("CheckReaderDataBits", checkreader_databits.ToString()) + "\r\n" +
				cUtilities.xml("CheckReaderStopBits", checkreader_stopbits.ToString()) + "\r\n" +
				cUtilities.xml("CheckReaderParity", checkreader_parity.ToString()) + "\r\n";
		}

		/// <summary>
		/// receiptLimit uses "0.00" with the invariant culture, and the other numbers use plain
		/// ToString.
		/// </summary>
		public static string ToXML_ReceiptPrinter()
		{
			return
				cUtilities.xml("ReceiptPrinterType", receiptprinter_type) + "\r\n" +
				cUtilities.xml("ReceiptPrinterFont", receiptprinter_font) + "\r\n" +
				cUtilities.xml("ReceiptPrinterFontSize", receiptprinter_fontsize.ToString()) + "\r\n" +
				cUtilities.xml("ReceiptPrinterNumCopies", receiptprinter_numcopies.ToString()) + "\r\n" +
				cUtilities.xml("ReceiptPrinterPrintingDelay", receiptprinter_printingdelay.ToString()) + "\r\n" +
				cUtilities.xml("AutoPrint", (autoprint ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("ReceiptLimit", receiptLimit.ToString("0.00", CultureInfo.InvariantCulture)) + "\r\n" +
				cUtilities.xml("PrintTimeDelay", printTimeDelay.ToString()) + "\r\n";
		}

		/// <summary>
		/// Writes all six POSVPN values inside the POSVPN section. FromXML_POSVPN reads only
		/// POSVPNVpnId and POSVPNURL from inside that section.
		/// </summary>
		public static string ToXML_POSVPN()
		{
			return
				cUtilities.xml("POSVPNVpnId", posvpn_vpnid) + "\r\n" +
				cUtilities.xml("POSVPNPinpadDefinition", posvpn_pinpaddefinition) + "\r\n" +
				cUtilities.xml("POSVPNUserName", posvpn_username) + "\r\n" +
				cUtilities.xml("POSVPNPassword", posvpn_password) + "\r\n" +
				cUtilities.xml("POSVPNIllegalCharacters", posvpn_illegalcharacters) + "\r\n" +
				cUtilities.xml("POSVPNURL", posvpn_url) + "\r\n";
		}

		/// <summary>
		/// FileProcessingIgnorePinpadSettings is written under the element name
		/// FileProcessingOverridePinpadSettings, and FromXML_FileProcessing reads the same name.
		/// Both sides must be changed together.
		/// </summary>
		public static string ToXML_FileProcessing()
		{
			return
				cUtilities.xml("AutoSubmit", (autosubmit ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("FileProcessingProtectAgainstSimultaneousFileDrop", (FileProcessingProtectAgainstSimultaneousFileDrop ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("DeleteXMLLogonAfterLoad", (DeleteXMLLogonAfterLoad ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("DeleteXMLRequestOnExit", (DeleteXMLRequestOnExit ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("RequireFreshStart", (RequireFreshStart ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("TestPreExistingInstance", (TestPreExistingInstance ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("PreExistingIsFileProcessing", (PreExistingIsFileProcessing ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("FileProcessingOverridePinpadSettings", (FileProcessingIgnorePinpadSettings ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("XmlLogonReadAttemptMax", XmlLogonReadAttemptMax.ToString()) + "\r\n" +
				cUtilities.xml("XmlLogonReadAttemptDelayInSeconds", XmlLogonReadAttemptDelayInSeconds.ToString()) + "\r\n" +
				cUtilities.xml("RequestReadAttemptMax", RequestReadAttemptMax.ToString()) + "\r\n" +
				cUtilities.xml("RequestReadAttemptDelayInSeconds", RequestReadAttemptDelayInSeconds.ToString()) + "\r\n" +
				cUtilities.xml("RequestHundredthSecondsReadAttemptMax", RequestHundredthSecondsReadAttemptMax.ToString()) + "\r\n" +
				cUtilities.xml("RequestHundredthSecondsReadAttemptDelay", RequestHundredthSecondsReadAttemptDelay.ToString()) + "\r\n" +
				cUtilities.xml("TerminateTaldeToAfterEachRequest", (TerminateTaldeToAfterEachRequest ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("TerminateTaldeToAfterEachRequestDelayInSeconds", TerminateTaldeToAfterEachRequestDelayInSeconds.ToString()) + "\r\n" +
				cUtilities.xml("WaitForOtherInstanceDeath", WaitForOtherInstanceDeath.ToString()) + "\r\n" +
				cUtilities.xml("MaximumRequestsInQueueSimultaneously", MaximumRequestsInQueueSimultaneously.ToString()) + "\r\n" +
				cUtilities.xml("IgnoreFileProcessingReceiptCounts", (IgnoreFileProcessingReceiptCounts ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("IgnoreFileProcessingAutoMinimize", (IgnoreFileProcessingAutoMinimize ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("IgnoreFileProcessingAutoMinimizeOverwriteValue", (IgnoreFileProcessingAutoMinimizeOverwriteValue ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("CreateAnswerFiles", (CreateAnswerFiles ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("CleanupOldAnswerFiles", (CleanupOldAnswerFiles ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("MaximumOldAnswerFileAge", MaximumOldAnswerFileAge.ToString()) + "\r\n" +
				cUtilities.xml("CleanupOldYYYFiles", (CleanupOldYYYFiles ? "Y" : "N")) + "\r\n" +
				cUtilities.xml("MaximumOldYYYFileAge", MaximumOldYYYFileAge.ToString()) + "\r\n";
		}

		/// <summary>
		/// The single search option, written as "Y" or "N" under HideVoids.
		/// </summary>
		public static string ToXML_Search()
		{
			return
				cUtilities.xml("HideVoids", (hide_voids ? "Y" : "N")) + "\r\n";
		}

		/// <summary>
		/// Builds each section body with a leading CRLF, so every section's first element starts on
		/// its own line.
		/// </summary>
		public static string ToXML()
		{
			var form = "\r\n" + ToXML_Form();
			var taldeto = "\r\n" + ToXML_TaldeTo();
			var general = "\r\n" + ToXML_General();
			var merchant = "\r\n" + ToXML_MerchantConfig();
			var pinpad = "\r\n" + ToXML_PinPad();
			var pinpadReboot = "\r\n" + ToXML_PinpadReboot();
			var magswipe = "\r\n" + ToXML_Magswipe();
			var checkReader = "\r\n" + ToXML_CheckReader();
			var receiptPrinter = "\r\n" + ToXML_ReceiptPrinter();
			var posvpn = "\r\n" + ToXML_POSVPN();
			var fileProcessing = "\r\n" + ToXML_FileProcessing();
			var search = "\r\n" + ToXML_Search();

			// Wraps each section in its named element and adds CRLF between sections. The sections
			// are passed 1, 1 and false, and the root below is passed 0, 0 and false as the
			// trailing arguments to cUtilities.xml.
			var tempStr = cUtilities.xml("Form", form, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("TaldeTo", taldeto, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("General", general, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("Merchant", merchant, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("PinPad", pinpad, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("PinPadReboot", pinpadReboot, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("Magswipe", magswipe, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("CheckReader", checkReader, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("ReceiptPrinter", receiptPrinter, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("POSVPN", posvpn, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("FileProcessing", fileProcessing, 1, 1, false) + "\r\n";
			tempStr += cUtilities.xml("Search", search, 1, 1, false) + "\r\n";
			// The whole settings text is one Settings element. FromXML_ methods look up the
			// section names used here, so a renamed section must be renamed on both sides.
			return cUtilities.xml("Settings", "\r\n" + tempStr, 0, 0, false);
		}

		#endregion
		
		#region FromXML Routines

		/// <summary>
		/// Each Form value is parsed with the same fallback that Clear_Form sets. For example, a
		/// missing or non-numeric Height gives 600.
		/// </summary>
		public static void FromXML_Form(string xml)
		{
			var strForm = cUtilities.XMLExtract(xml, "Form");
			MainForm_Top = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "Top"), 0);
			MainForm_Left = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "Left"), 0);
			MainForm_Height = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "Height"), 600);
			MainForm_Width = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "Width"), 800);
			Control_Scale = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "Scale"), 3);
			Font_Size = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "FontSize"), 8);
			Config_Version = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "ConfigVersion"), 0);
			MainForm_State = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strForm, "State"), 0);
		}

		/// <summary>
		/// Reads the TaldeTo section. Username and Password pass through Decrypt, and the URLs are
		/// trimmed of one trailing '/'.
		/// </summary>
		public static void FromXML_TaldeTo(string xml)
		{
			var strgeneral = cUtilities.XMLExtract(xml, "TaldeTo");
			// The user name is decrypted to match ToXML_TaldeTo, which encrypts it.
			TaldeTo_Gateway_Username = cUtilities.Decrypt(cUtilities.XMLExtract(strgeneral, "Username"));
			TaldeTo_Gateway_Password = cUtilities.Decrypt(cUtilities.XMLExtract(strgeneral, "Password"));
			// Only the exact text "Y" turns on Remember. Other flags in this method go through
			// safe_str_to_bool instead.
			TaldeTo_Remember_Credentials = (cUtilities.XMLExtract(strgeneral, "Remember", "N") == "Y");
			// "0" is passed as the fallback, matching Clear_TaldeTo.
			TaldeTo_Current_Site_Id = cUtilities.XMLExtract(strgeneral, "SiteID", "0");
			TaldeTo_Debug = cUtilities.safe_str_to_bool((cUtilities.XMLExtract(strgeneral, "debug", "Y")), true);
			// TransURL, StatsURL and CCAddress are looked up in the whole document, not only
			// inside the TaldeTo section.
			TaldeTo_Trans_URL = cUtilities.XMLExtract(xml, "TransURL", "https://trans.taldeto.com");
			TaldeTo_Stats_URL = cUtilities.XMLExtract(xml, "StatsURL", "https://stats.taldeto.com");
			if (TaldeTo_Trans_URL.EndsWith("/")) TaldeTo_Trans_URL = TaldeTo_Trans_URL.Substring(0, TaldeTo_Trans_URL.Length - 1);
			if (TaldeTo_Stats_URL.EndsWith("/")) TaldeTo_Stats_URL = TaldeTo_Stats_URL.Substring(0, TaldeTo_Stats_URL.Length - 1);
			TaldeTo_CC_Address = cUtilities.XMLExtract(xml, "CCAddress");
			// SendCC and Use_EmailClient are read from inside the TaldeTo section and fall back to
			// false.
			TaldeTo_SendCC = cUtilities.safe_str_to_bool((cUtilities.XMLExtract(strgeneral, "SendCC")), false);

			TaldeTo_Use_EmailClient = cUtilities.safe_str_to_bool((cUtilities.XMLExtract(strgeneral, "Use_EmailClient")), false);

			SearchTransactionReplySelectedFields = cUtilities.XMLExtract(strgeneral, "ExportFields");
		}
		
		/// <summary>
		/// Reads the General section, decrypting the three values that ToXML_General encrypts.
		/// Every other value is parsed with an explicit fallback.
		/// </summary>
		public static void FromXML_General(string xml)
		{
			var strGeneral_XML = cUtilities.XMLExtract(xml, "General");
			// DeviceID, ProxyUsername and ProxyPassword are decrypted on load, to match
			// ToXML_General, which encrypts those same values.
			device_id = cUtilities.Decrypt(cUtilities.XMLExtract(strGeneral_XML, "DeviceID"));
			proxy_ip = cUtilities.XMLExtract(strGeneral_XML, "ProxyIP");
			proxy_port = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strGeneral_XML, "ProxyPort", "0"), 0);
			proxy_username = cUtilities.Decrypt(cUtilities.XMLExtract(strGeneral_XML, "ProxyUsername"));
			proxy_password = cUtilities.Decrypt(cUtilities.XMLExtract(strGeneral_XML, "ProxyPassword"));
			proxy_preconfig = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "ProxyPreConfig", "N"), false);
			skip_registry_update = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "skip_registry_update", "N"), false);
			allow_checks = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "allow_checks", "Y"), false);
			allow_giftcards = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "allow_giftcards", "Y"), true);
			allow_loyalty = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "allow_loyalty", "N"), true);
			allow_ebt = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "allow_ebt", "N"), false);
			// Single-character settings go through safe_str_to_char with the same letters as
			// Clear_General, 'D' here and 'S' for log_style.
			update_status_mode = cUtilities.safe_str_to_char(cUtilities.XMLExtract(strGeneral_XML, "update_status_mode", "D"), 'D');
			log = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "Log", "Y"), true);
			log_style = cUtilities.safe_str_to_char(cUtilities.XMLExtract(strGeneral_XML, "log_style", "S"), 'S');
			suppress_login_image = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "suppress_login_image", "N"), false);
			allow_sessions = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strGeneral_XML, "allow_sessions", "N"), false);
		}

		/// <summary>
		/// Reads the Merchant section. Nullable flags go through safe_str_to_nullable_bool, so the
		/// "X" that ToXML_MerchantConfig writes for null can come back as a value.
		/// </summary>
		private static void FromXML_MerchantConfig(string xml)
		{
			var strMerchantConfig_XML = cUtilities.XMLExtract(xml, "Merchant");
			signature = cUtilities.safe_str_to_nullable_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "Signature"), true);
			floorLimit = cUtilities.safe_str_to_double(cUtilities.XMLExtract(strMerchantConfig_XML, "FloorLimit", "100"), 100.00);
			signatureLimit = cUtilities.safe_str_to_double(cUtilities.XMLExtract(strMerchantConfig_XML, "SignatureLimit", "25"), 25.00);
			// AcceptCredit is looked up inside the PinPad section, not the Merchant section,
			// because ToXML_PinPad writes it there.
			accept_credit = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(cUtilities.XMLExtract(xml, "PinPad"), "AcceptCredit"), true);
			allowDuplicates = cUtilities.safe_str_to_nullable_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "AllowDuplicates"), false);
			allowPartial = cUtilities.safe_str_to_nullable_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "AllowPartial"), false);
			displayPopupOnDecline = cUtilities.safe_str_to_nullable_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "DisplayPopupsOnDecline"), false);
			displayStrikeThroughOnVOID = cUtilities.safe_str_to_nullable_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "DisplayStrikeThroughOnVOID"), false);
			AllowKeyed = cUtilities.XMLExtract(strMerchantConfig_XML, "AllowKeyed", "A");
			AllowSwiped = cUtilities.XMLExtract(strMerchantConfig_XML, "AllowSwiped", "A");
			Allow_Reports = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "Allow_Reports", "Y"), true);
			amountEntryMode = cUtilities.XMLExtract(strMerchantConfig_XML, "AmountEntryMode", "W");
			DefaultCardPresent = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "DefaultCardPresent", "N"), false);
			RequireStreet = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "RequireStreet", "N"), false);
			RequireZip = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "RequireZip", "N"), false);
			UseCardholderName = cUtilities.safe_str_to_nullable_bool(cUtilities.XMLExtract(strMerchantConfig_XML, "UseCardholderName", "Y"), true);
		}

		/// <summary>
		/// Reads the PinPad section and then calls UpgradePinPadSettingsIfNeeded. Because of that
		/// call, pinpad_type may end up as an INI file name even when the file held a model name.
		/// </summary>
		public static void FromXML_PinPad(string xml)
		{
			var strCreditProcessing_XML = cUtilities.XMLExtract(xml, "PinPad");
			pinpad_type = cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadType");
			emv_device_ini_filename = cUtilities.XMLExtract(strCreditProcessing_XML, "EmvDeviceINIFilename");
			pinpad_connection = cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadConnection", "None");
			pinpad_device = cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadDevice", "None");
			// Blank connection and device become "None", which lets UpgradePinPadSettingsIfNeeded
			// compare them with "NONE".
			if (string.IsNullOrWhiteSpace(pinpad_connection)) pinpad_connection = "None";
			if (string.IsNullOrWhiteSpace(pinpad_device)) pinpad_device = "None";
			emv_device_comport = cUtilities.XMLExtract(strCreditProcessing_XML, "EmvDeviceComPort");
			// Keeps the port only if its upper-cased text contains "COM". For example, "com4" is
			// kept and "USB1" is blanked. ToUpper is called on the extracted value, so it must not
			// be null.
			if (!emv_device_comport.ToUpper().Contains("COM")) emv_device_comport = "";
			pinpad_baud = cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadBaudRate", "115200");
			pinpad_databits = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadDataBits", "8"), 8);
			pinpad_stopbits = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadStopBits", "8"), 8);
			pinpad_parity = cUtilities.safe_str_to_char(cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadParity", "N"), 'N');
			pinpad_ipaddress = cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadIPAddress");
			pinpad_ipport = cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadIPPort");
			pinpad_ssl = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "PinPadSSL"), false);
			emv_enabled = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "EMVEnabled"), true);
			emv_on_refund = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "EMVOnRefund"), false);
			swipe_enabled = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "SwipeEnabled"), true);
			contactless_mode = fix_contactless_mode(cUtilities.XMLExtract(strCreditProcessing_XML, "ContactlessMode", "None"));
			offer_cashback = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "OfferCashback"), false);
			pin_debit = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "PINDebit"), true);
			tip_prompt = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "TipPrompt"), false);
			confirm_totals = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "ConfirmTotals"), true);
			collect_signature = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "Signature"), true);
			usb_vendorid = cUtilities.XMLExtract(strCreditProcessing_XML, "USBVendorID");
			usb_productid = cUtilities.XMLExtract(strCreditProcessing_XML, "USBProductID");
			usb_autodetect = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "USBAutoDetect"), false);
			require_encryption = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "RequireEncryption"), true);
			quickchip = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "QuickChip"), false);
			giftcards = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "GiftCards"), false);
			loyaltycards = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "LoyaltyCards"), false);
			// Accepts either a flag or a count. An empty value or "N" gives 0, "Y" gives 1, "2"
			// gives 2, and text such as "abc" falls back to 0 through safe_str_to_int.
			var receiptValue = cUtilities.XMLExtract(strCreditProcessing_XML, "Receipt");
			if (string.IsNullOrEmpty(receiptValue) || receiptValue == "N")
				receipt = 0;
			else if (receiptValue == "Y")
				receipt = 1;
			else
				receipt = cUtilities.safe_str_to_int(receiptValue, 0);
			address_prompt = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "AddressPrompt"), false);
			zip_prompt = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "ZipPrompt"), false);
			cvv2_prompt = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "CVV2Prompt"), false);
			emv_connection_lifespan = cUtilities.XMLExtract(strCreditProcessing_XML, "EMVConnectionLifespan", "Execution");
			cfg_ebt = cUtilities.XMLExtract(strCreditProcessing_XML, "CfgEBT", "None");
			cfg_foodstamps = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "CfgFoodstamps"), false);
			cfg_wic = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "cfgWIC"), false);
			// Runs last, after pinpad_type, pinpad_connection and pinpad_device have all been
			// read.
			UpgradePinPadSettingsIfNeeded();
		}

		/// <summary>
		/// Rewrites a model-name pin pad type into its INI file name and device name. This happens
		/// only when a connection is set but no device is. After one rewrite pinpad_device is no
		/// longer "NONE", so running it again changes nothing.
		/// </summary>
		private static void UpgradePinPadSettingsIfNeeded()
		{
			// Both sides are upper-cased, so "None" and "NONE" compare equal. When the connection
			// is "NONE" no rewrite happens, even for a model name.
			if (pinpad_connection.ToUpper() != "NONE" && pinpad_device.ToUpper() == "NONE")
			{
				// Matches the upper-cased type. For example, connection "COM3", device "None" and
				// type "mx925" give device "VeriFone" and type "VeriFoneMX925.ini". A type outside
				// these cases leaves both values unchanged.
				switch (pinpad_type.ToUpper())
				{
					case "MX915":
						pinpad_device = "VeriFone";
						pinpad_type = "VeriFoneMX915.ini";
						break;
					case "MX915WITHFORMS":
						pinpad_device = "VeriFone";
						pinpad_type = "VeriFoneMX915wFA.ini";
						break;
					case "MX925":
						pinpad_device = "VeriFone";
						pinpad_type = "VeriFoneMX925.ini";
						break;
					case "MX925WITHFORMS":
						pinpad_device = "VeriFone";
						pinpad_type = "VeriFoneMX925wFA.ini";
						break;
					case "VX8XX":
						pinpad_device = "VeriFone";
						pinpad_type = "VeriFoneVX.ini";
						break;
					case "INGENICO":
						pinpad_device = "Ingenico RBA-16 (Legacy)";
						pinpad_type = "Ingenico.ini";
						break;
					// This pair is not in ingenico_types or verifone_types, so
					// ApplyPinpadRebootDefaults leaves its delays unchanged.
					case "INGENICO IPP":
						pinpad_device = "RalteRen";
						pinpad_type = "RalteRen.ini";
						break;
				}
			}
		}

		/// <summary>
		/// Reads the PinPadReboot section and then applies family-based reboot delays. It needs
		/// pinpad_type already loaded, which is why FromXML calls FromXML_PinPad before it.
		/// </summary>
		public static void FromXML_PinpadReboot(string xml)
		{
			var strFromXML_PinpadReboot = cUtilities.XMLExtract(xml, "PinPadReboot");
			PinpadStartupReboot = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupReboot"), false);
			PinpadStartupRebootPeriod = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootPeriod", "24");
			PinpadStartupRebootPeriodMinute = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootPeriodMinute", "00");
			PinpadStartupRebootDelay = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootDelay", "0");
			PinpadStartupRebootTest = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootTest"), true);
			PinpadStartupRebootTestCount = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootTestCount", "6");
			PinpadStartupRebootTestDelay = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootTestDelay", "10");
			PinpadStartupRebootFileProcessingRule = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadStartupRebootFileProcessingRule", "NONE");

			PinpadScheduledReboot = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledReboot"), false);
			PinpadScheduledRebootHour = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootHour", "03");
			PinpadScheduledRebootMinute = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootMinute", "00");
			PinpadScheduledRebootAMPM = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootAMPM", "AM");
			PinpadScheduledRebootPeriod = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootPeriod", "24");
			PinpadScheduledRebootPeriodMinute = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootPeriodMinute", "00");
			PinpadScheduledRebootDelay = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootDelay", "0");
			PinpadScheduledRebootTest = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootTest"), true);
			PinpadScheduledRebootTestCount = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootTestCount", "6");
			PinpadScheduledRebootTestDelay = cUtilities.XMLExtract(strFromXML_PinpadReboot, "PinpadScheduledRebootTestDelay", "10");

			// The fallback string is built from DateTime.MinValue with the same short-date and
			// short-time format that ToXML_PinpadReboot writes. safe_str_to_datetime also falls
			// back to MinValue.
			LastPinpadReboot = cUtilities.safe_str_to_datetime(cUtilities.XMLExtract(strFromXML_PinpadReboot, "LastPinpadReboot", DateTime.MinValue.ToShortDateString() + " " + DateTime.MinValue.ToShortTimeString()), DateTime.MinValue);

			// Runs after the delay strings are read, so the file's own values decide whether the
			// defaults apply.
			ApplyPinpadRebootDefaults();
		}

		/// <summary>
		/// Sets each reboot delay to the value for the pin pad family when that delay is unset or
		/// already holds either family's value. A customised delay, such as 90, is left alone.
		/// Public, so callers can reapply it after changing pinpad_type.
		/// </summary>
		public static void ApplyPinpadRebootDefaults()
		{
			// Text that does not parse counts as 0 and so is treated as unset. For example, "abc"
			// is replaced just as "0" would be.
			var startupDelayF = cUtilities.safe_str_to_int(PinpadStartupRebootDelay, 0);
			var scheduledDelayF = cUtilities.safe_str_to_int(PinpadScheduledRebootDelay, 0);
			// The outer test passes if either delay is replaceable. Each delay is then tested
			// again on its own, so a custom startup delay survives while a zero scheduled delay is
			// replaced.
			if (startupDelayF == 0 || startupDelayF == verifone_delay || startupDelayF == ingenico_delay ||
				scheduledDelayF == 0 || scheduledDelayF == verifone_delay || scheduledDelayF == ingenico_delay)
			{
				// Whole names only, from verifone_types and ingenico_types. A fragment such as
				// "MX9", or an empty type, matches neither family. pinpad_type must not be null here,
				// because ToUpper is called on it.
				if (Array.IndexOf(verifone_types, pinpad_type.ToUpper()) >= 0)
				{
					// Example: pinpad_type "VeriFoneMX915.ini" upper-cases to "VERIFONEMX915.INI",
					// which is in verifone_types. A startup delay of "0" becomes "60", while a
					// scheduled delay of "45" stays "45".
					if (startupDelayF == 0 || startupDelayF == verifone_delay || startupDelayF == ingenico_delay)
						PinpadStartupRebootDelay = verifone_delay.ToString();
					if (scheduledDelayF == 0 || scheduledDelayF == verifone_delay || scheduledDelayF == ingenico_delay)
						PinpadScheduledRebootDelay = verifone_delay.ToString();
				}
				else if (Array.IndexOf(ingenico_types, pinpad_type.ToUpper()) >= 0)
				{
					// Example: type "Ingenico.ini" with both delays at "60" sets both to "120".
					if (startupDelayF == 0 || startupDelayF == verifone_delay || startupDelayF == ingenico_delay)
						PinpadStartupRebootDelay = ingenico_delay.ToString();
					if (scheduledDelayF == 0 || scheduledDelayF == verifone_delay || scheduledDelayF == ingenico_delay)
						PinpadScheduledRebootDelay = ingenico_delay.ToString();
				}
			}
		}

		/// <summary>
		/// Reads the Magswipe section. The numeric values fall back to 100, 5 and 20, the same
		/// numbers Clear_Magswipe sets.
		/// </summary>
		public static void FromXML_Magswipe(string xml)
		{
			var strCreditProcessing_XML = cUtilities.XMLExtract(xml, "Magswipe");
			magswipe_type = cUtilities.XMLExtract(strCreditProcessing_XML, "MagSwipeType");
			magswipe_keyboard_sampling_rate = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "MagSwipeKeyboardSamplingRate", "100"), 100);
			magswipe_keyboard_timeout = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "MagSwipeKeyboardTimeout", "5"), 5);
			magswipe_discard_invalid_swipes = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strCreditProcessing_XML, "MagSwipeDiscardInvalidSwipes"), false);
			magswipe_swipe_length_threshold = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "MagSwipeSwipeLengthThreshold", "20"), 20);
		}

		/// <summary>
		/// Reads the CheckReader section. The data bits and stop bits fall back to 5 and 0, as in
		/// Clear_CheckReader.
		/// </summary>
		public static void FromXML_CheckReader(string xml)
		{
			var strCreditProcessing_XML = cUtilities.XMLExtract(xml, "CheckReader");
			checkreader_type = cUtilities.XMLExtract(strCreditProcessing_XML, "CheckReaderType");
			checkreader_port = cUtilities.XMLExtract(strCreditProcessing_XML, "CheckReaderPort");
			checkreader_baud = cUtilities.XMLExtract(strCreditProcessing_XML, "CheckReaderBaud");
			checkreader_databits = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "CheckReaderDataBits"), 5);
			checkreader_stopbits = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strCreditProcessing_XML, "CheckReaderStopBits"), 0);
			// Takes the first character of the parity text, with "N" passed as the fallback text.
			checkreader_parity = cUtilities.XMLExtract(strCreditProcessing_XML, "CheckReaderParity", "N").ToCharArray()[0];
		}

		/// <summary>
		/// Reads the ReceiptPrinter section. The font falls back to "Courier New" and the receipt
		/// limit to 25 here, while Clear_ReceiptPrinter sets "None" and 0.
		/// </summary>
		public static void FromXML_ReceiptPrinter(string xml)
		{
			var strReceiptPrinter_XML = cUtilities.XMLExtract(xml, "ReceiptPrinter");
			receiptprinter_type = cUtilities.XMLExtract(strReceiptPrinter_XML, "ReceiptPrinterType");
			receiptprinter_font = cUtilities.XMLExtract(strReceiptPrinter_XML, "ReceiptPrinterFont", "Courier New");
			receiptprinter_fontsize = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strReceiptPrinter_XML, "ReceiptPrinterFontSize", "8"), 8);
			receiptprinter_numcopies = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strReceiptPrinter_XML, "ReceiptPrinterNumCopies", "1"), 1);
			receiptprinter_printingdelay = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strReceiptPrinter_XML, "ReceiptPrinterPrintingDelay", "2"), 2);
			autoprint = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(strReceiptPrinter_XML, "AutoPrint"), false);
			receiptLimit = cUtilities.safe_str_to_double(cUtilities.XMLExtract(strReceiptPrinter_XML, "ReceiptLimit", "25"), 25.00);
			printTimeDelay = cUtilities.safe_str_to_int(cUtilities.XMLExtract(strReceiptPrinter_XML, "PrintTimeDelay", "3000"), 3000);
		}

		/// <summary>
		/// Reads the POSVPN values. The VPN id and URL come from inside the POSVPN section, and the
		/// other four are looked up in the whole document.
		/// </summary>
		public static void FromXML_POSVPN(string xml)
		{
			var strPOPVPN_Access_XML = cUtilities.XMLExtract(xml, "POSVPN");

			posvpn_vpnid = cUtilities.XMLExtract(strPOPVPN_Access_XML, "POSVPNVpnId");
			// Looked up in the whole xml text, not in strPOPVPN_Access_XML, so the first
			// POSVPNPinpadDefinition anywhere in the document is the one used.
			posvpn_pinpaddefinition = cUtilities.XMLExtract(xml, "POSVPNPinpadDefinition");
			posvpn_username = cUtilities.XMLExtract(xml, "POSVPNUserName");
			posvpn_password = cUtilities.XMLExtract(xml, "POSVPNPassword");
			posvpn_illegalcharacters = cUtilities.XMLExtract(xml, "POSVPNIllegalCharacters");
			posvpn_url = cUtilities.XMLExtract(strPOPVPN_Access_XML, "POSVPNURL");
		}
		
		/// <summary>
		/// Reads the FileProcessing section. Each flag and count is parsed with an explicit text
		/// default and a typed fallback.
		/// </summary>
		public static void FromXML_FileProcessing(string xml)
		{
			var str = cUtilities.XMLExtract(xml, "FileProcessing");

			autosubmit = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "AutoSubmit", "N"), false);
			FileProcessingProtectAgainstSimultaneousFileDrop = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "FileProcessingProtectAgainstSimultaneousFileDrop", "Y"), true);
			FileProcessingProtectAgainstSimultaneousFileDrop = true;
			DeleteXMLLogonAfterLoad = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "DeleteXMLLogonAfterLoad", "N"), false);
			DeleteXMLRequestOnExit = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "DeleteXMLRequestOnExit", "N"), false);
			RequireFreshStart = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "RequireFreshStart", "N"), false);
			TestPreExistingInstance = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "TestPreExistingInstance", "N"), false);
			PreExistingIsFileProcessing = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "PreExistingIsFileProcessing", "N"), false);
			// The element name FileProcessingOverridePinpadSettings matches what
			// ToXML_FileProcessing writes for FileProcessingIgnorePinpadSettings.
			FileProcessingIgnorePinpadSettings = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "FileProcessingOverridePinpadSettings", "N"), false);
			XmlLogonReadAttemptMax = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "XmlLogonReadAttemptMax", "3"), 3);
			XmlLogonReadAttemptDelayInSeconds = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "XmlLogonReadAttemptDelayInSeconds", "2"), 2);
			RequestReadAttemptMax = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "RequestReadAttemptMax", "3"), 3);
			RequestReadAttemptDelayInSeconds = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "RequestReadAttemptDelayInSeconds", "2"), 2);
			RequestHundredthSecondsReadAttemptMax = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "RequestHundredthSecondsReadAttemptMax", "4"), 3);
			RequestHundredthSecondsReadAttemptDelay = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "RequestHundredthSecondsReadAttemptDelay", "50"), 2);
			TerminateTaldeToAfterEachRequest = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "TerminateTaldeToAfterEachRequest", "Y"), false);
			TerminateTaldeToAfterEachRequestDelayInSeconds = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "TerminateTaldeToAfterEachRequestDelayInSeconds", "1"), 1);
			MaximumRequestsInQueueSimultaneously = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "MaximumRequestsInQueueSimultaneously", "1"), 1);

			IgnoreFileProcessingReceiptCounts = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "IgnoreFileProcessingReceiptCounts", "N"), false);
			IgnoreFileProcessingAutoMinimize = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "IgnoreFileProcessingAutoMinimize", "N"), false);
			IgnoreFileProcessingAutoMinimizeOverwriteValue = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "IgnoreFileProcessingAutoMinimizeOverwriteValue", "N"), false);

			CreateAnswerFiles = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "CreateAnswerFiles", "Y"), true);

			CleanupOldAnswerFiles = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "CleanupOldAnswerFiles", "N"), false);
			MaximumOldAnswerFileAge = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "MaximumOldAnswerFileAge", "24"), 24);

			CleanupOldYYYFiles = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(str, "CleanupOldYYYFiles", "N"), false);
			MaximumOldYYYFileAge = cUtilities.safe_str_to_int(cUtilities.XMLExtract(str, "MaximumOldYYYFileAge", "24"), 24);
		}
		
		/// <summary>
		/// Reads the one Search option, with "N" and false as defaults.
		/// </summary>
		public static void FromXML_Search(string xml)
		{
			var strgeneral = cUtilities.XMLExtract(xml, "Search");
			hide_voids = cUtilities.safe_str_to_bool((cUtilities.XMLExtract(strgeneral, "HideVoids", "N")), false);
		}
		
		/// <summary>
		/// Replaces every setting from the given XML text. Clear runs first, so any property that
		/// the readers below do not assign keeps its Clear value.
		/// </summary>
		public static void FromXML(string xml)
		{
			Clear();
			FromXML_Form(xml);
			FromXML_TaldeTo(xml);
			FromXML_General(xml);
			FromXML_MerchantConfig(xml);
			// FromXML_PinPad must come before FromXML_PinpadReboot, because
			// ApplyPinpadRebootDefaults reads the pinpad_type that FromXML_PinPad sets and may
			// rewrite.
			FromXML_PinPad(xml);
			FromXML_PinpadReboot(xml);
			FromXML_Magswipe(xml);
			FromXML_CheckReader(xml);
			FromXML_ReceiptPrinter(xml);
			FromXML_POSVPN(xml);
			FromXML_FileProcessing(xml);
			FromXML_Search(xml);
		}

		#endregion	
	}
}
