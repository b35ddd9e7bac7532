/*
 * Plain record of short settings, two Decimal limits and one string, filled either empty or from
 * arguments.
 */
using System;

namespace GalreRo
{
    public class D21Req
    {
        public Int16 RecNumber;
        public Int16 EESTIndex;
        public Int16 CardInputCap;
        public Int16 SecurityCapability;
        public Int16 EMVCVMReqCapabilities;
        public Int16 EMVNoCVMReqCapabilities;
        public Int16 MagStripeCVMReqCapabilities;
        public Int16 MagStripeNoCVMReqCapabilities;
        public Decimal RdrCTLSTransLimitNoOnDeviceCVM;
        public Decimal RdrCTLSTransLimitOnDeviceCVM;
        public Int16 KernelConfig;
        public string DefaultUDOL;

        /// <summary>
        /// DefaultUDOL is the only field set here, to an empty string; every number stays zero.
        /// </summary>
        public D21Req()
        {
            DefaultUDOL = "";
        }

        /// <summary>
        /// Argument order differs from field order: defaultudol comes before the two Decimal
        /// limits, and kernelconfig comes last. Positional callers must follow this list. Values
        /// are copied without checks.
        /// </summary>
        public D21Req(Int16 recnumber, Int16 eestindex, Int16 cardinputcap, Int16 securitycapability, 
            Int16 emvcvmreqcapabilities, Int16 emvnocvmreqcapabilities, Int16 magstripecvmreqcapabilities, 
            Int16 magstripenocvmreqcapabilities, string defaultudol, Decimal rdrctlstranslimitnoondevicecvm, 
            Decimal rdrctlstranslimitondevicecvm, Int16 kernelconfig)
        {
            RecNumber = recnumber;
            EESTIndex = eestindex;
            CardInputCap = cardinputcap;
            SecurityCapability = securitycapability;
            EMVCVMReqCapabilities = emvcvmreqcapabilities;
            EMVNoCVMReqCapabilities = emvnocvmreqcapabilities;
            MagStripeCVMReqCapabilities = magstripecvmreqcapabilities;
            MagStripeNoCVMReqCapabilities = magstripenocvmreqcapabilities;
            DefaultUDOL = defaultudol;
            RdrCTLSTransLimitNoOnDeviceCVM = rdrctlstranslimitnoondevicecvm;
            RdrCTLSTransLimitOnDeviceCVM = rdrctlstranslimitondevicecvm;
            KernelConfig = kernelconfig;
        }
    }
}
