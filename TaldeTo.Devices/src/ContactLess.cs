using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Contactless reader settings for device parameter group "8". Each property is a string so
    /// that null can mean "not set"; setters check format only and never parse the digits.
    /// </summary>
    public class Contactless : DeviceConfiguration
    {
        /// <summary>
        /// The "8" passed to the base constructor selects the device parameter group these indexes
        /// belong to; indexes are looked up within that group, so changing it moves every setting.
        /// </summary>
        public Contactless() : base("8")
        {
            // Index is the position of the setting inside the group, not the order of
            // registration. Gaps (2, 4, 9) are positions this class does not expose. Getter and
            // setter are bound by property name through reflection, so renaming a property without
            // updating its string here makes GetProperty return null and fails at construction.
            Properties.Add(new Property() { Index = "1", Name = PropertyName(() => ClessReaderMode), Getter = BuildGetter(() => ClessReaderMode), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessReaderMode").SetMethod) });
            Properties.Add(new Property() { Index = "3", Name = PropertyName(() => BeepWhenClessCardRead), Getter = BuildGetter(() => BeepWhenClessCardRead), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BeepWhenClessCardRead").SetMethod) });
            Properties.Add(new Property() { Index = "5", Name = PropertyName(() => ClessBothTracksInd), Getter = BuildGetter(() => ClessBothTracksInd), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessBothTracksInd").SetMethod) });
            Properties.Add(new Property() { Index = "6", Name = PropertyName(() => ClessTrack1Ind), Getter = BuildGetter(() => ClessTrack1Ind), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessTrack1Ind").SetMethod) });
            Properties.Add(new Property() { Index = "7", Name = PropertyName(() => ClessTrack2Ind), Getter = BuildGetter(() => ClessTrack2Ind), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessTrack2Ind").SetMethod) });
            Properties.Add(new Property() { Index = "8", Name = PropertyName(() => BadReadErrorDisplay), Getter = BuildGetter(() => BadReadErrorDisplay), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BadReadErrorDisplay").SetMethod) });
            // Index "10" follows "8"; keep each Index unique, since two entries with the same
            // Index would address the same device position.
            Properties.Add(new Property() { Index = "10", Name = PropertyName(() => ClessEventDelay), Getter = BuildGetter(() => ClessEventDelay), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessEventDelay").SetMethod) });
            Properties.Add(new Property() { Index = "11", Name = PropertyName(() => ClessFloorLimit), Getter = BuildGetter(() => ClessFloorLimit), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessFloorLimit").SetMethod) });
            Properties.Add(new Property() { Index = "12", Name = PropertyName(() => ClessSuspendSteps), Getter = BuildGetter(() => ClessSuspendSteps), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessSuspendSteps").SetMethod) });
            Properties.Add(new Property() { Index = "13", Name = PropertyName(() => ClessStatusUpdateSteps), Getter = BuildGetter(() => ClessStatusUpdateSteps), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessStatusUpdateSteps").SetMethod) });
            Properties.Add(new Property() { Index = "14", Name = PropertyName(() => ClessSuspendTimer), Getter = BuildGetter(() => ClessSuspendTimer), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessSuspendTimer").SetMethod) });
            Properties.Add(new Property() { Index = "15", Name = PropertyName(() => PayPassKernelVersion), Getter = BuildGetter(() => PayPassKernelVersion), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("PayPassKernelVersion").SetMethod) });
            Properties.Add(new Property() { Index = "16", Name = PropertyName(() => ExpressPayKernelVersion), Getter = BuildGetter(() => ExpressPayKernelVersion), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ExpressPayKernelVersion").SetMethod) });
            Properties.Add(new Property() { Index = "17", Name = PropertyName(() => ClessCardDetectTimeout), Getter = BuildGetter(() => ClessCardDetectTimeout), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClessCardDetectTimeout").SetMethod) });
        }


        /// <summary>
        /// Backing fields start as null, meaning the setting has not been assigned. Every setter
        /// below accepts null, so a value can always be cleared.
        /// </summary>
        private string _clessReaderMode;
        private string _beepWhenClessCardRead; 
        private string _clessBothTracksInd;         
        private string _clessTrack1Ind;         
        private string _clessTrack2Ind;         
        private string _badReadErrorDisplay;         
        private string _clessEventDelay;         
        private string _clessFloorLimit;         
        private string _clessSuspendSteps;         
        private string _clessStatusUpdateSteps;         
        private string _clessSuspendTimer;         
        private string _payPassKernelVersion;         
        private string _expressPayKernelVersion;         
        private string _clessCardDetectTimeout;         

        /// <summary>
        /// DE88 TAG – ClessReaderMode.
        /// Indicate the contactless reader mode.
        /// </summary>Digit 1
        public string ClessReaderMode
        {
            get { return _clessReaderMode; }
            set
            {
                // A null value skips all checks and clears the setting. An empty string also
                // passes the digit check only if IsAllDigits accepts it, and is then stopped by
                // the length rule below.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "ClessReaderMode");
                    }

                    // Length is checked after the digit check, so "12" is rejected as too long
                    // while "a" is rejected as not numeric. Exactly one digit, so "0" through "9"
                    // are the only accepted values.
                    if (value.Length != 1)
                    {
                        throw new ArgumentException("Must have 1 digit.", "ClessReaderMode");
                    }
                }

                _clessReaderMode = value;
            }
        }


        /// <summary>
        /// DE88 TAG – ClessBeepWhenCardRead.
        /// beep after contactless card read status
        /// </summary>Digit 3
        public string BeepWhenClessCardRead
        {
            get { return _beepWhenClessCardRead; }
            set
            {
                // Comparison is exact and ordinal, so " 1" or "01" are rejected; only the literal
                // strings "0" and "1" or null pass.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "BeepWhenClessCardRead");
                }
                _beepWhenClessCardRead = value;
            }
        }
        /// <summary>
        /// DE88 TAG – ClessBothTracksInd.
        /// This indicator is used to tell if the contactless reader must try to read track1 &amp; track2 simultaneously or read only one track at a time. (0=Track2 first; 1=Track2 only; 2=Track 1 first; 3=Track1 only; 4=Track1 &amp; 2)
        /// </summary>Digit 5
        public string ClessBothTracksInd
        {
            get { return _clessBothTracksInd; }
            set
            {
                // No validation: any string, including non-digits or empty, is stored as given and
                // passed on to the device unchecked.
                _clessBothTracksInd = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessTrack1Ind.
        /// Defines how the contactless reader must read track1 and how the “TLV Fullfill” must be formatted.
        /// </summary>Digit 6
        public string ClessTrack1Ind
        {
            get { return _clessTrack1Ind; }
            set
            {
                _clessTrack1Ind = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessTrack2Ind.
        /// Defines how the contactless reader must read track2 and how the “TLV Fullfill” must be formatted.
        /// </summary>Digit 7
        public string ClessTrack2Ind
        {
            get { return _clessTrack2Ind; }
            set
            {
                _clessTrack2Ind = value;
            }
        }

        /// <summary>
        /// DE88 TAG – BadReadErrorDisplay.
        /// This indicator is used to select how many 'bad read' error messages must be displayed when reading a contactless card.
        /// </summary>Digit 8
        public string BadReadErrorDisplay
        {
            get { return _badReadErrorDisplay; }
            set
            {
                // Only the digit check applies, with no length or upper limit, so "0000" and very
                // long digit strings are both accepted.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "BadReadErrorDisplay");
                    } 
                }
                _badReadErrorDisplay = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessEventDelay.
        /// This parameter is used to set the processing delay in milliseconds (ms) of contactless (cless) event processing.
        /// </summary>Digit 10
        public string ClessEventDelay
        {
            get { return _clessEventDelay; }
            set
            {
                // Digits only and no upper bound; the value is never converted to a number here,
                // so it cannot overflow in this setter.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "ClessEventDelay");
                    } 
                }
                _clessEventDelay = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessFloorLimit.
        /// This parameter sets a cash amount above which a voice message and/or display prompt will be produced beep/display as the device waits to authorize a contactless payment.
        /// </summary>Digit 11
        public string ClessFloorLimit
        {
            get { return _clessFloorLimit; }
            set
            {
                // Digits only with no length limit; any amount scaling is left to whatever reads
                // the string.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "ClessFloorLimit");
                    } 
                }
                _clessFloorLimit = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessSuspendSteps.
        /// This parameter sets the steps (Absolute amount, PresentCard, AmountOK and cardRemovalPrompt) that should be displayed while processing the suspend step of the transaction processing.
        /// </summary>Digit 12
        public string ClessSuspendSteps
        {
            get { return _clessSuspendSteps; }
            set
            {
                // Stored without any check, unlike the neighbouring numeric settings.
                _clessSuspendSteps = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessStatusUpdateSteps.
        /// This parameter sets the steps (Absolute amount, PresentCard, AmountOK and cardRemovalPrompt) that should be displayed while processing the status update step of the transaction processing.
        /// </summary>Digit 13
        public string ClessStatusUpdateSteps
        {
            get { return _clessStatusUpdateSteps; }
            set
            {
                _clessStatusUpdateSteps = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ClessSuspendTimer.
        /// This parameter sets the time in milliseconds for the suspend step of the transaction processing.
        /// </summary>Digit 14
        public string ClessSuspendTimer
        {
            get { return _clessSuspendTimer; }
            set
            {
                // Digits only with no upper bound, since the value stays a string.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "ClessSuspendTimer");
                    } 
                }
                _clessSuspendTimer = value;
            }
        }

        /// <summary>
        /// DE88 TAG – PayPassKernelVersion.
        /// This parameter controls the version of MasterCard PayPass.
        /// </summary>Digit 15
        public string PayPassKernelVersion
        {
            get { return _payPassKernelVersion; }
            set
            {
                // Only "2" or "3" are accepted, in either order of the checks; "02" or "3 " are
                // rejected because the match is exact.
                if (value != null && !value.Equals("3") && !value.Equals("2"))
                {
                    throw new ArgumentException("Must be either '3' or '2'.", "PayPassKernelVersion");
                }
                _payPassKernelVersion = value;
            }
        }

        /// <summary>
        /// DE88 TAG – ExpressPayKernelVersion.
        /// This parameter controls the version of American Express ExpressPay.
        /// </summary>Digit 16
        public string ExpressPayKernelVersion
        {
            get { return _expressPayKernelVersion; }
            set
            {
                if (value != null && !value.Equals("3") && !value.Equals("2"))
                {
                    throw new ArgumentException("Must be either '3' or '2'.", "ExpressPayKernelVersion");
                }
                _expressPayKernelVersion = value;
            }
        }
	    /// <summary>
        /// DE88 TAG – ClessCardDetectTimeout.
        /// This parameter defines the timeout in milliseconds since the card should be removed. 0 = no timeout on card removal.
        /// </summary>Digit 17
        public string ClessCardDetectTimeout
        {
            get { return _clessCardDetectTimeout; }
            set
            {
                // Digits only; "0" passes like any other digit string and is stored as "0", not
                // turned into null.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "ClessCardDetectTimeout");
                    } 
                }
                _clessCardDetectTimeout = value;
            }
        }
    }
}
