/*
 * Builds the synchronous unit-data request. It sends no parameters and pre-creates one empty reply
 * slot for each identifier from P14 through P37, twenty-four in all, added in numeric order.
 */
using System.Collections.Generic;
using RBA_SDK;

namespace RaldaRio.Commands
{
    /// <summary>
    /// M07: get device's unit data
    /// </summary>
    public class UnitDataRequest : Command
    {
        /// <summary>
        /// Unlike HardReset, Offline and the M09 classes, this passes true for
        /// HasSynchronousResponse and fixes the direction toward the device.
        /// </summary>
        public UnitDataRequest() : base(MESSAGE_ID.M07_UNIT_DATA_REQUEST, true, CommandDirection.ToDevice)
        {
            // Set to an empty list rather than left null, so this request has a list holding zero
            // parameters.
            RequestParameterList = new List<CommandParameter>();

            // Each slot carries only a ParameterId. By name, the slots cover serial numbers,
            // memory sizes, software versions, battery state and payment kernel types, and their
            // values are left unset here.
            ResponseParameterList = new List<CommandParameter>();
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P14_RES_MANUFACTURE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P15_RES_DEVICE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P16_RES_UNIT_SERIAL_NUMBER });
            // Value on CommandParameter takes strings, as the request side elsewhere shows, so
            // even size figures such as these arrive as text.
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P17_RES_RAM_SIZE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P18_RES_FLASH_SIZE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P19_RES_DIGITIZER_VERSION });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P20_RES_SECURITY_MODULE_VERSION });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P21_RES_OS_VERSION });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P22_RES_APPLICATION_VERSION });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P23_RES_EFTL_VERSION });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P24_RES_EFTP_VERSION });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P25_RES_MOB_DEV_BATTERY_LEVEL });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P26_RES_MOB_DEV_BATTERY_CHARGE_STATUS });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P27_RES_MANUFACTURING_SERIAL_NUMBER });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P28_RES_EMV_DC_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P29_RES_EMV_ENGINE_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P30_RES_CLESS_DISCOVER_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P31_RES_CLESS_EXPRESSPAY_V3_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P32_RES_CLESS_EXPRESSPAY_V2_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P33_RES_CLESS_PAYPASS_V3_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P34_RES_CLESS_PAYPASS_V3_APP_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P35_RES_CLESS_VISA_PAYWAVE_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P36_RES_CLESS_INTERAC_KERNEL_TYPE });
            ResponseParameterList.Add(new CommandParameter() { ParameterId = PARAMETER_ID.P37_RES_CLESS_INTERFACE_IS_SUPPORTED });
        }
    }
}
