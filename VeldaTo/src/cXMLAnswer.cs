/*
 * Holds one transaction reply as a flat set of string fields and moves it between XML text,
 * request and reply objects, and a file. FromXML fills the fields by element name, while
 * FromProcessTransaction and FromHardwareProcessTransaction copy them from a request and a reply
 * and then derive the entry mode, the card type letter and the signature and receipt statuses.
 * ToXML writes the same names back out as a reply element with a nested datablock, and Save and
 * Load wrap ToXML and FromXML around a file. Clear runs before FromXML and in the default
 * constructor, but the two transaction methods overwrite only what they assign, so other fields
 * keep their earlier values.
 */
using System;
using System.IO;
using static TaldeTo.Transact;
using NorlaZa;

namespace VeldaTo {
    /// <summary>
    /// Instances are plain mutable records: every field is public, so callers can read or change
    /// any of them between a From call and ToXML or Save.
    /// </summary>
    public class cXMLAnswer {
        /// <summary>
        /// Every field is a string named after the XML element it is read from and written to;
        /// Clear sets all of them to empty except approved.
        /// </summary>
        public string response;
        public string responsecode;
        public string description;
        public string responseurl;
        public string authcode;
        /// <summary>
        /// approved becomes "U" whenever no value is available, whether set by Clear, by FromXML or
        /// by the reply copies; the status logic treats only "Y", in any case, as approved.
        /// </summary>
        public string approved;
        public string cvv2reply;
        public string avsreply;
        public string gateid;
        public string bankid;
        public string corporatecardindicator;
        public string invoiceno;
        public string firstname;
        public string lastname;
        /// <summary>
        /// The transaction methods put only the first character of the reply's card type here and
        /// keep the full string in cardname; FromXML reads both as stored.
        /// </summary>
        public string cardtype;
        public string last4;
        public string expmonth;
        public string expyear;
        public string processor_token;
        public string approvedhsaamt;
        public string approvedamt;
        public string bal;
        public string first_name;
        public string last_name;
        public string transtype;
        public string cardname;
        /// <summary>
        /// Set to the first six characters of the request card number by FromProcessTransaction, or
        /// copied from the device reply by FromHardwareProcessTransaction.
        /// </summary>
        public string first6;
        public string keyed;
        public string entrymode;
        public string pindebit;
        /// <summary>
        /// Filled from the request's gratuity field by both transaction methods.
        /// </summary>
        public string tip;
        public string amount;
        public string address;
        public string city;
        public string state;
        public string zip;
        public string country;
        public string phone;
        public string email;
        /// <summary>
        /// Both transaction methods fill this from the reply description, so it carries the same
        /// text as description.
        /// </summary>
        public string declinestr;
        public string cashback;
        /// <summary>
        /// signaturestatus and receiptstatus hold strings made by Converters.FromEnumToString from
        /// SignatureStatus and ReceiptStatus values, or whatever text the device reply or the XML
        /// supplies.
        /// </summary>
        public string signaturestatus;
        public string receiptstatus;
        public string returncheckservicecharge;

        /// <summary>
        /// Starts with every field empty and approved at "U", so no field is null on a fresh
        /// instance.
        /// </summary>
        public cXMLAnswer() {
            Clear();
        }

        /// <summary>
        /// FromXML runs Clear itself, so this constructor needs no separate Clear call.
        /// </summary>
        public cXMLAnswer( String xml ) {
            FromXML(xml);
        }

        /// <summary>
        /// approved starts as "U" rather than empty, which matches the value the loaders use when
        /// no approval flag is present.
        /// </summary>
        public void Clear() {
            response                = "";
            responsecode            = "";
            description             = "";
            responseurl             = "";
            authcode                = "";
            approved                = "U";
            cvv2reply               = "";
            avsreply                = "";
            gateid                  = "";
            bankid                  = "";
            corporatecardindicator  = "";
            invoiceno               = "";
            firstname               = "";
            lastname                = "";
            cardtype                = "";
            last4                   = "";
            expmonth                = "";
            expyear                 = "";
            processor_token         = "";
            approvedhsaamt          = "";
            approvedamt             = "";
            bal                     = "";
            first_name              = "";
            last_name               = "";
            transtype               = "";
            cardname                = "";
            first6                  = "";
            keyed                   = "";
            pindebit                = "";
            entrymode               = "";
            tip                     = "";
            amount                  = "";
            address                 = "";
            city                    = "";
            state                   = "";
            zip                     = "";
            country                 = "";
            phone                   = "";
            email                   = "";
            declinestr              = "";
            cashback                = "";
            signaturestatus         = "";
            receiptstatus           = "";
            returncheckservicecharge= "";
        }

