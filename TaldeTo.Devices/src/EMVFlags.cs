/*
 * Holds one group of device settings as strings and registers each public property with the base
 * class under a numeric index string. The constructor passes "19" to the DeviceConfiguration
 * constructor and adds fifteen Property entries, indexes "1" to "15". Each entry pairs a display
 * name, a getter lambda and the property's set accessor found by reflection. Twelve setters accept
 * only null, "0" or "1", the timeout setter relies on IsAllDigits, and the two configuration-file
 * setters accept anything. A rejected value throws ArgumentException and leaves the stored value
 * unchanged.
 */
using System;

namespace TaldeTo.Devices
{
    public class EMVFlags : DeviceConfiguration
    {
        /// <summary>
        /// Backing fields start as null, and every setter below accepts null, so null stays a legal
        /// value after construction. Each field is written only through its own property.
        /// </summary>
        private string _EMVTransactionsSupported;
        private string _languageAutoSelectDuringEMVTransaction;
        private string _applicationAutoSelectDuringEMVTransaction;
        private string _asynchronousTransmissionOfStatusMessage;
        private string _loadEMVTestEnvironment;
        private string _waitAfterAuthConfSentToRegister;
        private string _interacApplicationSelection;
        private string _domesticVISADebitApplicationSelection;
        private string _allowCVMModificationByPOS;
        private string _configurationFileForContactEMV;
        private string _configurationFileForClessEMV;
        private string _emvTransactionResponseMessageEnabled;
        private string _authorizationResponseTimeout;
        private string _msrFallbackOnPowerOnFailure;
        private string _msrFallbackOnNoCandidateMatch;

