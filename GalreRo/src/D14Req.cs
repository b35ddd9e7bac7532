/*
 * Holds one large record of short and int numbers and many strings, with no behaviour beyond its
 * two constructors. The parameterless constructor gives every string field an empty value and sets
 * ShortRFU1 to 2, leaving the other numeric fields at zero. The full constructor takes one
 * argument per field and stores each unchanged. Its last six parameters are optional, and their
 * defaults match the parameterless case for ShortRFU1 and the three string RFU fields.
 */
using System;

namespace GalreRo
{
    public class D14Req
    {
        public Int16 RecNumber;
        public Int16 SchmRef;
        public Int16 IssuerRef;
        public Int16 TRMDataPresent;
        public Int16 TargetRSPercent;
        /// <summary>
        /// FloorLimit, RSThreshold and EMVCounter are Int32 while the other numbers are Int16, so
        /// only these three hold values above 32767.
        /// </summary>
        public Int32 FloorLimit;
        public Int32 RSThreshold;
        public Int16 MaxTargetRSPercent;
        public Int16 MerchForceOnlineFlg;
        public Int16 BlackListCardSupportFlg;
        public Int16 FallBackAllowedFlg;
        public string TACDefault;
        public string TACDenial;
        public string TACOnline;
        public string DefaultTDOL;
        public string DefaultDDOL;
        public Int16 NextRecord;
        public Int16 AutoSelectAppl;
        public Int32 EMVCounter;
        public string CountryCode;
        public string CurrencyCode;
        public string TermCapability;
        public string AdditionalCapability;
        public string TermType;
        public string MerchCatCode;
        public string TerminalCatCode;
        public string TermID;
        public string MerchID;
        public string AcquireID;
        public string CAPKIndex;
        public string PINBypassFlg;
        public string PINTimeout;
        public string PINFormat;
        public string PINScriptNumber;
        public string PINMacroNumber;
        public string PINDevriKeyFlg;
        public string PINDevriMacroNum;
        public string CardStatDisplayFlg;
        /// <summary>
        /// Both constructors fill the three string RFU fields with empty strings unless a caller
        /// passes others.
        /// </summary>
        public string StringRFU1;
        public string StringRFU2;
        public string StringRFU3;
        /// <summary>
        /// ShortRFU1 starts at 2 in both constructors, unlike ShortRFU2 and ShortRFU3, which start
        /// at zero.
        /// </summary>
        public Int16 ShortRFU1;
        public Int16 TermCurrExp;
        public Int16 IssAcqFlag;
        public Int16 NoDisplaySupportFlag;
        public Int16 ModifyCandListFlag;
        public Int16 ShortRFU2;
        public Int16 ShortRFU3;
        
        public D14Req()
        {
            // Every string field starts empty here, so readers see "" rather than null. A caller
            // of the full constructor can still store null.
            TACDefault = "";
            TACDenial = "";
            TACOnline = "";
            DefaultTDOL = "";
            DefaultDDOL = "";
            CountryCode = "";
            CurrencyCode = "";
            TermCapability = "";
            AdditionalCapability = "";
            TermType = "";
            MerchCatCode = "";
            TerminalCatCode = "";
            TermID = "";
            MerchID = "";
            AcquireID = "";
            CAPKIndex = "";
            PINBypassFlg = "";
            PINTimeout = "";
            PINFormat = "";
            PINScriptNumber = "";
            PINMacroNumber = "";
            PINDevriKeyFlg = "";
            PINDevriMacroNum = "";
            CardStatDisplayFlg = "";
            StringRFU1 = "";
            StringRFU2 = "";
            StringRFU3 = "";
            // ShortRFU1 is the only numeric field given a non-zero start; the value matches the
            // shortrfu1 default so both constructors agree.
            ShortRFU1 = 2;
        }

        /// <summary>
        /// Parameter order departs from field order: termcurrexp, issacqflag, nodisplaysupportflag
        /// and modifycandlistflag come before all the RFU values, which sit last as optional
        /// parameters. Positional callers must follow this list, not the field list. No argument is
        /// range-checked or null-checked.
        /// </summary>
        public D14Req(Int16 recnumber, Int16 schmref, Int16 issuerref, Int16 trmdatapresent, Int16 targetrspercent, Int32 floorlimit, Int32 rsthreshold, Int16 maxtargetrspercent, Int16 merchforceonlineflg, Int16 blacklistcardsupportflg, Int16 fallbackallowedflg, string tacdefault, string tacdenial, string taconline, string defaulttdol, string defaultddol, Int16 nextrecord, Int16 autoselectappl, Int32 emvcounter, string countrycode, string currencycode, string termcapacity, string additionalcapacity, string termtype, string merchcatcode, string terminalcatcode, string termid, string merchid, string acquireid, string capkindex, string pinbypassflg, string pintimeout, string pinformat, string pinscriptnumber, string pinmacronumber, string pindevrikeyflg, string pindevrimacronum, string cardstatdisplayflg, Int16 termcurrexp, Int16 issacqflag, Int16 nodisplaysupportflag, Int16 modifycandlistflag, string stringrfu1 = "", string stringrfu2 = "", string stringrfu3 = "", Int16 shortrfu1 = 2, Int16 shortrfu2 = 0, Int16 shortrfu3 = 0)
        {
            RecNumber = recnumber;
            SchmRef = schmref;
            IssuerRef = issuerref;
            TRMDataPresent = trmdatapresent;
            TargetRSPercent = targetrspercent;
            FloorLimit = floorlimit;
            RSThreshold = rsthreshold;
            MaxTargetRSPercent = maxtargetrspercent;
            MerchForceOnlineFlg = merchforceonlineflg;
            BlackListCardSupportFlg = blacklistcardsupportflg;
            FallBackAllowedFlg = fallbackallowedflg;
            TACDefault = tacdefault;
            TACDenial = tacdenial;
            TACOnline = taconline;
            DefaultTDOL = defaulttdol;
            DefaultDDOL = defaultddol;
            NextRecord = nextrecord;
            AutoSelectAppl = autoselectappl;
            EMVCounter = emvcounter;
            CountryCode = countrycode;
            CurrencyCode = currencycode;
            // The parameter named termcapacity fills TermCapability, and additionalcapacity fills
            // AdditionalCapability.
            TermCapability = termcapacity;
            AdditionalCapability = additionalcapacity;
            TermType = termtype;
            MerchCatCode = merchcatcode;
            TerminalCatCode = terminalcatcode;
            TermID = termid;
            MerchID = merchid;
            AcquireID = acquireid;
            CAPKIndex = capkindex;
            PINBypassFlg = pinbypassflg;
            PINTimeout = pintimeout;
            PINFormat = pinformat;
            PINScriptNumber = pinscriptnumber;
            PINMacroNumber = pinmacronumber;
            PINDevriKeyFlg = pindevrikeyflg;
            PINDevriMacroNum = pindevrimacronum;
            CardStatDisplayFlg = cardstatdisplayflg;
            TermCurrExp = termcurrexp;
            IssAcqFlag = issacqflag;
            NoDisplaySupportFlag = nodisplaysupportflag;
            ModifyCandListFlag = modifycandlistflag;
            StringRFU1 = stringrfu1;
            StringRFU2 = stringrfu2;
            StringRFU3 = stringrfu3;
            // Omitting the trailing optionals gives empty RFU strings, ShortRFU1 of 2 and zero for
            // ShortRFU2 and ShortRFU3.
            ShortRFU1 = shortrfu1;
            ShortRFU2 = shortrfu2;
            ShortRFU3 = shortrfu3;
        }
    }
}
