/*
 * Holds a payment transaction's amounts and derives the net sale amount, the grand total and the
 * signature title from them. TransactionData adds feature switches to these amounts. The
 * extensions itemise the amounts into labelled lines (GetTotals) and lay those out as aligned text
 * (ToTotalsString). They also map the type string and the enabled entry methods to locale prompts
 * and a device TransType. The request-side tip, surcharge and fee are subtracted from the sale
 * amount and left out of the total, while the customer tip, server charges and cashback are added
 * on top.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace HalInterface
{
    public class TransactionAmounts : ITransactionAmounts
    {
        public string TransactionType { get; set; }

        /// <summary>
        /// Amount requested by caller via API.
        /// </summary>
        public decimal RequestAmount { get; set; }

        /// <summary>
        /// This is the base (a health-card IIAS amount when set, otherwise RequestAmount) minus the
        /// request-side tip, surcharge and convenience fee. For example, RequestAmount 50 with a
        /// request tip of 5 and a request surcharge of 1 gives 44.
        /// </summary>
        public virtual decimal SaleAmount
        {
            get
            {
                // The IIAS amount replaces RequestAmount only for a health card whose amount has a
                // value, and TotalAmount uses the same rule.
                decimal amount = IiasAmounts != null && IiasAmounts.IsHealthCard && IiasAmounts.Amount.HasValue ? IiasAmounts.Amount.Value : RequestAmount;
                if (RequestTipAmount != null)
                    amount -= RequestTipAmount.Value;
                if (RequestSurchargeAmount != null)
                    amount -= RequestSurchargeAmount.Value;
                if (RequestConvFeeAmount != null)
                    amount -= RequestConvFeeAmount.Value;
                return amount;
            }
        }

        public decimal? CashbackAmount { get; set; }

        public decimal? CustomerTipAmount { get; set; }

        public decimal? RequestTipAmount { get; set; }

        public decimal? RequestSurchargeAmount { get; set; }

        public decimal? ServerSurchargeAmount { get; set; }

        public decimal? ServerConvFeeAmount { get; set; }

        public decimal? RequestConvFeeAmount { get; set; }

        public IIiasAmounts IiasAmounts { get; set; }

        public string ChargeName { get; set; }

        public string ChargeMessage { get; set; }

        public decimal TotalTip => RequestTipAmount.GetValueOrDefault() + CustomerTipAmount.GetValueOrDefault();

        /// <summary>
        /// A charge of 0 counts as absent, and any nonzero value counts as present on either side.
        /// </summary>
        public bool HasSurcharge => (RequestSurchargeAmount.HasValue && RequestSurchargeAmount.Value != 0m) || (ServerSurchargeAmount.HasValue && ServerSurchargeAmount.Value != 0m);
        public bool HasRequestSurcharge => (RequestSurchargeAmount.HasValue && RequestSurchargeAmount.Value != 0m);
        public bool HasServerSurcharge => (ServerSurchargeAmount.HasValue && ServerSurchargeAmount.Value != 0m);
        public decimal TotalSurcharge => RequestSurchargeAmount.GetValueOrDefault() + ServerSurchargeAmount.GetValueOrDefault();

        public bool HasConvFee => (RequestConvFeeAmount.HasValue && RequestConvFeeAmount.Value != 0m) || (ServerConvFeeAmount.HasValue && ServerConvFeeAmount.Value != 0m);
        public bool HasRequestConvFee => (RequestConvFeeAmount.HasValue && RequestConvFeeAmount.Value != 0m);
        public bool HasServerConvFee => (ServerConvFeeAmount.HasValue && ServerConvFeeAmount.Value != 0m);
        public decimal TotalConvFee => RequestConvFeeAmount.GetValueOrDefault() + ServerConvFeeAmount.GetValueOrDefault();

        /// <summary>
        /// This is the base plus the customer tip, server surcharge, server fee and cashback.
        /// Request-side extras are not added. For example, base 50 with customer tip 2, server
        /// surcharge 1.50 and cashback 20 gives 73.50.
        /// </summary>
        public virtual decimal TotalAmount
        {
            get
            {
                decimal amount = IiasAmounts != null && IiasAmounts.IsHealthCard && IiasAmounts.Amount.HasValue ? IiasAmounts.Amount.Value : RequestAmount;
                if (CustomerTipAmount != null)
                    amount += CustomerTipAmount.Value;
                if (ServerSurchargeAmount != null)
                    amount += ServerSurchargeAmount.Value;
                if (ServerConvFeeAmount != null)
                    amount += ServerConvFeeAmount.Value;
                if (CashbackAmount != null)
                    amount += CashbackAmount.Value;
                return amount;
            }
        }
        
        /// <summary>
        /// Only positive parts are included, e.g. "Amount: $44.00 Tip: $7.00 Total: $73.50". If
        /// none is positive, the title is "Signature".
        /// </summary>
        public string GetSignatureTitleAmounts()
        {
            var title = "";
            if (SaleAmount > 0)
                title = $"Amount: ${SaleAmount:N2}";
            if (TotalTip > 0)
            {
                if (title != "") title += " ";
                title += $"Tip: ${TotalTip:N2}";
            }
            if (TotalAmount > 0)
            {
                if (title != "") title += " ";
                title += $"Total: ${TotalAmount:N2}";
            }
            if (title == "") title = "Signature";
            return title;
        }
    }

    /// <summary>
    /// Most flags have protected setters, so only this class or a subclass sets them. The locale,
    /// confirm-total flag, zip, address and refund-flow flags are public.
    /// </summary>
    public class TransactionData : TransactionAmounts
    {
        /// <summary>
        /// Starts from Locale.Default(), so SelectedLocale has a value before anyone assigns it.
        /// </summary>
        private Locale _selectedLocale = Locale.Default();
        public Locale SelectedLocale { get { return _selectedLocale; } set { _selectedLocale = value; } }
        public bool IsCashbackEnabled { get; protected set; }
        private bool _isConfirmTotal;
        public bool IsConfirmTotal { get { return _isConfirmTotal; } set { _isConfirmTotal = value; } }
        public bool IsAskForTip { get; protected set; }
        public bool IsSurchargeEnabled { get; protected set; }
        public bool IsConvFeeEnabled { get; protected set; }
        public bool IsCreditEnabled { get; protected set; }
        public bool IsDebitEnabled { get; protected set; }
        public bool IsGiftCardEnabled { get; protected set; }
        public bool IsLoyaltyCardEnabled { get; protected set; }
        public bool IsEncryptionRequired { get; protected set; }
        public bool IsSignatureEnabled { get; protected set; }
        public bool IsManualEnabled { get; protected set; }
        public bool IsEmvEnabled { get; protected set; }
        public bool IsMsrEnabled { get; protected set; }
        public bool IsContactlessEnabled { get; protected set; }
        public bool IsQuickChipEnabled { get; protected set; }
        public bool IsEbtFoodStampsEnabled { get; protected set; }
        public bool IsEbtCashBenefitsEnabled { get; protected set; }
        public bool IsEbtCashDisbursementEnabled { get; protected set; }
        public bool IsDeferredAmounts { get; protected set; }
        public bool IsVoidNeedCardEntry { get; protected set; }
        public ContactlessType ContactlessMode { get; protected set; }
        public ReceiptType Receipt { get; protected set; }
        public bool IsCvvPrompt { get; protected set; }
        public bool IsZipPrompt { get; protected set; }
        public bool IsAddressPrompt { get; protected set; }
        public decimal? NoSignatureThreshold { get; protected set; }
        public string Zip { get; set; }
        public string Address { get; set; }
        public bool IsFullEmvRefundFlowOnDebit { get; set; }
        public bool IsFullEmvRefundFlowOnCredit { get; set; }

        /// <summary>
        /// True when credit and debit are both off and exactly one of gift and loyalty is on. With
        /// gift and loyalty both on, it is false.
        /// </summary>
        public bool IsOnlyGiftOrLoyaltyEnabled =>
            !IsCreditEnabled
            && !IsDebitEnabled
            && ((IsGiftCardEnabled && !IsLoyaltyCardEnabled) || (!IsGiftCardEnabled && IsLoyaltyCardEnabled));

        public MerchantDecisionType MerchantDecision { get; protected set; }

        public TransType DeviceTransactionType => this.GetTransactionType();

        /// <summary>
        /// Same mapping as DeviceTransactionType, except it reports Disabled when contactless is
        /// off.
        /// </summary>
        public TransType CtlsTransactionType => IsContactlessEnabled ? this.GetTransactionType() : TransType.Disabled;

        public Func<string, Task> StatusUpdate { get; set; }
    }
    
    /// <summary>
    /// A default instance has null Lines, and ToTotalsString reads Lines.Count, so Lines must be
    /// set first.
    /// </summary>
    public struct Totals
    {
        public decimal TotalAmount { get; set; }
        public IReadOnlyCollection<Tuple<string, decimal>> Lines { get; set; }
    }

    public static class TransactionDataExtensions
    {
        /// <summary>
        /// Only sale and auth are itemised. Every other type, null included, becomes one
        /// TotalAmount line. For sale and auth, the lines sum to TotalAmount because the request
        /// extras removed from SaleAmount return in their own lines. For example, sale 44, cashback
        /// 20, tips 5+2 and surcharge 1+1.50 give 44+20+7+2.50=73.50.
        /// </summary>
        public static Totals GetTotals(this ITransactionAmounts txnData, Locale locale)
        {
            switch (txnData.TransactionType)
            {
                case "sale":
                case "auth":
                    break;
                default:
                    return new Totals
                    {
                        TotalAmount = txnData.TotalAmount,
                        Lines = new List<Tuple<string, decimal>>
                        {
                            new Tuple<string, decimal>(txnData.TransactionType.GetAmountName(locale), txnData.TotalAmount)
                        }
                    };
            }

            var totals = new List<Tuple<string, decimal>>();

            // Zero amounts count as missing, so no "$0.00" line appears.
            bool hasCashback = txnData.CashbackAmount.HasValue && txnData.CashbackAmount.Value != 0m;
            bool hasCustomerTip = txnData.CustomerTipAmount.HasValue && txnData.CustomerTipAmount.Value != 0m;
            bool hasRequestTip = txnData.RequestTipAmount.HasValue && txnData.RequestTipAmount.Value != 0m;
            bool hasTip = hasCustomerTip || hasRequestTip;
            // When both a request tip and a customer tip exist, they share one line under the
            // additional-tip label.
            bool hasBoth = hasCustomerTip && hasRequestTip;
            bool hasSurcharge = txnData.HasSurcharge;
            // HasConvFee covers both the request-side and the server-side fee, and the fee line
            // below sums both.
            bool hasServerConvFee = txnData.HasConvFee;

            totals.Add(new Tuple<string, decimal>(txnData.TransactionType.GetAmountName(locale), txnData.SaleAmount));
            if (hasCashback)
                totals.Add(new Tuple<string, decimal>(locale.CashbackName, txnData.CashbackAmount.Value));

            if (hasTip)
                totals.Add(new Tuple<string, decimal>(hasBoth ? locale.AdditionalTipName : locale.TipName, txnData.CustomerTipAmount.GetValueOrDefault() + txnData.RequestTipAmount.GetValueOrDefault()));

            if (hasSurcharge)
            {
                // A non-empty ChargeName overrides the locale label, and the fee line below uses
                // the same ChargeName.
                var label = !string.IsNullOrEmpty(txnData.ChargeName) ? txnData.ChargeName : locale.SurchargeName;
                totals.Add(new Tuple<string, decimal>(label, txnData.ServerSurchargeAmount.GetValueOrDefault() + txnData.RequestSurchargeAmount.GetValueOrDefault()));
            }

            if (hasServerConvFee)
            {
                var label = !string.IsNullOrEmpty(txnData.ChargeName) ? txnData.ChargeName : locale.ConvFeeName;
                // TrimEnd strips every trailing colon, and only the fee label is trimmed.
                if (label.EndsWith(":")) label = label.TrimEnd(':');
                totals.Add(new Tuple<string, decimal>(label, txnData.ServerConvFeeAmount.GetValueOrDefault() + txnData.RequestConvFeeAmount.GetValueOrDefault()));
            }

            return new Totals { TotalAmount = txnData.TotalAmount, Lines = totals };
        }

        /// <summary>
        /// The label column is as wide as the longest label or "Total:". The amount column is as
        /// wide as the longest amount, the total included. Two spaces separate the columns, and a
        /// dashed rule and a Total row come last.
        /// </summary>
        public static string ToTotalsString(this Totals totals)
        {
            int lines = totals.Lines.Count;
            // Invariant culture fixes the separators, so 1234.5 becomes "$1,234.50" in any current
            // culture.
            var totalLine = "$" + totals.TotalAmount.ToString("N2", System.Globalization.CultureInfo.InvariantCulture);

            int labelMax = "Total:".Length;
            int amountMax = totalLine.Length;

            var labels = new List<string>(lines);
            var amounts = new List<string>(lines);

            foreach (var pair in totals.Lines)
            {
                var label = pair.Item1;
                var amount = pair.Item2;

                labels.Add(label);
                if(label.Length > labelMax) labelMax = label.Length;

                var amountStr = "$" + amount.ToString("N2", System.Globalization.CultureInfo.InvariantCulture);
                amounts.Add(amountStr);
                if(amountStr.Length > amountMax) amountMax = amountStr.Length;
            }

            var sb = new StringBuilder();
            // For example, with rows Sale $44.00 and Tip $7.00 and a total of $51.00, both widths
            // are 6, so the first row is "Sale    $44.00".
            for (int i = 0; i < lines; ++i)
                sb.AppendLine(labels[i].PadRight(labelMax) + "  " + amounts[i].PadLeft(amountMax));

            // The rule is right-aligned to the full row width, so it ends under the last amount
            // character.
            sb.AppendLine("---------".PadLeft(labelMax + "  ".Length + amountMax));
            sb.AppendLine("Total:".PadRight(labelMax) + "  " + totalLine.PadLeft(amountMax));

            return sb.ToString();
        }

        /// <summary>
        /// A chip card that has already been swiped drops swipe from the choices. For example, with
        /// EMV and MSR on, contactless off and a chip swipe, manualMsr is false and the third test
        /// returns InsertPrompt.
        /// </summary>
        public static string GetEntryPrompt(this TransactionData txnData, bool isChipCardSwiped, Locale locale)
        {
            bool manualMsr = !isChipCardSwiped && txnData.IsMsrEnabled;
            bool manualEmv = txnData.IsEmvEnabled;
            bool manualCtls = txnData.IsContactlessEnabled;
            if (manualEmv && manualMsr && !manualCtls)
                return locale.InsertSwipePrompt;
            if (manualEmv && !manualMsr && manualCtls)
                return locale.InsertTapPrompt;
            if (manualEmv && !manualMsr)
                return locale.InsertPrompt;
            if (!manualEmv && manualMsr && manualCtls)
                return locale.SwipeTapPrompt;
            if (!manualEmv && manualMsr)
                return locale.SwipePrompt;
            if (!manualEmv && manualCtls)
                return locale.TapPrompt;
            // Reached both when all three methods are on and when none is.
            return locale.InsertSwipeTapPrompt;
        }

        public static string GetAmountName(this string transactionType, Locale locale)
        {
            switch (transactionType)
            {
                case "sale":
                case "offline":
                    return locale.ConfirmSale;
                case "auth":
                case "offlineauth":
                    return locale.ConfirmAuth;
                case "credit":
                    return locale.ConfirmRefund;
                case "void":
                    return locale.ConfirmVoid;
                case "load":
                    return locale.LoadCardEntry;
            }
            // Any other type, null included, gets the unlocalised "amount".
            return "amount";
        }

        /// <summary>
        /// credit gives Refund, and void or reversal gives VoidSale. Every other type, auth
        /// included, gives Sale, or Cashback when the cashback amount is nonzero.
        /// </summary>
        public static TransType GetTransactionType(this TransactionData txnData)
        {
            switch (txnData.TransactionType)
            {
                case "credit":
                    return TransType.Refund;
                case "void":
                case "reversal":
                    return TransType.VoidSale;
                default:
                    return (!txnData.CashbackAmount.HasValue || txnData.CashbackAmount.Value == 0m) ? TransType.Sale : TransType.Cashback;
            }
        }
    }

}
