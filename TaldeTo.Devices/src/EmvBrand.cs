/*
 * Holds ten string settings under configuration code "22" and registers each with the base class's
 * property table under indexes "1" through "10", the same way the AID slots are registered. The
 * first six settings act as small switches: their setters accept only null or one of the strings
 * "0", "1" and "2". Anything else makes them throw ArgumentException, leaving the stored value
 * unchanged. The last four, BRAND_7 to BRAND_10, store any string without checking. All ten start
 * as null.
 */
using System;

namespace TaldeTo.Devices
{
    public class EMVBrand : DeviceConfiguration
    {
        /// <summary>
        /// Fields for the six checked settings are named per brand, while the four unchecked ones
        /// keep numbered names, so _aid_0007 backs BRAND_7 at Index "7".
        /// </summary>
        private string _mastercard;
        private string _visa;
        private string _interac;
        private string _amex;
        private string _discover;
        private string _dna;
        private string _aid_0007;
        private string _aid_0008;
        private string _aid_0009;
        private string _aid_0010;

        public EMVBrand()
            : base("22")
        {
            // The setter is found by the literal "Mastercard", which must match the property's
            // casing exactly. GetProperty is case-sensitive by default, so a mismatch yields null
            // and construction fails with NullReferenceException.
            Properties.Add(new DeviceConfiguration.Property() { Index = "1", Name = PropertyName(() => Mastercard), Getter = BuildGetter(() => Mastercard), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Mastercard").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "2", Name = PropertyName(() => Visa), Getter = BuildGetter(() => Visa), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Visa").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "3", Name = PropertyName(() => Interac), Getter = BuildGetter(() => Interac), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Interac").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "4", Name = PropertyName(() => AMEX), Getter = BuildGetter(() => AMEX), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AMEX").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "5", Name = PropertyName(() => Discover), Getter = BuildGetter(() => Discover), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Discover").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "6", Name = PropertyName(() => DNA_US_DEBIT), Getter = BuildGetter(() => DNA_US_DEBIT), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DNA_US_DEBIT").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "7", Name = PropertyName(() => BRAND_7), Getter = BuildGetter(() => BRAND_7), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BRAND_7").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "8", Name = PropertyName(() => BRAND_8), Getter = BuildGetter(() => BRAND_8), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BRAND_8").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "9", Name = PropertyName(() => BRAND_9), Getter = BuildGetter(() => BRAND_9), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BRAND_9").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "10", Name = PropertyName(() => BRAND_10), Getter = BuildGetter(() => BRAND_10), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("BRAND_10").SetMethod) });
        }

        /// <summary>
        /// Setting behind Index "1". Reading returns null until it is set, and after that the last
        /// value that passed the check.
        /// </summary>
        public string Mastercard
        {
            get { return _mastercard; }
            set
            {
                // Equals here is an ordinal, case-sensitive comparison, so "1" passes while " 1",
                // "01" or "3" throw with parameter name "Mastercard". A null value skips the check
                // and clears the setting.
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "Mastercard");
                _mastercard = value;
            }
        }

        public string Visa
        {
            get { return _visa; }
            set
            {
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "Visa");
                _visa = value;
            }
        }

        public string Interac
        {
            get { return _interac; }
            set
            {
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "Interac");
                _interac = value;
            }
        }

        public string AMEX
        {
            get { return _amex; }
            set
            {
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "AMEX");
                _amex = value;
            }
        }

        public string Discover
        {
            get { return _discover; }
            set
            {
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "Discover");
                _discover = value;
            }
        }

        public string DNA_US_DEBIT
        {
            get { return _dna; }
            set
            {
                // The parameter name given to the exception is the property name, the same string
                // used to look up this setter in the constructor.
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "DNA_US_DEBIT");
                _dna = value;
            }
        }

        /// <summary>
        /// Unlike indexes "1" to "6", this setter and those of BRAND_8 to BRAND_10 take any value.
        /// A value such as "3", rejected by the checked settings, is stored here unchanged.
        /// </summary>
        public string BRAND_7
        {
            get { return _aid_0007; }
            set { _aid_0007 = value; }
        }

        public string BRAND_8
        {
            get { return _aid_0008; }
            set { _aid_0008 = value; }
        }

        public string BRAND_9
        {
            get { return _aid_0009; }
            set { _aid_0009 = value; }
        }

        public string BRAND_10
        {
            get { return _aid_0010; }
            set { _aid_0010 = value; }
        }
    }
}
