/*
 * Numbers each parameter of the unified interface messages. A member's int value, not its
 * position, identifies it, so members can be reordered freely, but changing a value changes which
 * parameter it denotes. Names read as the command, then REQ or RES (one group uses RBA), then the
 * field. The numbering has gaps, for example 6 and 7. An int taken from a gap still casts to
 * ParameterId without error, but it matches no member, so Enum.IsDefined returns false and
 * ToString gives the bare number. Declaration order often differs from value order, and
 * Enum.GetValues lists members by value.
 */
namespace TaldeTo.Devices
{
    /// <summary>
    /// List of Unified Interface Message Parameters.
    /// </summary>
    public enum ParameterId
    {
        /// <summary>
        /// The Offline and Online groups take 0 through 5; 6 and 7 have no member, and the payment
        /// type fields start at 8.
        /// </summary>
        OfflineREQReasonCode = 0,
        OfflineRESReasonCode = 1,
        OnlineREQAppId = 2,
        OnlineREQParamId = 3,
        OnlineRESAppId = 4,
        OnlineRESParamId = 5,
        /// <summary>
        /// Payment type request fields 8 to 10 and response fields 11 to 13 mirror each other:
        /// force type, type and amount.
        /// </summary>
        PaymentTypeREQForceType = 8,
        PaymentTypeREQType = 9,
        PaymentTypeREQAmount = 10,
        PaymentTypeRESForceType = 11,
        PaymentTypeRESType = 12,
        PaymentTypeRESAmount = 13,
        /// <summary>
        /// The unit data response fields cover every value from 14 to 37, though not in declaration
        /// order.
        /// </summary>
        UnitDataRESManufacturer = 14,
        UnitDataRESDevice = 15,
        UnitDataRESUnitSerialNumber = 16,
        /// <summary>
        /// Value 27 is declared here, between 16 and 17, but Enum.GetValues sorts by value and
        /// lists it after 26, the battery charge status.
        /// </summary>
        UnitDataRESManufacturerSerialNumber = 27,
        UnitDataRESRAMSize = 17,
        UnitDataRESFlashSize = 18,
        UnitDataRESDigitizerVersion = 19,
        UnitDataRESSecurityModuleVersion = 20,
        UnitDataRESOSVersion = 21,
        UnitDataRESApplicationVersion = 22,
        UnitDataRESEFTLVersion = 23,
        UnitDataRESEFTPVersion = 24,
        UnitDataRESMobDevBatteryLevel = 25,
        UnitDataRESMobDevBatteryChargeStatus = 26,
        UnitDataRESEMVKernelType = 28,
        UnitDataRESEMVEngineKernelType = 29,
        UnitDataRESContactlessDiscoverKernelType = 30,
        /// <summary>
        /// ExpressPay V2 has 32 and V3 has 31, so by value V3 comes before V2 even though it is
        /// declared after it.
        /// </summary>
        UnitDataRESContactlessExpressPayV2KernelType = 32,
        UnitDataRESContactlessExpressPayV3KernelType = 31,
        UnitDataRESContactlessPaypassV3KernelType = 33,
        UnitDataRESContactlessPaypassV3AppType = 34,
        UnitDataRESContactlessVisaPaywaveKernelType = 35,
        UnitDataRESContactlessInteracKernelType = 36,
        UnitDataRESContactlessInterfaceIsSupported = 37,
        /// <summary>
        /// Health status uses only 38 and 55; values 39 to 54 and 56 to 68 have no member.
        /// </summary>
        HealthStatREQRequestType = 38,
        HealthStatRESManufactureDate = 55,
        CardStatusREQEnablePaymentArray = 69,
        /// <summary>
        /// CardStatusRESCardStatus takes 73 although it is declared before the response fields 70
        /// to 72, which follow the request field 69.
        /// </summary>
        CardStatusRESCardStatus = 73,
        CardStatusRESCardType = 70,
        CardStatusRESMsgVersion = 71,
        CardStatusRESTransactionType = 72,
        /// <summary>
        /// The hard reset and status fields run from 74 to 79 in declaration order.
        /// </summary>
        HardResetREQClearLineDisplay = 74,
        HardResetRESDestination = 75,
        StatusREQGetCurrentFormName = 76,
        StatusRESStatusIndicator = 77,
        StatusRESCurrentDisplayText = 78,
        StatusRESCurrentFormName = 79,
        AccountREQAccountNumber = 80,
        /// <summary>
        /// The CVV separator is 83, declared between 80 and 81; the account request fields cover 80
        /// to 84 and the status response is 85.
        /// </summary>
        AccountREQCVVSeparator = 83,
        AccountREQExpDate = 81,
        AccountREQDiscretionaryData = 82,
        AccountREQCVVNumber = 84,
        AccountRESStatus = 85,
        /// <summary>
        /// Amount uses 86 and transaction type uses 88; 87 has no member, and soft reset takes 89.
        /// </summary>
        AmountREQAmount = 86,
        TransactionTypeREQTransactionType = 88,
        SoftResetREQResetType = 89,
        /// <summary>
        /// Signature jumps from 89 up to 126 through 129, and each pair is declared in reverse
        /// value order: 127 before 126, and 129 before 128.
        /// </summary>
        SignatureREQFormName = 127,
        SignatureREQPromptIndex = 126,
        SignatureRESKey = 129,
        SignatureRESStatus = 128,
        /// <summary>
        /// Numeric input occupies 130 to 137 and application id takes 138 and 139; 140 to 148 have
        /// no member.
        /// </summary>
        NumericInputREQDisplayChar = 130,
        NumericInputREQMinInputLength = 131,
        NumericInputREQMaxInputLength = 132,
        NumericInputREQPromptIndex = 133,
        NumericInputREQFormatSpecifier = 134,
        NumericInputREQFormSpecificIndex = 135,
        NumericInputRESExitType = 136,
        NumericInputRESInputData = 137,
        ApplicationIdRESApplicationName = 138,
        ApplicationIdRESApplicationVersion = 139,
        FormEntryREQFormNumber = 149,
        FormEntryREQTypeOfElement = 150,
        FormEntryREQTextElementId = 151,
        FormEntryREQPromptIdx = 152,
        FormEntryREQButtonId = 153,
        FormEntryREQButtonState = 154,
        FormEntryRESExitType = 155,
        FormEntryRESKeyId = 156,
        FormEntryRESButtonId = 157,
        FormEntryRESButtonState = 158,
        /// <summary>
        /// Terms and conditions uses 159 to 164, and alpha input starts at 168, leaving 165 to 167
        /// without a member.
        /// </summary>
        TermsAndConditionsREQSignatureOnAccept = 159,
        TermsAndConditionsREQTextNumber = 160,
        TermsAndConditionsREQSignaturePromptIdx = 161,
        TermsAndConditionsREQFormInfo = 162,
        TermsAndConditionsRESSignatureOnAccept = 163,
        TermsAndConditionsRESKeyPressed = 164,
        AlphaInputREQDisplayChar = 168,
        AlphaInputREQMinInputLength = 169,
        AlphaInputREQMaxInputLength = 170,
        AlphaInputREQPromptIndex = 171,
        AlphaInputREQFormatSpecifier = 172,
        AlphaInputREQFormSpecificId = 173,
        AlphaInputRESExitType = 174,
        AlphaInputRESInputData = 175,
        /// <summary>
        /// Set variable takes 176 to 178 and get variable takes 181 to 184; 179 and 180 have no
        /// member. The next declared value is 387, while card reading at 204 is declared further
        /// down.
        /// </summary>
        SetVariableREQResponseType = 176,
        SetVariableREQVariableId = 177,
        SetVariableREQVariableData = 178,
        GetVariableREQVariableId = 181,
        GetVariableRESStatus = 182,
        GetVariableRESVariableId = 183,
        GetVariableRESVariableData = 184,
        /// <summary>
        /// The EMV groups span 387 to 497 in blocks of status, packet number and packet type, and
        /// some blocks add an EMV tag or command fields.
        /// </summary>
        EMVInitiationREQStatus = 387,
        EMVInitiationREQCurrentPacketNbr = 388,
        EMVInitiationREQPacketType = 389,
        EMVInitiationREQUpdateStepList = 390,
        EMVInitiationREQSuspendStepList = 391,
        EMVInitiationREQResendTimer = 392,
        EMVInitiationREQEMVTag = 393,
        EMVInitiationRESStatus = 394,
        EMVInitiationRESCurrentPacketNbr = 395,
        EMVInitiationRESPacketType = 396,
        EMVStatusREQStatus = 397,
        EMVStatusREQCurrentPacketNbr = 398,
        EMVStatusREQPacketType = 399,
        EMVStatusREQUpdateStepList = 400,
        EMVStatusREQSuspendStepList = 401,
        EMVStatusREQResendTimer = 402,
        EMVStatusRESStatus = 403,
        EMVStatusRESCurrentPacketNbr = 404,
        EMVStatusRESPacketType = 405,
        EMVStatusRESTransactionCode = 406,
        EMVStatusRESF1ChipCard = 407,
        EMVStatusRESF2EMVStarted = 408,
        EMVStatusRESF3EMVCompleted = 409,
        EMVStatusRESF4LanguageSelected = 410,
        EMVStatusRESF5AppSelected = 411,
        EMVStatusRESF6AppConfirmed = 412,
        EMVStatusRESF7RewardReqReceived = 413,
        EMVStatusRESF8PaymentTypeReceived = 414,
        EMVStatusRESF9AmountConfirmed = 415,
        EMVStatusRESF10LastPinTry = 416,
        EMVStatusRESF11OfflinePinEntered = 417,
        EMVStatusRESF12AccountTypeSelected = 418,
        EMVStatusRESF13AuthReqSent = 419,
        EMVStatusRESF14AuthResReceived = 420,
        EMVStatusRESF15ConfirmationResSent = 421,
        EMVStatusRESF16TransactionCancelled = 422,
        EMVStatusRESF17CardCannotRead = 423,
        EMVStatusRESF18CardOrAppBlocked = 424,
        EMVStatusRESF19ErrorDetected = 425,
        EMVStatusRESF20PrematureCardRemoval = 426,
        EMVStatusRESF21CardNotSupported = 427,
        EMVStatusRESF22MACVerification = 428,
        EMVStatusRESF23PostConfirmStartToWait = 429,
        EMVStatusRESF24SignatureRequest = 430,
        EMVStatusRESF25TransactionPreparationSent = 431,
        EMVStatusRESF26EMVFlowSuspended = 432,
        EMVStatusRESF27OnlinePinRequested = 433,
        EMVStatusRESF28CurrentEMVStep = 434,
        /// <summary>
        /// Because members exist for 435 and 436, those values print as names and pass
        /// Enum.IsDefined, and the EMV cashback field keeps 437.
        /// </summary>
        EMVStatusRESF29Reserved = 435,
        EMVStatusRESF30Reserved = 436,
        EMVStatusRESF31EMVCashback = 437,
        EMVStatusRESF32ContactlessStaus = 438,
        EMVStatusRESF33ContactlessError = 439,
        /// <summary>
        /// The EMV tag field here is 443, yet it is declared ahead of the status, packet number and
        /// packet type fields at 440 to 442.
        /// </summary>
        EMVTransactionPreparationResponseRESEMVTag = 443,
        EMVTransactionPreparationResponseRESStatus = 440,
        EMVTransactionPreparationResponseRESCurrentPacketNbr = 441,
        EMVTransactionPreparationResponseRESPacketType = 442,
        EMVAuthorizationRequestREQStatus = 444,
        EMVAuthorizationRequestREQCurrentPacketNbr = 445,
        EMVAuthorizationRequestREQPacketType = 446,
        EMVAuthorizationRequestREQEMVTag = 447,
        /// <summary>
        /// The three RBA fields, 452 to 454, are declared before the RES fields 448 to 451,
        /// although they follow them by value.
        /// </summary>
        EMVAuthorizationResponseRBAStatus = 452,
        EMVAuthorizationResponseRBACurrentPacketNbr = 453,
        EMVAuthorizationResponseRBAPacketType = 454,
        EMVAuthorizationResponseRESStatus = 448,
        EMVAuthorizationResponseRESCurrentPacketNbr = 449,
        EMVAuthorizationResponseRESPacketType = 450,
        EMVAuthorizationResponseRESEMVTag = 451,
        /// <summary>
        /// The confirmation fields 455 to 458 are response only; 459 to 464 have no member before
        /// terminal capabilities starts.
        /// </summary>
        EMVAuthorizationConfirmationRESStatus = 455,
        EMVAuthorizationConfirmationRESCurrentPacketNbr = 456,
        EMVAuthorizationConfirmationRESPacketType = 457,
        EMVAuthorizationConfirmationRESEMVTag = 458,
        /// <summary>
        /// The terminal capabilities request fields take 469 to 472, which is above the response
        /// fields 465 to 468 declared after them.
        /// </summary>
        EMVTerminalCapabilitiesREQStatus = 469,
        EMVTerminalCapabilitiesREQCurrentPacketNbr = 470,
        EMVTerminalCapabilitiesREQPacketType = 471,
        EMVTerminalCapabilitiesREQEMVTag = 472,
        EMVTerminalCapabilitiesRESStatus = 465,
        EMVTerminalCapabilitiesRESCurrentPacketNbr = 466,
        EMVTerminalCapabilitiesRESPacketType = 467,
        EMVTerminalCapabilitiesRESEMVTag = 468,
        /// <summary>
        /// The set and get tag data fields run from 481 to 497 without gaps; 473 to 480 have no
        /// member.
        /// </summary>
        EMVSetTagDAtaREQStatus = 481,
        EMVSetTagDAtaREQCurrentPacketNbr = 482,
        EMVSetTagDAtaREQPacketType = 483,
        EMVSetTagDAtaREQCommandType = 484,
        EMVSetTagDAtaREQTagList = 485,
        EMVSetTagDAtaRESStatus = 486,
        EMVSetTagDAtaRESCurrentPacketNbr = 487,
        EMVSetTagDAtaRESPacketType = 488,
        EMVGetTagDAtaREQStatus = 489,
        EMVGetTagDAtaREQCurrentPacketNbr = 490,
        EMVGetTagDAtaREQPacketType = 491,
        EMVGetTagDAtaREQCommandType = 492,
        EMVGetTagDAtaREQTagList = 493,
        EMVGetTagDAtaRESStatus = 494,
        EMVGetTagDAtaRESCurrentPacketNbr = 495,
        EMVGetTagDAtaRESPacketType = 496,
        EMVGetTagDAtaRESEMVTag = 497,
        /// <summary>
        /// The card read fields sit at 204 to 219, below every EMV value, so declaration order and
        /// value order differ most here.
        /// </summary>
        CardReadREQParseFlag = 204,
        CardReadREQMSRFlag = 205,
        CardReadREQContactlessFlag = 206,
        CardReadREQSMCFlag = 207,
        CardReadRESSource = 208,
        CardReadRESEncryption = 209,
        CardReadRESTrack1Status = 210,
        CardReadRESTrack2Status = 211,
        CardReadRESTrack3Status = 212,
        CardReadRESTrack1 = 213,
        CardReadRESTrack2 = 214,
        CardReadRESTrack3 = 215,
        CardReadRESPAN = 216,
        CardReadRESMaskedPAN = 217,
        CardReadRESExpirationDate = 218,
        CardReadRESAccountName = 219,
        /// <summary>
        /// Authorization requests use 226 to 244 and responses use 220 to 225, so the response
        /// block comes before the requests by value.
        /// </summary>
        AuthorizationREQAcquiringBank = 226,
        AuthorizationREQMerchantId = 227,
        AuthorizationREQStoreId = 228,
        AuthorizationREQPinPadId = 229,
        AuthorizationREQIndustry = 230,
        AuthorizationREQCountryOrCurrencyType = 231,
        AuthorizationREQZipCode = 232,
        AuthorizationREQTimeZoneDifferenceFromGMT = 233,
        AuthorizationREQTransactionCode = 234,
        AuthorizationREQPinPadSerialNumber = 235,
        AuthorizationREQPOSTransactionNumber = 236,
        AuthorizationREQAccountDataSource = 237,
        AuthorizationREQMagSwipeInfo = 238,
        /// <summary>
        /// Transaction amount is 244, the highest request value, though it is declared before the
        /// PIN fields 239 to 243.
        /// </summary>
        AuthorizationREQTransactionAmount = 244,
        AuthorizationREQPINLength = 239,
        AuthorizationREQPINEncriptedBlock = 240,
        AuthorizationREQPINKeySetIdentifier = 241,
        AuthorizationREQPINDeviceId = 242,
        AuthorizationREQPINEncriptionCounter = 243,
        AuthorizationRESPinPadSerialNumber = 220,
        AuthorizationRESPOSTransactionNumber = 221,
        AuthorizationRESResponseCode = 222,
        AuthorizationRESApprovalCode = 223,
        AuthorizationRESTodaysDate = 224,
        AuthorizationRESPromptIndexNumber = 225,
        /// <summary>
        /// Device discovery uses 252, 254 and 255, with 245 to 251 and 253 left without a member;
        /// the IP address at 255 is declared before the MAC address at 254.
        /// </summary>
        DiscoverDevicesREQAction = 252,
        DiscoverDevicesRESIPAddress = 255,
        DiscoverDevicesRESMacAddress = 254,
        /// <summary>
        /// Configuration write uses 256 to 259 and configuration read uses 260 to 265, with read
        /// status 262 declared last.
        /// </summary>
        ConfigurationWriteREQGroupNumber = 256,
        ConfigurationWriteREQIndexNumber = 257,
        ConfigurationWriteREQData = 258,
        ConfigurationWriteRESStatus = 259,
        ConfigurationReadREQGroupNumber = 260,
        ConfigurationReadREQIndexNumber = 261,
        ConfigurationReadRESGroupNumber = 263,
        ConfigurationReadRESIndexNumber = 264,
        ConfigurationReadRESData = 265,
        ConfigurationReadRESStatus = 262,
        /// <summary>
        /// The file write request fields run from 266 to 273; 274 has no member, and the responses
        /// take 275 and 276.
        /// </summary>
        FileWriteREQRecordType = 266,
        FileWriteREQEncodingFormat = 267,
        FileWriteREQSegmentNumber = 268,
        FileWriteREQReserved = 269,
        FileWriteREQUnpackFlag = 270,
        FileWriteREQFastDownload = 271,
        FileWriteREQFileName = 272,
        FileWriteREQFileData = 273,
        FileWriteRESStatus = 275,
        FileWriteRESFileLength = 276,
        /// <summary>
        /// Update form element uses 284 to 286, with 277 to 283 left without a member; the largest
        /// value in the enum is 497, not these.
        /// </summary>
        UpdateFormElementREQElementTypeToChange = 284,
        UpdateFormElementREQIdOfFieldToChange = 285,
        UpdateFormElementREQNewFieldData = 286,
    }
}
