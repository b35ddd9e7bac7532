/*
 * Drives a device's on-screen forms for a client. Public calls turn form requests into commands
 * queued on a CommandManager, and device replies come back through a callback that the constructor
 * registers. Start picks one interaction from the kind of the first input: a plain form, numeric
 * or text entry, a terms screen, or signature capture. Update, LineItem and End queue follow-up
 * display changes. ResponseCallback maps each acknowledgement to a DeviceFormReply passed to the
 * client delegate, and forwards signature messages to the SignatureCapture that Start created.
 */
using System;
using System.Globalization;
using System.Linq;
using RBA_SDK;
using RaldaRio;
using RaldaRio.Commands;
using NorlaZa;
using ParameterId = RBA_SDK.PARAMETER_ID;

namespace GalvaTix
{
    public class FormProcess
    {
        private CommandManager CmdManager { get; set; }
        private Action<DeviceFormReply> ReplyToClient { get; set; }
        private Action<string> ClientLog { get; set; }
        /// <summary>
        /// Set only by the signature branch of Start. Otherwise it stays null, so ResponseCallback
        /// forwards nothing to it and the signature reply falls back to an empty string.
        /// </summary>
        private SignatureCapture CaptureSignature { get; set; }

        public FormProcess(CommandManager cmdManager, Action<DeviceFormReply> replyToClient, Action<string> clientLog)
        {
            CmdManager = cmdManager;
            // Null delegates are replaced with no-op lambdas, so the rest of the class can invoke
            // them without checking.
            ReplyToClient = replyToClient ?? (_ => { });
            ClientLog = clientLog ?? (_ => { });

            // With no manager the callback is never registered, so this instance will not receive
            // any device replies.
            if (CmdManager == null)
            {
                InvokeErrorReplyToClient("The command manager object is not instantiated.");
                return;
            }

            // Unlike the null case, a disconnected manager still gets the callback registered
            // below, after the error reply has been sent.
            if (!CmdManager.Connected)
            {
                InvokeErrorReplyToClient("Not connected.");
            }

            CmdManager.SetCallback(ResponseCallback);
        }

        public void Start(DeviceFormRequest request)
        {
            // Only the first input is ever used. The branches are tried in the order numeric,
            // text, terms, signature, and an input matching none of them queues nothing and sends
            // no reply.
            if (request.Inputs.Length == 0)
            {
                DisplayFormWithoutInputs(request);
                return;
            }

            if (request.Inputs[0].IsNumeric)
            {
                // CharacterMask becomes a one-character string. The prompt is the first prompt's
                // text, or empty when there are no prompts.
                CmdManager.EnqueueRequest(new NumericInputRequest(
                    new string(request.Inputs[0].CharacterMask, 1),
                    request.Inputs[0].MinLength,
                    request.Inputs[0].MaxLength,
                    (request.Prompts.Length != 0) ? request.Prompts[0].Text : string.Empty,
                    request.Inputs[0].FormatSpecifier,
                    request.FormName));
                return;
            }

            if (request.Inputs[0].IsAlphaNumeric)
            {
                CmdManager.EnqueueRequest(new AlphaInputRequest(
                    new string(request.Inputs[0].CharacterMask, 1),
                    request.Inputs[0].MinLength,
                    request.Inputs[0].MaxLength,
                    (request.Prompts.Length != 0) ? request.Prompts[0].Text : string.Empty,
                    request.Inputs[0].FormatSpecifier,
                    request.FormName));
                return;
            }

            if (request.Inputs[0].IsTC)
            {
                // TCFile must hold an integer, or int.Parse throws before anything is queued.
                int signatureMessageIndex = int.Parse(request.Inputs[0].TCFile);
                CmdManager.EnqueueRequest(new TermsAndConditionsRequest(
                    false,
                    signatureMessageIndex,
                    0,
                    request.FormName));
                return;
            }

            if (request.Inputs[0].IsSignature)
            {
                // Like the numeric and text branches, this reads Prompts[0] only if there is one.
                // An empty or missing prompt text falls back to "165".
                string promptText = (request.Prompts.Length != 0) ? request.Prompts[0].Text : string.Empty;
                CaptureSignature = new SignatureCapture(CmdManager, request.FormName, !string.IsNullOrEmpty(promptText) ? promptText : "165");
                // Handlers are attached before Start, so they are in place for any event it
                // raises.
                CaptureSignature.SignatureObtained += (sender, args) => InvokeSignatureReplyToClient();
                CaptureSignature.Error += (sender, args) => InvokeErrorReplyToClient(args.ErrorMessage);
                CaptureSignature.Start();
            }
        }

