using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NorlaZa
{
    /// <summary>
    /// Request to perform a transaction
    /// </summary>
    public class DeviceTransactionRequest
    {
        #region Constructor

        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceTransactionRequest
        /// </summary>
        public DeviceTransactionRequest()
        {
            // The login, application, cardholder and amount fields are all strings, including
            // amounts, so any numeric formatting is left to the caller.
            username = "";
            password = "";

            // Numeric login identifiers default to zero; gateid is not set here and also stays at
            // its int default of zero.
            clientid = 0;
            siteid = 0;
            priceid = 0;

            product = "";
            version = "";
            key = "";

            firstname = "";
            lastname = "";
            address = "";
            city = "";
            state = "";
            zip = "";
            country = "";
            phone = "";
            email = "";
            corporatecard = "";

            transtype = "";
            authcode = "";
            amount = "";
            clienttransref = "";
            po = "";
            salestax = "";
            salestaxtype = "";
            surcharge = "";
            conveniencefee = "";
            gratuity = "";
            allow_partial = "";
            allow_duplicates = "";
            emvmode = "";

            // This is the only field with a non-empty default; its property comment says the
            // proVision path requires "ECR".
            postype = "ECR";
            clerkname = "";
            deviceid = "";

            company = "";
            comment = "";

            // Every string field starts as an empty string rather than null, so a new request has
            // no null text fields; only industry_specifics is an object, and it starts as an empty
            // dictionary.
            industry_specifics = new Dictionary<string, string>();
        }
        #endregion

        #region Constructor - Copy Constructor
        /// <summary>
        /// Initialize an instance of DeviceTransactionRequest by copying another instance
        /// </summary>
        public DeviceTransactionRequest(DeviceTransactionRequest source)
        {
            username = source.username;
            password = source.password;

            clientid = source.clientid;
            siteid = source.siteid;
            priceid = source.priceid;

            product = source.product;
            version = source.version;
            key = source.key;

            firstname = source.firstname;
            lastname = source.lastname;
            address = source.address;
            city = source.city;
            state = source.state;
            zip = source.zip;
            country = source.country;
            phone = source.phone;
            email = source.email;
            corporatecard = source.corporatecard;

            transtype = source.transtype;
            authcode = source.authcode;
            amount = source.amount;
            clienttransref = source.clienttransref;
            gateid = source.gateid;
            po = source.po;
            salestax = source.salestax;
            salestaxtype = source.salestaxtype;
            surcharge = source.surcharge;
            conveniencefee = source.conveniencefee;
            gratuity = source.gratuity;
            allow_partial = source.allow_partial;
            allow_duplicates = source.allow_duplicates;
            emvmode = source.emvmode;

            postype = source.postype;
            clerkname = source.clerkname;
            deviceid = source.deviceid;

            company = source.company;
            comment = source.comment;

            // If the source dictionary is null, industry_specifics is left unassigned and stays
            // null in the copy, unlike the default constructor.
            if (source.industry_specifics != null)
            {
                // A new dictionary is built from the source entries so that adding or removing
                // keys on the copy never changes the source. The key and value strings are still
                // shared.
                industry_specifics = new Dictionary<string, string>(source.industry_specifics);
            }
        }
        #endregion

        #endregion

        #region Public Properties

        #region Public Properties - username - login username
        /// <summary>
        /// Login username
        /// </summary>
        public string username
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - password - login password
        /// <summary>
        /// Login password
        /// </summary>
        public string password
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - clientid - login clientid
        /// <summary>
        /// Login clientid
        /// </summary>
        public int clientid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - siteid - login siteid
        /// <summary>
        /// Login siteid
        /// </summary>
        public int siteid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - priceid - login priceid
        /// <summary>
        /// Login priceid
        /// </summary>
        public int priceid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - product - application's product identifier
        /// <summary>
        /// Application's product identifier
        /// </summary>
        public string product
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - version - application's version
        /// <summary>
        /// Application's version
        /// </summary>
        public string version
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - key - authentication key
        /// <summary>
        /// Authentication key
        /// </summary>
        public string key
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - firstname - cardholder's first name
        /// <summary>
        /// Cardholder's first name
        /// </summary>
        public string firstname
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - lastname - cardholder's last name
        /// <summary>
        /// Cardholder's last name
        /// </summary>
        public string lastname
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - address - cardholder's address
        /// <summary>
        /// Cardholder's address
        /// </summary>
        public string address
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - city - cardholder's city
        /// <summary>
        /// Cardholder's city
        /// </summary>
        public string city
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - state - cardholder's state
        /// <summary>
        /// Cardholders state
        /// </summary>
        public string state
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - zip - cardholder's ZIP code
        /// <summary>
        /// Cardholder's zip code
        /// </summary>
        public string zip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - country - cardholder's country
        /// <summary>
        /// Cardholders countr
        /// </summary>
        public string country
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - phone - cardholder's phone number
        /// <summary>
        /// Cardholders ohone number
        /// </summary>
        public string phone
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - email - cardholder's email address
        /// <summary>
        /// Cardholders email address
        /// </summary>
        public string email
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - corporatecard - cardholder's corporate card indicator ( Y / N )
        /// <summary>
        /// Cardholder's corporate card indicator ( Y / N )
        /// </summary>
        public string corporatecard
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - transtype - transaction type ( Sale, Void, Auth, PreAuth, Capture, Refund )
        /// <summary>
        /// Transaction type ( Sale, Void, Auth, PreAuth, Capture, Refund )
        /// </summary>
        public string transtype
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - authcode - authorization code ( for PreAuth only )
        /// <summary>
        /// Authorization code ( for PreAuth only )
        /// </summary>
        public string authcode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - amount - transaction amount
        /// <summary>
        /// Transaction amount
        /// </summary>
        public string amount
        {
            // Amount values travel as text. For example, "12.50" is a string here, not a decimal.
            get;
            set;
        }
        #endregion

        #region Public Properties - clienttransref - client's transaction reference
        /// <summary>
        /// Client's transaction reference
        /// </summary>
        public string clienttransref
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - gateid - gate identifier
        /// <summary>
        /// Gate identifier
        /// </summary>
        public int gateid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - po - client's PO for the transaction
        /// <summary>
        /// Client's PO for the transaction
        /// </summary>
        public string po
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - salestax - amount of sales tax on the transaction
        /// <summary>
        /// Sales tax amount on this transaction.
        /// </summary>
        public string salestax
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - salestaxtype - the description of the sales tax type (i.e. Sales Tax, Fuel Tax, VAT, etc.)
        /// <summary>
        /// This is a human readable string which is commonly printed on the customer's receipt. (i.e.Sales Tax, Food Tax, Fuel, etc)
        /// </summary>
        public string salestaxtype
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - surcharge - portion of the transaction amount which represents a surcharge
        /// <summary>
        /// This amount must be included in the overall transaction amount.
        /// </summary>
        public string surcharge
        {
            // The surcharge is part of amount, not added to it. For example, amount "10.50" with
            // surcharge "0.50" means a 10.00 base.
            get;
            set;
        }
        #endregion

        #region Public Properties - conveniencefee - portion of the transaction amount representing the conveniencefee
        /// <summary>
        /// This amount, if applicable, must be included in the overal transaction amount.
        /// </summary>
        public string conveniencefee
        {
            // Like surcharge, the fee is already contained in amount and is not added on top of
            // it.
            get;
            set;
        }
        #endregion

        #region Public Properties - gratuity - transaction gratuity to be added to transaction amount
        /// <summary>
        /// Transaction gratuity to be added to transaction amount
        /// </summary>
        public string gratuity
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - allow_partial - will accept a partial transaction approval (Y/N)
        /// <summary>
        /// Will accept a partial transaction approval (Y/N)
        /// </summary>
        public string allow_partial
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - allow_duplicates - if true - no duplicate transaction checking
        /// <summary>
        /// If "Y", there will be no transaction duplicate checking is disabled for the transaction
        /// </summary>
        public string allow_duplicates
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - emvmode - Either 'Allow', 'Require', or 'Skip'
        /// <summary>
        /// Three possible values ("Allow", "Require" or "Skip").
        /// </summary>
        public string emvmode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - postype - proVision requires this to be ECR
        /// <summary>
        /// proVision requires this to be ECR
        /// </summary>
        public string postype
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - company
        public string company
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - clerkname - clerk's operator ID
        /// <summary>
        /// Clerk's operator ID
        /// </summary>
        public string clerkname
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - deviceid - device serial number
        /// <summary>
        /// If "deviceid" is specified with a portable device, any existing connection to another session will be cancelled and switched to the one specified by "deviceid".
        /// This provides a mechanism to switch a portable device from one vPOS session to another or to take over the device if coming out of power saver mode.
        /// </summary>
        public string deviceid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - comment
        public string comment
        {
            get;
            set;
        }
        #endregion

        #region Industry Specific Data
        /// <summary>
        /// Industry Specifics.
        /// 
        /// Required Fields are:
        ///     "vertical"              - Accepted values are "insurance" or
        ///                               "retail"
        /// 
        ///     "sub_total_amount"      - The amount for which Partial
        ///                               Authorization will be returned if
        ///                               requested. This amount must be
        ///                               included in the amount field. The
        ///                               amount returned from the partial
        ///                               authorization will be stored in
        ///                               the approvedamount field of the
        ///                               transaction.
        /// 
        ///     "asp_partial_auth"      - If "Y" a partial amount for a valid
        ///                               partial amount will be returned.  If "N"
        ///                               the full amount will be returned.
        /// 
        /// The following Industry Specific Fields are currently defined:
        ///     
        ///  The following five industry specific fields are currently 
        ///  defined for "auth" and "sale" transactions:
        /// 
        ///     "cms_member_number"     - The member number of the insured
        ///                               cardholder.
        /// 
        ///     "cms_patient_name"      - the name of the insured cardholder
        ///                               that is receiving medical service.This
        ///                               name will appear on the cardholder's
        ///                               card in the format
        ///                               "<last name>/<first name>m" The
        ///                               minimum required to pass validation
        ///                               is:
        ///                               "<last name>/<first name>", no 
        ///                               more than 26 total characters.
        /// 
        ///     "cms_effective_date"    - The inception date of the
        ///                               cardholder's insurance coverage.
        /// 
        ///     "cms_physician_name"    - The name of the principal physician
        ///                               providing medical service.  It
        ///                               should be formatted with the last
        ///                               name first, No more than 20
        ///                               characters.
        /// 
        ///     "cms_physician_code"    - The health plan 's physician code.
        ///                               For Medicare this is the provider
        ///                               number.  No more than 15 characters.
        /// 
        /// The following three industry specific fields are currently 
        /// defined for "auth" transactions only:
        /// 
        ///     "cms_total_healthcare_reimbursement_amount"   - The portion of
        ///                               the total healthcare reimbursement
        ///                               amount that will be reimbursed to
        ///                               the healthcare facility.  This
        ///                               amount MUST be included in the
        ///                               amount sent on the auth command.
        /// 
        ///     "cms_total_healthcare_hsa_amount"             - The portion of
        ///                               the total healthcare reimbursement
        ///                               that is Health Savings Account
        ///                               eligible.  (FSA eligibility is not
        ///                               currently supported.)
        /// 
        ///     "cms_auth_override_indicator"          - ("Y" or "N" defaults to "N")
        ///                               When setting this field to "Y", it
        ///                               informs the healthcare plan that a
        ///                               medical service was provided that is
        ///                               HSA/FSA eligible even though the plan
        ///                               block has indicated the cardholder
        ///                               does not have coverage.
        /// </summary>
        public Dictionary<string, string> industry_specifics
        {
            // May be null on an instance built by the copy constructor from a source whose
            // dictionary was null, so readers should check before using it.
            get;
            set;
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Request to commit an amount to be processed after deferring for more info like: conveniencefree, surchargefree or tips
    /// </summary>
    public class DeviceDeferredAmountRequest
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceDeferredAmountRequest
        /// </summary>
        public DeviceDeferredAmountRequest()
        {
            amount = "";
            surcharge = "";
            conveniencefee = "";
            conveniencefee_label = "";
            gratuity = "";
            doTip = false;
            doSurcharge = false;
            doConvenienceFee = false;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Transaction amount
        /// </summary>
        public string amount
        {
            get;
            set;
        }

        /// <summary>
        /// Transaction surcharge
        /// </summary>
        public string surcharge
        {
            get;
            set;
        }

        /// <summary>
        /// conveniencefee
        /// </summary>
        public string conveniencefee
        {
            get;
            set;
        }

        /// <summary>
        /// conveniencefee_label
        /// </summary>
        public string conveniencefee_label
        {
            get;
            set;
        }

        /// <summary>
        /// Transaction gratuity to be added to transaction amount
        /// </summary>
        public string gratuity
        {
            get;
            set;
        }
        /// <summary>
        /// Allow Tip
        /// </summary>
        public bool doTip
        {
            get;
            set;
        }
        /// <summary>
        /// Allow Surcharge
        /// </summary>
        public bool doSurcharge
        {
            get;
            set;
        }

        /// <summary>
        /// Allow cnveniencefee
        /// </summary>
        public bool doConvenienceFee
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Reply to a transaction request
    /// </summary>
    public class DeviceTransactionReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceTransactionReply
        /// </summary>
        public DeviceTransactionReply()
        {
            // "Error" together with responsecode "2" and description "Unknown" is the shared
            // failure default used by every reply class in this file.
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            responseurl = "";
            // "U" is neither "Y" nor "N", so a caller that checks for "Y" treats an unfilled reply
            // as not approved.
            approved = "U";
            authcode = "";
            cvv2reply = "";
            avsreply = "";
            gateid = "";
            bankid = "";
            corporatecardindicator = "";
            invoiceno = "";
            firstname = "";
            lastname = "";
            cardtype = "";
            first6 = "";
            last4 = "";
            expmonth = "";
            expyear = "";
            processor_token = "";
            approvedhsaamt = "";
            approvedamt = "";
            bal = "";
            keyed = "";
            pindebit = "";
            tip = "";
            cashback = "";
            surcharge = "";
            conveniencefee = "";
            conveniencefee_label = "";
            entrymode = "";
            signaturestatus = "";
            receiptstatus = "";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            // The code is stored as text, so any range check on it must parse the string first.
            // The default "2" is not zero, so it is not approved.
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responseurl - The Pixel URL is to be called after a valid transaction or refund
        /// <summary>
        /// The Pixel URL is to be called after a valid transaction or refund
        /// </summary>
        public string responseurl
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - approved - (Y)es or (N)o
        /// <summary>
        /// (Y)es or (N)o
        /// </summary>
        public string approved
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - authcode - Authorization code from the processor
        /// <summary>
        /// Authorization code from the processor
        /// </summary>
        public string authcode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cvv2reply - CVV2 result"
        /// <summary>
        /// CVV2 result" if available
        /// </summary>
        public string cvv2reply
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - avsreply - AVS result
        /// <summary>
        /// AVS result
        /// </summary>
        public string avsreply
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - gateid - Gate identifier
        /// <summary>
        /// Gate identifier
        /// </summary>
        public string gateid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - bankid - Bank Identifier Number
        /// <summary>
        /// Bank Identifier Number
        /// </summary>
        public string bankid
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - corporatecardindicator - Corporate card indicator
        /// <summary>
        /// Corporate card indicator
        /// </summary>
        public string corporatecardindicator
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - invoiceno - Invoice number
        /// <summary>
        /// Invoice number (unique transaction identifer for proVision based systems)
        /// </summary>
        public string invoiceno
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - firstname - cardholder's first name
        /// <summary>
        /// Cardholder's first name
        /// </summary>
        public string firstname
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - lastname - cardholder's last name
        /// <summary>
        /// Cardholder's last name
        /// </summary>
        public string lastname
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cardtype - Card type ( Only valid for Sale, Auth, and PreAuth transactions )
        /// <summary>
        /// Card type ( Only valid for Sale, Auth, and PreAuth transactions )
        /// </summary>
        public string cardtype
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - first6 - First six digits of the cardnumber
        /// <summary>
        /// First six digits of the cardnumber
        /// </summary>
        public string first6
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - last4 - Last four digits of the cardnumber
        /// <summary>
        /// Last four digits of the cardnumber
        /// </summary>
        public string last4
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - expmonth - Card expiration month
        /// <summary>
        /// Card expiration month
        /// </summary>
        public string expmonth
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - expyear - Card expiration year
        /// <summary>
        /// Card expiration year
        /// </summary>
        public string expyear
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - approvedamt - Approved transaction amount
        /// <summary>
        /// Approved transaction amount.
        /// This is the amount approved for this transaction.
        /// In most cases this will be the same as what was authorized,
        /// however, on transactions that support partial
        /// authorizations (e.g., Debit Cards), the amount approved could be less.
        /// </summary>
        public string approvedamt
        {
            // This can be lower than the requested amount when a partial approval is allowed. For
            // example, requesting "20.00" may come back approved for "15.00".
            get;
            set;
        }
        #endregion

        #region Public Properties - bal - Remaining account balance
        /// <summary>
        /// Remaining account balance.
        /// A payment processor may return this information on PreAuth transactions
        /// if partial authorizations are supported.
        /// </summary>
        public string bal
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - keyed - Whether or not the card data was manually keyed ( Y/N )
        /// <summary>
        /// Whether or not the card data was manually keyed ( Y/N ).
        /// </summary>
        public string keyed
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - pindebit - Whether or not the card is a pin debit card ( Y/N )
        /// <summary>
        /// Whether or not the card is a pin debit card ( Y/N ).
        /// </summary>
        public string pindebit
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - tip - Amount of tip that was entered
        /// <summary>
        /// Amount of tip that was entered.
        /// </summary>
        public string tip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cashback - Amount of cashback that was processed
        /// <summary>
        /// Amount of cashback that was processed.
        /// </summary>
        public string cashback
        {
            get;
            set;
        }
        #endregion


        #region Public Properties - processor_token - Token received by the processor
        /// <summary>
        /// Token received by the processor.  This token works
        /// similarly to the invoice number for proVision based systems.
        /// Depending on the application requirements; it may be important
        /// to know that this token must be stored with the vPOS related
        /// information in the POS database.
        /// </summary>
        public string processor_token
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - approvedhsaamt - The amount approved as Healthcare FSA spend.
        /// <summary>
        /// This field indicates how much of the approved amount was approved as Healthcare FSA spend.
        /// </summary>
        public string approvedhsaamt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - surcharge - The amount surcharged
        /// <summary>
        /// amount surcharged
        /// </summary>
        public string surcharge
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - conveniencefee - The conveniencefee amount
        /// <summary>
        /// conveniencefee amount
        /// </summary>
        public string conveniencefee
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - conveniencefee - conveniencefee label
        /// <summary>
        /// conveniencefee_label
        /// </summary>
        public string conveniencefee_label
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - entrymode - Indicates the transaction's entry mode
        /// <summary>
        /// The entry mode for the transaction.  This is set by the TaldeTo Service when used
        /// the entry mode is not reported by the PinPad when the device is used by the vPOS Plugin.
        /// </summary>
        public string entrymode
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - signaturestatus - Indicates if a signature was requested by the device or software
        /// <summary>
        /// A flag indicating whether a signature was requested for this transaction during processing.
        /// If a signature was required the client is responsible to verify the user's signature before considering a
        /// transaction approved.
        /// </summary>
        public string signaturestatus
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - receiptstatus - Indicates manual receipt printing is required
        /// <summary>
        /// A flag indicating that a required receipt was not printedin the during processing.
        /// If a receipt was required the client is responsible to verify the user'receipt before considering a
        /// transaction approved.
        /// </summary>
        public string receiptstatus
        {
            get;
            set;
        }
        #endregion

    }

    /// <summary>
    /// Configuration options specific to current device transaction
    /// </summary>
    public class DeviceTransactionConfig
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceTransactionConfig
        /// </summary>
        public DeviceTransactionConfig()
        {
            cfg_tip = "0";
            cfg_PINdebit = "0";
            cfg_credit = "1";
            cfg_gift = "0";
            cfg_loyalty = "0";
            cfg_cashback = "0";
            cfg_surcharge = "0";
            cfg_convenienceFee = "0";
            cfg_convenienceFeeLabel = "";
            cfg_totals = "0";
            cfg_signature = "0";
            cfg_receipt = "0";
            cfg_emvEnabled = "0";
            cfg_swipeEnabled = "1";
            cfg_contactlessMode = "None";
            cfg_quickchip = "0";
            cfg_deferredAmount = "0";
            // These produce "0" and "1", matching the other string flags; "0" selects Force
            // Offline and "1" marks the host as reachable.
            cfg_emvMerchantDecision = (0).ToString();
            cfg_emvConnectivityStatus = (1).ToString();
            // Amount thresholds are decimal text. "0.00" means the rule applies to every amount.
            cfg_swipeReceiptThreshold = "0.00";
            cfg_NOCVM_SignatureThreshold = "0.00";
            // "1" asks for an encrypted PIN block on "No CVM" transactions by default.
            cfg_requireEncryption = "1";

            cfg_EBT = "None";
            cfg_WIC = "0";
            cfg_FoodStamps = "0";
            cfg_requestBinFlags = "0";
        }
        #endregion

        #region Constructor - Copy Constructor
        /// <summary>
        /// Initialize an instance of DeviceTransactionConfig by copying another instance
        /// </summary>
        public DeviceTransactionConfig(DeviceTransactionConfig source)
        {
            cfg_tip = source.cfg_tip;
            cfg_PINdebit = source.cfg_PINdebit;
            cfg_credit = source.cfg_credit;
            cfg_gift = source.cfg_gift;
            cfg_loyalty = source.cfg_loyalty;
            cfg_cashback = source.cfg_cashback;
            cfg_surcharge = source.cfg_surcharge;
            cfg_convenienceFee = source.cfg_convenienceFee;
            cfg_convenienceFeeLabel = source.cfg_convenienceFeeLabel;
            cfg_totals = source.cfg_totals;
            cfg_signature = source.cfg_signature;
            cfg_receipt = source.cfg_receipt;
            cfg_emvEnabled = source.cfg_emvEnabled;
            cfg_swipeEnabled = source.cfg_swipeEnabled;
            cfg_contactlessMode = source.cfg_contactlessMode;
            cfg_quickchip = source.cfg_quickchip;
            cfg_deferredAmount = source.cfg_deferredAmount;
            cfg_emvMerchantDecision = source.cfg_emvMerchantDecision;
            cfg_emvConnectivityStatus = source.cfg_emvConnectivityStatus;
            cfg_swipeReceiptThreshold = source.cfg_swipeReceiptThreshold;
            cfg_NOCVM_SignatureThreshold = source.cfg_NOCVM_SignatureThreshold;
            cfg_requireEncryption = source.cfg_requireEncryption;
			cfg_requestBinFlags = source.cfg_requestBinFlags;

            cfg_EBT = source.cfg_EBT;
            cfg_WIC = source.cfg_WIC;
            cfg_FoodStamps = source.cfg_FoodStamps;
        }
        #endregion

        #region Public Properties - cfg_tip
        /// <summary>
        /// Configuration Option
        /// "0" = tip prompting is disabled
        /// "1" = tip prompting is enabled
        /// </summary>
        public string cfg_tip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_PINdebit
        /// <summary>
        /// Configuration Option
        /// "0" = PIN debit is disabled
        /// "1" = PIN debit is enabled
        /// </summary>
        public string cfg_PINdebit
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_credit
        /// <summary>
        /// Configuration Option
        /// "0" = credit card transactions are not allowed
        /// "1" = credit card transactions are allowed
        /// </summary>
        public string cfg_credit
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_gift
        /// <summary>
        /// Configuration Option
        /// "0" = gift card transactions are not allowed
        /// "1" = gift card transactions are allowed
        /// </summary>
        public string cfg_gift
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_loyalty
        /// <summary>
        /// Configuration Option
        /// "0" = loyalty card transactions are not allowed
        /// "1" = loyalty card transactions are allowed
        /// </summary>
        public string cfg_loyalty
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_cashback
        /// <summary>
        /// Configuration Option
        /// "0" = cashback for debit card transactions is disabled
        /// "1" = cashback for debit card transactions  is enabled
        /// </summary>
        public string cfg_cashback
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_surcharge
        /// <summary>
        /// Configuration Option
        /// "0" = surcharge amounts are not displayed
        /// "1" = surcharge amounts are displayed
        /// </summary>
        public string cfg_surcharge
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_convenienceFee
        /// <summary>
        /// Configuration Option
        /// "0" = conveniencefee amounts are not displayed
        /// "1" = conveniencefee amounts are displayed
        /// </summary>
        public string cfg_convenienceFee
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_convenienceFeeLabel
        /// <summary>
        /// Configuration Option
        /// If specified, the string in this field will replace the first
        /// line of the standard label that is displayed for the convenience fee
        /// </summary>
        public string cfg_convenienceFeeLabel
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_totals
        /// <summary>
        /// Configuration Option
        /// "0" = display totals, then proceed automatically
        /// "1" = display totals, require (OK) response
        /// </summary>
        public string cfg_totals
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_signature
        /// <summary>
        /// Configuration Option ( This option is being depracated )
        /// "0" = no signature requested
        /// "1" = signature requested and a Transaction Certificate requested
        /// "2" = signature requested and NO Transaction Certificate requested
        /// </summary>
        public string cfg_signature
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_receipt
        /// <summary>
        /// Configuration Option
        /// "0" = MSR receipts are not printed
        /// "1" = MSR receipts are printed
        /// This flag is only valid when SwipeEnabled is true. If there has been a prior
        /// swipe / EMV error and the transaction proceeds to manual entry, a receipt will
        /// be generated for the MSR swipe
        /// </summary>
        public string cfg_receipt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_EBT
        /// <summary>
        /// Configuration Option
        /// When true, the user is prompted to select EBT on the pinpd.
        ///     "None"      - is the default The user is not prompted for a selection
        ///     "Generic"   - The pinpad displays a generic Food Stamps or Cash Benefit card. The user must select which card.
        ///     "CPIMethod" - The pinpad displays a Food Stamps sale, Food Stamps return, Cash Benefit or Cash Benefit return The user
		///                   must select which card and the type of transaction.
        /// </summary>
        public string cfg_EBT
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_FoodStamps
        /// <summary>
        /// Configuration Option
        /// When true, Food Stamps will be accepted.
        /// </summary>
        public string cfg_FoodStamps
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_WIC
        /// <summary>
        /// Configuration Option
        /// When True, WIC Card Type Will be accepted.
        /// </summary>
        public string cfg_WIC
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_emv
        /// <summary>
        /// Configuration Option
        /// "0" = EMV features are disabled
        /// "1" = EMV features are enabled
        /// </summary>
        public string cfg_emvEnabled
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_swipeEnabled
        /// <summary>
        /// Configuration Option
        /// "0" = regular MSR (swipe) data is not allowed
        /// "1" = regular MSR (swipe) data is allowed
        /// </summary>
        public string cfg_swipeEnabled
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_contactlessMode
        /// <summary>
        /// Configuration Option
        /// Support level for Contactless requires Vx P400 pinpad running in
        /// EMV mode.  Possible values are of types <See cref="NorlaZa.VSDevice.DeviceContactlessCardMode"/>
        /// "None" = Contactless Card Support is Disabled
        /// "NonEMVOnly" - The Contactless Card will be used as a Swipe 
        /// "EMVOnly" - The Contactless Card will be used as an EMV Cardfor Paywave, Mag, or Visa Track 2.
        /// "NonEMVPriority" - Contactless Cards will only be used in EMV mode if there is an error swiping or reading the card
        /// or the terminal is configured for a partial EMV device.
        /// </summary>
        public string cfg_contactlessMode
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_quickchip
        /// <summary>
        /// Configuration Option
        /// "0" = swiped value 
        /// "1" = Terminal should begin EMV transaction with swiped value
        /// </summary>
        public string cfg_quickchip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_deferredAmount
        /// <summary>
        /// Configuration Option
        /// "0" = Amount is processed as provided
        /// "1" = Amount is deferred to processufrther info from user
        /// </summary>
        public string cfg_deferredAmount
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_emvMerchantDecision
        /// <summary>
        /// Configuration Option
        /// Indicates how the merchant has decided to handle
        /// EMV cards when connectivity to the merchant host is lost:
        /// 0 - Force Offline
        /// 1 - Attempt Online
        /// 2 - Prompt Before
        /// </summary>
        public string cfg_emvMerchantDecision
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_emvConnectivityStatus
        /// <summary>
        /// Configuration Option
        /// Indicates whether or not connectivity to the merchant host
        /// is available (1) or not available (0). This field is
        /// updated on-the-fly by the current Decision Engine
        /// </summary>
        public string cfg_emvConnectivityStatus
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_swipeReceiptThreshold
        /// <summary>
        /// Configuration Option
        /// "0.00" = Always print receipt no matter the amount
        /// "x" = Only print receipt is total is greater
        /// </summary>
        public string cfg_swipeReceiptThreshold
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_NOCVM_SignatureThreshold
        /// <summary>
        /// Configuration Option
        /// "0.00" = Prompt for signature no matter the amount
        /// "x" = Only require signature is total is greater
        /// </summary>
        public string cfg_NOCVM_SignatureThreshold
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_requireEncryption
        /// <summary>
        /// Configuration Option
        /// "0" = Plain text returned for "No CVM" PIN block
        /// "1" = Encrypted 0000 PIN block returned for "No CVM" transactions
        /// </summary>
        public string cfg_requireEncryption
        {
            get;
            set;
        }
        #endregion

        #region Public Property - cfg_requestBinFlags
        /// <summary>
        /// Configuration Option
        /// "0" = Do not request BIN flags
        /// "1" = Request BIN flags
        /// </summary>
        public string cfg_requestBinFlags
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Configuration options specific to current keyed transaction
    /// </summary>
    public class DeviceKeyedTransactionConfig
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceKeyedTransactionConfig
        /// </summary>
        public DeviceKeyedTransactionConfig()
        {
            cfg_tip = "0";
            cfg_credit = "1";
            cfg_gift = "0";
            cfg_loyalty = "0";
            cfg_surcharge = "0";
            cfg_convenienceFee = "0";
            cfg_convenienceFeeLabel = "";
            cfg_totals = "0";
            cfg_signature = "0";
            cfg_receipt = "0";
            cfg_EBT = "None";
            cfg_WIC = "0 ";
            cfg_FoodStamps = "0";
            cfg_cvv2prompt = "1";
            cfg_zipprompt = "0";
            cfg_addressprompt = "0";
            cfg_swipeReceiptThreshold = "0.00";
            cfg_NOCVM_SignatureThreshold = "0.00";
            cfg_requireEncryption = "1";
        }
        #endregion

        #region Public Properties - cfg_tip
        /// <summary>
        /// Configuration Option
        /// "0" = tip prompting is disabled
        /// "1" = tip prompting is enabled
        /// </summary>
        public string cfg_tip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_credit
        /// <summary>
        /// Configuration Option
        /// "0" = credit card transactions are not allowed
        /// "1" = credit card transactions are allowed
        /// </summary>
        public string cfg_credit
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_gift
        /// <summary>
        /// Configuration Option
        /// "0" = gift card transactions are not allowed
        /// "1" = gift card transactions are allowed
        /// </summary>
        public string cfg_gift
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_loyalty
        /// <summary>
        /// Configuration Option
        /// "0" = loyalty card transactions are not allowed
        /// "1" = loyalty card transactions are allowed
        /// </summary>
        public string cfg_loyalty
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_surcharge
        /// <summary>
        /// Configuration Option
        /// "0" = surcharge amounts are not displayed
        /// "1" = surcharge amounts are displayed
        /// </summary>
        public string cfg_surcharge
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_convenienceFee
        /// <summary>
        /// Configuration Option
        /// "0" = conveniencefee amounts are not displayed
        /// "1" = conveniencefee amounts are displayed
        /// </summary>
        public string cfg_convenienceFee
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_convenienceFeeLabel
        /// <summary>
        /// Configuration Option
        /// If specified, the string in this field will replace the first
        /// line of the standard label that is displayed for the convenience fee
        /// </summary>
        public string cfg_convenienceFeeLabel
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_totals
        /// <summary>
        /// Configuration Option
        /// "0" = display totals, then proceed automatically
        /// "1" = display totals, require (OK) response
        /// </summary>
        public string cfg_totals
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_signature
        /// <summary>
        /// Configuration Option ( This option is being depracated )
        /// "0" = no signature requested
        /// "1" = signature requested and a Transaction Certificate requested
        /// "2" = signature requested and NO Transaction Certificate requested
        /// </summary>
        public string cfg_signature
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_receipt
        /// <summary>
        /// Configuration Option
        /// "0" = MSR receipts are not printed
        /// "1" = MSR receipts are printed
        /// This flag is only valid when SwipeEnabled is true. If there has been a prior
        /// swipe / EMV error and the transaction proceeds to manual entry, a receipt will
        /// be generated for the MSR swipe
        /// </summary>
        public string cfg_receipt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_EBT
        /// <summary>
        /// Configuration Option
        /// When true, the user is prompted to select EBT on the pinpd.
        ///     "None"      - is the default The user is not prompted for a selection
        ///     "Generic"   - The pinpad displays a generic Food Stamps or Cash Benefit card. The user must select which card.
        ///     "CPIMethod" - The pinpad displays a Food Stamps sale, Food Stamps return, Cash Benefit or Cash Benefit return The user
		///                   must select which card and the type of transaction.
        /// </summary>
        public string cfg_EBT
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_FoodStamps
        /// <summary>
        /// Configuration Option
        /// When true, Food Stamps will be accepted.
        /// </summary>
        public string cfg_FoodStamps
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_WIC
        /// <summary>
        /// Configuration Option
        /// When True, WIC Card Type Will be accepted.
        /// </summary>
        public string cfg_WIC
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_cvv2prompt
        /// <summary>
        /// Configuration Option
        /// "0" = not prompted for CVV2 improes security for transaction authenticity
        /// "1" = prompted for CVV2 improes security for transaction authenticity
        /// </summary>
        public string cfg_cvv2prompt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_zipprompt
        /// <summary>
        /// Configuration Option
        /// "0" = not prompted for ZIP
        /// "1" = prompted for ZIP to implement AVS
        /// </summary>
        public string cfg_zipprompt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_addressprompt
        /// <summary>
        /// Configuration Option
        /// "0" = not prompted for street address
        /// "1" = prompted for street address for AVS and product delivery purposes
        /// </summary>
        public string cfg_addressprompt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_swipeReceiptThreshold
        /// <summary>
        /// Configuration Option
        /// "0.00" = Always print receipt no matter the amount
        /// "x" = Only print receipt is total is greater
        /// </summary>
        public string cfg_swipeReceiptThreshold
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_NOCVM_SignatureThreshold
        /// <summary>
        /// Configuration Option
        /// "0.00" = Prompt for signature no matter the amount
        /// "x" = Only require signature is total is greater
        /// </summary>
        public string cfg_NOCVM_SignatureThreshold
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_requireEncryption
        /// <summary>
        /// Configuration Option
        /// "0" = Plain text returned for "No CVM" PIN block
        /// "1" = Encrypted 0000 PIN block returned for "No CVM" transactions
        /// </summary>
        public string cfg_requireEncryption
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Configuration options specific to current device transaction
    /// after defaults are set and after any user modifications
    /// </summary>
    public class InternalDeviceTransactionConfig
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of InternalDeviceTransactionConfig
        /// after defaults are set but before user modifications
        /// </summary>
        public InternalDeviceTransactionConfig()
        {
            cfg_tip = "0";
            cfg_PINdebit = "0";
            cfg_credit = "1";
            cfg_gift = "0";
            cfg_loyalty = "0";
            cfg_cashback = "0";
            cfg_surcharge = "0";
            cfg_convenienceFee = "0";
            cfg_convenienceFeeLabel = "";
            cfg_totals = "0";
            cfg_signature = "0";
            cfg_receipt = "0";
            cfg_emvEnabled = "0";
            cfg_swipeEnabled = "1";
            // Manual entry defaults off; its property comment marks the option as no longer
            // relevant.
            cfg_manualEnabled = "0";
            cfg_contactlessMode = "None";
            cfg_quickchip = "0";
            cfg_deferredAmount = "0";
            cfg_EBT = "None";
            cfg_WIC = "0 ";
            cfg_FoodStamps = "0";
            cfg_cvv2prompt = "1";
            cfg_zipprompt = "0";
            cfg_addressprompt = "0";
            cfg_emvMerchantDecision = (0).ToString();
            cfg_emvConnectivityStatus = (1).ToString();
            cfg_swipeReceiptThreshold = "0.00";
            // With "50.00", a no-CVM signature is prompted only when the total is above 50.00; the
            // other config classes default to "0.00".
            cfg_NOCVM_SignatureThreshold = "50.00";
            cfg_requireEncryption = "1";
			cfg_requestBinFlags = "0";
        }
        #endregion

        #region Public Properties - cfg_tip
        /// <summary>
        /// Configuration Option
        /// "0" = tip prompting is disabled
        /// "1" = tip prompting is enabled
        /// </summary>
        public string cfg_tip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_PINdebit
        /// <summary>
        /// Configuration Option
        /// "0" = PIN debit is disabled
        /// "1" = PIN debit is enabled
        /// </summary>
        public string cfg_PINdebit
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_credit
        /// <summary>
        /// Configuration Option
        /// "0" = credit card transactions are not allowed
        /// "1" = credit card transactions are allowed
        /// </summary>
        public string cfg_credit
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_gift
        /// <summary>
        /// Configuration Option
        /// "0" = gift card transactions are not allowed
        /// "1" = gift card transactions are allowed
        /// </summary>
        public string cfg_gift
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_loyalty
        /// <summary>
        /// Configuration Option
        /// "0" = loyalty card transactions are not allowed
        /// "1" = loyalty card transactions are allowed
        /// </summary>
        public string cfg_loyalty
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_cashback
        /// <summary>
        /// Configuration Option
        /// "0" = cashback for debit card transactions is disabled
        /// "1" = cashback for debit card transactions  is enabled
        /// </summary>
        public string cfg_cashback
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_surcharge
        /// <summary>
        /// Configuration Option
        /// "0" = surcharge amounts are not displayed
        /// "1" = surcharge amounts are displayed
        /// </summary>
        public string cfg_surcharge
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_convenienceFee
        /// <summary>
        /// Configuration Option
        /// "0" = conveniencefee amounts are not displayed
        /// "1" = conveniencefee amounts are displayed
        /// </summary>
        public string cfg_convenienceFee
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_convenienceFeeLabel
        /// <summary>
        /// Configuration Option
        /// If specified, the string in this field will replace the first
        /// line of the standard label that is displayed for the convenience fee
        /// </summary>
        public string cfg_convenienceFeeLabel
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_totals
        /// <summary>
        /// Configuration Option
        /// "0" = display totals, then proceed automatically
        /// "1" = display totals, require (OK) response
        /// </summary>
        public string cfg_totals
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_signature
        /// <summary>
        /// Configuration Option ( This option is being depracated )
        /// "0" = no signature requested
        /// "1" = signature requested and a Transaction Certificate requested
        /// "2" = signature requested and NO Transaction Certificate requested
        /// </summary>
        public string cfg_signature
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_receipt
        /// <summary>
        /// Configuration Option
        /// "0" = MSR receipts are not printed
        /// "1" = MSR receipts are printed
        /// This flag is only valid when SwipeEnabled is true. If there has been a prior
        /// swipe / EMV error and the transaction proceeds to manual entry, a receipt will
        /// be generated for the MSR swipe
        /// </summary>
        public string cfg_receipt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_EBT
        /// <summary>
        /// Configuration Option
        /// When true, the user is prompted to select EBT on the pinpd.
        ///     "None"      - is the default The user is not prompted for a selection
        ///     "Generic"   - The pinpad displays a generic Food Stamps or Cash Benefit card. The user must select which card.
        ///     "CPIMethod" - The pinpad displays a Food Stamps sale, Food Stamps return, Cash Benefit or Cash Benefit return The user
		///                   must select which card and the type of transaction.
        /// </summary>
        public string cfg_EBT
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_FoodStamps
        /// <summary>
        /// Configuration Option
        /// When true, Food Stamps will be accepted.
        /// </summary>
        public string cfg_FoodStamps
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_WIC
        /// <summary>
        /// Configuration Option
        /// When True, WIC Card Type Will be accepted.
        /// </summary>
        public string cfg_WIC
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - cfg_emv
        /// <summary>
        /// Configuration Option
        /// "0" = EMV features are disabled
        /// "1" = EMV features are enabled
        /// </summary>
        public string cfg_emvEnabled
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_swipeEnabled
        /// <summary>
        /// Configuration Option
        /// "0" = regular MSR (swipe) data is not allowed
        /// "1" = regular MSR (swipe) data is allowed
        /// </summary>
        public string cfg_swipeEnabled
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_manualEnabled
        /// <summary>
        /// Configuration Option  ( No longer relevant )
        /// "0" = manual transactions are not allowed
        /// "1" = manual transactions are allowed
        /// </summary>
        public string cfg_manualEnabled
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_contactlessMode
        /// <summary>
        /// Configuration Option
        /// Support level for Contactless requires Vx P400 pinpad running in
        /// EMV mode.  Possible values are of types <See cref="NorlaZa.VSDevice.DeviceContactlessCardMode"/>
        /// "None" = Contactless Card Support is Disabled
        /// "NonEMVOnly" - The Contactless Card will be used as a Swipe 
        /// "EMVOnly" - The Contactless Card will be used as an EMV Cardfor Paywave, Mag, or Visa Track 2.
        /// "NonEMVPriority" - Contactless Cards will only be used in EMV mode if there is an error swiping or reading the card
        /// or the terminal is configured for a partial EMV device.
        /// </summary>
        public string cfg_contactlessMode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_quickchip
        /// <summary>
        /// Configuration Option
        /// "0" = swiped value 
        /// "1" = Terminal should begin EMV transaction with swiped value
        /// </summary>
        public string cfg_quickchip
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_deferredAmount
        /// <summary>
        /// Configuration Option
        /// "0" = Amount is processed as provided
        /// "1" = Amount is deferred to processufrther info from user
        /// </summary>
        public string cfg_deferredAmount
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_cvv2prompt
        /// <summary>
        /// Configuration Option
        /// "0" = not prompted for CVV2 improes security for transaction authenticity
        /// "1" = prompted for CVV2 improes security for transaction authenticity
        /// </summary>
        public string cfg_cvv2prompt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_zipprompt
        /// <summary>
        /// Configuration Option
        /// "0" = not prompted for ZIP
        /// "1" = prompted for ZIP to implement AVS
        /// </summary>
        public string cfg_zipprompt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_addressprompt
        /// <summary>
        /// Configuration Option
        /// "0" = not prompted for street address
        /// "1" = prompted for street address for AVS and product delivery purposes
        /// </summary>
        public string cfg_addressprompt
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_emvMerchantDecision
        /// <summary>
        /// Configuration Option
        /// Indicates how the merchant has decided to handle
        /// EMV cards when connectivity to the merchant host is lost:
        /// 0 - Force Offline
        /// 1 - Attempt Online
        /// 2 - Prompt Before
        /// </summary>
        public string cfg_emvMerchantDecision
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_emvConnectivityStatus
        /// <summary>
        /// Configuration Option
        /// Indicates whether or not connectivity to the merchant host
        /// is available (1) or not available (0). This field is
        /// updated on-the-fly by the current Decision Engine
        /// </summary>
        public string cfg_emvConnectivityStatus
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_swipeReceiptThreshold
        /// <summary>
        /// Configuration Option
        /// "0.00" = Always print receipt no matter the amount
        /// "x" = Only print receipt is total is greater
        /// </summary>
        public string cfg_swipeReceiptThreshold
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_NOCVM_SignatureThreshold
        /// <summary>
        /// Configuration Option
        /// "0.00" = Prompt for signature no matter the amount
        /// "x" = Only require signature is total is greater
        /// </summary>
        public string cfg_NOCVM_SignatureThreshold
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - cfg_requireEncryption
        /// <summary>
        /// Configuration Option
        /// "0" = Plain text returned for "No CVM" PIN block
        /// "1" = Encrypted 0000 PIN block returned for "No CVM" transactions
        /// </summary>
        public string cfg_requireEncryption
        {
            get;
            set;
        }
        #endregion

        #region Public Property - cfg_requestBinFlags
        /// <summary>
        /// Configuration Option
        /// "0" = Do not request BIN flags
        /// "1" = Request BIN flags
        /// </summary>
        public string cfg_requestBinFlags
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Reply to a device pass through request
    /// </summary>
    public class DevicePassThroughReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DevicePassThroughReply
        /// </summary>
        public DevicePassThroughReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

    }

    /// <summary>
    /// Reply to a device transaction cancel request
    /// </summary>
    public class DeviceTransactionCancelReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceTransactionCancelReply
        /// </summary>
        public DeviceTransactionCancelReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

    }


    /// <summary>
    /// Reply to a device data request
    /// </summary>
    public class DeviceDataReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceDataReply
        /// </summary>
        public DeviceDataReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Reply to a device configuration request
    /// </summary>
    public class DeviceConfigurationReply : DeviceDataReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceConfigurationReply
        /// </summary>
        public DeviceConfigurationReply()
        {
            datablock = "";
        }
        #endregion

        #region Public Properties - datablock - Configuration data returned from the device response
        /// <summary>
        /// Configuration data returned from the device response
        /// </summary>
        public string datablock
        {
            get;
            set;
        }
        #endregion
    }
    
    /// <summary>
    /// Reply to a device reset 
    /// </summary>
    public class DeviceResetReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceResetReply
        /// </summary>
        public DeviceResetReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            responseurl = "";
            // make and model start empty; the property comments say "UNSUPPORTED" is returned for
            // unidentified devices, so empty means the value was never filled.
            devicemake = "";
            devicemodel = "";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responseurl - Reserved for future use
        /// <summary>
        /// Reserved for future use
        /// </summary>
        public string responseurl
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - devicemake - Manufacturer of the pinpad device
        /// <summary>
        /// The make of the device.
        /// If the device could not be identified or is
        /// not supported, then the String "UNSUPPORTED"
        /// will be returned.
        /// </summary>
        public string devicemake
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - devicemodel - Model of the pinpad device
        /// <summary>
        /// The model number of the device.
        /// If the device could not be identified or is
        /// not supported, then the String "UNSUPPORTED"
        /// will be returned.
        /// </summary>
        public string devicemodel
        {
            get;
            set;
        }
        #endregion
    }


    /// <summary>
    /// Reply to a device reboot 
    /// </summary>
    public class DeviceRebootReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceRebootReply
        /// </summary>
        public DeviceRebootReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            responseurl = "";
            devicemake = "";
            devicemodel = "";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responseurl - Reserved for future use
        /// <summary>
        /// Reserved for future use
        /// </summary>
        public string responseurl
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - devicemake - Manufacturer of the pinpad device
        /// <summary>
        /// The make of the device.
        /// If the device could not be identified or is
        /// not supported, then the String "UNSUPPORTED"
        /// will be returned.
        /// </summary>
        public string devicemake
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - devicemodel - Model of the pinpad device
        /// <summary>
        /// The model number of the device.
        /// If the device could not be identified or is
        /// not supported, then the String "UNSUPPORTED"
        /// will be returned.
        /// </summary>
        public string devicemodel
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Collection of AIDs and RIDs
    /// </summary>
    public class DeviceDataLists
    {
        #region Public Properties - DebitAID
        /// <summary>
        /// A list of Application Identifiers which uniquely identify EMV debit cards to be used in the device
        /// </summary>
        public List<string> DebitAID;
        #endregion

        #region Public Properties - DualAID
        /// <summary>
        /// A list of Application Identifiers which uniquely identify EMV dual cards to be used in the device
        /// </summary>
        public List<string> DualAID;
        #endregion

        #region Public Properties - RIDsBrand
        /// <summary>
        /// key: RID
        /// value: Brand
        /// Mappings of the 5 byte RIDs - Registered Application Provider Identifiers list for various requested brands
        /// to load on the pinpad device (for debit network selection)
        /// For selected brands, here is a list for testing or production use:
        /// ProVision:
        ///   A0000000031010 
        ///   A0000000032010
        ///   A0000000032020
        ///   A0000000980840
        ///   A0000000039999
        /// First Data:
        ///   A0000000031010 
        ///   A0000000032010
        ///   A0000000980840
        ///   A0000000033010
        /// TSYS Acquiring Solutions/Vital:
        ///   A0000000031010 (OR A0000000630109)
        ///   A0000000629090 (OR A0000000630109)  
        ///   A0000000630109
        ///   A0000000980840
        ///   A0000000033010
        /// Heartland:
        ///   A0000000031010
        ///   A0000000032010
        /// </summary>
        public Dictionary<string, string> RIDsBrand;
        #endregion
    }

	#region Form classes

	/// <summary>
	/// Form for EMV devices (new for user forms)
	/// </summary>
	public class DeviceFormRequest
	{
		#region Public Properties - FormName - Form identifier
		/// <summary>
		/// Form identifier
		/// </summary>
		public string FormName { get; set; }
		#endregion

		/// <summary>
		/// These arrays are fields with no initializer, so each one is null unless the caller sets
		/// it.
		/// </summary>
		public FormInput[] Inputs;
		public FormPrompt[] Prompts;
		public FormButton[] Buttons;
		public FormCheckBox[] CheckBoxes;
		public FormRadioButton[] RadioButtons;
		public FormTextBox[] TextBoxes;
	}

	/// <summary>
	/// Form Line Items for EMV devices (new for user forms)
	/// </summary>
	public class DeviceFormLineItemRequest
	{
		#region Public Properties - ControlId - Control identifier
		/// <summary>
		/// Control identifier of the line item prompt
		/// </summary>
		public string ControlId { get; set; }
		#endregion

		#region Public Properties - ClearDisplay - A flag indictating whether lines should be cleared before printing
		/// <summary>
		/// A flag indictating whether lines should be cleared before printing
		/// </summary>
		public bool ClearDisplay { get; set; }
		#endregion

		/// <summary>
		/// Both collections are null unless assigned; nothing here creates them.
		/// </summary>
		public FormLineItem[] LineItems { get; set; }
		public FormLineItemTotal[] LineItemTotals { get; set; }
	}
	/// <summary>
	/// Represents a line of input for the form
	/// </summary>
	public class FormLineItem
	{
		#region Public Properties - Text - Text to display on that form control
        /// <summary>
        /// Text to display on that form control
        /// </summary>
        public string Text { get; set; }
        #endregion

        #region Public Properties - LineNumber - Line to update text to
        /// <summary>
        /// Line to update text to
        /// </summary>
        public int LineNumber { get; set; }
        #endregion
    }

	/// <summary>
	/// Represents a line item total update to the linitem display
	/// </summary>
	public class FormLineItemTotal
	{
		#region Public Properties - ControlId - Identifier of the total
        /// <summary>
        /// Identifier of the total
        /// </summary>
        public string ControlId { get; set; }
        #endregion

        #region Public Properties - Text - Text to display in the total
        /// <summary>
        /// Text to display in the total
        /// </summary>
        public string Text { get; set; }
        #endregion
    }

	/// <summary>
	/// Represents a form input
	/// </summary>
	public class FormInput
	{
		#region Public Properties - Id - Control Identifier
        /// <summary>
        /// Control Identifier
        /// </summary>
        public string Id { get; set; }
        #endregion

        #region Public Properties - IsNumeric - Numeric flag
        /// <summary>
        /// A flag indicating whether the input is numeric.
        /// Mutually exclusive with IsAlphaNumeric
        /// </summary>
        public bool IsNumeric { get; set; }
        #endregion

        #region Public Properties - IsAlphaNumeric - AlphaNumeric flag
        /// <summary>
        /// A flag indicating whether the input can be alphanumeric vs. numeric
        /// </summary>
        public bool IsAlphaNumeric { get; set; }
        #endregion

        #region Public Properties - IsTC - Transaction Certificate flag
        /// <summary>
        /// A flag indicating whether the input is a transaction certificate.
        /// Cannot be set!  Reserved for internal use.
        /// </summary>
        public bool IsTC { get; set; }
        #endregion

        #region Public Properties - IsSignature - Signature flag
        /// <summary>
        /// A flag indicating whether the input is a signature input.
        /// </summary>
        public bool IsSignature { get; set; }
        #endregion

        #region Public Properties - TCFile - Path to certificate image
        /// <summary>
        /// The path to the image of the certificate.
        /// Cannot be set!  Reserved for internal use.
        /// </summary>
        public string TCFile { get; set; }
        #endregion

        #region Public Properties - MinLength - Minimum length allowed
        /// <summary>
        /// Minimum number of characters required for form completion.
        /// Set to -1 to disable completion on length.
        /// </summary>
        public int MinLength { get; set; }
        #endregion

        #region Public Properties - MaxLength - Maximum length allowed
        /// <summary>
        /// Maximum number of characters allowed for form.
        /// </summary>
        public int MaxLength { get; set; }
        #endregion

        #region Public Properties - FormatSpecifier - Input formatting mask
        /// <summary>
        /// Currently does not affect input masking.
        /// Reserved for future use
        /// </summary>
        public string FormatSpecifier { get; set; }
        #endregion

        #region Public Properties - CharacterMask - CharacterMask char flag
        /// <summary>
        /// Currently does not affect character masking.
        /// Reserved for future use
        /// </summary>
        public char CharacterMask { get; set; }
        #endregion
    }

	/// <summary>
	/// Base class for control form elements
	/// </summary>
	public abstract class FormControl
	{
		#region Public Properties - Id - Control Identifier
        /// <summary>
        /// User defined identifier for this control
        /// </summary>
        public string Id { get; set; }
        #endregion

        #region Public Properties - Text - Text to display in the control
        /// <summary>
        /// Text to display in the control
        /// </summary>
        public string Text { get; set; }
        #endregion

        #region Public Properties - Visible - Visibility flag for each form element
        /// <summary>
        /// A flag indicating whether the control will be displayed.
        /// 
        /// Note - this only affects visibility, not position. If a control is set to Visible = false,
        /// there may still be some space for the control on the form it just may not be rendered.
        /// </summary>
        public bool Visible { get; set; }
        #endregion
    }

	/// <summary>
	/// Represents a form prompt
	/// </summary>
	public class FormPrompt : FormControl
	{
		#region Public Properties - Clear - Display clear on navigation
		/// <summary>
		/// A flag indicating whether this prompt is automatically cleared.
		/// </summary>
		public bool Clear { get; set; }
		#endregion
	}

	/// <summary>
	/// Represents a form button
	/// </summary>
	public class FormButton : FormControl
	{
	}

	/// <summary>
	/// Represents a form checkbox element
	/// </summary>
	public class FormCheckBox : FormControl
	{
		#region Public Properties - Checked - Checkbox status
		/// <summary>
		/// A flag indicating whether the checkbox is checked (true) or not (false)
		/// </summary>
		public bool Checked { get; set; }
		#endregion
	}

	/// <summary>
	/// Represents a form radio button element
	/// </summary>
	public class FormRadioButton : FormControl
	{
		#region Public Properties - Group - Group identifier
		/// <summary>
		/// Radio buttons which are in the same group are mutually exclusive.
		/// </summary>
		public string Group { get; set; }
		#endregion

		#region Public Properties - Checked - Selected status
		/// <summary>
		/// A flag indicating whether the radio button is selected relative to other buttons in its group
		/// </summary>
		public bool Checked { get; set; }
		#endregion
	}

	/// <summary>
	/// Represents a form textbox element
	/// </summary>
	public class FormTextBox : FormControl
	{
		#region Public Properties - Clear - Display clear on navigation
		/// <summary>
		/// A flag indicating whether this textbox is automatically cleared.
		/// </summary>
		public bool Clear { get; set; }
		#endregion
	}

	/// <summary>
	/// FormInputState contains the string value of a form input as text upon user completion of the form
	/// </summary>
	public class FormInputState
	{
		#region Public Properties - Id - Identifier of the associated input
		/// <summary>
		/// The Id of the input that this data is associated with
		/// </summary>
		public string InputId { get; set; }
		#endregion

		#region Public Properties - Text - Input text
		/// <summary>
		/// The contents of the input as displayed on the device's screen
		/// Must be converted to the correct datatype the user is expecting
		/// </summary>
		public string Text { get; set; }
		#endregion
	}

	/// <summary>
	/// FormButtonState contains the result of a user interacting with a button
	/// </summary>
	public class FormButtonState
	{
		#region Public Properties - Id - Button Id
		/// <summary>
		/// The Id of the button that was interacted with
		/// </summary>
		public string Id { get; set; }
		#endregion

		#region Public Properties - Checked - Button State
		/// <summary>
		/// Whether or not the button is checked
		/// for checkboxes and radio buttons only.
		/// Always "true" for other types of buttons as an indication that they have been activated
		/// </summary>
		public string Checked { get; set; }
		#endregion
	}

	/// <summary>
	/// Base class for a form reply
	/// </summary>
	public class DeviceFormReplyBase
	{
		#region Public Properties - response - Normal ( No errors ) or Error
		/// <summary>
		/// Normal ( No errors ) or Error
		/// </summary>
		public string response { get; set; }
		#endregion

		#region Public Properties - responsecode - Zero for approved, &gt; 0 and &lt; 100 for declined, and &gt;= 100 for errors
		/// <summary>
		/// Zero for approved, &gt; 0 and &lt; 100 for declined, and &gt;= 100 for errors
		/// </summary>
		public string responsecode { get; set; }
		#endregion

		#region Public Properties - description - Description of the responsecode
		/// <summary>
		/// Description of the responsecode
		/// </summary>
		public string description { get; set; }
		#endregion

		#region Public Method - Constructor - Default
		/// <summary>
		/// Initialize a form reply with error defaults
		/// </summary>
		public DeviceFormReplyBase()
		{
			// Every form reply type inherits these failure defaults through this base constructor.
			response = "Error";
			responsecode = "2";
			description = "Unknown";
		}
		#endregion
	}

	/// <summary>
	/// Encapsulates the result of a user interaction with a webform.
	/// </summary>
	public class DeviceFormReply : DeviceFormReplyBase
	{
		#region Public Properties - ExitType - Describes why the form was completed
		/// <summary>
		/// How the form was completed.
		/// Possible values are:
		/// 	submit - The submit button was pressed
		/// 	cancel - The cancel button was pressed
		/// 	timeout - The form timed out
		/// 	back - form back button was pressed
		/// </summary>
		public string ExitType { get; set; }
        #endregion

        #region Public Properties - ExitCode - Describes the Return Code of a user form
        /// <summary>
        /// if the response was "cancel" then this value might be set to one of the following.
        /// 0 (default)
        /// 1 - if item was Auto-Reversed
        /// 2 - if there was a communication error with the host
        /// NOTE: Either way if this is set - ExitType != "cancel" and response != "cancelled"
        /// </summary>
        public byte ExitCode { get; set; }

		#region Public Properties - ButtonStates - State of button
		/// <summary>
		/// The state of each form button when the form was completed
		/// </summary>
		public FormButtonState[] ButtonStates { get; set; }
		#endregion

		#region Public Properties - InputStates - State of input
		/// <summary>
		/// The State of each input form element when the form was completed
		/// </summary>
		public FormInputState[] InputStates { get; set; }
		#endregion

		#endregion

		#region Public Properties - Signature - Signature from a signature input
		/// <summary>
		/// The signature from a signature input (request must have requested a signature)
		/// </summary>
		public string Signature { get; set; }
		#endregion

		#region Public Method - Constructor - Default
		/// <summary>
		/// Initialized form reply with defaults
		/// </summary>
		public DeviceFormReply()
		{
			// Empty arrays rather than null, so a failed or unfilled reply can be iterated without
			// a null check.
			ButtonStates = new FormButtonState[0];
			InputStates = new FormInputState[0];
			// Starts empty; it is filled only when the request asked for a signature input.
			Signature = "";
		}
		#endregion
	}

	/// <summary>
	/// Encapsulates the result of a user interaction with a LineItem form element.
	/// </summary>
	public class DeviceFormLineItemReply : DeviceFormReplyBase
    {

    }

	/// <summary>
	/// transReqGUID contains properties that is sent to the vPOS Device service
	/// that identifies the device to act upon.
	/// </summary>
	public class transReqGUID
	{
		#region Public Properties - guid - device serial number
		/// <summary>
		/// device serial number
		/// </summary>
		public string guid
		{
			get;
			set;
		}
		#endregion
        #region Public Properties - vpn_username - VPN username used to scope the kiosk connection
        /// <summary>
        /// VPN username used to scope the kiosk connection
        /// </summary>
        public string vpn_username
        {
            get;
            set;
        }
        #endregion
        #region Public Properties - vpn_password - VPN password used to scope the kiosk connection
        /// <summary>
        /// VPN password used to scope the kiosk connection
        /// </summary>
        public string vpn_password
        {
            get;
            set;
        }
        #endregion
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of transReqGUID
        /// </summary>
        public transReqGUID()
        {
            // Empty identifiers mean no device is selected until the caller sets guid.
            guid = "";
            vpn_username = "";
            vpn_password = "";
        }
		#endregion
	}

    /// <summary>
    /// Pairs a connection request with the form to show; the GUID variant below targets an existing
    /// device session instead.
    /// </summary>
    public class formRequest
    {
        public DeviceConnectRequest connectReq { get; set; }

        public DeviceFormRequest formReq { get; set; }
    }
	/// <summary>
	/// Pairs a device identifier with a form, for acting on a pinpad session that is already
	/// running.
	/// </summary>
	public class formRequestGUID
	{
		public transReqGUID guidReq { get; set; }

		public DeviceFormRequest formReq { get; set; }
	}

    /// <summary>
    /// Pairs a device identifier with line-item updates for a form that is already shown.
    /// </summary>
    public class formLineItemRequest
    {
        public transReqGUID guidReq { get; set; }

        public DeviceFormLineItemRequest formLineItemReq { get; set; }
    }

    /// <summary>
    /// Represents a reply for Processing a Form via a Start Command.
    /// </summary>
    public class ProcessFormStartReply : DeviceFormReplyBase
    {
        /// <summary>
        /// GUID is the identifing code within the TaldeTo service each running pinpad has, this can then be used to send additional requests to the service to further interact with the current form
        /// ie: ProcessFormUpdate(string guid, formrequest form)
        /// </summary>
        public string guid
        {
            get;
            set;
        }

        /// <summary>
        /// Default Constructor, Will Insure the GUID is initialized in case of an exception when Processing the Request.
        /// </summary>
        public ProcessFormStartReply()
        {
            // Starts empty, so a reply built when processing fails still has a non-null guid.
            guid = "";
        }
    }
	
	/// <summary>
	/// Represents a reply for Processing a Form via a End 
	/// </summary>
	public class ProcessFormEndReply : DeviceFormReplyBase
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public ProcessFormEndReply()
		{
		}
	}

    /// <summary>
    /// Represents a reply for Processing a Form via a Update Command.
    /// </summary>
    public class ProcessFormUpdateReply : DeviceFormReplyBase
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ProcessFormUpdateReply()
        {
        }
    }

    /// <summary>
    /// Represents a reply for Processing a LineItem Form via a Update Command.
    /// </summary>
    public class ProcessFormLineItemReply : DeviceFormReplyBase
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ProcessFormLineItemReply()
        {
        }
    }

    /// <summary>
    /// Represents a reply holding the collected form replies.
    /// </summary>
    public class GetFormRepliesReply : DeviceFormReplyBase
    {
        /// <summary>
        /// replies collection returned as a JSON string from the service.  Reult of GetReplies() call
        /// </summary>
        public List<string> replies { get; set; }

        /// <summary>
        /// Default Constructor, Will Insure the replies collection is initialized in case of an exception when Processing the Request.
        /// </summary>
        public GetFormRepliesReply()
        {
            // Starts as an empty list, so a failed call still returns a collection that can be
            // iterated.
            replies = new List<string>();
        }
    }

	#endregion

    /// <summary>
    /// EventArgs for the "Bin Count" event
    /// </summary>
    public class BinCountEventArgs : EventArgs
    {
        /// <summary>
        /// Result of the BinCount process
        /// </summary>
        public IResult Result { get; private set; }
        /// <summary>
        /// If successful, contains the BinCount
        /// </summary>
        public IBinCount BinCount { get; private set; }
        /// <summary>
        /// If successful, contains the scanned card's public info
        /// </summary>
        public ICardPublicInfo Card { get; private set; }

        /// <summary>
        /// Creates a new instance of BinCountEventArgs.
        /// </summary>
        /// <param name="result">Result of the event</param>
        /// <param name="binCount">Optional, the BinCount. Defaults to null</param>
        /// <param name="card">Optional, the card's public info. Defaults to null</param>
        public BinCountEventArgs(IResult result, IBinCount binCount= null, ICardPublicInfo card = null)
        {
            // binCount and card are null unless the operation succeeded; readers should check
            // Result before using them.
            Result = result;
            BinCount = binCount;
            Card = card;
        }
    }

    /// <summary>
    /// EventArgs for the "Device Connected" event
    /// </summary>
    public class DeviceConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// If the device is connected
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Create a new instance of DeviceConnectedEventArgs
        /// </summary>
        /// <param name="isConnected">IsConnected status</param>
        public DeviceConnectedEventArgs(bool isConnected)
        {
            // The private setters make every event-args object in this file read-only after
            // construction.
            IsConnected = isConnected;
        }
    }

    /// <summary>
    /// EventArgs for the "Result" event
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// The message text
        /// </summary>
        public string Message { get; private set; }

        public MessageEventArgs(string message)
        {
            Message = message;
        }
    }

    public class ResultEventArgs : EventArgs
    {
        /// <summary>
        /// Result of the process
        /// </summary>
        public IResult Result { get; private set; }

        /// <summary>
        /// Create a new instance of ResultEventArgs
        /// </summary>
        public ResultEventArgs(IResult result)
        {
            Result = result;
        }
    }
    /// <summary>
    /// EventArgs for the "TotalsUpdate" event
    /// </summary>
    public class TotalsUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// The current total amount
        /// </summary>
        public decimal TotalAmount { get; private set; }

        /// <summary>
        /// Any current line items
        /// </summary>
        public IReadOnlyCollection<Tuple<string,decimal>> Lines { get; private set; }

        /// <summary>
        /// Create a new instance of TotalsUpdateEventArgs
        /// </summary>
        /// <param name="totalAmount">The TotalAmount</param>
        /// <param name="lines">The line items</param>
        public TotalsUpdateEventArgs(decimal totalAmount, IReadOnlyCollection<Tuple<string, decimal>> lines)
        {
            // lines is stored as given, not copied. A null argument leaves Lines null.
            TotalAmount = totalAmount;
            Lines = lines;
        }
    }

    /// <summary>
    /// EventArgs for the "UserSelect" event
    /// </summary>
    public class UserSelectEventArgs : EventArgs
    {
        /// <summary>
        /// The selection prompt
        /// </summary>
        public string Title { get; private set; }
        /// <summary>
        /// The selection type
        /// </summary>
        public UserSelectionType SelectionType { get; private set; }
        /// <summary>
        /// A collection of options from which to select
        /// </summary>
        public IReadOnlyCollection<IUserSelectionOption> Options { get; private set; }
        /// <summary>
        /// The "cancel" button name
        /// </summary>
        public string CancelButtonName { get; private set; }
        /// <summary>
        /// If a "cancel" button should be offered
        /// </summary>
        public bool CanCancel { get; private set; }
        /// <summary>
        /// The "on user selection" action
        /// </summary>
        public Func<IUserSelectionOption,Task> OnOptionSelected { get; private set; }

        /// <summary>
        /// Create a new instance of UserSelectEventArgs
        /// </summary>
        /// <param name="title">The selection prompt</param>
        /// <param name="selectionType">The type of selection</param>
        /// <param name="options">A collection of options from which to select</param>
        /// <param name="cancelButtonName">The "cancel" button name</param>
        /// <param name="canCancel">If a "cancel" button should be offered</param>
        /// <param name="onOptionSelected">The "on user selection" action</param>
        public UserSelectEventArgs(string title, UserSelectionType selectionType, IReadOnlyCollection<IUserSelectionOption> options, string cancelButtonName, bool canCancel, Func<IUserSelectionOption,Task> onOptionSelected)
        {
            // OnOptionSelected is the callback the handler invokes with the chosen option; it
            // returns a Task so the caller can await the follow-up work.
            Title = title;
            SelectionType = selectionType;
            Options = options;
            CancelButtonName = cancelButtonName;
            CanCancel = canCancel;
            OnOptionSelected = onOptionSelected;
        }
    }
    /// <summary>
    /// EventArgs for the "UserConfirm" event
    /// </summary>
    public class UserConfirmEventArgs : EventArgs
    {
        /// <summary>
        /// The confirmation title/prompt
        /// </summary>
        public string Title { get; private set; }
        /// <summary>
        /// The detailed confirmation prompt
        /// </summary>
        public string Prompt { get; private set; }
        /// <summary>
        /// The "accept" button name
        /// </summary>
        public string AcceptButtonName { get; private set; }
        /// <summary>
        /// The "decline" button name
        /// </summary>
        public string DeclineButtonName { get; private set; }
        /// <summary>
        /// The "on user action" method
        /// </summary>
        public Func<ConfirmStatus, Task> OnUserAction { get; private set; }

        /// <summary>
        /// Create a new instance of UserConfirmEventArgs
        /// </summary>
        /// <param name="title">The confirmation title/prompt</param>
        /// <param name="prompt">The detailed confirmation prompt</param>
        /// <param name="acceptButtonName">The "accept" button name</param>
        /// <param name="declineButtonName">The "decline" button name</param>
        /// <param name="onUserAction">The "on user action" method</param>
        public UserConfirmEventArgs(string title, string prompt, string acceptButtonName, string declineButtonName, Func<ConfirmStatus,Task> onUserAction)
        {
            // OnUserAction receives the user's ConfirmStatus; the button names are labels only.
            Title = title;
            Prompt = prompt;
            AcceptButtonName = acceptButtonName;
            DeclineButtonName = declineButtonName;
            OnUserAction = onUserAction;
        }
    }

    /// <summary>
    /// EventArgs for the "UserSignature" event
    /// </summary>
    public class UserSignatureEventArgs : EventArgs
    {
        /// <summary>
        /// The signature prompt/title
        /// </summary>
        public string Title { get; private set; }
        /// <summary>
        /// The detailed signature prompt
        /// </summary>
        public string Prompt { get; private set; }
        /// <summary>
        /// The "submit" button name
        /// </summary>
        public string SubmitButtonName { get; private set; }
        /// <summary>
        /// Is the user signature required to complete the transaction?
        /// </summary>
        public bool IsSignatureRequired { get; private set; }
        /// <summary>
        /// The "on user action" method
        /// </summary>
        public Func<IResponse<string>,Task> OnUserAction { get; private set; }

        /// <summary>
        /// Create a new instance of UserSignatureEventArgs.
        /// </summary>
        /// <param name="title">The signature prompt/title</param>
        /// <param name="prompt">The detailed signature prompt</param>
        /// <param name="submitButtonName">The "submit" button name</param>
        /// <param name="isSignatureRequired">Is the user signature required to complete the transaction?</param>
        /// <param name="onUserAction">The "on user action" method</param>
        public UserSignatureEventArgs(string title, string prompt, string submitButtonName, bool isSignatureRequired, Func<IResponse<string>,Task> onUserAction)
        {
            // OnUserAction receives an IResponse<string> carrying the signature on success.
            Title = title;
            Prompt = prompt;
            SubmitButtonName = submitButtonName;
            IsSignatureRequired = isSignatureRequired;
            OnUserAction = onUserAction;
        }
    }
    
    /// <summary>
    /// EventArgs for the "UserEntry" event
    /// </summary>
    public class UserEntryEventArgs : EventArgs
    {
        /// <summary>
        /// The entry title/prompt
        /// </summary>
        public string Title { get; private set; }
        /// <summary>
        /// The collection of inputs which should be presented
        /// </summary>
        public IReadOnlyCollection<IPromptEntry> Lines { get; private set; }
        /// <summary>
        /// Can the user cancel the form?
        /// </summary>
        public bool CanCancel { get; private set; }
        /// <summary>
        /// The "accept" button name
        /// </summary>
        public string AcceptButtonName { get; private set; }
        /// <summary>
        /// The "cancel" button name
        /// </summary>
        public string CancelButtonName { get; private set; }
        /// <summary>
        /// The "on user action" method
        /// </summary>
        public Action<bool,IReadOnlyCollection<object>> OnUserAction { get; private set; }

        /// <summary>
        /// Create a new instance of UserEntryEventArgs.
        /// </summary>
        public UserEntryEventArgs(string title, IReadOnlyCollection<IPromptEntry> lines, string acceptButtonName, string cancelButtonName, bool canCancel, Action<bool,IReadOnlyCollection<object>> onUserAction)
        {
            // OnUserAction takes a flag and the entered values in a collection of objects, one
            // value per entry line.
            Title = title;
            Lines = lines;
            CanCancel = canCancel;
            AcceptButtonName = acceptButtonName;
            OnUserAction = onUserAction;
            CancelButtonName = cancelButtonName;
        }
    }


    /// <summary>
    /// Implementation of a Result with either a IsSuccess or IsFailure status
    /// </summary>
    public class Result : IResult
    {
        /// <summary>
        /// True if successful
        /// </summary>
        public bool IsSuccess { get; private set; }
        /// <summary>
        /// True if a failure
        /// </summary>
        public bool IsFailure { get; private set; }
        /// <summary>
        /// Optional additional message
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The private constructor forces the factory methods, so exactly one of IsSuccess and
        /// IsFailure is true on every Result.
        /// </summary>
        private Result() { }

        /// <summary>
        /// Create a successful Result
        /// </summary>
        public static Result Success()
        {
            // Message stays null when no text is supplied.
            return new Result { IsSuccess= true };
        }

        /// <summary>
        /// Create a successful Result with a message
        /// </summary>
        public static Result Success(string message)
        {
            return new Result { IsSuccess = true,Message = message };
        }

        /// <summary>
        /// Create a failure Result
        /// </summary>
        public static Result Failure()
        {
            // A failure without a message leaves Message null, so callers should not assume it
            // holds text.
            return new Result { IsFailure = true };
        }

        /// <summary>
        /// Create a failure Result with a message
        /// </summary>
        public static Result Failure(string message)
        {
            return new Result { IsFailure = true, Message = message };
        }
    }

    /// <summary>
    /// Implementation of a Result with a Generic Typed Data Message.
    /// Represents a Result with either a IsSuccess or IsFailure status 
    /// </summary>
    public class Response<T> : IResponse<T>
    {
        /// <summary>
        /// True if successful
        /// </summary>
        public bool IsSuccess { get; private set; }
        /// <summary>
        /// True if a failure
        /// </summary>
        public bool IsFailure { get; private set; }
        /// <summary>
        /// Optional additional message
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Optional additional data
        /// </summary>
        public T Data { get; private set; }

        /// <summary>
        /// The private constructor limits creation to the factories, so a Response is always either
        /// a success or a failure, never both.
        /// </summary>
        private Response() { }

        /// <summary>
        /// Create a successful Response with the specified data
        /// </summary>
        public static Response<T> Success(T data)
        {
            // Data may still be null or default if the caller passes such a value; success only
            // means the operation succeeded.
            return new Response<T> { IsSuccess = true, Data= data };
        }

        /// <summary>
        /// Create a successful Response with the specified data including a message
        /// </summary>
        public static Response<T> Success(T data,string message)
        {
            return new Response<T> { IsSuccess = true, Data = data, Message = message };
        }

        /// <summary>
        /// Create a failure Response with no data
        /// </summary>
        public static Response<T> Failure()
        {
            // Data is left at default(T): null for reference types and zero or false for value
            // types.
            return new Response<T> { IsFailure = true };
        }

        /// <summary>
        /// Create a failure Response with no data including a message
        /// </summary>
        public static Response<T> Failure(string message)
        {
            return new Response<T> { IsFailure = true, Message = message };
        }

        /// <summary>
        /// Create a failure Response with no data from the provided message
        /// </summary>
        public static Response<T> Failure(IResult result)
        {
            // Only the message is carried over from result; its success flag is ignored and the
            // Response is always a failure. A null result throws NullReferenceException.
            return new Response<T> { IsFailure = true, Message = result.Message };
        }

        /// <summary>
        /// Create a failure Response with the specified data
        /// </summary>
        public static Response<T> Failure(T data)
        {
            // A failure may still carry data, for example partial results to show alongside the
            // error.
            return new Response<T> { IsFailure = true, Data = data };
        }

        /// <summary>
        /// Create a failure Response with the specified data including a message
        /// </summary>
        public static Response<T> Failure(T data,string message)
        {
            return new Response<T> { IsFailure = true, Data = data, Message = message };
        }
    }
    /// <summary>
    /// DeviceConnectTestReply is returned when requesting a PinPad device configuration.
    /// </summary>
    public class DeviceConnectTestReply
    {
        #region Constructor - Default Constructor
        /// <summary>
        /// Initialize an instance of DeviceConnectTestReply
        /// </summary>
        public DeviceConnectTestReply()
        {
            // These are the same failure defaults as DeviceResetReply and DeviceRebootReply.
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            responseurl = "";
            devicemake = "";
            devicemodel = "";
        }
        #endregion

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responseurl - Reserved for future use
        /// <summary>
        /// Reserved for future use
        /// </summary>
        public string responseurl
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - devicemake - Manufacturer of the pinpad device
        /// <summary>
        /// The make of the device.
        /// If the device could not be identified or is
        /// not supported, then the String "UNSUPPORTED"
        /// will be returned.
        /// </summary>
        public string devicemake
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - devicemodel - Model of the pinpad device
        /// <summary>
        /// The model number of the device.
        /// If the device could not be identified or is
        /// not supported, then the String "UNSUPPORTED"
        /// will be returned.
        /// </summary>
        public string devicemodel
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// DeviceTransactionAsyncReply is returned when requesting to process a transaction.
    /// You can use the returned tid to query completion of a transaction using the DeviceGetTransactionRequest
    /// </summary>
    public class DeviceTransactionAsyncReply
    {
        /// <summary>
        /// Default Constructor.  Initializes response params in the case of exception.
        /// </summary>
        public DeviceTransactionAsyncReply()
        {
            // guid starts empty, so when the start call fails there is no identifier to query with
            // later.
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            guid = "";
        }

        #region Public Properties - response - Normal ( No errors ) or Error
        /// <summary>
        /// Normal ( No errors ) or Error
        /// </summary>
        public string response
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - responsecode - Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// <summary>
        /// Zero for approved, > 0 and < 100 for declined, and >= 100 for errors
        /// </summary>
        public string responsecode
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - description - Description of the responsecode
        /// <summary>
        /// Description of the responsecode
        /// </summary>
        public string description
        {
            get;
            set;
        }
        #endregion

        #region Public Properties - guid - guid key returned from the TaldeToService
        /// <summary>
        /// guid key returned from the TaldeToService upon ProcessTransactionAsync();
        /// </summary>
        public string guid
        {
            // Pass this value back to the service to look up the transaction's outcome later; it
            // is empty when the request failed before the service assigned one.
            get;
            set;
        }
        #endregion
    }

}
