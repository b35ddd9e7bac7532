/*
 * Holds a device-capabilities reply: three status strings plus a DeviceCaps record of option
 * states for payment types, entry types and transaction-flow features, and a card-data string.
 * DeviceCaps keeps every value in its public underscore fields. The nested PaymentTypes,
 * EntryTypes and TransactionFlow objects store only a back-reference to their owner and read those
 * fields on each get, so they act as read-only grouped views of one shared state. Callers fill the
 * reply by writing the underscore fields and can read it back either way. The constructors build
 * the whole graph up front, so a freshly built reply has no null capabilities object or null view.
 */
namespace NorlaZa
{
    public class DeviceCapabilitiesReply
    {
        /// <summary>
        /// Starts as an empty string because the constructor assigns it; responsecode and
        /// description start the same way.
        /// </summary>
        public string response { get; set; }

        public string responsecode { get; set; }

        public string description { get; set; }

        public class DeviceCaps
        {
            public class PaymentTypes
            {
                /// <summary>
                /// Back-reference to the owning DeviceCaps, set by the DeviceCaps constructor, and
                /// every getter below dereferences it, so an instance whose caps is null throws on
                /// read. Because it is internal, the formatter's public-member reflection never
                /// sees it, so serializing a view does not walk back up to the owner.
                /// </summary>
                internal DeviceCaps caps;

                /// <summary>
                /// Reads the owner's field on every get, so a later change to _credit shows up here
                /// without rebuilding the view.
                /// </summary>
                public OptionState credit
                {
                    get
                    {
                        return caps._credit;
                    }
                }

                public OptionState debit
                {
                    get
                    {
                        return caps._debit;
                    }
                }

                public OptionState gift
                {
                    get
                    {
                        return caps._gift;
                    }
                }

                public OptionState loyalty
                {
                    get
                    {
                        return caps._loyalty;
                    }
                }

                public OptionState checks
                {
                    get
                    {
                        return caps._checks;
                    }
                }
            }

            /// <summary>
            /// Get-only and assigned once in the constructor. The formatter writes it out as a
            /// nested element through its getter, but on read it finds no setter and skips it, so
            /// the values come back only through the underscore fields.
            /// </summary>
            public PaymentTypes paymenttypes { get; }

            public class EntryTypes
            {
                internal DeviceCaps caps;

                public OptionState keyed
                {
                    get
                    {
                        return caps._keyed;
                    }
                }

                public OptionState swiped
                {
                    get
                    {
                        return caps._swiped;
                    }
                }

                public OptionState emv
                {
                    get
                    {
                        return caps._emv;
                    }
                }

                public OptionState PIN
                {
                    get
                    {
                        return caps._PIN;
                    }
                }

                public OptionState contactlessmsr
                {
                    get
                    {
                        return caps._contactlessmsr;
                    }
                }

                public OptionState contactlessemv
                {
                    get
                    {
                        return caps._contactlessemv;
                    }
                }
            }

            public EntryTypes entrytypes { get; }

            public class TransactionFlow
            {
                internal DeviceCaps caps;

                public OptionState surcharge
                {
                    get
                    {
                        return caps._surcharge;
                    }
                }

                public OptionState conveniencefee
                {
                    get
                    {
                        return caps._conveniencefee;
                    }
                }

                public OptionState tip
                {
                    get
                    {
                        return caps._tip;
                    }
                }

                public OptionState cashback
                {
                    get
                    {
                        return caps._cashback;
                    }
                }

                public OptionState tax
                {
                    get
                    {
                        return caps._tax;
                    }
                }

                public OptionState signature
                {
                    get
                    {
                        return caps._signature;
                    }
                }
                public OptionState receipt
                {
                    get
                    {
                        return caps._receipt;
                    }
                }

                public OptionState customform
                {
                    get
                    {
                        return caps._customform;
                    }
                }

                public OptionState customprompt
                {
                    get
                    {
                        return caps._customprompt;
                    }
                }

                public OptionState customsignature
                {
                    get
                    {
                        return caps._customsignature;
                    }
                }
            }

            public TransactionFlow transactionflow { get; }

            /// <summary>
            /// Unlike the other views this is a struct, so each read of the encryption property
            /// yields a copy, and that copy still points at the same DeviceCaps through caps.
            /// </summary>
            public struct Encryption
            {
                internal DeviceCaps caps;

                /// <summary>
                /// Private, so from outside the card data is reachable only through the public
                /// _carddata field.
                /// </summary>
                private string carddata
                {
                    get
                    {
                        return caps._carddata;
                    }
                }
            }

            public Encryption encryption { get; }

            /// <summary>
            /// Backing state for the PaymentTypes view. These fields, not the views, are what the
            /// formatter can set when it reads a reply back; until assigned, each holds the default
            /// OptionState value.
            /// </summary>
            public OptionState _credit;
            public OptionState _debit;
            public OptionState _gift;
            public OptionState _loyalty;
            public OptionState _checks;
            
            /// <summary>
            /// Backing state for the EntryTypes view.
            /// </summary>
            public OptionState _keyed;
            public OptionState _swiped;
            public OptionState _emv;
            public OptionState _PIN;
            public OptionState _contactlessmsr;
            public OptionState _contactlessemv;
            
            /// <summary>
            /// Backing state for the TransactionFlow view.
            /// </summary>
            public OptionState _surcharge;            
            public OptionState _conveniencefee;
            public OptionState _tip;
            public OptionState _cashback;
            public OptionState _tax;
            public OptionState _signature;
            public OptionState _receipt;
            public OptionState _customform;
            public OptionState _customprompt;
            public OptionState _customsignature;
                       

            /// <summary>
            /// Card data read by the Encryption view; null until assigned.
            /// </summary>
            public string _carddata;


            /// <summary>
            /// Each view receives this instance as its owner, so all four share one set of fields.
            /// This constructor is the only place here where caps is wired up.
            /// </summary>
            public DeviceCaps()
            {
                paymenttypes = new PaymentTypes { caps = this };
                entrytypes = new EntryTypes { caps = this };
                transactionflow = new TransactionFlow { caps = this };
                encryption = new Encryption { caps = this };
            }
        }

        public DeviceCaps capabilities { get; set; }

        /// <summary>
        /// Starts with empty strings and a fresh DeviceCaps so that readers need no null checks.
        /// When the formatter deserializes a reply it creates it through this parameterless
        /// constructor, so any element missing from the XML leaves these defaults in place.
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
