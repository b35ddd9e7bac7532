/*
 * Keeps fifty text slots for one device configuration type and registers each one with the base
 * class, so that a slot can be reached by an index string as well as by property name. The
 * constructor passes a fixed string to DeviceConfiguration and then adds one Property entry per
 * slot to the inherited Properties collection, pairing index "1" through "50" with Form_1 through
 * Form_50. Each entry carries a name and a getter, both built from a lambda that names the
 * property, and a setter built from the property's set accessor, which is found by reflection. The
 * properties only read and write private backing fields, so any behaviour beyond storage comes
 * from the base class helpers the constructor calls.
 */
using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Derives from DeviceConfiguration, which supplies the Properties collection and the
    /// PropertyName, BuildGetter and BuildSetter helpers used in the constructor; this class adds
    /// only the fifty slots and their registration.
    /// </summary>
    public class Forms : DeviceConfiguration
    {
        /// <summary>
        /// Backing fields for Form_1 to Form_50, one per slot. None has an initialiser, so each
        /// reads as null until its property is set, and nothing in this class checks length, format
        /// or null on assignment.
        /// </summary>
        private string _form_1;
        private string _form_2;
        private string _form_3;
        private string _form_4;
        private string _form_5;
        private string _form_6;
        private string _form_7;
        private string _form_8;
        private string _form_9;
        private string _form_10;
        private string _form_11;
        private string _form_12;
        private string _form_13;
        private string _form_14;
        private string _form_15;
        private string _form_16;
        private string _form_17;
        private string _form_18;
        private string _form_19;
        private string _form_20;
        private string _form_21;
        private string _form_22;
        private string _form_23;
        private string _form_24;
        private string _form_25;
        private string _form_26;
        private string _form_27;
        private string _form_28;
        private string _form_29;
        private string _form_30;
        private string _form_31;
        private string _form_32;
        private string _form_33;
        private string _form_34;
        private string _form_35;
        private string _form_36;
        private string _form_37;
        private string _form_38;
        private string _form_39;
        private string _form_40;
        private string _form_41;
        private string _form_42;
        private string _form_43;
        private string _form_44;
        private string _form_45;
        private string _form_46;
        private string _form_47;
        private string _form_48;
        private string _form_49;
        /// <summary>
        /// Last backing field. A slot 51 would need a field, a property and a matching
        /// Properties.Add call, because nothing here derives them from a count.
        /// </summary>
        private string _form_50;

        /// <summary>
        /// The fixed string "30" goes to the base constructor, which runs before this body.
        /// Properties must therefore be non-null by the time the first Add below runs, or
        /// construction fails with a NullReferenceException.
        /// </summary>
        public Forms()
            : base("30")
        {
            // Template for all fifty registrations. Index is the slot number as a string. Name and
            // Getter take lambdas that name the property, so the compiler catches a rename there.
            // The setter, however, looks the property up with the literal "Form_1" through
            // GetType().GetProperty, and the compiler does not check that literal. If the literal
            // stops matching, GetProperty returns null and reading SetMethod throws a
            // NullReferenceException while the object is still being constructed.
            Properties.Add(
               new Property() { Index = "1", Name = PropertyName(() => Form_1), Getter = BuildGetter(() => Form_1), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_1").SetMethod) });
            // GetType() returns the runtime type, so when Forms is subclassed the lookup by name
            // runs against the subclass rather than against Forms itself.
            Properties.Add(
               new Property() { Index = "2", Name = PropertyName(() => Form_2), Getter = BuildGetter(() => Form_2), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_2").SetMethod) });
            Properties.Add(
               new Property() { Index = "3", Name = PropertyName(() => Form_3), Getter = BuildGetter(() => Form_3), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_3").SetMethod) });
            Properties.Add(
               new Property() { Index = "4", Name = PropertyName(() => Form_4), Getter = BuildGetter(() => Form_4), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_4").SetMethod) });
            Properties.Add(
               new Property() { Index = "5", Name = PropertyName(() => Form_5), Getter = BuildGetter(() => Form_5), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_5").SetMethod) });
            Properties.Add(
               new Property() { Index = "6", Name = PropertyName(() => Form_6), Getter = BuildGetter(() => Form_6), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_6").SetMethod) });
            Properties.Add(
               new Property() { Index = "7", Name = PropertyName(() => Form_7), Getter = BuildGetter(() => Form_7), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_7").SetMethod) });
            Properties.Add(
               new Property() { Index = "8", Name = PropertyName(() => Form_8), Getter = BuildGetter(() => Form_8), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_8").SetMethod) });
            Properties.Add(
               new Property() { Index = "9", Name = PropertyName(() => Form_9), Getter = BuildGetter(() => Form_9), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_9").SetMethod) });
            // Index values are strings, so a text comparison puts "10" before "2". These Add calls
            // already run in numeric order 1 to 50, so code that needs numeric order must rely on
            // that order or parse the strings.
            Properties.Add(
               new Property() { Index = "10", Name = PropertyName(() => Form_10), Getter = BuildGetter(() => Form_10), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_10").SetMethod) });
            Properties.Add(
               new Property() { Index = "11", Name = PropertyName(() => Form_11), Getter = BuildGetter(() => Form_11), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_11").SetMethod) });
            Properties.Add(
               new Property() { Index = "12", Name = PropertyName(() => Form_12), Getter = BuildGetter(() => Form_12), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_12").SetMethod) });
            Properties.Add(
               new Property() { Index = "13", Name = PropertyName(() => Form_13), Getter = BuildGetter(() => Form_13), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_13").SetMethod) });
            Properties.Add(
               new Property() { Index = "14", Name = PropertyName(() => Form_14), Getter = BuildGetter(() => Form_14), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_14").SetMethod) });
            Properties.Add(
               new Property() { Index = "15", Name = PropertyName(() => Form_15), Getter = BuildGetter(() => Form_15), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_15").SetMethod) });
            Properties.Add(
               new Property() { Index = "16", Name = PropertyName(() => Form_16), Getter = BuildGetter(() => Form_16), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_16").SetMethod) });
            Properties.Add(
               new Property() { Index = "17", Name = PropertyName(() => Form_17), Getter = BuildGetter(() => Form_17), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_17").SetMethod) });
            Properties.Add(
               new Property() { Index = "18", Name = PropertyName(() => Form_18), Getter = BuildGetter(() => Form_18), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_18").SetMethod) });
            Properties.Add(
               new Property() { Index = "19", Name = PropertyName(() => Form_19), Getter = BuildGetter(() => Form_19), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_19").SetMethod) });
            // Each Add does a fresh reflection lookup, so every new Forms instance does fifty
            // GetProperty calls before it is usable.
            Properties.Add(
               new Property() { Index = "20", Name = PropertyName(() => Form_20), Getter = BuildGetter(() => Form_20), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_20").SetMethod) });
            Properties.Add(
               new Property() { Index = "21", Name = PropertyName(() => Form_21), Getter = BuildGetter(() => Form_21), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_21").SetMethod) });
            Properties.Add(
               new Property() { Index = "22", Name = PropertyName(() => Form_22), Getter = BuildGetter(() => Form_22), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_22").SetMethod) });
            // Name comes from the same kind of lambda as Getter, so the name and the read path
            // always point at the same property. Only the setter path depends on a string literal.
            Properties.Add(
               new Property() { Index = "23", Name = PropertyName(() => Form_23), Getter = BuildGetter(() => Form_23), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_23").SetMethod) });
            Properties.Add(
               new Property() { Index = "24", Name = PropertyName(() => Form_24), Getter = BuildGetter(() => Form_24), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_24").SetMethod) });
            Properties.Add(
               new Property() { Index = "25", Name = PropertyName(() => Form_25), Getter = BuildGetter(() => Form_25), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_25").SetMethod) });
            Properties.Add(
               new Property() { Index = "26", Name = PropertyName(() => Form_26), Getter = BuildGetter(() => Form_26), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_26").SetMethod) });
            Properties.Add(
               new Property() { Index = "27", Name = PropertyName(() => Form_27), Getter = BuildGetter(() => Form_27), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_27").SetMethod) });
            Properties.Add(
               new Property() { Index = "28", Name = PropertyName(() => Form_28), Getter = BuildGetter(() => Form_28), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_28").SetMethod) });
            Properties.Add(
               new Property() { Index = "29", Name = PropertyName(() => Form_29), Getter = BuildGetter(() => Form_29), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_29").SetMethod) });
            // The Index, the two lambdas and the GetProperty literal must all carry the same
            // number. A copy-paste slip such as Index "31" with Form_30 would still compile and
            // run, but it would bind the wrong slot to that index.
            Properties.Add(
               new Property() { Index = "30", Name = PropertyName(() => Form_30), Getter = BuildGetter(() => Form_30), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_30").SetMethod) });
            Properties.Add(
               new Property() { Index = "31", Name = PropertyName(() => Form_31), Getter = BuildGetter(() => Form_31), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_31").SetMethod) });
            Properties.Add(
               new Property() { Index = "32", Name = PropertyName(() => Form_32), Getter = BuildGetter(() => Form_32), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_32").SetMethod) });
            Properties.Add(
               new Property() { Index = "33", Name = PropertyName(() => Form_33), Getter = BuildGetter(() => Form_33), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_33").SetMethod) });
            Properties.Add(
               new Property() { Index = "34", Name = PropertyName(() => Form_34), Getter = BuildGetter(() => Form_34), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_34").SetMethod) });
            Properties.Add(
               new Property() { Index = "35", Name = PropertyName(() => Form_35), Getter = BuildGetter(() => Form_35), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_35").SetMethod) });
            Properties.Add(
               new Property() { Index = "36", Name = PropertyName(() => Form_36), Getter = BuildGetter(() => Form_36), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_36").SetMethod) });
            Properties.Add(
               new Property() { Index = "37", Name = PropertyName(() => Form_37), Getter = BuildGetter(() => Form_37), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_37").SetMethod) });
            Properties.Add(
               new Property() { Index = "38", Name = PropertyName(() => Form_38), Getter = BuildGetter(() => Form_38), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_38").SetMethod) });
            Properties.Add(
               new Property() { Index = "39", Name = PropertyName(() => Form_39), Getter = BuildGetter(() => Form_39), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_39").SetMethod) });
            // The getter lambdas refer to this instance's properties and so capture this. The
            // entries of each Forms object therefore read that object's own fields.
            Properties.Add(
               new Property() { Index = "40", Name = PropertyName(() => Form_40), Getter = BuildGetter(() => Form_40), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_40").SetMethod) });
            Properties.Add(
               new Property() { Index = "41", Name = PropertyName(() => Form_41), Getter = BuildGetter(() => Form_41), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_41").SetMethod) });
            Properties.Add(
               new Property() { Index = "42", Name = PropertyName(() => Form_42), Getter = BuildGetter(() => Form_42), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_42").SetMethod) });
            Properties.Add(
               new Property() { Index = "43", Name = PropertyName(() => Form_43), Getter = BuildGetter(() => Form_43), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_43").SetMethod) });
            Properties.Add(
               new Property() { Index = "44", Name = PropertyName(() => Form_44), Getter = BuildGetter(() => Form_44), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_44").SetMethod) });
            // BuildSetter receives DeviceConfiguration and string as type arguments while the
            // accessor is looked up on the runtime type. The set accessor of each Form property
            // takes a string, which matches the second type argument.
            Properties.Add(
               new Property() { Index = "45", Name = PropertyName(() => Form_45), Getter = BuildGetter(() => Form_45), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_45").SetMethod) });
            Properties.Add(
               new Property() { Index = "46", Name = PropertyName(() => Form_46), Getter = BuildGetter(() => Form_46), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_46").SetMethod) });
            Properties.Add(
               new Property() { Index = "47", Name = PropertyName(() => Form_47), Getter = BuildGetter(() => Form_47), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_47").SetMethod) });
            Properties.Add(
               new Property() { Index = "48", Name = PropertyName(() => Form_48), Getter = BuildGetter(() => Form_48), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_48").SetMethod) });
            Properties.Add(
               new Property() { Index = "49", Name = PropertyName(() => Form_49), Getter = BuildGetter(() => Form_49), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_49").SetMethod) });
            // Last registration. After it, the collection holds these fifty entries in addition to
            // anything the base class placed there earlier.
            Properties.Add(
               new Property() { Index = "50", Name = PropertyName(() => Form_50), Getter = BuildGetter(() => Form_50), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("Form_50").SetMethod) });

        }


        /// <summary>
        /// Plain pass-through property. The getter returns _form_1 as stored, and the setter keeps
        /// the value as given, including null or an empty string, with no trimming or validation.
        /// </summary>
        public string Form_1
        {
            get { return _form_1; }
            set { _form_1 = value; }
        }

        public string Form_2
        {
            get { return _form_2; }
            set { _form_2 = value; }
        }

        public string Form_3
        {
            get { return _form_3; }
            set { _form_3 = value; }
        }

        public string Form_4
        {
            get { return _form_4; }
            set { _form_4 = value; }
        }

        public string Form_5
        {
            get { return _form_5; }
            set { _form_5 = value; }
        }

        public string Form_6
        {
            get { return _form_6; }
            set { _form_6 = value; }
        }

        public string Form_7
        {
            get { return _form_7; }
            set { _form_7 = value; }
        }

        public string Form_8
        {
            get { return _form_8; }
            set { _form_8 = value; }
        }

        public string Form_9
        {
            get { return _form_9; }
            set { _form_9 = value; }
        }

        /// <summary>
        /// Same shape as Form_1. The registered setter for index "10" is resolved by the name
        /// "Form_10", so renaming this property also requires changing that string in the
        /// constructor.
        /// </summary>
        public string Form_10
        {
            get { return _form_10; }
            set { _form_10 = value; }
        }

        public string Form_11
        {
            get { return _form_11; }
            set { _form_11 = value; }
        }

        public string Form_12
        {
            get { return _form_12; }
            set { _form_12 = value; }
        }

        public string Form_13
        {
            get { return _form_13; }
            set { _form_13 = value; }
        }

        public string Form_14
        {
            get { return _form_14; }
            set { _form_14 = value; }
        }

        public string Form_15
        {
            get { return _form_15; }
            set { _form_15 = value; }
        }

        public string Form_16
        {
            get { return _form_16; }
            set { _form_16 = value; }
        }

        public string Form_17
        {
            get { return _form_17; }
            set { _form_17 = value; }
        }

        public string Form_18
        {
            get { return _form_18; }
            set { _form_18 = value; }
        }

        public string Form_19
        {
            get { return _form_19; }
            set { _form_19 = value; }
        }

        /// <summary>
        /// Setting a value raises no change notification and marks nothing as modified, so callers
        /// that need to know a slot changed must compare values themselves.
        /// </summary>
        public string Form_20
        {
            get { return _form_20; }
            set { _form_20 = value; }
        }

        public string Form_21
        {
            get { return _form_21; }
            set { _form_21 = value; }
        }

        public string Form_22
        {
            get { return _form_22; }
            set { _form_22 = value; }
        }

        public string Form_23
        {
            get { return _form_23; }
            set { _form_23 = value; }
        }

        public string Form_24
        {
            get { return _form_24; }
            set { _form_24 = value; }
        }

        public string Form_25
        {
            get { return _form_25; }
            set { _form_25 = value; }
        }

        public string Form_26
        {
            get { return _form_26; }
            set { _form_26 = value; }
        }

        public string Form_27
        {
            get { return _form_27; }
            set { _form_27 = value; }
        }

        public string Form_28
        {
            get { return _form_28; }
            set { _form_28 = value; }
        }

        public string Form_29
        {
            get { return _form_29; }
            set { _form_29 = value; }
        }

        /// <summary>
        /// Removing this set accessor would make GetProperty("Form_30").SetMethod return null, and
        /// that null would then be passed to BuildSetter during construction.
        /// </summary>
        public string Form_30
        {
            get { return _form_30; }
            set { _form_30 = value; }
        }

        public string Form_31
        {
            get { return _form_31; }
            set { _form_31 = value; }
        }

        public string Form_32
        {
            get { return _form_32; }
            set { _form_32 = value; }
        }

        public string Form_33
        {
            get { return _form_33; }
            set { _form_33 = value; }
        }

        public string Form_34
        {
            get { return _form_34; }
            set { _form_34 = value; }
        }

        public string Form_35
        {
            get { return _form_35; }
            set { _form_35 = value; }
        }

        public string Form_36
        {
            get { return _form_36; }
            set { _form_36 = value; }
        }

        public string Form_37
        {
            get { return _form_37; }
            set { _form_37 = value; }
        }

        public string Form_38
        {
            get { return _form_38; }
            set { _form_38 = value; }
        }

        public string Form_39
        {
            get { return _form_39; }
            set { _form_39 = value; }
        }

        /// <summary>
        /// Reads and writes are not synchronised. When two threads set the same slot on one
        /// instance, the value left behind is whichever write lands last.
        /// </summary>
        public string Form_40
        {
            get { return _form_40; }
            set { _form_40 = value; }
        }

        public string Form_41
        {
            get { return _form_41; }
            set { _form_41 = value; }
        }

        public string Form_42
        {
            get { return _form_42; }
            set { _form_42 = value; }
        }

        public string Form_43
        {
            get { return _form_43; }
            set { _form_43 = value; }
        }

        public string Form_44
        {
            get { return _form_44; }
            set { _form_44 = value; }
        }

        public string Form_45
        {
            get { return _form_45; }
            set { _form_45 = value; }
        }

        public string Form_46
        {
            get { return _form_46; }
            set { _form_46 = value; }
        }

        public string Form_47
        {
            get { return _form_47; }
            set { _form_47 = value; }
        }

        public string Form_48
        {
            get { return _form_48; }
            set { _form_48 = value; }
        }

        public string Form_49
        {
            get { return _form_49; }
            set { _form_49 = value; }
        }

        /// <summary>
        /// Final slot. Its index "50" is the highest one this class registers, so a lookup by any
        /// larger index finds no entry among these registrations.
        /// </summary>
        public string Form_50
        {
            // Returns null until Form_50 is first assigned, because _form_50 has no initialiser.
            get { return _form_50; }
            set { _form_50 = value; }
        }

    }
}
