/*
 * Static helpers turn raw CVM bytes into enum values, and both the list and result types decode
 * through them. Each lookup scans a fixed array of enum members and returns the first whose byte
 * value equals the input. When nothing matches, FirstOrDefault returns the enum's zero value.
 */
using System.Linq;

namespace DeviceFramework.CommonTypes
{
    internal static class Cvm
    {
        public static CvmMethodType GetCvmMethod(byte cvmMethod)
        {
            // ~0xC0 clears the top two bits, including the 0x40 bit that IsApplyNextRule reads,
            // and leaves the method code. For example, 0x42 becomes 0x02.
            byte selectedCvmAction = (byte)(cvmMethod & ~0xC0);

            // Only these nine members can come back, and a code equal to none of their values
            // yields default(CvmMethodType).
            return new[]
            {
                CvmMethodType.FailCvm,
                CvmMethodType.PinByIccPlain,
                CvmMethodType.PinOnlineEnciphered,
                CvmMethodType.PinByIccPlainAndSig,
                CvmMethodType.PinByIccEnciphered,
                CvmMethodType.PinByIccEncipheredAndSig,
                CvmMethodType.Signature,
                CvmMethodType.NoCvm,
                CvmMethodType.NotPerformed
            }.FirstOrDefault(cvmAction => (byte)cvmAction == selectedCvmAction);
        }

        public static CvmConditionType GetCvmCondition(byte selectedCvmCondition)
        {
            // Unlike GetCvmMethod, no bits are masked here, so the whole byte must equal one of
            // the ten listed values.
            return new[]
            {
                CvmConditionType.Always,
                CvmConditionType.UnattendedCash,
                CvmConditionType.NotCashOrCashback,
                CvmConditionType.CvmSupportedByTerminal,
                CvmConditionType.ManualCash,
                CvmConditionType.PurchaseWithCashback,
                CvmConditionType.CurrencyMatchAppAndUnderX,
                CvmConditionType.CurrencyMatchAppAndOverX,
                CvmConditionType.CurrencyMatchAppAndUnderY,
                CvmConditionType.CurrencyMatchAppAndOverY,
            }.FirstOrDefault(cvmCondition => (byte) cvmCondition == selectedCvmCondition);
        }

        public static CvmResultCodeType GetResult(byte selectedCvmResult)
        {
            // The byte is compared whole against three members, and any other value gives
            // default(CvmResultCodeType).
            return new[]
            {
                CvmResultCodeType.Unknown,
                CvmResultCodeType.Failed,
                CvmResultCodeType.Successful,
            }.FirstOrDefault(cvmResult => (byte)cvmResult == selectedCvmResult);
        }

        public static bool IsApplyNextRule(byte cvmMethod)
        {
            // Tests the same 0x40 bit on the raw method byte that GetCvmMethod strips before its
            // lookup.
            return ((cvmMethod & 0x40) != 0);
        }
    }
}