        /// <summary>
        /// Reads each field by its element name, passing an empty third argument. The element names
        /// are the same ones ToXML writes, so the order of elements in the text does not matter
        /// here.
        /// </summary>
        public void FromXML( String xml ) {
            Clear();

            response                = cUtilities.XMLExtract(xml, "response", "");
            responsecode            = cUtilities.XMLExtract(xml, "responsecode", "");
            description             = cUtilities.XMLExtract(xml, "description", "");
            responseurl             = cUtilities.XMLExtract(xml, "responseurl", "");
            authcode                = cUtilities.XMLExtract(xml, "authcode", "");
            approved                = cUtilities.XMLExtract(xml, "approved", "");
            cvv2reply               = cUtilities.XMLExtract(xml, "cvv2reply", "");
            avsreply                = cUtilities.XMLExtract(xml, "avsreply", "");
            gateid                  = cUtilities.XMLExtract(xml, "gateid", "");
            bankid                  = cUtilities.XMLExtract(xml, "bankid", "");
            corporatecardindicator  = cUtilities.XMLExtract(xml, "corporatecardindicator", "");
            invoiceno               = cUtilities.XMLExtract(xml, "invoiceno", "");
            firstname               = cUtilities.XMLExtract(xml, "firstname", "");
            lastname                = cUtilities.XMLExtract(xml, "lastname", "");
            cardtype                = cUtilities.XMLExtract(xml, "cardtype", "");
            last4                   = cUtilities.XMLExtract(xml, "last4", "");
            expmonth                = cUtilities.XMLExtract(xml, "expmonth", "");
            expyear                 = cUtilities.XMLExtract(xml, "expyear", "");
            processor_token         = cUtilities.XMLExtract(xml, "processor_token", "");
            approvedhsaamt          = cUtilities.XMLExtract(xml, "approvedhsaamt", "");
            approvedamt             = cUtilities.XMLExtract(xml, "approvedamt", "");
            bal                     = cUtilities.XMLExtract(xml, "bal", "");
            first_name              = cUtilities.XMLExtract(xml, "first_name", "");
            last_name               = cUtilities.XMLExtract(xml, "last_name", "");
            transtype               = cUtilities.XMLExtract(xml, "transtype", "");
            cardname                = cUtilities.XMLExtract(xml, "cardname", "");
            first6                  = cUtilities.XMLExtract(xml, "first6", "");
            keyed                   = cUtilities.XMLExtract(xml, "keyed", "");
            pindebit                = cUtilities.XMLExtract(xml, "pindebit", "");
            entrymode               = cUtilities.XMLExtract(xml, "entrymode", "");
            tip                     = cUtilities.XMLExtract(xml, "tip", "");
            amount                  = cUtilities.XMLExtract(xml, "amount", "");
            address                 = cUtilities.XMLExtract(xml, "address", "");
            city                    = cUtilities.XMLExtract(xml, "city", "");
            state                   = cUtilities.XMLExtract(xml, "state", "");
            zip                     = cUtilities.XMLExtract(xml, "zip", "");
            country                 = cUtilities.XMLExtract(xml, "country", "");
            phone                   = cUtilities.XMLExtract(xml, "phone", "");
            email                   = cUtilities.XMLExtract(xml, "email", "");
            declinestr              = cUtilities.XMLExtract(xml, "declinestr", "");
            cashback                = cUtilities.XMLExtract(xml, "cashback", "");
            signaturestatus         = cUtilities.XMLExtract(xml, "signaturestatus", "");
            receiptstatus           = cUtilities.XMLExtract(xml, "receiptstatus", "");
            returncheckservicecharge= cUtilities.XMLExtract(xml, "returncheckservicecharge", "");

            // A blank, whitespace or missing approved value falls back to "U", so approved is
            // never null or blank after loading and a later ToUpper check cannot fail on it.
            if( String.IsNullOrWhiteSpace(approved) ) {
                approved = "U";
            }
        }

