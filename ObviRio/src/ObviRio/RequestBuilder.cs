/*
 * Builds the XElement trees sent as requests for connection tests, transactions, cancels, status
 * checks, deferred amounts, credentials, pin pad lists, forms and form line items. Each builder
 * picks the root and wrapper names and fills them with the elements GetNonDefaultPropsElements
 * yields for a request object. That call compares the object against a default-constructed
 * instance of the same type kept in a static field. The form builders add fixed child elements
 * plus one group element for each non-null collection, and convert each item the same way. Each
 * builder only returns the tree; the caller sends it.
 */
using System.Linq;
using System.Xml.Linq;
using NorlaZa;

namespace ObviRio
{
    public static class RequestBuilder
    {
        #region Default objects to check the property value against
        /// <summary>
        /// These instances are shared by every call as the comparison baseline. readonly only stops
        /// reassignment, so changing a property on one of them would change the baseline for every
        /// later request.
        /// </summary>
        private static readonly DeviceConnectRequest DefaultDeviceConnectRequest = new DeviceConnectRequest();
        private static readonly DeviceTransactionConfig DefaultDeviceTransactionConfig = new DeviceTransactionConfig();
        private static readonly DeviceKeyedTransactionConfig DefaultDeviceKeyedTransactionConfig = new DeviceKeyedTransactionConfig();
        private static readonly DeviceTransactionRequest DefaultDeviceTransactionRequest = new DeviceTransactionRequest();
        private static readonly DeviceCancelTransactionRequest DefaultDeviceCancelTransactionRequest = new DeviceCancelTransactionRequest();
        private static readonly DeviceTransactionStatusRequest DefaultDeviceTransactionStatusRequest = new DeviceTransactionStatusRequest();
        private static readonly DeviceDeferredAmountVpnRequest DefaultDeviceDeferredAmountVpnRequest = new DeviceDeferredAmountVpnRequest();
        private static readonly ClientCredentialsRequest DefaultClientCredentialsRequestRequest = new ClientCredentialsRequest();
        private static readonly GetClientVpnPinPadsRequest DefaultGetClientVpnPinPadsRequest = new GetClientVpnPinPadsRequest();
        private static readonly FormInput DefaultFormInput = new FormInput();
        private static readonly FormPrompt DefaultFormPrompt = new FormPrompt();
        private static readonly FormButton DefaultFormButton = new FormButton();
        private static readonly FormCheckBox DefaultFormCheckBox = new FormCheckBox();
        private static readonly FormTextBox DefaultFormTextBox = new FormTextBox();
        /// <summary>
        /// Shared baseline for the guidReq and transReqGUID elements of three builders.
        /// </summary>
        private static readonly transReqGUID DefaultTransRequestGuid = new transReqGUID();
        private static readonly FormLineItem DefaultFormLineItem = new FormLineItem();
        private static readonly FormLineItemTotal DefaultFormLineItemTotal = new FormLineItemTotal();
        #endregion

        /// <summary>
        /// Result shape: a request element holding a connectReq element, which holds the request's
        /// non-default property elements.
        /// </summary>
        public static XElement BuildConnectTestRequest(DeviceConnectRequest request)
        {
            return new XElement("request",
                new XElement("connectReq", request.GetNonDefaultPropsElements(DefaultDeviceConnectRequest))
            );
        }

        /// <summary>
        /// transactionConfigObj is untyped so that either config class can be passed.
        /// GetTransactionConfigElement runs while the arguments are built, so an unsupported type,
        /// including null, throws before any tree is returned.
        /// </summary>
        public static XElement BuildProcessTransactionRequest(DeviceConnectRequest connectRequest, object transactionConfigObj, DeviceTransactionRequest transactionRequest)
        {
            return new XElement("request",
                new XElement("connectReq", connectRequest.GetNonDefaultPropsElements(DefaultDeviceConnectRequest)),
                GetTransactionConfigElement(transactionConfigObj),
                new XElement("transRequest", transactionRequest.GetNonDefaultPropsElements(DefaultDeviceTransactionRequest))
            );
        }

        public static XElement GetTransactionConfigElement(object transConfigObj)
        {
            // The casts are tried in this order, so a DeviceTransactionConfig is always compared
            // against that type's default, even if it also matches the keyed type.
            var deviceTransConfig = transConfigObj as DeviceTransactionConfig;
            if (deviceTransConfig != null)
            {
                return new XElement("transConfig", deviceTransConfig.GetNonDefaultPropsElements(DefaultDeviceTransactionConfig));
            }

            var dictTransConfig = transConfigObj as DeviceKeyedTransactionConfig;
            if (dictTransConfig != null)
            {
                return new XElement("transConfig", dictTransConfig.GetNonDefaultPropsElements(DefaultDeviceKeyedTransactionConfig));
            }

            // Also reached for null, because both as-casts yield null.
            throw new System.ArgumentOutOfRangeException("transConfigObj", "GetTransactionConfigElement. The type of the parameter is not supported");
        }

        public static XElement BuildCancelTransactionRequest(DeviceCancelTransactionRequest request)
        {
            // Unlike the connect and transaction builders, the properties sit directly under
            // request, with no wrapper element.
            return new XElement("request",
                request.GetNonDefaultPropsElements(DefaultDeviceCancelTransactionRequest)
            );
        }