        public void Update(DeviceFormRequest request)
        {
            // Only a request whose Inputs is a non-null, empty array is accepted. Anything else
            // throws NotSupportedException before any command is queued.
            if (request.Inputs == null || request.Inputs.Length != 0)
            {
                // Not supported at the moment.
                throw new NotSupportedException();
            }

            var promptsValuesForRequest = GetElementsData(request.Prompts, FormElementType.TextField);
            var buttonValuesForRequest = GetElementsData(request.Buttons, FormElementType.Button);
            var buttonVisibilityForRequest = GetElementsVisibility(request.Buttons, FormElementType.Button);

            // All three sets go into one UpdateFormElement command, in the order prompt texts,
            // button texts, button visibility. A button id can therefore appear twice, once with
            // its text and once with its visibility.
            FormElementData[] formElements = promptsValuesForRequest
                .Concat(buttonValuesForRequest)
                .Concat(buttonVisibilityForRequest)
                .ToArray();

            UpdateFormElements(formElements);
        }

        public void LineItem(DeviceFormLineItemRequest formLineItemRequest)
        {
            if (formLineItemRequest.ClearDisplay)
            {
                // The clear is queued before the new lines, so they are written to a cleared
                // display.
                CmdManager.EnqueueRequest(new SoftReset(ResetType.ClearLineItemDisplay));
            }

            foreach (var formLineItem in formLineItemRequest.LineItems)
            {
                // Each line number is offset by 111 to pick a VariableId; for example, LineNumber
                // 3 selects the id with value 114. Items are queued in list order.
                CmdManager.EnqueueRequest(new SetVariableRequest((VariableId)Enum.ToObject(typeof(VariableId), formLineItem.LineNumber + 111), formLineItem.Text, false));
            }
        }

        public void End()
        {
            // Queues the same clear command that LineItem sends when ClearDisplay is set.
            CmdManager.EnqueueRequest(new SoftReset(ResetType.ClearLineItemDisplay));
        }

        private void DisplayFormWithoutInputs(DeviceFormRequest request)
        {
            var promptsValuesForRequest = GetElementsData(request.Prompts, FormElementType.TextField);
            var buttonValuesForRequest = GetElementsData(request.Buttons, FormElementType.Button);
            var checkBoxesForRequest = GetCheckBoxesStates(request.CheckBoxes);

            // Only texts and check-box states go into the entry command. Button visibility follows
            // as a separate update queued after it, so it applies to the form just requested.
            var cmd = new FormEntryRequest(request.FormName, promptsValuesForRequest.Concat(buttonValuesForRequest), checkBoxesForRequest);
            CmdManager.EnqueueRequest(cmd);

            var buttonVisibilityForRequest = GetElementsVisibility(request.Buttons, FormElementType.Button);
            var buttonVisibility = buttonVisibilityForRequest.ToArray();
            UpdateFormElements(buttonVisibility);
        }

        private void UpdateFormElements(FormElementData[] elementsData)
        {
            // No command is sent for an empty set, such as a form with no buttons.
            if (elementsData.Length == 0)
            {
                return;
            }

            // The three arrays are index-aligned: the type, id and value of entry i sit at
            // position i in each.
            var cmd = new UpdateFormElement(
                elementsData.Select(element => element.Type).ToArray(),
                elementsData.Select(element => element.Id).ToArray(),
                elementsData.Select(element => element.Value).ToArray());

            CmdManager.EnqueueRequest(cmd);
        }

        private void InvokeErrorReplyToClient(string errorMessage)
        {
            if (ReplyToClient == null)
            {
                return;
            }

            // Errors use response code "2", apart from "1" for device-reported failures and "0"
            // for success. ExitCode is left at its default.
            ReplyToClient(new DeviceFormReply
            {
                response = "Error",
                responsecode = "2",
                description = errorMessage,
                ExitType = string.Empty
            });
        }

