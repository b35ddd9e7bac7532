/*
 * Holds the main-flow device settings as strings, one internal property per DFS index, each backed
 * by a private field that starts as null. Every validating setter follows one pattern: null is
 * stored without checks, otherwise the value must pass the inherited IsAllDigits and may then have
 * to equal one of a few digit strings or, for Main_0052, parse to 0 through 255. A rejected value
 * throws ArgumentException naming the property, and since the field is assigned only after the
 * checks, the earlier value stays in place. Main_0011, Main_0012, Main_0013 and Main_0032 store
 * any string unchecked.
 */
using System;

namespace RaldaRio.Configuration
{
    /// <summary>
    /// Indexes 16, 17, 18, 20 and 56 have no property here; every other index from 1 to 57 has
    /// exactly one, and each property's numeric suffix equals its DFS Index.
    /// </summary>
    public class DFS_MainFlow : DeviceConfiguration
    {
        /// <summary>
        /// Passes 7 and the version string to DeviceConfiguration, which is where the IsAllDigits
        /// check used by the setters below comes from, since this class does not declare it.
        /// </summary>
        public DFS_MainFlow(String rbaVersion) : base(7, rbaVersion) { }

        /// <summary>
        /// One backing field per property, each explicitly null at construction, so a new instance
        /// holds no values until a setter runs; assigning null later returns a setting to that
        /// starting state.
        /// </summary>
        private string _main_0001 = null;
        private string _main_0002 = null;
        private string _main_0003 = null;
        private string _main_0004 = null;
        private string _main_0005 = null;
        private string _main_0006 = null;
        private string _main_0007 = null;
        private string _main_0008 = null;
        private string _main_0009 = null;
        private string _main_0010 = null;
        private string _main_0011 = null;
        private string _main_0012 = null;
        private string _main_0013 = null;
        private string _main_0014 = null;
        private string _main_0015 = null;
        private string _main_0019 = null;
        private string _main_0021 = null;
        private string _main_0022 = null;
        private string _main_0023 = null;
        private string _main_0024 = null;
        private string _main_0025 = null;
        private string _main_0026 = null;
        private string _main_0027 = null;
        private string _main_0028 = null;
        private string _main_0029 = null;
        private string _main_0030 = null;
        private string _main_0031 = null;
        private string _main_0032 = null;
        private string _main_0033 = null;
        private string _main_0034 = null;
        private string _main_0035 = null;
        private string _main_0036 = null;
        private string _main_0037 = null;
        private string _main_0038 = null;
        private string _main_0039 = null;
        private string _main_0040 = null;
        private string _main_0041 = null;
        private string _main_0042 = null;
        private string _main_0043 = null;
        private string _main_0044 = null;
        private string _main_0045 = null;
        private string _main_0046 = null;
        private string _main_0047 = null;
        private string _main_0048 = null;
        private string _main_0049 = null;
        private string _main_0050 = null;
        private string _main_0051 = null;
        private string _main_0052 = null;
        private string _main_0053 = null;
        private string _main_0054 = null;
        private string _main_0055 = null;
        private string _main_0057 = null;

        /// <summary>
        /// Index 1 accepts any digit string, and nothing in this setter bounds its size or length,
        /// so a value such as "999" is stored once IsAllDigits passes it.
        /// </summary>
        [DFS(Index = 1, Description = "Duration to Display Results", MinRBA = "22.02")]
        internal string Main_0001
        {
            get
            {
                return _main_0001;
            }
            set
            {
                // A null value skips validation and is stored directly; any other string must pass
                // IsAllDigits, and when it fails the throw happens before the assignment, leaving
                // _main_0001 as it was.
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0001"));
                _main_0001 = value;
            }
        }

        /// <summary>
        /// Validated on its own: this setter reads no other field, so how the default language
        /// relates to the count in Main_0003 is not checked here.
        /// </summary>
        [DFS(Index = 2, Description = "Default Language", MinRBA = "22.02")]
        internal string Main_0002
        {
            get
            {
                return _main_0002;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0002"));
                _main_0002 = value;
            }
        }

