/*
 * Defines the PIN entry settings as a device configuration: nine string-valued settings, each
 * stored in its own backing field. The constructor registers each setting in the inherited
 * Properties list with a string Index, its name, a getter and a setter. The setter is built from
 * the property's reflected set method, so writes made through a registered Property pass the same
 * validation as direct assignment. Every setter accepts null or a string that IsAllDigits approves
 * and throws ArgumentException otherwise. Values are kept as the exact strings given and are never
 * parsed into numbers.
 */
using System;

namespace TaldeTo.Devices
{
    public class PINEntry : DeviceConfiguration
    {
        /// <summary>
        /// The base constructor runs with "6" before this body, so whatever it sets up, including
        /// Properties, is in place before the Add calls.
        /// </summary>
        public PINEntry() : base("6")
        {
            // Name and Getter come from lambdas, so renaming a property updates them at compile
            // time, but the setter looks the property up by a string literal. If a literal stops
            // matching a public property, GetProperty returns null and reading SetMethod throws
            // NullReferenceException whenever a PINEntry is constructed.
            Properties.Add(new Property { Index = "1",Name = PropertyName(() => PINEntryOverallTimeout), Getter = BuildGetter(() => PINEntryOverallTimeout), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("PINEntryOverallTimeout").SetMethod) });
            Properties.Add(new Property { Index = "2", Name = PropertyName(() => FirstKeyTimeout), Getter = BuildGetter(() => FirstKeyTimeout), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("FirstKeyTimeout").SetMethod) });
            Properties.Add(new Property { Index = "3", Name = PropertyName(() => BetweenKeysTimeout), Getter = BuildGetter(() => BetweenKeysTimeout), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BetweenKeysTimeout").SetMethod) });
            Properties.Add(new Property { Index = "4", Name = PropertyName(() => Allow0LengthPINin31Msg), Getter = BuildGetter(() => Allow0LengthPINin31Msg), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Allow0LengthPINin31Msg").SetMethod) });
            // Index values are strings that skip 5, 9 and 10, so an Index is not a list position.
            // This entry has Index "6" but is the fifth item added.
            Properties.Add(new Property { Index = "6", Name = PropertyName(() => DisplayTimeoutForAssistanceMsg), Getter = BuildGetter(() => DisplayTimeoutForAssistanceMsg), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DisplayTimeoutForAssistanceMsg").SetMethod) });
            Properties.Add(new Property { Index = "7", Name = PropertyName(() => PINEncryptionMethod), Getter = BuildGetter(() => PINEncryptionMethod), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("PINEncryptionMethod").SetMethod) });
            Properties.Add(new Property { Index = "8", Name = PropertyName(() => EncryptionKeyIndex), Getter = BuildGetter(() => EncryptionKeyIndex), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("EncryptionKeyIndex").SetMethod) });
            Properties.Add(new Property { Index = "11", Name = PropertyName(() => MinimumNumberOfDigits), Getter = BuildGetter(() => MinimumNumberOfDigits), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MinimumNumberOfDigits").SetMethod) });
            Properties.Add(new Property { Index = "12", Name = PropertyName(() => MaximumNumberOfDigits), Getter = BuildGetter(() => MaximumNumberOfDigits), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MaximumNumberOfDigits").SetMethod) });
        }

        /// <summary>
        /// Starts as null, and null is accepted again by the setter.
        /// </summary>
        private string _pinEntryOverallTimeout;
        public string PINEntryOverallTimeout
        {
            get { return _pinEntryOverallTimeout; }
            set
            {
                // Null skips the digit check and clears the setting. Any other value must pass
                // IsAllDigits. On failure the ArgumentException names this property and the
                // previous value stays. "030" is stored as "030", not as 30.
                if (value!=null && !IsAllDigits(value)) 
                    throw new ArgumentException("Must contain only digits.",nameof(PINEntryOverallTimeout));
                _pinEntryOverallTimeout = value;
            }
        }

        private string _firstKeyTimeout;
        public string FirstKeyTimeout
        {
            get { return _firstKeyTimeout; }
            set
            {
                // Same rule as the overall timeout: null clears the setting, and any non-digit
                // value throws before the field changes.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(FirstKeyTimeout));
                _firstKeyTimeout = value;
            }
        }

        private string _betweenKeysTimeout;
        public string BetweenKeysTimeout
        {
            get { return _betweenKeysTimeout; }
            set
            {
                // Only the characters are checked; there is no numeric range, so any digit string
                // of any length is accepted.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(BetweenKeysTimeout));
                _betweenKeysTimeout = value;
            }
        }

        private string _allow0LengthPINin31Msg;
        public string Allow0LengthPINin31Msg
        {
            get { return _allow0LengthPINin31Msg; }
            set
            {
                // Holds a digit string like the others, with no check that it is limited to
                // particular values.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(Allow0LengthPINin31Msg));
                _allow0LengthPINin31Msg = value;
            }
        }

        private string _displayTimeoutForAssistanceMsg;
        public string DisplayTimeoutForAssistanceMsg
        {
            get { return _displayTimeoutForAssistanceMsg; }
            set
            {
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(DisplayTimeoutForAssistanceMsg));
                _displayTimeoutForAssistanceMsg = value;
            }
        }

        private string _pinEncryptionMethod;
        public string PINEncryptionMethod
        {
            get { return _pinEncryptionMethod; }
            set
            {
                // Takes any digit string; nothing here limits which numbers are accepted.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(PINEncryptionMethod));
                _pinEncryptionMethod = value;
            }
        }

        private string _encryptionKeyIndex;
        public string EncryptionKeyIndex
        {
            get { return _encryptionKeyIndex; }
            set
            {
                // Validated alone, with no check against PINEncryptionMethod.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(EncryptionKeyIndex));
                _encryptionKeyIndex = value;
            }
        }

        private string _minimumNumberOfDigits;
        public string MinimumNumberOfDigits
        {
            get { return _minimumNumberOfDigits; }
            set
            {
                // Minimum and maximum are validated separately, so each setter accepts its value
                // whatever the other holds.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(MinimumNumberOfDigits));
                _minimumNumberOfDigits = value;
            }
        }

        private string _maximumNumberOfDigits;
        public string MaximumNumberOfDigits
        {
            get { return _maximumNumberOfDigits; }
            set
            {
                // Last registered setting (Index "12"). A failed assignment throws before the
                // field is written.
                if (value != null && !IsAllDigits(value))
                    throw new ArgumentException("Must contain only digits.", nameof(MaximumNumberOfDigits));
                _maximumNumberOfDigits = value;
            }
        }
    }
}
