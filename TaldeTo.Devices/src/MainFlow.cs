/*
 * Holds one group of device settings as strings and exposes each through a checked property and a
 * registry entry. The constructor passes "7" to the DeviceConfiguration base. It then adds one
 * Property record per setting to the inherited Properties collection, pairing a string Index with
 * the setting's name, a getter and a setter built from the property's own set accessor. Validation
 * therefore lives only in the property setters. Every setter accepts null; otherwise it rejects
 * non-digit text, or a number outside a small allowed set, with ArgumentException. Four settings
 * take any text.
 */
namespace TaldeTo.Devices {
    using System;

    /// <summary>
    /// Every setting is a string rather than a number, so leading zeros and an absent (null) value
    /// are kept exactly as given. The base class supplies the Properties collection, IsAllDigits
    /// and the PropertyName, BuildGetter and BuildSetter helpers used here. Each setter validates
    /// only its own value and never reads another setting, so rules that tie two settings together
    /// are not enforced in this class.
    /// </summary>
    public class MainFlow : TaldeTo.Devices.DeviceConfiguration {
        /// <summary>
        /// No backing field has an initializer, so each starts as null. Every setter also accepts
        /// null, so a setting never assigned and one cleared by assigning null look the same to
        /// readers.
        /// </summary>
        private string _durationToDisplayResults;

        private string _defaultLanguage;

        private string _numberOfSupportedLanguages;

        private string _combineLanguageSwipeScreens;

        private string _customerAction;

        private string _onIncorrectTotal;

        private string _clearLineItemDisplayOnReset;

        private string _showPaymentTypeTimer;

        private string _sendResetReplyMessage;

        private string _whenOnlineMessageIsReceived;

        private string _customApplicationNameForSplashScreen;

        private string _customApplicationVersionNumberForSplashScreen;

        private string _customPartNumberForSplashScreen;

        private string _beepVolume;

        private string _onDemandMode;

        private string _buttonBehaviorOnTandCForms;

        /// <summary>
        /// Backs DirectionalButtonBehaviorOnTandCForms. The field's spelling differs from the
        /// property's, so trace uses through the property name; the registry entry at Index "21"
        /// reaches this field only through that property.
        /// </summary>
        private string _diractionalButtonBehaviorOnTandCForms;

        private string _displayApprovedDeclinedMessageTimer;

        private string _afterDisplayApprovedDeclinedMessageTimeout;

        private string _waitFor50MessageBeforeSendingAuthRequest;

        private string _linesInScrollingReceiptBuffer;

        private string _minNumberDigitsForManualEnteredCard;

        private string _maxNumberDigitsForManualEnteredCard;

        private string _allowOnDemandFunctionToCancelRunningOnDemandFunctions;

        private string _dislayEnterCardButtonOnSwipeScreen;

        private string _cvvOrExpirationDateNotnteredOnManualCardEntry;

        private string _backlightFlag;

        private string _bluetoothUnpairingString;

        private string _bluetoothPairMethod;

        private string _inactivityTimeoutForPortableDevices;

        private string _automaticPowerDownForPortableDevices;

        private string _displayBacklightIntensity;

        private string _durationToDisplayResultOf20Command;

        private string _durationToDisplayResultOf21Command;

        private string _durationToDisplayResultOf23Command;

        private string _durationToDisplayResultOf24Command;

        private string _durationToDisplayResultOf25Command;

        private string _durationToDisplayResultOf27Command;

        private string _durationToDisplayResultOf31Command;

        private string _terminalCountry;

        private string _automaticRebootAfter24HoursUptime;

        private string _dailyRebootTimeHHMM;

        private string _cardStatusMessage09Sent;

