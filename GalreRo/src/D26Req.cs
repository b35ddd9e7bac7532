/*
 * Plain record of two short indexes and two strings.
 */
using System;

namespace GalreRo
{
    public class D26Req
    {
        public Int16 CardSupportedIndex;
        public Int16 RecordNumber;
        public string AID;
        public string ApplicationVersionName;

        /// <summary>
        /// Both strings start empty, and both numbers stay zero.
        /// </summary>
        public D26Req()
        {
            AID = "";
            ApplicationVersionName = "";
        }

        public D26Req(Int16 cardsupportedindex, Int16 recordnumber, string aid, string applicationversionname)
        {
            CardSupportedIndex = cardsupportedindex;
            RecordNumber = recordnumber;
            AID = aid;
            ApplicationVersionName = applicationversionname;
        }
    }
}