        /// <summary>
        /// Fills the record from an in-process transaction: request fields first, then reply fields
        /// and the derived statuses. It does not call Clear, so fields it skips keep their earlier
        /// values. receiptThreshold is compared with the approved amount; with the default 0, any
        /// approved amount of zero or more reaches it.
        /// </summary>
        public void FromProcessTransaction( ProcessTransactionRequest req, ProcessTransactionReply reply, bool receiptPrinted = false, bool signatureCaptured = false, Double receiptThreshold = 0 ) {
            if( req != null ) {
                transtype               = req.transtype;

                // Track data present means the card was swiped: keyed is "No", and pindebit is
                // "Yes" only when either PIN block field is non-empty.
                if( req.trackdata.Length > 0 ) {
                    keyed                   = "No";
                    if (req.pinblock.Length > 0 || req.pinblockdata.Length > 0)
                    {
                        pindebit = "Yes";
                    }
                    else
                    {
                        pindebit = "No";
                    }
                    entrymode               = Converters.FromEnumToString(EntryMode.Swiped);
                } else {
                    // Without track data the entry mode is Keyed, but keyed is set to "Yes" only
                    // when a card number or a nonzero gateid was given; otherwise keyed and
                    // pindebit keep their previous values, which are empty after Clear.
                    if (req.cardnumber.Length > 0 || req.gateid != 0 )
                    {
                        keyed = "Yes";
                    }
                    entrymode               = Converters.FromEnumToString(EntryMode.Keyed);
                }

                tip                     = req.gratuity;
                amount                  = req.amount;
                address                 = req.address;
                city                    = req.city;
                state                   = req.state;
                zip                     = req.zip;
                country                 = req.country;
                phone                   = req.phone;
                email                   = req.email;

                first_name              = req.firstname;
                last_name               = req.lastname;

                // Takes the first six characters only when the card number is longer than six, so
                // a 16-digit number gives its first six digits. A number of six or fewer
                // characters leaves first6 unchanged.
                if ( req.cardnumber != "" && req.cardnumber.Length > 6) {
                    first6 = req.cardnumber.Substring(0,6);
                }
            }
            if( reply != null ) {
                response                = reply.response;
                responsecode            = reply.responsecode;
                description             = reply.description;
                responseurl             = reply.responseurl;
                authcode                = reply.authcode;
                // Uses the same "U" fallback as FromXML when the reply carries no approval flag.
                approved                = ( String.IsNullOrWhiteSpace(reply.approved) ? "U" : reply.approved );
                cvv2reply               = reply.cvv2reply;
                avsreply                = reply.avsreply;
                gateid                  = reply.gateid;
                bankid                  = reply.bankid;
                corporatecardindicator  = reply.corporatecardindicator;
                invoiceno               = reply.invoiceno;
                firstname               = reply.firstname;
                lastname                = reply.lastname;
                cardtype                = reply.cardtype;
                expmonth                = reply.expmonth;
                expyear                 = reply.expyear;
                processor_token         = reply.processor_token;
                approvedhsaamt          = reply.approvedhsaamt;
                approvedamt             = reply.approvedamt;
                bal                     = reply.bal;
                declinestr              = reply.description;

                last4                   = reply.last4;
                // cardname keeps the full card type string and cardtype is cut to its first
                // character, so "ABC" gives cardname "ABC" and cardtype "A". An empty card type
                // leaves cardtype as the empty string copied above.
                cardname                = reply.cardtype;
                if ( reply.cardtype.Length > 0 ) {
                    cardtype = reply.cardtype.Substring(0, 1);
                }

                // canPrompt drives the signature status and receiptPrintable drives the receipt
                // status; both start false.
                Boolean canPrompt = false;
                Boolean receiptPrintable = false;
                // pindebit here is the field set from the request above, so a PIN debit swipe
                // never prompts for a signature and never marks a receipt as needed. When req was
                // null, the field's earlier value decides this branch.
                if( pindebit.ToLower() == "yes" ) {
                    canPrompt = false;
                } else {
                   // Both flags become true when the approved amount, parsed by safe_str_to_double
                   // with 0 as its second argument, is at least receiptThreshold. With a threshold
                   // of 10, "25.00" gives true and "5.00" gives false.
                   canPrompt = receiptPrintable = cUtilities.safe_str_to_double(reply.approvedamt, 0) >= receiptThreshold;
                }

                cashback                = reply.cashback;
                returncheckservicecharge = reply.returncheckservicecharge;

                // Only an approved reply ("Y", in any case) can need a signature or receipt.
                // Declined or unknown replies get NotNeeded for both.
                if( approved.ToUpper() == "Y" ) {
                    // A captured signature takes priority over the threshold test, so Captured is
                    // reported even when the amount is below the threshold.
                    if( signatureCaptured ) {
                        signaturestatus         = Converters.FromEnumToString(SignatureStatus.Captured);
                    } else if( canPrompt ) {
                        signaturestatus         = Converters.FromEnumToString(SignatureStatus.Needed);
                    } else {
                        signaturestatus         = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                    }

                    // An already printed receipt is likewise reported as Printed whatever the
                    // amount; only an unprinted one falls through to the threshold result.
                    if( receiptPrinted ) {
                        receiptstatus                   = Converters.FromEnumToString(ReceiptStatus.Printed);
                    } else if( receiptPrintable ) {
                        receiptstatus                   = Converters.FromEnumToString(ReceiptStatus.Needed);
                    } else {
                        receiptstatus                   = Converters.FromEnumToString(ReceiptStatus.NotNeeded);
                    }
                } else {
                    signaturestatus = Converters.FromEnumToString(SignatureStatus.NotNeeded);
                    receiptstatus   = Converters.FromEnumToString(ReceiptStatus.NotNeeded);
                }
            }
        }

