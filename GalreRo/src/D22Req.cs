/*
 * Plain record of one string and four short values.
 */
using System;

namespace GalreRo
{
    public class D22Req
    {
        public string MerchCustomData;
        public Int16 MaxNumTornTransRec;
        public Int16 MaxLifeOfTornTransRec;
        public Int16 BalReadBeforeGAC;
        public Int16 BalReadAfterGAC;

        /// <summary>
        /// Empties MerchCustomData so it is not null by default; the four shorts start at zero.
        /// </summary>
        public D22Req()
        {
            MerchCustomData = "";
        }

        /// <summary>
        /// Copies each argument unchanged.
        /// </summary>
        public D22Req(string merchcustomdata, Int16 maxnumtorntransrec, Int16 maxlifeoftorntransrec, 
            Int16 balreadbeforegac, Int16 balreadaftergac)
        {
            MerchCustomData = merchcustomdata;
            MaxNumTornTransRec = maxnumtorntransrec;
            MaxLifeOfTornTransRec = maxlifeoftorntransrec;
            BalReadBeforeGAC = balreadbeforegac;
            BalReadAfterGAC = balreadaftergac;
        }
    }
}
