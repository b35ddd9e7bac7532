/*
 * Holds one language's texts for the device screen and the POS side, plus form names, and keeps a
 * static registry of all loaded languages. Set or SetDefault fills the registry. Get then picks
 * the first registered language from a run of two-letter codes, and Default falls back to the
 * DefaultLocale id or the first entry. Form getters put the shared static FormNamePrefix into a
 * {DeviceModel} placeholder each time they are read, so the prefix in force at read time decides
 * the result for every instance. CreateDefault builds the built-in English set that SetDefault
 * registers on its own.
 */
using System;
using System.Linq;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// A plain property bag: each text is a settable string with no validation, so null is a legal
    /// value for any of them. Instances carry the per-language data. The registry, DefaultLocale,
    /// FormNamePrefix and FormSingleLineWithCancel are static and shared by all instances.
    /// </summary>
    public class Locale
    {
        /// <summary>
        /// Get and Exists match this with exact, case-sensitive equality against lowercased
        /// two-character input. An id stored in uppercase, or longer than two characters, is never
        /// found by Get. Default can still return such an entry through DefaultLocale or as the
        /// first element.
        /// </summary>
        public string LocaleId { get; set; }

        #region Display messages

        /// <summary>
        /// Texts for the device's own screen. Many defaults split a message into lines with \n, as
        /// in "DECLINED\nBY CHIP".
        /// </summary>
        public string Welcome { get; set; }
        public string EnterPin { get; set; }
        public string EnterPinCanBypass { get; set; }
        public string EnterPinLast { get; set; }
        public string EnterPinLastCanBypass { get; set; }
        public string EnterPinProcessing { get; set; }
        public string ConfirmSale { get; set; }
        public string ConfirmAuth { get; set; }
        public string ConfirmRefund { get; set; }
        public string ConfirmVoid { get; set; }
        public string LoadCardEntry { get; set; }
        public string ConfirmTotalPrompt { get; set; }
        public string ConfirmSurchargePrompt { get; set; }
        public string ProcessingTransaction { get; set; }
        public string RemoveCard { get; set; }
        public string ApprovedMessage { get; set; }
        public string ApprovedPartiallyMessage { get; set; }
        public string ApprovedAmount { get; set; }
        public string DeclinedMessage { get; set; }
        public string DeclinedAppBlocked { get; set; }
        public string InvalidPin { get; set; }
        public string InvalidPinDecline { get; set; }
        public string PinTryLimitExceeded { get; set; }
        public string TotalRejected { get; set; }
        public string ChipDecline { get; set; }
        public string TransactionError { get; set; }
        public string VoiceReferralDecline { get; set; }
        public string ConnectionErrorDecline { get; set; }
        public string SignatureTimeout { get; set; }
        public string SignatureError { get; set; }
        public string ConnectionTimeoutError { get; set; }
        public string TransactionCancelled { get; set; }
        public string TransactionCancelledByAttendant { get; set; }
        public string PinEntryTimeout { get; set; }
        public string ReversalApproved { get; set; }
        public string ReversalDeclined { get; set; }
        public string AllCardTypesDisabled { get; set; }
        public string SwipeNotSupported { get; set; }
        public string InsertionNotSupported { get; set; }
        public string TapNotSupported { get; set; }
        public string EmvTapNotSupported { get; set; }
        public string InsertPrompt { get; set; }
        public string SwipePrompt { get; set; }
        public string TapPrompt { get; set; }
        public string InsertSwipeTapPrompt { get; set; }
        public string SwipeTapPrompt { get; set; }
        public string InsertTapPrompt { get; set; }
        public string InsertSwipePrompt { get; set; }
        public string SignaturePrompt { get; set; }
        public string SignatureEnterOnPos { get; set; }
        public string SignaturePromptOnPos { get; set; }
        public string SignaturePromptOnPosButton { get; set; }
        public string OtherTipAmount { get; set; }
        public string NoTip { get; set; }
        public string TipAskPrompt { get; set; }
        public string AdditionalTipAskPrompt { get; set; }
        public string SignatureRequired { get; set; }
        public string TapNotAccepted { get; set; }
        public string ButtonOtherAmount { get; set; }
        public string ButtonCredit { get; set; }
        public string ButtonDebit { get; set; }
        public string ButtonEbtFood { get; set; }
        public string ButtonEbtCash { get; set; }
        public string ButtonLoyalty { get; set; }
        public string ButtonGift { get; set; }
        public string TipEntryPrompt { get; set; }
        public string CashbackAskPrompt { get; set; }
        public string CashbackEntryPrompt { get; set; }
        public string CashbackName { get; set; }
        public string TipName { get; set; }
        public string AdditionalTipName { get; set; }
        public string SurchargeName { get; set; }
        public string ConvFeeName { get; set; }
        public string OtherName { get; set; }
        public string ConfirmCharge { get; set; }
        public string AcceptTotal { get; set; }
        public string CashbackNotSupported { get; set; }
        public string SurchargeNotSupported { get; set; }
        public string CashbackSelectPrompt { get; set; }
        public string CashbackEntryFormat { get; set; }
        public string TipSelectPrompt { get; set; }
        public string TipEntryFormat { get; set; }
        public string CardTypeSelectPrompt { get; set; }
        public string EnterAddressPrompt { get; set; }
        public string EnterZipPrompt { get; set; }
        public string ZipEntryFormat { get; set; }
        public string ChipError { get; set; }
        public string WaitCashier { get; set; }
        public string CtlsTxnLimitExceeded { get; set; }
        public string GoodCardRead { get; set; }
        public string TryAnotherInterface { get; set; }
        public string ReaderError { get; set; }
        public string FallbackNotAllowed { get; set; }

        /// <summary>
        /// Prompts for the three steps of manual card entry: card number, expiry date and CVV.
        /// </summary>
        public string KeyedFormsPromptForPan { get; set; }
        public string KeyedFormsPromptForExpDate { get; set; }
        public string KeyedFormsPromptForCvv { get; set; }

        #region Messages sent on POS terminal or third party application.
        /// <summary>
        /// Status texts for the POS side. Unlike the screen texts, every English default here is a
        /// single line with no \n.
        /// </summary>
        public string PosProcessing { get; set; }
        public string PosPinEntry { get; set; }
        public string PosPinReentry { get; set; }
        public string PosPinReentryLastTry { get; set; }
        public string PosPinInvalid { get; set; }
        public string PosPinOnline { get; set; }
        public string PosPinOffline { get; set; }
        public string PosPinBypassed { get; set; }
        public string PosPinError { get; set; }
        public string PosConfirmTotal { get; set; }
        public string PosTotalRejected { get; set; }
        public string PosConfirmSurcharge { get; set; }
        public string PosConfirmConvenienceFee { get; set; }
        public string PosCashbackEntry { get; set; }
        public string PosTipEntry { get; set; }
        public string PosRemoveCard { get; set; }
        public string PosCompletingTransaction { get; set; }
        public string PosApproved { get; set; }
        public string PosApprovedPartially { get; set; }
        public string PosDeclined { get; set; }
        public string PosDeclinedByChip { get; set; }
        public string PosDeclinedByChipReversalFailed { get; set; }
        public string PosDeclinedPinTryLimit { get; set; }
        public string PosDeclinedInvalidPin { get; set; }
        public string PosDeclinedConnectionError { get; set; }
        public string PosDeclinedConnectionErrorReversalFailed { get; set; }
        public string PosDeclinedReferral { get; set; }
        public string PosDeviceConnectionLost { get; set; }
        public string PosSignatureEntry { get; set; }
        public string PosCardTypeEntry { get; set; }
        public string PosKeyedCardEntry { get; set; }
        public string PosAddressEntry { get; set; }
        public string PosZipEntry { get; set; }
        public string PosSwipeFallbackTech { get; set; }
        public string PosSwipeFallbackMsr { get; set; }
        public string PosChipError { get; set; }
        public string PosPinEntryTimeout { get; set; }
        public string PosWaitCashier { get; set; }

        public string PosStartingTransaction { get; set; }

        public string PosTransactionCompleted { get; set; }

        public string PosWaitingCardEntry { get; set; }
        public string PosDeclinedAppBlocked { get; set; }
        public string PosBadCard { get; set; }
        public string PosTooManyBadSwipes { get; set; }
        public string PosCardRemoved { get; set; }
        public string PosTimeoutError { get; set; }
        public string PosCandidatesListEmpty { get; set; }
        public string PosTransactionCancelled { get; set; }
        public string PosTransactionCancelledOrTimeout { get; set; }
        public string PosTransactionCancelledByCustomer { get; set; }
        public string PosTransactionCancelledByAttendant { get; set; }
        public string PosCardNotSupported { get; set; }
        public string PosCardExpired { get; set; }
        public string PosCtlsTxnLimitExceeded { get; set; }
        public string PosCashbackNotSupported { get; set; }
        public string PosSurchargeOnContactless { get; set; }
        public string PosConvenienceFeeOnContactless { get; set; }
        public string PosCashbackOnHealthCard { get; set; }
        public string PosTipOnHealthCard { get; set; }
        public string PosSurchargeOnHealthCard { get; set; }
        public string PosTransactionError { get; set; }
        public string PosReaderError { get; set; }
        public string PosTapNotSupported { get; set; }
        public string PosApplicationBlocked { get; set; }
        public string PosContactlessError { get; set; }
        public string PosPdolRequired { get; set; }
        public string PosTryAnotherInterface { get; set; }
        public string PosDeclinedByTerminal { get; set; }
        public string PosCardEntryError { get; set; }
        public string PosInvalidCardData { get; set; }
        public string PosCardBlocked { get; set; }
        public string PosBadCardRead { get; set; }
        public string PosSurchargeRejected { get; set; }
        public string PosConvFeeRejected { get; set; }
        public string PosConfirmCardPresent { get; set; }
        public string PosEncryptionError { get; set; }
        public string PosFallbackNotAllowed { get; set; }
        public string PosConcurrentTransactionError { get; set; }
        #endregion

        /// <summary>
        /// Device-screen texts for card-read and card-state errors, placed after the POS group.
        /// Most of them have a Pos-prefixed counterpart above.
        /// </summary>
        public string BadCardRead { get; set; }
        public string ChipCardSwiped { get; set; }
        public string BadCard { get; set; }
        public string TooManyBadSwipes { get; set; }
        public string CardRemoved { get; set; }
        public string TimeoutError { get; set; }
        public string CandidatesListEmpty { get; set; }
        public string CardNotSupported { get; set; }
        public string CardExpired { get; set; }
        public string CardBlocked { get; set; }
        public string ConfirmCardPresent { get; set; }
        public string SurchargeRejected { get; set; }
        public string ConvFeeRejected { get; set; }
        public string PromptPrintCopy { get; set; }
        #endregion

        #region Forms paths
        /// <summary>
        /// The form getters below call Replace on their backing field, so a form whose value was
        /// never set or was set to null reads as null. All forms are null in the English defaults.
        /// </summary>
        private string _formCardEntry;
        /// <summary>
        /// Shared by all instances and substituted into {DeviceModel} on each read, not when a
        /// template is set, so changing it changes what every form property returns. Any Locale
        /// construction, including CreateDefault, resets it to "". It therefore has to be assigned
        /// after the locales are built. Null gives the same result as "", because string.Replace
        /// with a null replacement removes the placeholder. With "", the default welcome form reads
        /// "_SCD_WELCOME".
        /// </summary>
        public static string FormNamePrefix { get; set; }
        /// <summary>
        /// Each instance form property below follows this pattern: the setter stores the raw
        /// template, and the getter returns a freshly substituted string on every read.
        /// </summary>
        public string FormCardEntry
        {
            get
            {
                // Replace is ordinal and replaces every occurrence, so a template naming
                // {DeviceModel} twice gets the prefix in both places. A template without the
                // placeholder comes back unchanged.
                return _formCardEntry?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formCardEntry = value; }
        }
        private string _formCancelYesNoAsk;
        public string FormCancelYesNoAsk
        {
            get
            {
                return _formCancelYesNoAsk?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formCancelYesNoAsk = value; }
        }

        private string _formSelectButtons;
        public string FormSelectButtons
        {
            get
            {
                return _formSelectButtons?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formSelectButtons = value; }
        }

        private string _formAmountEntry;
        public string FormAmountEntry
        {
            get
            {
                return _formAmountEntry?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formAmountEntry = value; }
        }
        private string _formConfirmAmount;
        public string FormConfirmAmount
        {
            get
            {
                return _formConfirmAmount?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formConfirmAmount = value; }
        }
        private string _formConfirmTotalAmount;
        public string FormConfirmTotalAmount
        {
            get
            {
                return _formConfirmTotalAmount?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formConfirmTotalAmount = value; }
        }
        private string _formSignature;
        public string FormSignature
        {
            get
            {
                return _formSignature?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formSignature = value; }
        }
        private string _formSingleLine;
        public string FormSingleLine
        {
            get
            {
                // Unlike most form getters, this one maps a prefix of "915" to "860" before
                // substituting; any other prefix passes through unchanged. For example, with
                // FormNamePrefix "915" the default "FORM_2LINE20_{DeviceModel}" reads
                // "FORM_2LINE20_860", while FormWelcome reads "915_SCD_WELCOME".
                return _formSingleLine?.Replace("{DeviceModel}", FormNamePrefix == "915" ? "860" : FormNamePrefix);
            }
            set { _formSingleLine = value; }
        }
        /// <summary>
        /// Static and never run through placeholder substitution, so it holds one literal form name
        /// for all locales. It starts as "", and neither the constructor nor CreateDefault changes
        /// it.
        /// </summary>
        static private string _formSingleLineWithCancel = "";
        static public string FormSingleLineWithCancel
        {
            get { return _formSingleLineWithCancel; }
            set { _formSingleLineWithCancel = value; }
        }
        private string _formFourLines;
        /// <summary>
        /// Backed by _formFourLines and applies the same "915" to "860" mapping as FormSingleLine.
        /// Under that prefix, the default "FORM_4LINE20_{DeviceModel}" reads "FORM_4LINE20_860".
        /// </summary>
        public string FormSeveralLines
        {
            get
            {
                return _formFourLines?.Replace("{DeviceModel}", FormNamePrefix == "915" ? "860" : FormNamePrefix);
            }
            set { _formFourLines = value; }
        }
        private string _formWelcome;
        public string FormWelcome
        {
            get
            {
                return _formWelcome?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formWelcome = value; }
        }
        private string _formStartup;
        public string FormStartup
        {
            get
            {
                return _formStartup?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formStartup = value; }
        }
        private string _formCardType;
        public string FormCardType
        {
            get
            {
                return _formCardType?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formCardType = value; }
        }
        private string _formCashback;
        public string FormCashback
        {
            get
            {
                return _formCashback?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formCashback = value; }
        }
        private string _formCashbackOther;
        public string FormCashbackOther
        {
            get
            {
                return _formCashbackOther?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formCashbackOther = value; }
        }
        private string _formTipEntry;
        public string FormTipEntry
        {
            get
            {
                return _formTipEntry?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formTipEntry = value; }
        }
        private string _formTipEntryOther;
        public string FormTipEntryOther
        {
            get
            {
                return _formTipEntryOther?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formTipEntryOther = value; }
        }
        private string _formAddressEntry;
        public string FormAddressEntry
        {
            get
            {
                return _formAddressEntry?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formAddressEntry = value; }
        }
        private string _formZipEntry;
        public string FormZipEntry
        {
            get
            {
                return _formZipEntry?.Replace("{DeviceModel}", FormNamePrefix);
            }
            set { _formZipEntry = value; }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// The id Default looks for first. It is compared exactly, without the lowercasing Get
        /// applies, so it must match a LocaleId's case to be used.
        /// </summary>
        static private string _defaultLocale = "en";
        static public string DefaultLocale
        {
            get { return _defaultLocale; }
            set { _defaultLocale = value; }
        }

        /// <summary>
        /// The registry read by Default, Get and Exists. It starts empty, so Default throws until
        /// Set or SetDefault runs. Get also ends in Default when nothing matches, so an unmatched
        /// Get throws too.
        /// </summary>
        static private Locale[] _locales = new Locale[0];

        /// <summary>
        /// Resolution order is the entry whose LocaleId equals DefaultLocale, else the first entry
        /// in the registry. With DefaultLocale "en" and a registry of [fr, de], it returns fr.
        /// </summary>
        static public Locale Default()
        {
            // Without this guard, First() below would throw InvalidOperationException on an empty
            // array; the guard raises an ApplicationException with its own message instead.
            if (_locales.Length == 0)
                throw new ApplicationException(@"There is not defined locales, invalid device library implementation");
            // If several entries share the DefaultLocale id, the earliest one in array order wins.
            return _locales.FirstOrDefault(currentLocale => currentLocale.LocaleId == DefaultLocale) ?? _locales.First();
        }

        /// <summary>
        /// Takes concatenated two-letter codes in preference order, such as "FREN", and returns the
        /// first registered match, otherwise Default(). There are no separators: "fr_en_" (length
        /// 6) is split into "fr", "_e" and "n_", so only fr can match.
        /// </summary>
        static public Locale Get(string localeIds)
        {
            // Null, empty and odd-length input skip the search and go straight to Default(). An
            // odd length is rejected as a whole, so "fr,en" (length 5) tries neither fr nor en.
            if (string.IsNullOrEmpty(localeIds) || localeIds.Length % 2 != 0)
                return Default();

            // Lowercasing lets "FR" match a stored "fr". The parameterless ToLower follows the
            // current culture's casing rules.
            localeIds = localeIds.ToLower();

            // Steps two characters at a time. The even-length check above means Substring(i, 2)
            // never runs past the end.
            for (int i = 0; i < localeIds.Length; i += 2)
            {
                string localeId = localeIds.Substring(i, 2);
                // Earlier codes win: for "deen" with both de and en registered, de is returned and
                // en is never checked.
                Locale locale = _locales.FirstOrDefault(localeItem => localeItem.LocaleId == localeId);
                if (locale != null)
                    return locale;
            }

            // Reached when no pair matched, as with "xxyy". The caller gets the default locale
            // rather than null.
            return Default();
        }

        /// <summary>
        /// Checks a single id, not a run like Get, so "fren" is compared as one id and matches only
        /// a LocaleId of "fren". localeId must be non-null, since ToLower is called on it directly.
        /// An empty registry gives false.
        /// </summary>
        static public bool Exists(string localeId)
        {
            localeId = localeId.ToLower();
            return _locales.Any(locale => locale.LocaleId == localeId);
        }

        public Locale()
        {
            // Writes the static prefix, so every new instance clears the prefix for all existing
            // locales as well.
            FormNamePrefix = "";
        }

        /// <summary>
        /// Replaces the whole registry with the given array reference. The array is not copied, so
        /// later changes to its elements are seen by Get and Default. Order matters, because
        /// Default falls back to element 0 and Get returns the first match.
        /// </summary>
        static public void Set(Locale[] locales)
        {
            _locales = locales;
        }

        /// <summary>
        /// Discards any locales set earlier and registers only the built-in English set. After
        /// this, Default and Get with any argument return that one instance.
        /// </summary>
        static public void SetDefault()
        {
            Set(new Locale[]
                {
                    CreateDefault()
                });
        }

        /// <summary>
        /// Built-in English texts. Since the initializer runs after the constructor, FormNamePrefix
        /// is "" once this returns. Unset or null fields are reported as null by their properties.
        /// </summary>
        static private Locale CreateDefault()
        {
            // Initializer assignments run in written order. The backing fields are first set to
            // null, and the later form-property setters then overwrite the ones that get
            // templates; for example, _formWelcome ends as "{DeviceModel}_SCD_WELCOME". Templates
            // are stored unsubstituted. FormZipEntry reuses the amount-entry template, and
            // ConfirmCharge keeps a {0} composite-format placeholder.
            return new Locale
                {
                    LocaleId = "en",
                    Welcome = "WELCOME\nPlease wait for cashier",
                    EnterPin = "ENTER PIN",
                    EnterPinCanBypass = "ENTER PIN OR PRESS ENTER TO CONTINUE",
                    EnterPinLast = "ENTER PIN, LAST TRY",
                    EnterPinLastCanBypass = "ENTER PIN OR PRESS ENTER TO CONTINUE, LAST TRY",
                    EnterPinProcessing = "",
                    ConfirmSale = "Sale",
                    ConfirmAuth = "Auth",
                    ConfirmVoid = "Void",
                    ConfirmRefund = "Refund",
                    LoadCardEntry = "Load",
                    ConfirmTotalPrompt = "Confirm Total?",
                    ConfirmSurchargePrompt = "Accept Surcharge?",
                    ProcessingTransaction = "AUTHORIZING\nPLEASE WAIT",
                    RemoveCard = "",
                    ApprovedMessage = "APPROVED",
                    ApprovedPartiallyMessage = "APPROVED\nPARTIALLY",
                    ApprovedAmount = null,
                    DeclinedMessage = "DECLINED",
                    DeclinedAppBlocked = "BLOCKED\nCARD",
                    ReversalApproved = "APPROVED\nVOID",
                    ReversalDeclined = "DECLINED\nVOID",
                    InvalidPin = "INVALID PIN",
                    InvalidPinDecline = "DECLINED\nINVALID PIN",
                    PinTryLimitExceeded = "DECLINED\nPIN TRY LIMIT\nEXCEEDED",
                    TotalRejected = "TOTAL REJECTED\nTRANSACTION\nCANCELLED",
                    ChipDecline = "DECLINED\nBY CHIP",
                    TransactionError = "TRANSACTION\nERROR",
                    VoiceReferralDecline = "DECLINED\nVOICE\nREFERRAL",
                    ConnectionErrorDecline = "DECLINED\nCONNECTION\nERROR",
                    SignatureTimeout = "TRANSACTION\nCANCELLED\nSIGNATURE\nTIMED OUT",
                    SignatureError = "DECLINED\nSIGNATURE\nERROR",
                    ConnectionTimeoutError = "TRANSACTION\nERROR\nCONNECTION\nTIMEOUT",
                    TransactionCancelled = "TRANSACTION\nCANCELLED",
                    TransactionCancelledByAttendant = "TRANSACTION\nCANCELLED",
                    PinEntryTimeout = "TRANSACTION\nCANCELLED\nPIN ENTRY\nTIMED OUT",
                    #region Form Keyed Card

                    KeyedFormsPromptForPan = "ENTER CARD NUMBER",
                    KeyedFormsPromptForExpDate = "ENTER EXPIRY DATE",
                    KeyedFormsPromptForCvv = "ENTER CVV NUMBER",

                    #endregion
                    AllCardTypesDisabled = "CARD\nNOT SUPPORTED",
                    SwipeNotSupported = "ERROR\nSWIPING\nDISABLED",
                    InsertionNotSupported = "ERROR\nINSERTING\nDISABLED",
                    TapNotSupported = "ERROR\nCONTACTLESS\nDISABLED",
                    OtherTipAmount = "OTHER AMOUNT",
                    NoTip = "NO TIP",
                    TipAskPrompt = "Add Tip?",
                    AdditionalTipAskPrompt = "Additional Tip?",
                    TipEntryPrompt = "Enter Tip",
                    CashbackAskPrompt = "Would you like\nCashback?",
                    CashbackEntryPrompt = "Enter Cashback",
                    CashbackName = "Cashback",
                    TipName = "Tip",
                    AdditionalTipName = null,
                    SurchargeName = "Surcharge",
                    ConvFeeName = "Convenience fee",
                    OtherName = "Other",
                    ConfirmCharge = "Accept {0}?",
                    AcceptTotal = "Accept?",
                    CashbackNotSupported = "CANCELLED\nCASHBACK\nNOT SUPPORTED",
                    SignatureRequired = "SIGNATURE\nREQUIRED",

                    SignaturePrompt = "Please sign and tap OK with pen",
                    SignatureEnterOnPos = "Enter Signature on POS",
                    SignaturePromptOnPos = "I agree to pay the above total amount in accordance with my cardholder agreement.",
                    SignaturePromptOnPosButton = "Done",

                    TapNotAccepted = "TAP NOT\nACCEPTED\nINSERT OR SWIPE",
                    EmvTapNotSupported = "TAP NOT\nACCEPTED\nINSERT OR SWIPE",
                    SurchargeNotSupported = "CANCELLED\nSURCHARGE\nNOT SUPPORTED",
                    EnterZipPrompt = "ENTER ZIP",
                    ZipEntryFormat = null,
                    InsertPrompt = "Insert Card",
                    SwipePrompt = "Swipe Card",
                    TapPrompt = "Tap Card",
                    InsertSwipePrompt = "Insert or Swipe\nCard",
                    InsertTapPrompt = "Tap or Insert\nCard",
                    SwipeTapPrompt = "Tap or Swipe\nCard",
                    InsertSwipeTapPrompt = "Tap, Insert\nOr Swipe Card",
                    ButtonOtherAmount = "OTHER",
                    ButtonCredit = "CREDIT",
                    ButtonDebit = "DEBIT",
                    ButtonEbtFood = "EBT FOOD",
                    ButtonEbtCash = "EBT CASH",
                    ButtonLoyalty = "REWARDS",
                    ButtonGift = "GIFT",
                    CashbackSelectPrompt = "Please Select\nCashback Amount",
                    CashbackEntryFormat = null,
                    TipSelectPrompt = "Please Select\nTip Amount",
                    TipEntryFormat = null,
                    CardTypeSelectPrompt = "Please Select\nCard Type",
                    EnterAddressPrompt = null,
                    ChipError = "DECLINED\nCHIP ERROR",
                    WaitCashier = "PLEASE WAIT\nFOR CASHIER",
                    CtlsTxnLimitExceeded = null,
                    GoodCardRead = null,
                    TryAnotherInterface = null,
                    ReaderError = "Reader error",
                    FallbackNotAllowed = "Fallback not allowed",

                    BadCard = "BAD CARD",
                    TooManyBadSwipes = "TOO MANY\nBAD SWIPES",
                    CardRemoved = "CARD REMOVED",
                    TimeoutError = "TIMEOUT",
                    CandidatesListEmpty = "CANDIDATES\nLIST EMPTY",
                    CardNotSupported = "CARD\nNOT SUPPORTED",
                    CardExpired = "CARD\nEXPIRED",
                    CardBlocked = null,
                    ConfirmCardPresent = null,
                    SurchargeRejected = null,
                    ConvFeeRejected = "Convenience fee rejected",
                    PromptPrintCopy = null,

                    _formCardEntry = null,
                    _formCancelYesNoAsk = null,
                    _formSelectButtons = null,
                    _formAmountEntry = null,
                    _formConfirmAmount = null,
                    _formConfirmTotalAmount = null,
                    _formSignature = null,
                    _formSingleLine = null,
                    _formFourLines = null,
                    _formWelcome = null,
                    _formStartup = null,
                    _formCardType = null,
                    _formCashback = null,
                    _formCashbackOther = null,
                    _formTipEntry = null,
                    _formTipEntryOther = null,
                    _formAddressEntry = null,
                    _formZipEntry = null,


                    FormCardEntry = null,
                    PosProcessing = "Authorizing",
                    PosPinEntry = "PIN Entry",
                    PosPinReentry = "PIN Reentry",
                    PosPinReentryLastTry = "PIN Reentry, Last Try",
                    PosPinInvalid = "Invalid PIN",
                    PosPinOnline = "PIN Entered",
                    PosPinOffline = "PIN OK",
                    PosPinBypassed = "PIN Bypassed",
                    PosPinError = "PIN Error",
                    PosApproved = "Approved",
                    PosApprovedPartially = "Approved Partially",
                    PosDeclined = "Declined",
                    PosDeclinedByChip = "Declined by chip",
                    PosDeclinedByChipReversalFailed = "Declined by chip, reversal failed",
                    PosDeclinedPinTryLimit = "Declined. PIN Try Limit Exceeded",
                    PosDeclinedInvalidPin = "Declined. Invalid PIN",
                    PosDeclinedConnectionError = "Declined, connection error",
                    PosDeclinedConnectionErrorReversalFailed = "Declined, connection error. Reversal failed",
                    PosDeclinedReferral = "Declined. Voice Referral",
                    PosDeviceConnectionLost = "Device connection lost",
                    PosSignatureEntry = "Signature",
                    PosCardTypeEntry = "Card type entry",
                    PosKeyedCardEntry = "Keyed card entry",
                    PosZipEntry = "ZIP entry",
                    PosAddressEntry = "Address entry",
                    PosSwipeFallbackTech = "Swipe Card, Fallback Tech",
                    PosSwipeFallbackMsr = "Swipe Card, Fallback MSR",
                    PosConfirmTotal = "Confirm Total",
                    PosTotalRejected = "Total amount rejected",
                    PosConfirmSurcharge = "Confirm Surcharge",
                    PosConfirmConvenienceFee = "Confirm convenience fee",
                    PosCashbackEntry = "Cashback Entry",
                    PosTipEntry = "Tip Entry",
                    PosRemoveCard = "Remove Card",
                    PosCompletingTransaction = "Completing Transaction",
                    PosChipError = "Declined, Chip Error",
                    PosPinEntryTimeout = "PIN Entry Timeout",
                    PosWaitCashier = "Waiting for the Amount",
                    PosStartingTransaction = "Starting transaction",
                    PosTransactionCompleted = "Transaction completed",
                    PosWaitingCardEntry = "Reading Card",
                    PosDeclinedAppBlocked = "Card application blocked",
                    PosBadCard = "Bad card",
                    PosTooManyBadSwipes = "Too many bad swipes",
                    PosCardRemoved = "Card removed",
                    PosTimeoutError = "Timeout",
                    PosCandidatesListEmpty = "Candidates list empty",
                    PosTransactionCancelled = "Transaction cancelled",
                    PosTransactionCancelledOrTimeout = "Cancelled or timed out",
                    PosTransactionCancelledByCustomer = "Cancelled by customer",
                    PosTransactionCancelledByAttendant = "Cancelled by attendant",
                    PosCardNotSupported = "Card not supported",
                    PosCardExpired = "Card expired",
                    PosCtlsTxnLimitExceeded = "Contactless transaction limit exceeded",
                    PosCashbackNotSupported = "Cashback is not supported for the card",
                    PosSurchargeOnContactless = "Cannot apply surcharge to a contactless tap",
                    PosConvenienceFeeOnContactless = "Cannot apply convenience fee to a contactless tap",
                    PosCashbackOnHealthCard = "Cashback is not allowed on the health card",
                    PosTipOnHealthCard = "Tip is not allowed on the health card",
                    PosSurchargeOnHealthCard = "Surcharge is not allowed on the health card",
                    PosTransactionError = "Transaction failed",
                    PosReaderError = "Reader error",
                    PosTapNotSupported = "Tap not supported",
                    PosApplicationBlocked = "Card app blocked",
                    PosContactlessError = "Contactless error",
                    PosPdolRequired = "PDOL error",
                    PosTryAnotherInterface = "Try another entry mode",
                    PosDeclinedByTerminal = "Declined by terminal",
                    PosCardEntryError = "Card entry error",
                    PosInvalidCardData = "Invalid card data",
                    PosCardBlocked = "Card blocked",
                    PosBadCardRead = "Bad card read",
                    PosSurchargeRejected = "Surcharge rejected",
                    PosConvFeeRejected = "Convenience fee rejected",
                    PosConfirmCardPresent = "Confirm if card is present",
                    PosEncryptionError = "Encryption failed",
                    PosFallbackNotAllowed = "Fallback not allowed",
                    PosConcurrentTransactionError = "Unable to initiate new transaction, another transaction in progress",
                    BadCardRead = "Bad card read",
                    ChipCardSwiped = "Chip card swiped",
                    #region Forms paths
                    FormCancelYesNoAsk = "{DeviceModel}_SCD_YES_NO_CANCEL",
                    FormSelectButtons = "{DeviceModel}_SCD_BTN_SELECT",
                    FormAmountEntry = "{DeviceModel}_SCD_AMT_ENTRY",
                    FormZipEntry = "{DeviceModel}_SCD_AMT_ENTRY",
                    FormConfirmAmount = "{DeviceModel}_SCD_CONFIRM",
                    FormConfirmTotalAmount = "{DeviceModel}_SCD_TOTAL_CONFIRM",
                    FormSignature = "{DeviceModel}_SCD_FASIGN",
                    FormSingleLine = "FORM_2LINE20_{DeviceModel}",
                    FormSeveralLines = "FORM_4LINE20_{DeviceModel}",
                    FormWelcome = "{DeviceModel}_SCD_WELCOME",
                    FormStartup = "{DeviceModel}_SCD_STARTUP",
                    FormCardType = null,
                    FormCashback = null,
                    FormCashbackOther = null,
                    FormTipEntry = null,
                    FormTipEntryOther = null,
                    FormAddressEntry = null

                    #endregion
                };
        }
        #endregion
    }
}