        /// <summary>
        /// Entries are added in ascending index order, "1" to "15". A new setting needs the next
        /// free index string and its own entry here, because a property without an entry is not
        /// registered in Properties.
        /// </summary>
        public EMVFlags() : base("19")
        {
            // Each entry ties one index to one property in three ways. PropertyName and
            // BuildGetter receive compile-checked lambdas, and BuildSetter receives the set
            // accessor found by reflection. nameof keeps that lookup name in step with the
            // property; a misspelled name would make GetProperty return null, and .SetMethod would
            // then throw NullReferenceException in the constructor.
            Properties.Add(new Property
            {
                Index = "1",
                Name = PropertyName(() => EMVTransactionsSupported),
                Getter = BuildGetter(() => EMVTransactionsSupported),
                Setter = BuildSetter(GetType().GetProperty(nameof(EMVTransactionsSupported)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "2",
                Name = PropertyName(() => LanguageAutoSelectDuringEMVTransaction),
                Getter = BuildGetter(() => LanguageAutoSelectDuringEMVTransaction),
                Setter = BuildSetter(GetType().GetProperty(nameof(LanguageAutoSelectDuringEMVTransaction)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "3",
                Name = PropertyName(() => ApplicationAutoSelectDuringEMVTransaction),
                Getter = BuildGetter(() => ApplicationAutoSelectDuringEMVTransaction),
                Setter = BuildSetter(GetType().GetProperty(nameof(ApplicationAutoSelectDuringEMVTransaction)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "4",
                Name = PropertyName(() => AsynchronousTransmissionOfStatusMessage),
                Getter = BuildGetter(() => AsynchronousTransmissionOfStatusMessage),
                Setter = BuildSetter(GetType().GetProperty(nameof(AsynchronousTransmissionOfStatusMessage)).SetMethod),
            });
                
            // Getter lambdas refer to this instance's property, so evaluating one later yields the
            // value held at that moment, such as "1" after a successful set, rather than the null
            // present during construction.
            Properties.Add(new Property
            {
                Index = "5",
                Name = PropertyName(() => LoadEMVTestEnvironment),
                Getter = BuildGetter(() => LoadEMVTestEnvironment),
                Setter = BuildSetter(GetType().GetProperty(nameof(LoadEMVTestEnvironment)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "6",
                Name = PropertyName(() => WaitAfterAuthConfSentToRegister),
                Getter = BuildGetter(() => WaitAfterAuthConfSentToRegister),
                Setter = BuildSetter(GetType().GetProperty(nameof(WaitAfterAuthConfSentToRegister)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "7",
                Name = PropertyName(() => InteracApplicationSelection),
                Getter = BuildGetter(() => InteracApplicationSelection),
                Setter = BuildSetter(GetType().GetProperty(nameof(InteracApplicationSelection)).SetMethod),
            });
            // Nothing links the Index string to the property except this block. The compiler will
            // not catch two entries sharing an index, or an index paired with the wrong property,
            // so check "7", "8" and "9" by eye when editing.
            Properties.Add(new Property
            {
                Index = "8",
                Name = PropertyName(() => DomesticVISADebitApplicationSelection),
                Getter = BuildGetter(() => DomesticVISADebitApplicationSelection),
                Setter = BuildSetter(GetType().GetProperty(nameof(DomesticVISADebitApplicationSelection)).SetMethod),
            });
            Properties.Add(new Property
            {
                Index = "9",
                Name = PropertyName(() => AllowCVMModificationByPOS),
                Getter = BuildGetter(() => AllowCVMModificationByPOS),
                Setter = BuildSetter(GetType().GetProperty(nameof(AllowCVMModificationByPOS)).SetMethod),
            });
            // Indexes "10" and "11" register the two configuration-file properties. Their setters
            // do no validation, so any string, including an empty one, is stored when set through
            // these entries.
            Properties.Add(new Property
            {
                Index = "10",
                Name = PropertyName(() => ConfigurationFileForContactEMV),
                Getter = BuildGetter(() => ConfigurationFileForContactEMV),
                Setter = BuildSetter(GetType().GetProperty(nameof(ConfigurationFileForContactEMV)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "11",
                Name = PropertyName(() => ConfigurationFileForClessEMV),
                Getter = BuildGetter(() => ConfigurationFileForClessEMV),
                Setter = BuildSetter(GetType().GetProperty(nameof(ConfigurationFileForClessEMV)).SetMethod),
            });

            Properties.Add(new Property
            {
                Index = "12",
                Name = PropertyName(() => EMVTransactionResponseMessageEnabled),
                Getter = BuildGetter(() => EMVTransactionResponseMessageEnabled),
                Setter = BuildSetter(GetType().GetProperty(nameof(EMVTransactionResponseMessageEnabled)).SetMethod),
            });
            // Index "13" is the only entry whose setter uses IsAllDigits instead of the "0"/"1"
            // check, so a value such as "30" can be accepted here where the other flags would
            // reject it.
            Properties.Add(new Property
            {
                Index = "13",
                Name = PropertyName(() => AuthorizationResponseTimeout),
                Getter = BuildGetter(() => AuthorizationResponseTimeout),
                Setter = BuildSetter(GetType().GetProperty(nameof(AuthorizationResponseTimeout)).SetMethod),
            });
            Properties.Add(new Property
            {
                Index = "14",
                Name = PropertyName(() => MSRFallbackOnPowerOnFailure),
                Getter = BuildGetter(() => MSRFallbackOnPowerOnFailure),
                Setter = BuildSetter(GetType().GetProperty(nameof(MSRFallbackOnPowerOnFailure)).SetMethod),
            });
            Properties.Add(new Property
            {
                Index = "15",
                Name = PropertyName(() => MSRFallbackOnNoCandidateMatch),
                Getter = BuildGetter(() => MSRFallbackOnNoCandidateMatch),
                Setter = BuildSetter(GetType().GetProperty(nameof(MSRFallbackOnNoCandidateMatch)).SetMethod),
            });
        }


        /// <summary>
        /// This is the validation pattern shared by the flag setters. Null passes; otherwise
        /// string.Equals does an ordinal, case-sensitive comparison, so only exactly "0" or "1" is
        /// stored. For example, "1" is stored, but " 1", "01" or "true" throws ArgumentException
        /// naming this property. The previous value is kept because the assignment comes after the
        /// check.
        /// </summary>
        public string EMVTransactionsSupported { get { return _EMVTransactionsSupported; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(EMVTransactionsSupported)); } _EMVTransactionsSupported = value; } }
        public string LanguageAutoSelectDuringEMVTransaction { get { return _languageAutoSelectDuringEMVTransaction; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(LanguageAutoSelectDuringEMVTransaction)); } _languageAutoSelectDuringEMVTransaction = value; } }
        public string ApplicationAutoSelectDuringEMVTransaction { get { return _applicationAutoSelectDuringEMVTransaction; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(ApplicationAutoSelectDuringEMVTransaction)); } _applicationAutoSelectDuringEMVTransaction = value; } }
        public string AsynchronousTransmissionOfStatusMessage { get { return _asynchronousTransmissionOfStatusMessage; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(AsynchronousTransmissionOfStatusMessage)); } _asynchronousTransmissionOfStatusMessage = value; } }
        public string LoadEMVTestEnvironment { get { return _loadEMVTestEnvironment; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(LoadEMVTestEnvironment)); } _loadEMVTestEnvironment = value; } }
        public string WaitAfterAuthConfSentToRegister { get { return _waitAfterAuthConfSentToRegister; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(WaitAfterAuthConfSentToRegister)); } _waitAfterAuthConfSentToRegister = value; } }
        public string InteracApplicationSelection { get { return _interacApplicationSelection; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(InteracApplicationSelection)); } _interacApplicationSelection = value; } }
        public string DomesticVISADebitApplicationSelection { get { return _domesticVISADebitApplicationSelection; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(DomesticVISADebitApplicationSelection)); } _domesticVISADebitApplicationSelection = value; } }
        public string AllowCVMModificationByPOS { get { return _allowCVMModificationByPOS; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(AllowCVMModificationByPOS)); } _allowCVMModificationByPOS = value; } }


        /// <summary>
        /// Unlike the flags above, no check runs here. Any string, empty or null replaces the
        /// stored value, and this class enforces no length or format rule.
        /// </summary>
        public string ConfigurationFileForContactEMV { get { return _configurationFileForContactEMV; } set { _configurationFileForContactEMV = value; } }
        
        
        public string ConfigurationFileForClessEMV { get { return _configurationFileForClessEMV; } set { _configurationFileForClessEMV = value; } }
        
        
        /// <summary>
        /// This follows the same "0"/"1"/null rule as the earlier flags. The message text is
        /// shared, so only the parameter name passed through nameof tells the properties apart in
        /// the exception.
        /// </summary>
        public string EMVTransactionResponseMessageEnabled { get { return _emvTransactionResponseMessageEnabled; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(EMVTransactionResponseMessageEnabled)); } _emvTransactionResponseMessageEnabled = value; } }

        /// <summary>
        /// Null skips IsAllDigits; any other value must satisfy it, or ArgumentException is thrown
        /// before the field changes. How IsAllDigits treats an empty string decides whether "" is
        /// accepted, so check it before using empty to clear the setting. Null always clears it.
        /// </summary>
        public string AuthorizationResponseTimeout { get { return _authorizationResponseTimeout; } set { if (value != null && !IsAllDigits(value)) { throw new ArgumentException("Must contain only digits.", nameof(AuthorizationResponseTimeout)); } _authorizationResponseTimeout = value; } }
        public string MSRFallbackOnPowerOnFailure { get { return _msrFallbackOnPowerOnFailure; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(MSRFallbackOnPowerOnFailure)); } _msrFallbackOnPowerOnFailure = value; } }
        /// <summary>
        /// This is the last registered property, Index "15". A new flag added after it should copy
        /// this setter pattern and get Index "16" in the constructor.
        /// </summary>
        public string MSRFallbackOnNoCandidateMatch { get { return _msrFallbackOnNoCandidateMatch; } set { if (value != null && !value.Equals("0") && !value.Equals("1")) { throw new ArgumentException("Must be either '0' or '1'.", nameof(MSRFallbackOnNoCandidateMatch)); } _msrFallbackOnNoCandidateMatch = value; } }
    }
}
