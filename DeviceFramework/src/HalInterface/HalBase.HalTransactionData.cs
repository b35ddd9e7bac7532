/*
 * Turns a device transaction request and its config into one settings object that HalBase can work
 * from, plus a few small data carriers. Each HalTransactionData constructor reads config flags and
 * request strings into booleans and decimal amounts, then runs the shared surcharge and
 * convenience-fee rules in SetCharges. Neither constructor throws: a problem is reported by
 * setting ErrorMessage and returning early, so callers must check ErrorMessage before using the
 * object. For deferred amounts, UpdateAmounts later changes the amounts and charge flags on the
 * same instance. ToString returns either the error or a dump of the resolved settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDeviceAsync, ITaldeToDevice, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        public partial class HalTransactionData : TransactionData, IDisposable
        {
            /// <summary>
            /// Constructor for ITaldeToDevice initiateTransaction
            /// </summary>
            /// <param name="cfg"></param>
            /// <param name="request"></param>
            /// <param name="config"></param>
            public HalTransactionData(DeviceTransactionConfig cfg, DeviceTransactionRequest request, Configuration config, Func<string, Task> statusCallback, ILogger log)
            {
                // Every exception in the body, including parse failures from StringToDecimal, is
                // caught below and stored in ErrorMessage, so a failed build leaves a partly set
                // object rather than throwing.
                try
                {
                    Log = log;
                    Request = request;

                    // The unattended setting overrides the cashback flag here. Deferred amounts
                    // can also clear it further down.
                    IsCashbackEnabled = cfg.cfg_cashback.IsSet() && !config.TransConfig.IsUnattended; // cashback cannot be used while unattended is on
                    IsConfirmTotal = cfg.cfg_totals.IsSet();
                    IsAskForTip = cfg.cfg_tip.IsSet();
                    IsQuickChipEnabled = cfg.cfg_quickchip.IsSet();
                    IsSurchargeEnabled = cfg.cfg_surcharge.IsSet();
                    IsConvFeeEnabled = cfg.cfg_convenienceFee.IsSet();
                    IsCreditEnabled = cfg.cfg_credit.IsSet();
                    IsDebitEnabled = cfg.cfg_PINdebit.IsSet();
                    IsGiftCardEnabled = cfg.cfg_gift.IsSet();
                    IsLoyaltyCardEnabled = cfg.cfg_loyalty.IsSet();
                    IsEncryptionRequired = cfg.cfg_requireEncryption.IsSet();
                    IsSignatureEnabled = cfg.cfg_signature.IsSet();
                    // EMV stays on only if the transaction config allows it and the device config
                    // does not set DisableEmvEntry. A missing DeviceConfig counts as not disabled.
                    IsEmvEnabled = cfg.cfg_emvEnabled.IsSet() && (config.DeviceConfig == null || !config.DeviceConfig.DisableEmvEntry);
                    IsMsrEnabled = cfg.cfg_swipeEnabled.IsSet();
                    IsDeferredAmounts = cfg.cfg_deferredAmount.IsSet();
                    // The flag comes from the request's industry_specifics dictionary, not from
                    // the config. A null dictionary or a missing key leaves it false.
                    IsVoidNeedCardEntry = request.industry_specifics != null && request.industry_specifics.ContainsKey("void_need_card_entry") && request.industry_specifics["void_need_card_entry"].IsSet();

                    // This must run before SetCharges and GetContactlessMode, because both read
                    // IsQuickChipEnabled and IsCashbackEnabled. As a result, a deferred-amount
                    // transaction always reaches them with QuickChip on and cashback off.
                    if (IsDeferredAmounts)
                    {
                        IsCashbackEnabled = false; // requires Amounts be known at time of call.
                        IsQuickChipEnabled = true;
                    }

                    // A null or non-integer cfg_receipt gives default(ReceiptType). Any integer is
                    // cast as it is, so "2" becomes (ReceiptType)2 even if no named member has
                    // that value.
                    Receipt = int.TryParse(cfg.cfg_receipt, NumberStyles.Integer, CultureInfo.InvariantCulture, out var outNum) ? (ReceiptType) outNum : default(ReceiptType);


                    // Each EBT flag is a case-insensitive substring test, so "cb,FS" turns on cash
                    // benefits and food stamps and leaves cash disbursement off. A blank value
                    // leaves all three flags at their defaults.
                    if (!string.IsNullOrWhiteSpace(cfg.cfg_EBT))
                    {
                        IsEbtCashBenefitsEnabled = cfg.cfg_EBT.Contains("CB", StringComparison.OrdinalIgnoreCase);
                        IsEbtCashDisbursementEnabled = cfg.cfg_EBT.Contains("CD", StringComparison.OrdinalIgnoreCase);
                        IsEbtFoodStampsEnabled = cfg.cfg_EBT.Contains("FS", StringComparison.OrdinalIgnoreCase);
                    }

                    TransactionType = (request.transtype != null) ? request.transtype.ToLower() : "";
                    // Both early returns leave the amounts, charges and StatusUpdate unassigned.
                    if (TransactionType == "")
                    {
                        ErrorMessage = "Transaction type has not been specified";
                        return;
                    }
                    if (string.IsNullOrEmpty(request.username))
                    {
                        ErrorMessage = "Credentials has not been specified";
                        return;
                    }

                    var amount = request.amount;
                    // A blank amount with QuickChip on becomes a 1.00 placeholder, because the
                    // real amount can arrive later through UpdateAmounts. In any other case the
                    // amount is parsed as required, with two decimals.
                    RequestAmount = string.IsNullOrWhiteSpace(amount) && IsQuickChipEnabled ? 1.00M : amount.StringToDecimal(2, "'amount'", true).Value;
                    NoSignatureThreshold = DataConverters.StringToDecimal(cfg.cfg_NOCVM_SignatureThreshold, 2, "'cfg_NOCVM_SignatureThreshold'");
                    RequestTipAmount = DataConverters.StringToDecimal(request.gratuity, 2, "'gratuity'");
                    // A zero gratuity is stored as null, so "0.00" counts the same as no tip in
                    // later sums and shows as "N/A" in ToString.
                    if (RequestTipAmount.HasValue && RequestTipAmount == 0)
                        RequestTipAmount = null;

                    // SetCharges fills RequestSurchargeAmount and RequestConvFeeAmount and may
                    // turn QuickChip on. It therefore has to run before the contactless decision
                    // and the amount check that follow. On false it has already set ErrorMessage.
                    if ( !SetCharges(request.surcharge, request.conveniencefee, cfg.cfg_convenienceFeeLabel,log))
                        return;
                    

                    // The contactless mode is worked out only after SetCharges, so it sees the
                    // final QuickChip state.
                    ContactlessMode = GetContactlessMode(cfg.cfg_contactlessMode, IsEmvEnabled, IsQuickChipEnabled, IsDeferredAmounts, IsCashbackEnabled);
                    IsContactlessEnabled = ContactlessMode != ContactlessType.None;

                    // Tip, surcharge and fee must already be included in amount, and a missing
                    // part counts as zero. For example, amount 10.00 with tip 2.00 and surcharge
                    // 0.50 passes (10.00 ≥ 2.50), but amount 2.00 with the same tip and surcharge
                    // fails (2.00 < 2.50).
                    if (RequestAmount < RequestTipAmount.GetValueOrDefault() + RequestSurchargeAmount.GetValueOrDefault() + RequestConvFeeAmount.GetValueOrDefault())
                    {
                        ErrorMessage = "The request amount is less then the sum of tip, surcharge and fee. Tip, surcharge and fee provided in the request must be included in the amount";
                        return;
                    }

                    // "0" or an empty string gives RequestTC and "1" gives ForceOnline. Any other
                    // value, null included, falls through to ForceDeclineAAC.
                    MerchantDecision = cfg.cfg_emvMerchantDecision == "0" || cfg.cfg_emvMerchantDecision == string.Empty ? MerchantDecisionType.RequestTC :
                                       cfg.cfg_emvMerchantDecision == "1" ? MerchantDecisionType.ForceOnline : MerchantDecisionType.ForceDeclineAAC;

                    // Only sale, auth, offline and offlineauth keep the surcharge, fee, tip and
                    // cashback prompts. This runs after SetCharges, so the amounts it parsed stay
                    // set even when the flags are cleared here.
                    if (TransactionType != "sale" && TransactionType != "auth" && TransactionType != "offline" && TransactionType != "offlineauth")
                    {
                        IsSurchargeEnabled = false;
                        IsConvFeeEnabled = false;
                        IsAskForTip = false;
                        IsCashbackEnabled = false;

                        // TotalAmount is read here, after the charges are set. Total confirmation
                        // is dropped only when that total is zero for one of these other
                        // transaction types.
                        if (TotalAmount == 0)
                        {
                            IsConfirmTotal = false;
                        }
                    }

                    // This check comes after the contactless decision, because contactless counts
                    // as an entry method in its own right.
                    if (!IsEmvEnabled && !IsMsrEnabled && !IsContactlessEnabled)
                    {
                        ErrorMessage = "All EMV, Swipe and Tap card entry methods is disabled.";
                        return;
                    }

                    // The caller's callback is wrapped so that each status is logged at Hal level
                    // first. The lambda reads the Log property when it runs, not when it is
                    // created.
                    StatusUpdate = (status) =>
                    {
                        Log.Write("Status: " + status.ToQuoted(), LogLevel.Hal);
                        return statusCallback(status);
                    };
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }
            }

            /// <summary>
            /// Shared by both constructors and UpdateAmounts. It parses the two charge amounts,
            /// settles conflicts between surcharge and convenience fee (request values win over
            /// config flags), and sets the charge label. It returns false, with ErrorMessage set,
            /// when both amounts are present or when a deferred-amount flow would need QuickChip.
            /// isKeyed skips the QuickChip step entirely.
            /// </summary>
            private bool SetCharges(string surcharge, string convenienceFee, string convFeeLabel, ILogger log, bool isKeyed = false)
            {
                RequestSurchargeAmount =  DataConverters.StringToDecimal(surcharge, 2, "'surcharge'");
                // Whenever HasRequestSurcharge reports false, the parsed value is set to null, so
                // later sums through GetValueOrDefault treat it as zero.
                if (!HasRequestSurcharge)
                    RequestSurchargeAmount = null;

                RequestConvFeeAmount = DataConverters.StringToDecimal(convenienceFee, 2, "'conveniencefee'");        
                if (!HasRequestConvFee)
                    RequestConvFeeAmount = null;

                // When both config flags are on, the surcharge flag is kept and the fee flag is
                // dropped, with only a warning.
                if (IsSurchargeEnabled && IsConvFeeEnabled)
                {
                    log.Write("Warning. DeviceKeyedTransactionConfig properties cfg_surcharge and cfg_convenienceFee is enabled both at the same time, they are mutually exclusive. Disabling cfg_convenienceFee to continue.", LogLevel.Warning);
                    IsConvFeeEnabled = false;
                }

                // Both amounts present in the request is the one conflict that cannot be settled
                // by turning off a flag, so it is a hard failure.
                if (HasRequestSurcharge && HasRequestConvFee)
                {
                    ErrorMessage = "Surcharge and convenience fee is present at the same time, those values are mutually exclusive";
                    return false;
                }

                if (HasRequestSurcharge && IsConvFeeEnabled)
                {
                    log.Write("Warning. Surcharge amount is provided in the request and cfg_surcharge is enabled, convenience fee and surcharge are mutually exclusive. Disabling cfg_convenienceFee to continue.", LogLevel.Warning);
                    IsConvFeeEnabled = false;
                }


                if (HasRequestConvFee && IsSurchargeEnabled)
                {
                    log.Write("Warning. Convenience fee amount is provided in the request and cfg_surcharge is enabled, convenience fee and surcharge are mutually exclusive. Disabling cfg_surcharge to continue.", LogLevel.Warning);
                    IsSurchargeEnabled = false;
                }


                // The label is split on '|'. With "Service fee|Charged by merchant", ChargeName is
                // "Service fee" and ChargeMessage is "Charged by merchant". With "|msg", the
                // locale's default fee name is used. Any parts after the second are ignored.
                if (HasRequestConvFee)
                {
                    if (!string.IsNullOrEmpty(convFeeLabel))
                    {
                        var convTipSplit = convFeeLabel.Split('|');
                        ChargeName = !string.IsNullOrEmpty(convTipSplit[0]) ? convTipSplit[0] : Locale.Default().ConvFeeName;
                        if (convTipSplit.Length > 1)
                        {
                            ChargeMessage = convTipSplit[1];
                        }
                    }
                    else
                    {
                        ChargeName = Locale.Default().ConvFeeName;
                    }                             
                }
                else if (HasRequestSurcharge)
                {
                    ChargeName = Locale.Default().SurchargeName;
                }


                // Any charge, whether from a request amount or a config flag, needs QuickChip on
                // the card path. The keyed constructor passes isKeyed true and skips this.
                if (!isKeyed && !IsQuickChipEnabled && (HasRequestConvFee || IsConvFeeEnabled || HasRequestSurcharge || IsSurchargeEnabled))
                {
                    // When amounts are deferred, this returns false and sets ErrorMessage instead
                    // of changing the mode.
                    if (IsDeferredAmounts)
                    {
                        log.Write("Warning. Convenience fee or surcharge is set, but the mode is not QuickChip. Convenience fee or surcharge is supported only in a QuickChip mode. Forcing QuickChip.", LogLevel.Warning);
                        ErrorMessage = "Convenience fee is set, but the mode is not QuickChip. Convenience fee is supported only in a QuickChip mode";
                        return false;
                    }
                    else
                    {
                        log.Write("Warning. Convenience fee or surcharge is set, but the mode is not QuickChip. Convenience fee or surcharge is supported only in a QuickChip mode. Forcing QuickChip.", LogLevel.Warning);
                        // When amounts are not deferred, QuickChip is turned on so that the
                        // transaction can continue.
                        IsQuickChipEnabled = true;
                    }
                }


                return true;
            }


            /// <summary>
            /// Pure function of its arguments. It yields EMV or None and never any other
            /// ContactlessType.
            /// </summary>
            private static ContactlessType GetContactlessMode(string contactlessMode, bool isEmvEnabled, bool isQuickChipEnabled, bool isDeferredAmounts, bool isCashbackEnabled)
            {
                // Deferred amounts allow contactless only with QuickChip on and cashback off.
                if (isDeferredAmounts && (!isQuickChipEnabled || isCashbackEnabled))
                    return ContactlessType.None; // contactless is limited to transaction when amount is known upfront. QuickChip supported as exception

                // EMV must be enabled, and contactlessMode must equal "EMV" or "MSR", ignoring
                // case. Either of those two values gives ContactlessType.EMV. A null or any other
                // value gives None.
                if (!isEmvEnabled ||
                    (contactlessMode == null ||
                     (!contactlessMode.Equals("EMV", StringComparison.OrdinalIgnoreCase) &&                     
                      !contactlessMode.Equals("MSR", StringComparison.OrdinalIgnoreCase))))
                     return ContactlessType.None;

                return ContactlessType.EMV;
            }

            /// <summary>
            /// Constructor for ITaldeToDevice initiateKeyedTransaction
            /// </summary>
            /// <param name="config"></param>
            /// <param name="request"></param>
            /// <param name="statusCallback"></param>
            /// <param name="log"></param>
            public HalTransactionData(DeviceKeyedTransactionConfig config, DeviceTransactionRequest request, Func<string, Task> statusCallback, ILogger log)
            {
                // The keyed path fixes several card-path settings at constant values: no cashback,
                // contactless, QuickChip or deferred amounts, debit and manual entry on, and
                // RequestTC as the merchant decision.
                try
                {
                    Log = log;
                    Request = request;

                    IsCashbackEnabled = false;
                    IsConfirmTotal = config.cfg_totals.IsSet();

                    IsAskForTip = config.cfg_tip.IsSet();
                    IsSurchargeEnabled = config.cfg_surcharge.IsSet();
                    IsConvFeeEnabled = config.cfg_convenienceFee.IsSet();
                    IsCreditEnabled = config.cfg_credit.IsSet();
                    IsDebitEnabled = true; // This is never supplied, kept for backward compability
                    IsGiftCardEnabled = config.cfg_gift.IsSet();
                    IsLoyaltyCardEnabled = config.cfg_loyalty.IsSet();
                    IsEncryptionRequired = config.cfg_requireEncryption.IsSet();
                    IsSignatureEnabled = config.cfg_signature.IsSet();
                    IsManualEnabled = true;
                    IsZipPrompt = config.cfg_zipprompt.IsSet();
                    IsAddressPrompt = config.cfg_addressprompt.IsSet();

                    IsContactlessEnabled = false;
                    ContactlessMode = ContactlessType.None;
                    IsCvvPrompt = config.cfg_cvv2prompt.IsSet();

                    IsQuickChipEnabled = false;
                    IsDeferredAmounts = false;
                    IsVoidNeedCardEntry = request.industry_specifics != null && request.industry_specifics.ContainsKey("void_need_card_entry") && request.industry_specifics["void_need_card_entry"].IsSet();

                    Receipt = int.TryParse(config.cfg_receipt, NumberStyles.Integer, CultureInfo.InvariantCulture, out var outNum) ? (ReceiptType)outNum : default(ReceiptType);
                    if (!string.IsNullOrWhiteSpace(config.cfg_EBT))
                    {
                        IsEbtCashBenefitsEnabled = config.cfg_EBT.Contains("CB", StringComparison.OrdinalIgnoreCase);
                        IsEbtCashDisbursementEnabled = config.cfg_EBT.Contains("CD", StringComparison.OrdinalIgnoreCase);
                        IsEbtFoodStampsEnabled = config.cfg_EBT.Contains("FS", StringComparison.OrdinalIgnoreCase);
                    }

                    TransactionType = (request.transtype != null) ? request.transtype.ToLower() : "";
                    if (TransactionType == "")
                    {
                        ErrorMessage = "Transaction type has not been specified";
                        return;
                    }
                    if (string.IsNullOrEmpty(request.username))
                    {
                        ErrorMessage = "Credentials has not been specified";
                        return;
                    }

                    // Unlike the card-path constructor, this has no blank-amount placeholder, so
                    // the amount must parse. A failure is caught and stored in ErrorMessage.
                    RequestAmount = request.amount.StringToDecimal(2, "'amount'", true).Value;
                    RequestTipAmount = DataConverters.StringToDecimal(request.gratuity, 2, "'gratuity'");
                    if (RequestTipAmount.HasValue && RequestTipAmount == 0)
                        RequestTipAmount = null;

                    // isKeyed true keeps SetCharges from requiring or forcing QuickChip, which
                    // stays off on this path.
                    if (!SetCharges(request.surcharge, request.conveniencefee, config.cfg_convenienceFeeLabel, log, true))
                        return;

                    NoSignatureThreshold = DataConverters.StringToDecimal(config.cfg_NOCVM_SignatureThreshold, 2, "'cfg_NOCVM_SignatureThreshold'");
                    MerchantDecision = MerchantDecisionType.RequestTC;

                    if (TransactionType != "sale" && TransactionType != "auth" && TransactionType != "offline" && TransactionType != "offlineauth")
                    {
                        IsSurchargeEnabled = false;
                        IsConvFeeEnabled = false;
                        IsAskForTip = false;
                        IsCashbackEnabled = false;

                        if (TotalAmount == 0)
                        {
                            IsConfirmTotal = false;
                        }
                    }

                    // StatusUpdate is set before the amount check, and that check does not return
                    // early. So on this path it is assigned even when the amount check fails.
                    StatusUpdate = (status) =>
                    {
                        Log.Write("Status: " + status.ToQuoted(), LogLevel.Hal);
                        return statusCallback(status);
                    };

                    // IsDeferredAmounts is always false here, so this test always runs the amount
                    // check. It works the same way as in the other constructor.
                    if (!IsDeferredAmounts)
                    {
                        if (RequestAmount < RequestTipAmount.GetValueOrDefault() + RequestSurchargeAmount.GetValueOrDefault() + RequestConvFeeAmount.GetValueOrDefault())
                        {
                            ErrorMessage = "The request amount is less then the sum of tip, surcharge and fee. Tip, surcharge and fee provided in the request must be included in the amount";
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }
            }

            /// <summary>
            /// Applies the amounts that arrive after a deferred-amount transaction has started.
            /// Amount and gratuity are replaced only when they are not blank. The surcharge, fee
            /// and tip flags come from the do* fields, and only for sale, auth, offline and
            /// offlineauth. The charges are then parsed again through SetCharges. The amount-sum
            /// check is not run again here.
            /// </summary>
            public ResultType UpdateAmounts(DeviceDeferredAmountRequest deferredAmounts)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(deferredAmounts.amount))
                    {
                        RequestAmount = deferredAmounts.amount.StringToDecimal(2, "'amount'", true).Value;
                    }

                    if (!string.IsNullOrWhiteSpace(deferredAmounts.gratuity))
                    {
                        RequestTipAmount = DataConverters.StringToDecimal(deferredAmounts.gratuity, 2, "'gratuity'");
                        if (RequestTipAmount.HasValue && RequestTipAmount == 0)
                            RequestTipAmount = null;
                    }

                    var requestedTransOfficialType = TransactionType == "sale" || TransactionType == "auth" || TransactionType == "offline" || TransactionType == "offlineauth";
                    IsSurchargeEnabled = deferredAmounts.doSurcharge && requestedTransOfficialType;
                    IsConvFeeEnabled = deferredAmounts.doConvenienceFee && requestedTransOfficialType;
                    IsAskForTip = deferredAmounts.doTip && requestedTransOfficialType;

                    // On failure, the rejection carries the message that SetCharges stored in
                    // ErrorMessage. That message stays on the object, so ToString returns it from
                    // then on.
                    if (!SetCharges(deferredAmounts.surcharge, deferredAmounts.conveniencefee, deferredAmounts.conveniencefee_label, Log))
                    {
                        return new ResultType() { Code = CommandStatusType.Rejected, Message = ErrorMessage};
                    }


                    return ResultType.Completed;
                }
                catch (Exception ex)
                {
                    // Parse errors become a Rejected result rather than an exception. Any fields
                    // assigned before the failure keep their new values.
                    return new ResultType() { Code = CommandStatusType.Rejected, Message = ex.Message };
                }

            }

            /// <summary>
            /// Only drops the two task references. Nothing is awaited or cancelled here.
            /// </summary>
            public void Dispose()
            {
                TaskGetSurcharge = null;
                TaskGetConvFee = null;
            }


            /// <summary>
            /// Once ErrorMessage is set, only the error is returned. Otherwise each amount is
            /// formatted with invariant "N2", so 1234.5 becomes "1,234.50", and a null amount shows
            /// as "N/A".
            /// </summary>
            public override string ToString()
            {
                if (ErrorMessage != null)
                    return ErrorMessage;

                return "TotalAmount                  : " + TotalAmount.ToString("N2", CultureInfo.InvariantCulture) + Environment.NewLine +
                       "SaleAmount                   : " + SaleAmount.ToString("N2", CultureInfo.InvariantCulture) + Environment.NewLine +
                       "RequestAmount                : " + RequestAmount.ToString("N2", CultureInfo.InvariantCulture) + Environment.NewLine +
                       "CashbackAmount               : " + (CashbackAmount.HasValue ? CashbackAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "RequestTipAmount             : " + (RequestTipAmount.HasValue ? RequestTipAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "CustomerTipAmount            : " + (CustomerTipAmount.HasValue ? CustomerTipAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "RequestSurchargeAmount       : " + (RequestSurchargeAmount.HasValue ? RequestSurchargeAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "ServerSurchargeAmount        : " + (ServerSurchargeAmount.HasValue ? ServerSurchargeAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "RequestConvenienceFeeAmount  : " + (RequestConvFeeAmount.HasValue ? RequestConvFeeAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "ServerConvenienceFeeAmount   : " + (ServerConvFeeAmount.HasValue ? ServerConvFeeAmount.Value.ToString("N2", CultureInfo.InvariantCulture) : "N/A") + Environment.NewLine +
                       "NoSignatureThreshold         : " + NoSignatureThreshold + Environment.NewLine +
                       "IsCashbackEnabled            : " + IsCashbackEnabled + Environment.NewLine +
                       "IsConfirmTotal               : " + IsConfirmTotal + Environment.NewLine +
                       "IsAskForTip                  : " + IsAskForTip + Environment.NewLine +
                       "IsSurchargeEnabled           : " + IsSurchargeEnabled + Environment.NewLine +
                       "IsConvenienceFeeEnabled      : " + IsConvFeeEnabled + Environment.NewLine +
                       "IsCreditEnabled              : " + IsCreditEnabled + Environment.NewLine +
                       "IsDebitEnabled               : " + IsDebitEnabled + Environment.NewLine +
                       "IsGiftCardEnabled            : " + IsGiftCardEnabled + Environment.NewLine +
                       "IsLoyaltyCardEnabled         : " + IsLoyaltyCardEnabled + Environment.NewLine +
                       "IsEncryptionRequired         : " + IsEncryptionRequired + Environment.NewLine +
                       "IsSignatureEnabled           : " + IsSignatureEnabled + Environment.NewLine +
                       "IsManualEnabled              : " + IsManualEnabled + Environment.NewLine +
                       "IsEmvEnabled                 : " + IsEmvEnabled + Environment.NewLine +
                       "IsMsrEnabled                 : " + IsMsrEnabled + Environment.NewLine +
                       "IsContactlessEnabled         : " + IsContactlessEnabled + Environment.NewLine +
                       "IsQuickChipEnabled           : " + IsQuickChipEnabled + Environment.NewLine +
                       "IsEbtCashDisbursementEnabled : " + IsEbtCashDisbursementEnabled + Environment.NewLine +
                       "IsEbtCashBenefitsEnabled     : " + IsEbtCashBenefitsEnabled + Environment.NewLine +
                       "IsEbtFoodStampsEnabled       : " + IsEbtFoodStampsEnabled + Environment.NewLine +
                       "TransactionType              : " + TransactionType + Environment.NewLine +
                       "ContactlessMode              : " + ContactlessMode + Environment.NewLine +
                       "IsCvvPrompt                  : " + IsCvvPrompt + Environment.NewLine +
                       "IsZipPrompt                  : " + IsZipPrompt + Environment.NewLine +
                       "IsAddressPrompt              : " + IsAddressPrompt + Environment.NewLine +
                       "MerchantDecision             : " + MerchantDecision + Environment.NewLine +
                       "DeviceTransactionType        : " + DeviceTransactionType + Environment.NewLine +
                       "CtlsTransactionType          : " + CtlsTransactionType + Environment.NewLine;
            }
        }

        /// <summary>
        /// Pairs a flag with the reply to return with it. Both are set once in the constructor and
        /// are read-only to other code.
        /// </summary>
        class TxnWithoutCardEntryResponse
        {
            public bool IsTxnWithoutCardEntry { get; private set; }
            public DeviceTransactionReply Reply { get; private set; }
            public TxnWithoutCardEntryResponse(bool isTxnWithoutCardEntry, DeviceTransactionReply reply)
            {
                IsTxnWithoutCardEntry = isTxnWithoutCardEntry;
                Reply = reply;
            }
        }

        /// <summary>
        /// Count fields for IBinCount, one per card category plus Records, all settable.
        /// </summary>
        class BinCount : IBinCount
        {
            public int Records { get; set; }
            public int Debit { get; set; }
            public int Check { get; set; }
            public int Credit { get; set; }
            public int Prepaid { get; set; }
            public int Business { get; set; }
            public int International { get; set; }
            public int Gift { get; set; }
            public int Ebt { get; set; }
            public int Health { get; set; }
            public int Wic { get; set; }
        }

        /// <summary>
        /// Card details for ICardPublicInfo, held in settable properties. ExpiryDate is nullable.
        /// </summary>
        class CardPublicInfo : ICardPublicInfo
        {
            public string Brand { get; set;}
            public string MaskedPan { get; set;}
            public DateTime? ExpiryDate { get; set;}
            public string EntryMode { get; set; }
            public string FallbackType { get; set; }
        }

        /// <summary>
        /// The two constructors build the two states: a health card with an amount and optional
        /// sales tax, or a non-health card whose Amount and SalesTax stay null.
        /// </summary>
        class IiasAmountsData : IIiasAmounts
        {
            public bool IsHealthCard { get; private set; }
            public decimal? Amount { get; private set; }
            public decimal? SalesTax { get; private set; }
            public List<KeyValuePair<string, string>> IndustrySpecificParams { get; private set; }


            public IiasAmountsData(decimal amount, decimal? salesTax, List<KeyValuePair<string, string>> industrySpecifics)
            {
                IsHealthCard = true;
                Amount = amount;
                SalesTax = salesTax;
                // A null list becomes an empty one, so IndustrySpecificParams is never null after
                // either constructor.
                IndustrySpecificParams = industrySpecifics ?? new List<KeyValuePair<string, string>>();
            }


            public IiasAmountsData()
            {
                IsHealthCard = false;
                IndustrySpecificParams = new List<KeyValuePair<string, string>>();
            }
        }

        /// <summary>
        /// Mutable holder for what a transaction sequence produces. Every property is nullable or a
        /// plain value, and none has a default beyond the language's.
        /// </summary>
        class SequenceResponse
        {
            public ResultType Result { get; set; }
            public string DeviceMessage { get; set; }
            public DeviceTransactionReply DeviceTransactionReply { get; set; }
            public int? GateId  { get; set; }
            public IReadOnlyCollection<Parameter> HostTags { get; set; }
            public SignatureStatus SignatureStatus { get; set; }
            public TransactionResult TransactionResult { get; set; }
            public bool EmvFlowBypassedToCapturePin { get; set; }
            public TransactionInitiationResponse TransactionInitiationResponse { get; set; }
            public TransactionCompletionResponse TransactionCompletionResponse { get; set; }
        }
    }
}
