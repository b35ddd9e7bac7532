/*
 * Describes Iias amounts: Amount and SalesTax are nullable, so a missing value is null rather than
 * zero, and industry parameters are string key-value pairs.
 */
using System.Collections.Generic;

namespace HalInterface
{
    public interface IIiasAmounts
    {
        bool IsHealthCard { get; }
        decimal? Amount { get; }
        decimal? SalesTax { get; }
        List<KeyValuePair<string, string>> IndustrySpecificParams { get; }
    }
}
