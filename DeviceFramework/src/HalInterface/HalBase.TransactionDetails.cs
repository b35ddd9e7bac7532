/*
 * Fetches the details of a transaction from the reporting service without blocking the caller. Any
 * failure is logged and then rethrown as a rejected ErrorException carrying the locale's
 * transaction-error text.
 */
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using static TaldeTo.Transact;
using static TaldeTo.Reports;
using NorlaZa;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        #region // PRIVATE METHODS (TRANSACTIONS)

        private async Task<GetTransactionDetailsReply> GetTransactionDataAsync(HalTransactionData txnData, int gateId, Locale locale)
        {
            try
            {
                // The synchronous reporting call runs on a thread-pool thread using the request's
                // credentials and the gate id, with 60 passed as its second argument;
                // ConfigureAwait(false) means the code after it does not return to the caller's
                // context.
                return await Task.Run(() => Reporting.GetTransactionDetails(new GetTransactionDetailsRequest(txnData.Request.username, txnData.Request.password, gateId), 60)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Write("GetTransactionData: Error. The request have failed with an exception. " + ex.Message, LogLevel.Error);
                // The original exception is not kept as an inner exception; only its message is
                // appended, with error code "2" and status Rejected.
                throw new ErrorException("2", "Error", "Unable to obtain the transaction details from the server. " + ex.Message, CommandStatusType.Rejected, locale.TransactionError, "E");
            }
        }
        #endregion
    }
}