        private void InvokeSignatureReplyToClient()
        {
            if (ReplyToClient == null)
            {
                return;
            }

            // Raised from SignatureCapture's success event. The signature text is read back from
            // the capture object.
            ReplyToClient(new DeviceFormReply
            {
                response = "Success",
                responsecode = "0",
                description = "OK",
                ExitType = string.Empty,
                ExitCode = byte.MaxValue,
                Signature = (CaptureSignature?.GetObtainedSignature()) ?? string.Empty
            });
        }

        /// <summary>
        /// Elements are dynamic, so Id and Text are resolved at runtime. Select is lazy, so a
        /// missing member fails only when the result is consumed, not here. A null list yields an
        /// empty sequence.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<FormElementData> GetElementsData(System.Collections.Generic.IEnumerable<dynamic> elements, FormElementType elementType)
        {
            if (elements == null)
            {
                return new FormElementData[0];
            }

            return elements.Select(element => new FormElementData(elementType, element.Id, element.Text));
        }

        /// <summary>
        /// Same pattern, but it builds FormElementVisibility entries from each element's Visible
        /// flag. They are typed as FormElementData so they can be concatenated with text entries.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<FormElementData> GetElementsVisibility(System.Collections.Generic.IEnumerable<dynamic> elements, FormElementType elementType)
        {
            if (elements == null)
            {
                return new FormElementVisibility[0];
            }

            return elements.Select(element => new FormElementVisibility(elementType, element.Id, element.Visible));
        }

        /// <summary>
        /// A null list yields no states. Otherwise each element gives one state from its runtime Id
        /// and Checked members.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<FormCheckBoxState> GetCheckBoxesStates(System.Collections.Generic.IEnumerable<dynamic> elements)
        {
            if (elements == null)
            {
                return new FormCheckBoxState[0];
            }

            return elements.Select(element => new FormCheckBoxState(element.Id, element.Checked));
        }

        private void ResponseCallback(Command deviceResponse)
        {
            // Host-to-device commands that reach the callback are skipped, so only device messages
            // produce replies.
            if (deviceResponse.FromTo == CommandDirection.HostToDevice)
            {
                return;
            }

            switch (deviceResponse.MessageID)
            {
                case MESSAGE_ID.FORM_ENTRY_ACK:
                    {
                        var reply = GetReplyBasedOnFormEntryResponse(deviceResponse);
                        ReplyToClient(reply);
                    }
                    break;
                case MESSAGE_ID.ALPHA_INPUT_ACK:
                    {
                        var reply = GetReplyBasedOnInputResponse(deviceResponse, ParameterId.P180_SUPPLEMENTARY_DATA, ParameterId.P181_ALPHA_INPUT);
                        ReplyToClient(reply);
                    }
                    break;
                case MESSAGE_ID.NUMERIC_INPUT_ACK:
                    {
                        var reply = GetReplyBasedOnInputResponse(deviceResponse, ParameterId.P140_SUPPLEMENTARY_DATA, ParameterId.P141_NUMERIC_INPUT);
                        ReplyToClient(reply);
                    }
                    break;
                case MESSAGE_ID.TC_SCREEN_ACK:
                    {
                        var reply = GetReplyBasedOnTermAndCondResponse(deviceResponse);
                        ReplyToClient(reply);

                        // After a terms screen has been answered, an Offline command is queued for
                        // the device.
                        CmdManager.EnqueueRequest(new Offline(CommandDirection.HostToDevice));
                    }
                    break;
                case MESSAGE_ID.DISPLAY_INPUT_ON_SCREEN:
                case MESSAGE_ID.GET_VARIABLE:
                    {
                        // These messages belong to signature capture and are dropped until Start
                        // has created one.
                        if (CaptureSignature != null)
                        {
                            CaptureSignature.ProcessResponseFromDevice(deviceResponse);
                        }
                    }
                    break;
                // These are acknowledged without any reply to the client.
                case MESSAGE_ID.VIEW_FILE_ACK:
                case MESSAGE_ID.SIGN_FILE_ACK:
                case MESSAGE_ID.GET_NUMERIC_INPUT_ACK:
                case MESSAGE_ID.ERROR_ACK:
                    break;
                default:
                    break;
            }
        }

