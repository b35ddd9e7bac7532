/*
 * Enumerations for signature formats, amount confirmation kinds, tones and the named steps of a
 * transaction.
 */
namespace DeviceFramework
{
    public enum DeviceSignatureFormat
    {
        Default,
        Ascii3Ba,
        Bitmap,
    }

    public enum ConfirmAmountType
    {
        Other,
        Surcharge,
        Total,
    }

    public enum ToneType
    {
        Error,
        Success,
        RemoveCard,
    }

    /// <summary>
    /// Several steps come as Begin and End pairs. Values are implicit, from 0 (BeginTransaction) to
    /// 31 (Disconnect), so inserting a member renumbers every later one.
    /// </summary>
    public enum TransactionStep
    {
        BeginTransaction,
        PrepareTransaction,
        GetTipBegin,
        GetTipEnd,
        GetCashbackBegin,
        GetCashbackEnd,
        AddressBegin,
        AddressEnd,
        ZipBegin,
        ZipEnd,
        ReadCardBegin,
        ReadCardEnd,
        ConfirmCardPresent,
        WaitForDeferredAmounts,
        QuickChipReady,
        StartSurchargeTask,
        StartConvenienceFeeTask,
        ObtainIiasData,
        ConfirmSurcharge,
        ConfirmConvenienceFee,
        ConfirmTotal,
        TransactionSequenceBegin,
        ReenterEmvPin,
        SubmitTransaction,
        InvalidPin,
        InvalidPinLastTry,
        TransactionSequenceError,
        TransactionSequenceEnd,
        Signature,
        SignatureCancelled,
        EndTransaction,
        Disconnect,
    }
}
