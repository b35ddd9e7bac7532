/*
 * Plain record mixing a short record number, three Decimal amounts, an int index and nine strings.
 * The parameterless constructor empties every string and leaves the amounts and numbers at zero.
 * The other constructor copies its fourteen arguments unchanged, in field order.
 */
using System;

namespace GalreRo
{
    public class D19Req
    {
        public Int16 RecNumber;
        public string GroupName;
        /// <summary>
        /// The three limits use Decimal, which keeps base-ten amounts exact, unlike the float
        /// limits in D20Req.
        /// </summary>
        public Decimal CTLSFloorLimit;
        public Decimal CTLSCVMLimit;
        public Decimal CTLSTRNLimit;
        public string CTLSTACDefault;
        public string CTLSTACDenial;
        public string CTLSTACOnline;
        public string VISATTQ;
        public int MTVIndex;
        public string TeminalCapabilities;
        public string AdditionalTerminal;
        public string CTLSCountryCode;
        public string CTLSCurrencyCode;

        /// <summary>
        /// All nine string fields start empty, so a default instance has no null strings.
        /// </summary>
        public D19Req()
        {
            GroupName = "";
            CTLSTACDefault = "";
            CTLSTACDenial = "";
            CTLSTACOnline = "";
            VISATTQ = "";
            TeminalCapabilities = "";
            AdditionalTerminal = "";
            CTLSCountryCode = "";
            CTLSCurrencyCode = "";
        }

        /// <summary>
        /// No argument is validated, so a null string passed here replaces the empty default.
        /// </summary>
        public D19Req(Int16 recnumber, string groupname, Decimal ctlsfloorlimit, Decimal ctlscvmlimit, Decimal ctlstrnlimit,
            string ctlstacdefault, string ctlstacdenial, string ctlstaconline, string visattq, int mtvindex, 
            string teminalcapabilities, string additionalterminal, string ctlscountrycode, string ctlscurrencycode)
        {
            RecNumber = recnumber;
            GroupName = groupname;
            CTLSFloorLimit = ctlsfloorlimit;
            CTLSCVMLimit = ctlscvmlimit;
            CTLSTRNLimit = ctlstrnlimit;
            CTLSTACDefault = ctlstacdefault;
            CTLSTACDenial = ctlstacdenial;
            CTLSTACOnline = ctlstaconline;
            VISATTQ = visattq;
            MTVIndex = mtvindex;
            TeminalCapabilities = teminalcapabilities;
            AdditionalTerminal = additionalterminal;
            CTLSCountryCode = ctlscountrycode;
            CTLSCurrencyCode = ctlscurrencycode;
        }
    }
}
