/*
 * Runs one form session on a device through a shared Commands object and turns the device's
 * replies into DeviceFormReply objects for the client. The constructor points the Commands
 * object's ClientCallback at ResponseCallback. From then on, Start, Update, LineItem and End send
 * requests, and every reply comes back through ResponseCallback. Device-bound traffic is only
 * logged; FormEntry, NumericInput, AlphaInput, TermsAndConditions and Signature replies are also
 * parsed and passed to ClientFormCallback. A static lock, shared by all instances, serializes the
 * log lines, and End has to come last because it drops the Commands reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IngenicoCommands;

namespace IngenicoHALInterface
{
    /// <summary>
    /// Holds its Commands object from construction until End and keeps the client's log delegate
    /// for the whole session.
    /// </summary>
    class FormProcess
    {
        #region Public Methods
        /// <summary>
        /// Invoked directly from ResponseCallback with each parsed reply, with no null check, so it
        /// must be assigned before Start sends anything the device answers.
        /// </summary>
        internal Action<NorlaZa.DeviceFormReply> ClientFormCallback { get; set; }

        /// <summary>
        /// Assigning ClientCallback replaces any earlier handler on the Commands object, so from
        /// here on every command reply reaches this instance's ResponseCallback.
        /// </summary>
        internal FormProcess(Commands commands, Action<string> clientLogCallback)
        {
            _commands = commands;
            _commands.ClientCallback = ResponseCallback;
            _clientLogCallback = clientLogCallback;
        }

        /// <summary>
        /// A request with no inputs becomes a full form: its elements are sent first, then button
        /// visibility. A request with inputs uses only its first input, tested in the order
        /// numeric, alphanumeric, terms and conditions, signature. An input that matches none of
        /// these sends nothing.
        /// </summary>
        internal void Start(NorlaZa.DeviceFormRequest req)
        {
            // A null Inputs array and an empty one are handled the same way, as a plain form.
            if (req.Inputs == null || req.Inputs.Length == 0)
            {
                List<TaldeTo.Devices.FormElementType> textElementType = new List<TaldeTo.Devices.FormElementType>();
                List<string> textElementId = new List<string>();
                List<string> textElementValue = new List<string>();
                List<string> buttonId = new List<string>();
                List<string> buttonVisible = new List<string>();
                List<string> checkboxId = new List<string>();
                List<string> checkboxChecked = new List<string>();

                // Both checkbox lists are passed here, so checkboxes are included in the form
                // entry, unlike in Update.
                GetElements(req, textElementType, textElementId, textElementValue, buttonId, buttonVisible, checkboxId, checkboxChecked);

                // Text elements hold the prompts and only those buttons that have text; the
                // visibility of every button goes in the separate update below.
                _commands.FormEntryRequest(req.FormName, textElementType.ToArray(), textElementId.ToArray(), textElementValue.ToArray(), checkboxId.ToArray(), checkboxChecked.ToArray());

                // For example, two buttons, the first visible and the second hidden, give one
                // update with types [Button, Button], their two ids and values ["S", "H"].
                if (buttonId.Count > 0)
                {
                    // Wait to give processtext a chance to finish.
                    System.Threading.Thread.Sleep(1100);
                    TaldeTo.Devices.FormElementType[] buttonType = new TaldeTo.Devices.FormElementType[buttonId.Count];
                    for (int i = 0; i < buttonType.Length; i++)
                    {
                        buttonType[i] = TaldeTo.Devices.FormElementType.Button;
                    }
                    _commands.UpdateFormElement(buttonType, buttonId.ToArray(), buttonVisible.ToArray());
                }
            }
            else
            {
                if (req.Inputs[0].IsNumeric)
                {
                    // The mask character becomes a one-character string. The prompt is the first
                    // prompt's Text if that prompt is a FormControl, null if it is some other
                    // type, and "" when there are no prompts.
                    _commands.NumericInputRequest(new string(req.Inputs[0].CharacterMask, 1), req.Inputs[0].MinLength, req.Inputs[0].MaxLength, (req.Prompts.Length != 0) ? (req.Prompts[0] as NorlaZa.FormControl)?.Text : "", req.Inputs[0].FormatSpecifier, req.FormName);
                }
                else if (req.Inputs[0].IsAlphaNumeric)
                {
                    _commands.AlphaInputRequest(new string(req.Inputs[0].CharacterMask, 1), req.Inputs[0].MinLength, req.Inputs[0].MaxLength, (req.Prompts.Length != 0) ? (req.Prompts[0] as NorlaZa.FormControl)?.Text : "", req.Inputs[0].FormatSpecifier, req.FormName);
                }
                else if (req.Inputs[0].IsTC)
                {
                    // TCFile must hold a decimal integer; Int32.Parse throws on anything else, and
                    // then no request is sent.
                    int file = Int32.Parse(req.Inputs[0].TCFile);
                    _commands.TermsAndConditions(false, file, 0, req.FormName);
                }
                else if (req.Inputs[0].IsSignature)
                {
                    // Without a prompt the default prompt "165" is used; a prompt that is not a
                    // FormControl throws.
                    _commands.SignatureRequest((req.Prompts.Length != 0) ? (req.Prompts[0] as NorlaZa.FormControl).Text : "165", req.FormName);
                }
            }
        }

        /// <summary>
        /// Acts only on requests without inputs; a request with inputs sends nothing. Text elements
        /// and button visibility go out together in a single UpdateFormElement call.
        /// </summary>
        internal void Update(NorlaZa.DeviceFormRequest req)
        {
            if (req.Inputs == null || req.Inputs.Length == 0)
            {
                List<TaldeTo.Devices.FormElementType> textElementType = new List<TaldeTo.Devices.FormElementType>();
                List<string> textElementId = new List<string>();
                List<string> textElementValue = new List<string>();
                List<string> buttonId = new List<string>();
                List<string> buttonVisible = new List<string>();

                // Passing null checkbox lists makes GetElements skip checkboxes, so an update
                // never changes a checkbox.
                GetElements(req, textElementType, textElementId, textElementValue, buttonId, buttonVisible, null, null);

                // Each button adds a Button type that lines up with its id and "S"/"H" value
                // appended below. For example, prompt P1 and a visible button B1 with text "OK"
                // give ids [P1, B1, B1] and values [prompt text, "OK", "S"]: a button with text is
                // sent twice.
                for (int i = 0; i < buttonId.Count; i++)
                {
                    textElementType.Add(TaldeTo.Devices.FormElementType.Button);
                }
                textElementId.AddRange(buttonId);
                textElementValue.AddRange(buttonVisible);

                _commands.UpdateFormElement(textElementType.ToArray(), textElementId.ToArray(), textElementValue.ToArray());
            }
        }

        /// <summary>
        /// If ClearDisplay is set, the display is cleared before writing, so the new items replace
        /// the old ones. Then one SetVariable is sent per item, in list order, with the item's
        /// LineNumber as the variable number.
        /// </summary>
        internal void LineItem(NorlaZa.DeviceFormLineItemRequest formLineItemRequest)
        {
            if (formLineItemRequest.ClearDisplay)
            {
                _commands.SoftReset(TaldeTo.Devices.ResetType.ClearLineItemDisplay);
            }

            foreach (NorlaZa.FormLineItem item in formLineItemRequest.LineItems)
            {
                _commands.SetVariable(item.LineNumber, item.Text);
            }

        }

        /// <summary>
        /// The order matters: the reset is sent while the Commands reference is still held. After
        /// that the callback is detached, so late replies no longer reach this instance. Any
        /// further method call on this instance then finds _commands null.
        /// </summary>
        internal void End()
        {
            _commands.SoftReset(TaldeTo.Devices.ResetType.ClearLineItemDisplay);
            _commands.ClientCallback = null;
            _commands = null;
        }
        #endregion Public
        #region Private Methods

        /// <summary>
        /// Appends to the caller's lists, prompts first and then buttons, so the type, id and value
        /// lists stay index-aligned. The button lists get an entry for every button, but the text
        /// lists get one only for buttons with text, so the two sets can differ in length.
        /// </summary>
        private void GetElements(NorlaZa.DeviceFormRequest req,
                                    List<TaldeTo.Devices.FormElementType> textElementType,
                                    List<string> textElementId,
                                    List<string> textElementValue,
                                    List<string> buttonId,
                                    List<string> buttonVisible,
                                    List<string> checkboxId,
                                    List<string> checkboxChecked)
        {
            if (req.Prompts != null)
            {
                foreach (NorlaZa.FormPrompt prompt in req.Prompts)
                {
                    textElementType.Add(TaldeTo.Devices.FormElementType.TextField);
                    textElementId.Add(prompt.Id);
                    textElementValue.Add(prompt.Text);
                }
            }

            if (req.Buttons != null)
            {
                foreach (NorlaZa.FormButton button in req.Buttons)
                {
                    // A button with empty or null text appears only in the visibility lists, not
                    // as a text element.
                    if (!string.IsNullOrEmpty(button.Text))
                    {
                        textElementType.Add(TaldeTo.Devices.FormElementType.Button);
                        textElementId.Add(button.Id);
                        textElementValue.Add(button.Text);
                    }
                    buttonId.Add(button.Id);
                    // Visible maps to "S" and hidden to "H"; these are the values the callers send
                    // as button element values.
                    buttonVisible.Add(button.Visible ? "S" : "H");
                }
            }

            // Checkboxes are collected only when both output lists are supplied. A checked box is
            // recorded as "1" and an unchecked one as "0".
            if (req.CheckBoxes != null && checkboxId != null && checkboxChecked != null)
            {
                foreach (NorlaZa.FormCheckBox checkBox in req.CheckBoxes)
                {
                    checkboxId.Add(checkBox.Id);
                    checkboxChecked.Add(checkBox.Checked ? "1" : "0");
                }
            }
        }
        #endregion Private
        #region callback

        /// <summary>
        /// The isDeviceBound flag separates outgoing traffic, which is only logged, from device
        /// replies. Replies are parsed by command id; any id without a case below is dropped
        /// without a log line or a client callback.
        /// </summary>
        private void ResponseCallback(TaldeTo.Devices.CommandId c, List<KeyValuePair<String, String>> parameters, List<TaldeTo.Devices.Tag> tags, bool isDeviceBound)
        {
            if (isDeviceBound)
            {
                LogCallback(c, parameters, tags, isDeviceBound);
            }
            else
            {
                List<NorlaZa.FormButtonState>     buttonStateList = new List<NorlaZa.FormButtonState>();
                List<NorlaZa.FormInputState>      inputStateList = new List<NorlaZa.FormInputState>();

                NorlaZa.DeviceFormReply   formReply = new NorlaZa.DeviceFormReply();
                // Each case logs the reply, then scans the parameters in the order received. If a
                // key repeats, the last value wins for the response fields.
                switch (c)
                {
                    case TaldeTo.Devices.CommandId.FormEntry: 
                        LogCallback(c, parameters, tags, isDeviceBound);
                        foreach (var pair in parameters)
                        {
                            switch (pair.Key)
                            {
                                case "FormEntryRESExitType":
                                    // Only exit type "0" counts as success here; any other value
                                    // gives the Fail reply, and the raw value is kept in ExitType.
                                    if (pair.Value.Equals("0"))
                                    {
                                        formReply.response = "Success";
                                        formReply.responsecode = "0";
                                        formReply.description = "OK";
                                    }
                                    else
                                    {
                                        formReply.response = "Fail";
                                        formReply.responsecode = "1";
                                        formReply.description = "Call Failed";
                                    }
                                    formReply.ExitType = pair.Value;
                                    formReply.ExitCode = 255; //None
                                break;
                                // Both KeyId and ButtonId start a new button-state entry, and an
                                // empty value adds nothing.
                                case "FormEntryRESKeyId":
                                    if (string.IsNullOrEmpty(pair.Value)) { break; }
                                    buttonStateList.Add(new NorlaZa.FormButtonState { Id = pair.Value});
                                break;
                                case "FormEntryRESButtonId":
                                    if (string.IsNullOrEmpty(pair.Value)) { break; }
                                    buttonStateList.Add(new NorlaZa.FormButtonState { Id = pair.Value });
                                break;
                                case "FormEntryRESButtonState":
                                    // The state is written to the most recently added entry, so it
                                    // relies on the state pair coming after its id. For example,
                                    // ButtonId=B1, ButtonState=1, ButtonId=B2 gives B1 with
                                    // Checked "1" and B2 with Checked unset.
                                    if (!string.IsNullOrEmpty(pair.Value)) { buttonStateList[buttonStateList.Count - 1].Checked = pair.Value; }
                                break;
                            }
                        }

                        formReply.ButtonStates = buttonStateList.ToArray();
                        formReply.InputStates = inputStateList.ToArray();

                        ClientFormCallback(formReply);
                    break;

                    case TaldeTo.Devices.CommandId.NumericInput: 
                        LogCallback(c, parameters, tags, isDeviceBound);
                        foreach (var pair in parameters)
                        {
                            switch (pair.Key)
                            {
                                case "NumericInputRESExitType":
                                    // Exit types "0", "1" and "2" all count as success for numeric
                                    // input, and AlphaInput below uses the same rule.
                                    if (pair.Value.Equals("0") ||
                                        pair.Value.Equals("1")  ||
                                        pair.Value.Equals("2"))
                                    {
                                        formReply.response = "Success";
                                        formReply.responsecode = "0";
                                        formReply.description = "OK";
                                    }
                                    else
                                    {
                                        formReply.response = "Fail";
                                        formReply.responsecode = "1";
                                        formReply.description = "Call Failed";
                                    }
                                    formReply.ExitType = pair.Value;
                                    formReply.ExitCode = 255; //None
                                break;
                                case "NumericInputRESInputData":
                                    // Null input data is stored as the literal text "null".
                                    // InputId is left empty because Start asks for only one input.
                                    inputStateList.Add(new NorlaZa.FormInputState { Text = (pair.Value != null) ? pair.Value : "null" , InputId = ""});
                                break;
                            }
                        }

                        formReply.ButtonStates = buttonStateList.ToArray();
                        formReply.InputStates  = inputStateList.ToArray();

                        ClientFormCallback(formReply);
                    break;
                    case TaldeTo.Devices.CommandId.AlphaInput: 
                        LogCallback(c, parameters, tags, isDeviceBound);
                        foreach (var pair in parameters)
                        {
                            switch (pair.Key)
                            {
                                case "AlphaInputRESExitType":
                                    if (pair.Value.Equals("0") ||
                                        pair.Value.Equals("1") ||
                                        pair.Value.Equals("2"))
                                    {
                                        formReply.response = "Success";
                                        formReply.responsecode = "0";
                                        formReply.description = "OK";
                                    }
                                    else
                                    {
                                        formReply.response = "Fail";
                                        formReply.responsecode = "1";
                                        formReply.description = "Call Failed";
                                    }
                                    formReply.ExitType = pair.Value;
                                    formReply.ExitCode = 255; //None
                                break;
                                case "AlphaInputRESInputData":
                                    inputStateList.Add(new NorlaZa.FormInputState { Text = (pair.Value != null) ? pair.Value : "null", InputId = ""});
                                break;
                            }
                        }

                        formReply.ButtonStates = buttonStateList.ToArray();
                        formReply.InputStates  = inputStateList.ToArray();

                        ClientFormCallback(formReply);
                    break;
                    case TaldeTo.Devices.CommandId.TermsAndConditions: 
                        LogCallback(c, parameters, tags, isDeviceBound);
                        foreach (var pair in parameters)
                        {
                            switch (pair.Key)
                            {
                                case "TermsAndConditionsRESSignatureOnAccept":
                                    // Success here depends on SignatureOnAccept being "0", and
                                    // that value is also stored as ExitType. This case never sets
                                    // ExitCode to 255, so it keeps its default unless a key is
                                    // reported.
                                    if (pair.Value.Equals("0"))
                                    {
                                        formReply.response = "Success";
                                        formReply.responsecode = "0";
                                        formReply.description = "OK";
                                    }
                                    else
                                    {
                                        formReply.response = "Fail";
                                        formReply.responsecode = "1";
                                        formReply.description = "Call Failed";
                                    }
                                    formReply.ExitType = pair.Value;
                                    break;
                                case "TermsAndConditionsRESKeyPressed":
                                    // ExitCode holds the first character's code, cut to a byte;
                                    // for example, "A" gives 65.
                                    if (!string.IsNullOrEmpty(pair.Value)) { formReply.ExitCode = (byte)pair.Value[0]; }
                                break;
                            }
                        }

                        formReply.ButtonStates = buttonStateList.ToArray();
                        formReply.InputStates  = inputStateList.ToArray();

                        ClientFormCallback(formReply);
                        // The pause and the Offline command run on the thread that delivered the
                        // reply, after the client has already received it, so that thread is
                        // blocked for about a second.
                        System.Threading.Thread.Sleep(1000);
                        _commands.Offline();
                        break;
                    case TaldeTo.Devices.CommandId.Signature:
                        LogCallback(c, parameters, tags, isDeviceBound);
                        List<KeyValuePair<String, String>> keyValuePairList;
                        // The signature data is fetched after the Signature reply arrives. The
                        // reply always reports success, and Signature is the first pair's value,
                        // or "" when GetSignature returns no pairs.
                        keyValuePairList = new List<KeyValuePair<String, String>>(_commands.GetSignature());
                        formReply.response = "Success";
                        formReply.responsecode = "0";
                        formReply.description = "OK";
                        formReply.ExitType = "";
                        formReply.ExitCode = 255; //None
                        if (keyValuePairList.Count > 0)
                        {
                            formReply.Signature = keyValuePairList[0].Value;
                        }
                        else
                        {
                            formReply.Signature = "";
                        }
                        ClientFormCallback(formReply);
                        System.Threading.Thread.Sleep(1000);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one log line: seven spaces, the local time in angle brackets, "==&gt;" for
        /// device-bound traffic or "&lt;==" for replies, the command id and a colon. Then each
        /// parameter is appended as two spaces and key=value, in list order.
        /// </summary>
        public void LogCallback(TaldeTo.Devices.CommandId c, List<KeyValuePair<String, String>> parameters, List<TaldeTo.Devices.Tag> tags, bool isDeviceBound)
        {
            lock (logSyncObj)
            {
                DateTime clientTime = DateTime.Now;
                // The invariant culture keeps the timestamp format the same on every system
                // locale; the angle brackets are not format specifiers and are copied as written.
                string timeString = clientTime.ToString("<yyyy-MM-dd HH:mm:ss.fff>", System.Globalization.CultureInfo.InvariantCulture);
                System.Text.StringBuilder entryDataline = new System.Text.StringBuilder("       " + timeString + (isDeviceBound ? " ==> " : " <== "));
                entryDataline.Append(c.ToString() + ":");
                foreach (KeyValuePair<string, string> kvp in parameters)
                {
                    entryDataline.Append(string.Format("  {0}={1}", kvp.Key, kvp.Value));
                }

                // The log delegate is called inside the lock, so a slow client logger holds up
                // logging from every instance.
                _clientLogCallback(entryDataline.ToString());
            }
        }
        #endregion Callback

        /// <summary>
        /// Static, so log output from all instances is serialized, not just output within one
        /// session.
        /// </summary>
        private static object logSyncObj = new object();
        private Action<string> _clientLogCallback;
        private Commands _commands;
    }
}
