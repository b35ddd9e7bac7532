/*
 * Plain record of two short numbers, an int flag and four strings, filled either empty or from
 * constructor arguments.
 */
using System;

namespace GalreRo
{
    public class D13Req
    {
        public Int16 RecNumber;
        public Int16 AIDNumber;
        public string SupportedAID;
        public Int32 PartialNameFlag;
        public string TermAVN;
        public string TermAVN2nd;
        public string RecommendAIDName;
        /// <summary>
        /// Sets the four strings to empty. RecNumber, AIDNumber and PartialNameFlag keep their
        /// default of zero.
        /// </summary>
        public D13Req()
        {
            SupportedAID = "";
            TermAVN = "";
            TermAVN2nd = "";
            RecommendAIDName = "";
        }

        /// <summary>
        /// Stores each argument unchanged with no range or null checks; recommendedAIDName goes to
        /// RecommendAIDName.
        /// </summary>
        public D13Req(Int16 recnumber, Int16 aidnumber, string supportedAID, Int32 partialnameflag, string termAVN,
            string termAVN2nd, string recommendedAIDName)
        {
            RecNumber = recnumber;
            AIDNumber = aidnumber;
            SupportedAID = supportedAID;
            PartialNameFlag = partialnameflag;
            TermAVN = termAVN;
            TermAVN2nd = termAVN2nd;
            RecommendAIDName = recommendedAIDName;
        }
    }
}
