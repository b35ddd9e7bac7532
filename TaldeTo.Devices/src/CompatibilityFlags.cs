using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Group 13
    /// </summary>
    public class CompatibilityFlags: DeviceConfiguration
    {
        private string _message11ResponseFormat;
        private string _whenMessage11ReceivedInOffLineModeRespondWith;
        private string _assumeACKReceivedIfResponseMessageReceived;
        private string _transactionCanceledScreenTimeout;
        private string _responses1Through8InMsg04And19Select;
        private string _useSmartCompressionOnLineDisplay;
        private string _automaticResetAtTransactionEndSendsResetMsg;
        private string _restartTransactionOnDecline;
        private string _specifyApplicationFlowDestinationInResetMsg;
        private string _delayACK;
        private string _suppressSetVariableResponseMsg;
        private string _addSourceFieldToCardResponseMessage;
        private string _goOnlineAfterSuccessfullEFTDownload;
        private string _message07;
        private string _sendMessage31_1WhenPINEntryCancelled;
        private string _useAlternateTailgateMaxPacketSize;
        private string _whenConnectedRejectConnectionRequests;
        private string _hostCommunicationInactivityTimeout;
        private string _accountMessage12Response;

        /// <summary>
        /// Group index "13" identifies this settings group. Indices "10" and "13" are never
        /// registered here, so the list position of a property does not equal its index. For
        /// example, DelayACK is the tenth entry but has index "11".
        /// </summary>
        public CompatibilityFlags(): base("13")
        {

            // Every setter in this class checks its value before storing it. A rejected value
            // throws ArgumentException and leaves the previous value in place, because the field
            // is assigned only after the check.
            this.Properties.Add(new Property
                {
                    Index = "1",
                    Name = PropertyName<string>(() => this.Message11ResponseFormat),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Message11ResponseFormat),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Message11ResponseFormat").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "2",
                    Name = PropertyName<string>(() => this.WhenMessage11ReceivedInOffLineModeRespondWith),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.WhenMessage11ReceivedInOffLineModeRespondWith),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("WhenMessage11ReceivedInOffLineModeRespondWith").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "3",
                    Name = PropertyName<string>(() => this.AssumeACKReceivedIfResponseMessageReceived),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.AssumeACKReceivedIfResponseMessageReceived),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("AssumeACKReceivedIfResponseMessageReceived").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "4",
                    Name = PropertyName<string>(() => this.TransactionCanceledScreenTimeout),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.TransactionCanceledScreenTimeout),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("TransactionCanceledScreenTimeout").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "5",
                    Name = PropertyName<string>(() => this.Responses1Through8InMsg04And19Select),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Responses1Through8InMsg04And19Select),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Responses1Through8InMsg04And19Select").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "6",
                    Name = PropertyName<string>(() => this.UseSmartCompressionOnLineDisplay),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.UseSmartCompressionOnLineDisplay),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("UseSmartCompressionOnLineDisplay").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "7",
                    Name = PropertyName<string>(() => this.AutomaticResetAtTransactionEndSendsResetMsg),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.AutomaticResetAtTransactionEndSendsResetMsg),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("AutomaticResetAtTransactionEndSendsResetMsg").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "8",
                    Name = PropertyName<string>(() => this.RestartTransactionOnDecline),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.RestartTransactionOnDecline),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("RestartTransactionOnDecline").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "9",
                    Name = PropertyName<string>(() => this.SpecifyApplicationFlowDestinationInResetMsg),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.SpecifyApplicationFlowDestinationInResetMsg),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("SpecifyApplicationFlowDestinationInResetMsg").SetMethod)
                }
                );
            // This entry jumps from "9" to "11"; index "10" is not registered in this group.
            this.Properties.Add(new Property
                {
                    Index = "11",
                    Name = PropertyName<string>(() => this.DelayACK),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.DelayACK),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("DelayACK").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "12",
                    Name = PropertyName<string>(() => this.SuppressSetVariableResponseMsg),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.SuppressSetVariableResponseMsg),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("SuppressSetVariableResponseMsg").SetMethod)
                }
                );
            // This entry jumps from "12" to "14"; index "13" is not registered in this group.
            this.Properties.Add(new Property
                {
                    Index = "14",
                    Name = PropertyName<string>(() => this.AddSourceFieldToCardResponseMessage),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.AddSourceFieldToCardResponseMessage),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("AddSourceFieldToCardResponseMessage").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "15",
                    Name = PropertyName<string>(() => this.GoOnlineAfterSuccessfullEFTDownload),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.GoOnlineAfterSuccessfullEFTDownload),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("GoOnlineAfterSuccessfullEFTDownload").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "16",
                    Name = PropertyName<string>(() => this.Message07),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Message07),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Message07").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "17",
                    Name = PropertyName<string>(() => this.SendMessage31_1WhenPINEntryCancelled),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.SendMessage31_1WhenPINEntryCancelled),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("SendMessage31_1WhenPINEntryCancelled").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "18",
                    Name = PropertyName<string>(() => this.UseAlternateTailgateMaxPacketSize),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.UseAlternateTailgateMaxPacketSize),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("UseAlternateTailgateMaxPacketSize").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "19",
                    Name = PropertyName<string>(() => this.WhenConnectedRejectConnectionRequests),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.WhenConnectedRejectConnectionRequests),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("WhenConnectedRejectConnectionRequests").SetMethod)
                }
                );
            // Index "20" is one of the two timeout settings. Like "4", it is checked only for
            // digits and not against a list of flag values.
            this.Properties.Add(new Property
                {
                    Index = "20",
                    Name = PropertyName<string>(() => this.HostCommunicationInactivityTimeout),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.HostCommunicationInactivityTimeout),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("HostCommunicationInactivityTimeout").SetMethod)
                }
                );
            // This is the last entry, so the highest index in this group is "21", across nineteen
            // registered properties.
            this.Properties.Add(new Property
                {
                    Index = "21",
                    Name = PropertyName<string>(() => this.AccountMessage12Response),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.AccountMessage12Response),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("AccountMessage12Response").SetMethod)
                }
                );
        }

        /// <summary>
        /// Normal Mode Message 11 Response Format Flag: False [0] Selects long MSG 11 response,True [1] Selects Short MSG 11 response.
        /// </summary>
        public string Message11ResponseFormat
        {
            get { return this._message11ResponseFormat; }
            set
            {
                // Null passes the check and clears the setting, so "unset" stays distinct from
                // "0". The comparison is exact and ordinal, so "1 ", "01" or "true" are all
                // rejected.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    // The second argument becomes the exception's ParamName. It names the
                    // property, not the setter's implicit "value" parameter, so callers can tell
                    // which setting failed.
                    throw new ArgumentException("Must be either '0' or '1'.", "Message11ResponseFormat");
                }
                // Assignment happens only after the check passes. An exception above therefore
                // leaves the old value intact.
                this._message11ResponseFormat = value;
            }
        }

        /// <summary>
        /// Normal Mode Off-Line Response to Message 11 Flag: False [0] Selects Short MSG 11 response, True [1] Selects Long MSG 11 response.
        /// </summary>
        public string WhenMessage11ReceivedInOffLineModeRespondWith
        {
            get { return this._whenMessage11ReceivedInOffLineModeRespondWith; }
            set
            {
                // Same two-value rule as index "1": null, "0" or "1" are accepted, and anything
                // else throws.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "WhenMessage11ReceivedInOffLineModeRespondWith");
                }
                this._whenMessage11ReceivedInOffLineModeRespondWith = value;
            }
        }

        /// <summary>
        /// Normal Mode Message 70 Flag: False [0] ACK* on erroneous data received within 11 after processing, True [1] No Nak, assume ACK received.
        /// </summary>
        public string AssumeACKReceivedIfResponseMessageReceived
        {
            get { return this._assumeACKReceivedIfResponseMessageReceived; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "AssumeACKReceivedIfResponseMessageReceived");
                }
                this._assumeACKReceivedIfResponseMessageReceived = value;
            }
        }

        /// <summary>
        /// Normal Mode After cancelling a transaction, this is how long [1-255 seconds] the payment device displays 'Transaction Cancelled' before returning to the initial screen.
        /// </summary>
        public string TransactionCanceledScreenTimeout
        {
            get { return this._transactionCanceledScreenTimeout; }
            set
            {
                // Only the character set is checked here, with no numeric range, so for example
                // "5" and "300" both pass while "5s" or "-1" throw. Null skips the check and
                // clears the setting.
                if (value != null && !DeviceConfiguration.IsAllDigits(value))
                {
                    // The message says digits only, which matches the check above. It makes no
                    // statement about the range given in the summary.
                    throw new ArgumentException("Must contain only digits.", "TransactionCanceledScreenTimeout");
                }
                // The value is kept as the digit string that was passed in, not as a parsed
                // number, so leading zeros such as "005" are preserved.
                this._transactionCanceledScreenTimeout = value;
            }
        }

        /// <summary>
        /// Normal Mode Message 04 & 19 Limiting Flag: False [0] Do not limit responses to Selects 1-8, True [1] Limit responses to Selects 1-8.
        /// </summary>
        public string Responses1Through8InMsg04And19Select
        {
            get { return this._responses1Through8InMsg04And19Select; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "Responses1Through8InMsg04And19Select");
                }
                this._responses1Through8InMsg04And19Select = value;
            }
        }

        /// <summary>
        /// Normal Mode Line Display Compression Flag: False [0] Use Pad when cleaning data, True [1] Use Add when compressing data.
        /// </summary>
        public string UseSmartCompressionOnLineDisplay
        {
            get { return this._useSmartCompressionOnLineDisplay; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "UseSmartCompressionOnLineDisplay");
                }
                this._useSmartCompressionOnLineDisplay = value;
            }
        }

        /// <summary>
        /// Sound Mode for Reset Message Flag: False [0] Reset message without sound, True [1] Reset message with sound.
        /// </summary>
        public string AutomaticResetAtTransactionEndSendsResetMsg
        {
            get { return this._automaticResetAtTransactionEndSendsResetMsg; }
            set
            {
                // Unlike most flags in this group, this one accepts four values, "0" to "3", plus
                // null. For example, "2" is stored while "4" throws.
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2") && !value.Equals("3"))
                {
                    // The message lists all four accepted values, so it must stay in step with the
                    // check above if the set of values changes.
                    throw new ArgumentException("Must be either '0', '1', '2' or '3'.", "AutomaticResetAtTransactionEndSendsResetMsg");
                }
                this._automaticResetAtTransactionEndSendsResetMsg = value;
            }
        }

        /// <summary>
        /// Main Actions on Decline Auth Response Flag: False [0] End Payment after a decline. True [1] Restart after decline.
        /// </summary>
        public string RestartTransactionOnDecline
        {
            get { return this._restartTransactionOnDecline; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "RestartTransactionOnDecline");
                }
                this._restartTransactionOnDecline = value;
            }
        }

        /// <summary>
        /// Main Application Supporting Reset Msg 63 flag: 0 - No MSG 63 using specific application flow, 1 - Yes MSG 63 using specific application flow.
        /// </summary>
        public string SpecifyApplicationFlowDestinationInResetMsg
        {
            get { return this._specifyApplicationFlowDestinationInResetMsg; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "SpecifyApplicationFlowDestinationInResetMsg");
                }
                this._specifyApplicationFlowDestinationInResetMsg = value;
            }
        }

        /// <summary>
        /// Delay ACK Flag: False [0] ACK is sent right away, True [1] Delay ACK. This flag is currently only supported at the US Hosts
        /// </summary>
        public string DelayACK
        {
            get { return this._delayACK; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "DelayACK");
                }
                this._delayACK = value;
            }
        }

        /// <summary>
        /// Suppress Send of Message 33 Response to Set Variable Flag: False [0] Send Message 33 response. True [1] Suppress Message 33 response.
        /// </summary>
        public string SuppressSetVariableResponseMsg
        {
            get { return this._suppressSetVariableResponseMsg; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "SuppressSetVariableResponseMsg");
                }
                this._suppressSetVariableResponseMsg = value;
            }
        }

        /// <summary>
        /// Message 19 and 31 Source Field Flag: False [0] No, do not add source information to Message 19 and Message 31, True [1] Add source information to Message 19 and Message 31.
        /// </summary>
        public string AddSourceFieldToCardResponseMessage
        {
            get { return this._addSourceFieldToCardResponseMessage; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "AddSourceFieldToCardResponseMessage");
                }
                this._addSourceFieldToCardResponseMessage = value;
            }
        }

        /// <summary>
        /// Go Online After Successful Key or Application Download Flag: False [0] Do not resume online after EFT Download, True [1] Resume online after first EFT Download
        /// </summary>
        public string GoOnlineAfterSuccessfullEFTDownload
        {
            get { return this._goOnlineAfterSuccessfullEFTDownload; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "GoOnlineAfterSuccessfullEFTDownload");
                }
                this._goOnlineAfterSuccessfullEFTDownload = value;
            }
        }

        /// <summary>
        /// Normal Mode Message 07 Flag: False [0] Send Message 7 as a fixed fields, True [1] Send Message 7 without the Additional fields (Starting transaction), True [2] Send Message 7 without the Additional fields (Transaction complete)
        /// </summary>
        public string Message07
        {
            get { return this._message07; }
            set
            {
                // This setting accepts three values, "0", "1" or "2", plus null. A value of "3"
                // throws here even though the reset setting at index "7" accepts it.
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                {
                    // The message lists the three accepted values and must change together with
                    // the check above.
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "Message07");
                }
                this._message07 = value;
            }
        }

        /// <summary>
        /// Send Message 31 with field 1 to Host when PIN Entry Cancelled Flag
        /// <para />False [0] Do not send Message 31 with field 1 to Host at occurrence of PIN entry cancelled
        /// <para />True [1] Send Message 31 with field 1 to Host at occurrence of PIN entry cancelled
        /// </summary>
        public string SendMessage31_1WhenPINEntryCancelled
        {
            get { return this._sendMessage31_1WhenPINEntryCancelled; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "SendMessage31_1WhenPINEntryCancelled");
                }
                this._sendMessage31_1WhenPINEntryCancelled = value;
            }
        }

        /// <summary>
        /// Use Alternate Tailgate Max Request Packet Size Flag
        /// <para />False [0] Use Standard Max Request Packet Size
        /// <para />True [1] Use alternate Tailgate Max Request Packet Size as contained in Tailgate Option 3
        /// </summary>
        public string UseAlternateTailgateMaxPacketSize
        {
            get { return this._useAlternateTailgateMaxPacketSize; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "UseAlternateTailgateMaxPacketSize");
                }
                this._useAlternateTailgateMaxPacketSize = value;
            }
        }

        /// <summary>
        /// Restriction of Connection Requests Flag
        /// <para />False [0] Connection requests are accepted any time
        /// <para />True [1] Connection requests are only accepted when READY, e.g. When Pinpad is not processing any transaction or other function. Host will Receive **No Service** Response
        /// </summary>
        public string WhenConnectedRejectConnectionRequests
        {
            get { return this._whenConnectedRejectConnectionRequests; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "WhenConnectedRejectConnectionRequests");
                }
                this._whenConnectedRejectConnectionRequests = value;
            }
        }

        /// <summary>
        /// Host Communication Inactivity Time-out
        /// <para />Normal Mode No Host Communication Time-out [0 to 255 seconds] If value = 0, Disable feature
        /// </summary>
        public string HostCommunicationInactivityTimeout
        {
            get { return this._hostCommunicationInactivityTimeout; }
            set
            {
                // Digits only, with no range check. The summary gives "0" a meaning, and "0"
                // passes here like any other digit string, while "" is left to IsAllDigits to
                // decide.
                if (value != null && !DeviceConfiguration.IsAllDigits(value))
                {
                    throw new ArgumentException("Must contain only digits.", "HostCommunicationInactivityTimeout");
                }
                // The value is stored as the digit string passed in; it is not converted to a
                // number.
                this._hostCommunicationInactivityTimeout = value;
            }
        }

        /// <summary>
        /// Account Message 12 Response Flag
        /// <para />False [0] When Message 12 is successfull, Msg 13 response will be sent
        /// <para />True [1] When Message 12 is successfull, Msg 11 response will be sent
        /// </summary>
        public string AccountMessage12Response
        {
            get { return this._accountMessage12Response; }
            set
            {
                // Same two-value rule: only null, "0" or "1" are accepted.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "AccountMessage12Response");
                }
                this._accountMessage12Response = value;
            }
        }
    }
}
