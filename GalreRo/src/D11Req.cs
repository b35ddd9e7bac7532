/*
 * Carries six string fields and nothing else; no code here checks or formats them.
 */
namespace GalreRo
{
    public class D11Req
    {
        public string RID;
        public string PkIndex;
        public string Modulus;
        public string Exponent;
        public string Checksum;
        public string ExpirationDate;

        /// <summary>
        /// Starts every field as an empty string rather than null. The other constructor stores its
        /// arguments as given, nulls included.
        /// </summary>
        public D11Req()
        {
            RID = "";
            PkIndex = "";
            Modulus = "";
            Exponent = "";
            Checksum = "";
            ExpirationDate = "";
        }

        public D11Req(string rid, string pkindex, string modulus, string exponent, string checksum, string expirationdate)
        {
            RID = rid;
            PkIndex = pkindex;
            Modulus = modulus;
            Exponent = exponent;
            Checksum = checksum;
            ExpirationDate = expirationdate;
        }
    }
}
