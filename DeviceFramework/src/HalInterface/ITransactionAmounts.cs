/*
 * Exposes a transaction's amounts: request, sale and optional cashback amounts. Tip, surcharge and
 * convenience fee each appear as a nullable request value paired with a server or customer value,
 * alongside Has flags and non-nullable totals.
 */
namespace HalInterface
{
    public interface ITransactionAmounts
    {
        string TransactionType { get; }
        decimal RequestAmount { get; }
        decimal SaleAmount { get; }
        decimal? CashbackAmount { get; }

        decimal? RequestTipAmount { get; }
        decimal? CustomerTipAmount { get; }

        decimal? RequestSurchargeAmount { get; }
        decimal? ServerSurchargeAmount { get; }

        decimal? RequestConvFeeAmount { get; }
        decimal? ServerConvFeeAmount { get; }

        /// <summary>
        /// IiasAmounts and ChargeMessage are the only settable members.
        /// </summary>
        IIiasAmounts IiasAmounts { get;  set; }

        string ChargeName { get; }
        string ChargeMessage { get; set; }

        decimal TotalTip { get; }

        bool HasSurcharge { get; }
        bool HasRequestSurcharge { get; }
        bool HasServerSurcharge { get; }
        decimal TotalSurcharge { get; }

        bool HasConvFee { get; }
        bool HasRequestConvFee { get; }
        bool HasServerConvFee { get; }
        decimal TotalConvFee { get; }

        decimal TotalAmount { get; }
    }
}
