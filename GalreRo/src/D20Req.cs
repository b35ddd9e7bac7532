/*
 * Plain record of a short record number, four strings and two float limits.
 */
using System;

namespace GalreRo
{
    public class D20Req
    {
        public Int16 RecNumber;
        public string CTLSMerchantType;
        public string CTLSTermTranInfo;
        public string CTLSTermTranType;
        /// <summary>
        /// Both limits are binary float, so decimal amounts such as 0.1 are stored only
        /// approximately.
        /// </summary>
        public float CTLSReqReceiptLimit;
        public string CTLSOptionStatus;
        public float CTLSReaderFloorLimit;

        /// <summary>
        /// Empties the four strings; RecNumber and both floats stay zero.
        /// </summary>
        public D20Req()
        {
            CTLSMerchantType = "";
            CTLSTermTranInfo = "";
            CTLSTermTranType = "";
            CTLSOptionStatus = "";
        }

        public D20Req(Int16 recnumber, string ctlsmerchanttype, string ctlstermtraninfo, string ctlstermtrantype, 
            float ctlsreqreceiptlimit, string ctlsoptionstatus, float ctlsreaderfloorlimit)
        {
            RecNumber = recnumber;
            CTLSMerchantType = ctlsmerchanttype;
            CTLSTermTranInfo = ctlstermtraninfo;
            CTLSTermTranType = ctlstermtrantype;
            CTLSReqReceiptLimit = ctlsreqreceiptlimit;
            CTLSOptionStatus = ctlsoptionstatus;
            CTLSReaderFloorLimit = ctlsreaderfloorlimit;
        }
    }
}
