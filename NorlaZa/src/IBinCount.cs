/*
 * Exposes read-only integer tallies: a Records total and one count per card category, such as
 * debit, credit or gift.
 */
namespace NorlaZa
{
    public interface IBinCount
    {
        int Records { get; }
        int Debit { get; }
        int Check { get; }
        int Credit { get; }
        int Prepaid { get; }
        int Business { get; }
        int International { get; }
        int Gift { get; }
        int Ebt { get; }
        int Health { get; }
        int Wic { get; }
    }
}
