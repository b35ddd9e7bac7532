/*
 * Decodes a single Cryptogram Information Data byte. The top two bits select the cryptogram kind,
 * bit 0x08 flags advice, bits 0x30 mark payment-system-specific content, and the low three bits
 * give an advice reason. Every property is recomputed from the stored byte on each read, and that
 * byte can only be set by the constructor.
 */
namespace DeviceFramework.CommonTypes
{
    public class CID
    {
        public byte Cid { get; private set; }

        public bool IsPaymentSystemSpecific { get { return ((byte)(Cid & 0x30)) != 0; } }
        /// <summary>
        /// A set bit 0x08 means advice is required, as with the other flags.
        /// </summary>
        public bool IsAdviceRequired        { get { return ((byte)(Cid & 0x08)) != 0; } }

        public CidType OfType
        {
            get
            {
                // Masking with 0xC0 keeps only the top two bits. For example, 0x88 masks to 0x80
                // and yields ARQC, while 0xC0 falls through to RFU.
                switch ((byte)(Cid & 0xC0))
                {
                    case 0x00:
                        return CidType.AAC;
                    case 0x40:
                        return CidType.TC;
                    case 0x80:
                        return CidType.ARQC;
                    default:
                        return CidType.RFU;
                }
            }
        }

        public CidAdviceType AdviceType
        {
            get
            {
                // Only the low three bits count, and values 4 to 7 map to RFU. For example, 0x8D
                // masks to 5 and gives RFU.
                switch ((byte) (Cid & 7))
                {
                    case 0:
                        return CidAdviceType.NoInformationGiven;
                    case 1:
                        return CidAdviceType.ServiceNotAllowed;
                    case 2:
                        return CidAdviceType.PinTryLimitExceeded;
                    case 3:
                        return CidAdviceType.IssuerAuthFailed;
                    default:
                        return CidAdviceType.RFU;
                }
            }
        }

        /// <summary>
        /// These use the same mask as OfType, so a byte whose top bits are 0xC0 makes all three
        /// false.
        /// </summary>
        public bool IsAAC   { get { return (byte)(Cid & 0xC0) == 0x00; } }
        public bool IsTC    { get { return (byte)(Cid & 0xC0) == 0x40; } }
        public bool IsARQC  { get { return (byte)(Cid & 0xC0) == 0x80; } }

        public CID(byte cid)
        {
            Cid = cid;
        }

        public override string ToString()
        {
            // Renders as two uppercase hex digits, so 0x08 becomes "08" and 0xC0 becomes "C0".
            return Cid.ToString("X2");
        }
    }
}
