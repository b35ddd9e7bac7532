/*
 * Reads a three-byte CVM result. Byte 0 gives the method and apply-next-rule bit, byte 1 the
 * condition and byte 2 the result code, each decoded through Cvm.
 */
namespace DeviceFramework.CommonTypes
{
    public class CvmResultType
    {
        private byte[] CvmResultBytes { get; set; }

        /// <summary>
        /// The constructor accepts any array, including null, and the other properties index it
        /// directly, so check IsValid before reading them.
        /// </summary>
        public bool IsValid { get { return CvmResultBytes != null && CvmResultBytes.Length == 3; } }

        public bool IsApplyNextRule { get { return Cvm.IsApplyNextRule(CvmResultBytes[0]);} } 

        public CvmMethodType CvmMethod { get { return Cvm.GetCvmMethod(CvmResultBytes[0]); } }
        public CvmConditionType CvmCondition { get { return Cvm.GetCvmCondition(CvmResultBytes[1]); } }

        public CvmResultCodeType CvmResultCode { get { return Cvm.GetResult(CvmResultBytes[2]); } }

        public byte CvmMethodByte { get { return (byte)(CvmResultBytes[0] & ~0xC0); } }

        public CvmResultType(byte[] cvmResultBytes)
        {
            CvmResultBytes = cvmResultBytes;
        }
    }
}
