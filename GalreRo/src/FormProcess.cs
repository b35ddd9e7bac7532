/*
 * Drives a form session on a device: each DeviceFormRequest becomes a series of form commands sent
 * through S, and every outcome goes back to the client as a reply through ClientFormCallback.
 * Start either packs all setup commands into one CommandBatch or, when the first input is a
 * signature, sends them one at a time and then starts signature capture with no-wait sends.
 * ProcessCommand sends one command at a time behind a static lock, reading the command text and
 * writing back the device response by reflection, and treats a return value of "0" as failure.
 * Events raised by the device arrive in FormAgentEventHandler, which Start registers; it parses
 * signature packets into the GetSignatureData instance that Start created, and reports other
 * control events. S and ClientFormCallback must be set before Start runs, since both are
 * dereferenced without checks.
 */
using System;
using System.Collections.Generic;
using NorlaZa;
using System.Reflection;
using System.Threading;

namespace GalreRo
{
    ///---------------------------------------------------------------------------
    /// <summary>
    /// A class used to process EMV Form requests
    /// </summary>
    /// <see cref="GalreRo"/>
    internal class FormProcess
    {
        /// <summary>
        /// Model string passed to SetSigCapBoxArea when signature capture is set up in Start.
        /// </summary>
        private string _deviceModel;
        /// <summary>
        /// Log sink for every send, receive and reply; it is invoked directly, so it must not be
        /// null.
        /// </summary>
        private Action<string> _clientLogCallback;
        /// <summary>
        /// Created by Start on the signature path and shared with FormAgentEventHandler, which
        /// feeds each S01/S02 event into it and reads the parsed fields back.
        /// </summary>
        private GetSignatureData _signatureData;

        /// <summary>
        /// Receives every success, fail, error and event reply; it is invoked without a null check.
        /// </summary>
        internal Action<DeviceFormReplyBase> ClientFormCallback { get; set; }
        /// <summary>
        /// Device access: mbase is used for waited sends and for registering the event handler, sph
        /// for no-wait sends.
        /// </summary>
        internal HALInterface.SU S { get; set; }
        /// <summary>
        /// Static, so one command at a time runs across all FormProcess instances; callers that
        /// find it taken are rejected rather than queued.
        /// </summary>
        private static Object _lockProcessCommand = new Object();


        /// <summary>
        /// Only stores the model and log sink; S and ClientFormCallback are assigned separately
        /// through their properties.
        /// </summary>
        internal FormProcess(String deviceModel, Action<String> logCallback)
        {
            _clientLogCallback = logCallback;
            _deviceModel = deviceModel;
        }

        internal void Start(DeviceFormRequest req)
        {
            // Registered before any command is sent, so events raised by this form reach this
            // instance; it replaces any handler set earlier on the same mbase.
            S.mbase._formAgentEventHandler = FormAgentEventHandler;

            // Picks the path: null or empty Inputs, or a first input that is not a signature, goes
            // to the single batch; only a signature as the first input takes the step-by-step path
            // below.
            if ((req.Inputs == null) || (req.Inputs.Length == 0) || (!req.Inputs[0].IsSignature))
            {
                ProcessBatch(req);
            }
            else
            {
                try
                {
                    // Each step returns on failure with no further reply, because ProcessCommand
                    // has already sent an error or fail reply for the failing command.
                    InitForm initForm = new InitForm(req.FormName, false);
                    if (!ProcessCommand(initForm))
                    {
                        return;
                    }

                    // Initialize Form Values
                    if (!UpdateInternal(req))
                    {
                        return;
                    }

                    if ((req.Inputs != null) && (req.Inputs.Length > 0) && (req.Inputs[0].IsSignature))
                    {
                        // Signature setup uses no-wait sends, so success only means the send call
                        // was accepted; the device's answers arrive later as S01/S02 events in
                        // FormAgentEventHandler.
                        SetSigCapParams setSigCapParams = new SetSigCapParams(0, 0, '0', '0', 0, '5', '0', null);
                        if (!ProcessCommandNoWait(setSigCapParams))
                        {
                            return;
                        }

                        SetSigCapBoxArea setSigCapBoxArea = new SetSigCapBoxArea(_deviceModel);
                        if (!ProcessCommandNoWait(setSigCapBoxArea))
                        {
                            return;
                        }

                        // Kept in the field so FormAgentEventHandler can parse later signature
                        // events into this same object.
                        _signatureData = new GetSignatureData();
                        if (!ProcessCommandNoWait(_signatureData))
                        {
                            return;
                        }

                        // Reported once GetSignatureData has been sent, before any signature data
                        // has arrived.
                        CommandSuccessMessage("GetSignatureData");
                    }
                }
                catch (Exception ex)
                {
                    // ProcessCommand and ProcessCommandNoWait do not catch exceptions, so failures
                    // in reflection or in the device calls end up here as an error reply.
                    CommandException(ex);
                }
            }
        }

