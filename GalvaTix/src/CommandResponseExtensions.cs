/*
 * Classifies terminal-to-host command responses as a signature-ready input response, a
 * get-variable response for signature size, block count or a single signature block, and pulls
 * typed parameter values and form button states out of their response parameter lists. The
 * get-variable predicates first pass the private message check, then read the VARIABLE_ID
 * parameter. The value getters throw ApplicationException when a parameter is absent or not an
 * integer. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GalvaTix
{
    internal static class CommandResponseExtensions
    {
        public static bool IsSignatureReadyResponse(
            this RaldaRio.Commands.Command deviceResponse)
        {
            // The signature image parameter must also be present, so a display-input response that
            // carries no signature data returns false.
            return deviceResponse.FromTo == RaldaRio.CommandDirection.TRMtoHost &&
                   deviceResponse.MessageID == RBA_SDK.MESSAGE_ID.DISPLAY_INPUT_ON_SCREEN &&
                   deviceResponse.ResponseParameterList != null &&
                   deviceResponse.ResponseParameterList.Any(parameter =>
                       parameter.ParameterId == RBA_SDK.PARAMETER_ID.P132_SIGNATURE_IMAGE);
        }

        public static bool IsGetSignatureSizeVariableResponse(
            this RaldaRio.Commands.Command deviceResponse)
        {
            return IsGetVariableOfTypeResponse(deviceResponse,
                RaldaRio.VariableId.SIGNATURE_BYTES);
        }

        public static bool IsGetSignatureBlocksVariableResponse(
            this RaldaRio.Commands.Command deviceResponse)
        {
            return IsGetVariableOfTypeResponse(deviceResponse,
                RaldaRio.VariableId.SIGNATURE_BLOCKS);
        }

        private static bool IsGetVariableOfTypeResponse(
            this RaldaRio.Commands.Command deviceResponse,
            RaldaRio.VariableId variableId)
        {
            if (!IsGetVariableResponse(deviceResponse))
            {
                return false;
            }

            RaldaRio.Commands.CommandParameter varIdParameter =
                deviceResponse.ResponseParameterList.FirstOrDefault(
                    respParam => respParam.ParameterId == RBA_SDK.PARAMETER_ID.VARIABLE_ID);
            if (varIdParameter == null)
            {
                return false;
            }

            // Enum.Parse accepts a member name or a numeric string and throws for text that is
            // neither, so a malformed variable ID raises an exception instead of returning false.
            return (RaldaRio.VariableId)Enum.Parse(typeof(RaldaRio.VariableId),
                       varIdParameter.Value) == variableId;
        }

        private static bool IsGetVariableResponse(this RaldaRio.Commands.Command deviceResponse)
        {
            // The non-empty list check lets callers search ResponseParameterList without a null
            // test, though a required parameter can still be missing.
            return deviceResponse.FromTo == RaldaRio.CommandDirection.TRMtoHost &&
                   deviceResponse.MessageID == RBA_SDK.MESSAGE_ID.GET_VARIABLE &&
                   deviceResponse.ResponseParameterList != null &&
                   deviceResponse.ResponseParameterList.Count > 0;
        }

        public static bool IsSignatureBlockResponse(
            this RaldaRio.Commands.Command deviceResponse)
        {
            if (!IsGetVariableResponse(deviceResponse))
            {
                return false;
            }

            // Unlike the typed checks above, a missing or non-numeric VARIABLE_ID throws
            // ApplicationException here rather than returning false.
            RaldaRio.VariableId variableId = (RaldaRio.VariableId)
                GetResponseParameterValueInt(deviceResponse, RBA_SDK.PARAMETER_ID.VARIABLE_ID);
            // The comparison uses the enum's underlying numbers, so any ID whose value lies
            // between block 1 and block 10 counts as a block.
            return variableId >= RaldaRio.VariableId.SIGNATURE_BLOCK_1 &&
                   variableId <= RaldaRio.VariableId.SIGNATURE_BLOCK_10;
        }

        public static int GetResponseParameterValueInt(
            this RaldaRio.Commands.Command deviceResponse,
            RBA_SDK.PARAMETER_ID parameterType)
        {
            string strValue = GetResponseParameterValue(deviceResponse, parameterType);
            int value;
            // Integer style with invariant culture allows surrounding whitespace and a leading
            // sign: " -12 " gives -12, while "1,2" or a null value fails and throws.
            if (!int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new ApplicationException(string.Format("{0} value cannot be parsed to int",
                    parameterType));
            }

            return value;
        }

        public static string GetResponseParameterValue(
            this RaldaRio.Commands.Command deviceResponse,
            RBA_SDK.PARAMETER_ID parameterType)
        {
            // ResponseParameterList must not be null; when an ID repeats, the first match is used.
            RaldaRio.Commands.CommandParameter parameter =
                deviceResponse.ResponseParameterList.FirstOrDefault(
                    respParam => respParam.ParameterId == parameterType);
            if (parameter == null)
            {
                throw new ApplicationException(string.Format("{0} value is not found int the response",
                    parameterType));
            }

            return parameter.Value;
        }

        public static NorlaZa.FormButtonState[] GetResponseButtonStates(
            this RaldaRio.Commands.Command deviceResponse)
        {
            var result = new List<NorlaZa.FormButtonState>();

            // Parameters are read in order. Each identifier parameter adds a button, and a
            // following BUTTONS_LIST value sets Checked on the latest one. For example,
            // [P164="B1", BUTTONS_LIST="1", CANCEL_BUTTON_ID="C"] yields B1 with Checked "1" and C
            // with Checked unset.
            foreach (RaldaRio.Commands.CommandParameter parameter in deviceResponse.ResponseParameterList)
            {
                // Empty values are skipped, so an empty identifier adds no button and an empty
                // BUTTONS_LIST leaves Checked unchanged.
                if (string.IsNullOrEmpty(parameter.Value)) continue;
                switch (parameter.ParameterId)
                {
                    case RBA_SDK.PARAMETER_ID.P164_FORM_ACTION_BUTTON_IDENTIFIER:
                        result.Add(new NorlaZa.FormButtonState { Id = parameter.Value });
                        continue;
                    case RBA_SDK.PARAMETER_ID.CANCEL_BUTTON_ID:
                        result.Add(new NorlaZa.FormButtonState { Id = parameter.Value });
                        continue;
                    case RBA_SDK.PARAMETER_ID.BUTTONS_LIST:
                        // A BUTTONS_LIST that appears before any identifier has no button to
                        // attach to and is dropped.
                        if (result.Count > 0)
                        {
                            result[result.Count - 1].Checked = parameter.Value;
                        }

                        break;
                }
            }

            return result.ToArray();
        }
    }
}
