/*
 * Plain record of a record number, two int counts and four strings, with an all-empty default and
 * a copying constructor.
 */
using System;

namespace GalreRo
{
    public class D15Req
    {
        public Int16 RecNumber;
        public Int32 InNbrOfTransactions;
        public string szSchemeLabel;
        public string szRID;
        public string szCSNList;
        public Int32 inEMVTableRecords;
        public string szCSNListFile;

        /// <summary>
        /// Empties the four strings; RecNumber and both Int32 counts stay zero.
        /// </summary>
        public D15Req()
        {
            szSchemeLabel = "";
            szRID = "";
            szCSNList = "";
            szCSNListFile = "";
        }

        /// <summary>
        /// The parameter reqnumber fills RecNumber. Every argument is copied as is, without checks.
        /// </summary>
        public D15Req(Int16 reqnumber, Int32 innbroftransactions, string szschemelabel,
            string szrid, string szcsnlist, Int32 inemvtablerecords, string szcsnlistfile)
        {
            RecNumber = reqnumber;
            InNbrOfTransactions = innbroftransactions;
            szSchemeLabel = szschemelabel;
            szRID = szrid;
            szCSNList = szcsnlist;
            inEMVTableRecords = inemvtablerecords;
            szCSNListFile = szcsnlistfile;
        }
    }
}
