/*
 * Holds the per-terminal settings for the RalteRen device layer: timing defaults in milliseconds,
 * an English locale filled with form names, prompt numbers and message text, and capability flags
 * for the connected model. The constructor sets the timings and builds the base locale.
 * ConfigureDeviceDependentSettings must run once the unit data is known. It looks the model up in
 * the static capability table, copies that entry's flags, lengthens a short serial number on Rba
 * devices and applies model and reader overrides to the same locale. ParseContactlessMsdLimits is
 * a standalone parser for "scheme=limit" strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RalteRen
{
    /// <summary>
    /// Properties with private setters (DeviceScreen, Locale, DeviceSystemType) are assigned only
    /// inside this class, by the constructor or by ConfigureDeviceDependentSettings.
    /// </summary>
    internal class RalteRenConfig
    {
        /// <summary>
        /// Assigned from the matched capability entry in ConfigureDeviceDependentSettings; the
        /// constructor does not set it.
        /// </summary>
        public DeviceScreenSize DeviceScreen { get; private set; }
		/// <summary>
		/// Set by UpdateLocales() only after every field of the "en" locale has been written; the
		/// model-specific overload later edits this same object in place.
		/// </summary>
		public DeviceFramework.CommonTypes.Locale Locale { get; private set; }
        public DeviceFramework.CommonTypes.EncryptionType EncryptionType { get; set; }
        public string ProcessorSchemaName { get; set; }
        /// <summary>
        /// Not assigned in this class; ConfigureDeviceDependentSettings works on the unit data
        /// passed to it as a parameter, not on this property.
        /// </summary>
        public RalteRenApi.UnitDataResponse UnitData { get; set; }

        /// <summary>
        /// Timeout in milliseconds waiting for the DeviceCapabilitiesResponse response
        /// </summary>
        public double TerminalCapsWaitTimeout { get; set; }

        /// <summary>
        /// Timeout in milliseconds for waiting an asynchronous card removal event 
        /// on ArmCardRemovalDetect call (disregarding card removal event is ignored)
        /// </summary>
        public double CardRemovalEventWaitTimeout { get; set; }

        /// <summary>
        /// Timeout in milliseconds for discarding card removal UI messages on clearing screen
        /// after a card has been removed
        /// </summary>
        public double CardRemovalMessageTimeout { get; set; }

        /// <summary>
        /// Delay in milliseconds after a card has been read
        /// </summary>
        public int DelayAfterReadingCard { get; set; }

        /// <summary>
        /// Delay in milliseconds before the card type prompt is shown
        /// </summary>
        public int DelayBeforeCardTypePrompt { get; set; }

        /// <summary>
        /// Delay in milliseconds between the card is physically removed and the notification is received about card removal 
        /// (It is suitable to avoid sending commands to the device without a delay
        ///  immediately after the card is removed, because it happens that a response to a command which is about to launch
        ///  does not arrive and the application falls into the timeout)
        /// </summary>
        public int DelayAfterCardRemoved { get; set; }

        /// <summary>
        /// Timeout in milliseconds for displaying a form on RBA terminals
        /// </summary>
        public int DelayAfterDisplayFormOnRba { get; set; }

		/// <summary>
		/// Delay in milliseconds between upload packets
		/// </summary>
		public int DelayBetweenUploadPackets { get; set; }

        /// <summary>
        /// Keeps its default until ConfigureDeviceDependentSettings stores the system type of the
        /// matched entry; an unmatched model ends up as Unknown.
        /// </summary>
        public DeviceSystemType DeviceSystemType { get; private set; }
		/// <summary>
		/// This and the next flags are plain copies of the capability entry, overwritten on each
		/// call to ConfigureDeviceDependentSettings.
		/// </summary>
		public bool IsDeviceSupportSignature { get; set; }
        public bool DeviceCanPrint { get; set; }
        /// <summary>
        /// Also read by UpdateLocales(string), so it must be assigned before that overload runs, as
        /// ConfigureDeviceDependentSettings does.
        /// </summary>
        public bool IsCombinedReader { get; set; }

        /// <summary>
        /// Security devices that provide application with direct access to interact with a user (display icons, messages and buttons)
        /// set this flag to true.
        ///
        /// Security devices without direct access to interact with a user and STB set this flag to false. 
        /// For these types of terminals we should obtain an asynchronous reply to Get Card request 
        /// in addition to a synchronous response.
        /// </summary>
        public bool CanInteractWithUser { get; set; }

        /// <summary>
        /// true - a form with the list of available card read modes is used to allow a user to select a card type.
        /// false - a form with a sequence of verification card type methods is used.
        /// </summary>
        public bool SelectCardTypeFormUseList { get; set; }

        /// <summary>
        /// Builds the base locale first, so a missing "en" locale makes construction throw
        /// ApplicationException; device flags stay false until ConfigureDeviceDependentSettings is
        /// called.
        /// </summary>
        public RalteRenConfig()
        {
            UpdateLocales();
            // Default timings; callers may overwrite any of them through the public setters after
            // construction.
            TerminalCapsWaitTimeout = 5000;
            CardRemovalEventWaitTimeout = 500;
            CardRemovalMessageTimeout = 700;
            DelayAfterReadingCard = 300;
            DelayBeforeCardTypePrompt = 800;
            DelayAfterCardRemoved = 1500;
            DelayAfterDisplayFormOnRba = 1500;
            DelayBetweenUploadPackets = 20;
        }

        /// <summary>
        /// Applies the device-specific settings: picks a capability entry, copies its flags, may
        /// rewrite unitData.UnitSerialNumber in place, stores the system type and then applies
        /// locale overrides that depend on the model and on IsCombinedReader.
        /// </summary>
        public void ConfigureDeviceDependentSettings(
            RalteRenApi.UnitDataResponse unitData, 
            RalteRenApi.HealthStatsResponse healthStats,
            DeviceCapabilities deviceCapabilities = null)
        {
            // unitData must not be null; its Device string is the model used both for the table
            // lookup and for the locale overrides.
            var deviceModel = unitData.Device;
            // Capabilities supplied by the caller take precedence, so the static table is searched
            // only when none are passed.
            if (deviceCapabilities == null)
            {
                // An unmatched model yields the UnknownDevice entry, whose SystemType is Unknown
                // and whose other flags keep their default values.
                deviceCapabilities = GetDeviceCapabilities(deviceModel);
            }

			if (deviceCapabilities == null)
                throw new ApplicationException("The device is not recognized and/or supported.");

            // Flags are copied before the locale update at the end of the method, because
            // UpdateLocales(string) reads IsCombinedReader.
            IsDeviceSupportSignature = deviceCapabilities.CanCaptureSignature;
            DeviceCanPrint = deviceCapabilities.CanPrint;
            IsCombinedReader = deviceCapabilities.IsCombinedReader;
            CanInteractWithUser = deviceCapabilities.CanInteractWithUser;
            SelectCardTypeFormUseList = deviceCapabilities.SelectCardTypeFormUseList;
            DeviceScreen = deviceCapabilities.ScreenSize;
            var deviceSystemType = deviceCapabilities.SystemType;

            // healthStats may be null; the manufacture date then becomes null, date parsing fails
            // and the short serial number is kept unchanged.
            if (deviceSystemType == DeviceSystemType.Rba)
                unitData.UnitSerialNumber = GetFullSerialNumberOnRba(unitData.UnitSerialNumber, deviceModel, healthStats?.ManufactureDate);

            //
            // Set properties
            //
            DeviceSystemType = deviceSystemType;
            // Update locales
            UpdateLocales(deviceModel);
        }

        /// <summary>
        /// Linear scan of the table with an ordinal, case-insensitive comparison and no trimming;
        /// "ipp320" matches the iPP320 entry, but "iPP320 " does not. A null model matches nothing,
        /// so the result is never null: any miss returns UnknownDevice.
        /// </summary>
        public static DeviceCapabilities GetDeviceCapabilities(string deviceModel)
        {
            foreach (var device in DeviceSystemTypes)
                if (device.Model.Equals(deviceModel, StringComparison.OrdinalIgnoreCase))
                    return device;

            return UnknownDevice;
        }

        /// <summary>
        /// Builds a longer serial number as two-digit year, three-digit day of year, a two-letter
        /// family id and then the short serial. For example, year 2021, day 45, model iPP320 and
        /// short serial "12345678" give "21" + "045" + "PP" + "12345678" = "21045PP12345678".
        /// </summary>
        private static string GetFullSerialNumberOnRba(string shortSerialNumber, string deviceModel, string manufactureDate)
        {
            // A serial of 15 or more characters is treated as already complete and returned
            // unchanged, so it does not get a second prefix.
            if (shortSerialNumber.Length >= 15)
                return shortSerialNumber;

            // Only the exact "yyyy-MM-dd" form, parsed with the invariant culture, is accepted;
            // null or any other format leaves the serial unchanged.
            if (!DateTime.TryParseExact(manufactureDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime))
                return shortSerialNumber;

            // A model outside the known families gives no id, so the serial is returned unchanged
            // rather than only partly expanded.
            string deviceId = GetSerialNumberDeviceId(deviceModel);
            if (deviceId == null)
                return shortSerialNumber;

            // Year.ToString() yields four digits for a "yyyy" date, so Substring(2, 2) takes the
            // last two; DayOfYear is zero-padded to three digits, for example 5 becomes "005".
            return dateTime.Year.ToString().Substring(2, 2)
                + dateTime.DayOfYear.ToString("D3", CultureInfo.InvariantCulture)
                + deviceId
                + shortSerialNumber;
        }

        /// <summary>
        /// Maps a model family to its two-letter serial id by case-insensitive prefix after
        /// trimming: iSC gives SC, iPP or iCM gives PP and iUP gives UN, so "iUP250LE" yields "UN".
        /// Anything else yields null. Every Rba entry in the capability table starts with one of
        /// these prefixes.
        /// </summary>
        private static string GetSerialNumberDeviceId(string deviceModel)
        {
            deviceModel = deviceModel.Trim();

            if (deviceModel.StartsWith("iSC", StringComparison.OrdinalIgnoreCase))
                return "SC";

            if (deviceModel.StartsWith("iPP", StringComparison.OrdinalIgnoreCase) ||
                deviceModel.StartsWith("iCM", StringComparison.OrdinalIgnoreCase))
                return "PP";

            if (deviceModel.StartsWith("iUP", StringComparison.OrdinalIgnoreCase))
                return "UN";

            return null;
        }

        /// <summary>
        /// Fills every field of the "en" locale with this device layer's values: form file names,
        /// short numeric prompt strings whose trailing comments give their text, and literal
        /// English messages.
        /// </summary>
        private void UpdateLocales()
        {
            // If no "en" locale is defined, the exception escapes the constructor and Locale is
            // never assigned.
            var locale = DeviceFramework.CommonTypes.Locale.Get("en");
            if (locale == null)
                throw new ApplicationException("The locale is not defined");

            //
            // Forms
            //
            locale.FormCardEntry = "CCOD.K3Z";
            // Cancel confirmation and amount confirmation use the same form file.
            locale.FormCancelYesNoAsk = "AMTV.K3Z"; //Cancel?
            locale.FormSelectButtons = "";
            locale.FormAmountEntry = "";
            locale.FormConfirmAmount = "AMTV.K3Z";
            locale.FormConfirmTotalAmount = "";
            locale.FormSingleLine = "MSG.K3Z";
            locale.FormSeveralLines = "MSGTHICK.K3Z";
            locale.FormSignature = "SIGN.K3Z";
            locale.FormWelcome = "OFFLINESCD.K3Z"; //Welcome
            locale.FormStartup = "OFFLINE.K3Z";
            locale.FormCardType = "PAY1.K3Z"; //Card Type Select
            locale.FormCashback = "CASHB.K3Z"; //Cashback Select
            locale.FormCashbackOther = "CASHBO.K3Z"; //Cashback Other
            locale.FormTipEntry = "TIP.K3Z"; //Tip Entry
            // Tip entry other and zip code entry reuse the cashback-other form, so the same form
            // serves several entry screens.
            locale.FormTipEntryOther = "CASHBO.K3Z"; //Tip Entry Other
            locale.FormAddressEntry = "ALPHA.K3Z"; //Address Entry
            locale.FormZipEntry = "CASHBO.K3Z"; //Zip Code Entry

            //
            // Transaction / POS messages 
            //
            locale.PosTotalRejected = "Total rejected, transaction cancelled";
            // Pos messages hold each text on one line with a comma, while the matching reply
            // messages further down use "\n" to split it into two lines.
            locale.PosSurchargeRejected = "Surcharge rejected, transaction cancelled";
            // Contains a composite-format {0} placeholder, so it needs one format argument before
            // it can be shown.
            locale.PosConvFeeRejected = "{0} rejected, transaction cancelled";
            locale.PosCardRemoved = "Card removed, transaction cancelled";
            locale.PosPinEntryTimeout = "PIN entry timeout";
            locale.PosTimeoutError = "User entry timeout";
            locale.PosCtlsTxnLimitExceeded = "Contactless transaction limit exceeded";
            locale.PosTransactionCancelledOrTimeout = "Cancelled or timed out";
            locale.PosReaderError = "One of the device readers is disabled";
            locale.PosWaitingCardEntry = "Waiting for card entry";
            locale.PosBadCard = "Bad card";
            locale.PosBadCardRead = "Bad card read";
            locale.PosTapNotSupported = "Tap not supported, try Insert or Swipe";

            locale.PosApplicationBlocked = "Application blocked";
            locale.PosChipError = "Chip error";

            locale.PosCardNotSupported = "Card not supported";
            locale.PosCandidatesListEmpty = "Candidates list empty";
            locale.PosTooManyBadSwipes = "Too many bad swipes";
            locale.PosContactlessError = "Contactless error";
            locale.PosPdolRequired = "PDOL required";
            locale.PosCardExpired = "Card expired";
            locale.PosTryAnotherInterface = "Try another card entry interface";
            locale.PosDeclinedByTerminal = "Declined by terminal";
            locale.PosCardEntryError = "Card entry error";
            locale.PosInvalidCardData = "The card is invalid";
            locale.PosCardBlocked = "Card blocked";
            locale.PosFallbackNotAllowed = "MSR fallback is not allowed";

            //
            // Reply messages
            //
            locale.Welcome = "7"; //7: Welcome
            locale.RemoveCard = "Please remove card";
            // Approval uses a numeric prompt, while the partial-approval text below is literal.
            locale.ApprovedMessage = "21"; //21: Approved
            locale.ApprovedPartiallyMessage = "Approved partially";
            locale.ApprovedAmount = "Approved amount:";
            locale.ProcessingTransaction = "Authorizing...";

            // "\n" splits the message into two display lines.
            locale.TotalRejected = "Total rejected\nTransaction cancelled";
            locale.CardRemoved = "364"; //364: Card Removed
            locale.TransactionCancelled = "23"; //23: Transaction Cancelled
            // An attendant cancel reuses the same prompt number as an ordinary cancel.
            locale.TransactionCancelledByAttendant = "23"; //23: Transaction Cancelled
            locale.CardTypeSelectPrompt = "6"; //6: Card Type Select
            locale.BadCard = "Bad card";
            locale.BadCardRead = "Bad card read";
            locale.ChipCardSwiped = "Chip card swiped\nPlease insert card";
            locale.TransactionError = "Transaction error";
            locale.CtlsTxnLimitExceeded = "314"; //314: Read - Invalid card, plz cont.

            locale.GoodCardRead = "Good card read";
            locale.DeclinedAppBlocked = "Declined\nCard blocked";
            locale.TryAnotherInterface = "Card must be inserted";
            locale.CardExpired = "4"; //4: Card expired
            locale.TimeoutError = "Entry timeout";
            locale.InvalidPin = "128"; //128: Decline - Invalid PIN
            locale.InvalidPinDecline = "Declined. Invalid PIN";
            locale.VoiceReferralDecline = "Declined\nVoice referral";
            locale.DeclinedMessage = "Declined";
            locale.ConnectionErrorDecline = "Declined\nConnection error";

            locale.PinEntryTimeout = "PIN entry timeout";

            locale.CashbackSelectPrompt = "15"; //15: Cashback Select
            locale.CashbackEntryPrompt = "16"; //16: Cashback Other
            locale.CashbackEntryFormat = "3"; //3: Cashback Other format
            locale.CashbackNotSupported = "Transaction cancelled\nCashback not supported";

            locale.TipEntryPrompt = "19"; //19: Tip Entry

            // Custom values
            locale.TipSelectPrompt = "Add tip?";
            // Tip select and tip ask share the same text.
            locale.TipAskPrompt = "Add tip?";
            locale.AdditionalTipAskPrompt = "Additional tip?";

            locale.CardNotSupported = "291"; //291: Read - Card not accepted

            // Waiting for the cashier shows the same prompt number as Welcome.
            locale.WaitCashier = "7"; //7: Welcome
            locale.SignaturePrompt = "165"; //165: Get signature
            locale.ReaderError = "Disabled reader\nTransaction cancelled";
            locale.FallbackNotAllowed = "MSR fallback not allowed";
            locale.PinTryLimitExceeded = "276"; //276: Card Removed - Bad Card

            locale.CardBlocked = "Card blocked";
            // Contains a {0} placeholder that must be filled by formatting before display.
            locale.ConfirmCharge = "Accept {0}?";
            locale.ButtonLoyalty = "LOYALTY";
            locale.ButtonGift = "GIFT CARD";
            locale.ConfirmCardPresent = "Is card present?";
            locale.SurchargeRejected = "Surcharge rejected\nTransaction cancelled";
            // Same two-line form as SurchargeRejected, with a {0} placeholder in place of the fee
            // name.
            locale.ConvFeeRejected = "{0} rejected\nTransaction cancelled";
            locale.PromptPrintCopy = "Print Copy?";
            locale.TipEntryFormat = "3"; //3: Tip Entry format
            locale.EnterAddressPrompt = "212"; //212: Enter Address
            locale.EnterZipPrompt = "249"; //249: Enter Zip Code
            locale.ZipEntryFormat = "%m5";

            // One prompt for each combination of card interfaces; UpdateLocales(string) overwrites
            // them for combined readers.
            locale.InsertPrompt = "Insert Card";
            locale.SwipePrompt = "Swipe Card";
            locale.TapPrompt = "Tap Card";
            locale.InsertSwipePrompt = "Insert or Swipe Card";
            locale.InsertTapPrompt = "Tap or Insert Card";
            locale.SwipeTapPrompt = "Tap or Swipe Card";
            locale.InsertSwipeTapPrompt = "Tap, Insert or Swipe Card";
            locale.EnterPinCanBypass = "EnterPinCanBypass";
            locale.EnterPin = "EnterPin";
            locale.EnterPinLastCanBypass = "Last try";
            locale.EnterPinLast = "Last try";
            locale.CashbackName = "Cashback";
            locale.TipName = "Tip";
            locale.SurchargeName = "Surcharge";
            locale.ConvFeeName = "Convenience Fee";
            locale.AdditionalTipName = "Tip + Additional Tip";
            locale.OtherName = "Miscellaneous";

            // Assigned last, so Locale is set only after every field has been written.
            Locale = locale;
        }

        /// <summary>
        /// Edits the existing Locale in place, so the constructor must have run. Overrides are only
        /// added and never undone, so a later call for a device that is not a combined reader keeps
        /// the earlier insert-only wording.
        /// </summary>
        private void UpdateLocales(string deviceModel)
        {
            DeviceFramework.CommonTypes.Locale locale = Locale;

            // An exact, case-sensitive comparison, unlike the table lookup, so "l3000" gets the
            // L3000 capabilities but keeps the longer names.
            if (deviceModel == "L3000")
            {
                locale.AdditionalTipName = "Tip + Add'l Tip";
                locale.OtherName = "Misc.";
            }

            // On combined readers every prompt that mentions swiping is reworded to insert;
            // swipe-only becomes "Insert Card", and tap-or-swipe becomes "Tap or Insert Card".
            if (IsCombinedReader)
            {
                locale.InsertPrompt = "Insert Card";
                locale.SwipePrompt = "Insert Card";
                locale.TapPrompt = "Tap Card";
                locale.InsertSwipePrompt = "Insert Card";
                locale.InsertTapPrompt = "Tap or Insert Card";
                locale.SwipeTapPrompt = "Tap or Insert Card";
                locale.InsertSwipeTapPrompt = "Tap or Insert Card";
            }
        }

        /// <param name="contactlessCvmLimits">String of "scheme=limit" pairs separated by '|'</param>
        /// <returns>Dictionary which stores Applications (card schemes) with MSDLimit of each one, or null if the string is invalid</returns>
        public Dictionary<string, decimal> ParseContactlessMsdLimits(string contactlessCvmLimits)
        {
            // All-or-nothing parsing: any bad piece makes the whole result null rather than a
            // partial dictionary. "VISA=25.00|MC=50" gives VISA 25.00 and MC 50. A trailing '|',
            // as in "VISA=25|", leaves an empty piece and yields null.
            if (string.IsNullOrWhiteSpace(contactlessCvmLimits))
                return null;

            var result = new Dictionary<string, decimal>();
            foreach (string pair in contactlessCvmLimits.Split('|'))
            {
                if (string.IsNullOrWhiteSpace(pair))
                    return null;
                var keyValue = pair.Split('=');
                // More than one '=' in a piece, as in "A=1=2", or none at all, rejects the whole
                // string.
                if (keyValue.Length != 2)
                    return null;

                if (string.IsNullOrWhiteSpace(keyValue[0]))
                    return null;

                decimal value;
                // NumberStyles.Number allows surrounding white space, a leading sign and thousands
                // separators, so " 1,000.50" parses to 1000.50 and "-5" is also accepted.
                if (!decimal.TryParse(keyValue[1], NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                    return null;

                // The key is trimmed before the duplicate check, so "VISA=1| VISA =2" is rejected
                // as a duplicate. Keys differing only in case, such as "visa" and "VISA", are both
                // kept.
                string key = keyValue[0].Trim();
                if (result.ContainsKey(key))
                    return null;

                result.Add(key, value);
            }
            return result;
        }

        /// <summary>
        /// Fallback returned by GetDeviceCapabilities when no model matches; its empty Model is not
        /// in the table, and every flag except SystemType keeps its default.
        /// </summary>
        private static readonly DeviceCapabilities UnknownDevice = new DeviceCapabilities
        {
            Model = "", // unknown
            SystemType = DeviceSystemType.Unknown
        };

        /// <summary>
        /// Model names are unique, so table order does not affect the lookup. A new Rba model also
        /// needs its prefix handled in GetSerialNumberDeviceId, or its serial stays short. Only
        /// S4000 sets SelectCardTypeFormUseList. S4000, S5000, iUP250 and iUP250LE are the combined
        /// readers.
        /// </summary>
        private static readonly DeviceCapabilities[] DeviceSystemTypes = new[]
        {
            new DeviceCapabilities
            {
                Model = "LK2500", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 26, Height = 3, HorizontalIndent = 2 }
            },
            new DeviceCapabilities
            {
                Model = "L3000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 26, Height = 3, HorizontalIndent = 2 }
            },
            new DeviceCapabilities
            {
                Model = "L3600", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 26, Height = 3, HorizontalIndent = 2 }
            },
            new DeviceCapabilities
            {
                Model = "L5000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 41, Height = 4, HorizontalIndent = 2 }
            },
            new DeviceCapabilities
            {
                Model = "L7000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 57, Height = 6, HorizontalIndent = 15 }
            },
            new DeviceCapabilities
            {
                Model = "L8000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 57, Height = 6, HorizontalIndent = 15 }
            },
            new DeviceCapabilities
            {
                Model = "S2000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 28, Height = 3, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "S4000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = true, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 28, Height = 3, HorizontalIndent = 0 },
                SelectCardTypeFormUseList = true
            },
            new DeviceCapabilities
            {
                Model = "S5000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = true, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 28, Height = 3, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "D1500", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 25, Height = 4, HorizontalIndent = 3 }
            },
            new DeviceCapabilities
            {
                Model = "D3500", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = true,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 25, Height = 4, HorizontalIndent = 3 }
            },
            new DeviceCapabilities
            {
                Model = "D5000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = true, CanPrint = true,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 25, Height = 4, HorizontalIndent = 3 }
            },
            new DeviceCapabilities
            {
                Model = "M5000", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = true, CanPrint = true,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 25, Height = 4, HorizontalIndent = 3 }
            },
            new DeviceCapabilities
            {
                Model = "O1500", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 26, Height = 3, HorizontalIndent = 2 }
            },
            new DeviceCapabilities
            {
                Model = "O2500", SystemType = DeviceSystemType.Upp,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 26, Height = 3, HorizontalIndent = 2 }
            },
            new DeviceCapabilities
            {
                Model = "iUP250", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = true, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 15, Height = 4, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "iUP250LE", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = true, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 15, Height = 4, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "iPP320", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 21, Height = 6, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "iPP350", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = false, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 31, Height = 6, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "iSC250", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 42, Height = 5, HorizontalIndent = 4 }
            },
            new DeviceCapabilities
            {
                Model = "iSC350", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 44, Height = 6, HorizontalIndent = 0 }
            },
            new DeviceCapabilities
            {
                Model = "iSC480", SystemType = DeviceSystemType.Rba,
                CanCaptureSignature = true, CanPrint = false,
                IsCombinedReader = false, CanInteractWithUser = true,
                ScreenSize = new DeviceScreenSize { Width = 58, Height = 6, HorizontalIndent = 0 }
            }
        };
    }
}