        /// <summary>
        /// Applies new control values to a form already started; the result is discarded because
        /// any failure has already been reported through ClientFormCallback.
        /// </summary>
        internal void Update(DeviceFormRequest req)
        {
            UpdateInternal(req);
        }

        /// <summary>
        /// Sends one waited command per property in a fixed order (prompts, buttons, check boxes,
        /// radio buttons, text boxes, then ShowForm) and stops at the first failure, leaving
        /// earlier properties applied on the device. Returns true only if every command, ShowForm
        /// included, succeeded. A null control collection throws inside the try, which yields an
        /// error reply and false.
        /// </summary>
        private bool UpdateInternal(DeviceFormRequest req)
        {
            try
            {
                foreach (FormPrompt prompt in req.Prompts)
                {
                    // With both Clear and Text set, the caption is first emptied and then set to
                    // Text, so Clear only changes the result when Text is null.
                    if (prompt.Clear)
                    {
                        SetPropValue clearCommand = new SetPropValue(prompt.Id, "CAPTION", "STRING", String.Empty);
                        if (!ProcessCommand(clearCommand))
                        {
                            return false;
                        }
                    }
                    if (prompt.Text != null)
                    {
                        SetPropValue setCaptionCommand = new SetPropValue(prompt.Id, "CAPTION", "STRING", prompt.Text);
                        if (!ProcessCommand(setCaptionCommand))
                        {
                            return false;
                        }
                    }

                    // Visibility is always sent, even for a prompt with no text change, as the
                    // BOOL strings "1" or "0".
                    SetPropValue setVisibleCommand = new SetPropValue(prompt.Id, "VISIBLE", "BOOL", prompt.Visible ? "1" : "0");
                    if (!ProcessCommand(setVisibleCommand))
                    {
                        return false;
                    }
                }

                foreach (FormButton button in req.Buttons)
                {
                    if (button.Text != null)
                    {
                        SetPropValue setCaptionCommand = new SetPropValue(button.Id, "CAPTION", "STRING", button.Text);
                        if (!ProcessCommand(setCaptionCommand))
                        {
                            return false;
                        }
                    }

                    SetPropValue setVisibleCommand = new SetPropValue(button.Id, "VISIBLE", "BOOL", button.Visible ? "1" : "0");
                    if (!ProcessCommand(setVisibleCommand))
                    {
                        return false;
                    }
                }

                // Each check box gets up to three commands: an optional caption, then SELECTED,
                // then VISIBLE.
                foreach (FormCheckBox checkBox in req.CheckBoxes)
                {
                    if (checkBox.Text != null)
                    {
                        SetPropValue setCaptionCommand = new SetPropValue(checkBox.Id, "CAPTION", "STRING", checkBox.Text);
                        if (!ProcessCommand(setCaptionCommand))
                        {
                            return false;
                        }
                    }

                    SetPropValue setSelectedCommand = new SetPropValue(checkBox.Id, "SELECTED", "BOOL", checkBox.Visible ? "1" : "0");
                    if (!ProcessCommand(setSelectedCommand))
                    {
                        return false;
                    }

                    SetPropValue setVisibleCommand = new SetPropValue(checkBox.Id, "VISIBLE", "BOOL", checkBox.Visible ? "1" : "0");
                    if (!ProcessCommand(setVisibleCommand))
                    {
                        return false;
                    }
                }

                // Radio buttons are handled in the same three steps as check boxes.
                foreach (FormRadioButton radioButton in req.RadioButtons)
                {
                    if (radioButton.Text != null)
                    {
                        SetPropValue setCaptionCommand = new SetPropValue(radioButton.Id, "CAPTION", "STRING", radioButton.Text);
                        if (!ProcessCommand(setCaptionCommand))
                        {
                            return false;
                        }
                    }

                    SetPropValue setSelectedCommand = new SetPropValue(radioButton.Id, "SELECTED", "BOOL", radioButton.Visible ? "1" : "0");
                    if (!ProcessCommand(setSelectedCommand))
                    {
                        return false;
                    }

                    SetPropValue setVisibleCommand = new SetPropValue(radioButton.Id, "VISIBLE", "BOOL", radioButton.Visible ? "1" : "0");
                    if (!ProcessCommand(setVisibleCommand))
                    {
                        return false;
                    }
                }

                foreach (FormTextBox textBox in req.TextBoxes)
                {
                    // Clear is sent before AddTextboxText, so on the device the order is always
                    // clear first, then add.
                    if (textBox.Clear)
                    {
                        ClearTextboxText clearCommand = new ClearTextboxText(textBox.Id);
                        if (!ProcessCommand(clearCommand))
                        {
                            return false;
                        }
                    }

                    if (textBox.Text != null)
                    {
                        AddTextboxText addTextboxTextCommand = new AddTextboxText(textBox.Id, textBox.Text);
                        if (!ProcessCommand(addTextboxTextCommand))
                        {
                            return false;
                        }
                    }

                    SetPropValue setVisibleCommand = new SetPropValue(textBox.Id, "VISIBLE", "BOOL", textBox.Visible ? "1" : "0");
                    if (!ProcessCommand(setVisibleCommand))
                    {
                        return false;
                    }
                }

                // Sent last so the form is shown only after all its properties have been set.
                ShowForm showForm = new ShowForm();
                if (!ProcessCommand(showForm))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Returning false after the error reply makes Start stop before any signature
                // setup.
                CommandException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the same command sequence as UpdateInternal, preceded by InitForm, and sends it
        /// as one CommandBatch in one waited exchange, so per-command early stops do not happen
        /// here; success is judged from the batch's return value array. Example: a single prompt
        /// with Clear and Text and no other controls gives InitForm, empty caption, text caption,
        /// VISIBLE and ShowForm, five commands in all. The result of ProcessCommand is ignored
        /// because it already sends the reply.
        /// </summary>
        private void ProcessBatch(DeviceFormRequest req)
        {
            List<FormCommandBase> commands = new List<FormCommandBase>();
            try
            {
                // Initialize Form
                commands.Add(new InitForm(req.FormName, false));


                // Initialize Form Values
                foreach (FormPrompt prompt in req.Prompts)
                {
                    if (prompt.Clear)
                    {
                        commands.Add(new SetPropValue(prompt.Id, "CAPTION", "STRING", String.Empty));
                    }
                    if (prompt.Text != null)
                    {
                        commands.Add(new SetPropValue(prompt.Id, "CAPTION", "STRING", prompt.Text));
                    }

                    commands.Add(new SetPropValue(prompt.Id, "VISIBLE", "BOOL", prompt.Visible ? "1" : "0"));
                }

                foreach (FormButton button in req.Buttons)
                {
                    if (button.Text != null)
                    {
                        commands.Add(new SetPropValue(button.Id, "CAPTION", "STRING", button.Text));
                    }

                    commands.Add(new SetPropValue(button.Id, "VISIBLE", "BOOL", button.Visible ? "1" : "0"));
                }

                foreach (FormCheckBox checkBox in req.CheckBoxes)
                {
                    if (checkBox.Text != null)
                    {
                        commands.Add(new SetPropValue(checkBox.Id, "CAPTION", "STRING", checkBox.Text));
                    }

                    commands.Add(new SetPropValue(checkBox.Id, "SELECTED", "BOOL", checkBox.Visible ? "1" : "0"));

                    commands.Add(new SetPropValue(checkBox.Id, "VISIBLE", "BOOL", checkBox.Visible ? "1" : "0"));
                }

                foreach (FormRadioButton radioButton in req.RadioButtons)
                {
                    if (radioButton.Text != null)
                    {
                        commands.Add(new SetPropValue(radioButton.Id, "CAPTION", "STRING", radioButton.Text));
                    }

                    commands.Add(new SetPropValue(radioButton.Id, "SELECTED", "BOOL", radioButton.Visible ? "1" : "0"));

                    commands.Add(new SetPropValue(radioButton.Id, "VISIBLE", "BOOL", radioButton.Visible ? "1" : "0"));
                }

                foreach (FormTextBox textBox in req.TextBoxes)
                {
                    if (textBox.Clear)
                    {
                        commands.Add(new ClearTextboxText(textBox.Id));
                    }
                    if (textBox.Text != null)
                    {
                        commands.Add(new AddTextboxText(textBox.Id, textBox.Text));
                    }

                    commands.Add(new SetPropValue(textBox.Id, "VISIBLE", "BOOL", textBox.Visible ? "1" : "0"));
                }

                commands.Add(new ShowForm());
                CommandBatch batchCommand = CommandBatch.GetInstance(commands);
                ProcessCommand(batchCommand);

            }
            catch (Exception ex)
            {
                CommandException(ex);
            }
        }

        /// <summary>
        /// Adds one list box item per line item to the control ControlId, passing the line number
        /// as a string and "1" as the last argument, and stops at the first failure. An empty list
        /// sends only ShowForm.
        /// </summary>
        internal void LineItem(DeviceFormLineItemRequest formLineItemRequest)
        {
            try
            {
                foreach (FormLineItem lineItem in formLineItemRequest.LineItems)
                {
                    AddListboxItem addListBoxCommand = new AddListboxItem(formLineItemRequest.ControlId, lineItem.LineNumber.ToString(), lineItem.Text, "1");
                    if (!ProcessCommand(addListBoxCommand))
                    {
                        return;
                    }
                }

                // ShowForm after the items so the form is shown again with the new entries.
                ShowForm showForm = new ShowForm();
                ProcessCommand(showForm);

            }
            catch (Exception ex)
            {
                CommandException(ex);
            }
        }

        /// <summary>
        /// Clears the device screen; failures come back through the same reply callbacks as other
        /// commands.
        /// </summary>
        internal void End()
        {
            try
            {
                ClearScreen cs = new ClearScreen();
                ProcessCommand(cs);
            }
            catch (Exception ex)
            {
                CommandException(ex);
            }
        }





        /// <summary>
        /// Reads CommandAsHexString and CommandAsString from the runtime type by reflection, logs
        /// the hex form and sends the string through sph.SendNoWait. It takes no lock and reads no
        /// response; true means only that the send call returned SUCCESS, otherwise an error reply
        /// with the error name is sent.
        /// </summary>
        private bool ProcessCommandNoWait(FormCommandBase formCommand)
        {

            Type t = formCommand.GetType();

            String formCommandName = t.Name;
            PropertyInfo formCommandAsHexString = t.GetProperty("CommandAsHexString");
            PropertyInfo formCommandAsString = t.GetProperty("CommandAsString");

            _clientLogCallback.Invoke(">>>>>>>> Sending " + formCommandAsHexString.GetValue(formCommand));
            scd915DLLBase.scd915ErrorType returnType = S.sph.SendNoWait((String)formCommandAsString.GetValue(formCommand), null);
            if ((!returnType.Equals(scd915DLLBase.scd915ErrorType.SUCCESS)))
            {
                CommandError(formCommandName, returnType);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one command and waits for the device reply while holding the static lock.
        /// Properties are found on the runtime type by reflection; the raw reply bytes are written
        /// into the command's Response, and ReturnValue, read afterwards, decides success or
        /// failure. Exceptions are not caught here and go to the caller's catch; the finally block
        /// releases the lock on every path.
        /// </summary>
        private bool ProcessCommand(FormCommandBase formCommand)
        {
            bool lockTaken = false;
            try
            {

                Type t = formCommand.GetType();

                String formCommandName = t.Name;
                _clientLogCallback.Invoke("======== ProcessCommand(" + formCommandName + ")");


                // TryEnter with no timeout returns at once; if another thread holds the lock, the
                // command is reported as an error instead of waiting.
                Monitor.TryEnter(_lockProcessCommand, ref lockTaken);
                if (lockTaken)
                {
                    PropertyInfo formCommandAsHexString = t.GetProperty("CommandAsHexString");
                    PropertyInfo formCommandAsString = t.GetProperty("CommandAsString");
                    PropertyInfo formCommandResponsePI = null;
                    try //For some reason, when "CommandBatch" exists as a command rather than a response, it won't accept the below parameters...
                    {
                        formCommandResponsePI = t.GetProperty("Response");
                    }
                    catch (AmbiguousMatchException)
                    {
                        // GetProperty throws AmbiguousMatchException when more than one public
                        // property of that name is visible on the type; the fallback takes only
                        // the one declared on the runtime type itself.
                        formCommandResponsePI = t.GetProperty("Response", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                    }
                    PropertyInfo formCommandResponseAsHexString = null;
                    try
                    {
                        formCommandResponseAsHexString = t.GetProperty("ResponseAsHexString");
                    }
                    catch (AmbiguousMatchException)
                    {
                        formCommandResponseAsHexString = t.GetProperty("ResponseAsHexString", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                    }
                    PropertyInfo formCommandReturnValuePI = null;
                    try
                    {
                        formCommandReturnValuePI = t.GetProperty("ReturnValue");
                    }
                    catch (AmbiguousMatchException)
                    {
                        // BindingFlags.DeclaredOnly alone names neither Instance/Static nor
                        // Public/NonPublic, so this lookup yields null; for CommandBatch the
                        // property is then chosen by its string[] return type instead.
                        formCommandReturnValuePI = t.GetProperty("ReturnValue", BindingFlags.DeclaredOnly);
                        if ((formCommandReturnValuePI == null) && (formCommandName.Equals("CommandBatch")))
                        {
                            formCommandReturnValuePI = t.GetProperty("ReturnValue", typeof(string[]));
                        }
                    }



                    _clientLogCallback.Invoke(">>>>>>>> Sending " + formCommandAsHexString.GetValue(formCommand));
                    Byte[] response;
                    // Blocks until the device answers or the send fails; any result other than
                    // SUCCESS is reported as an error reply carrying the enum name.
                    scd915DLLBase.scd915ErrorType returnType = S.mbase.SendAndWaitForData((String)formCommandAsString.GetValue(formCommand), String.Empty, out response);
                    if ((!returnType.Equals(scd915DLLBase.scd915ErrorType.SUCCESS)))
                    {
                        CommandError(formCommandName, returnType);
                        return false;
                    }
                    // A null response counts as success without any return value check.
                    if (response != null)
                    {
                        // Writing the raw bytes into Response must come before reading
                        // ResponseAsHexString and ReturnValue, which are read from the command
                        // after it.
                        formCommandResponsePI.SetValue(formCommand, response);
                        _clientLogCallback.Invoke("<<<<<<<< Received " + formCommandResponseAsHexString.GetValue(formCommand));

                        object fcrv = formCommandReturnValuePI.GetValue(formCommand);
                        String retVal = null;
                        bool retValSuccess = true;
                        // For an array, each element is appended on its own tab-indented line, and
                        // any element whose text ends in '0' marks failure. Example: {"1","0"}
                        // gives "\n\t1\n\t0"; the second element ends in '0', so the reply is FAIL
                        // with that text as ExitType.
                        if (fcrv is String[])
                        {
                            foreach (String iter in (String[])fcrv)
                            {
                                retVal += Environment.NewLine + '\t' + iter;
                                if (retVal[retVal.Length - 1].Equals('0'))
                                {
                                    retValSuccess = false;
                                }
                            }
                        }
                        else
                        {
                            // For a single string, only an exact "0" counts as failure.
                            retVal = (String)fcrv;
                            if (retVal.Equals("0"))
                            {
                                retValSuccess = false;
                            }
                        }

                        if (!retValSuccess)
                        {
                            this.CommandFailMessage(formCommandName, retVal);
                            return false;
                        }
                        this.CommandSuccessMessage(formCommandName, retVal);
                    }
                    else
                    {
                        this.CommandSuccessMessage(formCommandName);
                    }
                    return true;
                }
                else
                {
                    this.CommandError(formCommandName, "There is a command in progress.");
                    return false;
                }
            }
            finally
            {
                // Exit only when TryEnter acquired the lock; exiting a monitor the thread does not
                // own throws SynchronizationLockException.
                if (lockTaken)
                {
                    Monitor.Exit(_lockProcessCommand);
                }
            }
        }

        /// <summary>
        /// Success reply with responsecode "0"; ExitType carries the return value text, or an empty
        /// string when the device sent no response.
        /// </summary>
        private void CommandSuccessMessage(String cmdName, string retVal = "")
        {
            DeviceFormReply errorMsg = new DeviceFormReply();

            errorMsg.responsecode = "0";
            errorMsg.response = "SUCCESS";
            errorMsg.description = "'" + cmdName + "'";
            errorMsg.ExitType = retVal;

            LogDFR(errorMsg);
            ClientFormCallback(errorMsg);
        }

        /// <summary>
        /// Fail reply with responsecode "1": the device answered, but a return value was "0".
        /// </summary>
        private void CommandFailMessage(String cmdName, string retVal)
        {
            DeviceFormReply errorMsg = new DeviceFormReply();

            errorMsg.responsecode = "1";
            errorMsg.response = "FAIL";
            errorMsg.description = "'" + cmdName + "'";
            errorMsg.ExitType = retVal;

            LogDFR(errorMsg);
            ClientFormCallback(errorMsg);
        }
      
        /// <summary>
        /// Converts the error enum to its name with Enum.GetName and sends the string form.
        /// </summary>
        private void CommandError(String cmdName, scd915DLLBase.scd915ErrorType returnType)
        {
            CommandError(cmdName, Enum.GetName(typeof(scd915DLLBase.scd915ErrorType), returnType));
        }

        /// <summary>
        /// Error reply with responsecode "2" and ExitCode 0xFF, used both for send failures and for
        /// a command rejected because the lock was held.
        /// </summary>
        private void CommandError(String cmdName, String returnType)
        {
            DeviceFormReply errorMsg = new DeviceFormReply();

            errorMsg.responsecode = "2";
            errorMsg.response = "ERROR";
            errorMsg.description = "'" + cmdName + "' failed.";
            errorMsg.ExitType = returnType;
            errorMsg.ExitCode = (byte)0xff;

            LogDFR(errorMsg);
            ClientFormCallback(errorMsg);
        }

        /// <summary>
        /// Writes the reply as one multi-line block between dashed rules. ExitCode is shown as two
        /// hex digits, so 255 prints as "xFF"; null ButtonStates or InputStates print only their
        /// heading.
        /// </summary>
        private void LogDFR(DeviceFormReply dfr)
        {
            String logStr = "---------------------------------------------------";
            logStr += Environment.NewLine + "response    :  " + dfr.response;
            logStr += Environment.NewLine + "responsecode:  " + dfr.responsecode;
            logStr += Environment.NewLine + "description :  " + dfr.description;
            logStr += Environment.NewLine + "ExitType    :  " + dfr.ExitType;
            logStr += Environment.NewLine + "ExitCode    :  x" + (dfr.ExitCode).ToString("X2");

            logStr += Environment.NewLine + "ButtonStates:";
            if (dfr.ButtonStates != null)
            {
                foreach (FormButtonState formButtonState in dfr.ButtonStates)
                {
                    logStr += Environment.NewLine + "               Id=" + formButtonState.Id + "  Checked=" + formButtonState.Checked;
                }
            }
            logStr += Environment.NewLine + "InputStates :";
            if (dfr.InputStates != null)
            {
                foreach (FormInputState formInputState in dfr.InputStates)
                {
                    logStr += Environment.NewLine + "               Id=" + formInputState.InputId + "  Text=" + formInputState.Text;
                }
            }
            logStr += Environment.NewLine + "Signature   :  " + dfr.Signature;
            logStr += Environment.NewLine + "---------------------------------------------------";
            _clientLogCallback.Invoke(logStr);
        }

        /// <summary>
        /// Turns any exception into a base reply with responsecode "2" whose description holds the
        /// exception type, message and stack trace; no ExitType or ExitCode is set.
        /// </summary>
        private void CommandException(Exception ex)
        {
            string errorMsg = ex.GetType().Name + "\r\n" + ex.Message + "\r\n\r\n" + ex.StackTrace;
            DeviceFormReplyBase deviceFormReply = new DeviceFormReplyBase();
            deviceFormReply.responsecode = "2";
            deviceFormReply.response = "ERROR";
            deviceFormReply.description = errorMsg;
            _clientLogCallback.Invoke("<><><><> " + errorMsg);
            ClientFormCallback(deviceFormReply);
        }

        /// <summary>
        /// The first three bytes, decoded as UTF-8, choose how the event is handled, so eventData
        /// must hold at least three bytes or GetString throws. "S01" and "S02" feed _signatureData,
        /// which Start sets on the signature path; every other event is parsed as a FormEvent.
        /// </summary>
        private void FormAgentEventHandler(byte[] eventData)
        {
            String eventID = System.Text.Encoding.UTF8.GetString(eventData, 0, 3);
            if (eventID.Equals("S01"))
            {
                // Assigning Response is what lets _signatureData expose the fields read below.
                _signatureData.Response = eventData;
                _clientLogCallback.Invoke("<<<<<<< Received: " + _signatureData.ResponseAsHexString[0]);
                // TotalBytes of zero is reported as a FAIL reply marked CANCELLED; any other value
                // gives a SUCCESS reply listing the header fields as input states.
                if (_signatureData.TotalBytes == 0)
                {
                    DeviceFormReplyBase deviceFormReply = new DeviceFormReplyBase();
                    deviceFormReply.responsecode = "1";
                    deviceFormReply.response = "FAIL";
                    deviceFormReply.description = "Signature Data  -  CANCELLED";
                    ClientFormCallback(deviceFormReply);
                }
                else
                {
                    DeviceFormReply deviceFormReply = new DeviceFormReply();

                    deviceFormReply.responsecode = "0";
                    deviceFormReply.response = "SUCCESS";
                    deviceFormReply.description = "S01 - Signature Data";
                    deviceFormReply.InputStates = new FormInputState[] { new FormInputState() { InputId = "Total Bytes", Text = _signatureData.TotalBytes.ToString() },
                                                                         new FormInputState() { InputId = "Bytes Per Packet", Text = _signatureData.BytesPerPacket.ToString() },
                                                                         new FormInputState() { InputId = "Signature Format", Text = _signatureData.SignatureFormat.ToString() },
                                                                         new FormInputState() { InputId = "Endianness", Text = _signatureData.Endianness.ToString() },
                                                                         new FormInputState() { InputId = "Resolution", Text = _signatureData.Resolution.ToString() } };

                    ClientFormCallback(deviceFormReply);
                }
            }
            else if (eventID.Equals("S02"))
            {
                // Each S02 packet is written into the same _signatureData; the log shows the last
                // entry of ResponseAsHexString.
                _signatureData.Response = eventData;
                var retValue = _signatureData.ReturnValue;
                _clientLogCallback.Invoke("<<<<<<< Received: " + _signatureData.ResponseAsHexString[_signatureData.ResponseAsHexString.Count - 1]);
                DeviceFormReply deviceFormReply = new DeviceFormReply();

                deviceFormReply.responsecode = "0";
                deviceFormReply.response = "SUCCESS";
                deviceFormReply.description = "S02 - Signature Packet";
                deviceFormReply.InputStates = new FormInputState[] { new FormInputState() { InputId = "More", Text = _signatureData.More.ToString() },
                                                                         new FormInputState() { InputId = "Packet Size", Text = _signatureData.LastPacketSize.ToString() } };

                // Only when More is 'N' is SignatureData decoded as UTF-8 into the reply's
                // Signature; replies for other packets carry only More and the packet size.
                if (_signatureData.More == 'N')
                {
                    deviceFormReply.Signature = System.Text.Encoding.UTF8.GetString(_signatureData.SignatureData);
                }

                ClientFormCallback(deviceFormReply);
            }
            else
            {
                FormEvent formEvent = new FormEvent(eventData);
                _clientLogCallback.Invoke("<<<<<<< Received: " + formEvent.EventAsHexString);
                DeviceFormReply deviceFormReply = new DeviceFormReply();

                deviceFormReply.responsecode = "0";
                deviceFormReply.response = "SUCCESS";
                // The form name from the event goes into the description.
                deviceFormReply.description = formEvent.FormName;

                // Control types "2", "6" and "14" are reported as one ButtonStates entry with
                // CtrlData as Checked; any other type becomes one InputStates entry with CtrlData
                // as Text.
                if ((formEvent.CtrlType.Equals("2")) || (formEvent.CtrlType.Equals("6")) || (formEvent.CtrlType.Equals("14")))
                {
                    deviceFormReply.ButtonStates = new FormButtonState[] { new FormButtonState() { Id = formEvent.CtrlID, Checked = formEvent.CtrlData } };
                }
                else
                {
                    deviceFormReply.InputStates = new FormInputState[] { new FormInputState() { InputId = formEvent.CtrlID, Text = formEvent.CtrlData } };
                }


                ClientFormCallback(deviceFormReply);
            }
        }
    }
}
