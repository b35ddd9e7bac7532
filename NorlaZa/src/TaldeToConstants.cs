/*
 * Holds plain request and reply classes with lowercase, underscore-separated property names. Each
 * request class with constructors carries a guid and vpn credentials and offers an empty, a
 * field-by-field and a copy constructor. Reply classes start with response "Error", responsecode
 * "2" and description "Unknown", so a reply never filled in still reads as an error; their other
 * fields start as empty strings rather than null.
 */
using System;

namespace NorlaZa
{
    public class DeviceCancelTransactionRequest
    {
        public string guid { get; set; }
        public string vpn_username { get; set; }
        public string vpn_password { get; set; }

        public DeviceCancelTransactionRequest()
        {
            // A freshly built request has no null properties, so callers can read them without
            // null checks.
            guid = "";
            vpn_username = "";
            vpn_password = "";
        }

        /// <summary>
        /// Parameter names differ from the properties only in capitalization; arguments are stored
        /// as given, with no null check.
        /// </summary>
        public DeviceCancelTransactionRequest(string Guid, string vpn_Username, string vpn_Password)
        {
            guid = Guid;
            vpn_username = vpn_Username;
            vpn_password = vpn_Password;
        }

        /// <summary>
        /// Copies the three string references; strings are immutable, so sharing them is harmless,
        /// but a null source throws NullReferenceException.
        /// </summary>
        public DeviceCancelTransactionRequest(DeviceCancelTransactionRequest source)
        {
            guid = source.guid;
            vpn_username = source.vpn_username;
            vpn_password = source.vpn_password;
        }
    }

    public class DeviceCancelTransactionReply
    {
        public string response { get; set; }
        public string responsecode { get; set; }
        public string description { get; set; }
        public string responseurl { get; set; }

        /// <summary>
        /// Same error defaults as DeviceTransactionStatusReply.
        /// </summary>
        public DeviceCancelTransactionReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            responseurl = "";
        }
    }

    public class DeviceTransactionStatusRequest
    {
        public string guid { get; set; }
        public string vpn_username { get; set; }
        public string vpn_password { get; set; }

        public DeviceTransactionStatusRequest()
        {
            guid = "";
            vpn_username = "";
            vpn_password = "";
        }

        public DeviceTransactionStatusRequest(string Guid, string vpn_Username, string vpn_Password)
        {
            guid = Guid;
            vpn_username = vpn_Username;
            vpn_password = vpn_Password;
        }
        /// <summary>
        /// Same copy behavior as the cancel request's copy constructor.
        /// </summary>
        public DeviceTransactionStatusRequest(DeviceTransactionStatusRequest source)
        {
            guid = source.guid;
            vpn_username = source.vpn_username;
            vpn_password = source.vpn_password;
        }
    }

    /// <summary>
    /// Adds the guid and credential properties to DeviceDeferredAmountRequest, but with no
    /// constructor here they start as null, unlike the other request classes.
    /// </summary>
    public class DeviceDeferredAmountVpnRequest : DeviceDeferredAmountRequest
    {
        public string guid { get; set; }
        public string vpn_username { get; set; }
        public string vpn_password { get; set; }
    }



    public class DeviceTransactionStatusReply
    {



        public string response { get; set; }
        public string responsecode { get; set; }
        public string description { get; set; }
        public string responseurl { get; set; }

        public string approved { get; set; }
        public string authcode { get; set; }
        public string cvv2reply { get; set; }
        public string avsreply { get; set; }
        public string gateid { get; set; }
        public string bankid { get; set; }
        public string corporatecardindicator { get; set; }
        public string invoiceno { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string cardtype { get; set; }
        public string first6 { get; set; }
        public string last4 { get; set; }
        public string expmonth { get; set; }
        public string expyear { get; set; }
        public string processor_token { get; set; }
        public string approvedhsaamt { get; set; }
        public string approvedamt { get; set; }
        public string bal { get; set; }
        public string keyed { get; set; }
        public string pindebit { get; set; }
        public string tip { get; set; }
        public string cashback { get; set; }
        public string surcharge { get; set; }
        public string conveniencefee { get; set; }
        public string conveniencefee_label { get; set; }


        /// <summary>
        /// The digits equal the EntryMode ordinals, so parsing and casting maps "3" to
        /// EntryMode.ContactlessChip; the default "" makes int.Parse throw FormatException.
        /// </summary>
        public string entrymode { get; set; }    // 0 = Keyed, 1 = Swiped, 2 = ChipRead, 3 = ContactlessChip, 4 = ContactlessMSR, 
                                                 // 5 = FallbackSwiped, 6 = FallbackKeyed

        public string signaturestatus { get; set; }   // 0 = NotNeeded, 1 = Needed, 2 = Captured
        /// <summary>
        /// Both digit codes equal the explicit SignatureStatus and ReceiptStatus values, so "2"
        /// casts to Captured or Printed respectively.
        /// </summary>
        public string receiptstatus { get; set; }     // 0 = NotNeeded, 1 = Needed, 2 = Printed

        public DeviceTransactionStatusReply()
        {
            response = "Error";
            responsecode = "2";
            description = "Unknown";
            responseurl = "";

            approved = "";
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
            // The only field besides the response fields with a non-empty default, giving display
            // text for the fee even when no fee is set.
            conveniencefee_label = "Convenience Fee:";

            // Empty means no value was supplied, so parsing code must handle "" before converting
            // to an enum.
            entrymode = "";
            signaturestatus = "";
            receiptstatus = "";

        }

    }
}