        /// <summary>
        /// Digit content is the only rule; the count stays text and is never parsed, as only
        /// Main_0052 parses its value in this class.
        /// </summary>
        [DFS(Index = 3, Description = "Number of Supported Languages", MinRBA = "22.02")]
        internal string Main_0003
        {
            get
            {
                return _main_0003;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0003"));
                _main_0003 = value;
            }
        }

        /// <summary>
        /// A two-value flag: after the digit check only the exact strings "0" and "1" are accepted.
        /// </summary>
        [DFS(Index = 4, Description = "Combine Language and Swipe Screens", MinRBA = "22.02")]
        internal string Main_0004
        {
            get
            {
                return _main_0004;
            }
            set
            {
                // The else pairs with the inner digit test, so the allowed-value test runs only
                // for a non-null string that already passed IsAllDigits. Matching is exact string
                // equality: "1" is stored, while "01", "2" or " 1" throws, whichever of the two
                // checks rejects it first.
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0004"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0004"));
                _main_0004 = value;
            }
        }

        /// <summary>
        /// Same two-value rule as Main_0004: only "0" or "1" survives, and null bypasses both
        /// checks.
        /// </summary>
        [DFS(Index = 5, Description = "Customer Action", MinRBA = "22.02")]
        internal string Main_0005
        {
            get
            {
                return _main_0005;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0005"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0005"));
                _main_0005 = value;
            }
        }

        /// <summary>
        /// A three-way choice: "0", "1" and "2" are stored, while "3" fails all three Equals tests
        /// and throws ArgumentException with the parameter name Main_0006.
        /// </summary>
        [DFS(Index = 6, Description = "On Incorrect Total", MinRBA = "22.02")]
        internal string Main_0006
        {
            get
            {
                return _main_0006;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0006"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0006"));
                _main_0006 = value;
            }
        }

        /// <summary>
        /// Accepts "0" or "1"; the exception text words the rule slightly differently from
        /// Main_0004, but the accepted set is the same.
        /// </summary>
        [DFS(Index = 7, Description = "Clear Line Item Display on Reset", MinRBA = "22.02")]
        internal string Main_0007
        {
            get
            {
                return _main_0007;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0007"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0, or 1.", "Main_0007"));
                _main_0007 = value;
            }
        }

        /// <summary>
        /// A timer value checked for digits only; no minimum or maximum is applied here, so "0" and
        /// long digit strings pass alike.
        /// </summary>
        [DFS(Index = 8, Description = "Show Payment Type Timer", MinRBA = "22.02")]
        internal string Main_0008
        {
            get
            {
                return _main_0008;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0008"));
                _main_0008 = value;
            }
        }

        /// <summary>
        /// Three accepted codes, "0", "1" and "2"; a failed set leaves the previously stored reply
        /// setting in place.
        /// </summary>
        [DFS(Index = 9, Description = "Send Reset Reply Message", MinRBA = "22.02")]
        internal string Main_0009
        {
            get
            {
                return _main_0009;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0009"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0009"));
                _main_0009 = value;
            }
        }

        /// <summary>
        /// A two-value flag validated exactly like Main_0004: digits first, then "0" or "1".
        /// </summary>
        [DFS(Index = 10, Description = "When Online Message Is Received", MinRBA = "22.02")]
        internal string Main_0010
        {
            get
            {
                return _main_0010;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0010"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0, or 1.", "Main_0010"));
                _main_0010 = value;
            }
        }

        /// <summary>
        /// A free-text setting: the setter never calls IsAllDigits, so any string, including null
        /// or one with letters, is stored as given.
        /// </summary>
        [DFS(Index = 11, Description = "Custom Application Name for Splash Screen", MinRBA = "22.02")]
        internal string Main_0011
        {
            get
            {
                return _main_0011;
            }
            set
            {
                _main_0011 = value;
            }
        }

        /// <summary>
        /// Also unchecked, so version text such as "1.2" is accepted even though the dot would fail
        /// the digit test used elsewhere.
        /// </summary>
        [DFS(Index = 12, Description = "Custom Application Version Number for Splash Screen", MinRBA = "22.02")]
        internal string Main_0012
        {
            get
            {
                return _main_0012;
            }
            set
            {
                _main_0012 = value;
            }
        }

        /// <summary>
        /// Unchecked like Main_0011 and Main_0012; whatever string is assigned is returned
        /// unchanged by the getter.
        /// </summary>
        [DFS(Index = 13, Description = "Custom Part Number for Splash Screen", MinRBA = "22.02")]
        internal string Main_0013
        {
            get
            {
                return _main_0013;
            }
            set
            {
                _main_0013 = value;
            }
        }

        /// <summary>
        /// Unlike the media volume in Main_0052, this volume gets no numeric range check, so "999"
        /// is stored whenever IsAllDigits accepts it.
        /// </summary>
        [DFS(Index = 14, Description = "Beep Volume", MinRBA = "22.02")]
        internal string Main_0014
        {
            get
            {
                return _main_0014;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0014"));
                _main_0014 = value;
            }
        }

        /// <summary>
        /// A two-value flag: "0" or "1" only, with null accepted as unset.
        /// </summary>
        [DFS(Index = 15, Description = "On-Demand Mode", MinRBA = "22.02")]
        internal string Main_0015
        {
            get
            {
                return _main_0015;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0015"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0, or 1.", "Main_0015"));
                _main_0015 = value;
            }
        }

        /// <summary>
        /// The first property after the gap at indexes 16 to 18; the four codes "0" through "3"
        /// pass, while "4" throws.
        /// </summary>
        [DFS(Index = 19, Description = "Button Behavior on T&C Forms", MinRBA = "22.02")]
        internal string Main_0019
        {
            get
            {
                return _main_0019;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0019"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2") && !value.Equals("3"))
                            throw (new ArgumentException("Value must be 0, 1, 2 or 3.", "Main_0019"));
                _main_0019 = value;
            }
        }

        /// <summary>
        /// Index 20 has no property, so this follows Main_0019 directly; only "0" or "1" is
        /// accepted.
        /// </summary>
        [DFS(Index = 21, Description = "Directional Button Behavior on T&C Forms", MinRBA = "22.02")]
        internal string Main_0021
        {
            get
            {
                return _main_0021;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0021"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0021"));
                _main_0021 = value;
            }
        }

        /// <summary>
        /// A timer checked for digits only, stored as text without parsing.
        /// </summary>
        [DFS(Index = 22, Description = "Display Approved Declined Message Timer", MinRBA = "22.02")]
        internal string Main_0022
        {
            get
            {
                return _main_0022;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0022"));
                _main_0022 = value;
            }
        }

        /// <summary>
        /// Accepts "0", "1" or "2" once the digit check passes; any other digit string throws.
        /// </summary>
        [DFS(Index = 23, Description = "After Display Approved/Declined Message Timeout", MinRBA = "22.02")]
        internal string Main_0023
        {
            get
            {
                return _main_0023;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0023"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0023"));
                _main_0023 = value;
            }
        }

        /// <summary>
        /// A two-value flag; exact matching means "00" is rejected even though it names the same
        /// number as "0".
        /// </summary>
        [DFS(Index = 24, Description = "Wait for 50. Message Before Sending Auth Request", MinRBA = "22.02")]
        internal string Main_0024
        {
            get
            {
                return _main_0024;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0024"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0, or 1.", "Main_0024"));
                _main_0024 = value;
            }
        }

        /// <summary>
        /// A buffer line count kept as a digit string; no upper limit is applied in this setter.
        /// </summary>
        [DFS(Index = 25, Description = "Lines in Scrolling Receipt Buffer", MinRBA = "22.02")]
        internal string Main_0025
        {
            get
            {
                return _main_0025;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0025"));
                _main_0025 = value;
            }
        }

        /// <summary>
        /// The minimum here and the maximum in Main_0027 are validated separately, so setting this
        /// to "19" and Main_0027 to "12" raises nothing in this class.
        /// </summary>
        [DFS(Index = 26, Description = "Min. Number Number Digits for Manual Entered Card", MinRBA = "22.02")]
        internal string Main_0026
        {
            get
            {
                return _main_0026;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0026"));
                _main_0026 = value;
            }
        }

        /// <summary>
        /// Digit content only; no comparison with Main_0026 takes place when either is assigned.
        /// </summary>
        [DFS(Index = 27, Description = "Max. Number Number Digits for Manual Entered Card", MinRBA = "22.02")]
        internal string Main_0027
        {
            get
            {
                return _main_0027;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0027"));
                _main_0027 = value;
            }
        }

        /// <summary>
        /// A two-value flag: "0" or "1".
        /// </summary>
        [DFS(Index = 28, Description = "Allow On-Demand Function to Cancel Running On-Demand Function", MinRBA = "22.02")]
        internal string Main_0028
        {
            get
            {
                return _main_0028;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0028"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0, or 1.", "Main_0028"));
                _main_0028 = value;
            }
        }

        /// <summary>
        /// Five accepted codes: "4" is stored, while "5" or "04" throws because each comparison is
        /// exact.
        /// </summary>
        [DFS(Index = 29, Description = "Dislay Enter Card Button on Swipe Screen", MinRBA = "22.02")]
        internal string Main_0029
        {
            get
            {
                return _main_0029;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0029"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2") && !value.Equals("3") && !value.Equals("4"))
                            throw (new ArgumentException("Value must be 0, 1, 2, 3 or 4.", "Main_0029"));
                _main_0029 = value;
            }
        }

        /// <summary>
        /// Accepts "0" or "1" only, after the digit check.
        /// </summary>
        [DFS(Index = 30, Description = "When CVV and/or Expiration Date Not Entered on Manual Card Entry", MinRBA = "22.02")]
        internal string Main_0030
        {
            get
            {
                return _main_0030;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0030"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0030"));
                _main_0030 = value;
            }
        }

        /// <summary>
        /// A two-value flag with the same nested check as Main_0004.
        /// </summary>
        [DFS(Index = 31, Description = "Backlight Flag", MinRBA = "22.02")]
        internal string Main_0031
        {
            get
            {
                return _main_0031;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0031"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0031"));
                _main_0031 = value;
            }
        }

        /// <summary>
        /// No validation, so the unpairing text may contain any characters; after index 13 this is
        /// the only setter that stores input unchecked.
        /// </summary>
        [DFS(Index = 32, Description = "Bluetooth Unpairing String", MinRBA = "22.02")]
        internal string Main_0032
        {
            get
            {
                return _main_0032;
            }
            set
            {
                _main_0032 = value;
            }
        }

        /// <summary>
        /// Three accepted pairing codes, "0", "1" and "2"; a rejected value keeps the earlier one.
        /// </summary>
        [DFS(Index = 33, Description = "Bluetooth Pair Method", MinRBA = "22.02")]
        internal string Main_0033
        {
            get
            {
                return _main_0033;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0033"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0033"));
                _main_0033 = value;
            }
        }

        /// <summary>
        /// Digits only; the timeout stays text with no range applied here.
        /// </summary>
        [DFS(Index = 34, Description = "Inactivity Timeout for Portable Devices", MinRBA = "22.02")]
        internal string Main_0034
        {
            get
            {
                return _main_0034;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0034"));
                _main_0034 = value;
            }
        }

        /// <summary>
        /// Digits only, like Main_0034, with no bound on the number of digits.
        /// </summary>
        [DFS(Index = 35, Description = "Automatic Power Down for Portable Devices", MinRBA = "22.02")]
        internal string Main_0035
        {
            get
            {
                return _main_0035;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0035"));
                _main_0035 = value;
            }
        }

        /// <summary>
        /// The intensity is digit-checked but not range-checked, unlike Main_0052, whose setter
        /// enforces 0 to 255.
        /// </summary>
        [DFS(Index = 36, Description = "Display Backlight Intensity", MinRBA = "22.02")]
        internal string Main_0036
        {
            get
            {
                return _main_0036;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0036"));
                _main_0036 = value;
            }
        }

        /// <summary>
        /// Indexes 37 through 43 are per-command display durations; each of these seven setters
        /// checks digits only and stores the text as given.
        /// </summary>
        [DFS(Index = 37, Description = "Duration to Display Result of 20. Command", MinRBA = "22.02")]
        internal string Main_0037
        {
            get
            {
                return _main_0037;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0037"));
                _main_0037 = value;
            }
        }

        /// <summary>
        /// Digit check only; same rule as Main_0037.
        /// </summary>
        [DFS(Index = 38, Description = "Duration to Display Result of 21. Command", MinRBA = "22.02")]
        internal string Main_0038
        {
            get
            {
                return _main_0038;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0038"));
                _main_0038 = value;
            }
        }

        /// <summary>
        /// Digit check only; same rule as Main_0037.
        /// </summary>
        [DFS(Index = 39, Description = "Duration to Display Result of 23. Command", MinRBA = "22.02")]
        internal string Main_0039
        {
            get
            {
                return _main_0039;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0039"));
                _main_0039 = value;
            }
        }

        /// <summary>
        /// Digit check only; same rule as Main_0037.
        /// </summary>
        [DFS(Index = 40, Description = "Duration to Display Result of 24. Command", MinRBA = "22.02")]
        internal string Main_0040
        {
            get
            {
                return _main_0040;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0040"));
                _main_0040 = value;
            }
        }

        /// <summary>
        /// Digit check only; same rule as Main_0037.
        /// </summary>
        [DFS(Index = 41, Description = "Duration to Display Result of 25. Command", MinRBA = "22.02")]
        internal string Main_0041
        {
            get
            {
                return _main_0041;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0041"));
                _main_0041 = value;
            }
        }

        /// <summary>
        /// Digit check only; same rule as Main_0037.
        /// </summary>
        [DFS(Index = 42, Description = "Duration to Display Result of 27. Command", MinRBA = "22.02")]
        internal string Main_0042
        {
            get
            {
                return _main_0042;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0042"));
                _main_0042 = value;
            }
        }

        /// <summary>
        /// The last of the duration settings; digit check only.
        /// </summary>
        [DFS(Index = 43, Description = "Duration to Display Result of 31. Command", MinRBA = "22.02")]
        internal string Main_0043
        {
            get
            {
                return _main_0043;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0043"));
                _main_0043 = value;
            }
        }

        /// <summary>
        /// A three-way code: "0", "1" or "2", compared as exact strings.
        /// </summary>
        [DFS(Index = 44, Description = "Terminal Country", MinRBA = "22.02")]
        internal string Main_0044
        {
            get
            {
                return _main_0044;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0044"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0044"));
                _main_0044 = value;
            }
        }

        /// <summary>
        /// A two-value flag: "0" or "1".
        /// </summary>
        [DFS(Index = 45, Description = "Automatic Reboot After 24 Hours Uptime", MinRBA = "22.02")]
        internal string Main_0045
        {
            get
            {
                return _main_0045;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0045"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0045"));
                _main_0045 = value;
            }
        }

        /// <summary>
        /// The HHMM shape named in the description is not enforced here: only digit content is
        /// checked, so a string such as "2561" is not rejected by this setter.
        /// </summary>
        [DFS(Index = 46, Description = "Daily Reboot Time (24 hour format) - HHMM", MinRBA = "22.02")]
        internal string Main_0046
        {
            get
            {
                return _main_0046;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0046"));
                _main_0046 = value;
            }
        }

        /// <summary>
        /// Three accepted codes, "0", "1" and "2".
        /// </summary>
        [DFS(Index = 47, Description = "Card Status Message 09. Sent", MinRBA = "22.02")]
        internal string Main_0047
        {
            get
            {
                return _main_0047;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0047"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0047"));
                _main_0047 = value;
            }
        }

        /// <summary>
        /// A two-value flag: "0" or "1".
        /// </summary>
        [DFS(Index = 48, Description = "Tokenization Config", MinRBA = "22.02")]
        internal string Main_0048
        {
            get
            {
                return _main_0048;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0048"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0048"));
                _main_0048 = value;
            }
        }
        /// <summary>
        /// Five accepted codes, "0" through "4", matching the rule used for Main_0029.
        /// </summary>
        [DFS(Index = 49, Description = "Display 'Enter Card' Button Ater Max. Bad Swipes", MinRBA = "22.02")]
        internal string Main_0049
        {
            get
            {
                return _main_0049;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0049"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2") && !value.Equals("3") && !value.Equals("4"))
                            throw (new ArgumentException("Value must be 0, 1, 2, 3 or 4.", "Main_0049"));
                _main_0049 = value;
            }
        }

        /// <summary>
        /// A two-value flag: "0" or "1".
        /// </summary>
        [DFS(Index = 50, Description = "09. Message for Max. Bad Swipe", MinRBA = "22.02")]
        internal string Main_0050
        {
            get
            {
                return _main_0050;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0050"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0050"));
                _main_0050 = value;
            }
        }

        /// <summary>
        /// A two-value flag: "0" or "1".
        /// </summary>
        [DFS(Index = 51, Description = "07./08. Messages Display iUP-iUC-iUR Serial Number", MinRBA = "22.02")]
        internal string Main_0051
        {
            get
            {
                return _main_0051;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0051"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                            throw (new ArgumentException("Value must be 0 or 1.", "Main_0051"));
                _main_0051 = value;
            }
        }

        /// <summary>
        /// The only setting checked by numeric value rather than by a list of strings: "255" is
        /// stored, "300" parses to 300 and throws.
        /// </summary>
        [DFS(Index = 52, Description = "Media Volume", MinRBA = "22.02")]
        internal string Main_0052
        {
            get
            {
                return _main_0052;
            }
            set
            {
                // The range test runs only after the digit check has passed, and it parses the
                // string twice. If a digit string too large for int reaches int.Parse, it throws
                // OverflowException rather than the ArgumentException below.
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0052"));
                    else
                        if (int.Parse(value)<0 || int.Parse(value)>255)
                            throw (new ArgumentException("Value must be between 0 and 255.", "Main_0052"));
                _main_0052 = value;
            }
        }

        /// <summary>
        /// Three accepted codes: "0", "1" or "2".
        /// </summary>
        [DFS(Index = 53, Description = "Action Taken by Pressing 'F' Button 4 Times at Offline Screen", MinRBA = "22.02")]
        internal string Main_0053
        {
            get
            {
                return _main_0053;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0053"));
                    else
                        if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                            throw (new ArgumentException("Value must be 0, 1 or 2.", "Main_0053"));
                _main_0053 = value;
            }
        }

        /// <summary>
        /// The MinRBA string changes here: indexes 54 and 55 carry "23.0C" and index 57 carries
        /// "23.0G", while every earlier property carries "22.02". The setter checks digits only.
        /// </summary>
        [DFS(Index = 54, Description = "Backlight timeout in seconds", MinRBA = "23.0C")]
        internal string Main_0054
        {
            get
            {
                return _main_0054;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0054"));
                _main_0054 = value;
            }
        }

        /// <summary>
        /// A two-value flag; the throw is indented differently from the others, but the else still
        /// pairs with the digit check, so the rule is the same as Main_0004.
        /// </summary>
        [DFS(Index = 55, Description = "Cancel Button For iUC285 COD/CCOD form", MinRBA = "23.0C")]
        internal string Main_0055
        {
            get
            {
                return _main_0055;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0055"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                        throw (new ArgumentException("Value must be 0 or 1.", "Main_0055"));
                _main_0055 = value;
            }
        }

        /// <summary>
        /// Index 56 has no property, so this follows Main_0055; it accepts "0" or "1" with the same
        /// nested check.
        /// </summary>
        [DFS(Index = 57, Description = "Contactless LED Chase Feature", MinRBA = "23.0G")]
        internal string Main_0057
        {
            get
            {
                return _main_0057;
            }
            set
            {
                if (value != null)
                    if (!IsAllDigits(value))
                        throw (new ArgumentException("Must contain only digits.", "Main_0057"));
                    else
                        if (!value.Equals("0") && !value.Equals("1"))
                        throw (new ArgumentException("Value must be 0 or 1.", "Main_0057"));
                // As in every validating setter, the assignment comes after both checks, so a
                // throw leaves _main_0057 unchanged.
                _main_0057 = value;
            }
        }
    }
}