        private DeviceFormReply GetReplyBasedOnFormEntryResponse(Command deviceResponse)
        {
            // Success only when P161 is exactly "0"; any other value, including null, gives a
            // failure reply. Both replies carry the device's button states, and only success sets
            // ExitCode to byte.MaxValue.
            string exitType = deviceResponse.GetResponseParameterValue(ParameterId.P161_ACTION);
            if (exitType != "0")
            {
                var replyWhenNotZero = new DeviceFormReply();
                replyWhenNotZero.response = "Fail";
                replyWhenNotZero.responsecode = "1";
                replyWhenNotZero.description = "Call failed";
                replyWhenNotZero.ExitType = exitType;
                replyWhenNotZero.ButtonStates = deviceResponse.GetResponseButtonStates();
                return replyWhenNotZero;
            }

            var replyWhenZero = new DeviceFormReply();
            replyWhenZero.response = "Success";
            replyWhenZero.responsecode = "0";
            replyWhenZero.description = "OK";
            replyWhenZero.ExitType = exitType;
            replyWhenZero.ExitCode = byte.MaxValue;
            replyWhenZero.ButtonStates = deviceResponse.GetResponseButtonStates();
            return replyWhenZero;
        }

        private DeviceFormReply GetReplyBasedOnTermAndCondResponse(Command deviceResponse)
        {
            string exitType = deviceResponse.GetResponseParameterValue(ParameterId.P169_SIGNATURE_BLOCK_NUMBER);
            byte exitCode;

            // P170 must parse as an invariant integer from 0 to 255, so "300" or an empty value
            // throws. The exception leaves ResponseCallback before the client gets a reply or the
            // Offline command is queued.
            if (!byte.TryParse(deviceResponse.GetResponseParameterValue(ParameterId.P170_SIGNATURE_DATA_BLOCK), NumberStyles.Integer, CultureInfo.InvariantCulture, out exitCode))
            {
                throw new ApplicationException("Unable to parse the exit code to byte");
            }

            // Unlike the other builders, both outcomes carry the parsed exit code. Success depends
            // only on P169 being "0".
            if (exitType != "0")
            {
                var replyWhenNotZero = new DeviceFormReply();
                replyWhenNotZero.response = "Fail";
                replyWhenNotZero.responsecode = "1";
                replyWhenNotZero.description = "Call failed";
                replyWhenNotZero.ExitType = exitType;
                replyWhenNotZero.ExitCode = exitCode;
                return replyWhenNotZero;
            }

            var replyWhenZero = new DeviceFormReply();
            replyWhenZero.response = "Success";
            replyWhenZero.responsecode = "0";
            replyWhenZero.description = "OK";
            replyWhenZero.ExitType = exitType;
            replyWhenZero.ExitCode = exitCode;
            return replyWhenZero;
        }

        private DeviceFormReply GetReplyBasedOnInputResponse(Command deviceResponse, ParameterId exitTypeId, ParameterId inputDataId)
        {
            string exitType = deviceResponse.GetResponseParameterValue(exitTypeId);

            // Each parameter with the input id becomes one input state with an empty InputId. A
            // null value is stored as the text "null", and no matching parameter yields an empty
            // array.
            var inputStates = deviceResponse.ResponseParameterList
                .Where(respParam => respParam.ParameterId == inputDataId)
                .Select(respParam => new FormInputState { InputId = string.Empty, Text = respParam.Value ?? "null" })
                .ToArray();

            // Exit types "0", "1" and "2" all count as success. Any other value, or a missing one,
            // is a failure and leaves ExitCode at its default.
            if (exitType != "0" && exitType != "1" && exitType != "2")
            {
                var replyWhenNotSuccess = new DeviceFormReply();
                replyWhenNotSuccess.response = "Fail";
                replyWhenNotSuccess.responsecode = "1";
                replyWhenNotSuccess.description = "Call failed";
                replyWhenNotSuccess.ExitType = exitType;
                replyWhenNotSuccess.InputStates = inputStates;
                return replyWhenNotSuccess;
            }

            var replyWhenSuccess = new DeviceFormReply();
            replyWhenSuccess.response = "Success";
            replyWhenSuccess.responsecode = "0";
            replyWhenSuccess.description = "OK";
            replyWhenSuccess.ExitType = exitType;
            replyWhenSuccess.ExitCode = byte.MaxValue;
            replyWhenSuccess.InputStates = inputStates;
            return replyWhenSuccess;
        }
    }
}
