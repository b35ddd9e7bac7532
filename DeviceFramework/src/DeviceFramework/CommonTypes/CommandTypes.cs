/*
 * Enumerations for command status and for card, encryption, Cvm, PIN, host and transaction
 * outcomes. Several are byte-backed with explicit values, so a raw byte can be cast straight to a
 * member.
 */
namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Processing is the first member and so the default; ICommand.SetFinalized takes one of these
    /// as its final status.
    /// </summary>
    public enum CommandStatusType
    {
        Processing,
        Completed,
        Cancelled,
        CancelledByAttendant,
        InvalidResponse,
        InternalFailure,
        Rejected,
        NoResponse,
        ConnectionLost,
        InvalidRequest,
    }

    public enum CidType
    {
        TC,
        AAC,
        ARQC,
        RFU,
    }

    public enum CidAdviceType
    {
        None,
        NoInformationGiven,
        ServiceNotAllowed,
        PinTryLimitExceeded,
        IssuerAuthFailed,
        RFU
    }

    /// <summary>
    /// NoEncryption, VSP and PKI take 0 to 2, and VSD is pinned to 5. Each later member counts up
    /// from 5, so the last member is 15, while 3 and 4 have no name.
    /// </summary>
    public enum EncryptionType
    {
        NoEncryption,
        VSP,
        PKI,
        VSD = 5,
        IngenicoTDES,
        IngenicoOnGuard,
        Unknown,
        IDTechTDES,
        IDTechAES,
        IDTechTransArmor,
        IDTechVoltage,
        IDTechVisaFPE,
        IDTechVerifoneFPE,
        IDTechTransArmorTDESDUKPT
    }

    public enum EncryptionDataType
    {
        Unknown,
        TrackData,
        EmvData,
        ManualEntryData
    }

    public enum FallbackType
    {
        None,
        FallbackTech,
        FallbackMSR
    }

    public enum TechnologyType
    {
        Chip,
        MagneticStripe,
    }

    public enum CardEntryMode
    {
        Unknown,
        ContactEmv,
        Msr,
        Keyed,
        ContactlessEmv,
        ContactlessMsd,
    }

    public enum Brand
    {
        Default,
        Visa,
        Mastercard,
        Amex,
        Discover,
        JCB,
        UnionPay,
        DNA,
        Interac,
    }

    public enum CardType
    {
        Undefined,
        Credit,
        Debit,
        Gift,
        Loyalty,
        Dual,
        EbtFood,
        EbtCash,
    }

    /// <summary>
    /// Values are implicit, so Error is 0 and the default; adding a member anywhere but the end
    /// renumbers every member after it.
    /// </summary>
    public enum CardReadResultType
    {
        Error,
        Success,
        DeclinedByTerminal,
        CardBlocked,
        ApplicationBlocked,
        ChipReaderFailure,
        BadCardRead,
        BadCard,
        BadTrackData,
        CardNotSupported,
        CandidatesListEmpty,
        TooManyBadSwipes,
        CardRemoved,
        ContactlessError,
        CancelledByCustomer,
        CancelledByAttendant,
        TimedOut,
        PdolRequired,
        CardExpired,
        ContactlessLimitExceeded,
        TryAnotherInterface,
        EncryptionError,
        QuickChipFallback,
        FallbackTech,
        FallbackMsr,
        ChipCardSwiped,
        FallbackNotAllowed,
    }

    public enum PinRequirementsType
    {
        PinNotRequired,
        PinRequired,
        PromptPinIfPed
    }

    /// <summary>
    /// The byte backing lets a raw byte cast straight to a member: (TransType)0x20 is Refund, while
    /// a byte with no member, such as 0x01, still casts but has no name.
    /// </summary>
    public enum TransType : byte
    {
        Sale = 0x00,
        Refund = 0x20,
        Cashback = 0x09,
        VoidSale = 0x22,    //void of a SALE because Amex defines things a little different
        VoidRefund = 0x02,  //void of a REFUND
        Disabled = 0xFF
    }

    /// <summary>
    /// Unknown is 0xFF even though it is listed first, so default(CvmConditionType) is Always
    /// (0x00), not Unknown.
    /// </summary>
    public enum CvmConditionType : byte
    {
        Unknown = 0xFF,
        Always = 0x00,
        UnattendedCash = 0x01,
        NotCashOrCashback = 0x02,
        CvmSupportedByTerminal = 0x03,
        ManualCash = 0x04,
        PurchaseWithCashback = 0x05,
        CurrencyMatchAppAndUnderX = 0x06,
        CurrencyMatchAppAndOverX = 0x07,
        CurrencyMatchAppAndUnderY = 0x08,
        CurrencyMatchAppAndOverY = 0x09
    }

    /// <summary>
    /// Likewise, default(CvmMethodType) is FailCvm, since Unknown is 0xFF and FailCvm is 0x00.
    /// </summary>
    public enum CvmMethodType : byte
    {
        Unknown = 0xFF,
        FailCvm = 0x00,
        PinByIccPlain = 0x01,
        PinOnlineEnciphered = 0x02,
        PinByIccPlainAndSig = 0x03,
        PinByIccEnciphered = 0x04,
        PinByIccEncipheredAndSig = 0x05,
        Signature = 0x1E,
        NoCvm = 0x1F,
        NotPerformed = 0x3F,
    }

    /// <summary>
    /// Here Unknown is 0x00, so unlike the two enums above, an unset value reads as Unknown.
    /// </summary>
    public enum CvmResultCodeType : byte
    {
        Unknown = 0x00,
        Failed = 0x01,
        Successful = 0x02
    }

    /// <summary>
    /// Implicit values run from 0 to 4, so the default is PinSuccess and Unknown is 4.
    /// </summary>
    public enum PinResultType : byte
    {
        PinSuccess,
        PinNotEntered,
        PinFailed,
        PinBypassed,
        Unknown
    }

    /// <summary>
    /// HostAuthorized is 0 and therefore the default.
    /// </summary>
    public enum HostDecision : byte
    {
        HostAuthorized,
        HostDeclined,
        FailedToConnect,
        UnableToConnectForceDeclineAAC,
    }

    /// <summary>
    /// Undefined is 0, so an unset result reads as Undefined.
    /// </summary>
    public enum TransactionResult
    {
        Undefined,
        Approved,
        ApprovedPartially,
        Declined,
        Error,
        InvalidPin,
        PinTryExceeded,
        UnableToConnect,
        VoiceReferral,
        DeclinedByChip,
        ApprovedByChip
    }

    public enum ReceiptType
    {
        DoNotPrint,
        PrintCustomerCopy,
        PrintCustomerAndMerchantCopies
    }

    public enum AllowedServicesType
    {
        NoRestrictions,
        GoodsAndServicesOnly,
        ATMOnly,
        CashOnly,
        Other,
    }

    public enum InterchangeType
    {
        International,
        National,
        Private,
        Test,
        Other,
    }

    public enum AuthProcessingType
    {
        Normal,
        Issuer,
        IssuerWithExceptions,
        Other,
    }

    /// <summary>
    /// Values are pinned at 0 to 2, so they stay fixed if members are reordered.
    /// </summary>
    public enum MerchantDecisionType : byte
    {
        RequestTC = 0,
        ForceOnline = 1,
        ForceDeclineAAC = 2,
    }

    public enum ContactlessType
    {
        None,
        EMV,
        MSD,
    }

    public enum CountType
    {
        Bytes,
        HexBytes,
        Elements,
    }
}