        /// <summary>
        /// Fills the record from a device transaction. Unlike FromProcessTransaction, keyed,
        /// pindebit, first6, last4 and entrymode come straight from the device reply instead of
        /// being derived from the request, and no signature status is computed. Like
        /// FromProcessTransaction, it does not call Clear.
        /// </summary>
        public void FromHardwareProcessTransaction(DeviceTransactionRequest req, DeviceTransactionReply reply, Boolean receiptPrinted = false, Double receiptThreshold = 0) {
            if( req != null ) {
                transtype               = req.transtype;

                tip                     = req.gratuity;
                amount                  = req.amount;
                address                 = req.address;
                city                    = req.city;
                state                   = req.state;
                zip                     = req.zip;
                country                 = req.country;
                phone                   = req.phone;
                email                   = req.email;

                first_name              = req.firstname;
                last_name               = req.lastname;
            }
            if( reply != null ) {
                response                = reply.response;
                responsecode            = reply.responsecode;
                description             = reply.description;
                responseurl             = reply.responseurl;
                authcode                = reply.authcode;
                approved                = ( String.IsNullOrWhiteSpace(reply.approved) ? "U" : reply.approved );
                cvv2reply               = reply.cvv2reply;
                avsreply                = reply.avsreply;
                gateid                  = reply.gateid;
                bankid                  = reply.bankid;
                corporatecardindicator  = reply.corporatecardindicator;
                invoiceno               = reply.invoiceno;
                firstname               = reply.firstname;
                lastname                = reply.lastname;
                cardtype                = reply.cardtype;
                expmonth                = reply.expmonth;
                expyear                 = reply.expyear;
                processor_token         = reply.processor_token;
                approvedhsaamt          = reply.approvedhsaamt;
                approvedamt             = reply.approvedamt;
                bal                     = reply.bal;
                declinestr              = reply.description;
                keyed                   = reply.keyed;
                pindebit                = reply.pindebit;
                first6                  = reply.first6;
                last4                   = reply.last4;
                entrymode               = reply.entrymode;


                cardname                = reply.cardtype;
                // Same split as the in-process path: cardname keeps the full card type and
                // cardtype keeps only its first character.
                if ( reply.cardtype.Length > 0 ) {
                    cardtype = reply.cardtype.Substring(0, 1);
                }

                cashback                = reply.cashback;

                // The device's own statuses are taken as given, and signaturestatus is never
                // derived here, even when the reply leaves it blank.
                signaturestatus         = reply.signaturestatus;
                receiptstatus           = reply.receiptstatus;
                // Only a blank receipt status is worked out locally. The rules match the
                // in-process path without the PIN debit exclusion: when approved is "Y", a printed
                // receipt comes first, then an amount at or above receiptThreshold, otherwise
                // NotNeeded.
                if( String.IsNullOrWhiteSpace(receiptstatus) ) {
                    Boolean receiptPrintable = cUtilities.safe_str_to_double( reply.approvedamt, 0 ) >= receiptThreshold;

                    if( approved.ToUpper() == "Y" ) {
                        if( receiptPrinted ) {
                            receiptstatus           = Converters.FromEnumToString(ReceiptStatus.Printed);
                        } else if( receiptPrintable ) {
                            receiptstatus           = Converters.FromEnumToString(ReceiptStatus.Needed);
                        } else {
                            receiptstatus           = Converters.FromEnumToString(ReceiptStatus.NotNeeded);
                        }
                    } else {
                        receiptstatus   = Converters.FromEnumToString(ReceiptStatus.NotNeeded);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the reply XML with the first four fields directly under reply at indent 1 and the
        /// rest nested inside datablock at indent 2. structured adds CRLF breaks between elements,
        /// and encode is passed to each leaf element. Save always calls this with both set to true.
        /// </summary>
        public String ToXML( Boolean structured = true, Boolean encode = true ) {
            Int32 indent = 1;

            // nl is CRLF in structured mode and empty otherwise, so the unstructured form has no
            // line breaks between elements.
            String nl   = ( structured ? "\r\n" : "" );
            // The datablock wrapper passes false where the leaf elements pass encode, so its
            // already-built child markup is not encoded a second time.
            String body = nl +
            cUtilities.xml("response",              response,               indent + 0, 0, encode) + nl +
            cUtilities.xml("responsecode",          responsecode,           indent + 0, 0, encode) + nl +
            cUtilities.xml("description",           description,            indent + 0, 0, encode) + nl +
            cUtilities.xml("responseurl",           responseurl,            indent + 0, 0, encode) + nl +
            cUtilities.xml("datablock",             ( structured ? "\r\n" : "" ) +
                cUtilities.xml("authcode",              authcode,               indent + 1, 0, encode) + nl +
                cUtilities.xml("approved",              approved,               indent + 1, 0, encode) + nl +
                cUtilities.xml("cvv2reply",             cvv2reply,              indent + 1, 0, encode) + nl +
                cUtilities.xml("avsreply",              avsreply,               indent + 1, 0, encode) + nl +
                cUtilities.xml("gateid",                gateid,                 indent + 1, 0, encode) + nl +
                cUtilities.xml("bankid",                bankid,                 indent + 1, 0, encode) + nl +
                cUtilities.xml("corporatecardindicator",corporatecardindicator, indent + 1, 0, encode) + nl +
                cUtilities.xml("invoiceno",             invoiceno,              indent + 1, 0, encode) + nl +
                cUtilities.xml("firstname",             firstname,              indent + 1, 0, encode) + nl +
                cUtilities.xml("lastname",              lastname,               indent + 1, 0, encode) + nl +
                cUtilities.xml("cardtype",              cardtype,               indent + 1, 0, encode) + nl +
                cUtilities.xml("last4",                 last4,                  indent + 1, 0, encode) + nl +
                cUtilities.xml("expmonth",              expmonth,               indent + 1, 0, encode) + nl +
                cUtilities.xml("expyear",               expyear,                indent + 1, 0, encode) + nl +
                cUtilities.xml("processor_token",       processor_token,        indent + 1, 0, encode) + nl +
                cUtilities.xml("approvedhsaamt",        approvedhsaamt,         indent + 1, 0, encode) + nl +
                cUtilities.xml("approvedamt",           approvedamt,            indent + 1, 0, encode) + nl +
                cUtilities.xml("bal",                   bal,                    indent + 1, 0, encode) + nl +
                cUtilities.xml("first_name",            first_name,             indent + 1, 0, encode) + nl +
                cUtilities.xml("last_name",             last_name,              indent + 1, 0, encode) + nl +
                cUtilities.xml("transtype",             transtype,              indent + 1, 0, encode) + nl +
                cUtilities.xml("cardname",              cardname,               indent + 1, 0, encode) + nl +
                cUtilities.xml("first6",                first6,                 indent + 1, 0, encode) + nl +
                cUtilities.xml("keyed",                 keyed,                  indent + 1, 0, encode) + nl +
                cUtilities.xml("pindebit",              pindebit,               indent + 1, 0, encode) + nl +
                cUtilities.xml("entrymode",             entrymode,              indent + 1, 0, encode) + nl +
                cUtilities.xml("tip",                   tip,                    indent + 1, 0, encode) + nl +
                cUtilities.xml("amount",                amount,                 indent + 1, 0, encode) + nl +
                cUtilities.xml("address",               address,                indent + 1, 0, encode) + nl +
                cUtilities.xml("city",                  city,                   indent + 1, 0, encode) + nl +
                cUtilities.xml("state",                 state,                  indent + 1, 0, encode) + nl +
                cUtilities.xml("zip",                   zip,                    indent + 1, 0, encode) + nl +
                cUtilities.xml("country",               country,                indent + 1, 0, encode) + nl +
                cUtilities.xml("phone",                 phone,                  indent + 1, 0, encode) + nl +
                cUtilities.xml("email",                 email,                  indent + 1, 0, encode) + nl +
                cUtilities.xml("declinestr",            declinestr,             indent + 1, 0, encode) + nl +
                cUtilities.xml("cashback",              cashback,               indent + 1, 0, encode) + nl +
                cUtilities.xml("signaturestatus",       signaturestatus,        indent + 1, 0, encode) + nl +
                cUtilities.xml("receiptstatus",         receiptstatus,          indent + 1, 0, encode) + nl +
                cUtilities.xml("returncheckservicecharge", returncheckservicecharge, indent + 1, 0, encode) + nl
            , 1, 1, false) + nl;

            // In unstructured mode, tab characters are removed from the whole body, so the
            // elements carry no indentation.
            if( !structured ) {
                body = body.Replace("\t", "");
                body = body.Replace('\t', ' ');
            }
            // The outer reply element is written at indent 0 around the finished body, again with
            // encoding off so the body's markup is kept as it is.
            return
                cUtilities.xml("reply",    body, 0 + 0, 0, false) + nl;
        }

        /// <summary>
        /// A missing file is not an error: contents stay empty, and FromXML still turns a blank
        /// approved into "U".
        /// </summary>
        public void Load( String filename ) {
            // Clear existing record
            Clear();

            // Load contents
            String contents = "";
            if (File.Exists(filename)) {
                contents = File.ReadAllText(filename);
            }

            // Expand contents into defined data elements
            FromXML(contents);
        }

        /// <summary>
        /// Writes structured, encoded XML to a temporary file next to the target and then moves it
        /// into place, so "reply.xml" is first written as "reply.TMP". Path.ChangeExtension appends
        /// ".TMP" when the name has no extension.
        /// </summary>
        public void Save( string filename ) {
            String contents = this.ToXML(true, true);

            String fileExt = Path.ChangeExtension(filename, "TMP");
            // File.Move throws when the destination already exists, so the old target is deleted
            // before the move.
            if( File.Exists(filename) ) {
                File.Delete(filename);
            }
            // A temporary file left by an earlier call is removed before the new content is
            // written.
            if( File.Exists(fileExt) ) {
                File.Delete(fileExt);
            }
            File.WriteAllText(fileExt, contents);
            File.Move(fileExt, filename);
        }
    }
}
