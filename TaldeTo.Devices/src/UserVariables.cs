/*
 * Holds twenty-five free-form string settings and registers each with the base class under index
 * strings "1" to "25", passing "14" to the DeviceConfiguration constructor. Each registration
 * pairs an index with a name, a getter lambda and the reflected set accessor, the same wiring
 * EMVFlags uses. None of the setters validate. Whatever string, empty or null, the caller supplies
 * is stored unchanged and read back by the registered getter.
 */
using System;

namespace TaldeTo.Devices
{
    public class UserVariables : DeviceConfiguration
    {
        /// <summary>
        /// Every field starts as null. Field n backs only UserVariable_n. A copy-paste slip that
        /// pointed two properties at one field would make them share a value without any compiler
        /// warning.
        /// </summary>
        private string _userVariable_1;
        private string _userVariable_2;
        private string _userVariable_3;
        private string _userVariable_4;
        private string _userVariable_5;
        private string _userVariable_6;
        private string _userVariable_7;
        private string _userVariable_8;
        private string _userVariable_9;
        private string _userVariable_10;
        private string _userVariable_11;
        private string _userVariable_12;
        private string _userVariable_13;
        private string _userVariable_14;
        private string _userVariable_15;
        private string _userVariable_16;
        private string _userVariable_17;
        private string _userVariable_18;
        private string _userVariable_19;
        private string _userVariable_20;
        private string _userVariable_21;
        private string _userVariable_22;
        private string _userVariable_23;
        private string _userVariable_24;
        /// <summary>
        /// There are twenty-five fields here, twenty-five properties and twenty-five registrations
        /// below. Adding a twenty-sixth variable needs all three, with Index "26", or it is not
        /// registered in Properties.
        /// </summary>
        private string _userVariable_25;


