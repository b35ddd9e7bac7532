/*
 * Holds sixteen string slots under configuration code "21" and exposes each one to the base
 * configuration machinery through an indexed property table. The constructor fills Properties with
 * one entry per slot. Each entry pairs an index string from "1" to "16" with a name, a getter and
 * a setter built by base helpers, so generic code can read and write slots by index rather than by
 * property name. Every slot is a plain string property backed by its own field. None of them
 * validates its value, and each starts as null until set.
 */
using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// The class adds no behaviour beyond its slots. Any code that reads or applies them
    /// generically goes through the Properties entries the constructor registers, so a slot added
    /// without an entry there stays invisible to that code.
    /// </summary>
    public class EMVAid : DeviceConfiguration
    {
        /// <summary>
        /// Backing fields are numbered to match the Index of the entry that reaches them, so
        /// _aid_0005 is the slot behind Index "5" (AMEX). Keep the numbering aligned when adding a
        /// slot.
        /// </summary>
        private string _aid_0001;
        private string _aid_0002;
        private string _aid_0003;
        private string _aid_0004;
        private string _aid_0005;
        private string _aid_0006;
        private string _aid_0007;
        private string _aid_0008;
        private string _aid_0009;
        private string _aid_0010;
        private string _aid_0011;
        private string _aid_0012;
        private string _aid_0013;
        private string _aid_0014;
        private string _aid_0015;
        private string _aid_0016;

        /// <summary>
        /// Passes "21" to the base constructor, then registers one entry per slot with indexes "1"
        /// to "16", each index used once and each tied to the property holding the field of the
        /// same number.
        /// </summary>
        public EMVAid()
            : base("21")
        {
            // The name and getter come from lambdas that the compiler checks, but the setter is
            // found by reflection on the string "VSDC". Renaming a property without changing its
            // string here makes GetProperty return null, and the .SetMethod access then throws
            // NullReferenceException whenever an instance is constructed.
            Properties.Add(new DeviceConfiguration.Property() { Index = "1", Name = PropertyName(() => VSDC), Getter = BuildGetter(() => VSDC), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("VSDC").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "2", Name = PropertyName(() => MasterCard), Getter = BuildGetter(() => MasterCard), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MasterCard").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "3", Name = PropertyName(() => Interac), Getter = BuildGetter(() => Interac), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Interac").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "4", Name = PropertyName(() => Visa), Getter = BuildGetter(() => Visa), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Visa").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "5", Name = PropertyName(() => AMEX), Getter = BuildGetter(() => AMEX), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AMEX").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "6", Name = PropertyName(() => Discover), Getter = BuildGetter(() => Discover), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Discover").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "7", Name = PropertyName(() => Visa_USCommonDebit), Getter = BuildGetter(() => Visa_USCommonDebit), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Visa_USCommonDebit").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "8", Name = PropertyName(() => MasterCard_USCommonDebit), Getter = BuildGetter(() => MasterCard_USCommonDebit), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MasterCard_USCommonDebit").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "9", Name = PropertyName(() => Discover_USCommonDebit), Getter = BuildGetter(() => Discover_USCommonDebit), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Discover_USCommonDebit").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "10", Name = PropertyName(() => DNA_USCommonDebit), Getter = BuildGetter(() => DNA_USCommonDebit), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DNA_USCommonDebit").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "11", Name = PropertyName(() => Interlink), Getter = BuildGetter(() => Interlink), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Interlink").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "12", Name = PropertyName(() => Maestro_International), Getter = BuildGetter(() => Maestro_International), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Maestro_International").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "13", Name = PropertyName(() => JCB), Getter = BuildGetter(() => JCB), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("JCB").SetMethod) });
            // Indexes "14" to "16" are registered the same way as the named slots, and their
            // properties keep the numbered AID_ names of their fields.
            Properties.Add(new DeviceConfiguration.Property() { Index = "14", Name = PropertyName(() => AID_0014), Getter = BuildGetter(() => AID_0014), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AID_0014").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "15", Name = PropertyName(() => AID_0015), Getter = BuildGetter(() => AID_0015), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AID_0015").SetMethod) });
            Properties.Add(new DeviceConfiguration.Property() { Index = "16", Name = PropertyName(() => AID_0016), Getter = BuildGetter(() => AID_0016), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AID_0016").SetMethod) });
        }

        /// <summary>
        /// Slot behind Index "1". Like all sixteen, the setter stores any string, including null or
        /// empty, unchanged, and the getter returns it exactly as stored.
        /// </summary>
        public string VSDC
        {
            get { return _aid_0001; }
            set { _aid_0001 = value; }
        }

        public string MasterCard
        {
            get { return _aid_0002; }
            set { _aid_0002 = value; }
        }

        public string Interac
        {
            get { return _aid_0003; }
            set { _aid_0003 = value; }
        }

        public string Visa
        {
            get { return _aid_0004; }
            set { _aid_0004 = value; }
        }

        public string AMEX
        {
            get { return _aid_0005; }
            set { _aid_0005 = value; }
        }

        public string Discover
        {
            get { return _aid_0006; }
            set { _aid_0006 = value; }
        }

        public string Visa_USCommonDebit
        {
            get { return _aid_0007; }
            set { _aid_0007 = value; }
        }

        public string MasterCard_USCommonDebit
        {
            get { return _aid_0008; }
            set { _aid_0008 = value; }
        }

        public string Discover_USCommonDebit
        {
            get { return _aid_0009; }
            set { _aid_0009 = value; }
        }

        public string DNA_USCommonDebit
        {
            get { return _aid_0010; }
            set { _aid_0010 = value; }
        }

        public string Interlink
        {
            get { return _aid_0011; }
            set { _aid_0011 = value; }
        }

        public string Maestro_International
        {
            get { return _aid_0012; }
            set { _aid_0012 = value; }
        }

        public string JCB
        {
            get { return _aid_0013; }
            set { _aid_0013 = value; }
        }

        public string AID_0014
        {
            get { return _aid_0014; }
            set { _aid_0014 = value; }
        }

        public string AID_0015
        {
            get { return _aid_0015; }
            set { _aid_0015 = value; }
        }

        /// <summary>
        /// This is the last registered slot, Index "16". Any entry beyond it needs a new field, a
        /// new property and a matching Add call in the constructor together.
        /// </summary>
        public string AID_0016
        {
            get { return _aid_0016; }
            set { _aid_0016 = value; }
        }
    }
}