        /// <summary>
        /// Registers the settings in ascending Index order: "1" to "15", then "19", then "21" to
        /// "47". No entry has Index "16", "17", "18" or "20", which gives 43 entries, one per
        /// backing field. The Index literal, not the position of the Add call, is the number each
        /// entry carries, so moving an Add call does not renumber anything.
        /// </summary>
        public MainFlow() : 
                base("7") {
            // Name and Getter take a lambda over the property, so a rename is checked by the
            // compiler. The Setter instead looks the property up by the literal
            // "DurationToDisplayResults". If that literal stops matching, Type.GetProperty returns
            // null and reading SetMethod throws NullReferenceException while this constructor
            // runs, so no instance can be built.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "1" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResults) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResults) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResults").SetMethod)});
            // GetType() gives the runtime type of the object being constructed, so when a subclass
            // of MainFlow is created these string lookups search that subclass's properties, not
            // only those declared here.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "2" , 
                        Name = DeviceConfiguration.PropertyName(() => DefaultLanguage) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DefaultLanguage) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DefaultLanguage").SetMethod)});
            // The type arguments name DeviceConfiguration and string. Every entry in this
            // constructor passes the same pair, because every registered property is a string on a
            // DeviceConfiguration subclass.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "3" , 
                        Name = DeviceConfiguration.PropertyName(() => NumberOfSupportedLanguages) , 
                        Getter = DeviceConfiguration.BuildGetter(() => NumberOfSupportedLanguages) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("NumberOfSupportedLanguages").SetMethod)});
            // The entry itself carries no rule. The restriction of CombineLanguageSwipeScreens to
            // "0" or "1" applies only because the setter delegate is built from that property's
            // set accessor.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "4" , 
                        Name = DeviceConfiguration.PropertyName(() => CombineLanguageSwipeScreens) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CombineLanguageSwipeScreens) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CombineLanguageSwipeScreens").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "5" , 
                        Name = DeviceConfiguration.PropertyName(() => CustomerAction) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CustomerAction) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CustomerAction").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "6" , 
                        Name = DeviceConfiguration.PropertyName(() => OnIncorrectTotal) , 
                        Getter = DeviceConfiguration.BuildGetter(() => OnIncorrectTotal) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("OnIncorrectTotal").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "7" , 
                        Name = DeviceConfiguration.PropertyName(() => ClearLineItemDisplayOnReset) , 
                        Getter = DeviceConfiguration.BuildGetter(() => ClearLineItemDisplayOnReset) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ClearLineItemDisplayOnReset").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "8" , 
                        Name = DeviceConfiguration.PropertyName(() => ShowPaymentTypeTimer) , 
                        Getter = DeviceConfiguration.BuildGetter(() => ShowPaymentTypeTimer) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ShowPaymentTypeTimer").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "9" , 
                        Name = DeviceConfiguration.PropertyName(() => SendResetReplyMessage) , 
                        Getter = DeviceConfiguration.BuildGetter(() => SendResetReplyMessage) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("SendResetReplyMessage").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "10" , 
                        Name = DeviceConfiguration.PropertyName(() => WhenOnlineMessageIsReceived) , 
                        Getter = DeviceConfiguration.BuildGetter(() => WhenOnlineMessageIsReceived) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("WhenOnlineMessageIsReceived").SetMethod)});
            // The three splash-screen settings registered from here on have setters with no
            // checks, so writes through these entries store whatever text they are given.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "11" , 
                        Name = DeviceConfiguration.PropertyName(() => CustomApplicationNameForSplashScreen) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CustomApplicationNameForSplashScreen) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CustomApplicationNameForSplashScreen").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "12" , 
                        Name = DeviceConfiguration.PropertyName(() => CustomApplicationVersionNumberForSplashScreen) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CustomApplicationVersionNumberForSplashScreen) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CustomApplicationVersionNumberForSplashScreen").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "13" , 
                        Name = DeviceConfiguration.PropertyName(() => CustomPartNumberForSplashScreen) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CustomPartNumberForSplashScreen) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CustomPartNumberForSplashScreen").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "14" , 
                        Name = DeviceConfiguration.PropertyName(() => BeepVolume) , 
                        Getter = DeviceConfiguration.BuildGetter(() => BeepVolume) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BeepVolume").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "15" , 
                        Name = DeviceConfiguration.PropertyName(() => OnDemandMode) , 
                        Getter = DeviceConfiguration.BuildGetter(() => OnDemandMode) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("OnDemandMode").SetMethod)});
            // Index jumps from "15" to "19" here, and the next entry jumps again to "21". When
            // adding a setting, give it its own literal Index and keep the existing literals as
            // they are.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "19" , 
                        Name = DeviceConfiguration.PropertyName(() => ButtonBehaviorOnTandCForms) , 
                        Getter = DeviceConfiguration.BuildGetter(() => ButtonBehaviorOnTandCForms) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ButtonBehaviorOnTandCForms").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "21" , 
                        Name = DeviceConfiguration.PropertyName(() => DirectionalButtonBehaviorOnTandCForms) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DirectionalButtonBehaviorOnTandCForms) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DirectionalButtonBehaviorOnTandCForms").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "22" , 
                        Name = DeviceConfiguration.PropertyName(() => DisplayApprovedDeclinedMessageTimer) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DisplayApprovedDeclinedMessageTimer) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DisplayApprovedDeclinedMessageTimer").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "23" , 
                        Name = DeviceConfiguration.PropertyName(() => AfterDisplayApprovedDeclinedMessageTimeout) , 
                        Getter = DeviceConfiguration.BuildGetter(() => AfterDisplayApprovedDeclinedMessageTimeout) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AfterDisplayApprovedDeclinedMessageTimeout").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "24" , 
                        Name = DeviceConfiguration.PropertyName(() => WaitFor50MessageBeforeSendingAuthRequest) , 
                        Getter = DeviceConfiguration.BuildGetter(() => WaitFor50MessageBeforeSendingAuthRequest) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("WaitFor50MessageBeforeSendingAuthRequest").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "25" , 
                        Name = DeviceConfiguration.PropertyName(() => LinesInScrollingReceiptBuffer) , 
                        Getter = DeviceConfiguration.BuildGetter(() => LinesInScrollingReceiptBuffer) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("LinesInScrollingReceiptBuffer").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "26" , 
                        Name = DeviceConfiguration.PropertyName(() => MinNumberDigitsForManualEnteredCard) , 
                        Getter = DeviceConfiguration.BuildGetter(() => MinNumberDigitsForManualEnteredCard) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MinNumberDigitsForManualEnteredCard").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "27" , 
                        Name = DeviceConfiguration.PropertyName(() => MaxNumberDigitsForManualEnteredCard) , 
                        Getter = DeviceConfiguration.BuildGetter(() => MaxNumberDigitsForManualEnteredCard) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MaxNumberDigitsForManualEnteredCard").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "28" , 
                        Name = DeviceConfiguration.PropertyName(() => AllowOnDemandFunctionToCancelRunningOnDemandFunctions) , 
                        Getter = DeviceConfiguration.BuildGetter(() => AllowOnDemandFunctionToCancelRunningOnDemandFunctions) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AllowOnDemandFunctionToCancelRunningOnDemandFunctions").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "29" , 
                        Name = DeviceConfiguration.PropertyName(() => DislayEnterCardButtonOnSwipeScreen) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DislayEnterCardButtonOnSwipeScreen) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DislayEnterCardButtonOnSwipeScreen").SetMethod)});
            // The lookup string must match the property name
            // CVVOrExpirationDateNotnteredOnManualCardEntry letter for letter, including its
            // unusual spelling. Correcting only the property name would make GetProperty return
            // null here.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "30" , 
                        Name = DeviceConfiguration.PropertyName(() => CVVOrExpirationDateNotnteredOnManualCardEntry) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CVVOrExpirationDateNotnteredOnManualCardEntry) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CVVOrExpirationDateNotnteredOnManualCardEntry").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "31" , 
                        Name = DeviceConfiguration.PropertyName(() => BacklightFlag) , 
                        Getter = DeviceConfiguration.BuildGetter(() => BacklightFlag) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BacklightFlag").SetMethod)});
            // BluetoothUnpairingString is registered like the others even though its setter
            // applies no checks at all.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "32" , 
                        Name = DeviceConfiguration.PropertyName(() => BluetoothUnpairingString) , 
                        Getter = DeviceConfiguration.BuildGetter(() => BluetoothUnpairingString) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BluetoothUnpairingString").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "33" , 
                        Name = DeviceConfiguration.PropertyName(() => BluetoothPairMethod) , 
                        Getter = DeviceConfiguration.BuildGetter(() => BluetoothPairMethod) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BluetoothPairMethod").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "34" , 
                        Name = DeviceConfiguration.PropertyName(() => InactivityTimeoutForPortableDevices) , 
                        Getter = DeviceConfiguration.BuildGetter(() => InactivityTimeoutForPortableDevices) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("InactivityTimeoutForPortableDevices").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "35" , 
                        Name = DeviceConfiguration.PropertyName(() => AutomaticPowerDownForPortableDevices) , 
                        Getter = DeviceConfiguration.BuildGetter(() => AutomaticPowerDownForPortableDevices) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AutomaticPowerDownForPortableDevices").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "36" , 
                        Name = DeviceConfiguration.PropertyName(() => DisplayBacklightIntensity) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DisplayBacklightIntensity) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DisplayBacklightIntensity").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "37" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf20Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf20Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf20Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "38" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf21Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf21Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf21Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "39" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf23Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf23Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf23Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "40" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf24Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf24Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf24Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "41" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf25Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf25Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf25Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "42" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf27Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf27Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf27Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "43" , 
                        Name = DeviceConfiguration.PropertyName(() => DurationToDisplayResultOf31Command) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DurationToDisplayResultOf31Command) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DurationToDisplayResultOf31Command").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "44" , 
                        Name = DeviceConfiguration.PropertyName(() => TerminalCountry) , 
                        Getter = DeviceConfiguration.BuildGetter(() => TerminalCountry) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("TerminalCountry").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "45" , 
                        Name = DeviceConfiguration.PropertyName(() => AutomaticRebootAfter24HoursUptime) , 
                        Getter = DeviceConfiguration.BuildGetter(() => AutomaticRebootAfter24HoursUptime) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AutomaticRebootAfter24HoursUptime").SetMethod)});
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "46" , 
                        Name = DeviceConfiguration.PropertyName(() => DailyRebootTimeHHMM) , 
                        Getter = DeviceConfiguration.BuildGetter(() => DailyRebootTimeHHMM) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DailyRebootTimeHHMM").SetMethod)});
            // The last entry, Index "47". Any setting added after it needs a matching backing
            // field, a property with a set accessor, and a lookup string equal to that property's
            // name.
            Properties.Add(new DeviceConfiguration.Property() {
                        Index = "47" , 
                        Name = DeviceConfiguration.PropertyName(() => CardStatusMessage09Sent) , 
                        Getter = DeviceConfiguration.BuildGetter(() => CardStatusMessage09Sent) , 
                        Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("CardStatusMessage09Sent").SetMethod)});
        }

        /// <summary>
        /// Digits-only setting with no range or length check. "5" and "0005" both pass and are
        /// stored as written, so "0005" stays "0005". "5s" throws ArgumentException naming
        /// DurationToDisplayResults.
        /// </summary>
        public string DurationToDisplayResults {
            get {
                return _durationToDisplayResults;
            }
            set {
                // Null is tested first, so IsAllDigits is never called with null. Assigning null
                // skips validation and clears the setting.
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    // paramName is the property name, so the exception identifies the setting
                    // rather than the setter's implicit value parameter. The same pattern holds in
                    // every setter below.
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResults");
                }
                // Reached only when the value is null or has passed the check. A throw above
                // leaves the previously stored value unchanged.
                _durationToDisplayResults = value;
            }
        }

        /// <summary>
        /// Digits-only, with no upper bound and no comparison against NumberOfSupportedLanguages;
        /// "3" is stored here whatever that other setting holds.
        /// </summary>
        public string DefaultLanguage {
            get {
                return _defaultLanguage;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DefaultLanguage");
                }
                _defaultLanguage = value;
            }
        }

        /// <summary>
        /// Digits-only. "0" is accepted, since nothing here demands a positive count; "two" throws
        /// the digits message.
        /// </summary>
        public string NumberOfSupportedLanguages {
            get {
                return _numberOfSupportedLanguages;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "NumberOfSupportedLanguages");
                }
                _numberOfSupportedLanguages = value;
            }
        }

        /// <summary>
        /// Two-stage check on a non-null value: digits first, then exact membership in "0" or "1".
        /// For example, "2" passes IsAllDigits, equals neither string, and throws "Value must be 0
        /// or 1.". "01" also passes the digit test but fails too, because Equals compares the whole
        /// string.
        /// </summary>
        public string CombineLanguageSwipeScreens {
            get {
                return _combineLanguageSwipeScreens;
            }
            set {
                if ((value != null)) {
                    // Runs before the set check, so "a" reports "Must contain only digits." rather
                    // than the 0-or-1 message.
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "CombineLanguageSwipeScreens");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0 or 1.", "CombineLanguageSwipeScreens");
                    }
                }
                _combineLanguageSwipeScreens = value;
            }
        }

        /// <summary>
        /// Same 0-or-1 rule as CombineLanguageSwipeScreens. A value such as " 1" with a leading
        /// space is rejected by the digit test before the set test runs, assuming IsAllDigits
        /// rejects spaces as its name states.
        /// </summary>
        public string CustomerAction {
            get {
                return _customerAction;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "CustomerAction");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0 or 1.", "CustomerAction");
                    }
                }
                _customerAction = value;
            }
        }

        /// <summary>
        /// Three allowed values. "0", "1" and "2" are stored; "3" passes the digit test, fails all
        /// three Equals tests, and throws "Value must be 0, 1 or 2.".
        /// </summary>
        public string OnIncorrectTotal {
            get {
                return _onIncorrectTotal;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "OnIncorrectTotal");
                    }
                    // All three comparisons must be false to throw, so one exact match is enough
                    // to accept the value.
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1 or 2.", "OnIncorrectTotal");
                    }
                }
                _onIncorrectTotal = value;
            }
        }

        /// <summary>
        /// Allowed values "0" and "1"; the message text here reads "Value must be 0, or 1.".
        /// </summary>
        public string ClearLineItemDisplayOnReset {
            get {
                return _clearLineItemDisplayOnReset;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "ClearLineItemDisplayOnReset");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0, or 1.", "ClearLineItemDisplayOnReset");
                    }
                }
                _clearLineItemDisplayOnReset = value;
            }
        }

        /// <summary>
        /// Digits-only timer value with no range check. "0" and "600" are both accepted and stored
        /// as given.
        /// </summary>
        public string ShowPaymentTypeTimer {
            get {
                return _showPaymentTypeTimer;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "ShowPaymentTypeTimer");
                }
                _showPaymentTypeTimer = value;
            }
        }

        /// <summary>
        /// Same three-value set as OnIncorrectTotal. "10" passes the digit test but matches none of
        /// "0", "1" or "2", so it throws.
        /// </summary>
        public string SendResetReplyMessage {
            get {
                return _sendResetReplyMessage;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "SendResetReplyMessage");
                    }
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1 or 2.", "SendResetReplyMessage");
                    }
                }
                _sendResetReplyMessage = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1". Null is still allowed and stored, as in every setter.
        /// </summary>
        public string WhenOnlineMessageIsReceived {
            get {
                return _whenOnlineMessageIsReceived;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "WhenOnlineMessageIsReceived");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0, or 1.", "WhenOnlineMessageIsReceived");
                    }
                }
                _whenOnlineMessageIsReceived = value;
            }
        }

        /// <summary>
        /// No validation at all: any text or null is stored unchanged. This is one of four such
        /// settings, with the two below and BluetoothUnpairingString.
        /// </summary>
        public string CustomApplicationNameForSplashScreen {
            get {
                return _customApplicationNameForSplashScreen;
            }
            set {
                _customApplicationNameForSplashScreen = value;
            }
        }

        /// <summary>
        /// Free text like the name above. Letters and punctuation are allowed here even though
        /// other settings require digits.
        /// </summary>
        public string CustomApplicationVersionNumberForSplashScreen {
            get {
                return _customApplicationVersionNumberForSplashScreen;
            }
            set {
                _customApplicationVersionNumberForSplashScreen = value;
            }
        }

        /// <summary>
        /// Free text with no checks; the value is stored as given.
        /// </summary>
        public string CustomPartNumberForSplashScreen {
            get {
                return _customPartNumberForSplashScreen;
            }
            set {
                _customPartNumberForSplashScreen = value;
            }
        }

        /// <summary>
        /// Digits-only with no bounds. "0" and "100" pass alike; only non-digit text throws.
        /// </summary>
        public string BeepVolume {
            get {
                return _beepVolume;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "BeepVolume");
                }
                _beepVolume = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1". The exception message matches ClearLineItemDisplayOnReset's
        /// wording.
        /// </summary>
        public string OnDemandMode {
            get {
                return _onDemandMode;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "OnDemandMode");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0, or 1.", "OnDemandMode");
                    }
                }
                _onDemandMode = value;
            }
        }

        /// <summary>
        /// Four allowed values, "0" through "3".
        /// </summary>
        public string ButtonBehaviorOnTandCForms {
            get {
                return _buttonBehaviorOnTandCForms;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "ButtonBehaviorOnTandCForms");
                    }
                    // The nested parentheses group the tests in pairs, but since every join is &&,
                    // the effect is the same as four flat not-equal tests. "4" passes IsAllDigits,
                    // fails all four Equals tests, and throws "Value must be 0, 1, 2 or 3.".
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && ((value.Equals("2") == false) 
                                    && (value.Equals("3") == false)))) {
                        throw new System.ArgumentException("Value must be 0, 1, 2 or 3.", "ButtonBehaviorOnTandCForms");
                    }
                }
                _buttonBehaviorOnTandCForms = value;
            }
        }

        /// <summary>
        /// Reads and writes _diractionalButtonBehaviorOnTandCForms and allows only "0" or "1", a
        /// narrower set than ButtonBehaviorOnTandCForms above.
        /// </summary>
        public string DirectionalButtonBehaviorOnTandCForms {
            get {
                return _diractionalButtonBehaviorOnTandCForms;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "DirectionalButtonBehaviorOnTandCForms");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0 or 1.", "DirectionalButtonBehaviorOnTandCForms");
                    }
                }
                _diractionalButtonBehaviorOnTandCForms = value;
            }
        }

        /// <summary>
        /// Digits-only timer with no bounds. Compare AfterDisplayApprovedDeclinedMessageTimeout
        /// below, which is limited to three values.
        /// </summary>
        public string DisplayApprovedDeclinedMessageTimer {
            get {
                return _displayApprovedDeclinedMessageTimer;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DisplayApprovedDeclinedMessageTimer");
                }
                _displayApprovedDeclinedMessageTimer = value;
            }
        }

        /// <summary>
        /// Despite "Timeout" in the name, the value is limited to "0", "1" or "2". "30" passes the
        /// digit test but throws the set message.
        /// </summary>
        public string AfterDisplayApprovedDeclinedMessageTimeout {
            get {
                return _afterDisplayApprovedDeclinedMessageTimeout;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "AfterDisplayApprovedDeclinedMessageTimeout");
                    }
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1 or 2.", "AfterDisplayApprovedDeclinedMessageTimeout");
                    }
                }
                _afterDisplayApprovedDeclinedMessageTimeout = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1". "50" in the property name is part of the name, not an allowed
        /// value: assigning "50" throws.
        /// </summary>
        public string WaitFor50MessageBeforeSendingAuthRequest {
            get {
                return _waitFor50MessageBeforeSendingAuthRequest;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "WaitFor50MessageBeforeSendingAuthRequest");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0, or 1.", "WaitFor50MessageBeforeSendingAuthRequest");
                    }
                }
                _waitFor50MessageBeforeSendingAuthRequest = value;
            }
        }

        /// <summary>
        /// Digits-only count with no bounds; "0" is accepted.
        /// </summary>
        public string LinesInScrollingReceiptBuffer {
            get {
                return _linesInScrollingReceiptBuffer;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "LinesInScrollingReceiptBuffer");
                }
                _linesInScrollingReceiptBuffer = value;
            }
        }

        /// <summary>
        /// Digits-only with no range. It is checked independently of
        /// MaxNumberDigitsForManualEnteredCard, so the two setters can be given values in any
        /// order.
        /// </summary>
        public string MinNumberDigitsForManualEnteredCard {
            get {
                return _minNumberDigitsForManualEnteredCard;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "MinNumberDigitsForManualEnteredCard");
                }
                _minNumberDigitsForManualEnteredCard = value;
            }
        }

        /// <summary>
        /// Digits-only with no range. As with the minimum, nothing here compares the two values, so
        /// each setter succeeds on its own digits.
        /// </summary>
        public string MaxNumberDigitsForManualEnteredCard {
            get {
                return _maxNumberDigitsForManualEnteredCard;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "MaxNumberDigitsForManualEnteredCard");
                }
                _maxNumberDigitsForManualEnteredCard = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1" by exact string match.
        /// </summary>
        public string AllowOnDemandFunctionToCancelRunningOnDemandFunctions {
            get {
                return _allowOnDemandFunctionToCancelRunningOnDemandFunctions;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "AllowOnDemandFunctionToCancelRunningOnDemandFunctions");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0, or 1.", "AllowOnDemandFunctionToCancelRunningOnDemandFunctions");
                    }
                }
                _allowOnDemandFunctionToCancelRunningOnDemandFunctions = value;
            }
        }

        /// <summary>
        /// The widest set in this class: "0" through "4". "5" passes the digit test and then throws
        /// "Value must be 0, 1, 2, 3 or 4.".
        /// </summary>
        public string DislayEnterCardButtonOnSwipeScreen {
            get {
                return _dislayEnterCardButtonOnSwipeScreen;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "DislayEnterCardButtonOnSwipeScreen");
                    }
                    // Five comparisons joined by &&. The value is rejected only when it equals
                    // none of them.
                    if ((((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false)) 
                                && (value.Equals("3") == false)) 
                                && (value.Equals("4") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1, 2, 3 or 4.", "DislayEnterCardButtonOnSwipeScreen");
                    }
                }
                _dislayEnterCardButtonOnSwipeScreen = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1". The property and its registry lookup string share the same
        /// spelling, so both must change together if it is renamed.
        /// </summary>
        public string CVVOrExpirationDateNotnteredOnManualCardEntry {
            get {
                return _cvvOrExpirationDateNotnteredOnManualCardEntry;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "CVVOrExpirationDateNotnteredOnManualCardEntry");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0 or 1.", "CVVOrExpirationDateNotnteredOnManualCardEntry");
                    }
                }
                _cvvOrExpirationDateNotnteredOnManualCardEntry = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1"; the level of the backlight is held separately in
        /// DisplayBacklightIntensity, which accepts any digits.
        /// </summary>
        public string BacklightFlag {
            get {
                return _backlightFlag;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "BacklightFlag");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0 or 1.", "BacklightFlag");
                    }
                }
                _backlightFlag = value;
            }
        }

        /// <summary>
        /// No validation: any text or null is stored.
        /// </summary>
        public string BluetoothUnpairingString {
            get {
                return _bluetoothUnpairingString;
            }
            set {
                _bluetoothUnpairingString = value;
            }
        }

        /// <summary>
        /// Limited to "0", "1" or "2". This differs from BluetoothUnpairingString above, which
        /// takes free text.
        /// </summary>
        public string BluetoothPairMethod {
            get {
                return _bluetoothPairMethod;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "BluetoothPairMethod");
                    }
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1 or 2.", "BluetoothPairMethod");
                    }
                }
                _bluetoothPairMethod = value;
            }
        }

        /// <summary>
        /// Digits-only with no bounds; "0" is accepted.
        /// </summary>
        public string InactivityTimeoutForPortableDevices {
            get {
                return _inactivityTimeoutForPortableDevices;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "InactivityTimeoutForPortableDevices");
                }
                _inactivityTimeoutForPortableDevices = value;
            }
        }

        /// <summary>
        /// Digits-only with no bounds. It is not compared with InactivityTimeoutForPortableDevices.
        /// </summary>
        public string AutomaticPowerDownForPortableDevices {
            get {
                return _automaticPowerDownForPortableDevices;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "AutomaticPowerDownForPortableDevices");
                }
                _automaticPowerDownForPortableDevices = value;
            }
        }

        /// <summary>
        /// Digits-only with no range check. Any number of digits is accepted, so "255" and "1000"
        /// are both stored.
        /// </summary>
        public string DisplayBacklightIntensity {
            get {
                return _displayBacklightIntensity;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DisplayBacklightIntensity");
                }
                _displayBacklightIntensity = value;
            }
        }

        /// <summary>
        /// The first of seven per-command display durations, registered as Index "37" to "43". Each
        /// is digits-only with no bounds and validated alone.
        /// </summary>
        public string DurationToDisplayResultOf20Command {
            get {
                return _durationToDisplayResultOf20Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf20Command");
                }
                _durationToDisplayResultOf20Command = value;
            }
        }

        /// <summary>
        /// Same rule as the duration above. "3" and "03" are both accepted and stored as different
        /// strings.
        /// </summary>
        public string DurationToDisplayResultOf21Command {
            get {
                return _durationToDisplayResultOf21Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf21Command");
                }
                _durationToDisplayResultOf21Command = value;
            }
        }

        /// <summary>
        /// Digits-only duration; null clears it.
        /// </summary>
        public string DurationToDisplayResultOf23Command {
            get {
                return _durationToDisplayResultOf23Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf23Command");
                }
                _durationToDisplayResultOf23Command = value;
            }
        }

        /// <summary>
        /// Digits-only duration; any non-digit text throws ArgumentException naming this property.
        /// </summary>
        public string DurationToDisplayResultOf24Command {
            get {
                return _durationToDisplayResultOf24Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf24Command");
                }
                _durationToDisplayResultOf24Command = value;
            }
        }

        /// <summary>
        /// Digits-only duration with the same unbounded rule.
        /// </summary>
        public string DurationToDisplayResultOf25Command {
            get {
                return _durationToDisplayResultOf25Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf25Command");
                }
                _durationToDisplayResultOf25Command = value;
            }
        }

        /// <summary>
        /// Digits-only duration with no bounds.
        /// </summary>
        public string DurationToDisplayResultOf27Command {
            get {
                return _durationToDisplayResultOf27Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf27Command");
                }
                _durationToDisplayResultOf27Command = value;
            }
        }

        /// <summary>
        /// The last per-command duration, digits-only. The numbers in these property names are just
        /// part of the names; the setters never use them.
        /// </summary>
        public string DurationToDisplayResultOf31Command {
            get {
                return _durationToDisplayResultOf31Command;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DurationToDisplayResultOf31Command");
                }
                _durationToDisplayResultOf31Command = value;
            }
        }

        /// <summary>
        /// Limited to "0", "1" or "2", so a longer numeric code such as "840" passes the digit test
        /// but throws the set message.
        /// </summary>
        public string TerminalCountry {
            get {
                return _terminalCountry;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "TerminalCountry");
                    }
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1 or 2.", "TerminalCountry");
                    }
                }
                _terminalCountry = value;
            }
        }

        /// <summary>
        /// Limited to "0" or "1" by exact match.
        /// </summary>
        public string AutomaticRebootAfter24HoursUptime {
            get {
                return _automaticRebootAfter24HoursUptime;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "AutomaticRebootAfter24HoursUptime");
                    }
                    if (((value.Equals("0") == false) 
                                && (value.Equals("1") == false))) {
                        throw new System.ArgumentException("Value must be 0 or 1.", "AutomaticRebootAfter24HoursUptime");
                    }
                }
                _automaticRebootAfter24HoursUptime = value;
            }
        }

        /// <summary>
        /// Digits-only with no length or range check. "0730" passes and keeps its leading zero
        /// because the value stays a string; "7:30" throws on the colon.
        /// </summary>
        public string DailyRebootTimeHHMM {
            get {
                return _dailyRebootTimeHHMM;
            }
            set {
                if (((value != null) 
                            && (DeviceConfiguration.IsAllDigits(value) == false))) {
                    throw new System.ArgumentException("Must contain only digits.", "DailyRebootTimeHHMM");
                }
                _dailyRebootTimeHHMM = value;
            }
        }

        /// <summary>
        /// Limited to "0", "1" or "2". "09" in the name is not a value: assigning "09" passes the
        /// digit test but throws "Value must be 0, 1 or 2.".
        /// </summary>
        public string CardStatusMessage09Sent {
            get {
                return _cardStatusMessage09Sent;
            }
            set {
                if ((value != null)) {
                    if ((DeviceConfiguration.IsAllDigits(value) == false)) {
                        throw new System.ArgumentException("Must contain only digits.", "CardStatusMessage09Sent");
                    }
                    if ((((value.Equals("0") == false) 
                                && (value.Equals("1") == false)) 
                                && (value.Equals("2") == false))) {
                        throw new System.ArgumentException("Value must be 0, 1 or 2.", "CardStatusMessage09Sent");
                    }
                }
                _cardStatusMessage09Sent = value;
            }
        }
    }
}
