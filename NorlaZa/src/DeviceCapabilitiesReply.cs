namespace NorlaZa
{
    public class DeviceCapabilitiesReply
    {
        public string response { get; set; }

        public string responsecode { get; set; }

        public string description { get; set; }

        /// <summary>
        /// Every instance reads the same static option fields below, so the nested PaymentTypes,
        /// EntryTypes and TransactionFlow objects hold no state of their own. Two replies built at
        /// different times report the same capabilities.
        /// </summary>
        public class DeviceCaps
        {
            /// <summary>
            /// This is a read-only view. Each property returns the matching static field of
            /// DeviceCaps, so values can only be set through those fields.
            /// </summary>
            public class PaymentTypes
            {
                public OptionState credit
                {
                    get
                    {
                        return DeviceCaps._credit;
                    }
                }

                public OptionState debit
                {
                    get
                    {
                        return DeviceCaps._debit;
                    }
                }

                public OptionState gift
                {
                    get
                    {
                        return DeviceCaps._gift;
                    }
                }

                public OptionState loyalty
                {
                    get
                    {
                        return DeviceCaps._loyalty;
                    }
                }

                public OptionState checks
                {
                    get
                    {
                        return DeviceCaps._checks;
                    }
                }
            }

            public PaymentTypes paymenttypes;

            /// <summary>
            /// This follows the same pattern as PaymentTypes: getters only, backed by the shared
            /// static fields.
            /// </summary>
            public class EntryTypes
            {
                public OptionState keyed
                {
                    get
                    {
                        return DeviceCaps._keyed;
                    }
                }

                public OptionState swiped
                {
                    get
                    {
                        return DeviceCaps._swiped;
                    }
                }

                public OptionState emv
                {
                    get
                    {
                        return DeviceCaps._emv;
                    }
                }

                public OptionState PIN
                {
                    get
                    {
                        return DeviceCaps._PIN;
                    }
                }

                public OptionState contactlessmsr
                {
                    get
                    {
                        return DeviceCaps._contactlessmsr;
                    }
                }

                public OptionState contactlessemv
                {
                    get
                    {
                        return DeviceCaps._contactlessemv;
                    }
                }
            }

            public EntryTypes entrytypes;

            /// <summary>
            /// Getters only. Each one forwards to the static field of DeviceCaps with the same
            /// name.
            /// </summary>
            public class TransactionFlow
            {
                public OptionState surcharge
                {
                    get
                    {
                        return DeviceCaps._surcharge;
                    }
                }

                public OptionState conveniencefee
                {
                    get
                    {
                        return DeviceCaps._conveniencefee;
                    }
                }

                public OptionState tip
                {
                    get
                    {
                        return DeviceCaps._tip;
                    }
                }

                public OptionState cashback
                {
                    get
                    {
                        return DeviceCaps._cashback;
                    }
                }

                public OptionState tax
                {
                    get
                    {
                        return DeviceCaps._tax;
                    }
                }

                public OptionState signature
                {
                    get
                    {
                        return DeviceCaps._signature;
                    }
                }
                public OptionState receipt
                {
                    get
                    {
                        return DeviceCaps._receipt;
                    }
                }

                public OptionState customform
                {
                    get
                    {
                        return DeviceCaps._customform;
                    }
                }

                public OptionState customprompt
                {
                    get
                    {
                        return DeviceCaps._customprompt;
                    }
                }

                public OptionState customsignature
                {
                    get
                    {
                        return DeviceCaps._customsignature;
                    }
                }
            }

            public TransactionFlow transactionflow;

            /// <summary>
            /// As a struct, this field is copied on assignment, but every copy still reads the same
            /// static _carddata.
            /// </summary>
            public struct Encryption
            {
                private string carddata
                {
                    get
                    {
                        return DeviceCaps._carddata;
                    }
                }
            }

            public Encryption encryption;

            /// <summary>
            /// These are static, so there is one value per process, shared by every DeviceCaps and
            /// DeviceCapabilitiesReply. Assigning one changes what all existing replies report.
            /// Until assigned, each holds the default of OptionState.
            /// </summary>
            public static OptionState _credit;
            public static OptionState _debit;
            public static OptionState _gift;
            public static OptionState _loyalty;
            public static OptionState _checks;
            
            public static OptionState _keyed;
            public static OptionState _swiped;
            public static OptionState _emv;
            public static OptionState _PIN;
            public static OptionState _contactlessmsr;
            public static OptionState _contactlessemv;
            
            public static OptionState _surcharge;            
            public static OptionState _conveniencefee;
            public static OptionState _tip;
            public static OptionState _cashback;
            public static OptionState _tax;
            public static OptionState _signature;
            public static OptionState _receipt;
            public static OptionState _customform;
            public static OptionState _customprompt;
            public static OptionState _customsignature;
                       

            /// <summary>
            /// This is shared in the same way as the option fields and stays null until assigned.
            /// </summary>
            public static string _carddata;


            /// <summary>
            /// Creates the view objects so the public fields are never null after construction.
            /// They read the shared statics, so a new DeviceCaps does not reset any capability.
            /// </summary>
            public DeviceCaps()
            {
                paymenttypes = new PaymentTypes();
                entrytypes = new EntryTypes();
                transactionflow = new TransactionFlow();
                encryption = new Encryption();
            }
        }

        public DeviceCaps capabilities { get; set; }

        /// <summary>
        /// Strings start empty rather than null, and capabilities is always set, so a fresh reply
        /// can be read without null checks.
        /// </summary>
        public DeviceCapabilitiesReply()
        {
            this.response = "";
            this.responsecode = "";
            this.description = "";
            this.capabilities = new DeviceCaps();
        }    
    }
}