        /// <summary>
        /// Registrations run in the constructor, so every instance has its full set of entries
        /// before any caller can read or set a value. They are added in ascending numeric order.
        /// </summary>
        public UserVariables() : base("14")
        {
            // This is the template for every entry below. PropertyName and BuildGetter take
            // lambdas the compiler checks, and GetType().GetProperty(nameof(...)) finds the public
            // property by name so its set accessor can be handed to BuildSetter. A misspelled name
            // there would make GetProperty return null, and .SetMethod would throw
            // NullReferenceException during construction.
            Properties.Add(new Property { 
                Index = "1", 
                Name = PropertyName(() => UserVariable_1),
                Getter = BuildGetter(() => UserVariable_1),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_1)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "2", 
                Name = PropertyName(() => UserVariable_2),
                Getter = BuildGetter(() => UserVariable_2),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_2)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "3", 
                Name = PropertyName(() => UserVariable_3),
                Getter = BuildGetter(() => UserVariable_3),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_3)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "4", 
                Name = PropertyName(() => UserVariable_4),
                Getter = BuildGetter(() => UserVariable_4),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_4)).SetMethod),
            });
            // The getter lambda refers to this instance, so evaluating it later returns the
            // current value. For example, after UserVariable_5 = "abc" it returns "abc", not the
            // null seen at construction.
            Properties.Add(new Property { 
                Index = "5", 
                Name = PropertyName(() => UserVariable_5),
                Getter = BuildGetter(() => UserVariable_5),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_5)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "6", 
                Name = PropertyName(() => UserVariable_6),
                Getter = BuildGetter(() => UserVariable_6),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_6)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "7", 
                Name = PropertyName(() => UserVariable_7),
                Getter = BuildGetter(() => UserVariable_7),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_7)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "8", 
                Name = PropertyName(() => UserVariable_8),
                Getter = BuildGetter(() => UserVariable_8),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_8)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "9", 
                Name = PropertyName(() => UserVariable_9),
                Getter = BuildGetter(() => UserVariable_9),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_9)).SetMethod),
            });
            // From here on the index strings have two digits. As text, "10" sorts before "2", so
            // ordering these entries by Index as strings would not match registration order.
            Properties.Add(new Property { 
                Index = "10", 
                Name = PropertyName(() => UserVariable_10),
                Getter = BuildGetter(() => UserVariable_10),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_10)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "11", 
                Name = PropertyName(() => UserVariable_11),
                Getter = BuildGetter(() => UserVariable_11),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_11)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "12", 
                Name = PropertyName(() => UserVariable_12),
                Getter = BuildGetter(() => UserVariable_12),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_12)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "13", 
                Name = PropertyName(() => UserVariable_13),
                Getter = BuildGetter(() => UserVariable_13),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_13)).SetMethod),
            });
            // Index "14" here and the "14" given to the base constructor are separate values that
            // happen to match. Within this class, changing one does not require changing the
            // other.
            Properties.Add(new Property { 
                Index = "14", 
                Name = PropertyName(() => UserVariable_14),
                Getter = BuildGetter(() => UserVariable_14),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_14)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "15", 
                Name = PropertyName(() => UserVariable_15),
                Getter = BuildGetter(() => UserVariable_15),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_15)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "16", 
                Name = PropertyName(() => UserVariable_16),
                Getter = BuildGetter(() => UserVariable_16),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_16)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "17", 
                Name = PropertyName(() => UserVariable_17),
                Getter = BuildGetter(() => UserVariable_17),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_17)).SetMethod),
            });
            // Nothing but this block ties Index "18" to UserVariable_18. The compiler would accept
            // a duplicate index or a mismatched property, so keep the number in the Index and in
            // the property name identical.
            Properties.Add(new Property { 
                Index = "18", 
                Name = PropertyName(() => UserVariable_18),
                Getter = BuildGetter(() => UserVariable_18),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_18)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "19", 
                Name = PropertyName(() => UserVariable_19),
                Getter = BuildGetter(() => UserVariable_19),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_19)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "20", 
                Name = PropertyName(() => UserVariable_20),
                Getter = BuildGetter(() => UserVariable_20),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_20)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "21", 
                Name = PropertyName(() => UserVariable_21),
                Getter = BuildGetter(() => UserVariable_21),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_21)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "22", 
                Name = PropertyName(() => UserVariable_22),
                Getter = BuildGetter(() => UserVariable_22),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_22)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "23", 
                Name = PropertyName(() => UserVariable_23),
                Getter = BuildGetter(() => UserVariable_23),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_23)).SetMethod),
            });
            Properties.Add(new Property { 
                Index = "24", 
                Name = PropertyName(() => UserVariable_24),
                Getter = BuildGetter(() => UserVariable_24),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_24)).SetMethod),
            });
            // This is the final entry, Index "25", the highest index this class registers.
            Properties.Add(new Property { 
                Index = "25", 
                Name = PropertyName(() => UserVariable_25),
                Getter = BuildGetter(() => UserVariable_25),
                Setter = BuildSetter(GetType().GetProperty(nameof(UserVariable_25)).SetMethod),
            });
        }

        /// <summary>
        /// These are plain pass-throughs. Unlike the EMVFlags setters, no null, empty, length or
        /// character check runs, so any string is stored and returned as-is. Reading a variable
        /// that was never set returns null.
        /// </summary>
        public string UserVariable_1 { get { return _userVariable_1; } set { _userVariable_1 = value; } }
        public string UserVariable_2 { get { return _userVariable_2; } set { _userVariable_2 = value; } }
        public string UserVariable_3 { get { return _userVariable_3; } set { _userVariable_3 = value; } }
        public string UserVariable_4 { get { return _userVariable_4; } set { _userVariable_4 = value; } }
        public string UserVariable_5 { get { return _userVariable_5; } set { _userVariable_5 = value; } }
        public string UserVariable_6 { get { return _userVariable_6; } set { _userVariable_6 = value; } }
        public string UserVariable_7 { get { return _userVariable_7; } set { _userVariable_7 = value; } }
        public string UserVariable_8 { get { return _userVariable_8; } set { _userVariable_8 = value; } }
        public string UserVariable_9 { get { return _userVariable_9; } set { _userVariable_9 = value; } }
        public string UserVariable_10 { get { return _userVariable_10; } set { _userVariable_10 = value; } }
        public string UserVariable_11 { get { return _userVariable_11; } set { _userVariable_11 = value; } }
        public string UserVariable_12 { get { return _userVariable_12; } set { _userVariable_12 = value; } }
        /// <summary>
        /// UserVariable_13 and the others behave identically. A setter that later adds validation
        /// should throw before assigning, as EMVFlags does, so a rejected value leaves the old one
        /// in place.
        /// </summary>
        public string UserVariable_13 { get { return _userVariable_13; } set { _userVariable_13 = value; } }
        public string UserVariable_14 { get { return _userVariable_14; } set { _userVariable_14 = value; } }
        public string UserVariable_15 { get { return _userVariable_15; } set { _userVariable_15 = value; } }
        public string UserVariable_16 { get { return _userVariable_16; } set { _userVariable_16 = value; } }
        public string UserVariable_17 { get { return _userVariable_17; } set { _userVariable_17 = value; } }
        public string UserVariable_18 { get { return _userVariable_18; } set { _userVariable_18 = value; } }
        public string UserVariable_19 { get { return _userVariable_19; } set { _userVariable_19 = value; } }
        public string UserVariable_20 { get { return _userVariable_20; } set { _userVariable_20 = value; } }
        public string UserVariable_21 { get { return _userVariable_21; } set { _userVariable_21 = value; } }
        public string UserVariable_22 { get { return _userVariable_22; } set { _userVariable_22 = value; } }
        public string UserVariable_23 { get { return _userVariable_23; } set { _userVariable_23 = value; } }
        public string UserVariable_24 { get { return _userVariable_24; } set { _userVariable_24 = value; } }
        /// <summary>
        /// This is the last property. Its name, its field and its Index "25" registration above
        /// must stay in step if variables are renumbered or removed.
        /// </summary>
        public string UserVariable_25 { get { return _userVariable_25; } set { _userVariable_25 = value; } }
    }
}
