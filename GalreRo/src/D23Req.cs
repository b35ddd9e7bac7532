/*
 * Plain record of five short settings, four Decimal amounts and four strings, with no logic beyond
 * its two constructors.
 */
using System;

namespace GalreRo
{
    public class D23Req
    {
        public Int16 EESTIndex;
        public Decimal CTLSCVMLimit;
        public Decimal CTLSTranLimit;
        public string CTLSTermCapabilities;
        public string CTLSTACDefault;
        public string CTLSTACDeniel;
        public string CTLSTACOnline;
        public Int16 SecurityCapability;
        public Int16 EMVCVMReqCapabilities;
        public Int16 EMVNoCVMReqCapabilities;
        public Decimal RdrCTLSTransLimitNoOnDeviceCVM;
        public Decimal RdrCTLSTransLimitOnDeviceCVM;
        public Int16 KernelConfig;

        /// <summary>
        /// Empties only the three TAC strings. CTLSTermCapabilities stays null, and every number
        /// stays zero.
        /// </summary>
        public D23Req()
        {
            CTLSTACDefault = "";
            CTLSTACDeniel = "";
            CTLSTACOnline = "";
        }

        /// <summary>
        /// Arguments follow field order one to one and are copied unchecked. The TAC denial
        /// argument and field keep the spelling Deniel.
        /// </summary>
        public D23Req(Int16 eestindex, Decimal ctlscvmlimit, Decimal ctlstranlimit, string ctlstermcapabilities, 
            string ctlstacdefault, string ctlstacdeniel, string ctlstaconline, Int16 securitycapability, 
            Int16 emvcvmreqcapabilities, Int16 emvnocvmreqcapabilities, Decimal rdrctlstranslimitnoondevicecvm, 
            Decimal rdrctlstranslimitondevicecvm, Int16 kernelconfig)
        {
            EESTIndex = eestindex;
            CTLSCVMLimit = ctlscvmlimit;
            CTLSTranLimit = ctlstranlimit;
            CTLSTermCapabilities = ctlstermcapabilities;
            CTLSTACDefault = ctlstacdefault;
            CTLSTACDeniel = ctlstacdeniel;
            CTLSTACOnline = ctlstaconline;
            SecurityCapability = securitycapability;
            EMVCVMReqCapabilities = emvcvmreqcapabilities;
            EMVNoCVMReqCapabilities = emvnocvmreqcapabilities;
            RdrCTLSTransLimitNoOnDeviceCVM = rdrctlstranslimitnoondevicecvm;
            RdrCTLSTransLimitOnDeviceCVM = rdrctlstranslimitondevicecvm;
            KernelConfig = kernelconfig;
        }
    }
}
