/*
 * Defines the lane configuration that the base class publishes under DFS group "4". Each property
 * stores a string whose setter checks it, and the constructor registers each property with a DFS
 * index from 1 to 13. Through that list the base class can export names, indexes and current
 * values, and can route SetPropertyValue(index, value) to the matching setter. A null value means
 * unset: setters accept it without checks, and GetDfsParametersWithValues leaves it out.
 * MerchantCountryCode and IndexCode hold fixed defaults, and their setters ignore input.
 */
using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Represents a Store Lane configuration.
    /// </summary>
    public class StoreLane : DeviceConfiguration
    {
        /// <summary>
        /// Stays null until set, so it is left out of GetDfsParametersWithValues until a value is
        /// assigned.
        /// </summary>
        private string _acquirerBIN;
        /// <summary>
        /// Identifies routing. Provided by merchant’s EDC processor. 
        /// It allows for proper routing of the transaction to be processed.
        /// Required field to get terminal to accept transactions.
        /// </summary>
        public string AcquirerBIN
        {
            get
            {
                return _acquirerBIN;
            }
            set
            {
                // Null skips all checks and clears the field. Passing null is how a caller unsets
                // a value.
                if (value != null)
                {
                    // The digit check runs before the length check. "12345a" fails on digits even
                    // though its length is 6, while "12345" passes digits and then fails because 5
                    // is not 6.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "AcquirerBIN");
                    if (value.Length != 6) throw new ArgumentException("Must have a length of 6.", "AcquirerBIN");
                }

                _acquirerBIN = value;
            }
        }

        private string _merchantID;
        /// <summary>
        /// Must be set by merchant and provided to EDC/Credit card processor.
        /// </summary>
        public string MerchantID
        {
            get
            {
                return _merchantID;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "MerchantID");
                    // Merchant IDs are kept as strings, so leading zeros survive; "000000001234"
                    // is a valid 12-digit value.
                    if (value.Length != 12) throw new ArgumentException("Must have a length of 12.", "MerchantID");
                }

                _merchantID = value;
            }
        }

        private string _storeID;
        /// <summary>
        /// Must be set per terminal within a store/business.
        /// </summary>
        public string StoreID
        {
            get
            {
                return _storeID;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "StoreID");
                    // An empty string passes IsAllDigits, because the loop has nothing to reject,
                    // but it fails here because 0 is not 4.
                    if (value.Length != 4) throw new ArgumentException("Must have a length of 4.", "StoreID");
                }

                _storeID = value;
            }
        }

        private string _terminalID;
        /// <summary>
        /// Must be set to ensure traceability of transactions.
        /// </summary>
        public string TerminalID
        {
            get
            {
                return _terminalID;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "TerminalID");
                    if (value.Length != 4) throw new ArgumentException("Must have a length of 4.", "TerminalID");
                }

                _terminalID = value;
            }
        }

        private string _merchantCategory;
        /// <summary>
        /// Merchant category code. Provided by issuing banks developed to identify the type of retailer.
        /// Required for card and person validation.
        /// </summary>
        public string MerchantCategory
        {
            get
            {
                return _merchantCategory;
            }
            set
            {
                if (value != null)
                {
                    // char.IsDigit accepts any Unicode decimal digit, not only '0' to '9', so a
                    // full-width digit string of the right length also passes.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "MerchantCategory");
                    if (value.Length != 4) throw new ArgumentException("Must have a length of 4.", "MerchantCategory");
                }

                _merchantCategory = value;
            }
        }

        /// <summary>
        /// Initialized here and never changed by the setter, so the getter always returns "840".
        /// Because it is never null, index 6 always appears in GetDfsParametersWithValues.
        /// </summary>
        private string _merchantCountryCode = "840";
        public string MerchantCountryCode
        {
            get
            {
                return _merchantCountryCode;
            }
            // Assignments are silently discarded. SetPropertyValue("6", x) runs this empty setter
            // and leaves "840" in place without throwing.
            set
            {
                /* no need to set */
            }
        }

        private string _merchantZipCode;
        /// <summary>
        /// Location zip/postal code where transaction is being processed.
        /// </summary>
        public string MerchantZipCode
        {
            get
            {
                return _merchantZipCode;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "MerchantZipCode");
                    // Kept as text, so a code like "02134" keeps its leading zero; "2134" fails
                    // because its length is 4.
                    if (value.Length != 5) throw new ArgumentException("Must have a length of 5.", "MerchantZipCode");
                }

                _merchantZipCode = value;
            }
        }

        private string _timeZoneDifference;
        /// <summary>
        /// Three character time zone difference which
        /// determines local operating time. This information
        /// is sent to the processor.
        /// </summary>
        public string TimeZoneDifference
        {
            get
            {
                return _timeZoneDifference;
            }
            set
            {
                if (value != null)
                {
                    // Only digits are allowed, so a value cannot carry a sign. A three-character
                    // value such as "005" passes, while "-05" fails on the digit check.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "TimeZoneDifference");
                    else if (value.Length != 3) throw new ArgumentException("Must have a length of 3.", "TimeZoneDifference");
                }

                _timeZoneDifference = value;
            }
        }

        /// <summary>
        /// Like the country code, this never changes from "0", so index 9 is always exported with a
        /// value.
        /// </summary>
        private string _indexCode = "0";
        /// <summary>
        /// Required.
        /// </summary>
        public string IndexCode
        {
            get
            {
                return _indexCode;
            }
            // Ignores the value, so writes through index 9 have no effect.
            set
            {
                /* no need to set */
            }
        }

        private string _terminalSerialNumber;
        /// <summary>
        /// Sequential number which can be assigned by the merchant or set up once through programming.
        /// This number is used to track terminals that are processing transactions.
        /// 
        /// Also used as a DFS password when in DFS Password Mode 7 https://store.ingenico.us/pages/dfs-help-file
        /// </summary>
        public string TerminalSerialNumber
        {
            get
            {
                return _terminalSerialNumber;
            }
            set
            {
                if (value != null)
                {
                    // Requires exactly eight digits, for example "00000123"; a shorter serial must
                    // be padded with zeros by the caller.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "TerminalSerialNumber");
                    else if (value.Length != 8) throw new ArgumentException("Must have a length of 8.", "TerminalSerialNumber");
                }

                _terminalSerialNumber = value;
            }
        }

        private string _messageStatusCode;
        /// <summary>
        /// Gets or sets the message status code.
        /// </summary>
        public string MessageStatusCode
        {
            get
            {
                return _messageStatusCode;
            }
            set
            {
                // Only the length is checked here, not IsAllDigits, so any single character such
                // as "A" is accepted, while "" and "AB" throw.
                if (value != null) if (value.Length != 1) throw new ArgumentException("Must have a length of 1.", "MessageStatusCode");

                _messageStatusCode = value;
            }
        }

        private string _startingTransactionNumber;
        /// <summary>
        /// If set, the terminal will start this value with each transaction.
        /// This is used for auditing purposes.
        /// </summary>
        public string StartingTransactionNumber
        {
            get
            {
                return _startingTransactionNumber;
            }
            set
            {
                // No length rule applies, so an empty string passes the digit check and is stored
                // and exported as an empty value rather than skipped.
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "StartingTransactionNumber");
                }

                _startingTransactionNumber = value;
            }
        }

        private string _tid;
        /// <summary>
        /// TID.
        /// </summary>
        public string TID
        {
            get
            {
                return _tid;
            }
            set
            {
                if (value != null)
                {
                    // Like StartingTransactionNumber, this accepts any count of digits, including
                    // none.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "TID");
                }

                _tid = value;
            }
        }

        /// <summary>
        /// "4" becomes the Group on every DFSParameter this instance produces.
        /// </summary>
        public StoreLane() : base("4")
        {
            // PropertyName and BuildGetter take lambdas, so they follow renames, but GetProperty
            // uses a literal name. If that string stops matching the property, GetProperty returns
            // null and reading SetMethod throws while the object is being constructed.
            Properties.Add(new Property
            {
                Index = "1",
                Name = PropertyName(() => AcquirerBIN),
                Getter = BuildGetter(() => AcquirerBIN),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("AcquirerBIN")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "2",
                Name = PropertyName(() => MerchantID),
                Getter = BuildGetter(() => MerchantID),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("MerchantID")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "3",
                Name = PropertyName(() => StoreID),
                Getter = BuildGetter(() => StoreID),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("StoreID")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "4",
                Name = PropertyName(() => TerminalID),
                Getter = BuildGetter(() => TerminalID),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("TerminalID")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "5",
                Name = PropertyName(() => MerchantCategory),
                Getter = BuildGetter(() => MerchantCategory),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("MerchantCategory")).SetMethod)
            });
            // Registered like the others, so GetDfsParameters lists index 6 even though a write to
            // it changes nothing.
            Properties.Add(new Property
            {
                Index = "6",
                Name = PropertyName(() => MerchantCountryCode),
                Getter = BuildGetter(() => MerchantCountryCode),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("MerchantCountryCode")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "7",
                Name = PropertyName(() => MerchantZipCode),
                Getter = BuildGetter(() => MerchantZipCode),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("MerchantZipCode")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "8",
                Name = PropertyName(() => TimeZoneDifference),
                Getter = BuildGetter(() => TimeZoneDifference),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("TimeZoneDifference")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "9",
                Name = PropertyName(() => IndexCode),
                Getter = BuildGetter(() => IndexCode),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("IndexCode")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "10",
                Name = PropertyName(() => TerminalSerialNumber),
                Getter = BuildGetter(() => TerminalSerialNumber),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("TerminalSerialNumber")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "11",
                Name = PropertyName(() => MessageStatusCode),
                Getter = BuildGetter(() => MessageStatusCode),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("MessageStatusCode")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "12",
                Name = PropertyName(() => StartingTransactionNumber),
                Getter = BuildGetter(() => StartingTransactionNumber),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("StartingTransactionNumber")).SetMethod)
            });
            // Registered last, as index 13. The list order set here is the order in which
            // GetDfsParameters and GetDfsParametersWithValues return their entries.
            Properties.Add(new Property
            {
                Index = "13",
                Name = PropertyName(() => TID),
                Getter = BuildGetter(() => TID),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("TID")).SetMethod)
            });
        }
    }
}
