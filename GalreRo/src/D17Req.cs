/*
 * Plain record of an Int32 record number, one string and seven short values, filled either empty
 * or from arguments.
 */
using System;

namespace GalreRo
{
    public class D17Req
    {
        public Int32 iRecNumber;
        public string SupportedAID;
        public Int16 sEMVTrecNumber;
        public Int16 sMaxAIDLength;
        public Int16 sApplicationFlow;
        public Int16 sPartialName;
        public Int16 sAccySelFlag;
        public Int16 sCTLSEnableFlag;
        public Int16 sTransactionScheme;
        

        /// <summary>
        /// SupportedAID is the only field set here, to an empty string; every numeric field stays
        /// zero.
        /// </summary>
        public D17Req()
        {
            SupportedAID = "";
        }

        /// <summary>
        /// Arguments map one to one, in field order, and are stored without any range or null
        /// checks.
        /// </summary>
        public D17Req(Int32 irecnumber, string supportedaid, Int16 semvtrecnumber, Int16 smaxaidlength, Int16 sapplicationflow, Int16 spartialname, Int16 saccyselflag, Int16 sctlsenableflag, Int16 stransactionscheme)
        {
            iRecNumber = irecnumber;
            SupportedAID = supportedaid;
            sEMVTrecNumber = semvtrecnumber;
            sMaxAIDLength = smaxaidlength;
            sApplicationFlow = sapplicationflow;
            sPartialName = spartialname;
            sAccySelFlag = saccyselflag;
            sCTLSEnableFlag = sctlsenableflag;
            sTransactionScheme = stransactionscheme;
        }
    }
}
