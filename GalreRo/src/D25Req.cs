/*
 * Plain record of nine short values and one string.
 */
using System;

namespace GalreRo
{
    public class D25Req
    {
        public Int16 VisaDEBIT;
        public Int16 CTLSmode;
        public Int16 PDOL;
        public Int16 ValueLink;
        public Int16 SoftCardNFC;
        public Int16 AMEXCTLSmode;
        public Int16 Mobile;
        public Int16 DebitEMV_AID;
        public Int16 PayPass;
        public string RFU;

        /// <summary>
        /// Empties RFU; the nine shorts stay zero.
        /// </summary>
        public D25Req()
        {
            RFU = "";
        }

        /// <summary>
        /// Copies each argument to the field in the same position, without checks.
        /// </summary>
        public D25Req(Int16 visadebit, Int16 ctlsmode, Int16 pdol, Int16 valuelink, Int16 softcardnfc, Int16 amexctlsmode,
            Int16 mobile, Int16 debitemv_aid, Int16 paypass, string rfu)
        {
            VisaDEBIT = visadebit;
            CTLSmode = ctlsmode;
            PDOL = pdol;
            ValueLink = valuelink;
            SoftCardNFC = softcardnfc;
            AMEXCTLSmode = amexctlsmode;
            Mobile = mobile;
            DebitEMV_AID = debitemv_aid;
            PayPass = paypass;
            RFU = rfu;
        }
    }
}
