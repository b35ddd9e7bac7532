/*
 * An extension method that turns a processor's transaction reply into the device-facing reply by
 * assigning each listed field one for one, so callers can write reply.ToDeviceTransactionReply().
 * A field added to either type is not carried over until it is also added to this initializer.
 */
using static TaldeTo.Transact;
using DeviceFramework.CommonTypes;
using NorlaZa;

namespace HalInterface
{
    public static class Conversion
    {
        #region // PUBLIC METHODS (DTO)

        public static DeviceTransactionReply ToDeviceTransactionReply(this ProcessTransactionReply devTxnRep)
        {
            return new DeviceTransactionReply()
            {
                response = devTxnRep.response,
                responsecode = devTxnRep.responsecode,
                description = devTxnRep.description,
                responseurl = devTxnRep.responseurl,
                approved = devTxnRep.approved,
                authcode = devTxnRep.authcode,
                cvv2reply = devTxnRep.cvv2reply,
                avsreply = devTxnRep.avsreply,
                gateid = devTxnRep.gateid,
                bankid = devTxnRep.bankid,
                corporatecardindicator = devTxnRep.corporatecardindicator,
                invoiceno = devTxnRep.invoiceno,
                firstname = devTxnRep.firstname,
                lastname = devTxnRep.lastname,
                cardtype = devTxnRep.cardtype,
                last4 = devTxnRep.last4,
                expmonth = devTxnRep.expmonth,
                expyear = devTxnRep.expyear,
                processor_token = devTxnRep.processor_token,
                approvedhsaamt = devTxnRep.approvedhsaamt,
                approvedamt = devTxnRep.approvedamt,
                bal = devTxnRep.bal,
                tip = devTxnRep.tip
            };
        }
        #endregion
    }
}