        public static XElement BuildCheckTransactionStatusRequest(DeviceTransactionStatusRequest request)
        {
            // Same flat layout as the cancel request, with property names passed as extra
            // arguments to GetNonDefaultPropsElements; the deferred amount request below does the
            // same.
            return new XElement("request",
                request.GetNonDefaultPropsElements(DefaultDeviceTransactionStatusRequest, "vpn_password")
            );
        }

        public static XElement BuildDeferredAmountRequest(DeviceDeferredAmountVpnRequest request)
        {
            return new XElement("request",
                request.GetNonDefaultPropsElements(DefaultDeviceDeferredAmountVpnRequest, "guid", "vpn_username", "amount")
            );
        }

        public static XElement BuildCredentialsRequest(ClientCredentialsRequest request)
        {
            return new XElement("request",
                request.GetNonDefaultPropsElements(DefaultClientCredentialsRequestRequest)
            );
        }

        public static XElement BuildGetClientVpnPinPadsRequest(GetClientVpnPinPadsRequest request)
        {
            return new XElement("request",
                request.GetNonDefaultPropsElements(DefaultGetClientVpnPinPadsRequest)
            );
        }

        public static XElement BuildProcessFormStartRequest(formRequest formRequest)
        {
            // Form start by connection: the connection details go under connectReq, followed by
            // the formReq element.
            return new XElement("formRequest",
                    new XElement("connectReq", formRequest.connectReq.GetNonDefaultPropsElements(DefaultDeviceConnectRequest)),
                    AddFormReqParameters(formRequest.formReq)
            );
        }

        public static XElement BuildProcessFormStartGuidRequest(formRequestGUID formRequestGuid)
        {
            // Same as the form start above, but identified by a guidReq element instead of
            // connectReq.
            return new XElement("formRequest",
                    new XElement("guidReq", formRequestGuid.guidReq.GetNonDefaultPropsElements(DefaultTransRequestGuid)),
                    AddFormReqParameters(formRequestGuid.formReq)
            );
        }

        private static XElement AddFormReqParameters(DeviceFormRequest formReq)
        {
            // FormName is always written. A null name gives an empty FormName element, because
            // XElement ignores null content.
            var elementReq = new XElement("formReq", new XElement("FormName", formReq.FormName));

            // Each collection gets a group element only when it is not null. An empty list still
            // gives an empty group element such as Inputs, while a null list gives none. XElement
            // enumerates the Select at once, and each item becomes one child element holding its
            // non-default properties.
            if (formReq.Inputs != null)
            {
                elementReq.Add(new XElement("Inputs",
                    formReq.Inputs.Select(input => new XElement("FormInput", input.GetNonDefaultPropsElements(DefaultFormInput)))));
            }

            if (formReq.Prompts != null)
            {
                elementReq.Add(new XElement("Prompts",
                    formReq.Prompts.Select(input => new XElement("FormPrompt", input.GetNonDefaultPropsElements(DefaultFormPrompt)))));
            }

            if (formReq.Buttons != null)
            {
                elementReq.Add(new XElement("Buttons",
                    formReq.Buttons.Select(input => new XElement("FormButton", input.GetNonDefaultPropsElements(DefaultFormButton)))));
            }

            if (formReq.CheckBoxes != null)
            {
                elementReq.Add(new XElement("CheckBoxes",
                    formReq.CheckBoxes.Select(input => new XElement("FormCheckBox", input.GetNonDefaultPropsElements(DefaultFormCheckBox)))));
            }

            if (formReq.TextBoxes != null)
            {
                elementReq.Add(new XElement("TextBoxes",
                    formReq.TextBoxes.Select(input => new XElement("FormTextBox", input.GetNonDefaultPropsElements(DefaultFormTextBox)))));
            }

            return elementReq;
        }

        public static XElement BuildProcessFormLineItemRequest(formLineItemRequest formLineItemRequest)
        {
            // The root here is formRequestGUID, not formRequest as in the two form start builders.
            return new XElement("formRequestGUID",
                    new XElement("guidReq", formLineItemRequest.guidReq.GetNonDefaultPropsElements(DefaultTransRequestGuid)),
                    AddFormLineItemsParameters(formLineItemRequest.formLineItemReq)
            );
        }

        private static XElement AddFormLineItemsParameters(DeviceFormLineItemRequest formReq)
        {
            // ControlId and ClearDisplay are always written, even when they hold their default
            // values.
            var elementReq = new XElement("formLineItemReq",
                new XElement("ControlId", formReq.ControlId),
                new XElement("ClearDisplay", formReq.ClearDisplay)
            );

            // Line items and totals follow the same rule as the form collections: a null list is
            // left out.
            if (formReq.LineItems != null)
            {
                elementReq.Add(new XElement("LineItems",
                    formReq.LineItems.Select(input => new XElement("FormLineItem", input.GetNonDefaultPropsElements(DefaultFormLineItem)))));
            }

            if (formReq.LineItemTotals != null)
            {
                elementReq.Add(new XElement("LineItemTotals",
                    formReq.LineItemTotals.Select(input => new XElement("FormLineItemTotal", input.GetNonDefaultPropsElements(DefaultFormLineItemTotal)))));
            }

            return elementReq;
        }

        public static XElement BuildTransRequestGuidRequest(transReqGUID transRequestGuid)
        {
            // transReqGUID is itself the root, with no request wrapper.
            return new XElement("transReqGUID", transRequestGuid.GetNonDefaultPropsElements(DefaultTransRequestGuid));
        }
    }
}
